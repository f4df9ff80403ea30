/*
 * Builds a WPF grid showing one poker hand: a header, one row per street, an optional run-it-twice
 * row, a showdown section and a row of buttons, with the expanded layout adding the full hand
 * history text. The constructor calls Redraw, which picks the layout from options.IsExpandedView
 * after clearing all children, rows and columns. Each section appends a row and is placed at
 * RowDefinitions.Count - 1, so sections must be added in display order. Child views receive this
 * instance, which implements IHandPlotViewStateObserver, and OnPlayerHighlighted stores the
 * nickname in the shared options and rebuilds everything. Static font presets and the card-strip
 * helpers are shared by all instances.
 */
#region

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

#endregion

namespace ZenreVex.DataView
{
    public partial class HandPlotView : Grid, IHandPlotViewStateObserver
    {
        /// <summary>
        /// Font presets shared by every instance; they are set in the static constructor, and
        /// because they are public and not readonly, reassigning one affects views built
        /// afterwards.
        /// </summary>
        public static FontOptions TextFont;
        public static FontOptions SecondaryTextFont;
        public static FontOptions CaptionFont;
        public static FontOptions HighlightedTextFont;
        public static FontOptions HighlitedNicknameFont;
        public static FontOptions WonTextFont;
        public static FontOptions LostTextFont;
        public static FontOptions TitleFont;
        public static FontOptions ButtonsFont;

        static HandPlotView()
        {
            TextFont = new FontOptions("white", 16);
            SecondaryTextFont = new FontOptions("#50FFFFFF", 16);
            CaptionFont = new FontOptions("#656565", 14);
            HighlightedTextFont = new FontOptions("#31c95a", 16);
            // Same green as HighlightedTextFont, with an underline drawn 3 units below the text at
            // 30% opacity.
            HighlitedNicknameFont = new FontOptions("#31c95a", 16)
                {IsUnderlined = true, UnderlineOffset = 3, UnderlineOpacity = 0.3};
            ButtonsFont = new FontOptions("#80FFFFFF", 14);
            WonTextFont = new FontOptions("#31c95a", 14);
            LostTextFont = new FontOptions("#ff1616", 14);
            TitleFont = new FontOptions("white", 18){IsBold = true};
        }

        private readonly HandPlotInfo handPlotInfo;
        private readonly HandPlotOptions options;
        private HandPlotHeaderView Header;
        /// <summary>
        /// Redraw chooses the layout from options.IsExpandedView, not from this field, which is
        /// only copied at construction.
        /// </summary>
        public bool IsExpandedView;

        public HandPlotView(HandPlotInfo handPlotInfo, HandPlotOptions options)
        {
            this.handPlotInfo = handPlotInfo;
            this.options = options;
            IsExpandedView = options.IsExpandedView;
            Redraw();
        }

        /// <summary>
        /// The collapsed sections followed by the whole hand history text.
        /// </summary>
        public void PopuplateExpandedView()
        {
            // The collapsed layout is built first, so the history text lands in a new row below
            // the buttons row.
            PopuplateCollapsedView();

            // When there is no history text, the expanded view looks the same as the collapsed
            // one.
            if (string.IsNullOrEmpty(handPlotInfo.HandHistory))
                return;

            this.AddRowAutoHeight();
            var handHistory = new TextBlock
            {
                Text = handPlotInfo.HandHistory,
                TextWrapping = TextWrapping.Wrap
            }.WithFontOptions(SecondaryTextFont).WithMargin(20, 0, 20, 20);
            // The first argument is the column and the second the row, so this fills column 0 of
            // the row just added.
            this.AddChild(handHistory, 0, RowDefinitions.Count - 1);
        }

        private void Redraw()
        {
            // The populate methods only append rows, so without this clearing a rebuild would
            // stack a second layout below the old one.
            Children.Clear();
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            switch (options.IsExpandedView)
            {
                case false:
                    PopuplateCollapsedView();
                    break;
                case true:
                    PopuplateExpandedView();
                    break;
            }
        }

