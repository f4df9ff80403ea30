/*
 * Holds one set of display criteria for a stored HUD element and describes them for the user. The
 * public fields are the criteria. Their ProtoMember tags fix the stored form, and their Initial or
 * Dynamic attribute puts them in one of two groups. Reflection walks these groups and compares
 * each field with the shared Default instance, so that only changed fields are turned into text
 * lines and then into WPF inlines. IsDefault, HasDynamicOpitons, CanHitOnHandStart and
 * CanMissOnStartButHitOnAction test fixed field lists instead. ReplaceOptions merges another set
 * into this one and then clears any flag that contradicts a flag the incoming set raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ZenreVex.Model.Interfaces;
using KellermanSoftware.CompareNetObjects;
using ProtoBuf;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Model
{
    /// <summary>
    /// Each ProtoMember number identifies a field in stored data, so changing a number or giving it
    /// to a different field stops existing data from mapping back correctly.
    /// </summary>
    [ProtoContract]
    public class DisplayOptions : IHasDisplayFilters, IHasFiltersToImport {
        /// <summary>
        /// Union of every Positions flag listed here, used as the starting value for both position
        /// filters so that a new instance matches players in any of these positions.
        /// </summary>
        private const Positions AllPositions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        /// <summary>
        /// The Initial attribute places a field in the first description group through
        /// GetInitialFields. The Dynamic attribute places it in the second group through
        /// GetDynamicFields. DescriptionIgnore removes a field from both groups.
        /// </summary>
        [Initial]
        [ProtoMember(1)]
        public Range InitialPlayersRange = new Range { Name = "InitialPlayersRange", FromVal = 2, ToVal = 100 };
        [Initial]
        [ProtoMember(2)]
        public Range BBRange = new Range { Name = "BBRange", FromVal = 0, ToVal = 999 };
        [Initial]
        [ProtoMember(3)]
        public Range InitialStacksizeInMRange = new Range { Name = "InitialStacksizeInMRange", FromVal = 0, ToVal = 100 };
        [Initial]
        [ProtoMember(4)]
        public Range EffInitialStacksizeInMRange = new Range { Name = "EffInitialStacksizeInMRange", FromVal = 0, ToVal = 100 };
        [Initial]
        [ProtoMember(5)]
        public Range InitialStacksizeInBBRange = new Range { Name = "InitialStacksizeInBBRange", FromVal = 0, ToVal = 1000 };
        [Initial]
        [ProtoMember(6)]
        public Range EffInitialStacksizeInBBRange = new Range { Name = "EffInitialStacksizeInBBRange", FromVal = 0, ToVal = 1000 };
        [Initial]
        [ProtoMember(7)]
        public Range HandsRange = new Range { Name = "HandsRange", FromVal = 0, ToVal = 99999 };
        /// <summary>
        /// IsRequired makes protobuf-net write the value even when it equals the enum's zero.
        /// Without it, a stored zero (shown as NONE) would be left out, and loading would bring
        /// back the AllPositions initializer.
        /// </summary>
        [Initial]
        [ProtoMember(10, IsRequired = true)]
        public Positions Position = AllPositions;
        [Initial]
        [ProtoMember(11, IsRequired = true)]
        public Positions HerosPosition = AllPositions;
        [Initial]
        [ProtoMember(12)]
        public bool IsInPositionToHero = false;
        [Initial]
        [ProtoMember(13)]
        public bool IsOutOfPositionToHero = false;
        [Initial]
        [ProtoMember(14)]
        public bool IsReg = false;
        [Initial]
        [ProtoMember(15)]
        public bool IsFish = false;
        /// <summary>
        /// The four street flags start as true and are marked IsRequired, so a false value is
        /// written out instead of being dropped and then restored as true by the initializer.
        /// </summary>
        [Dynamic]
        [ProtoMember(17, IsRequired = true)]
        [DescriptionIgnore]
        public bool ShowOnPreflop = true;
        [Dynamic]
        [DescriptionIgnore]
        [ProtoMember(18, IsRequired = true)]
        public bool ShowOnFlop = true;
        [Dynamic]
        [DescriptionIgnore]
        [ProtoMember(19, IsRequired = true)]
        public bool ShowOnTurn = true;
        [Dynamic]
        [DescriptionIgnore]
        [ProtoMember(20, IsRequired = true)]
        public bool ShowOnRiver = true;
        [Initial]
        [ProtoMember(21)]
        public Range HerosInitialStacksizeInBBRange = new Range { Name = "HerosInitialStacksizeInBBRange", FromVal = 0, ToVal = 1000 };
        [Initial]
        [ProtoMember(22)]
        public Range HerosInitialStacksizeInMRange = new Range { Name = "HerosInitialStacksizeInMRange", FromVal = 0, ToVal = 100 };
        [Initial]
        [ProtoMember(23)]
        public bool IsInPositionToHeroPreflop = false;
        [Initial]
        [ProtoMember(24)]
        public bool IsOutOfPositionToHeroPreflop = false;
        [Dynamic]
        [ProtoMember(26)]
        public Range PlayersLeftRange = new Range { Name = "PlayersLeftRange", FromVal = 0, ToVal = 10 };
        [Initial]
        [ProtoMember(27)]
        public bool IsZoom;
        [Initial]
        [ProtoMember(28)]
        public bool IsPacific;
        [Initial]
        [ProtoMember(29)]
        public Range Ante = new Range { Name = "Ante", FromVal = 0, ToVal = 10 };
        [Initial]
        [ProtoMember(30)]
        public Range EffInitialStackVsHeroInBB = new Range { Name = "EffInitialStackVsHeroInBB", FromVal = 0, ToVal = 9999 };
        [Initial]
        [ProtoMember(31)]
        public Range EffInitialStackVsHeroInM = new Range { Name = "EffInitialStackVsHeroInM", FromVal = 0, ToVal = 9999 };
        [Initial]
        [ProtoMember(32)]
        public Range Chipsum = new Range { Name = "Chipsum", FromVal = 0, ToVal = 1000000 };
        [Initial]
        [ProtoMember(33)]
        public bool IsNotPacific;
        [Dynamic]
        [ProtoMember(34)]
        public bool HideWhenPlayerFolded;
        /// <summary>
        /// IsIncludingFiltersOR and IsExcludingFiltersOR choose between "at least one" and "all" in
        /// the filter-list descriptions. EqualsByReflection leaves both out of its comparison.
        /// </summary>
        [DescriptionIgnore]
        [ProtoMember(35)]
        public bool IsIncludingFiltersOR;
        [DescriptionIgnore]
        [ProtoMember(36, IsRequired = true)]
        public bool IsExcludingFiltersOR;
        [Dynamic]
        [ProtoMember(38)]
        public bool IsPlayerDidOpenRaise;
        [Dynamic]
        [ProtoMember(39)]
        public bool IsPlayerDid3bet;
        [Dynamic]
        [ProtoMember(40)]
        public bool IsPlayerDidCall3bet;
        [Dynamic]
        [ProtoMember(41)]
        public bool IsPlayerDidCallOpenRaise;
        [Dynamic]
        [ProtoMember(42)]
        public bool IsHuOnFlop;
        [Initial]
        [ProtoMember(43)]
        public bool IsIgnored;
        [Dynamic]
        [ProtoMember(44)]
        public Range EffStackOnFirstActionRange = new Range { Name = "EffStackOnFirstActionRange", FromVal = 0, ToVal = 9999 };
        [Dynamic]
        [ProtoMember(45)]
        public Range EffStackOnFirstActionAmongVpipedRange = new Range { Name = "EffStackOnFirstActionAmongVpipedRange", FromVal = 0, ToVal = 9999 };
        /// <summary>
        /// These two unit flags carry no Initial or Dynamic attribute and are excluded from
        /// descriptions, so changing them never adds a description line.
        /// </summary>
        [DescriptionIgnore]
        [ProtoMember(47, IsRequired = true)]
        public bool IsEffStackOnFirstActionInBB;
        [DescriptionIgnore]
        [ProtoMember(48, IsRequired = true)]
        public bool IsEffStackOnFirstActionAmongVpipedInBB;
        [Initial]
        [ProtoMember(49)]
        public Range Opportunities = new Range { Name = "Opportunities", FromVal = 0, ToVal = 30 };
        /// <summary>
        /// A value of -1 means no filter is chosen. The description shows the filter's name only
        /// when the id is a valid Filter id and IsOpportunityFilterIdSetManually is true.
        /// </summary>
        [Initial]
        [DescriptionIgnore]
        [ProtoMember(50)]
        public int OpportuniesFilterId = -1;
        /// <summary>
        /// Each instance gets its own empty list. MembersCompareWithDefaul compares these lists
        /// with Default's empty lists by element count, so any id at all makes the field count as
        /// changed.
        /// </summary>
        [Dynamic]
        [ProtoMember(16)]
        public List<int> FiltersToHit = new List<int>();
        [Dynamic]
        [ProtoMember(25)]
        public List<int> ExcludingFilters = new List<int>();
        [Initial]
        [ProtoMember(52)]
        public Range EffInitialStackAmongNextPlayersInBB = new Range { Name = "EffInitialStackAmongNextPlayersInBB", FromVal = 0, ToVal = 9999 };
        [Initial]
        [ProtoMember(53)]
        public Range EffInitialStackAmongNextPlayersInM = new Range { Name = "EffInitialStackAmongNextPlayersInM", FromVal = 0, ToVal = 9999 };
        [DescriptionIgnore]
        [Initial]
        [ProtoMember(54)]
        public bool IsOpportunityFilterIdSetManually;
        /// <summary>
        /// The room lists have neither Initial nor Dynamic, so the reflection-based description
        /// never picks them up. Both start as null, and IsDefault treats a set but empty list as
        /// non-default.
        /// </summary>
        [ProtoMember(55)]
        public List<Rooms> IncludingRooms;
        [ProtoMember(56)]
        public List<Rooms> ExcludingRooms;
        [ProtoMember(57)]
        [Initial]
        public bool PlayerPostedStraddle;
        [ProtoMember(58)]
        [Initial]
        public bool HeroPostedStraddle;
        [ProtoMember(59)]
        [Initial]
        public bool HandHasStraddle;
        [ProtoMember(60)]
        [Initial]
        public bool PlayerNotPostedStraddle;
        [ProtoMember(61)]
        [Initial]
        public bool HeroNotPostedStraddle;
        [ProtoMember(62)]
        [Initial]
        public bool HandHasNotStraddle;
        [ProtoMember(63)]
        [Initial]
        public PokerGames? PokerGame;
        /// <summary>
        /// The shared reference instance for every "is this field changed" comparison in this
        /// class. Because it is a mutable static field, any change to its fields also changes what
        /// every other instance counts as default.
        /// </summary>
        public static DisplayOptions Default = new DisplayOptions();

        /// <summary>
        /// A Positions value of zero prints as NONE, and any other value goes through
        /// ToStringRepresentation. GetFieldDescription finds this property because its name is the
        /// field name plus "Description".
        /// </summary>
        public string PositionDescription => Properties.PopupHudEditor.PlayerPosition + ": " + (Position == 0 ? "NONE" : Position.ToStringRepresentation());
        public string HerosPositionDescription => Properties.PopupHudEditor.HerosPosition + ": " + (HerosPosition == 0 ? "NONE" : HerosPosition.ToStringRepresentation());
        public string IsIgnoredDescription => Properties.PopupHudEditor.DoNotShow;

        /// <summary>
        /// When the id is valid but not set manually, the inner expression becomes null, so the
        /// label ends with a lone space and no name.
        /// </summary>
        public string OpportunitiesDescription => Opportunities.GetDescription($"{Properties.Poker.Opportunities}{(OpportuniesFilterId.IsValidEntityId<Filter>() ? $" {(IsOpportunityFilterIdSetManually ? OpportuniesFilterId.GetFilter().Name : null)}" : null)}",2);

        /// <summary>
        /// The header line says "at least one" or "all", depending on the OR flag. Each filter id
        /// is then resolved to a filter and printed on its own line with the configured indent.
        /// </summary>
        public string FiltersToHitDescription => $"\n{Properties.PopupHudEditor.ShowWhenPlayerHits} {(IsIncludingFiltersOR ? Properties.Common.AtLeastOne : Properties.Common.All)} {Properties.PopupHudEditor.OfTheFollowingFilters}\n" + FiltersToHit.GetFilters().NotNull().AggregateToStr(x => ConfigFilterDescription.I.Indent + x.Name, "\n");

        public string ExcludingFiltersDescription => $"\n{Properties.PopupHudEditor.DontShowWhenPlayerHits} {(IsExcludingFiltersOR ? Properties.Common.AtLeastOne : Properties.Common.All)} {Properties.PopupHudEditor.OfTheFollowingFilters}\n" + ExcludingFilters.GetFilters().NotNull().AggregateToStr(x => ConfigFilterDescription.I.Indent + x.Name, "\n");


        /// <summary>
        /// Returns null when no game is chosen. Omaha maps to its own text, and every other
        /// PokerGames value falls back to the Holdem text.
        /// </summary>
        public string PokerGameDescription => PokerGame == null ? null : PokerGame == PokerGames.Omaha ? Properties.Poker.Omaha : Properties.Poker.Holdem;


        /// <summary>
        /// The including list wins whenever it is non-empty and does not cover every room. If it
        /// covers all rooms, the excluding list is checked the same way. For example, five
        /// including rooms print the first three names followed by "...".
        /// </summary>
        public string RoomsDescription => IncludingRooms != null && IncludingRooms.Count > 0 && IncludingRooms.Count != RoomsHelper.RoomsCount ? $"{Properties.Poker.Rooms}: {IncludingRooms.Take(3).AggregateToStr(x => x.FullName(), ", ")}{(IncludingRooms.Count > 3 ? "..." : null)}" :
                                                                                                ExcludingRooms != null && ExcludingRooms.Count > 0 && ExcludingRooms.Count != RoomsHelper.RoomsCount ? $"{Properties.Common.Not} {Properties.Poker.Rooms}: {ExcludingRooms.Take(3).AggregateToStr(x => x.FullName(), ", ")}{(ExcludingRooms.Count > 3 ? "..." : null)}" : null;

        /// <summary>
        /// Most ranges are checked with IsZeroToInf rather than compared with Default.
        /// InitialPlayersRange and PlayersLeftRange are compared by value. The OR flags,
        /// OpportuniesFilterId, IsOpportunityFilterIdSetManually and the two stack-unit flags are
        /// not checked, so they never make this return false.
        /// </summary>
        public bool IsDefault() {

            if (object.Equals(InitialPlayersRange, Default.InitialPlayersRange) &&

                HandsRange.IsZeroToInf              && 

                BBRange.IsZeroToInf                 &&

                InitialStacksizeInBBRange.IsZeroToInf &&
                EffInitialStacksizeInBBRange.IsZeroToInf &&

                EffStackOnFirstActionRange.IsZeroToInf &&
                EffStackOnFirstActionAmongVpipedRange.IsZeroToInf &&

                InitialStacksizeInMRange.IsZeroToInf &&
                EffInitialStacksizeInMRange.IsZeroToInf &&

                HerosInitialStacksizeInBBRange.IsZeroToInf &&
                HerosInitialStacksizeInMRange.IsZeroToInf &&

                EffInitialStackVsHeroInBB.IsZeroToInf       &&
                EffInitialStackVsHeroInM.IsZeroToInf        &&

                EffInitialStackAmongNextPlayersInBB.IsZeroToInf &&
                EffInitialStackAmongNextPlayersInM.IsZeroToInf &&

                Opportunities.IsZeroToInf &&
                Ante.IsZeroToInf &&
                Chipsum.IsZeroToInf &&

                HandHasStraddle     == Default.HandHasStraddle &&
                HeroPostedStraddle  == Default.HeroPostedStraddle &&
                PlayerPostedStraddle == Default.PlayerPostedStraddle &&
                HandHasNotStraddle == Default.HandHasNotStraddle &&
                PlayerNotPostedStraddle == Default.PlayerNotPostedStraddle &&
                HeroNotPostedStraddle == Default.HeroNotPostedStraddle &&

                object.Equals(PlayersLeftRange, Default.PlayersLeftRange)  &&

                Position           == Default.Position        &&
                HerosPosition  == Default.HerosPosition   &&

                !IsPlayerDidOpenRaise &&
                !IsPlayerDid3bet &&
                !IsPlayerDidCall3bet &&
                !IsPlayerDidCallOpenRaise &&
                !IsHuOnFlop &&
                !IsInPositionToHero &&
                !IsInPositionToHeroPreflop &&
                !IsOutOfPositionToHero &&
                !IsOutOfPositionToHeroPreflop &&
                !IsReg && 
                !IsFish && 
                !IsZoom &&
                !IsPacific &&
                !IsNotPacific && 
                !IsIgnored &&
                ShowOnFlop      == Default.ShowOnFlop &&
                ShowOnPreflop   == Default.ShowOnPreflop &&
                ShowOnTurn      == Default.ShowOnTurn &&
                ShowOnRiver     == Default.ShowOnRiver &&

                !HideWhenPlayerFolded &&

                ExcludingFilters.Count == 0 &&
                FiltersToHit.Count == 0 &&
                !PokerGame.HasValue &&
              IncludingRooms == null &&
              ExcludingRooms == null

               )
        {
            return true;
        }

        return false;
    }

        /// <summary>
        /// Copies the other set's values into this one, then enforces exclusive pairs and groups.
        /// Example: if this set has IsReg true and the incoming set has IsFish true, the IsFish
        /// block clears IsReg, so only IsFish remains. If the incoming set itself has both IsFish
        /// and IsReg true, the two blocks clear each other and both end up false. The clears come
        /// after the copy, so they decide the result whatever the copy step carried over.
        /// </summary>
        public DisplayOptions ReplaceOptions(DisplayOptions options)
        {
            options.CopyNonDefaultValuesTo(this);

            if (options.IsFish) {
                this.IsReg = false;
            }

            if (options.IsReg) {
                this.IsFish = false;
            }

            if (options.IsInPositionToHero) {
                this.IsOutOfPositionToHero = false;
            }

            if (options.IsOutOfPositionToHero) {
                this.IsInPositionToHero = false;
            }

            if (options.IsPacific) {
                this.IsNotPacific = false;
            }

            if (options.IsNotPacific) {
                this.IsPacific = false;
            }

            if (options.IsInPositionToHeroPreflop) {
                this.IsOutOfPositionToHeroPreflop = false;
            }

            if (options.IsOutOfPositionToHeroPreflop) {
                this.IsInPositionToHeroPreflop = false;                
            }

            // The four action flags form one group, and raising any of them clears the other
            // three. If the incoming set raises two, for example IsPlayerDid3bet and
            // IsPlayerDidCall3bet, each block clears the other, and all four end up false.
            if (options.IsPlayerDid3bet) {
                this.IsPlayerDidCall3bet = false;
                this.IsPlayerDidCallOpenRaise = false;
                this.IsPlayerDidOpenRaise = false;
            }
                
            if (options.IsPlayerDidCall3bet) {
                this.IsPlayerDid3bet = false;
                this.IsPlayerDidCallOpenRaise = false;
                this.IsPlayerDidOpenRaise = false;
            }

            if (options.IsPlayerDidCallOpenRaise) {
                this.IsPlayerDid3bet = false;
                this.IsPlayerDidOpenRaise = false;
                this.IsPlayerDidCall3bet = false;
            }
                
            if (options.IsPlayerDidOpenRaise) {
                this.IsPlayerDid3bet = false;
                this.IsPlayerDidCall3bet = false;
                this.IsPlayerDidCallOpenRaise = false;
            }
                

            // ToList gives this instance its own list, so later edits to either set do not leak
            // into the other. A null or empty incoming list leaves this set's list as the copy
            // step left it.
            if (options.IncludingRooms != null && options.IncludingRooms.Count > 0)
                this.IncludingRooms = options.IncludingRooms.ToList();

            if (options.ExcludingRooms != null && options.ExcludingRooms.Count > 0)
                this.ExcludingRooms = options.ExcludingRooms.ToList();

            // The three straddle pairs follow the same rule as the flags above. A raised flag in
            // the incoming set clears its "Not" partner here, and the reverse also holds.
            if (options.HandHasStraddle)
            {
                this.HandHasNotStraddle = false;
            }
            if (options.PlayerPostedStraddle)
            {
                this.PlayerNotPostedStraddle = false;
            }
            if (options.HeroPostedStraddle)
            {
                this.HeroNotPostedStraddle = false;
            }
            if (options.HandHasNotStraddle)
            {
                this.HandHasStraddle = false;
            }
            if (options.PlayerNotPostedStraddle)
            {
                this.PlayerPostedStraddle = false;
            }
            if (options.HeroNotPostedStraddle)
            {
                this.HeroPostedStraddle = false;
            }

            return this;
        }

        /// <summary>
        /// Any street value other than these four, for example one that has no betting round here,
        /// returns false, so the element is hidden on it.
        /// </summary>
        public bool ToShowOnStreet(Streets street) {
            switch (street) {

                case Streets.Preflop:
                    return ShowOnPreflop;
                case Streets.Flop:
                    return ShowOnFlop;
                case Streets.Turn:
                    return ShowOnTurn;
                case Streets.River:
                    return ShowOnRiver;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns false only when the criteria can already be decided when the hand starts. That
        /// means preflop is shown, no filter must be hit, no action flag or heads-up-on-flop flag
        /// is set, both first-action stack ranges are open, and PlayersLeftRange is the 2 to 10
        /// span. Unlike HasDynamicOpitons, it does not check ExcludingFilters or
        /// HideWhenPlayerFolded.
        /// </summary>
        public bool CanMissOnStartButHitOnAction() {
            if (ShowOnPreflop &&
                           FiltersToHit.Count == 0 &&
                           !IsPlayerDid3bet &&
                           !IsPlayerDidOpenRaise &&
                           !IsPlayerDidCall3bet &&
                           !IsPlayerDidCallOpenRaise &&
                           !IsHuOnFlop &&
                           EffStackOnFirstActionRange.IsZeroToInf &&
                           EffStackOnFirstActionAmongVpipedRange.IsZeroToInf &&
                           PlayersLeftRange.IsFrom2To10) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true as soon as any dynamic criterion leaves its neutral state. The neutral
        /// states are: all four streets shown, both first-action ranges open, players-left at 2 to
        /// 10, both filter lists empty, and every action, heads-up and fold flag cleared.
        /// </summary>
        public bool HasDynamicOpitons() {
            if (EffStackOnFirstActionRange.IsZeroToInf &&
                EffStackOnFirstActionAmongVpipedRange.IsZeroToInf &&
                ShowOnPreflop          &&
                ShowOnFlop             &&
                ShowOnTurn             &&
                ShowOnRiver           &&
                PlayersLeftRange.IsFrom2To10           &&
                FiltersToHit.Count == 0 &&
                ExcludingFilters.Count == 0 && 
                !IsPlayerDid3bet && 
                !IsPlayerDidCall3bet && 
                !IsPlayerDidOpenRaise && 
                !IsPlayerDidCallOpenRaise && 
                !IsHuOnFlop && 
                !HideWhenPlayerFolded) {
                    return false;
                }
            else return true;
        }

        /// <summary>
        /// Needs the same conditions as CanMissOnStartButHitOnAction, except for
        /// EffStackOnFirstActionRange and PlayersLeftRange, which it does not check. So both
        /// methods can return true for the same set.
        /// </summary>
        public bool CanHitOnHandStart() {
            if (ShowOnPreflop &&
                FiltersToHit.Count == 0 &&
                !IsPlayerDid3bet &&
                !IsPlayerDidCall3bet &&
                !IsPlayerDidOpenRaise &&
                !IsPlayerDidCallOpenRaise &&
                !IsHuOnFlop &&
                EffStackOnFirstActionAmongVpipedRange.IsZeroToInf) {
                return true;
            }
            else return false;
        }
        
        /// <summary>
        /// Uses the CompareNetObjects library to make a deep member-by-member comparison. Static
        /// members are skipped, so the shared Default instance is not walked. The two OR flags are
        /// also ignored, so two sets that differ only in "at least one" versus "all" still count as
        /// equal.
        /// </summary>
        public bool EqualsByReflection(DisplayOptions anotherOptions)
        {

            CompareLogic comparator = new CompareLogic(new ComparisonConfig{
                CompareStaticProperties = false,
                CompareStaticFields = false,                
                MembersToIgnore = new List<string> { "IsIncludingFiltersOR", "IsExcludingFiltersOR" }
            } );
            return comparator.Compare(this, anotherOptions).AreEqual;
        }

        public bool ShowOnAllStreets => ShowOnPreflop && ShowOnFlop && ShowOnTurn && ShowOnRiver;

        #region DescriptionView

        /// <summary>
        /// Puts a line break after every inline that is not already a line break, then removes the
        /// last inline to drop the final break. When only the Initial section exists, that last
        /// inline is the section separator, so the separator is what gets removed.
        /// </summary>
        public System.Windows.Controls.TextBlock GetDescriptionView()
        {
            var tb = new System.Windows.Controls.TextBlock();
            GetDescriptionInlines().ForEach(x =>
            {
                tb.Inlines.Add(x);
                if (!(x is LineBreak)) tb.Inlines.Add(new LineBreak());

            });
            tb.Inlines.Remove(tb.Inlines.LastInline);

            return tb;
        }

        /// <summary>
        /// The lookup of custom "Description" properties runs once and is shared by both sections.
        /// The Initial header is emitted lazily before the first changed Initial field, so an
        /// unchanged Initial group produces neither a header nor a separator.
        /// </summary>
        public IEnumerable<Inline> GetDescriptionInlines()
        {
            var displayOptions = this;
            var configDescription = ConfigFilterDescription.I;
            bool isPlayerOptions = false;
            var customDescriptions = GetCustomDescriptions().ToList();
            foreach (var s in displayOptions.GetInitialDescriptionStrokes(customDescriptions))
            { 
                if(!isPlayerOptions) yield return new Run(Properties.Common.Initial.ToUpper()).WithFontOptions(configDescription.Header1);
                isPlayerOptions = true;
                yield return new Run(s).WithFontOptions(configDescription.DisplayOptionsFont);
            }

            if (isPlayerOptions) yield return new System.Windows.Documents.LineBreak();

            // The Dynamic section appears when some street is hidden or some Dynamic field differs
            // from Default. In that case the dynamic strokes are enumerated again below, with the
            // reflection done a second time.
            if (!displayOptions.ShowOnAllStreets || displayOptions.GetDynamicDecriptionStrokes(customDescriptions).Any())
            {
                yield return new Run(Properties.Common.Dynamic.ToUpper()).WithFontOptions(configDescription.Header1);
                if (!displayOptions.ShowOnAllStreets)
                    yield return new Run(displayOptions.GetStreetsOptionsDecstiption()).WithFontOptions(configDescription.DisplayOptionsFont);

                foreach (var s in displayOptions.GetDynamicDecriptionStrokes(customDescriptions))
                    yield return new Run(s).WithFontOptions(configDescription.DisplayOptionsFont);
            }
        }

        /// <summary>
        /// Lists the shown streets after the ShowOn text, each followed by a comma, and CutLastChar
        /// trims the end. For example, showing preflop and river only gives ShowOn + " Preflop,
        /// River,", which is then trimmed. With no street shown, no comma is added, so CutLastChar
        /// acts on the ShowOn text itself.
        /// </summary>
        public string GetStreetsOptionsDecstiption()
        {
            var description = "";

            if (ShowOnAllStreets) {
                return null;
            }
            description = Properties.PopupHudEditor.ShowOn;
            if (ShowOnPreflop) description += " Preflop,";
            if (ShowOnFlop) description += " Flop,";
            if (ShowOnTurn) description += " Turn,";
            if (ShowOnRiver) description += " River,";

            return description.CutLastChar();
        }


        /// <summary>
        /// Returns one text line for each non-ignored Initial field whose value differs from
        /// Default, in the order reflection returns the fields.
        /// </summary>
        public IEnumerable<string> GetInitialDescriptionStrokes(List<PropertyInfo> customDescriptions)=>        
        GetInitialFields().Where(x => !MembersCompareWithDefaul(x)).Select(x => GetFieldDescription(x, customDescriptions));

        
        public IEnumerable<string> GetDynamicDecriptionStrokes(List<PropertyInfo> customDescriptions) =>       
         GetDynamicFields().Where(x => !MembersCompareWithDefaul(x)).Select(x => GetFieldDescription(x, customDescriptions));


        /// <summary>
        /// Plain values use object.Equals against Default's value, so Range fields depend on how
        /// Range defines equality. List fields are compared by Count only. A null value is not an
        /// IList, so it takes the object.Equals path.
        /// </summary>
        private bool MembersCompareWithDefaul(FieldInfo fieldInfo)
        {
            var value = fieldInfo.GetValue(this);
            if (value is System.Collections.IList)
            {
                var defaultVal = fieldInfo.GetValue(Default);
                if (defaultVal != null)
                    return defaultVal.Cast<System.Collections.IList>().Count == value.Cast<System.Collections.IList>().Count;
                return value.Cast<System.Collections.IList>().Count == 0;
            }

            return object.Equals(value, fieldInfo.GetValue(Default));
        }

        /// <summary>
        /// First looks for a property named after the field plus "Description", for example
        /// Position to PositionDescription, and returns its text. Otherwise a Range is described by
        /// AutoDescriptionHelper, and a bool reads the PopupHudEditor resource with the field's
        /// name, with the Not text in front when the bool is false. Any other field type throws, so
        /// a new non-Range, non-bool field needs a matching Description property or
        /// DescriptionIgnore.
        /// </summary>
        public string GetFieldDescription(FieldInfo fieldInfo, List<PropertyInfo> customDescriptions)
        {
            {
                var customDescriptionProperty = customDescriptions.FirstOrDefault(x => x.Name == fieldInfo.Name+"Description");
                if (customDescriptionProperty != null)
                    return (string)customDescriptionProperty.GetValue(this);
            }
            
            
            if (fieldInfo.FieldType == typeof(Range))
                return AutoDescriptionHelper.GetRangeDescription((Range)fieldInfo.GetValue(this), fieldInfo.Name,
                    typeof(Properties.PopupHudEditor));

            if (fieldInfo.FieldType == typeof(bool))
                return (((bool)fieldInfo.GetValue(this)) ? null : Properties.Common.Not) + (string)typeof(Properties.PopupHudEditor).GetProperty(fieldInfo.Name).GetValue(null, null);
            throw new InvalidOperationException($"No description for field in display options \"{fieldInfo.Name}\"");
        }

        /// <summary>
        /// Both field lists come from the attributes on the public fields. Fields that also carry
        /// DescriptionIgnore are left out, which keeps them out of the descriptions.
        /// </summary>
        public IEnumerable<FieldInfo> GetInitialFields() => typeof(DisplayOptions).GetFieldsWithAttribute
            <InitialAttribute>().Where(x => !x.HasCustomAttribute<DescriptionIgnoreAttribute>());

        public IEnumerable<FieldInfo> GetDynamicFields() => typeof(DisplayOptions).GetFieldsWithAttribute
            <DynamicAttribute>().Where(x => !x.HasCustomAttribute<DescriptionIgnoreAttribute>());
        
        public List<PropertyInfo> GetAllProperties() => typeof(DisplayOptions).GetProperties().ToList();

        /// <summary>
        /// Any public property whose name ends in "Description" counts, including properties such
        /// as RoomsDescription that match no field name. GetFieldDescription matches by exact name,
        /// so a property is used only when its prefix is a field's name.
        /// </summary>
        public static IEnumerable<PropertyInfo> GetCustomDescriptions() => typeof(DisplayOptions).GetProperties().Where(x=>x.Name.EndsWith("Description"));

        #endregion DescriptionView


        #region IHasDisplayFilters
        /// <summary>
        /// Union yields each id once, so an id that appears in both FiltersToHit and
        /// ExcludingFilters is reported a single time.
        /// </summary>
        public IEnumerable<int> GetDisplayFiltersIds()
        {
            foreach (var id in FiltersToHit.Union(ExcludingFilters)) yield return id;
        }
        #endregion IHasDisplayFilters

        #region IHasFiltersToImport
        /// <summary>
        /// Yields the opportunities filter id whenever it is not zero, which also covers the
        /// initial -1. The importedItemdsIds set is not consulted here.
        /// </summary>
        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemdsIds) {
            if (OpportuniesFilterId != 0) yield return OpportuniesFilterId;
        } 
        #endregion IHasFiltersToImport
    }
}
