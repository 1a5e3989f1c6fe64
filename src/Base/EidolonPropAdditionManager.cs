/*
 * Singleton that keeps timed percentage boosts per nature type. RegisterPropAddition adds a boost
 * or extends one already present. A nature_all entry clears the others and blocks new specific
 * ones while it is stored. GetAdditionResult looks up an eidolon's nature and applies the matching
 * unexpired boost, and HasAddition removes entries once they expire. Times are GameManager's
 * current time cast to int.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
/// <summary>
/// 影液加成管理//以加成形式进行
/// </summary>
public class EidolonPropAdditionManager {

    private Dictionary<NatureType, EidolonPropAdditionParam> eidolonPropAdditionData;

    private static EidolonPropAdditionManager m_instance = null;

    private EidolonPropAdditionManager()
    {
        eidolonPropAdditionData = new Dictionary<NatureType, EidolonPropAdditionParam>(new FastEnumIntEqualityComparer<NatureType>());
    }

    public static EidolonPropAdditionManager GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new EidolonPropAdditionManager();
        }

        return m_instance;
    }

    /// <summary>
    /// 注册加成属性
    /// </summary> 
    /// <param name="natureType">注册人影属性类型</param>
    /// <param name="durTime">注册加成时间</param>
    /// <param name="addPercent">注册加成比例</param>
    /// <param name="percentIsReplaceOrAdd">加入属性是替换加成还是 累加</param>
    public void RegisterPropAddition(NatureType natureType, int durTime, float addPercent, bool percentIsReplaceOrAdd = true)
    {
        EidolonPropAdditionParam param = new EidolonPropAdditionParam(durTime, addPercent);
        // While a nature_all entry is stored, even an expired one not yet removed by HasAddition,
        // registrations for a single nature are ignored.
        if (natureType != NatureType.nature_all && eidolonPropAdditionData.ContainsKey(NatureType.nature_all)) {
            return;
        }
        if (!eidolonPropAdditionData.ContainsKey(natureType))
        {
            if (natureType == NatureType.nature_all) {
                // A new nature_all boost clears every single-nature entry, since it covers them
                // all.
                eidolonPropAdditionData.Clear();
            }
            eidolonPropAdditionData.Add(natureType, param);
        }
        else
        {
            var lastParam = eidolonPropAdditionData[natureType];
            // The timer restarts at the current time and lasts at least the new duration or the
            // time still left; e.g. 40s into a 100s boost, a new 30s boost lasts 60s from now.
            lastParam.durationTime = Mathf.Max(lastParam.beginTime + lastParam.durationTime - (int)GameManager.GetInstance().GetCurrentTime(), param.durationTime);
            // true replaces the percent and false adds to it; 0.2 followed by 0.1 gives 0.2 or
            // 0.3.
            if (percentIsReplaceOrAdd)
            {
                lastParam.additionPercent = param.additionPercent;
            }
            else
            {
                lastParam.additionPercent += param.additionPercent;
            }
            // The begin time moves to now, matching the duration computed relative to now above.
            lastParam.beginTime = (int)GameManager.GetInstance().GetCurrentTime();
        }
    }

    /// <summary>
    /// 取加成结果
    /// </summary>
    public int GetAdditionResult(int eidolonId, int value)
    {
        // Reads the eidolon's nature from its config, so an id without config is not handled here.
        NatureType natureType = (NatureType)EidolonManager.GetInstance().GetEidolonConfig(eidolonId).GetNature();
        EidolonPropAdditionParam addParam = HasAddition(natureType);
        if (addParam != null)
        {
            // A value of 200 with a 0.15 boost gives 200 + 30 = 230; the int cast drops any
            // fraction.
            return value + (int)(addParam.additionPercent*value);
        }
        return value;
    }

    private EidolonPropAdditionParam HasAddition(NatureType natureType)
    {
        if (!eidolonPropAdditionData.ContainsKey(natureType) && !eidolonPropAdditionData.ContainsKey(NatureType.nature_all))
        {
            return null;
        }
        EidolonPropAdditionParam param = null;
        // A nature_all entry takes precedence over an entry for the specific nature.
        NatureType keyNatureType = eidolonPropAdditionData.ContainsKey(NatureType.nature_all) ? NatureType.nature_all : natureType;
        param = eidolonPropAdditionData[keyNatureType];
        // Expires only once the end time is strictly before now, so at exactly begin plus duration
        // the boost still applies; expired entries are removed here.
        if (param.durationTime + param.beginTime < GameManager.GetInstance().GetCurrentTime())
        {
            eidolonPropAdditionData.Remove(keyNatureType);
            return null;
        }
        return param;
    }
}

public class EidolonPropAdditionParam
{
    private int mDurationTime;
    private float mAdditonPercent;
    private int mBeginTime;

    public EidolonPropAdditionParam(int durationTime, float additionPercent)
    {
        mDurationTime = durationTime;
        mAdditonPercent = additionPercent;
        // The boost starts counting from the moment it is created.
        mBeginTime = (int)GameManager.GetInstance().GetCurrentTime();
    }

    public int durationTime
    {
        get {return mDurationTime;}
        set {mDurationTime = value;}
    }

    public float additionPercent
    {
        get { return mAdditonPercent; }
        set { mAdditonPercent = value; }
    }

    public int beginTime
    {//开始加成时间
        get { return mBeginTime; }
        set { mBeginTime = value; }
    }
}
}
