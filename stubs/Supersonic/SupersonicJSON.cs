// Stand-in for SupersonicJSON (the SDK's small JSON reader), parsing with Newtonsoft.Json into plain objects:
// Dictionary<string, object>, List<object>, string, long, double, bool or null.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SupersonicJSON
{
    public static class Json
    {
        /// <summary>Null for null or malformed text.</summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)))
                {
                    // Strings stay strings (no date guessing); numbers with a fraction are doubles.
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    JToken token = JToken.ReadFrom(reader);
                    if (reader.Read())
                    {
                        return null;
                    }
                    return ToPlain(token);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        dictionary[property.Name] = ToPlain(property.Value);
                    }
                    return dictionary;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (JToken item in (JArray)token)
                    {
                        list.Add(ToPlain(item));
                    }
                    return list;
                case JTokenType.Integer:
                    // Integers too big for a long are kept as doubles.
                    object number = ((JValue)token).Value;
                    return number is long ? number : (object)double.Parse(number.ToString(), CultureInfo.InvariantCulture);
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
