// Stand-in for SimpleJSON: JSON.Parse gives JSONNodes read through System.Text.Json; a missing key reads as an empty node.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            try
            {
                using (var doc = JsonDocument.Parse(text ?? string.Empty))
                {
                    return JSONNode.From(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return JSONNode.Missing();
            }
        }
    }

    /// <summary>One value of a parsed document. Kind Missing stands for a key or index that is not there.</summary>
    public class JSONNode
    {
        internal enum Kind { Missing, Null, String, Number, Bool, Object, Array }

        internal Kind kind;
        internal string text;
        internal readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();

        internal JSONNode() { }

        internal static JSONNode Missing() { return new JSONNode { kind = Kind.Missing }; }

        internal static JSONNode From(JsonElement e)
        {
            JSONNode node;
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    node = new JSONNode { kind = Kind.Object };
                    foreach (var p in e.EnumerateObject()) node.members.Add(new KeyValuePair<string, JSONNode>(p.Name, From(p.Value)));
                    return node;
                case JsonValueKind.Array:
                    node = new JSONArray { kind = Kind.Array };
                    foreach (var item in e.EnumerateArray()) node.members.Add(new KeyValuePair<string, JSONNode>(null, From(item)));
                    return node;
                case JsonValueKind.String:
                    return new JSONNode { kind = Kind.String, text = e.GetString() };
                case JsonValueKind.Number:
                    return new JSONNode { kind = Kind.Number, text = e.GetRawText() };
                case JsonValueKind.True:
                    return new JSONNode { kind = Kind.Bool, text = "true" };
                case JsonValueKind.False:
                    return new JSONNode { kind = Kind.Bool, text = "false" };
                default:
                    return new JSONNode { kind = Kind.Null, text = "null" };
            }
        }

        public JSONNode this[string key]
        {
            get
            {
                if (kind == Kind.Object)
                {
                    // With a duplicate key this finds the first member, whereas SimpleJSON's
                    // parser keeps the last value given for a key.
                    foreach (var m in members)
                    {
                        if (m.Key == key) return m.Value;
                    }
                }
                return Missing();
            }
        }

        public JSONNode this[int index]
        {
            get
            {
                if ((kind == Kind.Array || kind == Kind.Object) && index >= 0 && index < members.Count) return members[index].Value;
                return Missing();
            }
        }

        /// <summary>The text of a string, number, bool or "null"; "" for an object or array; null when missing.</summary>
        public string Value
        {
            get
            {
                switch (kind)
                {
                    case Kind.Missing: return null;
                    case Kind.Object:
                    case Kind.Array: return string.Empty;
                    default: return text;
                }
            }
        }

        public int AsInt
        {
            get
            {
                var v = Value;
                int i;
                if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
                double d;
                if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (int)d;
                return 0;
            }
        }

        /// <summary>The node as an array; an empty array when it is not one.</summary>
        public JSONArray AsArray { get { return this as JSONArray ?? new JSONArray { kind = Kind.Array }; } }

        public int Count { get { return kind == Kind.Object || kind == Kind.Array ? members.Count : 0; } }

        public override string ToString()
        {
            switch (kind)
            {
                case Kind.Missing: return string.Empty;
                case Kind.Object:
                case Kind.Array: return JsonSerializer.Serialize(ToPlain());
                // A string node gives its bare text here, while SimpleJSON's ToString writes JSON,
                // so a string comes back in quotes.
                default: return text;
            }
        }

        object ToPlain()
        {
            switch (kind)
            {
                case Kind.Object:
                    var map = new Dictionary<string, object>();
                    foreach (var m in members) map[m.Key] = m.Value.ToPlain();
                    return map;
                case Kind.Array:
                    var list = new List<object>();
                    foreach (var m in members) list.Add(m.Value.ToPlain());
                    return list;
                case Kind.String: return text;
                case Kind.Number: return JsonDocument.Parse(text).RootElement.Clone();
                case Kind.Bool: return text == "true";
                default: return null;
            }
        }

        public static implicit operator string(JSONNode node)
        {
            return ReferenceEquals(node, null) ? null : node.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            // Only a missing node or a null reference counts as null here. A parsed JSON null
            // (kind Null) compares unequal to null, while SimpleJSON treats it as equal to null.
            bool aEmpty = ReferenceEquals(a, null) || a.kind == Kind.Missing;
            if (b == null) return aEmpty;
            if (b is string s) return !ReferenceEquals(a, null) && a.Value == s;
            if (b is JSONNode n) return ReferenceEquals(a, n) || (aEmpty && n.kind == Kind.Missing);
            return false;
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return this == obj; }

        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class JSONArray : JSONNode
    {
    }
}
