/*
 * Tracks one fishing session: key, scene, score, cannon rate, bullets, time, treasure count and
 * catches per fish id. Init starts a session from scene config, and Load restores one from JSON
 * written by Save or SetupSave. Gameplay then calls DecBullets, CutDownTime, IncFishCount and
 * AddScore. Numeric state passes through Encode and Decode on each write and read; both return
 * their input, so the fields hold plain values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class FishInfo {
    /// <summary>
    /// These JSON keys are shared by Save, Load and SetupSave; MAX_TIME_KEY carries the remaining
    /// time, not a fixed maximum.
    /// </summary>
    public static string INFO_KEY_KEY = "id";
    public static string SCENE_KEY = "sceneId";
    public static string SCORE_KEY = "score";
    public static string CANNON_RATE_KEY = "cannonRate";
    public static string REMAIN_BULLET_KEY = "remainBullet";
    public static string FISH_COUNTS_KEY = "fishs";
    public static string TREASURE_COUNT_KEY = "treasureCount";
    public static string MAX_TIME_KEY = "maxFishTime";
    public static string USED_BULLET_KEY = "usedBullet";
    public static string USED_FISH_TIME_KEY = "usedFishTime";
    private string key_;
    private int sceneId_;
    private int score_;
    private int remainBullet_;
    private int treasureCount_;
    private float remainTime_;
    private JsonValue material_;
    private int usedBullet_;
    private float usedTime_;
    private Dictionary<int, int> fishCountMap_ = new Dictionary<int, int>();
    /// <summary>
    /// A random value from 234 to 9999, drawn again in Init and Load and appended by GetCheckInfo.
    /// </summary>
    private int redundancy_ = 0;
    private float cannonRate_ = 1.0f;
    public void Init(FishSceneConfig fishSceneConfig , string key , float cannonRate)
    {
        key_ = key;
        sceneId_ = fishSceneConfig.id_;
        fishCountMap_.Clear();
        redundancy_ = UnityEngine.Random.Range(234, 10000);
        remainBullet_ = fishSceneConfig.bulletMaxCount_;
        remainBullet_ = Encode(remainBullet_);
        cannonRate_ = cannonRate;
        score_ = Encode(0);
        treasureCount_ = fishSceneConfig.treasureCount_;
        remainTime_ = Encode((float)fishSceneConfig.maxFishTime_);
        // remainBullet_ has just been set to the maximum, so used bullets and used time both start
        // at 0; a max of 100 gives 100 left and 0 used.
        usedBullet_ = fishSceneConfig.bulletMaxCount_ - remainBullet_;
        usedTime_ = Encode((float)fishSceneConfig.maxFishTime_) - remainTime_;
    }

    public void Load(JsonValue json)
    {
        redundancy_ = UnityEngine.Random.Range(234, 10000);
        key_ = json.Get(INFO_KEY_KEY).GetString();
        sceneId_ = json.Get(SCENE_KEY).GetInt();
        score_ = Encode(json.Get(SCORE_KEY).GetInt());
        cannonRate_ = json.Get(CANNON_RATE_KEY).GetFloat();
        treasureCount_ = json.Get(TREASURE_COUNT_KEY).GetInt();
        // A rate above 2 is set to 0, which the next check turns into 1, so both 3 and 0.05 load
        // as 1.
        if (cannonRate_ > 2)
        {
            BJDebug.LogError("fake cannon rate");
            cannonRate_ = 0;
        }
        if (cannonRate_ < 0.1f)
        {
            cannonRate_ = 1;
        }
        remainBullet_ = Encode(json.Get(REMAIN_BULLET_KEY).GetInt());
        remainTime_ =  Encode(json.Get(MAX_TIME_KEY).GetFloat());
        // GetRemainTime truncates to int, so any saved time under 1 second, such as 0.5, counts as
        // none and is reset to 240 seconds.
        if (IsNoTime())
        {
            remainTime_ = Encode(240f);
        }
        usedBullet_ = Encode(json.Get(USED_BULLET_KEY).GetInt());
        usedTime_ = Encode(json.Get(USED_FISH_TIME_KEY).GetFloat());
        JsonValue fishCount = json.Get(FISH_COUNTS_KEY);
        fishCountMap_.Clear();
        if (fishCount.IsNull())
        {
            return;
        }
        string[] keys = fishCount.GetKeys();
        foreach(string strKey in keys)
        {
             int key = Encode(int.Parse(strKey));
                int value = Encode( fishCount.Get(strKey).GetInt());
                fishCountMap_[key] = value;
            
        }
    }

    /// <summary>
    /// Builds the JSON for a new session from scene config, with zero used bullets and zero used
    /// time; score, cannon rate, treasure count and catches are left out.
    /// </summary>
    public static JsonValue SetupSave(string key,int sceneId)
    {
        var fishSceneConfig = FishConfigManager.GetInstance().GetSceneConfig(sceneId);
        JsonValue json = new JsonValue();
        json.Add(INFO_KEY_KEY,key);
        json.Add(SCENE_KEY, fishSceneConfig.id_);
        json.Add(MAX_TIME_KEY, (float)fishSceneConfig.maxFishTime_);
        json.Add(REMAIN_BULLET_KEY,fishSceneConfig.bulletMaxCount_);
        json.Add(USED_BULLET_KEY, 0);
        json.Add(USED_FISH_TIME_KEY, 0);
        return json;
    }

    public JsonValue Save()
    {
        JsonValue json = new JsonValue();
        json.Add(INFO_KEY_KEY,key_);
        json.Add(SCENE_KEY, sceneId_);
        json.Add(CANNON_RATE_KEY, cannonRate_);
        json.Add(SCORE_KEY, Decode(score_));
        json.Add(REMAIN_BULLET_KEY, Decode(remainBullet_));
        json.Add(TREASURE_COUNT_KEY, treasureCount_);
        json.Add(MAX_TIME_KEY, Decode(remainTime_));
        json.Add(USED_BULLET_KEY, Decode(usedBullet_));
        json.Add(USED_FISH_TIME_KEY, Decode(usedTime_));
        // Catches are written keyed by fish id as a string, such as {"7": 2}, and zero counts are
        // skipped.
        JsonValue fishCount = new JsonValue();
        foreach (KeyValuePair<int, int> pair in fishCountMap_)
        {
            int value = Decode(pair.Value);
            if (value == 0)
            {
                continue;
            }
            fishCount.Add(Decode(pair.Key).ToString(),value);
        }
        json.Add(FISH_COUNTS_KEY, fishCount);
        return json;
    }

    public string GetCheckInfo()
    {
        StringBuilder builder = new StringBuilder();
        // Fields and catch pairs are appended with no separators, and the random redundancy_ comes
        // last, so the string differs after each Init or Load even when the state is equal.
        builder.Append(sceneId_);
        builder.Append(score_);
        builder.Append(cannonRate_);
        builder.Append(remainBullet_);
        builder.Append(treasureCount_);
        builder.Append(usedBullet_);
        foreach(KeyValuePair<int, int> pair in fishCountMap_)
        {
            builder.Append(pair.Key);
            builder.Append(pair.Value);
        }
        builder.Append(redundancy_);
        return builder.ToString();
    }

    public int GetRemainBullet()
    {
        return Decode(remainBullet_);
    }

    public int GetFishCount(int id)
    {
        // Keys are stored encoded as well, so a lookup encodes the id first.
        int key = Encode(id);
        if (fishCountMap_.ContainsKey(key))
        {
            return Decode(fishCountMap_[key]);
        }
        return 0;
    }

    public int IncFishCount(int id)
    {
        int key = Encode(id);
        if (fishCountMap_.ContainsKey(key))
        {
            int val = Decode(fishCountMap_[key]) + 1;
            fishCountMap_[key] = Encode(val);
        }
        else
        {
            fishCountMap_[key] = Encode(1);
        }
        return Decode(fishCountMap_[key]);
    }
    public int GetSceneId()
    {
        return sceneId_;
    }

    public string GetKey()
    {
        return key_;
    }

    public int GetScore()
    {
        return Decode(score_);
    }

    public float GetCannonRate()
    {
        return cannonRate_;
    }

    public int GetUsedBullet()
    {
        return usedBullet_;
    }

    public long GetUsedTime()
    {
        // Truncates toward zero, so 12.7 seconds gives 12.
        return (long)usedTime_;
    }

    public int AddScore(int score)
    {
        int scoreAdd = GetScore() + score;
        score_ = Encode(scoreAdd);
        return scoreAdd;
    }

    private int Decode(int value)
    {
        return value;
    }

    private int Encode(int value)
    {
        return value;
    }

    private float Decode(float value)
    {
        return value;
    }

    private float Encode(float value)
    {
        return value;
    }

    public int GetTreasureCount()
    {
        return treasureCount_;
    }

    public void DecTreasureCount()
    {
        treasureCount_--;
    }

    public bool IsFinish()
    {
        // The session ends on bullets alone; time is checked separately by IsNoTime.
        return GetRemainBullet() <= 0;
    }

    public void DecBullets()
    {
        // Each shot moves one bullet from remaining to used, so 100 left and 0 used becomes 99 and
        // 1.
        remainBullet_ = Encode(GetRemainBullet() - 1);
        usedBullet_ = Encode(GetUsedBullet() + 1);
    }

    public int GetRemainTime()
    {
        return (int)Decode(remainTime_);
    }

    /// <summary>
    /// Time moves from remaining to used by deltaTime, so their sum stays at the starting maximum
    /// apart from float rounding.
    /// </summary>
    public void CutDownTime(float deltaTime)
    {
        float value = Decode(remainTime_);
        value -= deltaTime;
        remainTime_ = Encode(value);
        float usedValue = Decode(usedTime_);
        usedValue += deltaTime;
        usedTime_ = Encode(usedValue);
    }

    /// <summary>
    /// Clears the key, catches, bullets and times, but keeps the scene id, score, cannon rate and
    /// treasure count.
    /// </summary>
    public void SetNull()
    {
        key_ = string.Empty;
        fishCountMap_.Clear();
        remainBullet_ = Encode(0);
        remainTime_ = Encode(0);
        usedBullet_ = Encode(0);
        usedTime_ = Encode(0);
    }

    public void SetNoTime()
    {
        // Zeroes bullets and remaining time, so IsFinish and IsNoTime both become true; the used
        // counts are kept.
        remainBullet_ = Encode(0);
        remainTime_ = Encode(0);
    }
    public bool IsNoTime()
    {
        return GetRemainTime() <= 0;
    }
}
