namespace ZenreVex.Poker
{
    public static class PlayersCountOnFlopExtensions
    {
        /// <summary>
        /// Players who saw the flop as a PlayersCountOnFlop: fewer than two means the flop was not
        /// played, four and more are one group.
        /// </summary>
        public static PlayersCountOnFlop ToPlayersCountOnFlop(this int playersCount)
        {
            if (playersCount < 2)
                return PlayersCountOnFlop.None;
            if (playersCount == 2)
                return PlayersCountOnFlop.Two;
            if (playersCount == 3)
                return PlayersCountOnFlop.Three;

            return PlayersCountOnFlop.FourOrMore;
        }
    }
}
