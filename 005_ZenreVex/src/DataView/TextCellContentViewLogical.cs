/*
 * Turns a model text cell into a text block whose color can follow a statistic. The constructor
 * copies text, font and alignment from the cell and applies the color ranges when the cell has
 * any. GetRootView builds the TextBlock and registers this object as its logical view.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class TextCellContentViewLogical : TextBlockLogical
    {
        private readonly Model.TextCellContent _textCellContent;
        protected readonly StatisticsViewData Data;
        protected readonly StatisticsViewContext Context;
        protected double Opacity = 1;

        public TextCellContentViewLogical(Model.TextCellContent textCellContent, StatisticsViewData data, StatisticsViewContext context)
        {
            _textCellContent = textCellContent;
            Data = data;
            Context = context;
            Text = textCellContent.Text;
            // The font options are cloned so that a color change is written to this instance's
            // copy rather than to the cell or the default.
            FontOptions = (textCellContent.FontOptions ?? ZenreVex.Common.FontOptions.Default).Clone();
            VerticalAlignment = textCellContent.VerticalAlignment;
            HorizontalAlignment = textCellContent.HorizontalAlignment;

            if (textCellContent.ColorRanges != null && textCellContent.ColorRanges.Count > 0)
                OnColorDependancyFilterDataChanged();
        }


        public void OnColorDependancyFilterDataChanged()
        {
            // Data.StatData takes priority. Otherwise the stat is looked up by the cell's
            // dependency id, and if neither is found the color stays as it is.
            var statData = Data.StatData ?? Data.GameTypeStatData?.GetStatData(_textCellContent.ColorRangesDependancyId);
            if (statData == null)
                return;

            string color = ColorRangesHelper.GetColor(_textCellContent.ColorRanges, statData.StatValueDouble()) ??
                           FontOptions.Foreground;
            // RequiresUpdate is raised only when the chosen color differs, so repeating a call
            // with the same value triggers no redraw.
            if (color != FontOptions.Foreground)
            {
                RequiresUpdate = true;
                FontOptions.Foreground = color;
            }
        }

        public override FrameworkElement GetRootView()
        {
            TextBlock viewToWriteTo = base.GetRootView().Cast<TextBlock>();

            viewToWriteTo.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            // With BlockLineHeight, each line takes exactly the font size, for example 12 units
            // for font size 12.
            viewToWriteTo.LineHeight = FontOptions.FontSize;
            
            
            RootView = viewToWriteTo;
            ManualTreeHelper.SetLogicalView(viewToWriteTo, this);

            if (Opacity < 1)
                viewToWriteTo.Opacity = Opacity;

            return viewToWriteTo;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
