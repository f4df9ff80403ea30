/*
 * Builds the showdown or result block of a hand plot: a localized title, then a two-column grid
 * with one bordered cell per player result. Populate places results row by row, adding a grid row
 * on each even index, and fills each cell through AddPlayerText, which stacks the nickname, hand
 * value and won or lost amount. Clicking a nickname that is not highlighted reports it to the
 * state observer.
 */
using System;
using System.Windows.Controls;
using System.Linq;
using Common;
using System.Windows;
using System.Windows.Input;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class HandPlotShowdownView : StackPanel
    {
        private readonly HandPlotInfo _hand;
        private readonly HandPlotOptions _options;
        private readonly IHandPlotViewStateObserver _stateObserver;

        public HandPlotShowdownView(HandPlotInfo hand, HandPlotOptions options, IHandPlotViewStateObserver stateObserver)
        {
            _hand = hand;
            _options = options;
            _stateObserver = stateObserver;
        }

        public void Populate()
        {
            this.Children.Add(new TextBlock()
                {
                    Text = _hand.Showdown.HasShowdown
                                 ? "Showdown".HandPlotViewLoc().ToUpper()
                                 : "Result".HandPlotViewLoc().ToUpper()
                }.WithFontOptions(HandPlotView.TitleFont));

            Grid playersGrid = new Grid().WithMargin(0, 12, 0, 0);
            this.Children.Add(playersGrid);

            playersGrid.AddColumn(GridUnitType.Star);
            playersGrid.AddColumn(GridUnitType.Star);

            for (int i = 0; i < _hand.Showdown.PlayerResults.Count; ++i)
            {
                var player = _hand.Showdown.PlayerResults[i];
                // Results fill left then right, so indices 0 and 1 share row 0 and indices 2 and 3
                // share row 1; each child goes into the newest row.
                if (i % 2 == 0) playersGrid.AddRow(GridUnitType.Auto);
                var borderControl = new Border();
                playersGrid.AddChild(borderControl, i % 2, playersGrid.RowDefinitions.Count - 1);
                // Borders draw only inner dividers: left for the right column, top below the first
                // row, right for the left column unless there is one player, and bottom unless the
                // cell is in the last row. With three players, i=0 gets (0,0,1,1), i=1 gets
                // (1,0,0,0) and i=2 gets (0,1,1,0).
                borderControl.BorderThickness = new Thickness(i % 2 == 0 ? 0 : 1
                    , i / 2 == 0 ? 0 : 1
                    , i % 2 == 1 || _hand.Showdown.PlayerResults.Count == 1 ? 0 : 1
                    , (i + 2) >= _hand.Showdown.PlayerResults.Count ? 0 : 1);

                borderControl.BorderBrush = "#2F2F2F".ToBrush();
                // Padding uses nearly the same edge tests to space the text away from the
                // dividers.
                borderControl.Padding = new Thickness(i % 2 == 0 ? 0 : 23,
                    i / 2 == 0 ? 0 : 20,
                    i % 2 == 1 ? 0 : 20,
                    (i + 2) >= _hand.Showdown.PlayerResults.Count ? 0 : 20);
                var stackPanel = new StackPanel();
                borderControl.Child = stackPanel;
                AddPlayerText(player, stackPanel);
            }
        }

        private StackPanel AddPlayerText(PlayerResultHandPlotInfo player, StackPanel panel)
        {
            StackPanel currentPanel;
            // With known cards the cell turns horizontal, with the cards first and then a nested
            // vertical panel for the text; otherwise the text stacks straight in the cell.
            if (player.HasKnownCards)
            {

                panel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                panel.AddChild(HandPlotView.CreateCardsView(player.PocketCards).WithMargin(0, 5, 0, 0)).AlignLeftTop();
                currentPanel = panel.AddChild(new StackPanel()).WithMargin(8, 0, 0, 0);
            }
            else
                currentPanel = panel;

            bool isHighlighted = _options.HighlightedPlayer == player.Nickname;
            var playerInfo = _hand.GetPlayer(player.Nickname);
            string nicknameText = playerInfo.IsHero ? "Hero".HandPlotViewLoc() : HandPlotHeaderView.GetNicknameText(_options, playerInfo, _hand);

            TextBlock playerTextBlock = currentPanel.AddChild(new TextBlock { Text = nicknameText }).WithFontOptions(isHighlighted ? HandPlotView.HighlitedNicknameFont : HandPlotView.SecondaryTextFont);

            if (player.HandValue.HasValue)
            {
                currentPanel.AddChild(new TextBlock { Text = player.HandValue.ToString().HandPlotViewLoc() }).WithFontOptions(HandPlotView.CaptionFont);
            }
            // The highlighted player gets no handler, so only other nicknames are clickable.
            if (!isHighlighted)
            {
                playerTextBlock.MouseLeftButtonDown += (s, e) => _stateObserver.OnPlayerHighlighted(player.Nickname);
                playerTextBlock.Cursor = Cursors.Hand;
            }

            string resultText = (player.IsWinner ? "Won" : "Lost").HandPlotViewLoc();
            // Near-zero amounts show only the word. Other amounts are shown as absolute values
            // because Won or Lost already gives the sign: -3 with BBAmount 0.5 gives 6 before bb
            // rounding, so the result reads as Lost followed by about 6 bb.
            if (!player.AmountWon.IsAlmostZero())
            {
                if (_options.AmountsInBigBlinds)
                    resultText += " " + (Math.Abs(player.AmountWon) / _hand.GameType.BBAmount).RoundAmountInBb().ToInvariantString() + " bb";
                else
                    resultText += " " + _hand.Currency.ToAbbreviation() + Math.Abs(player.AmountWon).Rounded(2).ToInvariantString();
            }
            currentPanel.AddTextBlock(resultText).WithFontOptions(player.IsWinner ? HandPlotView.WonTextFont : HandPlotView.LostTextFont);
            // Sets line height to font size plus 5 for the direct TextBlock children of the text
            // panel, so FontSize 12 gives LineHeight 17.
            foreach (var textBlock in currentPanel.Children.OfType<TextBlock>())
            {
                textBlock.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
                textBlock.LineHeight = textBlock.FontSize + 5;
            }
            return panel;
        }
    }
}
