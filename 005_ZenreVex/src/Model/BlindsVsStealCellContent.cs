using System;
using System.Collections.Generic;
using ZenreVex.Model.Interfaces;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Cell showing how the blinds together answer a steal: ActionType is the answer (fold, call
    /// or raise) whose frequency is combined from the SB and BB stats. Registered as a
    /// SystemStatCellContent subtype by ModelModule.LoadProtoMetadata.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class BlindsVsStealCellContent : SystemStatCellContent, IHasRequiredStatsToImport
    {
        [ProtoMember(1, IsRequired = true)]
        public ActionTypes ActionType;

        public IEnumerable<RequiredStats> GetRequiredStatsToImport()
        {
            yield return RequiredStatsHelper.GetBlindsVsStealSbStat(ActionType);
            yield return RequiredStatsHelper.GetBlindsVsStealBbStat(ActionType);
        }
    }
}
