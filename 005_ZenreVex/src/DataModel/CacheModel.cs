using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Key of a hero's statistics: the game type and the hero (0 for all heroes). Protobuf field
    /// numbers 1 and 2 define the stored form. Renumbering them breaks data that is already
    /// serialized.
    /// </summary>
    [ProtoContract]
    public struct HerosGameTypeDataKey
    {
        [ProtoMember(1)] 
        public int GameTypeOptionId;
        [ProtoMember(2)] 
        public byte HeroId;

        public HerosGameTypeDataKey(int gameTypeOptionId, byte heroId)
        {
            GameTypeOptionId = gameTypeOptionId;
            HeroId = heroId;
        }
    
    }
    
    /// <summary>
    /// Caches hero statistics per game type. A type that has subtypes combines its own data with
    /// the data gathered across all of its nested subtypes.
    /// </summary>
    public class HerosGameTypeStatDataCache : KeyValueCache<HerosGameTypeDataKey, GameTypeStatData>
    {
        public HerosGameTypeStatDataCache()
            : base((System.Func<HerosGameTypeDataKey, GameTypeStatData>)null)
        {
        }

        public PlayerStatisticsData Psd { get; set; }

        public override GameTypeStatData LoadItem(HerosGameTypeDataKey key) => CacheCalculator(key);

        GameTypeStatData CacheCalculator(HerosGameTypeDataKey cacheKey) =>  CacheGameTypeStatValueCalculator(null, ConfigGameTypes.I.FindGameType(cacheKey.GameTypeOptionId), cacheKey);

        GameTypeStatData CacheGameTypeStatValueCalculator(GameTypeStatData prevResult, GameTypeOption rootGameType, HerosGameTypeDataKey cacheKey)
        {
            // An unknown game type id yields prevResult, which is null on the first call.
            if (rootGameType == null)
                return prevResult;
            
            if (prevResult == null)
                prevResult = new GameTypeStatData();
            
            var result = Psd.GetHerosGameTypeData(cacheKey);
            
            List<GameTypeOption> subGameTypes = ConfigGameTypes.I.GetSubtypes(rootGameType).ToList();
            // A type with no subtypes returns its own data as is, and that data can be null.
            // Nothing is added to prevResult.
            if (subGameTypes.Count == 0)
                return result;

            if (result != null)
                prevResult.CombineWith(result);
            
            foreach (GameTypeOption subGameType in subGameTypes)
            {
                // GetSubtypes lists the nested subtypes too, so each subtype's own data is added
                // once, read under the subtype's id.
                var subResult = Psd.GetHerosGameTypeData(new HerosGameTypeDataKey(subGameType.Id, cacheKey.HeroId));
                if (subResult != null)
                    prevResult.CombineWith(subResult);
            }

            return prevResult;
        }
    }
}
