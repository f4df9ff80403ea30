/*
 * Builds one WPF row for a single poker hand, with the hero's cards, the actions on each street,
 * board cards with pot sizes, the blinds and date, a marked-hand label, a replayer button, quick
 * notes and a context menu. The constructor reads everything from HandViewProps, then calls
 * UpdateView, which lays the content into three columns: column 1 holds the hand's timeline and
 * column 2 holds a small grid with the replayer button and blinds or date. The marked state lives
 * both in the shared markedHandsProvider and in the local isMarked flag; the menu commands update
 * both and add or remove the label. Construction order matters: QuickNoteWithPosition must exist
 * before AddPlaySwitcher, and both QuicNonControll and mainGrid are created inside UpdateView. So
 * quick notes and the mark label can only be attached after UpdateView has run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Common;
using Common.Helpers;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Properties;
using ZenreVex.Replayer;
using ObteTia;
using Hand = ZenreVex.ParseAndProcess.Hand;
using PlayerAliasKey = ZenreVex.Model.PlayerAliasKey;

namespace ZenreVex.DataView
{
    public class HandView : Grid
    {
        #region Fields

        /// <summary>
        /// Shared by every HandView; the action runs pass it to WithFontOptions so that brushes for
        /// the same colour string can be cached rather than built per run.
        /// </summary>
        public static BrushCache PositionsBrushCache = new BrushCache();
        /// <summary>
        /// One brush instance shared by the separator line of every row.
        /// </summary>
        public static Brush SeparatorBrush = "#26ffffff".ToBrush();

        /// <summary>
        /// Resolved once for the whole type. The constructor treats a null provider as "not
        /// marked".
        /// </summary>
        private static readonly IMarkedHandsProvider markedHandsProvider = Workflow.Get<IMarkedHandsProvider>();
        private Hand hand;
        /// <summary>
        /// May be null when props carry no options or config; the Config property then falls back
        /// to ConfigHandView.I.
        /// </summary>
        private readonly ConfigHandView config;
        /// <summary>
        /// Kept after construction because UpdateView reads props.Hand and props.Options, and the
        /// details and replayer actions pass the whole props on to HandPlotService.
        /// </summary>
        private readonly HandViewProps props;
        /// <summary>
        /// Local copy of the marked state. OnIsMarkedChanged compares against it so the label is
        /// not added twice.
        /// </summary>
        private bool isMarked;

        /// <summary>
        /// Horizontal panel made in the constructor that holds the replayer button. UpdateView
        /// later places it in column 0 of mainGrid.
        /// </summary>
        private readonly StackPanel QuickNoteWithPosition;
        /// <summary>
        /// Created lazily and then reused, so the same instance can be added on marking and removed
        /// on unmarking.
        /// </summary>
        public FrameworkElement MarkedHandLabel => _markedHandLabel ?? (_markedHandLabel = new Controls.MarkedHandLabelView());
        /// <summary>
        /// Hidden host placed first in the main panel. ShowQuickNoteMenu fills it and makes it
        /// visible.
        /// </summary>
        private ContentControl QuicNonControll;
        public FrameworkElement _markedHandLabel;
        /// <summary>
        /// Right-hand grid; it stays null until UpdateView has run.
        /// </summary>
        private Grid mainGrid;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the whole row at once: columns, content, context menu, replayer button and quick
        /// notes.
        /// </summary>
        public HandView(HandViewProps props)
        {
            // A null props throws at once, before any field or child is set.
            this.props = props ?? throw new ArgumentNullException(nameof(props));
            hand = props.Hand;
            config = props.Options?.Config;
            // Nickname used throughout to find the hero's cards and to style and size the hero's
            // own actions.
            PlayrInFocus = props.ProvidePlayerInFocus();
            FilterGroupAbbr = props.Group?.Abbreviation;

            // Column 0 is auto-sized, column 1 (star) takes the hand timeline and column 2 (auto)
            // takes mainGrid.
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            QuickNoteWithPosition = new StackPanel { Orientation = Orientation.Horizontal };
            // When no options are given, the replayer button is added by default.
            if (props.Options?.AssignReplayer ?? true)
                AddPlaySwitcher();

            // Read before UpdateView, because UpdateView adds the marked label whenever this flag
            // is already true.
            isMarked = markedHandsProvider?.IsHandMarked(hand) ?? false;

            UpdateView();
            BuildMenu(hand);

            // Quick notes need a player key, and they can only be shown after UpdateView has
            // created QuicNonControll.
            var player = props.ProvidePlayerAliasKey();
            if (player != null)
                ShowQuickNoteMenu(props.NoteGroups, player.Value);
        }

        /// <summary>
        /// Convenience overload that builds props holding only the hand and the focused player's
        /// nickname.
        /// </summary>
        public HandView(Hand hand, string playerInFocus)
            : this(HandViewProps.Create(hand).Player(playerInFocus).Build())
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter only replaces the field; content already built from the old hand stays until
        /// it is rebuilt.
        /// </summary>
        public Hand Hand
        {
            get => hand;
            set => hand = value;
        }

        public string PlayrInFocus { get; set; }

        public string FilterGroupAbbr { get; set; }

        /// <summary>
        /// Every layout, colour and font decision goes through this property, so per-view config
        /// overrides the global ConfigHandView.I.
        /// </summary>
        private ConfigHandView Config => config ?? ConfigHandView.I;

        #endregion

        /// <summary>
        /// Puts the hand into a DragInfo and starts a drag-and-drop. Any failure is logged as a
        /// unique warning rather than rethrown.
        /// </summary>
        private void Grid_OnPreviewDragInitiated(object sender, RoutedEventArgs e)
        {
            try
            {
                var dragInfo = new DragInfo().AddData(Hand);
                DragDrop.DoDragDrop(this, dragInfo, DragDropEffects.All);
                e.Handled = true;
            }
            catch (Exception e2)
            {
                LogSessions.Main.LogExceptionUnique($"in {nameof(HandView)}.OnPreviewDragInitiated", e2, null, Gurock.SmartInspect.Level.Warning);
            }
        }

        /// <summary>
        /// Appends the row's content to the grid; it does not clear earlier children first.
        /// </summary>
        public void UpdateView()
        {
            Background = this.Config.BackgroundColor.ToBrush();

            // Timeline panel in column 1. Children are added left to right: quick-note slot,
            // optional group label, optional blinds, hero cards, preflop actions, then each dealt
            // street.
            var MainPanel = this.AddChild(new StackPanel {Orientation = Orientation.Horizontal}, 1, 0).WithMargin(0, 8, 8, 8);

            QuicNonControll = MainPanel.AddChild(new ContentControl {Visibility = Visibility.Hidden}.WithMargin(4, 0, 0, 0));
            // With the group to the left, CreateGroupTextBlock(true) puts each word of the
            // abbreviation on its own line.
            if (this.Config.IsGroupToTheLeftOfCards && FilterGroupAbbr != null)
            {
                var filterGroupTextBlock =
                    this.CreateGroupTextBlock(true)
                        .WithMargin(4, 0, 0, 0)
                        .AlignLeftCenter();
                MainPanel.Children.Add(filterGroupTextBlock);
            }

            var heroCards = GetHeroCards();

            // When blinds are shown before the cards, the right-hand column shows only the date
            // (see below).
            if (this.Config.ShowBlindsLevelBeforeCards)
                MainPanel.Children.Add(
                    this.CreateBlindsView()
                        .WithMargin(8, 0, 0, 0)
                        .AlignLeftCenter());

            // GetHeroCards returns null when there is no focused player or that player is not in
            // the hand. Then neither cards nor an above/under group label are drawn.
            if (heroCards != null)
            {
                // The cards are drawn alone when there is no group or the group has no above/under
                // placement. Otherwise the group and cards are stacked vertically in the
                // configured order.
                if (FilterGroupAbbr == null || (!this.Config.IsGroupAboveBoardCards && !this.Config.IsGroupUnderBoardCards))
                {
                    MainPanel.Children.Add(
                        this.CreateCardsView(heroCards)
                            .WithMargin(8, 0, 0, 0));
                }
                else if (this.Config.IsGroupAboveBoardCards)
                {
                    var filterGroupTextBlock =
                        this.CreateGroupTextBlock()
                            .AlignLeftCenter();
                    MainPanel.Children.Add(
                        new StackPanel().WithChildren(
                                filterGroupTextBlock,
                                this.CreateCardsView(heroCards)
                                    .WithMargin(0, 8, 0, 0))
                            .WithMargin(8, 0, 0, 0)
                            .AlignLeftCenter()
                    );
                }
                else if (this.Config.IsGroupUnderBoardCards)
                {
                    var filterGroupTextBlock =
                        this.CreateGroupTextBlock().AlignToLeft();
                    MainPanel.Children.Add(
                        new StackPanel().WithChildren(
                                this.CreateCardsView(heroCards)
                                    .AlignToLeft(),
                                filterGroupTextBlock
                                    .WithMargin(0, 8, 0, 0)
                                    .AlignToLeft())
                            .AlignLeftCenter()
                    );
                }
            }

            // If nobody voluntarily put money in preflop, a dimmed note replaces the preflop
            // actions.
            if (props.Hand.SomebodyDidVip)
            {
                CreateActionsOnStreet(Streets.Preflop, MainPanel);
            }
            else
            {
                MainPanel.AddTextBlock("Everyone folded preflop")
                    .WithMargin(16, 0, 0, 0)
                    .AlignLeftCenter()
                    .WithOpacity(0.8)
                    .WithForeground(Config.InfoColor);
            }

            // The checks add up: LastStreet Turn draws the flop and turn, and River draws all
            // three streets.
            if (Hand.LastStreet >= Streets.Flop)
            {
                CreateStreet(Streets.Flop, MainPanel);
            }
            if (Hand.LastStreet >= Streets.Turn)
            {
                CreateStreet(Streets.Turn, MainPanel);
            }
            if (Hand.LastStreet >= Streets.River)
            {
                CreateStreet(Streets.River, MainPanel);
            }

            // Two auto columns: column 0 holds the replayer/quick-note panel and column 1 holds
            // the blinds and date.
            mainGrid = this.AddChild(new Grid().AddColumns(2, GridLength.Auto), 2, 0).WithMargin(2, 0, 8, 0);

            mainGrid.Children.Add(QuickNoteWithPosition.WithMargin(0, 0, 0, 0));

            // The date is shown unconditionally in this branch. In the other branch the blinds sit
            // on top and the date appears only when DisplayDatePlayed is set.
            if (this.Config.ShowBlindsLevelBeforeCards)
            {
                mainGrid.AddChild(CreateDateTextBlock().AlignRightCenter(), 1, 0);
            }
            else
            {
                mainGrid.AddChild(
                     new StackPanel().AlignRightCenter()
                         .WithChildren(
                             this.CreateBlindsView().AlignLeftTop(),
                             (props.Options.DisplayDatePlayed) ? this.CreateDateTextBlock().AlignLeftBottom() : null
                         ), 1, 0
                );
            }

            // Restores the label for a hand that was already marked when the view was built.
            if (isMarked) AddIsMarkedLabel();
        }

        /// <summary>
        /// Adds one board street: cards, pot size and that street's actions, in the configured pot
        /// placement.
        /// </summary>
        public void CreateStreet(Streets street, StackPanel rootPanel)
        {
            // Run-it-twice hands skip the streets between the run-out point and the river. For
            // example, with RunItTwiceStreet = Flop, the flop is drawn, the turn returns here, and
            // the river shows both run-outs through CreateCardsView.
            if (Hand.ContainsRunItTwice && Hand.RunItTwiceBoard.RunItTwiceStreet < street && street != Streets.River)
                return;

            // Three layouts: pot above the cards, pot below them, or pot text placed to the right
            // of the cards.
            if (this.Config.IsPotAboveBoardCards)
            {
                rootPanel.Children.Add(new StackPanel().WithChildren(
                    this.CreatePotTextBlock(street).AlignToCenter(),
                    this.CreateCardsView(Hand, street).WithMargin(15, 0, 0, 0).AlignLeftCenter()));
            }
            else if (this.Config.IsPotUnderBoardCards)
            {
                var panel = new StackPanel().WithChildren(this.CreateCardsView(Hand, street), this.CreatePotTextBlock(street).AlignToCenter()).WithMargin(15, 0, 0, 0).AlignLeftCenter();
                rootPanel.Children.Add(panel);
            }
            else
            {
                rootPanel.Children.Add(this.CreateCardsView(Hand, street).WithMargin(15, 0, 0, 0).AlignLeftCenter());

                rootPanel.Children.Add(this.CreatePotTextBlock(street).WithMargin(4, 0, 0, 0).AlignLeftCenter());
            }
            // Actions come after the board and pot in every layout.
            CreateActionsOnStreet(street, rootPanel);
        }
        /// <summary>
        /// Returns the focused player's hole cards, or null when no player is focused or found.
        /// </summary>
        public List<Card> GetHeroCards()
        {
            if (PlayrInFocus != null)
            {
                var heroPlayer = Hand.FindPlayer(PlayrInFocus);
                if (heroPlayer != null)
                {
                    return heroPlayer.ListCards;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds one action label: the short type abbreviation, optionally followed by the amount,
        /// with the player's nickname as tooltip. The hero's actions get their own font size, are
        /// underlined, and are bold only if IsHerosActionBold is set.
        /// </summary>
        public TextBlock CreateActionTextBlock(ActionInHand action, bool showEffStacksize)
        {
            var textBlock = new TextBlock
            {
                ToolTip = action.Nickname
            };

            // The amount is left out when ToNotShowAmount is set or the effective amount is zero
            // or less. So a check shows only its abbreviation.
            textBlock.Inlines.Add(
                new Run
                {
                    Text = $"{action.Type.ToShortAbr()}{(!this.Config.ToNotShowAmount && action.AmountEff > 0 ? GetActionAmount(action).ToString(CultureInfo.InvariantCulture) : null)}"
                }.WithFontOptions(
                    new FontOptions
                    {
                        FontSize = action.Nickname == this.PlayrInFocus
                            ? this.Config.HerosActionFontSize
                            : this.Config.ActionFontSize,
                        Foreground = GetActionForeground(action),
                        IsBold = this.Config.IsHerosActionBold && action.Nickname == this.PlayrInFocus,
                        IsUnderlined = action.Nickname == this.PlayrInFocus
                    }, PositionsBrushCache));

            // The effective stack is added as a second run in parentheses, centred on the
            // baseline. It is formatted with InstalledUICulture, while the amount uses
            // InvariantCulture, so the decimal separators may differ.
            if (showEffStacksize)
            {
                var actionText = new Run
                {
                    Text = $"({this.GetEffStacksize(action).ToString(CultureInfo.InstalledUICulture)})",
                    BaselineAlignment = BaselineAlignment.Center
                };

                textBlock.Inlines.Add(actionText.WithFontOptions(new FontOptions
                {
                    FontSize = this.Config.StacksizeFontSize,
                    Foreground = this.Config.PotColor,
                }));
            }

            return textBlock;
        }

        /// <summary>
        /// Keeps the label in step with the marked state. A repeated call with the same value does
        /// nothing, so the shared label element is never added to mainGrid twice.
        /// </summary>
        public void OnIsMarkedChanged(bool isMarked)
        {
            if (isMarked == this.isMarked)
                return;

            this.isMarked = isMarked;
            if (isMarked)
            {
                AddIsMarkedLabel();
                return;
            }

            // Unmarking only removes the label if it was ever created.
            if (this._markedHandLabel != null) mainGrid.Children.Remove(this._markedHandLabel);
        }

        /// <summary>
        /// Needs mainGrid, so it is valid only after UpdateView has run.
        /// </summary>
        private void AddIsMarkedLabel()
        {
            mainGrid.AddChild(MarkedHandLabel.AlignRightTop(), 0, 0, 2, 2);
        }

        /// <summary>
        /// Amounts below 5 keep two decimals and larger ones are rounded to whole numbers, in big
        /// blinds or chips depending on AmountInBB. For example, 2.456 becomes 2.46 and 17.6
        /// becomes 18. Math.Round defaults to banker's rounding, so 12.5 becomes 12.
        /// </summary>
        public double GetActionAmount(ActionInHand action)
        {
            if (this.Config.AmountInBB)
            {
                if (action.AmountEffInBB < 5)
                    return Math.Round(action.AmountEffInBB, 2);
                return Math.Round(action.AmountEffInBB);
            }

            if (action.AmountEff < 5)
                return Math.Round(action.AmountEff, 2);
            return Math.Round(action.AmountEff);
        }
        /// <summary>
        /// Uses the same threshold of 5 as GetActionAmount, through the Rounded extension: two
        /// decimals below 5, whole numbers above.
        /// </summary>
        public double GetEffStacksize(ActionInHand action)
        {
            if (this.Config.AmountInBB == false)
            {
                if (action.EffStacksize < 5) // Round to 2 for microstakes
                    return action.EffStacksize.Rounded(2);
                return action.EffStacksize.Rounded(0);
            }

            if (action.EffStacksizeInBB < 5) // Round to 2 for microstakes
                return action.EffStacksizeInBB.Rounded(2);
            return action.EffStacksizeInBB.Rounded(0);
        }

        /// <summary>
        /// The colour follows the acting player's table position, looked up by nickname in the
        /// hand.
        /// </summary>
        public string GetActionForeground(ActionInHand action)
        {
            return this.Config.GetActionForeground(this.Hand.FindPlayer(action.Nickname).Position);
        }

        /// <summary>
        /// After the run-it-twice street, the river shows both run-outs as two stacked rows of
        /// cards. Any earlier later street gets an empty element. CardLeftMargin is reused as the
        /// vertical gap between the two rows.
        /// </summary>
        public FrameworkElement CreateCardsView(Hand hand, Streets street)
        {
            if (hand.ContainsRunItTwice && street > hand.RunItTwiceBoard.RunItTwiceStreet)
            {
                if (street == Streets.River)
                {
                    return new StackPanel().WithChildren(CreateCardsView(hand.RunItTwiceBoard.RunnedCards1.GetCards()).WithMargin(6, 0, 0, this.Config.CardLeftMargin), CreateCardsView(hand.RunItTwiceBoard.RunnedCards2.GetCards()).WithMargin(6, this.Config.CardLeftMargin, 0, 0));
                }
                else
                {
                    return new FrameworkElement();
                }
            }

            return CreateCardsView(hand.GetCardsOnStreet(street));
        }

        /// <summary>
        /// One CardView per card in a horizontal row, each with a left margin of CardLeftMargin.
        /// </summary>
        public FrameworkElement CreateCardsView(List<Card> cards)
        {
            return new StackPanel
            {
                Orientation = Orientation.Horizontal
            }.WithChildren(
                cards.Select(card =>
                        new CardView(card).WithMargin(this.Config.CardLeftMargin, 0, 0, 0))
                    .ToArray()
            );
        }

        /// <summary>
        /// Shows the pot at the start of the street, rounded to a whole number. For example,
        /// InitialPotInBB 7.6 becomes "8", or "(8)" when IsPotInScopes is set. A pot close to zero
        /// leaves the text empty.
        /// </summary>
        public TextBlock CreatePotTextBlock(Streets street)
        {
            var pot = this.Config.AmountInBB 
                ? Math.Round(this.Hand.GetStreetData(street).InitialPotInBB) 
                : Math.Round(this.Hand.GetStreetData(street).InitialPot);
            return new TextBlock
            {
                Text = pot.IsAlmostZero() 
                    ? null 
                    : this.Config.IsPotInScopes 
                        ? "(" + pot + ")" 
                        : pot.ToString(CultureInfo.InvariantCulture)
            }.WithFontOptions(new FontOptions
            {
                FontSize = this.Config.PotFontSize,
                Foreground = this.Config.PotColor
            });
        }
        /// <summary>
        /// Needs a non-null FilterGroupAbbr; the callers in UpdateView only reach this when it is
        /// set. Wrapping splits on spaces and joins the words with newlines, so "3B IP" becomes two
        /// lines.
        /// </summary>
        public TextBlock CreateGroupTextBlock(bool isWrapping = false)
        {
            return new TextBlock
            {
                Text = isWrapping 
                    ? this.FilterGroupAbbr.Split(' ').AggregateToStr("\n") 
                    : this.FilterGroupAbbr,
                TextWrapping = isWrapping 
                    ? TextWrapping.Wrap 
                    : TextWrapping.NoWrap,
            }.WithFontOptions(new FontOptions
            {
                FontSize = this.Config.GroupFontSize,
                Foreground = this.Config.GroupColor
            });
        }

        /// <summary>
        /// Adds the street's actions to parentPanel and also returns the panel it created. The
        /// big-blind post is dropped from preflop, since the blinds are already shown.
        /// </summary>
        public FrameworkElement CreateActionsOnStreet(Streets street, StackPanel parentPanel)
        {
            var streetData = this.Hand.GetStreetData(street);
            var actionsOnStreet = street == Streets.Preflop 
                ? streetData.Actions.Where(x => x.Type != ActionTypes.BigBlind).ToList()
                : streetData.Actions;

            // Reset on each call, so the effective stack appears at most once per street: on the
            // hero's first action there, because the ShowEffStacksize helper returns true for any
            // input.
            var isEffStacksizePassed = false;

            // All actions go in a single horizontal row: the first is indented 15 and the rest are
            // spaced 4.
            if (this.Config.IsAllActionInOneRow)
            {
                var allActionsPanel = new StackPanel
                {
                    Orientation = Orientation.Horizontal
                }.AlignLeftCenter();
                parentPanel.Children.Add(allActionsPanel);

                for (var i = 0; i < actionsOnStreet.Count; i++)
                {
                    var action = actionsOnStreet[i];
                    var showEffStacksize = this.Config.ShowEffStacksize && action.Nickname == this.PlayrInFocus && !isEffStacksizePassed && this.ShowEffStacksize(action, i, actionsOnStreet, street);
                    isEffStacksizePassed |= showEffStacksize;

                    allActionsPanel.Children.Add(this.CreateActionTextBlock(action, showEffStacksize)
                        .WithMargin(i == 0 ? 15 : 4, 0, 0, 0));
                }

                return allActionsPanel;
            }

            // ReSharper disable once InvertIf
            if (this.Config.IsEveryActionInOneRow)
            {
                var panel = new StackPanel().AlignLeftCenter().WithMargin(15, 0, 0, 0);
                parentPanel.Children.Add(panel);

                for (var i = 0; i < actionsOnStreet.Count; i++)
                {
                    var action = actionsOnStreet[i];
                    var showEffStacksize = this.Config.ShowEffStacksize && action.Nickname == this.PlayrInFocus && !isEffStacksizePassed && this.ShowEffStacksize(action, i, actionsOnStreet, street);
                    isEffStacksizePassed |= showEffStacksize;
                    panel.Children.Add(this.CreateActionTextBlock(action, showEffStacksize));
                }

                return panel;
            }

            // Default layout: a new row starts whenever a player acts a second time, so each row
            // is one round of the betting. For example, A raise, B call, C raise, A call gives the
            // rows "A B C" and "A".
            var actionedNicknames = new List<string>();
            var mainPanel = new StackPanel().AlignLeftCenter().WithMargin(15, 0, 0, 0);
            parentPanel.Children.Add(mainPanel);
            var separatorPanel = new StackPanel {Orientation = Orientation.Horizontal};
            mainPanel.Children.Add(separatorPanel);
            for (var i = 0; i < actionsOnStreet.Count; i++)
            {
                var action = actionsOnStreet[i];

                // A repeated nickname closes the current row and starts a new one, and the list of
                // names restarts from that action.
                if (actionedNicknames.Contains(action.Nickname))
                {
                    actionedNicknames.Clear();
                    separatorPanel = new StackPanel {Orientation = Orientation.Horizontal};
                    mainPanel.Children.Add(separatorPanel);
                }

                actionedNicknames.Add(action.Nickname);

                var showEffStacksize = this.Config.ShowEffStacksize && action.Nickname == this.PlayrInFocus && !isEffStacksizePassed && this.ShowEffStacksize(actionsOnStreet[i], i, actionsOnStreet, street);
                isEffStacksizePassed |= showEffStacksize;
                // The first label in each row has no left margin; later labels are spaced 4.
                separatorPanel.Children.Add(this.CreateActionTextBlock(action, showEffStacksize)
                    .WithMargin(separatorPanel.Children.Count == 0 ? 0 : 4, 0, 0, 0)
                    .AlignLeftCenter());
            }

            return mainPanel;
        }
        /// <summary>
        /// Text comes from the hand's DatePlayed through GetDaysString, in the info font and
        /// colour.
        /// </summary>
        public TextBlock CreateDateTextBlock()
        {
            return new TextBlock
            {
                Text = this.Hand.DatePlayed.GetDaysString()
            }.WithFontOptions(new FontOptions
            {
                FontSize = this.Config.InfoFontSize,
                Foreground = this.Config.InfoColor
            });
        }

        /// <summary>
        /// Builds the stakes label. Tournaments show the big blind amount, and cash games show a
        /// game-type prefix plus the stakes. Either may be followed by the ante when ShowAnte is
        /// set.
        /// </summary>
        public FrameworkElement CreateBlindsView()
        {
            string text = null;
            if (this.Hand.IsTourney)
            {
                // A big blind of 1 or less is printed as is. Larger ones are cast to int, which
                // drops any fraction, before formatting.
                text = !(Hand.BBAmount > 1) ? Hand.BBAmount.ToString(CultureInfo.InvariantCulture) : BigNumberHelper.GetFormatted((int)Hand.BBAmount);
                if (this.Config.ShowAnte && this.Hand.Ante > 0)
                {
                    text += " " + (Hand.Ante < 10 ? Math.Round(Hand.Ante, 2) : Math.Round(Hand.Ante));
                }
            }
            else
            {
                // Limit is checked first, and an Omaha hand that is not limit always shows "omaha
                // PL" whatever IsPotLimit says.
                text = this.Hand.IsLimit
                    ? "lim"
                    : this.Hand.IsOmaha
                        ? "omaha PL"
                        : this.Hand.IsPotLimit
                            ? "pl"
                            : "nl";
                // Limit games show the big blind and double it, as whole numbers when the big
                // blind is whole (within 1e-06) and otherwise rounded to two decimals. Other games
                // show the big blind times 100, truncated to int: 0.25 gives 25. " S" is added for
                // a straddle.
                text += this.Hand.IsLimit
                    ? Hand.BBAmount.IsAlmostEqual(Hand.BBAmount.Rounded(0), 1e-06)
                        ? $"{BigNumberHelper.GetFormatted((int)Hand.BBAmount)}/{BigNumberHelper.GetFormatted((int)Hand.BBAmount * 2)}"
                        : $"{Hand.BBAmount.Rounded(2)}/{Hand.BBAmount.Rounded(2) * 2}"
                    : BigNumberHelper.GetFormatted((int)(Hand.BBAmount * 100)) + (Hand.HasStraddle ? " S" : null);
                if (this.Hand.IsCap)
                {
                    text += "C";
                }
                if (this.Config.ShowAnte && this.Hand.Ante > 0)
                {
                    // Antes below 10 keep two decimals; larger ones are rounded to whole numbers.
                    text += " " + (Hand.Ante < 10 ? Math.Round(Hand.Ante, 2) : Math.Round(Hand.Ante));
                }
            }

            return new TextBlock
            {
                Text = text,
                TextWrapping = TextWrapping.Wrap
            }.WithFontOptions(new FontOptions
            {
                FontSize = this.Config.InfoFontSize,
                Foreground = this.Config.InfoColor
            });
        }

        /// <summary>
        /// Adds a 1-pixel line in the shared SeparatorBrush, aligned to the top of the row.
        /// </summary>
        public void ShowSeparator()
        {
            this.AddChild(new Separator
            {
                Background = SeparatorBrush,
                VerticalAlignment = VerticalAlignment.Top,
                Height = 1
            }, 0, 0, 0, 20, 20);
        }

        /// <summary>
        /// Does nothing for null or empty note groups. Otherwise it puts a QuickNoteMenu headed "N"
        /// into the hidden slot and shows it. FindResource throws if the style resource is missing.
        /// </summary>
        public void ShowQuickNoteMenu(IEnumerable<NoteGroup> noteGroups, PlayerAliasKey player)
        {
            if (noteGroups == null || !noteGroups.Any()) return;

            var quickNoteMenu = new QuickNoteMenu(noteGroups, player, Hand)
            {
                RootHeader = new TextBlock
                {
                    FontSize = 12,
                    Foreground = Brushes.White,
                    Text = "N"
                },
                Style =(Style)Application.Current.FindResource("QuickNoteMenuStyle") 
            }.AlignToCenter();

            this.QuicNonControll.Content = quickNoteMenu;
            this.QuicNonControll.Visibility = Visibility.Visible;
        }

        public void OpenHandPlot()
        {
        }

        /// <summary>
        /// The menu items are added in this order: mark, unmark, details, view history, copy
        /// history. Each command closes over the hand passed in, not the Hand property.
        /// </summary>
        private void BuildMenu(ParseAndProcess.Hand hand) 
        {
            ContextMenu = new ContextMenu();

            // Opens the hand history viewer and then copies the same text to the clipboard. Errors
            // from either step are logged as warnings instead of being rethrown.
            var viewHandHistory = new MenuItem
            {
                Header = Properties.Poker.HandHistory,
                Command = new RelayCommand(() =>
                {
                    if (hand.HH == null)
                        return;
                    try
                    {
                        Workflow.GetOrThrow<IShowHandHistoryService>().ShowHandHistory(hand.HHString, false);
                        ClipboardHelper.Copy(hand.HHString);
                    }
                    catch (Exception e2)
                    {
                        LogSessions.Main.LogExceptionUnique("in BuildMenu.CopyHh", e2, null, Gurock.SmartInspect.Level.Warning);
                    }
                })
            };

            var copyHH = new MenuItem
            {
                Header = Properties.Poker.CopyHandHistory,
                Command = new RelayCommand(
                    () =>
                    {
                        if (hand.HH == null)
                            return;

                        ClipboardHelper.Copy(hand.HHString);
                    })
            };

            // The CanExecute predicates of mark and unmark are complementary, so only one of the
            // two is enabled for a given hand. Both commands also call OnIsMarkedChanged to update
            // the label.
            var markHand = new MenuItem
            {
                Header = Properties.MainWindow.MarkHand,
                Command = new RelayCommand(() =>
                {
                    markedHandsProvider.Mark(hand);
                    OnIsMarkedChanged(true);
                }, () => !markedHandsProvider.IsHandMarked(hand))
            };

            CollapseOnDisabled.SetEnable(markHand, true);

            var unmarkHand = new MenuItem
            {
                Header = Properties.MainWindow.UnmarkHand,
                Command = new RelayCommand(() =>
                {
                    markedHandsProvider.Unmark(hand);
                    OnIsMarkedChanged(false);
                }, () => markedHandsProvider.IsHandMarked(hand))
            };

            CollapseOnDisabled.SetEnable(unmarkHand, true);

            // Opens the same hand plot as the replayer button, using the full props.
            var detailsMenuItem = new MenuItem
            {
                Header = Properties.Common.HandDetails,
                Command = new RelayCommand(() => HandPlotService.OpenFromHandViewProps(props))
            };

            ContextMenu.Items.Add(markHand);
            ContextMenu.Items.Add(unmarkHand);
            ContextMenu.Items.Add(detailsMenuItem);
            ContextMenu.Items.Add(viewHandHistory);
            ContextMenu.Items.Add(copyHH);
        }

        /// <summary>
        /// Returns true for any input, so the remaining conditions at each call site decide on
        /// their own.
        /// </summary>
        private bool ShowEffStacksize(ActionInHand action, int actionIndex, List<ActionInHand> actionsOnStreet, Streets street)
        {
            return true;
        }

        /// <summary>
        /// Builds a 16x16 rectangle filled with a colour and masked by the icon image, rotated 180
        /// degrees about its centre (8,8). It is added to QuickNoteWithPosition, which UpdateView
        /// later places in mainGrid.
        /// </summary>
        private void AddPlaySwitcher()
        {
            var replayer = new ImageIcon
            {
                Style = (Style) Application.Current?.FindResource("BorderedTransparentButton"),
                Padding = new Thickness(4),
                Content = new Rectangle
                {
                    Width = 16,
                    Height = 16,
                    Fill = "#80FFFFFF".ToBrush(),
                    OpacityMask = new ImageBrush
                    {
                        ImageSource =
                            new BitmapImage(new Uri(
                                "pack://application:,,,/ZenreVex;component/Resources/Icons/AltaNor/HandView/handPlot.png"))
                    },
                    RenderTransform = new RotateTransform(180, 8, 8)
                }
            }.AlignToCenter().WithMargin(6, 0, 17, 0);
            replayer.Click += OpenReplayer;
            
            QuickNoteWithPosition.Children.Add(replayer);
        }

        /// <summary>
        /// Does the same as the context menu's details item.
        /// </summary>
        private void OpenReplayer(object sender, RoutedEventArgs e)
        {
            HandPlotService.OpenFromHandViewProps(props);
        }
    }
}
