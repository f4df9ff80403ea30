/*
 * Builds the header grid of a hand plot: a game-type title, a caption with player count, date,
 * optional zoom name and room, then one row per player with position, name, stack in currency and
 * in big blinds, and optionally VPIP/PFR. The constructor only stores its inputs, and Populate
 * creates the rows and columns; calling it again would append a second set. Clicking a name that
 * is not highlighted passes that nickname to the optional state observer, which handles the
 * highlight change.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using ZenreVex.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ZenreVex.DataView;
public class HandPlotHeaderView : Grid
{
  private readonly HandPlotInfo handPlotInfo;
  private readonly HandPlotOptions handPlotOptions;
  private readonly IHandPlotViewStateObserver? stateObserver;

  public HandPlotHeaderView(HandPlotInfo handPlotInfo, HandPlotOptions handPlotOptions, IHandPlotViewStateObserver? stateObserver)
  {
    this.handPlotInfo = handPlotInfo;
    this.handPlotOptions = handPlotOptions;
    this.stateObserver = stateObserver;
  }

  public void Populate()
  {
    // This makes six columns: position, a star-sized name column that takes the spare width,
    // stack, stack in bb, a separator dot and stats. The title and caption span all six.
    this.AddRowsAutoHeight(2);
    this.AddColumn(GridUnitType.Auto);
    this.ColumnDefinitions.Add(new ColumnDefinition()
    {
      Width = new GridLength(1.0, GridUnitType.Star)
    });
    this.AddColumn(GridUnitType.Auto);
    this.AddColumn(GridUnitType.Auto);
    this.AddColumn(GridUnitType.Auto);
    this.AddColumn(GridUnitType.Auto);
    this.AddTextBlock(this.handPlotInfo.GameTypeString, HandPlotView.TitleFont, 0, 0, 6);
    // The caption holds the count, the localized player word with its numeric suffix, and the
    // date. Only zoom games then get ", " plus the zoom name, since null formats as empty. The
    // room comes last.
    this.AddTextBlock(string.Format("{0} {1}{2}, {3}{4}, {5}", this.handPlotInfo.PlayersCount, HandPlot.Player, this.handPlotInfo.PlayersCount.GetNumericSuffix(NumericStringKeys.Players, ConfigLanguage.I.Language), this.handPlotInfo.DatePlayed.ToString(DateTimeHelper.Format_dd_mmmm_yyyy_H_mm_ss), this.handPlotInfo.GameType.IsZoom ? ", " + this.handPlotInfo.Room.GetZoomName() : null, this.handPlotInfo.Room.ToString()), HandPlotView.CaptionFont, 0, 1, 6).AlignLeftTop<TextBlock>();
    DockPanel dockPanel = new DockPanel();
    dockPanel.VerticalAlignment = VerticalAlignment.Top;
    dockPanel.HorizontalAlignment = HorizontalAlignment.Left;
    this.AddChild<DockPanel>(dockPanel, 2, 0, rowSpan: 4, columnSpan: 2);
    // A 12-pixel spacer row separates the two caption rows from the player rows added below.
    this.AddRow(GridUnitType.Pixel, 12);
    List<PlayerHandPlotInfo> list = ((IEnumerable<PlayerHandPlotInfo>) this.handPlotInfo.Players).ToList<PlayerHandPlotInfo>();
    // The straddle is pinned to key 0, and every other player is keyed by the negated numeric
    // value of its Position, so a larger Position value gives a smaller key.
    list.SortBy<PlayerHandPlotInfo>(x => x.Position == Positions.Straddle ? 0 : -(int) x.Position);
    foreach (PlayerHandPlotInfo player in list)
    {
      this.AddRowAutoHeight();
      // The row just added is the last one, so its index is Count - 1.
      int gridRowIndex = this.RowDefinitions.Count - 1;
      string text = HandPlotHeaderView.GetNicknameText(this.handPlotOptions, player, this.handPlotInfo);
      // When no player is explicitly highlighted, the hero is highlighted by default; otherwise
      // only an exact nickname match is.
      bool isHighlighted = this.handPlotOptions.HighlightedPlayer != null ? player.Nickname == this.handPlotOptions.HighlightedPlayer : player.IsHero;
      this.AddTextBlock(player.Position.ToPosAbbr(this.handPlotInfo.GameType.TableSize), isHighlighted ? HandPlotView.HighlightedTextFont : HandPlotView.SecondaryTextFont, 0, gridRowIndex);
      TextBlock textLine;
      // Only names that are not highlighted are clickable. The hero reaches this branch only when
      // another player is the highlighted one, and then gets a plain "(Hero)" suffix.
      if (!isHighlighted)
      {
        if (player.IsHero)
          text += string.Format(" ({0})", HandPlotViewLocalizerExtensions.HandPlotViewLoc("Hero"));
        textLine = this.AddTextBlock(text, isHighlighted ? HandPlotView.HighlitedNicknameFont : HandPlotView.SecondaryTextFont, 1, gridRowIndex).WithMargin<TextBlock>(16.0, 0.0, 0.0, 0.0);
        // Each foreach iteration has its own player variable, so every handler reports the
        // nickname of its own row.
        textLine.MouseLeftButtonDown += (s, e) => this.stateObserver?.OnPlayerHighlighted(player.Nickname);
        textLine.Cursor = Cursors.Hand;
      }
      else
      {
        textLine = this.AddChild<TextBlock>(new TextBlock(), 1, gridRowIndex).WithMargin<TextBlock>(16.0, 0.0, 0.0, 0.0);
        // A highlighted hero name is split into two runs so the nickname and the "(Hero)" suffix
        // can carry different fonts.
        if (player.IsHero)
        {
          textLine.WithInlines(new Inline[2]
          {
            new Run()
            {
              Text = text
            }.WithFontOptions(HandPlotView.HighlitedNicknameFont),
            new Run()
            {
              Text = string.Format(" ({0})", HandPlotViewLocalizerExtensions.HandPlotViewLoc("Hero"))
            }.WithFontOptions(HandPlotView.HighlightedTextFont)
          });
        }
        else
        {
          textLine.Text = text;
          textLine.WithFontOptions(HandPlotView.HighlitedNicknameFont);
        }
      }
      this.AddTextBlock(string.Format("{0}{1}", this.handPlotInfo.Currency.ToAbbreviation(), player.Stacksize.Rounded(2).ToInvariantString()), HandPlotView.TextFont, 2, gridRowIndex).WithMargin<TextBlock>(20.0, 0.0, 0.0, 0.0);
      this.AddTextBlock(string.Format("{0} bb", player.StacksizeInBb.RoundAmountInBb().ToInvariantString()), HandPlotView.SecondaryTextFont, 3, gridRowIndex).WithMargin<TextBlock>(16.0, 0.0, 0.0, 0.0);
      // The stats columns stay empty, and the row ends after the bb column, when stats are turned
      // off or VPIP is within 1E-05 of zero.
      if (!this.handPlotOptions.ShowStats || player.Vpip.IsAlmostZero(1E-05))
        continue;
      this.AddTextBlock("·", HandPlotView.SecondaryTextFont, 4, gridRowIndex).WithMargin<TextBlock>(8.0, 0.0, 0.0, 0.0);
      this.AddTextBlock(string.Format("{0}/{1}", player.Vpip.Rounded(0), player.Pfr.Rounded(0)), HandPlotView.SecondaryTextFont, 5, gridRowIndex).WithMargin<TextBlock>(8.0, 0.0, 0.0, 0.0);
    }
    // Every TextBlock placed directly in the grid gets a fixed line height of font size plus 7, so
    // size 12 becomes 19 and rows with different fonts keep even spacing.
    foreach (TextBlock current in this.Children.OfType<TextBlock>())
    {
      current.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
      current.LineHeight = current.FontSize + 7.0;
    }
  }

  /// <summary>
  /// With HideNicknames on, this returns the localized "Player on" text followed by the position
  /// abbreviation for the table size; otherwise it returns the raw nickname.
  /// </summary>
  public static string GetNicknameText(
    HandPlotOptions options,
    PlayerHandPlotInfo player,
    HandPlotInfo hand)
  {
    return options.HideNicknames ? HandPlotViewLocalizerExtensions.HandPlotViewLoc("Player on") + " " + player.Position.ToPosAbbr(hand.GameType.TableSize) : player.Nickname;
  }
}
