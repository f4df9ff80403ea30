/*
 * Finds the window handle of the table that a given hand belongs to.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    public interface IFindTable
    {
        System.IntPtr FindTable(Hand hand);
    }
}
