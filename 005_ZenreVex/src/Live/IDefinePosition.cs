/*
 * Holds a settable position together with a seat number.
 */
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    public interface IDefinePosition
    {
        Positions Position { get; set; }
        int SeatNmb { get; set; }
    }
}
