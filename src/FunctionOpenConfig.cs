/*
 * Holds one function-open entry read from JSON. It carries the story id that FunOpenManager keys
 * it by, language keys for the name and description, and the function id that also names the icon
 * sprite. It also holds a comma-separated guide task id string and two flags, each true only when
 * its integer field is above zero.
 */
using UnityEngine;
using Base;

public class FunctionOpenConfig
{
    private int mStoryId;
    private bool mIsForceGuide;
    private string mFunOpenNameKey;
    private string mFunOpenKey;
    private int mFunOpenId;
    private string mGuideTaskId;
    private bool mBackToMainScene;

    public FunctionOpenConfig(JsonValue json)
    {
        mStoryId = json.Get("storyId").GetInt();
        mIsForceGuide = json.Get("isForceGuide").GetInt() > 0;
        mFunOpenNameKey = json.Get("funOpenNameKey").GetString();
        mFunOpenKey = json.Get("funOpenKey").GetString();
        mFunOpenId = json.Get("funOpenId").GetInt();
        mGuideTaskId = json.Get("guideTaskId").GetString();
        mBackToMainScene = json.Get("backToMainScene").GetInt() > 0;
    }

    public int GetStoryId()
    {
        return mStoryId;
    }

    public bool IsForceGuide()
    {
        return mIsForceGuide;
    }

    public string GetFunOpenNameKey()
    {
        return mFunOpenNameKey;
    }

    public string GetFunOpenKey()
    {
        return mFunOpenKey;
    }

    public int GetFunOpenId()
    {
        return mFunOpenId;
    }

    public string GetGuideTaskId()
    {
        return mGuideTaskId;
    }

    public bool IsBackToMainScene()
    {
        return mBackToMainScene;
    }
}
