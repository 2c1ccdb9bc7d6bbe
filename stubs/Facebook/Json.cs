// Stand-in for the Facebook SDK's MiniJSON: hands on to System.Text.Json and gives MiniJSON's shapes.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// Reads the first JSON value and ignores what follows it: Dictionary&lt;string, object&gt;, List&lt;object&gt;,
        /// string, long, double, bool or null; null for null or bad input.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                var reader = new Utf8JsonReader(Encoding.UTF8.GetBytes(json));
                using (var document = JsonDocument.ParseValue(ref reader))
                    return Convert(document.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    return element.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.TryGetInt64(out var number) ? number : (object)element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
