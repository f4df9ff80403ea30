using System;

namespace ZenreVex.Config
{
    [Serializable]
    public class ConfigCustomOptions : global::Common.SingleFileObject<ConfigCustomOptions>
    {
        private static ConfigCustomOptions _i;

        public static ConfigCustomOptions I
        {
            get
            {
                if (_i == null)
                    return _i = new ConfigCustomOptions().Load();
                return _i;
            }            
        }

        /// <summary>
        /// Either date may be null.
        /// </summary>
        public DateTime? IPokerAmountWonExcludesReturnedBetStartDate { get; set; }

        public DateTime? IPokerAmountWonExcludesReturnedBetEndDate { get; set; }
    }
}
