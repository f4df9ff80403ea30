using ZenreVex.Model;

namespace ZenreVex.Import
{
    /// <summary>
    /// The player, the counter's filter and the count of hands since the counter was reset.
    /// </summary>
    public class HandsCounterValueChangedArgs
    {
        public PlayerAliasKey PlayerAliasKey { get; set; }
        public int CounterFilterId { get; set; }
        public int NewHandsCount { get; set; }
    }
}
