// Stand-in helper shared by the JSON stand-ins (SimpleJson, CodeTitans.JSon): JSON text to the
// SimpleJson object model (JsonObject, JsonArray, string, long, double, bool, null) and back.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;
using CodeTitans.JSon.Serialization;
using SimpleJson;

namespace JsonStandIn
{
    internal static class JsonText
    {
        public static object Parse(string json)
        {
            // Text that is not JSON throws System.Text.Json's JsonException here, where
            // SimpleJson's DeserializeObject throws SerializationException.
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return FromElement(doc.RootElement);
            }
        }

        static object FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonObject obj = new JsonObject();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj[p.Name] = FromElement(p.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    JsonArray arr = new JsonArray();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        arr.Add(FromElement(item));
                    }
                    return arr;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    // As SimpleJson does: integers are long, everything else double.
                    string raw = e.GetRawText();
                    long l;
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                    {
                        return l;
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

        public static string Write(object value)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, value);
            return sb.ToString();
        }

        public static void Write(StringBuilder sb, object value)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string || value is char)
            {
                WriteString(sb, value.ToString());
            }
            else if (value is bool)
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (value is Enum)
            {
                sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
            else if (value is float)
            {
                float f = (float)value;
                sb.Append(float.IsNaN(f) || float.IsInfinity(f) ? "null" : f.ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is double)
            {
                double d = (double)value;
                sb.Append(double.IsNaN(d) || double.IsInfinity(d) ? "null" : d.ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is IConvertible && value.GetType().IsPrimitive || value is decimal)
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is IDictionary)
            {
                IDictionary dict = (IDictionary)value;
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in dict)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    WriteString(sb, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    sb.Append(':');
                    Write(sb, entry.Value);
                }
                sb.Append('}');
            }
            else if (value is JsonObject)
            {
                sb.Append('{');
                bool first = true;
                foreach (var entry in (JsonObject)value)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    WriteString(sb, entry.Key);
                    sb.Append(':');
                    Write(sb, entry.Value);
                }
                sb.Append('}');
            }
            else if (value is IEnumerable)
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Write(sb, item);
                }
                sb.Append(']');
            }
            else
            {
                // Any other object: its [JSonMember] fields and properties, as CodeTitans writes them.
                sb.Append('{');
                bool first = true;
                foreach (JSonMemberMap.Member m in JSonMemberMap.Of(value.GetType()))
                {
                    if (!m.CanRead) continue;
                    if (!first) sb.Append(',');
                    first = false;
                    WriteString(sb, m.Name);
                    sb.Append(':');
                    Write(sb, m.GetValue(value));
                }
                sb.Append('}');
            }
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20)
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
