using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    public static class PreflopActionFacingHelper
    {
        /// <summary>
        /// Every value except Other, in declaration order (one checkbox each in the report filter).
        /// </summary>
        public static readonly List<PreflopActionFacing> AllPreflopActionFacingExceptOther =
            Enum.GetValues(typeof(PreflopActionFacing)).Cast<PreflopActionFacing>()
                .Where(x => x != PreflopActionFacing.Other).ToList();

        /// <summary>
        /// What a player faced preflop, read from the short codes of the actions before the
        /// player's first one (F fold, C call, R raise, X check). For example null or "FF" gives
        /// Unopened, "C" OneLimper, "FRC" RaiseAndOneCall and "RR" TwoRaises.
        /// </summary>
        public static PreflopActionFacing ActionStampToPreflopActionFacing(string actionStamp)
        {
            string stamp = (actionStamp ?? string.Empty).Replace("F", string.Empty);

            int raises = stamp.Count(x => x == 'R');
            int firstRaise = stamp.IndexOf('R');

            if (raises == 0)
            {
                int limps = stamp.Count(x => x == 'C');
                if (limps == 0)
                    return PreflopActionFacing.Unopened;
                return limps == 1 ? PreflopActionFacing.OneLimper : PreflopActionFacing.TwoOrMoreLimpers;
            }

            // Limps before the raise make a spot none of the named ones describe.
            if (firstRaise > 0)
                return PreflopActionFacing.Other;

            if (raises == 1)
            {
                int calls = stamp.Count(x => x == 'C');
                if (calls == 0)
                    return PreflopActionFacing.OneRaise;
                return calls == 1 ? PreflopActionFacing.RaiseAndOneCall : PreflopActionFacing.RaiseAndTwoOrMoreCalls;
            }

            return raises == 2 ? PreflopActionFacing.TwoRaises : PreflopActionFacing.Other;
        }
    }
}
