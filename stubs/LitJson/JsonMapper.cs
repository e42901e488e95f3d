// Stand-in for LitJson's LitJson.JsonMapper (LitJson replacement): maps JSON to and from public fields and properties through Newtonsoft.Json.
using Newtonsoft.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            MaxDepth = null
        };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.None, settings);
        }

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        // Reads the next value from the reader (as LitJson does) and maps it to T.
        public static T ToObject<T>(JsonReader reader)
        {
            if (!reader.Read()) return default(T);
            T result = JsonSerializer.Create(settings).Deserialize<T>(reader.Inner);
            reader.TakeCurrent();
            return result;
        }
    }
}
