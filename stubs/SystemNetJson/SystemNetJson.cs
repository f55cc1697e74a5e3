// Stands in for the outside library System.Net.Json (not served): JSON text in and out is handed to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace System.Net.Json
{
    public abstract class JsonObject
    {
        protected JsonObject(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        internal abstract void WriteValue(Utf8JsonWriter writer);

        // The JSON text of the value (the name is written by the collection that holds it).
        public override string ToString()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    WriteValue(writer);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        internal static void WriteItem(Utf8JsonWriter writer, JsonObject item)
        {
            if (item == null)
            {
                writer.WriteNullValue();
            }
            else
            {
                item.WriteValue(writer);
            }
        }
    }

    public class JsonStringValue : JsonObject
    {
        public JsonStringValue(string name, string value) : base(name)
        {
            Value = value;
        }

        public string Value { get; set; }

        internal override void WriteValue(Utf8JsonWriter writer)
        {
            if (Value == null)
            {
                writer.WriteNullValue();
            }
            else
            {
                writer.WriteStringValue(Value);
            }
        }
    }

    public class JsonNumericValue : JsonObject
    {
        public JsonNumericValue(string name, double value) : base(name)
        {
            Value = value;
        }

        public double Value { get; set; }

        internal override void WriteValue(Utf8JsonWriter writer)
        {
            // JSON has no NaN or infinity.
            if (double.IsFinite(Value))
            {
                writer.WriteNumberValue(Value);
            }
            else
            {
                writer.WriteNullValue();
            }
        }
    }

    public class JsonBooleanValue : JsonObject
    {
        public JsonBooleanValue(string name, bool value) : base(name)
        {
            Value = value;
        }

        public bool Value { get; set; }

        internal override void WriteValue(Utf8JsonWriter writer)
        {
            writer.WriteBooleanValue(Value);
        }
    }

    public class JsonNullValue : JsonObject
    {
        public JsonNullValue(string name) : base(name)
        {
        }

        internal override void WriteValue(Utf8JsonWriter writer)
        {
            writer.WriteNullValue();
        }
    }

    public abstract class JsonCollection : JsonObject, IEnumerable<JsonObject>
    {
        protected readonly List<JsonObject> m_items = new List<JsonObject>();

        protected JsonCollection(string name, IEnumerable<JsonObject> items) : base(name)
        {
            if (items != null)
            {
                m_items.AddRange(items);
            }
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public JsonObject this[int index]
        {
            get { return m_items[index]; }
            set { m_items[index] = value; }
        }

        public void Add(JsonObject item)
        {
            m_items.Add(item);
        }

        public void RemoveAt(int index)
        {
            m_items.RemoveAt(index);
        }

        public void Clear()
        {
            m_items.Clear();
        }

        public IEnumerator<JsonObject> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class JsonObjectCollection : JsonCollection
    {
        public JsonObjectCollection() : base(null, null)
        {
        }

        public JsonObjectCollection(string name, IEnumerable<JsonObject> items) : base(name, items)
        {
        }

        // The first member of that name, or null.
        public JsonObject this[string name]
        {
            get
            {
                foreach (JsonObject item in m_items)
                {
                    if (item != null && string.Equals(item.Name, name, StringComparison.Ordinal))
                    {
                        return item;
                    }
                }
                return null;
            }
        }

        internal override void WriteValue(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (JsonObject item in m_items)
            {
                if (item == null)
                {
                    continue;
                }
                writer.WritePropertyName(item.Name ?? "");
                item.WriteValue(writer);
            }
            writer.WriteEndObject();
        }
    }

    public class JsonArrayCollection : JsonCollection
    {
        public JsonArrayCollection() : base(null, null)
        {
        }

        public JsonArrayCollection(string name, IEnumerable<JsonObject> items) : base(name, items)
        {
        }

        internal override void WriteValue(Utf8JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (JsonObject item in m_items)
            {
                WriteItem(writer, item);
            }
            writer.WriteEndArray();
        }
    }

    // Reads JSON text (through System.Text.Json) into these objects.
    public class JsonTextParser
    {
        // Null or blank text gives null; text that is not JSON throws JsonException.
        public JsonObject Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            JsonDocumentOptions options = new JsonDocumentOptions
            {
                AllowTrailingCommas = true,
                CommentHandling = JsonCommentHandling.Skip
            };
            using (JsonDocument document = JsonDocument.Parse(text, options))
            {
                return Build(null, document.RootElement);
            }
        }

        private static JsonObject Build(string name, JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonObjectCollection obj = new JsonObjectCollection(name, null);
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        obj.Add(Build(property.Name, property.Value));
                    }
                    return obj;
                case JsonValueKind.Array:
                    JsonArrayCollection arr = new JsonArrayCollection(name, null);
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        arr.Add(Build(null, item));
                    }
                    return arr;
                case JsonValueKind.String:
                    return new JsonStringValue(name, element.GetString());
                case JsonValueKind.Number:
                    return new JsonNumericValue(name, element.GetDouble());
                case JsonValueKind.True:
                    return new JsonBooleanValue(name, true);
                case JsonValueKind.False:
                    return new JsonBooleanValue(name, false);
                default:
                    return new JsonNullValue(name);
            }
        }
    }
}
