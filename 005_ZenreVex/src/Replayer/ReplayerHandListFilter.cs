using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Which hands the replayer's hand list keeps. With FilterByTable only the hands played at
    /// the table (same room and table name) of TableFilterHand are kept.
    /// </summary>
    public class ReplayerHandListFilter
    {
        public bool FilterByTable { get; set; }

        public Hand TableFilterHand { get; set; }

        public bool Hits(Hand hand)
        {
            if (FilterByTable && TableFilterHand != null)
            {
                return hand != null && hand.Room == TableFilterHand.Room && hand.TableName == TableFilterHand.TableName;
            }

            return true;
        }
    }
}
