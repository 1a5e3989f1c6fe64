/*
 * Holds one summon option's runtime state on top of its SummonConfig: the free-summon cooldown,
 * the daily free counts, the drop flag, and the guaranteed-drop tip key and count. CreateSummon or
 * InitSummon must run first, since most members read mSummonConfig. summonState derives from the
 * config's free flag, the free counts and the cooldown. SummonEidolonAndItem reads that state to
 * send a free or paid request through summonCallback, while StartFreeCD and DecSummonCDTime move
 * the cooldown.
 */
using System;
using UnityEngine;

namespace Base
{
   public class Summon
   {
     /// <summary>
     /// Tolerance for the float cooldown: values up to 1e-6 count as expired.
     /// </summary>
     public const float float_zero = 1e-06f;
     /// <summary>
     /// Called by SummonEidolonAndItem with the summon type and a 0/1 free flag; nothing is sent
     /// while it is null.
     /// </summary>
     public TBDDelegate.OnSummonCallback summonCallback;

     public enum SummonState
     {
       FREE_SUMMON = 0,
       COST_SUMMON = 1
     };

     private SummonConfig mSummonConfig;

     private float canFreeSummonTime_ = 0;

     private bool mIsUpdateTip = false;
     private string mSummonTip = null;

     private string mSummonDropDesc = null;           // 该物品3天内必掉的tips
     private int mAfterCount = 0;                     // 需要几天掉落物品

     private int mMaxFreeCount = 0;                   // 每天免费召唤次数
     private int mAvailableFreeCount = 0;             // 可用免费召唤次数
     private int mCurrentSummonCount = -1;            // 当前召唤次数
     private int mDropFlag = 0;                       // 最近几次召唤中获取的情况，1：n次后必得物品，0：没达到n次

     private RewardInfo[] mRewardInfo;

     public Summon()
     {
     }

     public static Summon CreateSummon(SummonConfig inSummonConfig, long inCanFreeSummonTime = 0)
     {
       Summon tmpSummon = new Summon();
       tmpSummon.InitSummon(inSummonConfig, inCanFreeSummonTime);
       return tmpSummon;
     }

     /// <summary>
     /// A non-free config is always COST_SUMMON. A free config is FREE_SUMMON when its cooldown is
     /// at or below float_zero, and with a daily limit (mMaxFreeCount &gt; 0) it also needs
     /// mAvailableFreeCount &gt; 0. For example, a free config with limit 3, 0 uses left and
     /// cooldown 0 gives COST_SUMMON.
     /// </summary>
     public SummonState summonState
     {
       get
       {
         SummonState tmpSummonType = SummonState.COST_SUMMON;
         if (mSummonConfig.IsFree())
         {
           if (mMaxFreeCount == 0)
           {
             if (canFreeSummonTime <= float_zero)
             {
               tmpSummonType = SummonState.FREE_SUMMON;
             }
           }
           else
           {
             if (mAvailableFreeCount > 0 && canFreeSummonTime <= float_zero)
             {
               tmpSummonType = SummonState.FREE_SUMMON;
             }
           }
         }

         return tmpSummonType;
       }
     }

     public int GetSummonType()
     {
       return mSummonConfig.GetSummonType();
     }

     public SummonConfig GetSummonConfig()
     {
       return mSummonConfig;
     }

     public string GetSummonFreeTipKey()
     {
       if (mSummonConfig.IsFree())
       {
         return LanguageSummonKeys.summon_free_tip.ToString();
       }

       return null;
     }

     public string GetSummonTitleTipKey()
     {
       return mSummonConfig.GetTitleKey();
     }

     public string GetSummonTip()
     {
       return mSummonConfig.GetSumTip();
     }

     /// <summary>
     /// 更新摄神召唤界面的tips的条件
     /// </summary>
     /// <returns></returns>
     public bool UpdateTipEnable()
     {
       bool isCD = mSummonConfig.IsFree();
       if (isCD)
       {
         isCD = canFreeSummonTime > float_zero;
       }
       return isCD;
     }

     /// <summary>
     /// 该函数暂时不用
     /// </summary>
     public void UpdateCycleCount()
     {
       if (mIsUpdateTip)
       {
       }
     }

     /// <summary>
     /// Writes are dropped for non-free configs, so their cooldown stays 0 unless DecSummonCDTime
     /// changes it, since that method writes the backing field directly and skips this check.
     /// </summary>
     public float canFreeSummonTime
     {
       set
       {
         if (mSummonConfig.IsFree())
         {
           canFreeSummonTime_ = value;
         }
       }
       get
       {
         return canFreeSummonTime_;
       }
     }

     /// <summary>
     /// 返回该召唤物品的tips的key
     /// </summary>
     /// <returns></returns>
     public string GetSummonDropDesc()
     {
       return mSummonDropDesc;
     }

     /// <summary>
     /// 设置该召唤物品的tips的key
     /// </summary>
     /// <param name="desc"></param>
     public void SetSummonDropDesc(string desc)
     {
       mSummonDropDesc = desc;
     }

     /// <summary>
     /// 返回还剩几次可以必掉物品
     /// </summary>
     /// <returns></returns>
     public int GetSummonAfterCount()
     {
       return mAfterCount;
     }

     /// <summary>
     /// 设置该召唤物品还剩几次可以必掉
     /// </summary>
     /// <param name="afterCount"></param>
     public void SetSummonAfterCount(int afterCount)
     {
       mAfterCount = afterCount;
     }

