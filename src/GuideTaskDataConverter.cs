/*
 * Deserializes a guide task from a JSON object by walking its tokens one at a time and matching
 * each property name by hand. The condition names (level, guildLevel, storyId, buildingId,
 * bagItemInfo, heroEquipmentInfo) fill a ConditionConfig attached to the task, and every other
 * recognised name goes onto the task itself. The converter only reads: CanWrite is false and
 * WriteJson throws. Create separately maps a parsed JObject's type value to the matching task
 * class.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Base;

public class GuideTaskDataConverter : JsonConverter
{
    /// <summary>
    /// The serializer does not reach this because CanWrite returns false; a direct call always
    /// throws.
    /// </summary>
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        throw new NotSupportedException("CustomCreationConverter should only be used while deserializing.");
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        // A JSON null yields null instead of an empty task.
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }

        // Always builds a GuideBattleTask, whatever the type value says. Create's assignment shows
        // it is a GuideTaskData, which fits the type CanConvert claims.
        GuideBattleTask target = new GuideBattleTask();
        ConditionConfig conditionConfig = new ConditionConfig();
        // The ConditionConfig is attached up front, so even an object with no condition fields
        // comes back with a default-filled, non-null conditionConfig.
        target.conditionConfig = conditionConfig;
        // The reader starts on the object's StartObject, which is not a PropertyName, so the first
        // pass only advances. Example: {"id":5,"level":10} sets target.id to 5, then
        // conditionConfig.level to 10, then stops on EndObject; {} stops after one Read.
        do
        {
            // Only property names are matched, and each branch's ReadAs call moves the reader onto
            // the value. A scalar value under an unknown name is passed over by the next Read. A
            // repeated name overwrites the earlier value.
            if (reader.TokenType.Equals(JsonToken.PropertyName))
            {
                // The negated checks nest, so each name is tested in turn and the first match is
                // handled in its else branch; the six condition names are tested first.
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
                                            if (!reader.Value.Equals("type"))
                                            {
                                                if (!reader.Value.Equals("page"))
                                                {
                                                    if (!reader.Value.Equals("action"))
                                                    {
                                                        if (!reader.Value.Equals("preGuideId"))
                                                        {
                                                            if (!reader.Value.Equals("levelLimit"))
                                                            {
                                                                if (!reader.Value.Equals("storyLimitId"))
                                                                {
                                                                    if (!reader.Value.Equals("battleType"))
                                                                    {
                                                                        if (!reader.Value.Equals("battleStoryId"))
                                                                        {
                                                                            if (!reader.Value.Equals("battleCastType"))
                                                                            {
                                                                                if (!reader.Value.Equals("battleWaveIndex"))
                                                                                {
                                                                                    if (!reader.Value.Equals("battleSkillId"))
                                                                                    {
                                                                                        if (!reader.Value.Equals("battlePlayerId"))
                                                                                        {
                                                                                            if (!reader.Value.Equals("battleIsAttack"))
                                                                                            {
                                                                                                // battleResult is the last name tested; any other
                                                                                                // property name falls through every check and sets
                                                                                                // nothing.
                                                                                                if (reader.Value.Equals("battleResult"))
                                                                                                {
                                                                                                    // ReadAsInt32 returns int?, so a JSON null here
                                                                                                    // makes the cast throw InvalidOperationException;
                                                                                                    // the same holds for the other int, bool and enum
                                                                                                    // casts.
                                                                                                    target.battleResult = (int)reader.ReadAsInt32();
                                                                                                }
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                target.battleIsAttack = (bool)reader.ReadAsBoolean();
                                                                                            }
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            target.battlePlayerId = (int)reader.ReadAsInt32();
                                                                                        }
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        target.battleSkillId = (int)reader.ReadAsInt32();
                                                                                    }
                                                                                }
                                                                                else
                                                                                {
                                                                                    target.battleWaveIndex = (int)reader.ReadAsInt32();
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                // Enum fields take the raw integer; a number with no
                                                                                // matching enum member is still stored.
                                                                                target.battleCastType = (GuideBattleType)reader.ReadAsInt32();
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            target.battleStoryId = (int)reader.ReadAsInt32();
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // battleType and battleCastType use different enums,
                                                                        // TBBattleType and GuideBattleType, though both are
                                                                        // read from plain integers.
                                                                        target.battleType = (TBBattleType)reader.ReadAsInt32();
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    target.storyLimitId = (int)reader.ReadAsInt32();
                                                                }
                                                            }
                                                            else
                                                            {
                                                                target.levelLimit = (int)reader.ReadAsInt32();
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // preGuideId, levelLimit and storyLimitId are stored
                                                            // on the task itself, not in conditionConfig.
                                                            target.preGuideId = (int)reader.ReadAsInt32();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        target.action = (int)reader.ReadAsInt32();
                                                    }
                                                }
                                                else
                                                {
                                                    // page is read as a string, so a JSON null leaves it
                                                    // null rather than throwing.
                                                    target.page = reader.ReadAsString();
                                                }
                                            }
                                            else
                                            {
                                                // type sets the task's GuideManager.TaskType, but
                                                // the object built here stays a GuideBattleTask
                                                // regardless of its value.
                                                target.type = (GuideManager.TaskType)reader.ReadAsInt32();
                                            }
                                        }
                                        else
                                        {
                                            target.id = (int)reader.ReadAsInt32();
                                        }
                                    }
                                    else
                                    {
                                        // The value is read as a string holding JSON text and
                                        // converted by JsonUtility.ToObjectFromJS. A null result
                                        // is replaced by the JsonNull singleton, so this branch
                                        // never stores null.
                                        conditionConfig.heroEquipmentInfo = JsonUtility.ToObjectFromJS(reader.ReadAsString());
                                        if (conditionConfig.heroEquipmentInfo == null)
                                        {
                                            conditionConfig.heroEquipmentInfo = JsonNull.GetInstance();
                                        }
                                    }
                                }
                                else
                                {
                                    // Handled the same way as heroEquipmentInfo: the string text
                                    // is converted, and a null result becomes JsonNull.
                                    conditionConfig.bagItemInfo = JsonUtility.ToObjectFromJS(reader.ReadAsString());
                                    if (conditionConfig.bagItemInfo == null)
                                    {
                                        conditionConfig.bagItemInfo = JsonNull.GetInstance();
                                    }
                                }
                            }
                            else
                            {
                                // buildingId is kept as a string, unlike the integer storyId.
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
                        conditionConfig.guildLevel = (int)reader.ReadAsInt32();
                    }
                }
                else
                {
                    // level goes only to conditionConfig; this converter sets no level on the task
                    // itself.
                    conditionConfig.level = (int)reader.ReadAsInt32();
                }
            }

            // Read returns false at the end of input, which ends the loop even without a closing
            // EndObject. Otherwise the loop stops on EndObject and leaves the reader there for the
            // serializer.
            if (!reader.Read())
            {
                break;
            }
        } while (reader.TokenType != JsonToken.EndObject);

        return target;
    }

    /// <summary>
    /// Casts a parsed JObject's type value to GuideManager.TaskType and returns an empty
    /// GuideBattleTask for battle types or a plain GuideTaskData otherwise; objectType is not
    /// consulted.
    /// </summary>
    protected GuideTaskData Create(Type objectType, JObject jObject)
    {
        GuideManager.TaskType type = (GuideManager.TaskType)(int)jObject["type"];
        GuideTaskData data = null;

        if (GuideManager.IsBattleType(type))
        {
            data = new GuideBattleTask();
        }
        else
        {
            data = new GuideTaskData();
        }

        return data;
    }

    /// <summary>
    /// Matches GuideTaskData exactly, not subclasses, so a member declared as GuideBattleTask is
    /// not routed here.
    /// </summary>
    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(GuideTaskData);
    }

    /// <summary>
    /// Returning false makes the serializer write GuideTaskData with its default handling instead
    /// of calling WriteJson.
    /// </summary>
    public override bool CanWrite
    {
        get { return false; }
    }
}
