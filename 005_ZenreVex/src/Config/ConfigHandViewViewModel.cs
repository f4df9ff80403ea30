namespace ZenreVex.Config
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Threading.Tasks;
  using System.Windows;

  using ZenreVex.Common;
  using ZenreVex.DataView;
  using ZenreVex.Model;
  using ZenreVex.ParseAndProcess;
  using ZenreVex.Poker;

  /// <inheritdoc />
  /// <summary>
  /// The hand view config view model.
  /// </summary>
  public class ConfigHandViewViewModel : ConfigViewModelBase<ConfigHandView>
  {
    public ConfigHandViewViewModel(ConfigHandView model, bool setModel = true, object parent = null) : base(model, setModel, parent)
    {
    }

    /// <summary>
    /// This list and AvailableCardSizes raise no change notification, so a binding sees a new list
    /// only if it is assigned before the binding reads it.
    /// </summary>
    private List<double> availableFontSizes;

    /// <summary>
    /// Gets or sets the available font sizes.
    /// </summary>
    public List<double> AvailableFontSizes
    {
      get
      {
        return this.availableFontSizes;
      }

      set
      {
        this.availableFontSizes = value;
      }
    }

    private List<double> availableCardSizes;

    /// <summary>
    /// Gets or sets the available card sizes.
    /// </summary>
    public List<double> AvailableCardSizes
    {
      get
      {
        return this.availableCardSizes;
      }

      set
      {
        this.availableCardSizes = value;
      }
    }

    private ColorPickerViewModel backgroundColor;

    /// <summary>
    /// Gets or sets the background color.
    /// </summary>
    public ColorPickerViewModel BackgroundColor
    {
      get
      {
        return this.backgroundColor;
      }

      set
      {
        this.backgroundColor = value;
        this.RaisePropertyChanged("BackgroundColor");
      }
    }

    private ColorPickerViewModel potColor;

    /// <summary>
    /// Gets or sets the pot color.
    /// </summary>
    public ColorPickerViewModel PotColor
    {
      get
      {
        return this.potColor;
      }

      set
      {
        this.potColor = value;
        this.RaisePropertyChanged("PotColor");
      }
    }

    private ColorPickerViewModel infoColor;

    /// <summary>
    /// Gets or sets the info color.
    /// </summary>
    public ColorPickerViewModel InfoColor
    {
      get
      {
        return this.infoColor;
      }

      set
      {
        this.infoColor = value;
        this.RaisePropertyChanged("InfoColor");
      }
    }

    private ColorPickerViewModel groupColor;

    /// <summary>
    /// Gets or sets the group color.
    /// </summary>
    public ColorPickerViewModel GroupColor
    {
      get
      {
        return this.groupColor;
      }

      set
      {
        this.groupColor = value;
        this.RaisePropertyChanged("GroupColor");
      }
    }

    private ColorPickerViewModel heartsColor;

    /// <summary>
    /// Gets or sets the hearts color.
    /// </summary>
    public ColorPickerViewModel HeartsColor
    {
      get
      {
        return this.heartsColor;
      }

      set
      {
        this.heartsColor = value;
        this.RaisePropertyChanged("HeartsColor");
      }
    }

    private ColorPickerViewModel spadesColor;

    /// <summary>
    /// Gets or sets the spades color.
    /// </summary>
    public ColorPickerViewModel SpadesColor
    {
      get
      {
        return this.spadesColor;
      }

      set
      {
        this.spadesColor = value;
        this.RaisePropertyChanged("SpadesColor");
      }
    }

    private ColorPickerViewModel diamondsColor;

    /// <summary>
    /// Gets or sets the diamonds color.
    /// </summary>
    public ColorPickerViewModel DiamondsColor
    {
      get
      {
        return this.diamondsColor;
      }

      set
      {
        this.diamondsColor = value;
        this.RaisePropertyChanged("DiamondsColor");
      }
    }

    private ColorPickerViewModel clubsColor;

    /// <summary>
    /// Gets or sets the clubs color.
    /// </summary>
    public ColorPickerViewModel ClubsColor
    {
      get
      {
        return this.clubsColor;
      }

      set
      {
        this.clubsColor = value;
        this.RaisePropertyChanged("ClubsColor");
      }
    }

    /// <summary>
    /// Replacing an entry inside the dictionary raises no notification; only assigning a whole new
    /// dictionary notifies the bindings.
    /// </summary>
    private Dictionary<Positions, ColorPickerViewModel> positionsColors;

    /// <summary>
    /// Gets or sets the positions colors.
    /// </summary>
    public Dictionary<Positions, ColorPickerViewModel> PositionsColors
    {
      get
      {
        return this.positionsColors;
      }

      set
      {
        this.positionsColors = value;
        this.RaisePropertyChanged("PositionsColors");
      }
    }

    private double actionFontSize;

    /// <summary>
    /// Gets or sets the action font size.
    /// </summary>
    public double ActionFontSize
    {
      get
      {
        return this.actionFontSize;
      }

      set
      {
        this.actionFontSize = value;
        this.RaisePropertyChanged("ActionFontSize");
      }
    }

    private double herosActionFontSize;

    /// <summary>
    /// Gets or sets the heros action font size.
    /// </summary>
    public double HerosActionFontSize
    {
      get
      {
        return this.herosActionFontSize;
      }

      set
      {
        this.herosActionFontSize = value;
        this.RaisePropertyChanged("HerosActionFontSize");
      }
    }

    private double potFontSize;

    /// <summary>
    /// Gets or sets the pot font size.
    /// </summary>
    public double PotFontSize
    {
      get
      {
        return this.potFontSize;
      }

      set
      {
        this.potFontSize = value;
        this.RaisePropertyChanged("PotFontSize");
      }
    }

    private double groupFontSize;

    /// <summary>
    /// Gets or sets the group font size.
    /// </summary>
    public double GroupFontSize
    {
      get
      {
        return this.groupFontSize;
      }

      set
      {
        this.groupFontSize = value;
        this.RaisePropertyChanged("GroupFontSize");
      }
    }

    private double infoFontSize;

    /// <summary>
    /// Gets or sets the info font size.
    /// </summary>
    public double InfoFontSize
    {
      get
      {
        return this.infoFontSize;
      }

      set
      {
        this.infoFontSize = value;
        this.RaisePropertyChanged("InfoFontSize");
      }
    }

    private double stacksizeFontSize;

    /// <summary>
    /// Gets or sets the stacksize font size.
    /// </summary>
    public double StacksizeFontSize
    {
      get
      {
        return this.stacksizeFontSize;
      }

      set
      {
        this.stacksizeFontSize = value;
        this.RaisePropertyChanged("StacksizeFontSize");
      }
    }

    private double cardsSize;

    /// <summary>
    /// Gets or sets the cards size.
    /// </summary>
    public double CardsSize
    {
      get
      {
        return this.cardsSize;
      }

      set
      {
        this.cardsSize = value;
        this.RaisePropertyChanged("CardsSize");
      }
    }

    private bool isAmountInBB;

    /// <summary>
    /// Gets or sets a value indicating whether is amount in big blinds.
    /// </summary>
    public bool IsAmountInBB
    {
      get
      {
        return this.isAmountInBB;
      }

      set
      {
        this.isAmountInBB = value;
        this.RaisePropertyChanged("IsAmountInBB");
      }
    }

    private bool isAmountInChips;

    /// <summary>
    /// Gets or sets a value indicating whether is amount in chips.
    /// </summary>
    public bool IsAmountInChips
    {
      get
      {
        return this.isAmountInChips;
      }

      set
      {
        this.isAmountInChips = value;
        this.RaisePropertyChanged("IsAmountInChips");
      }
    }

    private bool doNotShowAmount;

    /// <summary>
    /// Gets or sets a value indicating whether do not show amount.
    /// </summary>
    public bool DoNotShowAmount
    {
      get
      {
        return this.doNotShowAmount;
      }

      set
      {
        this.doNotShowAmount = value;
        this.RaisePropertyChanged("DoNotShowAmount");
      }
    }

    private bool isAllActionsInARow;

    /// <summary>
    /// Gets or sets a value indicating whether is all actions in ARow.
    /// </summary>
    public bool IsAllActionsInARow
    {
      get
      {
        return this.isAllActionsInARow;
      }

      set
      {
        this.isAllActionsInARow = value;
        this.RaisePropertyChanged("IsAllActionsInARow");
      }
    }

    private bool isActionsInRoundPerRow;

    /// <summary>
    /// Gets or sets a value indicating whether is actions in round per row.
    /// </summary>
    public bool IsActionsInRoundPerRow
    {
      get
      {
        return this.isActionsInRoundPerRow;
      }

      set
      {
        this.isActionsInRoundPerRow = value;
        this.RaisePropertyChanged("IsActionsInRoundPerRow");
      }
    }

    private bool isEveryActionInANewRow;

    /// <summary>
    /// Gets or sets a value indicating whether is every action in ANewRow.
    /// </summary>
    public bool IsEveryActionInANewRow
    {
      get
      {
        return this.isEveryActionInANewRow;
      }

      set
      {
        this.isEveryActionInANewRow = value;
        this.RaisePropertyChanged("IsEveryActionInANewRow");
      }
    }

    private bool isHerosActionBold;

    /// <summary>
    /// Gets or sets a value indicating whether is heros action bold.
    /// </summary>
    public bool IsHerosActionBold
    {
      get
      {
        return this.isHerosActionBold;
      }

      set
      {
        this.isHerosActionBold = value;
        this.RaisePropertyChanged("IsHerosActionBold");
      }
    }

    private bool isPotAboveBoardCards;

    /// <summary>
    /// Gets or sets a value indicating whether is pot above board cards.
    /// </summary>
    public bool IsPotAboveBoardCards
    {
      get
      {
        return this.isPotAboveBoardCards;
      }

      set
      {
        this.isPotAboveBoardCards = value;
        this.RaisePropertyChanged("IsPotAboveBoardCards");
      }
    }

    private bool isPotUnderBoardCards;

    /// <summary>
    /// Gets or sets a value indicating whether is pot under board cards.
    /// </summary>
    public bool IsPotUnderBoardCards
    {
      get
      {
        return this.isPotUnderBoardCards;
      }

      set
      {
        this.isPotUnderBoardCards = value;
        this.RaisePropertyChanged("IsPotUnderBoardCards");
      }
    }

    private bool isPotToTheRightOfBoardCards;

    /// <summary>
    /// Gets or sets a value indicating whether is pot to the right of board cards.
    /// </summary>
    public bool IsPotToTheRightOfBoardCards
    {
      get
      {
        return this.isPotToTheRightOfBoardCards;
      }

      set
      {
        this.isPotToTheRightOfBoardCards = value;
        this.RaisePropertyChanged("IsPotToTheRightOfBoardCards");
      }
    }

    private bool isPotInScopes;

    /// <summary>
    /// Gets or sets a value indicating whether is pot in scopes.
    /// </summary>
    public bool IsPotInScopes
    {
      get
      {
        return this.isPotInScopes;
      }

      set
      {
        this.isPotInScopes = value;
        this.RaisePropertyChanged("IsPotInScopes");
      }
    }

    private bool isGroupdOnTheLeftOfCards;

    /// <summary>
    /// Gets or sets a value indicating whether is groupd on the left of cards.
    /// </summary>
    public bool IsGroupdOnTheLeftOfCards
    {
      get
      {
        return this.isGroupdOnTheLeftOfCards;
      }

      set
      {
        this.isGroupdOnTheLeftOfCards = value;
        this.RaisePropertyChanged("IsGroupdOnTheLeftOfCards");
      }
    }

    private bool isGroupAboveCards;

    /// <summary>
    /// Gets or sets a value indicating whether is group above cards.
    /// </summary>
    public bool IsGroupAboveCards
    {
      get
      {
        return this.isGroupAboveCards;
      }

      set
      {
        this.isGroupAboveCards = value;
        this.RaisePropertyChanged("IsGroupAboveCards");
      }
    }

    private bool isGroupBelowCards;

    /// <summary>
    /// Gets or sets a value indicating whether is groupd below cards.
    /// </summary>
    public bool IsGroupBelowCards
    {
      get
      {
        return this.isGroupBelowCards;
      }

      set
      {
        this.isGroupBelowCards = value;
        this.RaisePropertyChanged("IsGroupBelowCards");
      }
    }

    private bool showEffStacksize;

    /// <summary>
    /// Gets or sets a value indicating whether show eff stacksize.
    /// </summary>
    public bool ShowEffStacksize
    {
      get
      {
        return this.showEffStacksize;
      }

      set
      {
        this.showEffStacksize = value;
        this.RaisePropertyChanged("ShowEffStacksize");
      }
    }

    private string actionSeprator;

    /// <summary>
    /// Gets or sets the action separator.
    /// </summary>
    public string ActionSeprator
    {
      get
      {
        return this.actionSeprator;
      }

      set
      {
        this.actionSeprator = value;
        this.RaisePropertyChanged("ActionSeprator");
      }
    }

    private ColorPickerViewModel cardsAbbreviationColor;

    /// <summary>
    /// Gets or sets the cards abbreviation color.
    /// </summary>
    public ColorPickerViewModel CardsAbbreviationColor
    {
      get
      {
        return this.cardsAbbreviationColor;
      }

      set
      {
        this.cardsAbbreviationColor = value;
        this.RaisePropertyChanged("CardsAbbreviationColor");
      }
    }

    private bool showBlindsLevelBeforeCards;

    /// <summary>
    /// Gets or sets a value indicating whether show Blinds level before cards.
    /// </summary>
    public bool ShowBlindsLevelBeforeCards
    {
      get
      {
        return this.showBlindsLevelBeforeCards;
      }

      set
      {
        this.showBlindsLevelBeforeCards = value;
        this.RaisePropertyChanged("ShowBlindsLevelBeforeCards");
      }
    }

    private bool showAnte;

    /// <summary>
    /// Gets or sets a value indicating whether show ante.
    /// </summary>
    public bool ShowAnte
    {
      get
      {
        return this.showAnte;
      }

      set
      {
        this.showAnte = value;
        this.RaisePropertyChanged("ShowAnte");
      }
    }

    private HandView hand;

    /// <summary>
    /// Gets or sets the hand.
    /// </summary>
    public HandView Hand
    {
      get
      {
        return this.hand;
      }

      set
      {
        this.hand = value;
        this.RaisePropertyChanged("Hand");
      }
    }

    private bool autoReplay;

    /// <summary>
    /// Gets or sets a value indicating whether auto play hands in replayer.
    /// </summary>
    public bool AutoReplay
    {
      get
      {
        return this.autoReplay;
      }

      set
      {
        this.autoReplay = value;
        this.RaisePropertyChanged("AutoReplay");
      }
    }

    /// <inheritdoc />
    public override void SetModel(ConfigHandView model)
    {
      this.BackgroundColor = this.GetColorPickerViewModel(model.BackgroundColor);

      this.PotColor = this.GetColorPickerViewModel(model.PotColor);

      this.InfoColor = this.GetColorPickerViewModel(model.InfoColor);

      this.GroupColor = this.GetColorPickerViewModel(model.GroupColor);

      this.HeartsColor = this.GetColorPickerViewModel(model.HeartsColor);

      this.SpadesColor = this.GetColorPickerViewModel(model.SpadesColor);

      this.DiamondsColor = this.GetColorPickerViewModel(model.DiamondsColor);

      this.ClubsColor = this.GetColorPickerViewModel(model.ClubsColor);

      // The dictionary holds a picker for every position that GetModel reads. A position left out
      // here would make the indexer in GetModel throw KeyNotFoundException.
      this.PositionsColors = new Dictionary<Positions, ColorPickerViewModel>
      {
        { Positions.UTG, this.GetColorPickerViewModel(model.UtgColor) },
        { Positions.UTG1, this.GetColorPickerViewModel(model.Utg1Color) },
        { Positions.UTG2, this.GetColorPickerViewModel(model.Utg2Color) },
        { Positions.MP, this.GetColorPickerViewModel(model.MpColor) },
        { Positions.MP1, this.GetColorPickerViewModel(model.Mp1Color) },
        { Positions.MP2, this.GetColorPickerViewModel(model.Mp2Color) },
        { Positions.CO, this.GetColorPickerViewModel(model.COColor) },
        { Positions.BTN, this.GetColorPickerViewModel(model.BtnColor) },
        { Positions.SB, this.GetColorPickerViewModel(model.SBColor) },
        { Positions.BB, this.GetColorPickerViewModel(model.BBColor) },
        { Positions.Straddle, this.GetColorPickerViewModel(model.StraddleColor) }
      };
      this.ActionFontSize = model.ActionFontSize;

      this.HerosActionFontSize = model.HerosActionFontSize;

      this.PotFontSize = model.PotFontSize;

      this.GroupFontSize = model.GroupFontSize;

      this.InfoFontSize = model.InfoFontSize;

      // CardsSize maps to the model's CardsWidth, so the card size chosen on this page is stored
      // as a width.
      this.CardsSize = model.CardsWidth;

      this.StacksizeFontSize = model.StacksizeFontSize;

      this.IsAllActionsInARow = model.IsAllActionInOneRow;

      this.IsActionsInRoundPerRow = model.IsOneActionRoundInOneRow;

      this.IsEveryActionInANewRow = model.IsEveryActionInOneRow;

      this.IsAmountInBB = model.AmountInBB;

      // IsAmountInChips is stored in the model's AmountInDollars field; the two names refer to the
      // same setting.
      this.IsAmountInChips = model.AmountInDollars;

      // The layout, amount and position options arrive as separate booleans, so exclusivity within
      // each group depends on how the model was saved.
      this.DoNotShowAmount = model.ToNotShowAmount;

      this.IsPotAboveBoardCards = model.IsPotAboveBoardCards;

      this.IsPotInScopes = model.IsPotInScopes;

      this.IsPotUnderBoardCards = model.IsPotUnderBoardCards;

      // The model stores only the above and under flags for the pot, so "to the right" is derived
      // as the case where neither is set. With both flags false this option becomes true.
      this.IsPotToTheRightOfBoardCards = !model.IsPotUnderBoardCards && !model.IsPotAboveBoardCards;

      this.IsGroupAboveCards = model.IsGroupAboveBoardCards;

      this.IsGroupBelowCards = model.IsGroupUnderBoardCards;

      // Group placement is derived the same way: "on the left" holds when the model has neither
      // the above nor the below flag set.
      this.IsGroupdOnTheLeftOfCards = !model.IsGroupAboveBoardCards && !model.IsGroupUnderBoardCards;

      this.ShowAnte = model.ShowAnte;

      this.ShowBlindsLevelBeforeCards = model.ShowBlindsLevelBeforeCards;

      this.IsHerosActionBold = model.IsHerosActionBold;

      this.ShowEffStacksize = model.ShowEffStacksize;

      this.CardsAbbreviationColor = this.GetColorPickerViewModel(model.CardsAbbreviationForeground);

      this.AutoReplay = model.AutoReplay;
    }

    /// <inheritdoc />
    public override ConfigHandView GetModel(ConfigHandView model)
    {
      // Every picker must already exist, so SetModel has to run before this; otherwise each
      // SelectedColor access throws NullReferenceException.
      model.BackgroundColor = this.BackgroundColor.SelectedColor;

      model.PotColor = this.PotColor.SelectedColor;

      model.InfoColor = this.InfoColor.SelectedColor;

      model.GroupColor = this.GroupColor.SelectedColor;

      model.HeartsColor = this.HeartsColor.SelectedColor;

      model.SpadesColor = this.SpadesColor.SelectedColor;

      model.DiamondsColor = this.DiamondsColor.SelectedColor;

      model.ClubsColor = this.ClubsColor.SelectedColor;

      // The order in which positions are read does not matter, because each colour is looked up by
      // its key.
      model.Utg1Color = this.PositionsColors[Positions.UTG1].SelectedColor;

      model.Utg2Color = this.PositionsColors[Positions.UTG2].SelectedColor;

      model.UtgColor = this.PositionsColors[Positions.UTG].SelectedColor;

      model.Mp1Color = this.PositionsColors[Positions.MP1].SelectedColor;

      model.Mp2Color = this.PositionsColors[Positions.MP2].SelectedColor;

      model.MpColor = this.PositionsColors[Positions.MP].SelectedColor;

      model.COColor = this.PositionsColors[Positions.CO].SelectedColor;

      model.BtnColor = this.PositionsColors[Positions.BTN].SelectedColor;

      model.SBColor = this.PositionsColors[Positions.SB].SelectedColor;

      model.BBColor = this.PositionsColors[Positions.BB].SelectedColor;

      model.StraddleColor = this.PositionsColors[Positions.Straddle].SelectedColor;

      model.ActionFontSize = this.ActionFontSize;

      model.HerosActionFontSize = this.HerosActionFontSize;

      model.PotFontSize = this.PotFontSize;

      model.GroupFontSize = this.GroupFontSize;

      model.InfoFontSize = this.InfoFontSize;

      model.CardsWidth = this.CardsSize;

      model.StacksizeFontSize = this.StacksizeFontSize;

      model.AmountInBB = this.IsAmountInBB;

      model.AmountInDollars = this.IsAmountInChips;

      model.ToNotShowAmount = this.DoNotShowAmount;

      model.IsAllActionInOneRow = this.IsAllActionsInARow;

      model.IsEveryActionInOneRow = this.IsEveryActionInANewRow;

      model.IsOneActionRoundInOneRow = this.IsActionsInRoundPerRow;

      // Only the above and under flags are written back. Choosing "to the right" is saved by
      // having both of them false, which SetModel reads back as the right-hand position.
      model.IsPotAboveBoardCards = this.IsPotAboveBoardCards;

      model.IsPotInScopes = this.IsPotInScopes;

      model.IsPotUnderBoardCards = this.IsPotUnderBoardCards;

      // "On the left" for groups is likewise saved only as both group flags being false.
      model.IsGroupAboveBoardCards = this.IsGroupAboveCards;

      model.IsGroupUnderBoardCards = this.IsGroupBelowCards;

      model.ShowAnte = this.ShowAnte;

      model.ShowBlindsLevelBeforeCards = this.ShowBlindsLevelBeforeCards;

      model.IsHerosActionBold = this.IsHerosActionBold;

      model.CardsAbbreviationForeground = this.CardsAbbreviationColor.SelectedColor;

      model.AutoReplay = this.AutoReplay;

      model.ShowEffStacksize = this.ShowEffStacksize;

      // The same instance that was passed in is updated and returned, so the caller's object is
      // changed in place.
      return model;
    }

    /// <summary>
    /// Gets the color picker view model.
    /// </summary>
    /// <param name="color">
    /// The color.
    /// </param>
    /// <returns>
    /// The <see cref="ColorPickerViewModel"/>.
    /// </returns>
    private ColorPickerViewModel GetColorPickerViewModel(string color)
    {
      // Each picker is subscribed to OnColorChanged before it is returned; a picker created any
      // other way would not refresh the preview when its colour changes.
      ColorPickerViewModel selectedColor = new ColorPickerViewModel(color);
      // SetModel creates new pickers each time it runs, and the old ones are not unsubscribed from
      // this handler.
      selectedColor.SelectedColorChanged += this.OnColorChanged;
      return selectedColor;
    }

    /// <summary>
    /// The property changed.
    /// </summary>
    /// <param name="sender">
    /// The sender.
    /// </param>
    /// <param name="e">
    /// The event args.
    /// </param>
    private void PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Setting Hand raises PropertyChanged for "Hand"; skipping that name keeps a preview rebuild
      // from triggering another rebuild without end.
      if (e.PropertyName != "Hand")
      {
        this.UpdatePreviewedHand();
      }
    }

    /// <summary>
    /// The on color changed.
    /// </summary>
    /// <param name="newColor">
    /// The new Color.
    /// </param>
    private void OnColorChanged(string newColor)
    {
      // Every picker built by GetColorPickerViewModel reports here, so any colour change refreshes
      // the preview.
      this.UpdatePreviewedHand();
    }

    /// <summary>
    /// Declared async void because it is started from event handlers with no caller to await it; an
    /// exception thrown inside is not observed by any caller.
    /// </summary>
    private async void UpdatePreviewedHand()
    {
      // Parsing the sample hand history runs on a thread-pool task so the UI thread is not blocked
      // while the preview is rebuilt after every change.
      Hand handToShow = await Task.Factory.StartNew(() =>
      {
        string hh = @"PokerStars Hand #111013460695: Tournament #858085477, $193.52+$6.48 USD Hold'em No Limit - Level II (15/30) - 2014/01/30 15:37:59 ET
Table '858085477 1' 6-max Seat #6 is the button
Seat 1: AlphaFish (450 in chips) 
Seat 2: BravoShark (672 in chips) 
Seat 3: CharlieRiver (502 in chips) 
Seat 4: DeltaTurn (564 in chips) 
Seat 5: EchoFlop (372 in chips) 
Seat 6: FoxtrotHero (440 in chips) 
AlphaFish: posts the ante 3
BravoShark: posts the ante 3
CharlieRiver: posts the ante 3
DeltaTurn: posts the ante 3
EchoFlop: posts the ante 3
FoxtrotHero: posts the ante 3
AlphaFish: posts small blind 15
BravoShark: posts big blind 30
*** HOLE CARDS ***
CharlieRiver: folds 
DeltaTurn: folds 
EchoFlop: folds 
FoxtrotHero: raises 30 to 60
AlphaFish: folds 
BravoShark: calls 30
*** FLOP *** [3s Js Kh]
BravoShark: checks 
FoxtrotHero: bets 60
BravoShark: calls 60
*** TURN *** [3s Js Kh] [3c]
BravoShark: checks 
FoxtrotHero: checks 
*** RIVER *** [3s Js Kh 3c] [2d]
BravoShark: checks 
FoxtrotHero: bets 110
BravoShark: calls 110
*** SHOW DOWN ***
FoxtrotHero: shows [Tc 8c] (a pair of Threes)
BravoShark: shows [Jc 7c] (two pair, Jacks and Threes)
BravoShark collected 493 from pot
*** SUMMARY ***
Total pot 493 | Rake 0 
Board [3s Js Kh 3c 2d]
Seat 1: AlphaFish (small blind) folded before Flop
Seat 2: BravoShark (big blind) showed [Jc 7c] and won (493) with two pair, Jacks and Threes
Seat 3: CharlieRiver folded before Flop (didn't bet)
Seat 4: DeltaTurn folded before Flop (didn't bet)
Seat 5: EchoFlop folded before Flop (didn't bet)
Seat 6: FoxtrotHero (button) showed [Tc 8c] and lost with a pair of Threes
";
        // The second argument is passed as null here; the sample text is a fixed string, so
        // parsing does not depend on user input.
        Hand hand = ZenreVex.ParseAndProcess.Hand.FromHandHistory(hh, null);
        // The parsed hand is given a tournament game type so the preview is shown as a tourney
        // hand, with blind levels and antes available to the display options.
        hand.GameTypeOption = new GameTypeOption
        {
          Id = 1,
          GameType = new GameType
          {
            IsTourney = true,
            IsCash = false
          }
        };
        return hand;

      });
      // The HandView is created through DispatcherHelper rather than on the task thread, since WPF
      // objects bound to the page must be created on the UI thread.
      DispatcherHelper.InvokeIfNotSTA(
        () =>
          {
            // The preview is rebuilt from this.GetModel(), so it reflects the values currently
            // held by this view model rather than the saved settings; the sample hero is named to
            // match a seat in the hand history above.
            this.Hand =
              new HandView(HandViewProps.Create(handToShow).Player("FoxtrotHero").Group(new FilterGroup
              {
                Abbreviation = "Top Pair"
              }).AssignReplayer(false).Config(this.GetModel()).Build());
          }, 
        System.Windows.Threading.DispatcherPriority.Normal);
    }
  }
}
