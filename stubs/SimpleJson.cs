// Stand-in for SimpleJson (namespace SimpleJson): JsonObject and the static SimpleJson class beside
// the first commit's src/SimpleJson/JsonArray.cs. Parsing and writing are handed to System.Text.Json.
// JsonArray lives in the game assembly, which references this one, so it is found by name at run time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJson
{
    /// <summary>
    /// A JSON object as a string-to-object dictionary. Parsed values are string, long, double, bool,
    /// null, JsonObject or JsonArray.
    /// </summary>
    public class JsonObject : Dictionary<string, object>
    {
        public JsonObject()
        {
        }

        /// <summary>The value as an int (numbers, numeric strings, bools); 0 when the key is missing.</summary>
        public int GetInt(string key)
        {
            object value;
            if (!TryGetValue(key, out value) || value == null) return 0;
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The value as a string (objects and arrays as JSON); null when the key is missing.</summary>
        public string GetString(string key)
        {
            object value;
            if (!TryGetValue(key, out value) || value == null) return null;
            string s = value as string;
            if (s != null) return s;
            if (value is IDictionary || value is IList) return SimpleJson.SerializeObject(value);
            if (value is bool) return (bool)value ? "true" : "false";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return SimpleJson.SerializeObject(this) ?? string.Empty;
        }
    }

    public static class SimpleJson
    {
        private static readonly JsonWriterOptions writerOptions = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string SerializeObject(object json)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, writerOptions))
                {
                    Write(writer, json);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>Objects become JsonObject and arrays JsonArray.</summary>
        public static T DeserializeObject<T>(string json)
        {
            object result;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    result = Read(doc.RootElement);
                }
            }
            catch (JsonException e)
            {
                throw new SerializationException("Invalid JSON string", e);
            }
            // This is a plain cast, unlike SimpleJson, which maps the parsed value onto T. So any
            // T other than the parsed shape throws InvalidCastException, and whole numbers are
            // boxed long, so asking for int fails too.
            return (T)result;
        }

        private static Type jsonArrayType;

        /// <summary>A new SimpleJson.JsonArray of the game assembly (a plain list if it is not loaded).</summary>
        private static IList NewArray()
        {
            if (jsonArrayType == null)
            {
                // If the game assembly is not found, arrays come back as List<object>, unlike
                // SimpleJson, which always returns JsonArray.
                jsonArrayType = Type.GetType("SimpleJson.JsonArray, Assembly-CSharp", false) ?? typeof(List<object>);
            }
            return (IList)Activator.CreateInstance(jsonArrayType);
        }

        private static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonObject obj = new JsonObject();
                    foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = Read(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    IList arr = NewArray();
                    foreach (JsonElement item in e.EnumerateArray()) arr.Add(Read(item));
                    return arr;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static void Write(Utf8JsonWriter w, object value)
        {
            if (value == null) { w.WriteNullValue(); return; }
            if (value is string) { w.WriteStringValue((string)value); return; }
            if (value is char) { w.WriteStringValue(value.ToString()); return; }
            if (value is bool) { w.WriteBooleanValue((bool)value); return; }
            if (value is Enum) { w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture)); return; }
            if (value is float) { w.WriteNumberValue((float)value); return; }
            if (value is double) { w.WriteNumberValue((double)value); return; }
            if (value is decimal) { w.WriteNumberValue((decimal)value); return; }
            if (value is ulong) { w.WriteNumberValue((ulong)value); return; }
            if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
            {
                w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                return;
            }
            IDictionary dict = value as IDictionary;
            if (dict != null)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry entry in dict)
                {
                    w.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    Write(w, entry.Value);
                }
                w.WriteEndObject();
                return;
            }
            // A plain object that is neither a dictionary nor a sequence writes no value here,
            // unlike SimpleJson, which writes its public fields and properties as a JSON object.
            IEnumerable list = value as IEnumerable;
            if (list != null)
            {
                w.WriteStartArray();
                foreach (object item in list) Write(w, item);
                w.WriteEndArray();
            }
        }
    }
}
