/*
 * Writes double values to JSON rounded to a fixed number of decimals. Reading goes to the
 * serializer's default handling because CanRead is false.
 */
using System;
using Newtonsoft.Json;

namespace Common
{
    public class RoundedDoubleJsonConverter : JsonConverter
    {
        private readonly int decimals;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Math.Round uses banker's rounding by default: 2.5 with 0 decimals gives 2, and
            // 3.14159 with 2 decimals gives 3.14.
            double rounded = Math.Round((double)value, decimals);
            writer.WriteValue(rounded);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
        }

        public override bool CanRead => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(double);
        }
    }
}
