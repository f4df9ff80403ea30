using Newtonsoft.Json;

namespace Common
{
    public static class JsonHelper
    {
        /// <summary>
        /// Indented JSON of the object's public members, e.g. for logs.
        /// </summary>
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string ToJson(this object obj)
        {
            return Serialize(obj);
        }
    }
}
