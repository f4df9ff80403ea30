using System;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Win graph options last used for cash graphs and for tournament graphs. Protobuf field
    /// numbers must not change.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigWinGraphOptions : SingleFileObject<ConfigWinGraphOptions>
    {
        private static ConfigWinGraphOptions i;

        public static ConfigWinGraphOptions I => i ?? (i = new ConfigWinGraphOptions().Load());

        [ProtoMember(1)]
        public WinGraphOptions CashOptions;

        [ProtoMember(2)]
        public WinGraphOptions TourneyOptions;

        /// <summary>
        /// A copy of the saved options. Without saved ones every line is shown, cash amounts in the
        /// main currency and tournament amounts in chips.
        /// </summary>
        public WinGraphOptions GetOptions(bool isTourney)
        {
            var options = isTourney ? TourneyOptions : CashOptions;
            if (options != null)
                return options.Clone();

            return new WinGraphOptions
            {
                IsNetWonShown = true,
                IsWonWithoutSdShown = true,
                IsWonAtSdShown = true,
                IsAllinEvShown = true,
                AmountUnits = isTourney ? AmountUnits.Chip : ConfigCurrencies.I.MainCurrency.ToAmountUnits()
            };
        }

        public ConfigWinGraphOptions SetOptions(WinGraphOptions options, bool isTourney)
        {
            if (isTourney)
                TourneyOptions = options.Clone();
            else
                CashOptions = options.Clone();

            return this;
        }
    }
}
