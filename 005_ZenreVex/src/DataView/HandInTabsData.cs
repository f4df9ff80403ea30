
/*
 * Holds one grid row for a hand as seen by a chosen player: the hand's view properties, the
 * player's name, and that player's actual result and all-in EV adjusted result. The constructor
 * fills all of these once. Hand reads through HandViewProps, so replacing HandViewProps changes
 * the hand the row reports, while NetWon and EvNetWon keep their old values.
 */
namespace ZenreVex.DataView
{
    public class HandInTabsData
    {
        private HandViewProps handViewProps;

        private double netWon;

        private double evNetWon;

        private string heroname;

        /// <summary>
        /// Row of the hand shown for the given player, with that player's result in it.
        /// </summary>
        public HandInTabsData(ParseAndProcess.Hand hand, string heroname, IReplayerHandListProvider replayerHandListProvider)
        {
            HandViewProps = HandViewProps.Create(hand).Player(heroname).Build().WithReplayerHandListProvider(replayerHandListProvider);
            Heroname = heroname;

            // With no name, or a name not found in the hand, NetWon and EvNetWon stay at 0.
            var player = heroname != null ? hand.FindPlayer(heroname) : null;
            if (player != null)
            {
                NetWon = player.AmountWonInHand;
                // Adds the player's all-in EV difference to the real amount; e.g. 50 won with a
                // -20 difference gives 30.
                EvNetWon = player.AmountWonInHand + player.AllInEvDiff;
            }
        }

        /// <summary>
        /// Hand for DataGrid
        /// </summary>
        public HandViewProps HandViewProps
        {
            get { return handViewProps; }
            set { handViewProps = value; }
        }

        public ParseAndProcess.Hand Hand
        {
            get
            {
                return this.HandViewProps.Hand;
            }
        }

        /// <summary>
        /// NetWon for hand
        /// </summary>
        public double NetWon
        {
            get { return netWon; }
            set { netWon = value; }
        }

        public double EvNetWon
        {
            get { return evNetWon; }
            set { evNetWon = value; }
        }

        public string Heroname
        {
            get
            {
                return heroname;
            }
            set
            {
                heroname = value;
            }
        }
    }
}
