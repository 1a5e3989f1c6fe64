/*
 * Deserializes a navigation step from a JSON object with the same hand-driven token walk as
 * GuideTaskDataConverter, filling a NavigationStepData and the ConditionConfig attached to it.
 * Unlike that converter, it stores level and guildLevel on both the step and its conditionConfig.
 * Writing is disabled: CanWrite is false and WriteJson throws. CopyReaderForObject builds a reader
 * over a JObject that carries the source reader's parsing settings.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Base;

public class NavigationStepDataConverter : JsonConverter
{
    /// <summary>
    /// The serializer does not reach this since CanWrite is false; calling it directly always
    /// throws.
    /// </summary>
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        throw new NotSupportedException("CustomCreationConverter should only be used while deserializing.");
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }

        // A fresh ConditionConfig is attached before any token is read, so the returned step
        // always has one, even for {}.
        NavigationStepData target = new NavigationStepData();
        ConditionConfig conditionConfig = new ConditionConfig();
        target.conditionConfig = conditionConfig;
        // Starts on StartObject and advances one token per pass; each matched name's ReadAs call
        // consumes its value. Example: {"level":3,"isOpen":true} sets level 3 on both the step and
        // its config, sets isOpen, then stops at EndObject.
        do
        {
            if (reader.TokenType.Equals(JsonToken.PropertyName))
            {
                // Nested negated checks test names in order, and the first match is handled in its
                // else branch. btnType is the last name tried, so any other name sets nothing.
                if (!reader.Value.Equals("level"))
                {
                    if (!reader.Value.Equals("guildLevel"))
                    {
                        if (!reader.Value.Equals("storyId"))
                        {
                            if (!reader.Value.Equals("buildingId"))
                            {
                                if (!reader.Value.Equals("bagItemInfo"))
                                {
                                    if (!reader.Value.Equals("heroEquipmentInfo"))
                                    {
                                        if (!reader.Value.Equals("id"))
                                        {
                                            if (!reader.Value.Equals("path"))
                                            {
                                                if (!reader.Value.Equals("pathDesc"))
                                                {
                                                    if (!reader.Value.Equals("isOpen"))
                                                    {
                                                        if (reader.Value.Equals("btnType"))
                                                        {
                                                            // A JSON null for btnType, or for any other int or
                                                            // bool field, makes the nullable cast throw
                                                            // InvalidOperationException.
                                                            target.btnType = (int)reader.ReadAsInt32();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        target.isOpen = (bool)reader.ReadAsBoolean();
                                                    }
                                                }
                                                else
                                                {
                                                    // path and pathDesc are read with ReadAsString, so a
                                                    // JSON null is kept as null.
                                                    target.pathDesc = reader.ReadAsString();
                                                }
                                            }
                                            else
                                            {
                                                target.path = reader.ReadAsString();
                                            }
                                        }
                                        else
                                        {
                                            target.id = (int)reader.ReadAsInt32();
                                        }
                                    }
                                    else
                                    {
                                        // heroEquipmentInfo and bagItemInfo arrive as strings and
                                        // are converted by JsonUtility.ToObjectFromJS; a null
                                        // result becomes the JsonNull singleton, never null.
                                        conditionConfig.heroEquipmentInfo = JsonUtility.ToObjectFromJS(reader.ReadAsString());
                                        if (conditionConfig.heroEquipmentInfo == null)
                                        {
                                            conditionConfig.heroEquipmentInfo = JsonNull.GetInstance();
                                        }
                                    }
                                }
                                else
                                {
                                    conditionConfig.bagItemInfo = JsonUtility.ToObjectFromJS(reader.ReadAsString());
                                    if (conditionConfig.bagItemInfo == null)
                                    {
                                        conditionConfig.bagItemInfo = JsonNull.GetInstance();
                                    }
                                }
                            }
                            else
                            {
                                // buildingId stays a string; storyId is an integer and reaches
                                // only conditionConfig.
                                conditionConfig.buildingId = reader.ReadAsString();
                            }
                        }
                        else
                        {
                            conditionConfig.storyId = (int)reader.ReadAsInt32();
                        }
                    }
                    else
                    {
                        // guildLevel is copied from the step into conditionConfig, so both hold
                        // the same value after each read of this name.
                        target.guildLevel = (int)reader.ReadAsInt32();
                        conditionConfig.guildLevel = target.guildLevel;
                    }
                }
                else
                {
                    target.level = (int)reader.ReadAsInt32();
                    conditionConfig.level = target.level;
                }
            }

            // Read returning false at the end of input ends the loop early. Otherwise the loop
            // ends on EndObject and leaves the reader on the object's last token.
            if (!reader.Read())
            {
                break;
            }
        } while (reader.TokenType != JsonToken.EndObject);

        return target;
    }

    /// <summary>
    /// Only the exact NavigationStepData type is claimed.
    /// </summary>
    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(NavigationStepData);
    }

    public override bool CanWrite
    {
        get { return false; }
    }

    /// <summary>
    /// Wraps a JObject in its own reader and copies the culture, date, float, depth and
    /// multiple-content settings from the given reader, so tokens read from the JObject are parsed
    /// with the same options.
    /// </summary>
    public static JsonReader CopyReaderForObject(JsonReader reader, JObject jObject)
    {
        JsonReader jObjectReader = jObject.CreateReader();
        jObjectReader.Culture = reader.Culture;
        jObjectReader.DateFormatString = reader.DateFormatString;
        jObjectReader.DateParseHandling = reader.DateParseHandling;
        jObjectReader.DateTimeZoneHandling = reader.DateTimeZoneHandling;
        jObjectReader.FloatParseHandling = reader.FloatParseHandling;
        jObjectReader.MaxDepth = reader.MaxDepth;
        jObjectReader.SupportMultipleContent = reader.SupportMultipleContent;

        return jObjectReader;
    }
}
