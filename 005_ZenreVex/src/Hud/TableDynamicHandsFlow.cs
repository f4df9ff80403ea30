using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Follows the dynamic hands of one table: the game number being played, the last hand state
    /// received and whether the hero has folded in that game.
    /// </summary>
    public class TableDynamicHandsFlow
    {
        private readonly object _lock = new object();
        private Hand _lastHand;

        /// <summary>
        /// Game number of the hand being played at the table, 0 before the first hand.
        /// </summary>
        public long СurrentGamenumber { get; private set; }

        /// <summary>
        /// True once the hero has folded in the hand being played.
        /// </summary>
        public bool IsHerosFoldHappened { get; private set; }

        public void OnDynamicHandReceived(Hand hand)
        {
            lock (_lock)
            {
                if (hand.GameNumber != СurrentGamenumber)
                {
                    СurrentGamenumber = hand.GameNumber;
                    IsHerosFoldHappened = false;
                }

                var hero = hand.HeroPlayerByConfig ?? hand.HeroPlayer;
                if (hero != null && hero.IsFolded)
                    IsHerosFoldHappened = true;

                _lastHand = hand;
            }
        }

        /// <summary>
        /// The last hand state received, or null before the first one.
        /// </summary>
        public Hand GetLastHand()
        {
            lock (_lock)
                return _lastHand;
        }
    }
}
