// Stand-in for the MiniJSON script (namespace MiniJSON): JSON text to plain objects and back, the work
// handed on to System.Text.Json. Objects come back as Dictionary<string, object> (members in their
// order), arrays as List<object>, whole numbers as long, other numbers as double, then string, bool
// and null. Text that is not JSON gives null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>The value the JSON text stands for, or null when the text is null or not JSON.</summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
                using (JsonDocument doc = JsonDocument.Parse(json, options))
                {
                    return Convert(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> obj = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj[p.Name] = Convert(p.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        list.Add(Convert(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    string raw = e.GetRawText();
                    long whole;
                    // A whole number too big for long, such as 9223372036854775808, comes back
                    // here as a double; MiniJSON reads any number without a '.' as long and gives
                    // 0 when it does not fit, so "1e3" there is 0 but 1000.0 here.
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out whole))
                    {
                        return whole;
                    }
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>JSON text for a dictionary, list, string, number, bool or null; other values are written as their text.</summary>
        public static string Serialize(object value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true };
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    Write(writer, value);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        static void Write(Utf8JsonWriter w, object value)
        {
            if (value == null)
            {
                w.WriteNullValue();
            }
            else if (value is string)
            {
                w.WriteStringValue((string)value);
            }
            else if (value is bool)
            {
                w.WriteBooleanValue((bool)value);
            }
            else if (value is char)
            {
                w.WriteStringValue(value.ToString());
            }
            else if (value is IDictionary)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    w.WritePropertyName(entry.Key.ToString());
                    Write(w, entry.Value);
                }
                w.WriteEndObject();
            }
            else if (value is IEnumerable)
            {
                w.WriteStartArray();
                foreach (object item in (IEnumerable)value)
                {
                    Write(w, item);
                }
                w.WriteEndArray();
            }
            else if (value is float || value is double)
            {
                double d = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
                if (double.IsNaN(d) || double.IsInfinity(d))
                {
                    w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
                }
                else if (value is float)
                {
                    w.WriteNumberValue((float)value);
                }
                else
                {
                    w.WriteNumberValue(d);
                }
            }
            else if (value is decimal)
            {
                w.WriteNumberValue((decimal)value);
            }
            else if (value is ulong)
            {
                w.WriteNumberValue((ulong)value);
            }
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
            {
                w.WriteNumberValue(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else
            {
                w.WriteStringValue(System.Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }
    }
}
