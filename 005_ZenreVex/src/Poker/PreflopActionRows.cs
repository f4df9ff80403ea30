/*
 * Rows of preflop action letters with fixed values 0 to 22, so reordering members keeps every
 * number. Unlike PostflopActionRows, X is last at 22 and there are no B rows.
 */
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public enum PreflopActionRows
    {
        None = 0,

        R = 1,

        RF = 2,

        RC = 3,

        RR = 4,

        RCF = 5,

        RCC = 6,

        RCR = 7,

        RRF = 8,

        RRC = 9,

        RRR = 10,

        F = 11,

        C = 12,

        CF = 13,

        CC = 14,

        CR = 15,

        CCF = 16,

        CCC = 17,

        CCR = 18,

        CRF = 19,

        CRC = 20,

        CRR = 21,

        X = 22
    }
}
