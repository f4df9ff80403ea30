namespace Common
{
    /// <summary>
    /// The element event that EventToCommand turns into a command call.
    /// </summary>
    public enum EventToCommandEventTypes
    {
        MouseEnter,
        MouseLeftButtonDown,
        MouseLeave,
        LostFocus
    }
}
