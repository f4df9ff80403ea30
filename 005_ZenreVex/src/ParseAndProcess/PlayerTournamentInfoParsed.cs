namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Tournament lines about one player as read from a hand history.
    /// </summary>
    public class PlayerTournamentInfoParsed
    {
        public int? Place { get; set; }
        public double? Prize { get; set; }
        public double? Bounty { get; set; }
        public bool LeftTournament { get; set; }
        public bool DidRebuy { get; set; }
        public bool DidDoubleRebuy { get; set; }
        public double? RebuyAmount { get; set; }
    }
}
