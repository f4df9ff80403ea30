namespace ZenreVex.Poker
{
    public partial class TournamentStructureProvider
    {
        private partial class StructureItem
        {
            public StructureItem(int tableSize, int place, double prizePercentage)
            {
                TableSize = tableSize;
                Place = place;
                PrizePercentage = prizePercentage;
            }
        }
    }
}
