/*
 * Defines the kinds of dynamic message and the data each one carries: its type, game number, table
 * window handle and raw text. The kinds take values 0 to 3 in declaration order.
 */
namespace ZenreVex.Hud
{
    public enum DynamicMessageTypes
    {
        StartHand,
        Action,
        Deal,
        HandHistory
    }

    public interface IDynamicMessageData
    {
        DynamicMessageTypes Type { get; set; }
        long GameNumber { get; set; }

        System.IntPtr TableHwnd { get; set; }
        string OriginalMessage { get; set; }
    }
}
