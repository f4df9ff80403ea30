/*
 * Builds the text cell that shows a player's name in a statistics view. In table-stats mode with a
 * known player it shows that player's nickname; otherwise it shows the alias key title from the
 * view data. Font and alignment come from the cell content, and the root TextBlock's line height
 * is pinned to its font size.
 */
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class NicknameCellContentViewLogical: TextBlockLogical
    {
        private readonly NicknameCellContent _nicknameCellContent;
        private readonly StatisticsViewData _statisticsViewData;
        private readonly StatisticsViewContext _statisticsViewContext;

        public NicknameCellContentViewLogical(NicknameCellContent nicknameCellContent, StatisticsViewData statisticsViewData, StatisticsViewContext statisticsViewContext)
        {
            _nicknameCellContent = nicknameCellContent;
            _statisticsViewData = statisticsViewData;
            _statisticsViewContext = statisticsViewContext;
            Text = GetText(statisticsViewContext, statisticsViewData);
            // When the cell content has no font options, the default options are used.
            FontOptions = (nicknameCellContent.FontOptions ?? FontOptions.Default).Clone();
            VerticalAlignment = nicknameCellContent.VerticalAlignment;
            HorizontalAlignment = nicknameCellContent.HorizontalAlignment;
        }

        /// <summary>
        /// Both checks fall back to the alias key title, so the nickname appears only when
        /// table-stats mode is on and Player has a value.
        /// </summary>
        private static string GetText(StatisticsViewContext statisticsViewContext, StatisticsViewData statisticsViewData)
        {
            if (!statisticsViewContext.IsTableStatsMode)
                return statisticsViewData.PlayerAliasKeyTitle;
            if (statisticsViewContext.Player == null)
                return statisticsViewData.PlayerAliasKeyTitle;
            NicknameRoom nicknameRoom = statisticsViewContext.Player.Value;
            return nicknameRoom.Nickname;
        }

        public override FrameworkElement GetRootView()
        {
            var view = base.GetRootView().Cast<TextBlock>();
            // Block line height with LineHeight equal to FontSize makes every line exactly one
            // font size tall, so a FontSize of 12 gives 12-unit lines instead of the height the
            // font's own metrics would give.
            view.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            view.LineHeight = view.FontSize;
            RootView = view;
            ManualTreeHelper.SetLogicalView(view, this);
            return view;
        }

        public override string ToString() => Text;
    }
}
