/*
 * WPF value converters for report views: nulls and blanks are mapped to and from a localized
 * DoesntMatter placeholder, and plain values are translated through the Common resources. A
 * multi-value converter builds a row title from a value plus an optional IReportRowTitleConverter.
 * A small view model pairs a filter cell title with the callback supplied for clearing a
 * ReportFilter.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using ZenreVex.Properties;
using Common;
using System.Windows.Data;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Converts both ways between null and the DoesntMatter resource string, so a bound control can
    /// show a placeholder for an unset value and write null back when the placeholder is selected.
    /// </summary>
    public class NullableToDoesntMatterConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((value == null))
            {
                return Properties.Common.DoesntMatter;
            }

            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // object.Equals copes with a null value; only an exact match of the placeholder string
            // maps back to null, and anything else passes through unchanged.
            if (object.Equals(value, Properties.Common.DoesntMatter))
            {
                return null;
            }

            return value;
        }
    }

    public class NullableItemToDoesntMatterConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((value == null))
            {
                return null;
            }
            // Blank or whitespace strings become null rather than the placeholder, unlike
            // INullable values whose IsNull is set.
            if ((value is string) && string.IsNullOrWhiteSpace((string)value))
            {
                return null;
            }
            // Every other non-null value must implement INullable, or this cast throws
            // InvalidCastException.
            if (!((INullable)value).IsNull)
            {
                return value;
            }
            return Properties.Common.DoesntMatter;
        }
    }

    public class ObjectToCommonTranslatedStringConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((value == null))
            {
                return null;
            }
            // Uses value.ToString() as a lookup key in the Common resources; when FindValue
            // returns null, the raw string is shown untranslated.
            return (Common.PropertiesHelper<Properties.Common>.FindValue(value.ToString()) ?? value.ToString());
        }
    }

    public class ReportRowTitleConverter : IMultiValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] is the row value and values[1] the optional formatter, so the array needs
            // at least two entries, and a null values[0] makes ToString throw.
            if ((values[1] is IReportRowTitleConverter))
            {
                IReportRowTitleConverter converter = (IReportRowTitleConverter)values[1];
                if (converter.CanConvert(values[0]))
                {
                    return converter.Convert(values[0]);
                }
                return values[0].ToString();
            }
            return values[0].ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The Title setter raises no change notification of its own, so the title is meant to be fixed
    /// at construction.
    /// </summary>
    public class ReportFilterCellViewModel : ObservableObject
    {
        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        public Action<ReportFilter> ClearValueAction;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReportFilterCellViewModel(string title, Action<ReportFilter> clearValueAction)
        {
            Title = title;
            ClearValueAction = clearValueAction;
        }
    }
}
