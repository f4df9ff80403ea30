namespace ZenreVex.DataView
{
    /// <summary>
    /// Kinds of player data a PlayerDataEventAggregator publishes; the value is the data id.
    /// </summary>
    public enum PlayerDataUpdateType
    {
        StacksizeData = 1
    }
}
