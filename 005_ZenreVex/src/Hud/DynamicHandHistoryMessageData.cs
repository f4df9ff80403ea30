namespace ZenreVex.Hud
{
    /// <summary>
    /// A message holding the whole hand history so far, e.g. a hand read from a Party Poker
    /// caption.
    /// </summary>
    public class DynamicHandHistoryMessageData : DynamicMessageData
    {
        public DynamicHandHistoryMessageData()
        {
            Type = DynamicMessageTypes.HandHistory;
        }
    }
}
