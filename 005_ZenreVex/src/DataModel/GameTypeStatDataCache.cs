using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Caches a player's statistics per game type id (the non-hero twin of
    /// HerosGameTypeStatDataCache). A game type with subtypes gets its own data combined with the
    /// data of all its subtypes; one without subtypes gets its own data as stored.
    /// </summary>
    public class GameTypeStatDataCache : KeyValueCache<int, GameTypeStatData>
    {
        public GameTypeStatDataCache()
            : base((Func<int, GameTypeStatData>)null)
        {
        }

        public PlayerStatisticsData Psd { get; set; }

        /// <summary>
        /// Null for an unknown game type id, or for a game type without subtypes and without data.
        /// </summary>
        public override GameTypeStatData LoadItem(int gameTypeId)
        {
            GameTypeOption gameTypeOption = ConfigGameTypes.I.FindGameType(gameTypeId);
            if (gameTypeOption == null)
                return null;

            GameTypeStatData own = Psd.GetGameTypeData(gameTypeId);
            List<GameTypeOption> subtypes = ConfigGameTypes.I.GetSubtypes(gameTypeOption).ToList();
            if (subtypes.Count == 0)
                return own;

            var result = new GameTypeStatData();
            if (own != null)
                result.CombineWith(own);

            foreach (var subtype in subtypes)
            {
                var subtypeData = Psd.GetGameTypeData(subtype.Id);
                if (subtypeData != null)
                    result.CombineWith(subtypeData);
            }

            return result;
        }
    }
}