     /// <summary>
     /// 返回每天该召唤物品的免费召唤次数
     /// </summary>
     /// <returns></returns>
     public int GetSummonMaxFreeCount()
     {
       return mMaxFreeCount;
     }

     /// <summary>
     /// 设置每天该召唤物品的免费召唤次数
     /// </summary>
     /// <param name="maxFreeCount"></param>
     public void SetSummonMaxFreeCount(int maxFreeCount)
     {
       mMaxFreeCount = maxFreeCount;
     }

     /// <summary>
     /// 返回可用免费召唤的次数
     /// </summary>
     /// <returns></returns>
     public int GetSummonAvailableFreeCount()
     {
       return mAvailableFreeCount;
     }

     /// <summary>
     /// 设置可用免费召唤的次数
     /// </summary>
     /// <param name="availableFreeCount"></param>
     public void SetAvailableFreeCount(int availableFreeCount)
     {
       mAvailableFreeCount = availableFreeCount;
     }

     public int GetDropFlag()
     {
       return mDropFlag;
     }

     public void SetDropFlag(int dropflag)
     {
       mDropFlag = dropflag;
     }

     /// <summary>
     /// 单次召唤结束后开始CD
     /// </summary>
     public void StartFreeCD()
     {
       // Restarts the cooldown at the config's CD time, but only if the summon was in the free
       // state.
       if (mSummonConfig.IsFree() && summonState == SummonState.FREE_SUMMON)
       {
         canFreeSummonTime = mSummonConfig.GetSummonCDTime();
       }
     }

     /// <summary>
     /// 免费召唤减少CD
     /// </summary>
     /// <param name="inDelaTime"></param>
     /// <returns></returns>
     public long DecSummonCDTime(float inDelaTime)
     {
       // Returns whole units left, rounded up to 1 while any fraction above float_zero remains.
       // For example, 1.5 minus 1.0 leaves 0.5, the cast gives 0, and the method returns 1. A
       // negative remainder is truncated toward zero and returned as is.
       canFreeSummonTime_ -= inDelaTime;

       long tmpTimeLeft = (long)canFreeSummonTime_;

       if (tmpTimeLeft == 0 && canFreeSummonTime_ > float_zero)
       {
         tmpTimeLeft = 1;
       }
       return tmpTimeLeft;
     }

     /// <summary>
     /// mSummonConfig is set before canFreeSummonTime because that setter checks IsFree.
     /// mIsUpdateTip ends up true only when the desc key is non-empty and its localized text
     /// contains the {0} placeholder.
     /// </summary>
     public void InitSummon(SummonConfig summonConfig, long tmpcanFreeTime = 0)
     {
       mSummonConfig = summonConfig;
       canFreeSummonTime = tmpcanFreeTime;
       mSummonTip = mSummonConfig.GetDescKey();

       mIsUpdateTip = !string.IsNullOrEmpty(mSummonTip);
       if (mIsUpdateTip)
       {
         mSummonTip = LanguageManager.GetInstance().GetText(mSummonTip);
         mIsUpdateTip = mSummonTip.IndexOf("{0}") != -1;
       }
     }

     /// <summary>
     /// 获取召唤物品和召唤幻兽
     /// </summary>
     public void SummonEidolonAndItem()
     {
       // 这里不用判定是否满足前置条件，因为前置条件已经在前端判断，能够执行到这里的都是可以掉落幻兽的

       int isFree = 0;

       // isFree is 1 exactly when summonState is FREE_SUMMON, which already implies a free config.
       if (mSummonConfig.IsFree() && summonState == SummonState.FREE_SUMMON)
       {
         isFree = 1;
       }

       if (summonCallback != null)
       {
         summonCallback(mSummonConfig.GetSummonType(), isFree);
       }
     }

     public RewardInfo GetSummonCost()
     {
       return mSummonConfig.GetCostReward();
     }

     /// <summary>
     /// The cost info holds a JSON string. It is parsed, the member named by the type's decimal
     /// string is taken, and each array entry becomes a RewardInfo. The array is rebuilt and stored
     /// in mRewardInfo on every call.
     /// </summary>
     public RewardInfo[] GetSummonCost(int type)
     {
       JsonValue data = mSummonConfig.GetCostInfoJson();
       data = JsonUtility.ToObjectFromJS(data.GetString());
       data = data.Get(type.ToString());

       mRewardInfo = new RewardInfo[data.GetLength()];

       for(int i = 0;i < data.GetLength();i ++)
       {
         mRewardInfo[i] = new RewardInfo();
         mRewardInfo[i].InitCostInfo(data.Get(i));
       }
       return mRewardInfo;
     }

     /// <summary>
     /// Falls back to the normal key when either count key is empty. Otherwise a positive backCount
     /// selects the back-count key, and zero or less selects the now-count key.
     /// </summary>
     public string GetDescKey(int backCount)
     {
       if (mSummonConfig.GetDiscBackCountKey() == string.Empty ||
           mSummonConfig.GetDiscNowCountKey() == string.Empty)
       {
         return mSummonConfig.GetDiscNormalKey();
       }

       if (backCount > 0)
       {
         return mSummonConfig.GetDiscBackCountKey();
       }
       return mSummonConfig.GetDiscNowCountKey();
     }

     public string GetDescNormalKey()
     {
       return mSummonConfig.GetDiscNormalKey();
     }
   }
}
