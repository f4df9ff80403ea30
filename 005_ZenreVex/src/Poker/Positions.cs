using System;

namespace ZenreVex.Poker
{
    /// <summary>
    /// One bit per seat. Earlier positions have higher bits: Straddle is bit 10 and BB is bit 0.
    /// </summary>
    [Flags]
    public enum Positions
    {
        /// <summary>
        /// No seat position known yet (no bit set).
        /// </summary>
        Unknown = 0,

        Straddle = 1 << 10,

        UTG = 1 << 9,
        UTG1 = 1 << 8,

        UTG2 = 1 << 7,
        MP = 1 << 6,

        MP1 = 1 << 5,
        MP2 = 1 << 4,

        CO = 1 << 3,
        
        BTN = 1 << 2,
        
        SB = 1 << 1,
        
        BB = 1 << 0
    }
}
