/*
 * Stat cell that shows the current player's stack in big blinds and keeps it current. The
 * constructor builds the first string through the base Update. When both the player and the hand
 * are known, it also subscribes to stack-size changes for that player's nickname and room. Each
 * change rebuilds the view data from the new PlayerInHand, recomputes the string, and sets
 * RequiresUpdate only if the shown text differs. Subclasses override GetValue and reuse the
 * rounding here.
 */
using System;
using System.Globalization;
using Common;
using JetBrains.Annotations;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public partial class StacksizeViewLogical : SystemStatViewLogical
    {
        /// <summary>
        /// Kept so the change callback can rerun Update with the same cell settings and context as
        /// the first build.
        /// </summary>
        [NotNull] private readonly SystemStatCellContent _statCellContent;
        [NotNull] private readonly StatisticsViewContext _context;

        /// <summary>
        /// The stack of the player in the current hand; it follows the player's stack changes
        /// published on the context.
        /// </summary>
        public StacksizeViewLogical([NotNull] SystemStatCellContent statCellContent, [NotNull] StatisticsViewData data,
            [NotNull] StatisticsViewContext context)
        {
            _statCellContent = statCellContent;
            _context = context;
            VerticalAlignment = statCellContent.VerticalAlignment;
            HorizontalAlignment = statCellContent.HorizontalAlignment;
            Update(statCellContent, data, context);

            if (data.PlayerInHand != null && data.CurrentHand != null)
                context.PlayerStacksizeDataChangedEventAggregator?.Subscribe(
                    data.PlayerInHand.Nickname.ToNicknameRoom(data.CurrentHand.Room), OnStacksizeDataChanged);
        }

        private void OnStacksizeDataChanged([NotNull] PlayerInHand playerInHand)
        {
            var currIndicatorStr = StatValueString;

            // Only the player and alias key are copied into the new data; other fields of the
            // previous data are not carried over.
            Data = new StatisticsViewData
            {
                PlayerInHand = playerInHand,
                PlayerAliasKey = Data.PlayerAliasKey
            };

            Update(_statCellContent, Data, _context);

            // With rounding, a change from 12.4 to 12.3 bb still shows "12", so no redraw is
            // requested.
            RequiresUpdate = currIndicatorStr != StatValueString;
        }

        [CanBeNull]
        public override double? GetValue([NotNull] StatisticsViewData data, StatisticsViewContext context)
        {
            return data.PlayerInHand != null
                ? Math.Max(0, data.PlayerInHand.StacksizeInBBDynamic)
                : (double?) null;
        }

        public override string GetStatValueString([NotNull] StatisticsViewData data, StatisticsViewContext context)
        {
            var valueNullable = GetValue(data, context);
            if (valueNullable.HasValue)
            {
                // Clamped again because subclasses override GetValue without clamping.
                var value = Math.Max(0, valueNullable.Value);
                // Values above 10 bb show whole numbers, others one decimal: 25.46 gives "25",
                // 7.46 gives "7.5", and exactly 10 keeps one decimal.
                var rounded = value > 10 ? value.Rounded(0) : value.Rounded(1);
                return rounded.ToString(CultureInfo.InvariantCulture);
            }

            return "--";
        }

        public override string StatName
        {
            get { return "Stack size in big blinds"; }
        }
    }
}
