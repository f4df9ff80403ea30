/*
 * Groups a player reference with bet amounts, stack sizes and a heads-up flag.
 */
namespace ZenreVex.ParseAndProcess
{
    public class CurrentActionData
    {
        public double UncalledBet;
        public double BetAmount;
        public double Stacksize;
        public double InitialStacksizeOnStreet;
        public PlayerInHand Player;
        public bool IsHeadsup;

        /// <summary>
        /// Yields null instead of throwing when no Player is set.
        /// </summary>
        public string Nickname => Player?.Nickname;
    }
}
