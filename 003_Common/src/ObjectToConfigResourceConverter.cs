/*
 * Reads the static property of TConfig named by the value's string form; a missing property or
 * null value throws, which is logged to the console and rethrown.
 */
using System;
using System.Globalization;

namespace Common
{
    public class ObjectToConfigResourceConverter<TConfig>: MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return typeof(TConfig).GetProperty(value.ToString()).GetValue(null);
            }
            catch(Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }
    }
}
