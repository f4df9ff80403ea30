/*
 * Models one action condition inside a filter: whose action it is (player or villain), the action
 * type, a seat set, an optional player id, a dictionary of numeric action parameters and a list of
 * stat ranges. It is serialized with protobuf-net, and the seat set is stored across a legacy
 * field and a nullable field that the Positions property merges. GetDescriptionInlines and
 * GetDetailsInlines turn the condition into WPF text runs for display, using fonts and an indent
 * from ConfigFilterDescription.I. The SetPar methods return this, so calls can be chained.
 * Overlaps compares two conditions field by field and, once parameters are involved, reads the
 * OverlapHelper of both, so PrepareToOverlapCheking must have been called on both beforehand.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Documents;
using static ZenreVex.Poker.ActionTypes;
using static ZenreVex.Model.ActionParameters;
using ProtoBuf;
using ZenreVex.Poker;
using ZenreVex.DataView;
using static ZenreVex.DataView.ConfigFilterDescription;
using static ZenreVex.DataView.AutoDescriptionHelper;
using Common;
using static ZenreVex.Common.TextBlockExtensions;
using static ZenreVex.Common.MultyEntityExtensions;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Only members marked ProtoMember are serialized, so overlapHelper and the computed Positions
    /// property are not stored.
    /// </summary>
    [ProtoContract]
    public class ActionInFilter
    {
        /// <summary>
        /// Every seat including Straddle; this is the value the Positions getter reports for "no
        /// seat restriction".
        /// </summary>
        private const Positions AllPositions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2
            | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        /// <summary>
        /// The full seat set minus Straddle; the Positions getter treats a stored legacy value
        /// equal to this as unrestricted.
        /// </summary>
        private const Positions AllPositionsWithoutStraddle = Positions.UTG | Positions.UTG1 | Positions.UTG2
            | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        /// <summary>
        /// Slack passed to every range Overlaps call, so ranges whose ends differ by rounding noise
        /// are still compared with this margin.
        /// </summary>
        private const double OverlapTolerance = 1e-05;

        [ProtoMember(1)]
        public ActionTypes Type;

        /// <summary>
        /// Keys present in the dictionary are the active constraints; boolean parameters are stored
        /// as 1 or 0 by the bool SetPar overload.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<ActionParameters, double> Pars;

        /// <summary>
        /// True means the condition describes the player's own action, false a villain's;
        /// IsVillainsAction is the same flag inverted.
        /// </summary>
        [ProtoMember(3)]
        public bool IsPlayersAction;

        /// <summary>
        /// IsRequired makes protobuf-net write this field even when it holds 0, and 0 is the value
        /// the setter of Positions leaves here.
        /// </summary>
        [ProtoMember(4, IsRequired = true)]
        public Positions PositionsDeprecated;

        [ProtoMember(5)]
        public List<FilterStatRange> StatRanges;

        /// <summary>
        /// Within this file it only controls the footnote run in GetDetailsInlines.
        /// </summary>
        [ProtoMember(6)]
        public bool IsStatRangesAppliedToLeftVillains;

        /// <summary>
        /// Zero means no player restriction, both in IsDefault and in Overlaps.
        /// </summary>
        [ProtoMember(7)]
        public Int32 PlayerId;

        /// <summary>
        /// Null together with PositionsDeprecated of 0 encodes "all seats"; any other value
        /// overrides the legacy field.
        /// </summary>
        [ProtoMember(8)]
        public Positions? PositionsUpdated;

        /// <summary>
        /// Stays null after construction or deserialization until PrepareToOverlapCheking runs.
        /// </summary>
        private ActionParametersHelper overlapHelper;

        [ProtoIgnore]
        public Positions Positions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A value in PositionsUpdated wins over the legacy field.
                if (PositionsUpdated.HasValue) return PositionsUpdated.GetValueOrDefault();

                // A legacy value with every seat but Straddle, or 0, is widened to AllPositions,
                // so older data without a Straddle bit counts as unrestricted.
                if (PositionsDeprecated == AllPositionsWithoutStraddle || PositionsDeprecated == 0) return AllPositions;

                return PositionsDeprecated;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Clearing the legacy field leaves PositionsUpdated as the only source; with 0
                // here the getter maps a null PositionsUpdated to AllPositions.
                PositionsDeprecated = 0;
                // Example: setting BTN stores BTN and the getter returns BTN; setting AllPositions
                // stores null, and the getter then reaches the 0 branch and returns AllPositions.
                PositionsUpdated = value != AllPositions ? value : default(Positions?);
            }
        }

        /// <summary>
        /// Chains to the main constructor with the default action type and a villain's action.
        /// </summary>
        public ActionInFilter()
            : this(default(ActionTypes), false)
        {
        }

        /// <summary>
        /// Starts with an empty parameter dictionary, all seats and no stat ranges before applying
        /// the given type and side.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter(ActionTypes type,
            bool isPlayersAction,
            Dictionary<ActionParameters, double> pars = null)
        {
            Pars = new Dictionary<ActionParameters, double>();
            // The getter returns AllPositions here as it is, since PositionsUpdated is still null.
            PositionsDeprecated = AllPositions;
            StatRanges = new List<FilterStatRange>();

            Type = type;
            IsPlayersAction = isPlayersAction;

            if (pars != null)
            {
                // The passed dictionary itself is kept, so later changes through SetPar or
                // RemovePar also change the caller's dictionary.
                Pars = pars;
            }
        }

        /// <summary>
        /// Entry point for building a condition through ActionInFilterBuilder instead of the
        /// constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ActionInFilterBuilder Build()
        {
            return new ActionInFilterBuilder();
        }

        public bool IsVillainsAction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return !IsPlayersAction; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { IsPlayersAction = value != true; }
        }

        public bool IsRaise
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Type == Raise; }
        }

        public bool ContainsFishRegPars
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only checks whether the keys exist; a fish or reg parameter stored as 0 by
                // SetPar(par, false) still counts.
                return Pars.ContainsKey(IsFish)
                    || Pars.ContainsKey(IsReg)
                    || Pars.ContainsKey(IsFishOrAtLeast2RegsLeft);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetTitle()
        {
            // For example a player's raise gives "Player " followed by the long abbreviation that
            // ActionTypesExtensions returns for Raise.
            return (IsPlayersAction ? "Player " : "Villain ") + ActionTypesExtensions.ToLongAbbrWithS(Type);
        }

        /// <summary>
        /// A condition is default when it adds no restriction beyond its side and action type;
        /// Type, IsPlayersAction and IsStatRangesAppliedToLeftVillains are not part of the test.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDefault()
        {
            // Position is judged by the Positions getter, so a restricted legacy seat set also
            // counts as a restriction.
            return StatRanges.Count == 0
                && Pars.Count == 0
                && Positions == AllPositions
                && PlayerId == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Inline> GetDescriptionInlines()
        {
            // The iterator is lazy, so the configuration is read when enumeration starts, not when
            // the method is called.
            var filterConfig = ConfigFilterDescription.I;

            // The title run comes first, in the player or villain font chosen by IsPlayersAction.
            yield return new Run(GetTitle()).WithFontOptions(IsPlayersAction
                ? filterConfig.PlayersActionFont
                : filterConfig.VillainsActionFont);

            foreach (var detailsRun in GetDetailsInlines())
            {
                // Each detail run is new on every enumeration of GetDetailsInlines, so prefixing
                // the indent here changes only the runs shown under this title.
                detailsRun.Text = filterConfig.Indent + detailsRun.Text;

                yield return detailsRun;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Run> GetDetailsInlines()
        {
            // Runs are yielded in a fixed order: seats, player id, parameter descriptions, valid
            // stat ranges, then the footnote.
            var filterConfig = ConfigFilterDescription.I;

            // Seats are described only when restricted, as judged by the merged Positions getter.
            if (Positions != AllPositions)
            {
                var playerPositionsText = ZenreVex.Properties.Poker.Position + ": " + Positions.ToStringRepresentation();

                yield return new Run(playerPositionsText).WithFontOptions(filterConfig.DetailsFont);
            }

            if (PlayerId != 0)
            {
                yield return new Run($"Player Id = {PlayerId}").WithFontOptions(filterConfig.DetailsFont);
            }

            // Each parameter entry is turned into runs by the GetDescription helper, with
            // AutoDescriptionHelper.GetDescription supplying the text per parameter.
            foreach (var indparCond in GetDescription(Pars, x => AutoDescriptionHelper.GetDescription(x)))
            {
                yield return indparCond;
            }

            foreach (var statRange in StatRanges)
            {
                // Stat ranges whose FilterId is not a valid Filter entity id produce no run.
                if (statRange.FilterId.IsValidEntityId<Filter>())
                {
                    yield return new Run(statRange.GetDescription()).WithFontOptions(filterConfig.DetailsFont);
                }
            }

            // The footnote depends on the total count of StatRanges, so it can appear even when
            // every range was skipped above.
            if (StatRanges.Count > 0)
            {
                if (IsStatRangesAppliedToLeftVillains)
                {
                    yield return new Run("*" + ZenreVex.Properties.PopupHudEditor.StatRangesAppliedToLeftVillains).WithFontOptions(filterConfig.FootnoteFont);
                }
            }
        }

        /// <summary>
        /// Stores the lower bound under AmountInBBLeft and the upper under AmountInBBRight,
        /// returning this for chaining.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter SetBetSizing(double left, double right)
        {
            return SetPar(AmountInBBLeft, left).SetPar(AmountInBBRight, right);
        }

        /// <summary>
        /// Goes through AddOrSet, so a parameter that is already present gets the new value instead
        /// of a second entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter SetPar(ActionParameters par, double value)
        {
            Pars.AddOrSet(par, value);

            return this;
        }

        /// <summary>
        /// Booleans are kept as 1 for true and 0 for false, and a call without a value stores 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter SetPar(ActionParameters par, bool value = true)
        {
            Pars.AddOrSet(par, value ? 1 : 0);

            return this;
        }

        /// <summary>
        /// Goes through RemoveIfExists with the parameter key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovePar(ActionParameters par)
        {
            Pars.RemoveIfExists(par);
        }

        /// <summary>
        /// Builds a fresh helper from the current Pars; OverlapHelper changes only when this is
        /// called again, so call it after the last parameter change and on both conditions before
        /// Overlaps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter PrepareToOverlapCheking()
        {
            OverlapHelper = new ActionParametersHelper(Pars).Build();

            return this;
        }

        public ActionParametersHelper OverlapHelper
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return overlapHelper; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { overlapHelper = value; }
        }

        /// <summary>
        /// Asks whether this condition's constraints admit the other condition, checked only in the
        /// direction of this; unconstrained fields of this never cause a mismatch, while fields
        /// this sets must be matched by other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Overlaps(ActionInFilter other)
        {
            if (Type != other.Type) return false;

            if (IsPlayersAction != other.IsPlayersAction) return false;

            // Seat sets must share at least one seat, both read through the merged Positions
            // getter.
            if (!Positions.Overlaps(other.Positions)) return false;

            // A zero PlayerId on this matches any player; a nonzero one must equal other's
            // exactly.
            if ((PlayerId != 0) && (PlayerId != other.PlayerId)) return false;

            // Any stat range on this makes the answer false without looking at other's stat
            // ranges.
            if (StatRanges.Count > 0) return false;

            // With no parameters, this constrains nothing further, and neither OverlapHelper is
            // read, so preparation is only needed once Pars is non-empty.
            if (Pars.Count == 0) return true;

            // This has parameters but other has none, so other is broader than this.
            if (other.Pars.Count == 0) return false;

            // Fish and reg parameters must be present in both or in neither, a two-sided test
            // unlike the checks that follow.
            if (OverlapHelper.ContainsRegFishPars != other.OverlapHelper.ContainsRegFishPars) return false;

            // From here each flag set on this must equal other's; a flag other leaves unset counts
            // as a mismatch. Example: this IsLimp true against other IsLimp null returns false,
            // while this IsLimp null skips the check whatever other holds.
            if (OverlapHelper.IsFirstNonFoldActionOnStreet.HasValue &&
                OverlapHelper.IsFirstNonFoldActionOnStreet != other.OverlapHelper.IsFirstNonFoldActionOnStreet) return false;

            if (OverlapHelper.IsLastNonFoldActionOnStreet.HasValue &&
                OverlapHelper.IsLastNonFoldActionOnStreet != other.OverlapHelper.IsLastNonFoldActionOnStreet) return false;

            if (OverlapHelper.IsInPositionToEveryone.HasValue &&
                OverlapHelper.IsInPositionToEveryone != other.OverlapHelper.IsInPositionToEveryone) return false;

            if (OverlapHelper.IsFirstPlayersActionOnStreet.HasValue &&
                OverlapHelper.IsFirstPlayersActionOnStreet != other.OverlapHelper.IsFirstPlayersActionOnStreet) return false;

            if (OverlapHelper.IsLastPlayersActionOnStreet.HasValue &&
                OverlapHelper.IsLastPlayersActionOnStreet != other.OverlapHelper.IsLastPlayersActionOnStreet) return false;

            if (OverlapHelper.IsHeroByNickname.HasValue &&
                OverlapHelper.IsHeroByNickname != other.OverlapHelper.IsHeroByNickname) return false;

            if (OverlapHelper.OnlyAllin.HasValue &&
                OverlapHelper.OnlyAllin != other.OverlapHelper.OnlyAllin) return false;

            if (OverlapHelper.ExcludeAllin.HasValue &&
                OverlapHelper.ExcludeAllin != other.OverlapHelper.ExcludeAllin) return false;

            if (OverlapHelper.IsReg.HasValue &&
                OverlapHelper.IsReg != other.OverlapHelper.IsReg) return false;

            if (OverlapHelper.IsFish.HasValue &&
                OverlapHelper.IsFish != other.OverlapHelper.IsFish) return false;

            if (OverlapHelper.IsFishOrAtLeast2RegsLeft.HasValue &&
                OverlapHelper.IsFishOrAtLeast2RegsLeft != other.OverlapHelper.IsFishOrAtLeast2RegsLeft) return false;

            if (OverlapHelper.IsRaisePossible.HasValue &&
                OverlapHelper.IsRaisePossible != other.OverlapHelper.IsRaisePossible) return false;

            if (OverlapHelper.IsHeroLeftInHand.HasValue &&
                OverlapHelper.IsHeroLeftInHand != other.OverlapHelper.IsHeroLeftInHand) return false;

            if (OverlapHelper.IsNotHeroByNickname.HasValue &&
                OverlapHelper.IsNotHeroByNickname != other.OverlapHelper.IsNotHeroByNickname) return false;

            if (OverlapHelper.IsCallAllinPossible.HasValue &&
                OverlapHelper.IsCallAllinPossible != other.OverlapHelper.IsCallAllinPossible) return false;

            if (OverlapHelper.IsCallNotAllinPossible.HasValue &&
                OverlapHelper.IsCallNotAllinPossible != other.OverlapHelper.IsCallNotAllinPossible) return false;

            if (OverlapHelper.IsRaiseNotAllinPossible.HasValue &&
                OverlapHelper.IsRaiseNotAllinPossible != other.OverlapHelper.IsRaiseNotAllinPossible) return false;

            if (OverlapHelper.IsOutOfPositionToEveryone.HasValue &&
                OverlapHelper.IsOutOfPositionToEveryone != other.OverlapHelper.IsOutOfPositionToEveryone) return false;

            if (OverlapHelper.IsFirstRaiseOnStreet.HasValue &&
                OverlapHelper.IsFirstRaiseOnStreet != other.OverlapHelper.IsFirstRaiseOnStreet) return false;

            if (OverlapHelper.IsInPositionPostflopToAllVpiped.HasValue &&
                OverlapHelper.IsInPositionPostflopToAllVpiped != other.OverlapHelper.IsInPositionPostflopToAllVpiped) return false;

            if (OverlapHelper.IsOutOfPositionPostflopToAllVpiped.HasValue &&
                OverlapHelper.IsOutOfPositionPostflopToAllVpiped != other.OverlapHelper.IsOutOfPositionPostflopToAllVpiped) return false;

            if (OverlapHelper.IsFirstRaiseOnStreetPossible.HasValue &&
                OverlapHelper.IsFirstRaiseOnStreetPossible != other.OverlapHelper.IsFirstRaiseOnStreetPossible) return false;

            if (OverlapHelper.PostedStraddle.HasValue &&
                OverlapHelper.PostedStraddle != other.OverlapHelper.PostedStraddle) return false;

            if (OverlapHelper.NotPostedStraddle.HasValue &&
                OverlapHelper.NotPostedStraddle != other.OverlapHelper.NotPostedStraddle) return false;

            if (OverlapHelper.IsLimp.HasValue &&
                OverlapHelper.IsLimp != other.OverlapHelper.IsLimp) return false;

            if (OverlapHelper.IsNotLimp.HasValue &&
                OverlapHelper.IsNotLimp != other.OverlapHelper.IsNotLimp) return false;

            if (OverlapHelper.HadLimpOpp.HasValue &&
                OverlapHelper.HadLimpOpp != other.OverlapHelper.HadLimpOpp) return false;

            // From here each range set on this needs a range on other that overlaps it within
            // OverlapTolerance; a missing range on other returns false, and a missing range on
            // this skips the check.
            if (OverlapHelper.AmountInBBRange != null &&
                (other.OverlapHelper.AmountInBBRange == null ||
                !OverlapHelper.AmountInBBRange.Overlaps(other.OverlapHelper.AmountInBBRange, OverlapTolerance))) return false;

            if (OverlapHelper.AmountToPotRange != null &&
                (other.OverlapHelper.AmountToPotRange == null ||
                !OverlapHelper.AmountToPotRange.Overlaps(other.OverlapHelper.AmountToPotRange, OverlapTolerance))) return false;

            if (OverlapHelper.AmountToInitialPotRange != null &&
                (other.OverlapHelper.AmountToInitialPotRange == null ||
                !OverlapHelper.AmountToInitialPotRange.Overlaps(other.OverlapHelper.AmountToInitialPotRange, OverlapTolerance))) return false;

            if (OverlapHelper.AmountInMRange != null &&
                (other.OverlapHelper.AmountInMRange == null ||
                !OverlapHelper.AmountInMRange.Overlaps(other.OverlapHelper.AmountInMRange, OverlapTolerance))) return false;

            if (OverlapHelper.AmountToPrevActionRange != null &&
                (other.OverlapHelper.AmountToPrevActionRange == null ||
                !OverlapHelper.AmountToPrevActionRange.Overlaps(other.OverlapHelper.AmountToPrevActionRange, OverlapTolerance))) return false;

            if (OverlapHelper.PotBeforeActionRange != null &&
                (other.OverlapHelper.PotBeforeActionRange == null ||
                !OverlapHelper.PotBeforeActionRange.Overlaps(other.OverlapHelper.PotBeforeActionRange, OverlapTolerance))) return false;

            if (OverlapHelper.StacksizeToInitPotRange != null &&
                (other.OverlapHelper.StacksizeToInitPotRange == null ||
                !OverlapHelper.StacksizeToInitPotRange.Overlaps(other.OverlapHelper.StacksizeToInitPotRange, OverlapTolerance))) return false;

            if (OverlapHelper.StacksizeInBBRange != null &&
                (other.OverlapHelper.StacksizeInBBRange == null ||
                !OverlapHelper.StacksizeInBBRange.Overlaps(other.OverlapHelper.StacksizeInBBRange, OverlapTolerance))) return false;

            if (OverlapHelper.StacksizeInMRange != null &&
                (other.OverlapHelper.StacksizeInMRange == null ||
                !OverlapHelper.StacksizeInMRange.Overlaps(other.OverlapHelper.StacksizeInMRange, OverlapTolerance))) return false;

            if (OverlapHelper.EffStacksizeInBBRange != null &&
                (other.OverlapHelper.EffStacksizeInBBRange == null ||
                !OverlapHelper.EffStacksizeInBBRange.Overlaps(other.OverlapHelper.EffStacksizeInBBRange, OverlapTolerance))) return false;

            if (OverlapHelper.EffStacksizeInMRange != null &&
                (other.OverlapHelper.EffStacksizeInMRange == null ||
                !OverlapHelper.EffStacksizeInMRange.Overlaps(other.OverlapHelper.EffStacksizeInMRange, OverlapTolerance))) return false;

            if (OverlapHelper.EffStacksizeToInitPotRange != null &&
                (other.OverlapHelper.EffStacksizeToInitPotRange == null ||
                !OverlapHelper.EffStacksizeToInitPotRange.Overlaps(other.OverlapHelper.EffStacksizeToInitPotRange, OverlapTolerance))) return false;

            if (OverlapHelper.EffStacksizeToPrevActionRange != null &&
                (other.OverlapHelper.EffStacksizeToPrevActionRange == null ||
                !OverlapHelper.EffStacksizeToPrevActionRange.Overlaps(other.OverlapHelper.EffStacksizeToPrevActionRange, OverlapTolerance))) return false;

            if (OverlapHelper.EffStacksizeToPotRange != null &&
                (other.OverlapHelper.EffStacksizeToPotRange == null ||
                !OverlapHelper.EffStacksizeToPotRange.Overlaps(other.OverlapHelper.EffStacksizeToPotRange, OverlapTolerance))) return false;

            if (OverlapHelper.EffStacksizeAmongVpipedInBBRange != null &&
                (other.OverlapHelper.EffStacksizeAmongVpipedInBBRange == null ||
                !OverlapHelper.EffStacksizeAmongVpipedInBBRange.Overlaps(other.OverlapHelper.EffStacksizeAmongVpipedInBBRange, OverlapTolerance))) return false;

            if (OverlapHelper.EffStacksizeAmongVpipedInMRange != null &&
                (other.OverlapHelper.EffStacksizeAmongVpipedInMRange == null ||
                !OverlapHelper.EffStacksizeAmongVpipedInMRange.Overlaps(other.OverlapHelper.EffStacksizeAmongVpipedInMRange, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleCallRangeInBBRange != null &&
                (other.OverlapHelper.PossibleCallRangeInBBRange == null ||
                !OverlapHelper.PossibleCallRangeInBBRange.Overlaps(other.OverlapHelper.PossibleCallRangeInBBRange, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleRaiseRangeInBBRange != null &&
                (other.OverlapHelper.PossibleRaiseRangeInBBRange == null ||
                !OverlapHelper.PossibleRaiseRangeInBBRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeInBBRange, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleBetAmountInBBRange != null &&
                (other.OverlapHelper.PossibleBetAmountInBBRange == null ||
                !OverlapHelper.PossibleBetAmountInBBRange.Overlaps(other.OverlapHelper.PossibleBetAmountInBBRange, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleCallRangeInMRange != null &&
                (other.OverlapHelper.PossibleCallRangeInMRange == null ||
                !OverlapHelper.PossibleCallRangeInMRange.Overlaps(other.OverlapHelper.PossibleCallRangeInMRange, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleRaiseRangeInMRange != null &&
                (other.OverlapHelper.PossibleRaiseRangeInMRange == null ||
                !OverlapHelper.PossibleRaiseRangeInMRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeInMRange, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleBetAmountInMRange != null &&
                (other.OverlapHelper.PossibleBetAmountInMRange == null ||
                !OverlapHelper.PossibleBetAmountInMRange.Overlaps(other.OverlapHelper.PossibleBetAmountInMRange, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleCallRangeToPotRange != null &&
                (other.OverlapHelper.PossibleCallRangeToPotRange == null ||
                !OverlapHelper.PossibleCallRangeToPotRange.Overlaps(other.OverlapHelper.PossibleCallRangeToPotRange, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleRaiseRangeToPotRange != null &&
                (other.OverlapHelper.PossibleRaiseRangeToPotRange == null ||
                !OverlapHelper.PossibleRaiseRangeToPotRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeToPotRange, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleBetAmountToPotRange != null &&
                (other.OverlapHelper.PossibleBetAmountToPotRange == null ||
                !OverlapHelper.PossibleBetAmountToPotRange.Overlaps(other.OverlapHelper.PossibleBetAmountToPotRange, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleCallRangeToInitialPotRange != null &&
                (other.OverlapHelper.PossibleCallRangeToInitialPotRange == null ||
                !OverlapHelper.PossibleCallRangeToInitialPotRange.Overlaps(other.OverlapHelper.PossibleCallRangeToInitialPotRange, OverlapTolerance))) return false;

            if (OverlapHelper.RangePossibleRaiseRangeToInitialPot != null &&
                (other.OverlapHelper.RangePossibleRaiseRangeToInitialPot == null ||
                !OverlapHelper.RangePossibleRaiseRangeToInitialPot.Overlaps(other.OverlapHelper.RangePossibleRaiseRangeToInitialPot, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleBetAmountToInitialPotRange != null &&
                (other.OverlapHelper.PossibleBetAmountToInitialPotRange == null ||
                !OverlapHelper.PossibleBetAmountToInitialPotRange.Overlaps(other.OverlapHelper.PossibleBetAmountToInitialPotRange, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleCallRangeToPrevActionRange != null &&
                (other.OverlapHelper.PossibleCallRangeToPrevActionRange == null ||
                !OverlapHelper.PossibleCallRangeToPrevActionRange.Overlaps(other.OverlapHelper.PossibleCallRangeToPrevActionRange, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleRaiseRangeToPrevActionRange != null &&
                (other.OverlapHelper.PossibleRaiseRangeToPrevActionRange == null ||
                !OverlapHelper.PossibleRaiseRangeToPrevActionRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeToPrevActionRange, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleBetAmountToPrevActionRange != null &&
                (other.OverlapHelper.PossibleBetAmountToPrevActionRange == null ||
                !OverlapHelper.PossibleBetAmountToPrevActionRange.Overlaps(other.OverlapHelper.PossibleBetAmountToPrevActionRange, OverlapTolerance))) return false;

            if (OverlapHelper.BetSizeToEffStackRange != null &&
                (other.OverlapHelper.BetSizeToEffStackRange == null ||
                !OverlapHelper.BetSizeToEffStackRange.Overlaps(other.OverlapHelper.BetSizeToEffStackRange, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleCallRangeToEffStacksizeRange != null &&
                (other.OverlapHelper.PossibleCallRangeToEffStacksizeRange == null ||
                !OverlapHelper.PossibleCallRangeToEffStacksizeRange.Overlaps(other.OverlapHelper.PossibleCallRangeToEffStacksizeRange, OverlapTolerance))) return false;

            if (OverlapHelper.PossibleRaiseRangeToEffStacksizeRange != null &&
                (other.OverlapHelper.PossibleRaiseRangeToEffStacksizeRange == null ||
                !OverlapHelper.PossibleRaiseRangeToEffStacksizeRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeToEffStacksizeRange, OverlapTolerance))) return false;

            // The last range check returns directly: no players-left range on this means every
            // earlier test passed, so the answer is true.
            if (OverlapHelper.PlayersLeftInHandRange == null) return true;

            if (other.OverlapHelper.PlayersLeftInHandRange == null) return false;

            // Only here does the result depend on the range comparison itself instead of an early
            // exit.
            return OverlapHelper.PlayersLeftInHandRange.Overlaps(other.OverlapHelper.PlayersLeftInHandRange, OverlapTolerance);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Example: a player's raise with two parameters gives "Player Raise (2)"; with none
            // the text ends in a trailing space, since the empty part still follows a space.
            return $"{(IsPlayersAction ? "Player" : "Villain")} {Type} {((Pars.Count > 0) ? "(" + Pars.Count + ")" : "")}";
        }
    }
}
