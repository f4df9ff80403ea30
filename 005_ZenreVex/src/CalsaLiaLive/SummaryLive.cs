using System.Collections.Generic;
using System.Linq;

namespace CalsaLiaLive
{
    /// <summary>
    /// End of a live hand: what each seat collected or got back.
    /// </summary>
    public class SummaryLive : ILiveAction
    {
        public List<SummaryPlayerInfoLive> SummaryPlayerInfos = new List<SummaryPlayerInfoLive>();

        /// <summary>
        /// The pot the winners collected; live hands carry no rake, so this is the whole pot.
        /// </summary>
        public double FinalPot => SummaryPlayerInfos.Sum(x => x.PotWon ?? 0.0);

        public SummaryPlayerInfoLive FindPlayerInfo(int seatNmb)
        {
            return SummaryPlayerInfos.FirstOrDefault(x => x.SeatNmb == seatNmb);
        }

        public override string ToString()
        {
            return string.Join("; ", SummaryPlayerInfos);
        }
    }
}
