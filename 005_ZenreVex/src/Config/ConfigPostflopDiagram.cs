/*
 * Holds the saved settings for postflop diagrams: display flags, font sizes, minimum cell heights,
 * and lists of filter group ids for each street, kept separately for Holdem and Omaha. A single
 * instance is reached through I, which calls Load on a new object on first access and caches the
 * result. Callers ask GetPostflopGroups for one street's id list, or GetAllActiveGroups for the
 * union of all six lists. Default builds a fresh instance by finding filter groups in the
 * repository by their filter's lowercase name, so it needs those filter groups to be present
 * already.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    [Config]
    [ViewModel(typeof (ConfigPostflopDiagramViewModel))]
    [AutoView]
    [Serializable]
    [ProtoBuf.ProtoContract]
    public class ConfigPostflopDiagram : SingleFileObject<ConfigPostflopDiagram>, IHasDefault<ConfigPostflopDiagram>
    {
        #region STATIC FIELDS

        private static ConfigPostflopDiagram _i;

        /// <summary>
        /// Shared static brush with no ProtoMember, so it is not written with the saved settings
        /// and a change to it applies to every reader at once.
        /// </summary>
        public static Brush RestrictedDiagramTextForegound = Brushes.White;

        #endregion STATIC FIELDS

        #region FIELDS

        /// <summary>
        /// The ProtoMember tags identify each field in saved data. A tag must stay with its field
        /// and must not be reused, or settings that were already saved would be read into the wrong
        /// field.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public bool IsVertical;

        [ProtoBuf.ProtoMember(2)]
        public bool ShowPercents;

        [ProtoBuf.ProtoMember(3)]
        public bool ShowHandsCount;

        [ProtoBuf.ProtoMember(4)]
        public bool ShowWeakHandsPercent;

        [ProtoBuf.ProtoMember(5)]
        public bool IndicatorsHasEqualSizes;

        [ProtoBuf.ProtoMember(6)]
        public bool DivideValuesByWtsd;

        /// <summary>
        /// FlopGroups, TurnGroups and RiverGroups hold FilterGroup ids in the order Default found
        /// them. They are null on an object made with new until Default or loading fills them.
        /// </summary>
        [ProtoBuf.ProtoMember(7)]
        [AutoView(IsIngored = true)]
        public List<int> FlopGroups;

        [ProtoBuf.ProtoMember(8)]
        [AutoView(IsIngored = true)]
        public List<int> TurnGroups;

        [ProtoBuf.ProtoMember(9)]
        [AutoView(IsIngored = true)]
        public List<int> RiverGroups;

        /// <summary>
        /// Font sizes and the minimum cell heights below get no value in Default, so a default
        /// instance has them at 0.
        /// </summary>
        [ProtoBuf.ProtoMember(10)]
        public double HandsCountFontSize;

        [ProtoBuf.ProtoMember(11)]
        public double WeakHandsPercentFontSize;

        [ProtoBuf.ProtoMember(12)]
        public bool ExcludeIfFacedRaiseOrBetInRangeResearch;

        [ProtoBuf.ProtoMember(13)]
        public bool ExcludeIfFacedRaiseOrBetInHudPopups;

        [ProtoBuf.ProtoMember(14)]
        public int MinHeightPerCellInHud;

        [ProtoBuf.ProtoMember(15)]
        public int MinHeightPerCellInPopup;

        /// <summary>
        /// The Omaha lists mirror the Holdem ones street by street. GetPostflopGroups picks them
        /// when isOmaha is true.
        /// </summary>
        [ProtoBuf.ProtoMember(16)]
        [AutoView(IsIngored = true)]
        public List<int> FlopGroupsOmaha;

        [ProtoBuf.ProtoMember(17)]
        [AutoView(IsIngored = true)]
        public List<int> TurnGroupsOmaha;

        [ProtoBuf.ProtoMember(18)]
        [AutoView(IsIngored = true)]
        public List<int> RiverGroupsOmaha;

        #endregion FIELDS

        #region PROPERTIES

        public static ConfigPostflopDiagram I
        {
            get { return _i ?? (_i = new ConfigPostflopDiagram().Load()); }
        }

        #endregion PROPERTIES

        #region METHODS
        #region NON-STATIC METHODS

        /// <summary>
        /// Dispatches on the game type only; the street check and the exception for a street that
        /// is not postflop happen in the two helpers.
        /// </summary>
        public List<int> GetPostflopGroups(Streets street, bool isOmaha)
        {
            if (!isOmaha)
                 return GetPostflopGroupsHoldem(street);
            return GetPostflopGroupsOmaha(street);
        }

        /// <summary>
        /// Returns the field list itself, not a copy, so a caller that adds or removes ids changes
        /// this configuration. The result is null if the list was never set.
        /// </summary>
        public List<int> GetPostflopGroupsHoldem(Streets street)
        {
            if (street == Streets.Flop)
                return FlopGroups;
            if (street == Streets.Turn)
                return TurnGroups;
            if (street == Streets.River)
                return RiverGroups;

            // Any Streets value other than Flop, Turn and River ends here.
            throw new ArgumentException("Getting postflop groups for non potstlop street");
        }

        public List<int> GetPostflopGroupsOmaha(Streets street)
        {
            if (street == Streets.Flop)
                return FlopGroupsOmaha;
            if (street == Streets.Turn)
                return TurnGroupsOmaha;
            if (street == Streets.River)
                return RiverGroupsOmaha;

            throw new ArgumentException("Getting postflop omaha groups for non potstlop street");
        }

        /// <summary>
        /// Omaha ids come first, then the Holdem ids not yet seen; Union already drops duplicates
        /// as it goes. Example: Omaha lists {4}, {4,9}, {} and Holdem lists {2}, {9}, {} give 4, 9,
        /// 2. The result is lazy and reads the lists as they are when it is enumerated.
        /// </summary>
        public IEnumerable<int> GetAllActiveGroups()
        {
            return GetAllActiveGroupsOmaha().Union(GetAllActiveGroupsHoldem()).Distinct();
        }

        public IEnumerable<int> GetAllActiveGroupsHoldem()
        {
            // Union throws ArgumentNullException when any of these lists is null, so all three
            // must be set before this is called.
            return FlopGroups.Union(TurnGroups).Union(RiverGroups);
        }

        public IEnumerable<int> GetAllActiveGroupsOmaha()
        {
            return FlopGroupsOmaha.Union(TurnGroupsOmaha).Union(RiverGroupsOmaha);
        }

        public ConfigPostflopDiagram Default()
        {
            // The names are lowercase because GetFilterGroups compares them with == against the
            // lowercased filter name. A name with an uppercase letter would never match and would
            // only be logged.
            var defaultFlopGroups = 
                new List<string>
                {
                    "group flop overs kq, kj, qj",
                    "group flop trash",
                    "group flop ak, aq, aj",
                    "group flop ahigh",
                    "group flop gutshot",
                    "group flop draw",
                    "group flop pair + draw",
                    "group flop low pp",
                    "group flop lp",
                    "group flop mp",
                    "group flop tpwk",
                    "group flop tpgk",
                    "group flop overpair",
                    "group flop set",
                    "group flop 2pair+"
                };

            var defaultTurnGroups =
                new List<string>
                {
                    "group turn overs kq, kj, qj",
                    "group turn trash",
                    "group turn overs ak, aq, aj",
                    "group turn ahigh",
                    "group turn gutshot",
                    "group turn draw",
                    "group turn draw + pair",
                    "group turn lp",
                    "group turn mp",
                    "group turn tpwk",
                    "group turn tpgk",
                    "group turn overpair",
                    "group turn set",
                    "group turn 2pair+"
                };

            var defaultRiverGroups =
                new List<string>
                {
                    "group river missed overs",
                    "group river missed trash",
                    "group river ahigh",
                    "group river missed draw",
                    "group river lp",
                    "group river mp",
                    "group river tpwk",
                    "group river tptk",
                    "group river overpair",
                    "group river set",
                    "group river 2pair+"
                };

            var defaultFlopGroupsOmaha = 
                new List<string>
                {
                    "group flop trips+",
                    "group flop 2pairs",
                    "group flop overpair",
                    "group flop tptk",
                    "group flop combo draw",
                    "group flop draw omaha",
                    "group flop top pair omaha",
                    "group flop weak pair omaha",
                    "group flop trash omaha"
                };

            var defaultTurnGroupsOmaha = 
                new List<string>
                {
                    "group turn trips+",
                    "group turn 2pairs",
                    "group turn overpair",
                    "group turn tptk",
                    "group turn combo draw",
                    "group turn draw omaha",
                    "group turn top pair omaha",
                    "group turn weak pair omaha",
                    "group turn trash omaha"
                };

            var defaultRiverGroupsOmaha = 
                new List<string>
                {
                    "group river trips+",
                    "group river 2pairs",
                    "group river overpair",
                    "group river tptk",
                    "group river top pair omaha",
                    "group river missed draw omaha",
                    "group river weak pair omaha",
                    "group river missed trash omaha"
                };

            // Only the six group lists are set; every other field keeps its type default. ToList
            // forces each lazy lookup now, so the repository is searched once rather than each
            // time a list is read.
            return
                new ConfigPostflopDiagram
                {
                    FlopGroups = GetFilterGroups(defaultFlopGroups).ToList(),
                    TurnGroups = GetFilterGroups(defaultTurnGroups).ToList(),
                    RiverGroups = GetFilterGroups(defaultRiverGroups).ToList(),
                    FlopGroupsOmaha = GetFilterGroups(defaultFlopGroupsOmaha).ToList(),
                    TurnGroupsOmaha = GetFilterGroups(defaultTurnGroupsOmaha).ToList(),
                    RiverGroupsOmaha = GetFilterGroups(defaultRiverGroupsOmaha).ToList()
                };
        }

        /// <summary>
        /// Iterator method: nothing runs, not even the repository fetch, until the sequence is
        /// enumerated. Ids come out in the order of filtersNames. A name with no match is logged
        /// and skipped, so the output can be shorter than the input, and a name listed twice yields
        /// the same id twice.
        /// </summary>
        private static IEnumerable<int> GetFilterGroups(List<string> filtersNames)
        {
            var repo = Workflow.Get<Repository<FilterGroup>>();

            foreach (string filterName in filtersNames)
            {
                // Linear scan for each name; when several groups' filters share a name, the first
                // one in ListObjects wins. If GetFilter returns null, the ?. makes the left side
                // null, which never equals a name, so that group is passed over.
                var filterGroup = repo.ListObjects.FirstOrDefault(x => MultyEntityExtensions.GetFilter(x.FilterId)?.Name.ToLower() == filterName);
                if(filterGroup == null)
                {
                    LogSessions.Main.LogError(String.Format("FilterGroup with filter's name \"{0}\" not found", filterName));
                    // continue moves on to the next name, so one missing filter does not drop the
                    // names after it.
                    continue;
                }
                yield return filterGroup.Id;
            }
        }
        #endregion NON-STATIC METHODS
        #endregion METHODS
    }
}
