/*
 * Stores a list of ints as a JSON string that contains the array's JSON text, and reads it back
 * from that form.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Base;

public class ListIntConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        // Serializes the list first and writes the result as one string value, so [1,2] becomes
        // the string "[1,2]".
        writer.WriteValue(JsonConvert.SerializeObject(value));
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }

        try
        {
            // Only a string token is accepted; a bare JSON array or number falls through to the
            // unexpected-token exception below.
            if (reader.TokenType == JsonToken.String)
            {
                List<int> list = JsonConvert.DeserializeObject<List<int>>(reader.Value.ToString());
                // A string whose JSON text is null, such as "null", yields an empty list rather
                // than null.
                if (list == null)
                {
                    list = new List<int>();
                }

                return list;
            }
        }
        catch (Exception)
        {
            throw new Exception(String.Format("Error converting type {0} value {1} to destin type '{2}'", reader.TokenType, reader.Value, objectType));
        }
        throw new Exception(String.Format("Unexpected token {0} when parsing enum", reader.TokenType));
    }

    /// <summary>
    /// Accepts every type, so which members it handles depends only on where it is attached.
    /// </summary>
    public override bool CanConvert(Type objectType)
    {
        return true;
    }
}
