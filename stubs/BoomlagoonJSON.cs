// Stands in for the Boomlagoon JSON plug-in (Boomlagoon.JSON): a JSON object whose parsing is done by System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    /// <summary>
    /// Values are held as string, double, bool, JSONObject, List&lt;object&gt; or null.
    /// A missing key or a value of another kind gives null / 0 / false (a number or "true" string is accepted where it fits).
    /// </summary>
    public class JSONObject : IEnumerable<KeyValuePair<string, object>>
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Add(string key, string value) => values[key] = value;
        public void Add(string key, double value) => values[key] = value;
        public void Add(string key, bool value) => values[key] = value;
        public void Add(string key, JSONObject value) => values[key] = value;

        public bool ContainsKey(string key) => values.ContainsKey(key);

        object Get(string key) => values.TryGetValue(key, out var v) ? v : null;

        public string GetString(string key)
        {
            switch (Get(key))
            {
                case string s: return s;
                case double d: return d.ToString(CultureInfo.InvariantCulture);
                case bool b: return b ? "true" : "false";
                default: return null;
            }
        }

        public double GetNumber(string key)
        {
            switch (Get(key))
            {
                case double d: return d;
                case string s: return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;
                default: return 0;
            }
        }

        public bool GetBoolean(string key)
        {
            switch (Get(key))
            {
                case bool b: return b;
                case string s: return s.ToLowerInvariant() == "true" || s == "1";
                case double d: return d != 0;
                default: return false;
            }
        }

        public JSONObject GetObject(string key) => Get(key) as JSONObject;

        /// <summary>The object in the text, or null when the text is not a JSON object.</summary>
        public static JSONObject Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            try
            {
                using var doc = JsonDocument.Parse(text);
                return doc.RootElement.ValueKind == JsonValueKind.Object ? (JSONObject)FromElement(doc.RootElement) : null;
            }
            catch (JsonException) { return null; }
        }

        static object FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JSONObject();
                    foreach (var p in e.EnumerateObject()) o.values[p.Name] = FromElement(p.Value);
                    return o;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in e.EnumerateArray()) list.Add(FromElement(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        public override string ToString()
        {
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms)) Write(w, this);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void Write(Utf8JsonWriter w, object v)
        {
            switch (v)
            {
                case JSONObject o:
                    w.WriteStartObject();
                    foreach (var p in o.values) { w.WritePropertyName(p.Key); Write(w, p.Value); }
                    w.WriteEndObject();
                    break;
                case List<object> list:
                    w.WriteStartArray();
                    foreach (var item in list) Write(w, item);
                    w.WriteEndArray();
                    break;
                case string s: w.WriteStringValue(s); break;
                case double d: w.WriteNumberValue(d); break;
                case bool b: w.WriteBooleanValue(b); break;
                default: w.WriteNullValue(); break;
            }
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
