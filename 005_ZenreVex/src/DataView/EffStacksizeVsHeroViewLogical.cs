/*
 * Stat cell showing a player's effective stack measured against the hero's stack, in big blinds.
 * It inherits the base subscription and formatting but adds an extra rule about when "--" is
 * shown.
 */
using JetBrains.Annotations;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class EffStacksizeVsHeroViewLogical : StacksizeViewLogical
    {
        public EffStacksizeVsHeroViewLogical([NotNull] SystemStatCellContent statCellContent,
            [NotNull] StatisticsViewData data, [NotNull] StatisticsViewContext context) : base(
            statCellContent, data, context)
        {
        }

        [CanBeNull]
        public override double? GetValue([NotNull] StatisticsViewData data, StatisticsViewContext context)
        {
            return data.PlayerInHand?.EffStacksizeVsHeroInBBDynamic;
        }

        /// <summary>
        /// Returns "--" when there is no player, when the player has no value against the hero, or
        /// when the player is the hero. Only a non-hero player with a value gets the base class's
        /// clamped and rounded string, for example "35" for 34.8.
        /// </summary>
        public override string GetStatValueString([NotNull] StatisticsViewData data, [NotNull] StatisticsViewContext context)
        {
            if (data.PlayerInHand != null &&
                data.PlayerInHand.EffStacksizeVsHeroInBBDynamic.HasValue)
            {
                if (!data.PlayerInHand.IsHero)
                {
                    return base.GetStatValueString(data, context);
                }

                return "--";
            }

            return "--";
        }

        public override string StatName
        {
            get { return "Effective stack size vs. Hero's stack in big blinds"; }
        }
    }
}
