/*
 * Holds the saved settings for preflop diagrams. These are colour strings, the size id of the last
 * diagram created, two colour scales for raise and call values, flags for a second or alternative
 * range in the HUD, popups and stat info, and a list of named hand groups. A single instance is
 * reached through I, which calls Load on a new object on first access and caches it. Default
 * builds a fresh instance with the colour scales and hand groups filled in. The static
 * PreflopRangeGroups list is shared by all instances and is not saved with them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    [Config]
    [ViewModel(typeof (ConfigPreflopDiagramViewModel))]
    [Serializable]
    [ProtoBuf.ProtoContract]
    public class ConfigPreflopDiagram : SingleFileObject<ConfigPreflopDiagram>, IHasDefault<ConfigPreflopDiagram>
    {
        #region STATIC FIELDS

        private static ConfigPreflopDiagram _i;

        public static Brush RestrictedDiagramTextForegound = Brushes.White;

        /// <summary>
        /// Each group pairs a display name with a comma separated list of hands in the usual
        /// notation: two equal ranks for a pair, s for suited, o for offsuit. The list is static
        /// and has no ProtoMember, so changes to it live only in memory and are not saved with the
        /// settings.
        /// </summary>
        public static List<PreflopRangeGroup> PreflopRangeGroups = new List<PreflopRangeGroup>
        {
            new PreflopRangeGroup("Premium AQ+,JJ+", "AA,AKs,AQs,AKo,KK,AQo,QQ,JJ"),
            new PreflopRangeGroup("Top QJ+,88+", "AA,AKs,AQs,AJs,AKo,KK,KQs,KJs,AQo,KQo,QQ,QJs,AJo,KJo,QJo,JJ,TT,99,88"),
            new PreflopRangeGroup("Strong Suited Connectors", "KTs,QJs,QTs,Q9s,JTs,J9s,T9s,T8s,98s,87s,76s,65s,54s"),
            new PreflopRangeGroup("Weak Suited Connectors", "Q8s,J8s,T7s,97s,96s,86s,85s,75s,65s,64s,54s,53s,43s,42s,32s,74s"),
            new PreflopRangeGroup("Offsuited Connectors", "KTo,QTo,JTo,Q9o,J9o,T9o,K8o,Q8o,J8o,T8o,98o"),
            new PreflopRangeGroup("Small Pocket Pairs", "77,66,55,44,33,22"),
            new PreflopRangeGroup("K8-K9, A8-AT", "A8s,A9s,ATs,ATo,A9o,A8o,K9s,K9o,K8s,K9s"),
            new PreflopRangeGroup("Suited Weak Aces", "A7s,A6s,A5s,A4s,A3s,A2s"),
            new PreflopRangeGroup("Offsuited Weak Aces", "A7o,A6o,A5o,A4o,A3o,A2o"),
            new PreflopRangeGroup("Suited Trash", "K7s,K6s,K5s,K4s,K3s,K2s,Q7s,Q6s,Q5s,Q4s,Q3s,Q2s,J7s,J6s,J5s,J4s,J3s,J2s,T6s,T5s,T4s,T3s,T2s,95s,94s,93s,92s,84s,83s,82s,74s,73s,72s,63s,62s,52s"),
            new PreflopRangeGroup("Offsuited Trash", "K7o,Q7o,J7o,T7o,97o,87o,K6o,Q6o,J6o,T6o,96o,86o,76o,K5o,Q5o,J5o,T5o,95o,85o,75o,65o,K4o,Q4o,J4o,T4o,94o,84o,74o,64o,54o,K3o,Q3o,J3o,T3o,93o,83o,73o,63o,53o,43o,K2o,Q2o,J2o,T2o,92o,82o,72o,62o,52o,42o,32o")
        };

        #endregion STATIC FIELDS

        #region FIELDS

        /// <summary>
        /// Colours are kept as strings. Default leaves all four null, so code that reads them has
        /// to cope with a missing value.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public string OffsuitBackground;

        [ProtoBuf.ProtoMember(2)]
        public string SuitBackground;

        [ProtoBuf.ProtoMember(3)]
        public string PairsBackground;

        [ProtoBuf.ProtoMember(4)]
        public string Foreground;

        /// <summary>
        /// Default sets this to 4; it is a size id, not a pixel size.
        /// </summary>
        [ProtoBuf.ProtoMember(5)]
        public int LastCreatedDiagramSizeId;

        /// <summary>
        /// Each ColorRange takes a lower bound, an upper bound and a colour string; Default shows
        /// the usual band layout.
        /// </summary>
        [ProtoBuf.ProtoMember(6)]
        public List<ColorRange> RaiseColorRanges;

        [ProtoBuf.ProtoMember(7)]
        public List<ColorRange> CallColorRanges;

        /// <summary>
        /// The second diagram flags are independent bools, and all of them are false in a default
        /// instance.
        /// </summary>
        [ProtoBuf.ProtoMember(8)]
        public bool DoNotDisplaySecondDiagramAtAll;

        [ProtoBuf.ProtoMember(9)]
        public bool DisplaySecondDiagramSeparateInStatsPopup;

        [ProtoBuf.ProtoMember(10)]
        public bool DoNotDisplaySecondDiagramInMainPopup;

        [ProtoBuf.ProtoMember(11)]
        public bool DoNotDisplayDoubleDiagramInHUD;

        /// <summary>
        /// Unlike PreflopRangeGroups, this list belongs to the instance and is saved with the
        /// settings, so a user's edits are kept.
        /// </summary>
        [ProtoBuf.ProtoMember(12)]
        public List<PreflopRangeGroup> ActionProfitRanges;

        /// <summary>
        /// IsRequired = true makes protobuf-net write these three values even when they are false.
        /// Without it, a false value would be left out of the saved data.
        /// </summary>
        [ProtoBuf.ProtoMember(13, IsRequired = true)]
        public bool DisplayAlternativeRangeInHUD;

        [ProtoBuf.ProtoMember(14, IsRequired = true)]
        public bool DisplayAlternativeRangeInPopups;

        [ProtoBuf.ProtoMember(15, IsRequired = true)]
        public bool DisplayAlternativeRangeInStatInfo;

        [ProtoBuf.ProtoMember(16)]
        public bool SeparateAlternativeRangeInStatInfo;

        [ProtoBuf.ProtoMember(17)]
        public bool ExcludeIfFacedRaiseOrBetInRangeResearch;

        [ProtoBuf.ProtoMember(18)]
        public bool ExcludeIfFacedRaiseOrBetInHudPopups;

        #endregion FIELDS

        #region PROPERTIES

        public static ConfigPreflopDiagram I
        {
            // Later reads return the same cached object, so every caller shares one configuration.
            get { return _i ?? (_i = new ConfigPreflopDiagram().Load()); }
        }

        #endregion PROPERTIES

        #region METHODS
        #region NON-STATIC METHODS

        public ConfigPreflopDiagram Default()
        {
            // The colour scales, action groups and the size of the first diagram created get values
            // here; colour strings and flags keep their type defaults, null and false. The size must
            // be one of PreflopDiagramAllowedSizes (ids 1 to 9): 4 is the 156 wide diagram.
            return
                new ConfigPreflopDiagram
                {
                    LastCreatedDiagramSizeId = 4,
                    RaiseColorRanges = new List<ColorRange>
                    {
                        new ColorRange(0, 0.1, "#FF024A02"),
                        new ColorRange(0.1, 0.3, "#FF167303"),
                        new ColorRange(0.3, 0.75, "#FF04BD05"),
                        new ColorRange(0.75, 2, "#FF07F717"),
                        new ColorRange(2, 5, "#FF8FED06"),
                        new ColorRange(5, Double.PositiveInfinity, "#FFD9F706")
                    },
                    CallColorRanges = new List<ColorRange>
                    {
                        new ColorRange(0, 0.1, "#FF022E54"),
                        new ColorRange(0.1, 0.3, "#FF033685"),
                        new ColorRange(0.3, 0.75, "#FF0555B2"),
                        new ColorRange(0.75, 2, "#FF0592F2"),
                        new ColorRange(2, 5, "#FF09D1FF"),
                        new ColorRange(5, Double.PositiveInfinity, "#FF02F5EA")
                    },
                    ActionProfitRanges = new List<PreflopRangeGroup>
                    {
                        new PreflopRangeGroup("Premium AQ+,JJ+", "AA,AKs,AQs,AKo,KK,AQo,QQ,JJ"),
                        new PreflopRangeGroup("Top QJ+,88+", "AA,AKs,AQs,AJs,AKo,KK,KQs,KJs,AQo,KQo,QQ,QJs,AJo,KJo,QJo,JJ,TT,99,88"),
                        new PreflopRangeGroup("Strong Suited Connectors", "KTs,QJs,QTs,Q9s,JTs,J9s,T9s,T8s,98s,87s,76s,65s,54s"),
                        new PreflopRangeGroup("Weak Suited Connectors", "Q8s,J8s,T7s,97s,96s,86s,85s,75s,65s,64s,54s,53s,43s,42s,32s,74s"),
                        new PreflopRangeGroup("Offsuited Connectors", "KTo,QTo,JTo,Q9o,J9o,T9o,J8o,T8o,98o,87o"),
                        new PreflopRangeGroup("Small Pocket Pairs", "77,66,55,44,33,22"),
                        new PreflopRangeGroup("K8-K9, A8-AT", "A8s,A9s,ATs,ATo,A9o,A8o,K9s,K9o,K8s,K9s"),
                        new PreflopRangeGroup("Suited Weak Aces", "A7s,A6s,A5s,A4s,A3s,A2s"),
                        new PreflopRangeGroup("Offsuited Weak Aces", "A7o,A6o,A5o,A4o,A3o,A2o"),
                        new PreflopRangeGroup("Suited Trash", "K7s,K6s,K5s,K4s,K3s,K2s,Q7s,Q6s,Q5s,Q4s,Q3s,Q2s,J7s,J6s,J5s,J4s,J3s,J2s,T6s,T5s,T4s,T3s,T2s,95s,94s,93s,92s,84s,83s,82s,74s,73s,72s,63s,62s,52s"),
                        new PreflopRangeGroup("Offsuited Trash", "K7o,Q7o,J7o,T7o,97o,87o,K6o,Q6o,J6o,T6o,96o,86o,76o,K5o,Q5o,J5o,T5o,95o,85o,75o,65o,K4o,Q4o,J4o,T4o,94o,84o,74o,64o,54o,K3o,Q3o,J3o,T3o,93o,83o,73o,63o,53o,43o,K2o,Q2o,J2o,T2o,92o,82o,72o,62o,52o,42o,32o")
                    }
                };
        }



        #endregion NON-STATIC METHODS
        #endregion METHODS
    }
}
