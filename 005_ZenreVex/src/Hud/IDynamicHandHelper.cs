/*
 * Builds a Hand from one received message string.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    public interface IDynamicHandHelper
    {
        Hand OnReceived(string msg);
    }
}
