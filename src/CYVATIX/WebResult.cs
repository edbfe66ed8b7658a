/*
 * A server response, built from its full "<code>&<json>" text. The code becomes resultCode and
 * Error; the JSON object becomes ResultDictionary, decoded into Dictionary<string, object> for
 * objects, List<object> for arrays, long for integers, double for other numbers, and string, bool
 * or null. RawResult and ToString give the text as received.
 */
using System.Collections.Generic;
using System.Text.Json;
using JiniUtilities;
using UnityEngine;

namespace CYVATIX
{
    public class WebResult : WebError, IResult
    {
        public int resultCode;

        private readonly string raw;
        private readonly Dictionary<string, object> dictionary = new Dictionary<string, object>();

        public WebResult(string codeAndJson)
        {
            raw = codeAndJson;
            // Splitting into at most two parts keeps any later '&' inside the JSON, so
            // "0&{\"k\":\"a&b\"}" yields "0" and the whole object. Text with no '&' yields one
            // part and leaves the dictionary empty.
            string[] parts = codeAndJson.Split(new char[] { '&' }, 2);
            // A code part that is not an integer leaves resultCode at 0.
            int.TryParse(parts[0], out resultCode);
            if (parts.Length > 1 && parts[1].Trim().Length > 0)
            {
                // Decode builds plain dictionaries, lists and strings, so nothing kept refers to
                // the JsonDocument disposed at the end of this block.
                using (JsonDocument json = JsonDocument.Parse(parts[1]))
                {
                    // The JSON part must be an object. Any other root decodes to a list, string,
                    // number, bool or null, and this cast then throws.
                    dictionary = (Dictionary<string, object>)Decode(json.RootElement);
                }
            }
            // The message carries only the code, e.g. "result code 3". The raw text is kept for
            // DefaultHandling and ToString.
            WebErrorMessage = "result code " + resultCode;
        }

        public int Error
        {
            get { return resultCode; }
        }

        public IDictionary<string, object> ResultDictionary
        {
            get { return dictionary; }
        }

        public object RawResult
        {
            get { return raw; }
        }

        public void DefaultHandling()
        {
            Debug.LogError("Web request failed with result code " + resultCode + ": " + raw);
        }

        public override string ToString()
        {
            return raw;
        }

        private static object Decode(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        obj[property.Name] = Decode(property.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(Decode(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long number;
                    // A number that fits in a long comes back as a long, e.g. 42 as 42L. A number
                    // like 3.5, or an integer beyond the long range, comes back as a double.
                    return element.TryGetInt64(out number) ? (object)number : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    // JSON null, and any other kind, decodes to null.
                    return null;
            }
        }
    }
}
