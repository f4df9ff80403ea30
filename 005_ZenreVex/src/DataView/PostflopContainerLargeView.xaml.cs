/*
 * Builds a two-row panel. The top row is a fixed-width dark bar whose wrapped text gives, for each
 * filter group with hits, its share of all hands as a rounded percent and a count. The second row,
 * added only when hands are given, is a height-restricted hand list. Before that list is built,
 * each hand gets the focused player provider, note groups and filter id passed in wherever it has
 * none of its own.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Common;
using Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class PostflopDiagramLargeView : Grid
    {
        private static FontOptions _fontOptions;

        static PostflopDiagramLargeView()
        {
            // These style values are shared by every instance and set once, before the first
            // instance is made.
            _fontOptions = new FontOptions
            {
                Foreground = "White",
                FontSize = 12
            };
            _diagramParentColor = BrushCache.Default.GetBrush("#262626");
            _diagramParentWidth = 300;
            _diagramParentMinHeight = 15;
        }

        private static Brush _diagramParentColor;

        private static double _diagramParentWidth;
        private static double _diagramParentMinHeight;

        /// <summary>
        /// The share of each filter group of the hands as a bar above the list of the hands.
        /// </summary>
        public PostflopDiagramLargeView(PostflopDiagramDataProxy data, IFocusedPlayerProvider focusedPlayerProvider,
            List<NoteGroup> noteGroups, StatisticsViewContext context, int filterId, IEnumerable<HandViewProps> hands)
        {
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var groups = new TextBlock { TextWrapping = TextWrapping.Wrap }.WithFontOptions(_fontOptions);
            // Groups without hits are left out of the bar entirely.
            foreach (var cell in data.ListCellDataProxies.Where(x => x.HitedHandsCount > 0))
            {
                // A zero total gives 0 instead of a division by zero. Math.Round rounds halves to
                // even: 7 of 20 hands gives 35, while 1 of 40 gives 2.5 and shows 2.
                var percent = data.TotalHands == 0 ? 0 : System.Math.Round(cell.HitedHandsCount * 100.0 / data.TotalHands);
                // A group without a FilterGroup still shows its percent and count, with an empty
                // abbreviation.
                groups.Inlines.Add(new Run($"{cell.FilterGroup?.Abbreviation} {percent}% ({cell.HitedHandsCount})   "));
            }

            var diagramParent = new Border
            {
                Background = _diagramParentColor,
                Width = _diagramParentWidth,
                MinHeight = _diagramParentMinHeight,
                Child = groups
            };
            this.AddChild(diagramParent, 0, 0);

            var handsList = (hands ?? Enumerable.Empty<HandViewProps>()).ToList();
            foreach (var hand in handsList)
            {
                if (hand.Context.IFocusedPlayerProvider == null)
                    hand.Context.IFocusedPlayerProvider = focusedPlayerProvider;
                if (hand.NoteGroups == null)
                    hand.NoteGroups = noteGroups;
                // A FilterId of 0 counts as unset and is replaced; any other value is kept.
                if (hand.Context.FilterId == 0)
                    hand.Context.FilterId = filterId;
            }

            // With no hands, or a null sequence, only the bar row has content.
            if (handsList.Count > 0)
                this.AddChild(HandListView.Create(handsList).RestrictHeight(), 0, 1).WithMargin(0, 8, 0, 0);
        }
    }
}
