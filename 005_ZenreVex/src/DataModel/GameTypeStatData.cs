/*
 * Keeps per-filter StatData for one game type, keyed by filter short id, along with hand count and
 * amount won, and serializes it through protobuf. Int filter ids are converted to short ids before
 * each lookup or insert. AddData merges another set into this one in place. SplitOn breaks a set
 * into chunks and FromSplitedData rebuilds it from them, while Union folds many sets into a new
 * one.
 */
using Common;
using ZenreVex.Model;
using JetBrains.Annotations;
using ProtoBuf;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class GameTypeStatData
    {
        [ProtoMember(1)]
        public Dictionary<ushort, StatData> FiltersData = new Dictionary<ushort, StatData>();
        int handsCount;
        [ProtoMember(2)]
        public int HandsCount
        {
            get { return handsCount; }
            set { handsCount = value; }
        }
        float amountWon;
        [ProtoMember(3)]
        public float  AmountWon
        {
            get { return amountWon; }
            set { amountWon = value; }
        }
        /// <summary>
        /// Percentage of amount won per hand: 50 won over 200 hands gives 25.
        /// </summary>
        public double WinRate { get { return AmountWon / HandsCount * 100; } }

        /// <summary>
        /// Copies both totals and clones every entry, so the copy's dictionary holds the clones
        /// rather than the original StatData instances.
        /// </summary>
        public GameTypeStatData Clone()
        {
            return new GameTypeStatData()
            {
                HandsCount = this.HandsCount,
                AmountWon = this.AmountWon,
                FiltersData = this.FiltersData.ToDictionary(kv => kv.Key, kv => kv.Value.Clone())
            };
        }

        [CanBeNull]
        public StatData GetStatData(ushort filterShortId)
        {
            StatData statData;
            if (FiltersData.TryGetValue(filterShortId, out statData))
                return statData;
            return null;
        }

        [CanBeNull]
        public virtual StatData GetStatData(int filterId)
        {
            StatData statData;
            if (FiltersData.TryGetValue(filterId.GetFilterShortId(), out statData))
                return statData;
            return null;
        }

        [CanBeNull]
        public StatData GetRequiredStatData(RequiredStats requiredStat)
        {
            return GetStatData((int)requiredStat);
        }

        /// <summary>
        /// Dictionary.Add throws if the short id is already present, so each filter can be added
        /// only once.
        /// </summary>
        public void AddStatData(ushort filterShortId, StatData statData)
        {
            FiltersData.Add(filterShortId, statData);
        }

        public void AddStatData(int filterId, StatData statData)
        {
            FiltersData.Add(filterId.GetFilterShortId(), statData);
        }

        /// <summary>
        /// An absent filter gives 0, the same as an entry with no opportunities.
        /// </summary>
        public int GetOpportunities(int filterId)
        {
            StatData statData;
            if (FiltersData.TryGetValue(filterId.GetFilterShortId(), out statData))
                return statData.Opportunities;
            return 0;
        }

        /// <summary>
        /// Merges in place and returns this for chaining. A filter on both sides receives the
        /// incoming entry through StatData.AddData. A filter only in the source is added as a
        /// clone, so this set never stores the source's instance. Both totals are summed.
        /// </summary>
        public GameTypeStatData AddData(GameTypeStatData gameTypeStatData)
        {
            foreach (KeyValuePair<ushort, StatData> kv in gameTypeStatData.FiltersData)
            {
                StatData statData;
                //If collection conains filter
                if (FiltersData.TryGetValue(kv.Key, out statData))
                {
                    statData.AddData(kv.Value);
                }
                else
                {
                    FiltersData.Add(kv.Key, kv.Value.Clone());
                }
            }
            HandsCount += gameTypeStatData.HandsCount;
            AmountWon += gameTypeStatData.AmountWon;

            return this;
        }
        public GameTypeStatData CombineWith(GameTypeStatData gameTypeStatData)
        {
            foreach (KeyValuePair<ushort, StatData> kv in gameTypeStatData.FiltersData)
            {
                StatData statData = null;
                //If collection conains filter
                if (FiltersData.TryGetValue(kv.Key, out statData))
                {
                    statData.AddData(kv.Value);
                }
                else
                {
                    FiltersData.Add(kv.Key, kv.Value.Clone());
                }
            }
            HandsCount += gameTypeStatData.HandsCount;
            AmountWon += gameTypeStatData.AmountWon;

            return this;
        }

        public GameTypeStatData IncrementAmountWon(double amountWon)
        {
            AmountWon += (float)amountWon;
            return this;
        }

        public GameTypeStatData IncrementHandsCount(int hands = 1)
        {
            HandsCount += hands;
            return this;
        }

        /// <summary>
        /// Lazily yields one set per dictionary from the FiltersData SplitOn extension. Only the
        /// first chunk carries HandsCount and AmountWon, so summing the chunks restores each total
        /// once instead of multiplying it.
        /// </summary>
        public IEnumerable<GameTypeStatData> SplitOn(int chunksCount)
        {
            bool totalsAssigned = false;
            foreach (var dic in FiltersData.SplitOn(chunksCount))
            {
                var chunk = new GameTypeStatData()
                {
                    FiltersData = dic
                };
                if (!totalsAssigned)
                {
                    totalsAssigned = true;
                    chunk.AmountWon = AmountWon;
                    chunk.HandsCount = HandsCount;
                }
                yield return chunk;
            }
        }

        /// <summary>
        /// Sums the totals and adds the entries as they are, without cloning. Dictionary.Add throws
        /// if two chunks hold the same filter short id.
        /// </summary>
        public static GameTypeStatData FromSplitedData(IEnumerable<GameTypeStatData> datas)
        {
            var data = new GameTypeStatData();

            foreach (var d in datas)
            {
                data.HandsCount += d.HandsCount;
                data.AmountWon += d.AmountWon;
                foreach (var kv in d.FiltersData)
                {
                    data.FiltersData.Add(kv.Key, kv.Value);
                }
            }

            return data;
        }

        /// <summary>
        /// Folds the sets into a fresh instance through AddData, so entries are cloned rather than
        /// shared. An empty sequence gives zero totals and no filters.
        /// </summary>
        public static GameTypeStatData Union(IEnumerable<GameTypeStatData> datas)
        {
            var data = new GameTypeStatData();

            foreach (var d in datas)
            {
                data.AddData(d);
            }

            return data;
        }
    }
}
