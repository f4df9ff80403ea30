/*
 * Rows of one to three postflop action letters. None is 0 and the rest take implicit values in
 * order, so B is 1, X is 12 and RRR is 41, and inserting a member renumbers every row after it.
 */
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public enum PostflopActionRows
    {
        None = 0,

        B,

        BF,

        BC,

        BR,

        BCF,

        BCC,

        BCR,

        BRF,

        BRC,

        BRR,

        F,

        X,

        XF,

        XC,

        XR,

        XCF,

        XCC,

        XCR,

        XRF,

        XRC,

        XRR,

        C,

        CF,

        CC,

        CR,

        CCF,

        CCC,

        CCR,

        CRF,

        CRC,

        CRR,

        R,

        RF,

        RC,

        RR,

        RCF,

        RCC,

        RCR,

        RRF,

        RRC,

        RRR,
    }
}
