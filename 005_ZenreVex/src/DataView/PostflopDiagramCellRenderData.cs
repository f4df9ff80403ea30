using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One bar of a postflop diagram: a filter group with the share of the hands that hit it.
    /// Sizes and the start point are fractions of the diagram. Horizontal diagrams put the bars
    /// side by side, as wide as their share of the hands (or all equal); vertical diagrams give
    /// every bar the same width and make it as high as its share compared with the highest one.
    /// </summary>
    public class PostflopDiagramCellRenderData
    {
        private static readonly string[] StrongColors = { "#31c95a", "#2f9e4e", "#4fc3f7", "#1e88e5", "#ffb300" };
        private static readonly string[] WeakColors = { "#9e9e9e", "#757575", "#616161", "#bdbdbd", "#8d6e63" };

        public FilterGroup FilterGroup;
        public int FilterGroupId;
        public int HandsCount;
        public int Percents;

        public bool IsVertical;
        public bool ShowHandsCount;
        public bool ShowPercents;
        public double HandsCountFontSize;
        public string HandsCountForeground;
        public string Background;

        public double RelativeWidth;
        public double RelativeHeight;
        public double RelativeStartPointX;

        public PostflopDiagramCellRenderData(PostflopDiagramCellContent dataProvider, PostflopDiagramCellDataProxy item,
            PostflopDiagramDataProxy data, List<PostflopDiagramCellRenderData> previousCells)
        {
            var personal = dataProvider.IsOptionsPersonal();
            var config = ConfigPostflopDiagram.I;

            FilterGroup = item.FilterGroup;
            FilterGroupId = item.FilterGroup?.Id ?? 0;
            HandsCount = item.HitedHandsCount;
            Percents = data.TotalHands == 0 ? 0 : (int)Math.Round(HandsCount * 100.0 / data.TotalHands);

            IsVertical = personal ? dataProvider.IsVertical : config.IsVertical;
            ShowHandsCount = personal ? dataProvider.ShowHandsCount : config.ShowHandsCount;
            ShowPercents = personal ? dataProvider.ShowPercents : config.ShowPercents;
            var equalSizes = personal ? dataProvider.IndicatorsHasEqualSizes : config.IndicatorsHasEqualSizes;
            HandsCountFontSize = config.HandsCountFontSize > 0 ? config.HandsCountFontSize : 10;
            HandsCountForeground = "Black";

            var palette = FilterGroup != null && FilterGroup.IsWeak ? WeakColors : StrongColors;
            Background = palette[previousCells.Count % palette.Length];

            var hitCells = data.ListCellDataProxies.Where(x => x.HitedHandsCount > 0).ToList();
            var cellsCount = Math.Max(1, hitCells.Count);
            var hitHands = Math.Max(1, hitCells.Sum(x => x.HitedHandsCount));
            var maxHands = Math.Max(1, hitCells.Count == 0 ? HandsCount : hitCells.Max(x => x.HitedHandsCount));

            if (IsVertical)
            {
                RelativeWidth = 1.0 / cellsCount;
                RelativeHeight = HandsCount / (double)maxHands;
                RelativeStartPointX = previousCells.Count * RelativeWidth;
            }
            else
            {
                RelativeWidth = equalSizes ? 1.0 / cellsCount : HandsCount / (double)hitHands;
                RelativeHeight = 1;
                RelativeStartPointX = previousCells.Sum(x => x.RelativeWidth);
            }
        }
    }
}
