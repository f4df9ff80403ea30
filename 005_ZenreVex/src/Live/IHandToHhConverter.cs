/*
 * Turns a parsed Hand back into hand history text.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Live
{
    public interface IHandToHhConverter
    {
        string Convert(Hand hand);
    }
}