        public void PopuplateCollapsedView()
        {
            // The header takes row 0 and later sections append rows after these three, so with two
            // streets the streets go in rows 3 and 4.
            this.AddRowsAutoHeight(3);
            Header = new HandPlotHeaderView(handPlotInfo, options, this);
            this.AddChild(Header, 0, 0).WithMargin(20, 20, 20, 20);
            Header.Populate();

            foreach (var streetInfo in handPlotInfo.StreetInfos)
            {
                this.AddRowAutoHeight();
                var view = new HandPlotStreetView(streetInfo, options, handPlotInfo, this);
                this.AddChild(view, 0, RowDefinitions.Count - 1);
                view.Populate();
            }

            // This view gets only RunItTwiceInfo, not the whole hand.
            if (handPlotInfo.IsRunItTwice)
            {
                this.AddRowAutoHeight();
                var hand2 = new HandPlotRunItTwiceView(handPlotInfo.RunItTwiceInfo);
                this.AddChild(hand2, 0, RowDefinitions.Count - 1);
                hand2.Populate();
            }

            // The view is created before its row exists, but AddRowAutoHeight runs before
            // AddChild, so Count - 1 still points at the new row.
            var showdownView = new HandPlotShowdownView(handPlotInfo, this.options, this).WithMargin(20, 20, 20, 20);
            this.AddRowAutoHeight();
            this.AddChild(showdownView, 0, RowDefinitions.Count - 1);
            showdownView.Populate();

            this.AddRowAutoHeight();
            var buttonsGrid = new Grid().WithMargin(20, 0, 20, 20);
            this.AddChild(buttonsGrid, 0, RowDefinitions.Count - 1);
            // Link and copy buttons take their natural width; the text button sits in the star
            // column and fills the rest. The 8-unit left margins space them.
            buttonsGrid.AddColumn(GridUnitType.Auto);
            buttonsGrid.AddColumn(GridUnitType.Auto);
            buttonsGrid.AddColumn(GridUnitType.Star);
            var linkButton = new HandPlotLinkButton(handPlotInfo);
            buttonsGrid.AddChild(linkButton, 0, 0);
            var copyButton = new HandPlotCopyButton(handPlotInfo).WithMargin(8, 0, 0, 0);
            buttonsGrid.AddChild(copyButton, 1, 0);
            var textButton = new HandPlotTextButton(handPlotInfo).WithMargin(8, 0, 0, 0);
            buttonsGrid.AddChild(textButton, 2, 0);
        }

        /// <summary>
        /// This rebuilds without changing options.IsExpandedView, so a later Redraw, such as after
        /// a highlight, goes back to the layout the options ask for.
        /// </summary>
        public void SwitchToCollapsedView()
        {
            this.Children.Clear();
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            PopuplateCollapsedView();
        }

        public void SwitchToExpandedView()
        {
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            this.Children.Clear();
            PopuplateExpandedView();
        }

        public static FrameworkElement CreateCardsView(string cards)
        {
            // The string is parsed by GetCards and passed to the list overload.
            return HandPlotView.CreateCardsView(cards.GetCards());
        }

        public static FrameworkElement CreateCardsView(List<Card> cards)
        {
            // Each card is 22 wide, and every card but the first gets a 5-unit left gap. For an
            // empty list the lambda never runs, so First() is not called and the panel is empty.
            var stackPanel = new StackPanel
                {Orientation = Orientation.Horizontal}.WithChildren(cards.Select(x =>
                    new CardView(x) {CardWidth = 22}.WithMargin(cards.First() == x ? 0 : 5, 0, 0, 0)).ToArray());
            return stackPanel;
        }

        public void OnPlayerHighlighted(string nickname)
        {
            // HandPlotOptions is a reference type, so this changes the object supplied at
            // construction, and anything else holding it sees the new nickname.
            options.HighlightedPlayer = nickname;
            // The whole tree is rebuilt so that every child is created again from the updated
            // options.
            Redraw();
        }
    }
}
