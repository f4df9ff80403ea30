/*
 * Holds three markup converters for display. Two show null as the localized DoesntMatter text and
 * map that text back to null: one handles plain values and the other handles NullableContainer
 * wrappers. The third turns a boolean matrix of preflop cells into a comma-separated list of cell
 * abbreviations.
 */
using System;
using System.Globalization;
using Common;
using ZenreVex.DataView;
using ZenreVex.Properties;

namespace ZenreVex.Common
{
    public class NullToDoesntMatterConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return ZenreVex.Properties.Common.DoesntMatter;
            return value.ToString();
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a string equal to the DoesntMatter text maps to null, and any other value is
            // returned unchanged.
            if (value is string && Equals(value, ZenreVex.Properties.Common.DoesntMatter))
                return null;
            else return value;
        }
    }

    public class NullContainerToDoesntMatterConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((value is NullableContainer && ((NullableContainer)value).IsNull) || value == null)
                return ZenreVex.Properties.Common.DoesntMatter;

            if (value is NullableContainer) return value;

            // A value that is not a container is wrapped here, and the wrapper's IsNull decides
            // whether the DoesntMatter text is shown instead.
            var newContainer = new NullableContainer(value);

            if (newContainer.IsNull) return ZenreVex.Properties.Common.DoesntMatter;

            return newContainer;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Every string converts back to null, not only the DoesntMatter text, and so does any
            // value that is neither a string nor a container.
            if (Equals(value, ZenreVex.Properties.Common.DoesntMatter) || value is string)
                return null;

            if (value is NullableContainer)
            {
                var nullableContainer = value as NullableContainer;
                return nullableContainer.Value;
            }

            return null;
        }
    }

    public class PreflopRangeToStringConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool[] matrix = (bool[])value;
            string range = null;
            // Index i of the matrix is the cell passed to ToPreflopCellAbbr. Each true cell
            // appends its abbreviation and a comma, so two true cells give two abbreviations, each
            // followed by a comma, before CutLastChar.
            for (int i = 0; i < matrix.Length; i++)
            {
                if (matrix[i])
                {
                    range = range + PreflopDiagramHelper.ToPreflopCellAbbr(i) + ",";
                }
            }

            // A matrix with no true cell yields null rather than an empty string.
            if (range == null) return null;

            var result = range.CutLastChar();

            return result;
        }
    }
}
