using ZenreVex.Model;

namespace ZenreVex
{
    /// <summary>
    /// Hand strength of one player's hand: its hand values and the board textures on each
    /// street, as flag masks (None for a street not reached).
    /// </summary>
    public class HandHsMask
    {
        public HandValues FlopHandValueMask;
        public HandValues TurnHandValueMask;
        public HandValues RiverHandValueMask;

        public FlopBoard FlopBoardMask;
        public TurnBoard TurnBoardMask;
        public RiverBoard RiverBoardMask;
    }
}
