/*
 * Pairs a hand with the name of the player a filter matched in it.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.FilterEditor
{
    public struct HandHitedTest
    {
        public Hand Hand;
        public string HitedPlayer;
    }
}
