using System;
using Common;
using ZenreVex.DataView;
using ProtoBuf;

namespace ZenreVex
{
    /// <summary>
    /// Hand plot window settings. Protobuf field numbers must not change.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigHandPlot : SingleFileObject<ConfigHandPlot>
    {
        private static ConfigHandPlot i;

        public static ConfigHandPlot I => i ?? (i = new ConfigHandPlot().Load());

        [ProtoMember(1, IsRequired = true)]
        public bool AmountsInBigBlinds;

        [ProtoMember(2, IsRequired = true)]
        public bool ShowBetSizings = true;

        [ProtoMember(3, IsRequired = true)]
        public bool HideNicknames;

        [ProtoMember(4, IsRequired = true)]
        public bool ShowStats = true;

        [ProtoMember(5, IsRequired = true)]
        public bool IsExpandedView;

        private HandPlotOptions options;

        /// <summary>
        /// The options of the hand plot, refreshed from these settings. The same instance is
        /// returned every time, so a highlighted player set on it stays for the next window.
        /// </summary>
        public HandPlotOptions ToHandPlotOptions()
        {
            if (options == null)
                options = new HandPlotOptions();

            options.AmountsInBigBlinds = AmountsInBigBlinds;
            options.ShowBetSizings = ShowBetSizings;
            options.HideNicknames = HideNicknames;
            options.ShowStats = ShowStats;
            options.IsExpandedView = IsExpandedView;

            return options;
        }
    }
}
