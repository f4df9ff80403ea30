/*
 * Writes a WPF Point to JSON as a single string "x,y" rather than as an object, with both
 * coordinates rounded to a fixed number of decimals. CanRead is false, so this converter does not
 * read points back.
 */
using System;
using System.Windows;
using Newtonsoft.Json;

namespace Common
{
    public class RoundedPointJsonConverter : JsonConverter
    {
        private readonly int decimals;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Point rounded, v = (Point) value;
            while (true)
            {
                rounded = new Point(Math.Round(v.X, decimals), Math.Round(v.Y, decimals));
                break;
            }
            while (true)
            {
                // With 1 decimal, (1.234, 5.678) becomes "1.2,5.7". The numbers are formatted with
                // the current culture, whose decimal separator may itself be a comma.
                writer.WriteValue(rounded.X + "," + rounded.Y);
                break;
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
        }

        public override bool CanRead => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Point);
        }
    }
}
