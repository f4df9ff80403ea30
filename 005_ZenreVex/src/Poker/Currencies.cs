/*
 * Currencies count up from Dollar = 1. Undefined is 0, so default(Currencies) is Undefined even
 * though it is listed last.
 */
namespace ZenreVex.Poker
{
    public enum Currencies
    {
        Dollar = 1,
        Euro,
        Pound,
        PlayMoney,
        Points,
        Chips,
        Yuan, 
        IndianRupee,
        Undefined = 0,
    }
}
