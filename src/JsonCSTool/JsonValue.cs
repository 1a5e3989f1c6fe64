/*
 * Holds a mutable JSON tree: value_ carries a Dictionary<string, object> for objects, a
 * List<object> for arrays, or a long, double, bool, string or null for scalars, which are the
 * shapes Parse produces. Parse walks Newtonsoft's token stream through the recursive Read, which
 * builds containers with Add, and ToJson writes the tree back out through the recursive Write.
 * Values entering through the constructor or Add pass through Unwrap, so a JsonValue argument
 * contributes its payload and narrow numeric types widen. Get returns a JsonNull for a missing
 * key, a bad index or the wrong shape, and the typed getters coerce between numbers, bools and
 * strings, falling back to 0.
 */
global using JsonValue = JsonCSTool.JsonValue;
global using JsonNull = JsonCSTool.JsonNull;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace JsonCSTool
{
    public class JsonValue : IEnumerable
    {
        /// <summary>
        /// Public, so a direct assignment bypasses Unwrap; which getters and mutators apply depends
        /// on the runtime type stored here.
        /// </summary>
        public object value_;

        /// <summary>
        /// Leaves value_ null, so the first Add(key, value) or Add(value) turns this into an object
        /// or an array.
        /// </summary>
        public JsonValue()
        {
        }

        public JsonValue(object value)
        {
            value_ = Unwrap(value);
        }

        /// <summary>
        /// Read builds parsed containers from these, so their payloads already have the types that
        /// Get, Add and Write test for.
        /// </summary>
        public static JsonValue Object()
        {
            return new JsonValue(new Dictionary<string, object>());
        }

        public static JsonValue Array()
        {
            return new JsonValue(new List<object>());
        }

        private static object Unwrap(object value)
        {
            JsonValue json = value as JsonValue;
            // The object cast bypasses the overloaded ==, which counts a JsonNull as null; without
            // it a JsonNull would be returned as the payload itself instead of its null value_.
            if ((object)json != null)
                return json.value_;
            // Narrow integers and enums widen to long so the getters and Write only need to test
            // for long, e.g. ITEM_ID.DIAMOND is stored as 1002L.
            if (value is int || value is short || value is byte || value is uint || value is sbyte || value is ushort || value is Enum)
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            // Widening keeps float rounding, e.g. 0.1f is stored as 0.10000000149011612 and
            // written that way, not as 0.1.
            if (value is float)
                return (double)(float)value;
            return value;
        }

        public bool IsNull()
        {
            return value_ == null;
        }

        // A missing key reads as JsonNull, which compares equal to null: callers write both Get(key) == null and Get(key).IsNull().
        public static bool operator ==(JsonValue a, JsonValue b)
        {
            // Only a real null or a JsonNull counts as null here; a plain JsonValue whose value_
            // is null is not == null, so IsNull is needed for that case.
            bool aNull = (object)a == null || a is JsonNull;
            bool bNull = (object)b == null || b is JsonNull;
            // Two non-null wrappers are equal only when they are the same object, so two Get calls
            // for the same key, each returning a new JsonValue, compare unequal.
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(JsonValue a, JsonValue b)
        {
            return !(a == b);
        }

        public bool IsArray()
        {
            return value_ is List<object>;
        }

        public JsonValue Get(string key)
        {
            Dictionary<string, object> dict = value_ as Dictionary<string, object>;
            object value;
            // A key stored with a null value reads like a missing key; HasKey tells them apart.
            // The returned wrapper shares any nested dictionary or list, so Add on it edits this
            // tree in place.
            if (key != null && dict != null && dict.TryGetValue(key, out value) && value != null)
                return new JsonValue(value);
            return new JsonNull();
        }

        public JsonValue Get(int index)
        {
            List<object> list = value_ as List<object>;
            // A negative or out-of-range index, or a payload that is not a list, yields a
            // JsonNull.
            if (list != null && index >= 0 && index < list.Count && list[index] != null)
                return new JsonValue(list[index]);
            return new JsonNull();
        }

        public bool HasKey(string key)
        {
            Dictionary<string, object> dict = value_ as Dictionary<string, object>;
            // True even when the key holds null, unlike Get, which returns a JsonNull for it.
            return dict != null && key != null && dict.ContainsKey(key);
        }

        public string[] GetKeys()
        {
            Dictionary<string, object> dict = value_ as Dictionary<string, object>;
            // Arrays and scalars have no keys, so they give an empty array.
            if (dict == null)
                return new string[0];
            string[] keys = new string[dict.Count];
            dict.Keys.CopyTo(keys, 0);
            return keys;
        }

        public int GetLength()
        {
            if (value_ is List<object>)
                return ((List<object>)value_).Count;
            if (value_ is Dictionary<string, object>)
                return ((Dictionary<string, object>)value_).Count;
            // Scalars count as 0, including strings, whose character length is not reported.
            return 0;
        }

        public void Add(string key, object value)
        {
            Dictionary<string, object> dict = value_ as Dictionary<string, object>;
            // Add with a key on an array or scalar discards that payload and replaces it with an
            // empty dictionary.
            if (dict == null)
            {
                dict = new Dictionary<string, object>();
                value_ = dict;
            }
            // The indexer overwrites an existing key, so a repeated key keeps its last value; a
            // null key throws ArgumentNullException.
            dict[key] = Unwrap(value);
        }

        public void Add(object value)
        {
            List<object> list = value_ as List<object>;
            // Add without a key on an object or scalar likewise discards it for an empty list.
            if (list == null)
            {
                list = new List<object>();
                value_ = list;
            }
            list.Add(Unwrap(value));
        }

        public void Remove(string key)
        {
            Dictionary<string, object> dict = value_ as Dictionary<string, object>;
            // A missing key, a null key or a non-object payload makes this a no-op.
            if (dict != null && key != null)
                dict.Remove(key);
        }

        public IEnumerator GetEnumerator()
        {
            // Objects enumerate their values only, with keys dropped, each in a new wrapper;
            // scalars yield nothing.
            if (value_ is Dictionary<string, object>)
            {
                foreach (object value in ((Dictionary<string, object>)value_).Values)
                    yield return new JsonValue(value);
            }
            else if (value_ is List<object>)
            {
                foreach (object value in (List<object>)value_)
                    yield return new JsonValue(value);
            }
        }

        public int GetInt()
        {
            // The int cast is unchecked by default, so out-of-range values wrap, e.g. 4294967297
            // becomes 1.
            return (int)GetLong();
        }

        public long GetLong()
        {
            if (value_ is long)
                return (long)value_;
            // A double truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
            if (value_ is double)
                return (long)(double)value_;
            if (value_ is bool)
                return (bool)value_ ? 1 : 0;
            string text = value_ as string;
            long result;
            if (text != null && long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            // Strings that are not plain integers go through GetDouble, so "3.7" gives 3 and "abc"
            // gives 0.
            return (long)GetDouble();
        }

        public ulong GetULong()
        {
            // Reinterprets the bits, so -1 becomes 18446744073709551615.
            return (ulong)GetLong();
        }

        public float GetFloat()
        {
            return (float)GetDouble();
        }

        public double GetDouble()
        {
            if (value_ is double)
                return (double)value_;
            if (value_ is long)
                return (long)value_;
            if (value_ is bool)
                return (bool)value_ ? 1 : 0;
            string text = value_ as string;
            double result;
            // Invariant culture makes "1.5" parse the same in any locale; containers, null and
            // non-numeric strings give 0.
            if (text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return result;
            return 0;
        }

        public bool GetBoolean()
        {
            if (value_ is bool)
                return (bool)value_;
            if (value_ is string)
                return string.Equals((string)value_, "true", StringComparison.OrdinalIgnoreCase) || GetDouble() != 0;
            return GetDouble() != 0;
        }

        public string GetString()
        {
            // Null gives an empty string here but "null" from ToString; strings come back without
            // quotes, anything else as compact JSON text.
            if (value_ == null)
                return string.Empty;
            if (value_ is string)
                return (string)value_;
            return ToJson();
        }

        public override string ToString()
        {
            if (value_ is string)
                return (string)value_;
            return ToJson();
        }

        public string ToJson()
        {
            StringBuilder sb = new StringBuilder();
            // The output is compact, with no whitespace, and object entries follow dictionary
            // enumeration order.
            Write(sb, value_);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, object value)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is List<object>)
            {
                List<object> list = (List<object>)value;
                sb.Append('[');
                for (int i = 0; i < list.Count; ++i)
                {
                    if (i > 0)
                        sb.Append(',');
                    Write(sb, list[i]);
                }
                sb.Append(']');
            }
            else if (value is Dictionary<string, object>)
            {
                sb.Append('{');
                bool first = true;
                foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)value)
                {
                    if (!first)
                        sb.Append(',');
                    first = false;
                    // JsonConvert.ToString quotes and escapes the key, e.g. a"b becomes "a\"b".
                    sb.Append(JsonConvert.ToString(pair.Key)).Append(':');
                    Write(sb, pair.Value);
                }
                sb.Append('}');
            }
            else if (value is bool)
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (value is long)
            {
                sb.Append(((long)value).ToString(CultureInfo.InvariantCulture));
            }
            else if (value is double)
            {
                // The "R" format prints enough digits for the text to parse back to the same
                // double.
                sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else
            {
                // Strings, and any other payload type through its ToString, are written as quoted,
                // escaped JSON strings.
                sb.Append(JsonConvert.ToString(value.ToString()));
            }
        }

        public static JsonValue Parse(string text)
        {
            // Null or empty text gives a JsonNull without creating a reader.
            if (string.IsNullOrEmpty(text))
                return new JsonNull();
            using (JsonTextReader reader = new JsonTextReader(new StringReader(text)))
            {
                // Without this, Newtonsoft turns date-like strings into DateTime, which Write
                // would emit in a different text form.
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                // The first Read moves onto the first token, as Read requires; text with no token
                // gives a JsonNull, and text after the first value is never read.
                if (!reader.Read())
                    return new JsonNull();
                return Read(reader);
            }
        }

        private static JsonValue Read(JsonReader reader)
        {
            // The reader is left on the value's last token, such as EndObject or the scalar
            // itself, so the callers' loops advance with their next Read.
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    JsonValue obj = Object();
                    while (reader.Read() && reader.TokenType != JsonToken.EndObject)
                    {
                        // In an object the current token is a property name whose Value is the
                        // key; the following Read moves onto that key's value.
                        string key = (string)reader.Value;
                        reader.Read();
                        obj.Add(key, Read(reader));
                    }
                    return obj;
                case JsonToken.StartArray:
                    JsonValue arr = Array();
                    while (reader.Read() && reader.TokenType != JsonToken.EndArray)
                        arr.Add(Read(reader));
                    return arr;
                case JsonToken.Integer:
                    // Integer tokens that do not arrive as a long are stored as double.
                    if (reader.Value is long)
                        return new JsonValue((long)reader.Value);
                    return new JsonValue(Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture));
                case JsonToken.Float:
                    return new JsonValue(Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture));
                case JsonToken.String:
                    return new JsonValue((string)reader.Value);
                case JsonToken.Boolean:
                    return new JsonValue((bool)reader.Value);
                case JsonToken.Comment:
                    // A comment is skipped and the following token is read as the value instead.
                    reader.Read();
                    return Read(reader);
                default:
                    // A JSON null lands here; Add then unwraps the JsonNull to null, so the key
                    // exists for HasKey while Get returns a JsonNull.
                    return new JsonNull();
            }
        }
    }

    /// <summary>
    /// Marks an absent or null value; its value_ stays null, and since == treats every JsonNull
    /// alike, it does not matter whether the shared instance or one from Get is compared.
    /// </summary>
    public class JsonNull : JsonValue
    {
        private static JsonNull instance_ = new JsonNull();

        public static JsonNull GetInstance()
        {
            return instance_;
        }
    }
}
