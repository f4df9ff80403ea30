using System.Collections.Generic;
using CalsaLiaLive.Traffic;

namespace CalsaLia.PokerMasterCore
{
    /// <summary>
    /// Keeps what a PokerMaster session learns per user uuid, the traffic key and the hero's
    /// nickname, so they survive a restart.
    /// </summary>
    public interface IPokerMasterSessionRepository
    {
        void SaveKey(long uuid, TrafficKey key);

        IEnumerable<KeyValuePair<long, TrafficKey>> LoadKeys();

        void SaveHeroname(long uuid, string heroname);

        IEnumerable<KeyValuePair<long, string>> LoadHeronames();
    }
}
