// Stand-in for the SimpleJSON library: the JSONNode/JSONClass/JSONArray tree the game reads and writes; parsing and writing are handed on to System.Text.Json.
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        /// <summary>Null, empty or blank text gives null; malformed JSON throws JsonException.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            using (var doc = JsonDocument.Parse(aJSON, Options)) return From(doc.RootElement);
        }

        static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var c = new JSONClass();
                    foreach (var p in e.EnumerateObject()) c[p.Name] = From(p.Value);
                    return c;
                case JsonValueKind.Array: return new JSONArray(e.EnumerateArray().Select(From));
                case JsonValueKind.String: return new JSONData(e.GetString(), true);
                case JsonValueKind.Null: return JSONNull.Instance;
                default: return new JSONData(e.GetRawText(), false); // numbers, true, false: kept as their text
            }
        }
    }

    /// <summary>
    /// A missing key, an index out of range and a JSON null all give a node that compares equal to
    /// null and reads as the defaults (AsInt 0, AsString "", (string) null).
    /// </summary>
    public class JSONNode
    {
        static readonly JsonWriterOptions WriterOptions = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal JSONNode() { }

        public virtual JSONNode this[string aKey]
        {
            get { return JSONNull.Instance; }
            set { throw new InvalidOperationException("Only a JSONClass has keys."); }
        }
        public virtual JSONNode this[int aIndex] { get { return JSONNull.Instance; } }
        public virtual int Count { get { return 0; } }

        /// <summary>A leaf's text (a number's as written); a JSONClass or JSONArray gives its JSON.</summary>
        public virtual string Value { get { return ToString(); } }
        public string AsString { get { return Value; } }
        public int AsInt { get { int i; double d; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : TryDouble(out d) ? (int)d : 0; } }
        public long AsLong { get { long l; double d; return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : TryDouble(out d) ? (long)d : 0; } }
        /// <summary>"true"/"false" in any case, otherwise true for a non-zero number.</summary>
        public bool AsBool { get { bool b; double d; return bool.TryParse(Value, out b) ? b : TryDouble(out d) && d != 0; } }
        public JSONClass AsObject { get { return this as JSONClass; } }

        bool TryDouble(out double d) { return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d); }

        internal virtual void Write(Utf8JsonWriter w) { w.WriteNullValue(); }

        /// <summary>Compact JSON.</summary>
        public override string ToString()
        {
            var buffer = new ArrayBufferWriter<byte>();
            using (var w = new Utf8JsonWriter(buffer, WriterOptions)) Write(w);
            return Encoding.UTF8.GetString(buffer.WrittenSpan);
        }

        /// <summary>Writes the node as JSON text, creating the folder if needed.</summary>
        public void SaveToFile(string aFileName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(aFileName)));
            File.WriteAllText(aFileName, ToString());
        }
        public static JSONNode LoadFromFile(string aFileName) { return JSON.Parse(File.ReadAllText(aFileName)); }

        public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)JSONNull.Instance : new JSONData(s, true); }
        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            return a is null || a is JSONNull ? b is null || b is JSONNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
    }

    public class JSONClass : JSONNode
    {
        readonly OrderedDictionary<string, JSONNode> items = new OrderedDictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get { JSONNode n; return items.TryGetValue(aKey, out n) ? n : JSONNull.Instance; }
            set { items[aKey] = value ?? JSONNull.Instance; }
        }
        /// <summary>The value at that position, in insertion order.</summary>
        public override JSONNode this[int aIndex] { get { return aIndex >= 0 && aIndex < items.Count ? items.GetAt(aIndex).Value : JSONNull.Instance; } }
        public override int Count { get { return items.Count; } }
        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return items.GetEnumerator(); }

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartObject();
            foreach (var kv in items) { w.WritePropertyName(kv.Key); kv.Value.Write(w); }
            w.WriteEndObject();
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items;

        internal JSONArray(IEnumerable<JSONNode> children) { items = children.ToList(); }

        public override JSONNode this[int aIndex] { get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex] : JSONNull.Instance; } }
        public override int Count { get { return items.Count; } }

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartArray();
            foreach (var n in items) n.Write(w);
            w.WriteEndArray();
        }
    }

    /// <summary>A string, number or boolean.</summary>
    sealed class JSONData : JSONNode
    {
        readonly string text;
        readonly bool isString;

        internal JSONData(string text, bool isString) { this.text = text; this.isString = isString; }

        public override string Value { get { return text; } }
        internal override void Write(Utf8JsonWriter w) { if (isString) w.WriteStringValue(text); else w.WriteRawValue(text); }
    }

    /// <summary>What a missing key, an index out of range or a JSON null gives.</summary>
    sealed class JSONNull : JSONNode
    {
        internal static readonly JSONNull Instance = new JSONNull();
        public override string Value { get { return ""; } }
    }
}
