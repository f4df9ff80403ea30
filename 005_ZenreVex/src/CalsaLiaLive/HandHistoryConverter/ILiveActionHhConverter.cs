using System.Text;
using CalsaLiaLive.LiveActions;

namespace CalsaLiaLive.HandHistoryConverter
{
    /// <summary>
    /// Writes the events of a live hand as hand history text.
    /// </summary>
    public interface ILiveActionHhConverter
    {
        StringBuilder Convert(LiveHandActions liveHandActions);
    }
}
