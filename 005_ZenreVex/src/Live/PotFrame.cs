/*
 * Holds two pot amounts: the total pot and the pot in the center.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
    public class PotFrame
    {
        public double TotalPot, PotInCenter;
    }
}
