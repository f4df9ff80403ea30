/*
 * Defines the shared lookup rules for enum-keyed parameter dictionaries and applies them to hand
 * options. EnumParametersHelper<T> holds the dictionary and turns its entries into nullable bools,
 * nullable doubles and Ranges. HandOptionsParametersOverlayHelper.Build calls those lookups once
 * per field and returns itself. A missing key gives null for flags, ranges and the position,
 * except for the two hidden ranges, which fall back to a span from 0 to positive infinity.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    public class HandOptionsParametersOverlayHelper : EnumParametersHelper<HandOptionParameters>
    {
        public Range BigBlindRange;
        public bool? HeroOnBB;
        public bool? HeroOnSB;
        public bool? HeroOnSbOrBB;
        public Range ChipsumRange;
        public Range PlayersInHandRange;
        public bool? IsZoom;
        public Range AnteRange;
        public bool? IsFishOnBB, IsFishOnSB, IsFishOnSBorBB, IsRegsOnBlinds, IsSomebodyPostedBlindsOutOfQueue;
        public bool? IsHeroOnStraddle, HasStraddle, HasNoStraddle, IsFishOnStraddle, IsRegOnStraddle;
        public bool? IsOmaha, IsHoldem;
        public Range BBHiddenRange;
        public Range BuyInHiddenRange;
        public Positions? PlayersPosition;
        
        /// <summary>
        /// Read by Build into PlayersPosition. The stored double is cast to int, which drops any
        /// fraction toward zero, and then to Positions, so 3.0 and 3.9 both give (Positions)3; a
        /// missing key gives null.
        /// </summary>
        public Positions? _playersPosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get =>
                Pars.TryGetValue(HandOptionParameters.PlayersPosition, out var posDouble)
                    ? (Positions)(int) posDouble
                    : (Positions?) null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandOptionsParametersOverlayHelper(Dictionary<HandOptionParameters, double> pars)
            : base(pars)
        {
        }

        /// <summary>
        /// Overwrites every field from the current contents of Pars and returns this, so
        /// construction and Build chain together.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandOptionsParametersOverlayHelper Build()
        {
            BigBlindRange = GetRange(HandOptionParameters.BBLeft, HandOptionParameters.BBRight);
            HeroOnBB = GetBool(HandOptionParameters.HeroOnBb);
            HeroOnSB = GetBool(HandOptionParameters.HeroOnSB);
            HeroOnSbOrBB = GetBool(HandOptionParameters.HeroOnSBOrBB);
            ChipsumRange = GetRange(HandOptionParameters.ChipsumLeft, HandOptionParameters.ChipsumRight);
            PlayersInHandRange = GetRange(HandOptionParameters.PlayersInHandLeft, HandOptionParameters.PlayersInHandRight);
            IsZoom = GetBool(HandOptionParameters.IsZoom);
            IsOmaha = GetBool(HandOptionParameters.IsOmaha);
            IsHoldem = GetBool(HandOptionParameters.IsHoldem);
            AnteRange = GetRange(HandOptionParameters.AnteLeft, HandOptionParameters.AnteRight);
            IsFishOnBB = GetBool(HandOptionParameters.FishOnBB);
            IsFishOnSB = GetBool(HandOptionParameters.FishOnSB);
            IsFishOnSBorBB = GetBool(HandOptionParameters.FishOnSBorBB);
            IsRegsOnBlinds = GetBool(HandOptionParameters.RegsOnBlinds);
            IsSomebodyPostedBlindsOutOfQueue = GetBool(HandOptionParameters.SomebodyPostedBlindsOutOfQueue);
            HasStraddle = GetBool(HandOptionParameters.HasStraddle);
            HasNoStraddle = GetBool(HandOptionParameters.HasNoStraddle);
            IsFishOnStraddle = GetBool(HandOptionParameters.IsFishOnStraddle);
            IsRegOnStraddle = GetBool(HandOptionParameters.IsRegOnStraddle);
            IsHeroOnStraddle = GetBool(HandOptionParameters.HeroOnStraddle);
            // BBHiddenRange and BuyInHiddenRange are never null: their lower bound is fixed at 0,
            // only the Right key is read, and without that key the range has no upper limit.
            BBHiddenRange = new Range(0, GetDouble(HandOptionParameters.BBHiddenRight) ?? double.PositiveInfinity);
            BuyInHiddenRange = new Range(0, GetDouble(HandOptionParameters.BuyInHiddenRight) ?? double.PositiveInfinity);
            PlayersPosition = _playersPosition;

            return this;
        }
    }

    /// <summary>
    /// Base class for the parameter helpers; it keeps the caller's dictionary reference itself, so
    /// later changes to that dictionary show up the next time Build runs.
    /// </summary>
    public class EnumParametersHelper<T>
    {
        protected readonly Dictionary<T, double> Pars;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnumParametersHelper(Dictionary<T, double> pars)
        {
            Pars = pars;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool? GetBool(T par)
        {
            // Only a missing key gives null; a stored value gives true when IsAlmostEqual accepts
            // it as 1 with tolerance 1e-6, and a stored 0 gives false.
            return Pars.TryGetValue(par, out var value) ? value.IsAlmostEqual(1, 1e-6) : (bool?)null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Range GetRange(T parLeft, T parRight)
        {
            // A range counts as unset only when both bounds are missing; either bound alone is
            // enough to build it.
            if (!Pars.ContainsKey(parLeft) && !Pars.ContainsKey(parRight))
            {
                return null;
            }

            // Missing bounds fall back to 0 and positive infinity, so a dictionary holding only
            // Right = 10 gives Range(0, 10).
            return new Range(GetDouble(parLeft) ?? 0, GetDouble(parRight) ?? double.PositiveInfinity);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected double? GetDouble(T par)
        {
            // Returns null instead of a default number when the key is absent, so callers choose
            // their own fallback with ??.
            return Pars.TryGetValue(par, out var value) ? value : (double?)null;
        }
    }
}
