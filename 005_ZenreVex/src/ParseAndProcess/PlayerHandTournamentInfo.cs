namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A player's tournament result in one hand: finishing place, prize, bounty won and rebuys.
    /// </summary>
    public class PlayerHandTournamentInfo
    {
        public int Place { get; set; }
        public double Prize { get; set; }
        public double Bounty { get; set; }
        public bool LeftTournament { get; set; }
        public bool DidRebuy { get; set; }
        public bool DidDoubleRebuy { get; set; }
        public double RebuyAmount { get; set; }

        /// <summary>
        /// A double rebuy counts as two rebuys.
        /// </summary>
        public int RebuysCount => DidDoubleRebuy ? 2 : DidRebuy ? 1 : 0;

        public static PlayerHandTournamentInfo FromParsedData(PlayerTournamentInfoParsed data)
        {
            if (data == null)
                return new PlayerHandTournamentInfo();

            return new PlayerHandTournamentInfo
            {
                Place = data.Place ?? 0,
                Prize = data.Prize ?? 0,
                Bounty = data.Bounty ?? 0,
                LeftTournament = data.LeftTournament,
                DidRebuy = data.DidRebuy,
                DidDoubleRebuy = data.DidDoubleRebuy,
                RebuyAmount = data.RebuyAmount ?? 0
            };
        }
    }
}
