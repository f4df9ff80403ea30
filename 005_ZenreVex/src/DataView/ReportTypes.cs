namespace ZenreVex.DataView
{
    public enum ReportTypes
    {
        Positions,
        PositionsFullRing,
        MultiTable,
        Rooms,
        Results,
        TournamentsResults,
        FishCount,
        StackSizes,
        Graphs,
        BbAmount,
        BuyIns,
        LastTournaments
    }
}
