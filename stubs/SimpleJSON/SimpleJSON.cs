// Stand-in for SimpleJSON: a small JSON tree (object, array, string, number, bool, null) that parses with
// System.Text.Json and writes itself back as compact JSON text. A missing key reads as a placeholder node
// that equals null and attaches itself to its parent once something is stored in it (or AsArray is read).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>Parses JSON text; throws (JsonException, ArgumentNullException) on empty or malformed text.</summary>
        public static JSONNode Parse(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            using (JsonDocument doc = JsonDocument.Parse(text))
            {
                return FromElement(doc.RootElement);
            }
        }

        static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject obj = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj[p.Name] = FromElement(p.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        arr.Add(FromElement(item));
                    }
                    return arr;
                case JsonValueKind.String:
                    return new JSONString(e.GetString());
                case JsonValueKind.Number:
                    return new JSONNumber(e.GetDouble());
                case JsonValueKind.True:
                    return new JSONBool(true);
                case JsonValueKind.False:
                    return new JSONBool(false);
                default:
                    return new JSONNull();
            }
        }
    }

    public abstract class JSONNode
    {
        public virtual JSONNode this[string key]
        {
            // Reading a key on a string, number, bool or null node gives a placeholder with no
            // parent here: it equals null, and values stored into it are attached nowhere.
            // SimpleJSON's base indexer returns null instead.
            get { return new JSONLazyCreator(null); }
            set { }
        }

        /// <summary>
        /// There is only a setter, so reading by index does not compile against this stub.
        /// SimpleJSON's node offers an index getter.
        /// </summary>
        public virtual JSONNode this[int index]
        {
            set { }
        }

        /// <summary>The node's text: a string's contents, a number or bool as text; empty for containers.</summary>
        public virtual string Value
        {
            get { return ""; }
        }

        public virtual void Add(JSONNode item)
        {
        }

        public virtual void Add(string key, JSONNode item)
        {
        }

        public virtual double AsDouble
        {
            get
            {
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return d;
                }
                bool b;
                if (bool.TryParse(Value, out b))
                {
                    return b ? 1 : 0;
                }
                return 0;
            }
        }

        public int AsInt
        {
            get { return (int)AsDouble; }
        }

        public float AsFloat
        {
            get { return (float)AsDouble; }
        }

        public virtual bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b))
                {
                    return b;
                }
                // Text that is neither a bool nor a number, such as "yes", gives false here
                // through AsDouble being 0. SimpleJSON gives true for any non-empty text.
                return AsDouble != 0;
            }
        }

        public virtual JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        /// <summary>True for a missing key's placeholder and for a JSON null.</summary>
        internal virtual bool IsNullLike
        {
            get { return false; }
        }

        internal abstract void Write(StringBuilder sb);

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal static void WriteString(StringBuilder sb, string s)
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
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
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

        public static implicit operator string(JSONNode d)
        {
            return (d is null || d.IsNullLike) ? null : d.Value;
        }

        public static implicit operator JSONNode(int n)
        {
            return new JSONNumber(n);
        }

        public static implicit operator int(JSONNode d)
        {
            return d is null ? 0 : d.AsInt;
        }

        public static implicit operator float(JSONNode d)
        {
            return d is null ? 0 : d.AsFloat;
        }

        public static implicit operator double(JSONNode d)
        {
            return d is null ? 0 : d.AsDouble;
        }

        public static implicit operator JSONNode(bool b)
        {
            return new JSONBool(b);
        }

        public static implicit operator bool(JSONNode d)
        {
            return d is null ? false : d.AsBool;
        }

        /// <summary>
        /// A missing key or a JSON null equals null; against a string the node's text is compared;
        /// otherwise two nodes are equal only when they are the same node.
        /// </summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            bool aNull = a is null || a.IsNullLike;
            bool bNull = b is null || (b is JSONNode && ((JSONNode)b).IsNullLike);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            // Comparing with a string matches on the node's text here, so a JSONString holding "x"
            // equals "x". In SimpleJSON, a node that is not null-like equals only itself, so that
            // comparison is false there.
            if (b is string)
            {
                return !(a is JSONObject) && !(a is JSONArray) && a.Value == (string)b;
            }
            return false;
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class JSONObject : JSONNode
    {
        readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();
        readonly List<string> order = new List<string>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                if (items.TryGetValue(key, out node))
                {
                    return node;
                }
                return new JSONLazyCreator(v => this[key] = v);
            }
            set
            {
                if (value is null || value.IsNullLike)
                {
                    value = new JSONNull();
                }
                if (!items.ContainsKey(key))
                {
                    order.Add(key);
                }
                items[key] = value;
            }
        }

        public override JSONNode this[int index]
        {
            set
            {
                if (index >= 0 && index < order.Count)
                {
                    this[order[index]] = value;
                }
            }
        }

        public override void Add(string key, JSONNode item)
        {
            this[key ?? Guid.NewGuid().ToString()] = item;
        }

        public override void Add(JSONNode item)
        {
            Add(null, item);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < order.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                WriteString(sb, order[i]);
                sb.Append(':');
                items[order[i]].Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();

        /// <summary>Storing past the end appends.</summary>
        public override JSONNode this[int index]
        {
            set
            {
                if (value is null || value.IsNullLike)
                {
                    value = new JSONNull();
                }
                if (index < 0 || index >= items.Count)
                {
                    items.Add(value);
                }
                else
                {
                    items[index] = value;
                }
            }
        }

        /// <summary>On an array a key is ignored: the value is appended.</summary>
        public override JSONNode this[string key]
        {
            get { return new JSONLazyCreator(v => Add(v)); }
            set { Add(value); }
        }

        public override void Add(JSONNode item)
        {
            this[-1] = item;
        }

        public override void Add(string key, JSONNode item)
        {
            Add(item);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                items[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONString : JSONNode
    {
        string data;

        public JSONString(string data)
        {
            this.data = data ?? "";
        }

        public override string Value
        {
            get { return data; }
        }

        internal override void Write(StringBuilder sb)
        {
            WriteString(sb, data);
        }
    }

    public class JSONNumber : JSONNode
    {
        double data;

        public JSONNumber(double data)
        {
            this.data = data;
        }

        public override string Value
        {
            get
            {
                if (data == Math.Floor(data) && Math.Abs(data) < 9e18)
                {
                    return ((long)data).ToString(CultureInfo.InvariantCulture);
                }
                return data.ToString("R", CultureInfo.InvariantCulture);
            }
        }

        public override double AsDouble
        {
            get { return data; }
        }

        internal override void Write(StringBuilder sb)
        {
            if (double.IsNaN(data) || double.IsInfinity(data))
            {
                sb.Append("null");
                return;
            }
            sb.Append(Value);
        }
    }

    public class JSONBool : JSONNode
    {
        bool data;

        public JSONBool(bool data)
        {
            this.data = data;
        }

        public override string Value
        {
            get { return data ? "true" : "false"; }
        }

        public override bool AsBool
        {
            get { return data; }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(Value);
        }
    }

    /// <summary>
    /// Value is left as the base empty text here, while SimpleJSON's null node gives "null".
    /// Casting to string gives null in both.
    /// </summary>
    public class JSONNull : JSONNode
    {
        internal override bool IsNullLike
        {
            get { return true; }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append("null");
        }
    }

    /// <summary>
    /// What a missing key or index reads as: equals null, reads as empty/zero/false, and on the first
    /// store into it (or AsArray) becomes a real container attached to its parent.
    /// </summary>
    internal class JSONLazyCreator : JSONNode
    {
        readonly Action<JSONNode> attach;
        JSONNode made;

        internal JSONLazyCreator(Action<JSONNode> attach)
        {
            this.attach = attach;
        }

        T Make<T>() where T : JSONNode, new()
        {
            if (made == null)
            {
                made = new T();
                if (attach != null)
                {
                    attach(made);
                }
            }
            return made as T;
        }

        internal override bool IsNullLike
        {
            get { return made == null; }
        }

        public override JSONNode this[string key]
        {
            get { return made != null ? made[key] : new JSONLazyCreator(v => Make<JSONObject>()[key] = v); }
            set { Make<JSONObject>()[key] = value; }
        }

        public override JSONNode this[int index]
        {
            set { Make<JSONArray>()[index] = value; }
        }

        public override void Add(JSONNode item)
        {
            Make<JSONArray>().Add(item);
        }

        public override void Add(string key, JSONNode item)
        {
            Make<JSONObject>().Add(key, item);
        }

        public override JSONArray AsArray
        {
            get { return Make<JSONArray>(); }
        }

        internal override void Write(StringBuilder sb)
        {
            if (made != null)
            {
                made.Write(sb);
            }
            else
            {
                sb.Append("null");
            }
        }
    }
}
