using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Bet sizing groups. The saved instance holds the general list; a filter keeps its own copy,
    /// where an empty list means the general one applies.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigBetSizingViewModel))]
    public class ConfigBetSizing : SingleFileObject<ConfigBetSizing>
    {
        private static ConfigBetSizing _instance;

        public static ConfigBetSizing I => _instance ?? (_instance = new ConfigBetSizing().Load());

        [ProtoMember(1)]
        public List<BetSizingOption> BetSizingOptions = new List<BetSizingOption>();

        [ProtoMember(2)]
        public bool DoNotCalculateBetSizingStats;

        /// <summary>
        /// The sizings that describe an action of the given type at the given stage.
        /// </summary>
        public IEnumerable<BetSizingOption> GetOptions(ActionTypes actionType, HandStage handStage)
        {
            return BetSizingOptions.Where(x => x.ActionType == actionType && x.HandStage == handStage);
        }
    }
}
