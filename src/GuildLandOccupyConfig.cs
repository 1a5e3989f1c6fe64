/*
 * Holds one chapter's config read from JSON: the chapter id, the "name" value that log rows use as
 * a language key for the title, and a RewardInfo built from the same object. The parameterless
 * constructor leaves every field at its default.
 */
using System.Collections;using System.Collections.Generic;
using UnityEngine;

public class GuildLandOccupyConfig
{
    private int mChapterId;
    private string mTitle;
    private RewardInfo mRewardInfo;
    public GuildLandOccupyConfig() { }
    public GuildLandOccupyConfig(JsonValue json)
    {
        mChapterId = json.Get("chapterId").GetInt();
        mTitle = json.Get("name").GetString();
        mRewardInfo = new RewardInfo(json);
    }

    public int GetChapterId()
    {
        return mChapterId;
    }
    public string GetTitle()
    {
        return mTitle;
    }
    public RewardInfo GetRewardInfo()
    {
        return mRewardInfo;
    }

}
