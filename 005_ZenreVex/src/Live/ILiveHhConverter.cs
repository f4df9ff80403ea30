/*
 * Turns a live hand state into hand history text.
 */
namespace ZenreVex.Live
{
    public interface ILiveHhConverter
    {
        string Convert(HandStateLive handState);
    }
}
