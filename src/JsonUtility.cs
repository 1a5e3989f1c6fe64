/*
 * Static helpers around JsonValue: parsing text with a fallback, null-safe serializing, reading
 * typed fields by key with a default, copying JSON arrays into typed lists, and escaping or
 * unescaping text for JavaScript string literals. Every Get reader uses the same guard through
 * IsNull, so a missing object, a missing key and a JSON null each give the default value. The copy
 * helpers clear the target list first and read elements through JsonValue's GetLength and
 * Get(int).
 */
using System.Collections.Generic;
using System.Text;

public static class JsonUtility
{
    /// <summary>
    /// Malformed text gives a JsonNull object instead of an exception, but only when the exception
    /// is a Newtonsoft.Json.JsonException; any other exception type still reaches the caller.
    /// </summary>
    public static JsonValue ToObject(string text)
    {
        try
        {
            return JsonValue.Parse(text);
        }
        catch (Newtonsoft.Json.JsonException)
        {
            return new JsonNull();
        }
    }

    public static JsonValue ToObjectFromJS(string text)
    {
        // Null or empty text gives a C# null, not the JsonNull that ToObject returns for malformed
        // text, so callers can meet two different empty results.
        if (string.IsNullOrEmpty(text))
            return null;
        return ToObject(text);
    }

    public static string ToString(JsonValue json)
    {
        // A C# null serializes to the literal text null, as in JSON, instead of throwing.
        if (json == null)
            return "null";
        return json.ToJson();
    }

    /// <summary>
    /// Produces exactly the same text as ToString; no extra escaping happens here.
    /// </summary>
    public static string ToStringForJS(JsonValue json)
    {
        return ToString(json);
    }

    public static bool IsNull(JsonValue json)
    {
        return json == null || json.IsNull();
    }

    /// <summary>
    /// Example: for {"hp":5}, GetInt(json, "hp") is 5, GetInt(json, "mp", 7) is 7, and for
    /// {"hp":null} the result is the default 0.
    /// </summary>
    public static int GetInt(JsonValue json, string key, int defaultValue = 0)
    {
        if (IsNull(json) || !json.HasKey(key) || json.Get(key).IsNull())
            return defaultValue;
        return json.Get(key).GetInt();
    }

    /// <summary>
    /// Reads key if it exists, else otherKey. Unlike GetInt, a present key is read without checking
    /// its value for JSON null, and no default can be passed; the fallback uses GetInt's default of
    /// 0. Example: {"b":5} with keys a and b gives 5, and {} gives 0.
    /// </summary>
    public static int GetIntOr(JsonValue json, string key, string otherKey)
    {
        if (!IsNull(json) && json.HasKey(key))
            return json.Get(key).GetInt();
        return GetInt(json, otherKey);
    }

    public static long GetLong(JsonValue json, string key, long defaultValue = 0)
    {
        if (IsNull(json) || !json.HasKey(key) || json.Get(key).IsNull())
            return defaultValue;
        return json.Get(key).GetLong();
    }

    public static float GetFloat(JsonValue json, string key, float defaultValue = 0)
    {
        if (IsNull(json) || !json.HasKey(key) || json.Get(key).IsNull())
            return defaultValue;
        return json.Get(key).GetFloat();
    }

    public static double GetDouble(JsonValue json, string key, double defaultValue = 0)
    {
        if (IsNull(json) || !json.HasKey(key) || json.Get(key).IsNull())
            return defaultValue;
        return json.Get(key).GetDouble();
    }

    public static bool GetBoolean(JsonValue json, string key, bool defaultValue = false)
    {
        if (IsNull(json) || !json.HasKey(key) || json.Get(key).IsNull())
            return defaultValue;
        return json.Get(key).GetBoolean();
    }

    public static string GetString(JsonValue json, string key, string defaultValue = "")
    {
        if (IsNull(json) || !json.HasKey(key) || json.Get(key).IsNull())
            return defaultValue;
        return json.Get(key).GetString();
    }

    public static void CopyJsonToIntList(JsonValue json, List<int> list)
    {
        // Clearing first means a null or JSON-null input leaves the list empty instead of keeping
        // old entries.
        list.Clear();
        for (int i = 0; !IsNull(json) && i < json.GetLength(); ++i)
            list.Add(json.Get(i).GetInt());
    }

    public static void CopyJsonToFloatList(JsonValue json, List<float> list)
    {
        list.Clear();
        for (int i = 0; !IsNull(json) && i < json.GetLength(); ++i)
            list.Add(json.Get(i).GetFloat());
    }

    public static void CopyJsonToStringList(JsonValue json, List<string> list)
    {
        list.Clear();
        for (int i = 0; !IsNull(json) && i < json.GetLength(); ++i)
            list.Add(json.Get(i).GetString());
    }

    public static string EscapeJavascriptString(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        // Each backslash, double quote, single quote, newline, carriage return and tab becomes a
        // two-character escape; every other character, including other control characters, is
        // copied unchanged. Example: a"b becomes a\"b.
        StringBuilder sb = new StringBuilder(text.Length);
        foreach (char c in text)
        {
            switch (c)
            {
                case '\\': sb.Append("\\\\"); break;
                case '"': sb.Append("\\\""); break;
                case '\'': sb.Append("\\'"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default: sb.Append(c); break;
            }
        }
        return sb.ToString();
    }

    public static string UnEscapeJavascriptString(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            // A backslash that is the last character has nothing to escape and is kept literally.
            if (c != '\\' || i + 1 >= text.Length)
            {
                sb.Append(c);
                continue;
            }
            // The pre-increment consumes the escaped character, so the loop's own ++i moves past
            // it.
            c = text[++i];
            switch (c)
            {
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'u':
                    int code;
                    if (i + 4 < text.Length && int.TryParse(text.Substring(i + 1, 4), System.Globalization.NumberStyles.HexNumber, null, out code))
                    {
                        sb.Append((char)code);
                        i += 4;
                    }
                    else
                    {
                        // When the digits are missing or not hex, only the u is appended and the
                        // backslash is dropped; the following characters are then read as plain
                        // text.
                        sb.Append(c);
                    }
                    break;
                // Any other escaped character is kept without its backslash, so \\ gives \, \"
                // gives " and \' gives '; this makes the method undo EscapeJavascriptString for
                // every input string.
                default: sb.Append(c); break;
            }
        }
        return sb.ToString();
    }
}
