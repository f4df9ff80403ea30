/*
 * Builds the panel for one street of a hand plot. It has a thin separator, then a header grid with
 * the street name and a caption of player count and pot. Below that come the board cards, or on
 * preflop the hero's hole cards and a logo, and finally one wrapping text block listing the
 * street's actions. Populate must be called after construction and appends children, so it is
 * meant to run once. Action names become clickable runs that report the nickname to the optional
 * state observer, and the display of names and amounts follows the HandPlotOptions flags.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ZenreVex.DataView;
public class HandPlotStreetView : StackPanel
{
  private readonly StreetHandPlotInfo streetHandPlotInfo;
  private readonly HandPlotOptions handPlotOptions;
  private readonly HandPlotInfo handPlotInfo;
  private readonly IHandPlotViewStateObserver? stateObserver;

  public HandPlotStreetView(StreetHandPlotInfo streetHandPlotInfo, HandPlotOptions handPlotOptions, HandPlotInfo handPlotInfo, IHandPlotViewStateObserver? stateObserver)
  {
    this.streetHandPlotInfo = streetHandPlotInfo;
    this.handPlotOptions = handPlotOptions;
    this.handPlotInfo = handPlotInfo;
    this.stateObserver = stateObserver;
  }

  public void Populate()
  {
    this.Children.Add(new Separator()
    {
      Background = "#424242".ToBrush(),
      Height = 1.0
    });
    this.Background = "#2C2C2C".ToBrush();
    // The inner stack panel carries the padding for the header and the action text, while the
    // separator above it spans the full width.
    StackPanel actionsContainer = new StackPanel()
    {
      Margin = new Thickness(20.0, 12.0, 20.0, 12.0)
    };
    this.Children.Add(actionsContainer);
    Grid street = new Grid();
    actionsContainer.Children.Add(street);
    street.AddColumn(GridUnitType.Auto);
    street.AddColumn(GridUnitType.Star);
    street.AddRows(2);
    // The street's enum name is used as a localization key, and the result is uppercased.
    street.AddTextBlock(HandPlotViewLocalizerExtensions.HandPlotViewLoc(streetHandPlotInfo.Street.ToString()).ToUpper(), HandPlotView.TitleFont, 0, 0, 1, 1);
    // In big-blind mode the pot comes from PotInBb after RoundAmountInBb; otherwise it shows the
    // currency abbreviation plus the pot rounded to two decimals.
    string potText = handPlotOptions.AmountsInBigBlinds ? streetHandPlotInfo.PotInBb.RoundAmountInBb().ToInvariantString() : handPlotInfo.Currency.ToAbbreviation() + streetHandPlotInfo.Pot.Rounded(2).ToInvariantString();
    street.AddTextBlock(string.Format("{0} {1}{2}, {3}", streetHandPlotInfo.PlayersCount, HandPlotViewLocalizerExtensions.HandPlotViewLoc("player"), streetHandPlotInfo.PlayersCount.GetNumericSuffix(NumericStringKeys.Players, ConfigLanguage.I.Language), potText), HandPlotView.CaptionFont, 0, 1, 1, 1);
    // Row 1 under the header shows the board cards after preflop. Preflop has no board, so that
    // row holds the hero's cards docked left and the logo docked right.
    if (streetHandPlotInfo.Street != Streets.Preflop)
    {
      street.Add(HandPlotView.CreateCardsView(streetHandPlotInfo.Board).WithMargin<FrameworkElement>(32.0, 0.0, 0.0, 0.0), 1, 0, columnSpan: 2);
    }
    else
    {
      DockPanel actionsSelectionHoleCards = new DockPanel();
      street.Add(actionsSelectionHoleCards.WithMargin<DockPanel>(32.0, 0.0, 0.0, 0.0), 1, 0, columnSpan: 2);
      string? heroCards = handPlotInfo.GetHerosCards();
      // When GetHerosCards returns null, only the logo is added to the row.
      if (heroCards != null)
      {
        FrameworkElement heroCardsView = HandPlotView.CreateCardsView(heroCards);
        actionsSelectionHoleCards.Children.Add(heroCardsView.AlignLeftCenter<FrameworkElement>());
        DockPanel.SetDock(heroCardsView, Dock.Left);
      }
      // The logo is loaded from an application pack URI resource at a fixed 106 by 22 size.
      Image logoImage = new Image()
      {
        Source = new BitmapImage(new Uri("pack://application:,,,/ZenreVex;component/Resources/Icons/AltaNor/telvarel-logo-handview_preview.png")),
        Width = 106.0,
        Height = 22.0
      }.AlignRightCenter<Image>().WithMargin<Image>(32.0, 0.0, 0.0, 0.0);
      actionsSelectionHoleCards.Children.Add(logoImage);
      DockPanel.SetDock(logoImage, Dock.Right);
    }
    // A null Actions list makes the lifted comparison false, so both null and empty lists return
    // here, leaving only the header.
    if (!(streetHandPlotInfo.Actions?.Count > 0))
      return;
    TextBlock actionTextBlock = new TextBlock()
    {
      TextWrapping = TextWrapping.Wrap,
      LineStackingStrategy = LineStackingStrategy.BlockLineHeight,
      LineHeight = HandPlotView.TextFont.FontSize + 7.0
    }.WithMargin<TextBlock>(0.0, 12.0, 0.0, 0.0);
    actionsContainer.Children.Add(actionTextBlock);
    // Every entry except the last ends with ", ", so the actions read as one comma-separated line
    // that wraps as needed.
    for (int actionIndex = 0; actionIndex < streetHandPlotInfo.Actions.Count; ++actionIndex)
    {
      IActionHandPlotInfo info = streetHandPlotInfo.Actions[actionIndex];
      bool isLast = actionIndex == streetHandPlotInfo.Actions.Count - 1;
      // A multiple-folds entry prints as its count followed by the lowercase localized fold word
      // and the numeric suffix for that count.
      if (info is MultipleFoldsActionHandPlotInfo foldsInfo)
      {
        actionTextBlock.AddRun(string.Format("{0} {1}{2}{3}", foldsInfo.FoldsCount, HandPlotViewLocalizerExtensions.HandPlotViewLoc("fold").ToLower(), foldsInfo.FoldsCount.GetNumericSuffix(NumericStringKeys.Players, ConfigLanguage.I.Language), isLast ? null : ", "), HandPlotView.SecondaryTextFont);
      }
      else if (info is SingleActionHandPlotInfo action)
      {
        string positionText = action.Nickname;
        // positionText still holds the nickname here and is used to look up the player. The hero
        // is shown as "Hero" and everyone else by position abbreviation.
        if (handPlotOptions.HideNicknames)
        {
          PlayerHandPlotInfo player = handPlotInfo.GetPlayer(positionText);
          positionText = player.IsHero ? HandPlotViewLocalizerExtensions.HandPlotViewLoc("Hero") : player.Position.ToPosAbbr(handPlotInfo.GameType.TableSize);
        }
        string? amountText;
        // The amount is left out when it is within 1E-05 of zero or when bet sizings are hidden;
        // in that case no all-in note is added either.
        if (action.Amount.IsAlmostZero(1E-05) || !handPlotOptions.ShowBetSizings)
        {
          amountText = null;
        }
        else
        {
          // In big-blind mode the amount is divided by the big blind, so 3.0 at a 0.5 big blind
          // gives 6 before RoundAmountInBb, then " bb" is appended. In currency mode it is the
          // abbreviation plus the amount rounded to two places.
          amountText = !handPlotOptions.AmountsInBigBlinds ? ZenreVex.Common.CurrencyExtensions.ToAbbreviation(handPlotInfo.Currency) + ZenreVex.Common.DoubleExtensions.ToInvariantString(action.Amount.Rounded(2)) : ZenreVex.Common.DoubleExtensions.ToInvariantString(ZenreVex.Common.DoubleExtensions.RoundAmountInBb(action.Amount / handPlotInfo.GameType.BBAmount)) + " bb";
          if (action.IsAllin)
            amountText = amountText + " " + HandPlotViewLocalizerExtensions.HandPlotViewLoc("and is all-in");
        }
        // The localization key is built from the enum name plus "s", and a raise also gets " to",
        // so Raise looks up "Raises to".
        string actionText = action.Type.ToString() + "s";
        if (action.Type == ActionTypes.Raise)
          actionText += " to";
        actionText = HandPlotViewLocalizerExtensions.HandPlotViewLoc(actionText);
        // Unlike the header, there is no default to the hero here: when HighlightedPlayer is null,
        // no action is highlighted.
        bool needHighlight = handPlotOptions.HighlightedPlayer == action.Nickname;
        Run nicknameTextBlock = actionTextBlock.AddRun(positionText, needHighlight ? HandPlotView.HighlitedNicknameFont : HandPlotView.SecondaryTextFont);
        // Only names that are not highlighted get the click handler and the hand cursor.
        if (!needHighlight)
        {
          nicknameTextBlock.MouseLeftButtonDown += (s, e) => this.stateObserver?.OnPlayerHighlighted(action.Nickname);
          nicknameTextBlock.Cursor = Cursors.Hand;
        }
        // The verb, the optional amount and the separator go into one run after the name. It uses
        // the highlighted text font when the name is highlighted.
        actionTextBlock.AddRun(string.Format(" {0} {1}{2}", actionText, amountText, isLast ? null : ", "), needHighlight ? HandPlotView.HighlightedTextFont : HandPlotView.TextFont);
      }
    }
  }
}
