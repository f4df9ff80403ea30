using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// One hand of the replayer's hand list, with the figures the list shows for it.
    /// </summary>
    public class ReplayerHandListItem
    {
        public Hand Hand { get; set; }

        /// <summary>
        /// The player put on the preferred seat when the hand is replayed; null for the hero.
        /// </summary>
        public PlayerInHand FocusedPlayer { get; set; }

        public double FinalPot { get; set; }

        public bool HasShowdown { get; set; }

        public bool HeroDidVpip { get; set; }

        /// <summary>
        /// What the hero won, filled in only when the hero put money in voluntarily.
        /// </summary>
        public double HeroAmountWon { get; set; }
    }
}
