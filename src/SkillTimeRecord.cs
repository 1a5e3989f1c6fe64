/*
 * Measures how long each skill's effect plays in battle and writes the latest duration per skill
 * id to the JSON file "SkillTime". Start registers the instance, loads the file into mConfigJson
 * and builds timeMap from skill id to array position, then subscribes to effect and run-back
 * events. A skill event with flag false starts timing. Flag true stops it, subtracts any recorded
 * run-back time, writes that skill's entry and rewrites the whole file.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 程序测试时间统计
/// </summary>
public class SkillTimeRecord : MonoBehaviour
{
    #region 静态

    protected const string TIMER_CONFIG_PATH = "SkillTime";

    /// <summary>
    /// 技能类别
    /// </summary>
    private const string SKILL_ID_KEY = "skill_id_";

    private const string SKILL_REMAIN_TURNS_KEY = "skill_remain_turns_";
    #endregion

    #region 静态
    private static SkillTimeRecord mInstance;

    /// <summary>
    /// Returns null until Start has run on an instance in the scene.
    /// </summary>
    public static SkillTimeRecord GetInstance()
    {
        return mInstance;
    }
    #endregion

    #region 私有

    private JsonValue mConfigJson;
    #endregion
    private Dictionary<int, int> timeMap = new Dictionary<int, int>();
    private void Init()
    {
        timeMap.Clear();
        JsonValue json = BJUtility.ReadJsonFromFile(TIMER_CONFIG_PATH);
        if (null == json)
        {
            mConfigJson = JsonValue.Array();
            return;
        }
        mConfigJson = json.Get("root");

        if (mConfigJson.IsNull())
        {
            mConfigJson = JsonValue.Array();
        }

        for (int i = 0; i < mConfigJson.GetLength(); i++)
        {
            JsonValue item = mConfigJson.Get(i);
            int skillId = item.Get(SKILL_ID_KEY).GetInt();
            // If an id appears twice, the later index wins.
            timeMap[skillId] = i;
        }
    }

    public void AddListener()
    {
        EventNotificationCenter.GetInstance().AddListener<TBSkillEvent, bool>("PLAYING_EFFECT_EVENT", OnSkillEvent);
        EventNotificationCenter.GetInstance().AddListener<float>("battle_run_back", BattleRunBack);
    }
    private void Save()
    {
        JsonValue o = new JsonValue();

        o.Add("root", mConfigJson);

        BJUtility.WriteJsonToFile(o, TIMER_CONFIG_PATH);
    }
    private void Start()
    {
        mInstance = this;
        Init();
        AddListener();

    }

    private float mRunBackTime;
    private const bool isCutDownRunBack = true;
    private void BattleRunBack(float runBackTime)
    {
        // Run-back time is stored only while a timing is active, and each call replaces the
        // previous value.
        if (mStartTime > 0)
        {
            mRunBackTime = runBackTime;
        }
    }

    private float mStartTime = -1;
    private void OnSkillEvent(TBSkillEvent skillEvent, bool flag)
    {
        if (skillEvent == null || skillEvent.GetType() != TBEventType.skill)
        {
            return;
        }
        int skillId = skillEvent.GetEventId();
        if (!flag)//进入状态时，起始点计时。
        {
            mRunBackTime = 0;

            mStartTime = Time.time;
        }
        else if (mStartTime > 0)//存在起始时间时
        {
            //退出状态，停息计时，准备导出
            float withOutRunBackTime = Time.time - mStartTime - mRunBackTime;
            // Resetting to -1 makes a second stop without a new start do nothing.
            mStartTime = -1;

            JsonValue item = new JsonValue();

            BJDebug.Log("run back time is " + mRunBackTime);

            if (timeMap.ContainsKey(skillId))
            {
                BJDebug.Log(timeMap[skillId] + " time is " + withOutRunBackTime);

                item = mConfigJson.Get(timeMap[skillId]);
            }
            else
            {
                //新ID,塞入list末尾
                BJDebug.Log("new time is  " + withOutRunBackTime);

                // The index is the length before the append, so it points at the item added next.
                timeMap.Add(skillId, mConfigJson.GetLength());

                mConfigJson.Add(item);
            }

            // A known id has its existing entry written to, while a new id gets the fresh item;
            // the whole file is saved on every stop.
            item.Add(SKILL_ID_KEY, skillId);
            item.Add(SKILL_REMAIN_TURNS_KEY, withOutRunBackTime);

            mRunBackTime = 0;
            Save();
        }
    }

}
