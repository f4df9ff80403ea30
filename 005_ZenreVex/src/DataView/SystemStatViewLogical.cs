/*
 * Base class for stat cells shown as a single TextBlock. Update stores the cell settings, data and
 * context, copies the font, and asks the subclass for the display string. It may also recolour the
 * foreground from the cell's colour ranges, using either the subclass value or another stat chosen
 * by ColorRangesDependancyId. GetRootView builds the TextBlock through UpdateRootView and then
 * adds line height, tooltip and shared properties. UpdateRootView can be rerun on an existing
 * block after a later Update.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using JetBrains.Annotations;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public abstract class SystemStatViewLogical : FrameworkElementLogical
    {
        [NotNull, UsedImplicitly] private SystemStatCellContent _statCellContent;
        [NotNull] protected StatisticsViewData Data;
        [NotNull, UsedImplicitly] private StatisticsViewContext _context;
        [NotNull, UsedImplicitly] public FontOptions Font;
        [CanBeNull, UsedImplicitly] public string StatValueString;

        [CanBeNull]
        public abstract double? GetValue([NotNull] StatisticsViewData data, StatisticsViewContext context);

        [CanBeNull]
        public abstract string GetStatValueString([NotNull] StatisticsViewData data,
            [NotNull] StatisticsViewContext context);

        public abstract string StatName { get; }

        public void Update([NotNull] SystemStatCellContent statCellContent, [NotNull] StatisticsViewData data,
            [NotNull] StatisticsViewContext context)
        {
            _statCellContent = statCellContent;
            Data = data;
            _context = context;
            Font = (statCellContent.FontOptions ?? ZenreVex.Common.FontOptions.Default).Clone();
            StatValueString = GetStatValueString(data, context);

            if (statCellContent.ColorRanges != null && statCellContent.ColorRanges.Count > 0)
            {
                // When restrictions apply, colouring by another stat is skipped, and the font
                // keeps its configured colour.
                if (statCellContent.ColorRangesDependancyId != 0 && context.IsRestrictionsApplied)
                    return;

                // Under restrictions, only the first two ranges are used to pick the colour.
                var colorRanges = context.IsRestrictionsApplied
                    ? _statCellContent.ColorRanges.Take(2).ToList()
                    : _statCellContent.ColorRanges;

                string color;
                if (statCellContent.ColorRangesDependancyId == 0)
                    color = ColorRangesHelper.GetColor(colorRanges, GetValue(Data, _context));
                else
                    color = ColorRangesHelper.GetColor(colorRanges,
                        Data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)
                            ?.StatValueDouble());

                // When no range matches, the configured foreground colour is kept.
                if (color == null)
                    color = Font.Foreground;

                Font.Foreground = color;
            }
        }

        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            // The cast throws if the view is not a TextBlock, so only views made by GetRootView
            // should be passed in.
            var textBlock = (TextBlock) rootView;
            textBlock.Inlines.Clear();
            textBlock.Text = StatValueString;
            textBlock.WithFontOptions(Font);
            // Round-trips the brush that WithFontOptions set through its string form, and falls
            // back to the default foreground colour when no brush is set.
            textBlock.Foreground = (textBlock.Foreground?.ToString() ?? FontOptions.Default.Foreground).ToBrush();
            return textBlock;
        }

        public override FrameworkElement GetRootView()
        {
            var rootView = new TextBlock();

            UpdateRootView(rootView);

            // With BlockLineHeight, each line is exactly one font size tall, so the row height
            // follows the font.
            rootView.LineHeight = Font.FontSize;
            rootView.LineStackingStrategy = System.Windows.LineStackingStrategy.BlockLineHeight;
            rootView.ToolTip = StatName;

            return SetProperties(rootView);
        }
    }
}
