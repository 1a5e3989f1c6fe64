/*
 * Parses one summon option's settings from a JSON object once, in the constructor, into private
 * fields, and exposes them through getters. Most getters return raw values or language keys for
 * callers to localize; GetSumTip localizes its own text. Cost and eidolon preview data stay as
 * JsonValue for callers to parse.
 */
using UnityEngine;

namespace Base
{
   public class SummonConfig
   {
     public SummonConfig(JsonValue jsonValue)
     {
       ParseSummonConfigWithJsonValue(jsonValue);
     }

     /// <summary>
     /// 该召唤物品是否免费
     /// </summary>
     /// <returns></returns>
     public bool IsFree()
     {
       // Any positive isFree value counts as free; 0 or a negative value does not.
       return (mIsFree > 0);
     }

     /// <summary>
     /// 返回该召唤物品的类型
     /// </summary>
     /// <returns></returns>
     public int GetSummonType()
     {
       return mType;
     }

     /// <summary>
     /// 返回单抽召唤物品的数量
     /// </summary>
     /// <returns></returns>
     public int GetDropNum()
     {
       return mDropNum;
     }

     /// <summary>
     /// 该召唤物品的CD
     /// </summary>
     /// <returns></returns>
     public long GetSummonCDTime()
     {
       // Cooldown length read from freeCdTime; Summon copies it into its float cooldown when a
       // free summon ends.
       return mFreeCDTime;
     }

     public string GetDescKey()
     {
       return mDescKey;
     }

     public string GetSumTip()
     {
       // Unlike the key getters, this one returns the localized text of dropDesc.
       return LanguageManager.GetInstance().GetText(sumTip);
     }

     /// <summary>
     /// 该召唤物品的详情
     /// </summary>
     /// <returns></returns>
     public string GetTitleKey()
     {
       return mTitleKey;
     }

     /// <summary>
     /// 返回该召唤物品的花费
     /// </summary>
     /// <returns></returns>
     public RewardInfo GetCostReward()
     {
       return mCostInfo;
     }

     /// <summary>
     /// 返回保底的必掉幻兽的召唤次数
     /// </summary>
     /// <returns></returns>
     public int GetMustDropTime()
     {
       return mMustDropTime;
     }

     /// <summary>
     /// 返回一般情况下的tips文本
     /// </summary>
     /// <returns></returns>
     public string GetDiscNormalKey()
     {
       return mDescNormalKey;
     }

     /// <summary>
     /// 返回必掉tips post函数返回的beforemusedropcount
     /// </summary>
     /// <returns></returns>
     public string GetDiscBackCountKey()
     {
       return mDescBackCountKey;
     }

     /// <summary>
     /// 返回必掉tips post函数返回的lastmustdopcount
     /// </summary>
     /// <returns></returns>
     public string GetDiscNowCountKey()
     {
       return mDescNowCountKey;
     }

     /// <summary>
     /// 返回该召唤物品的单/十抽花费信息
     /// </summary>
     /// <returns></returns>
     public JsonValue GetCostInfoJson()
     {
       // Holds a JSON string rather than an object; Summon.GetSummonCost(int) parses it and
       // indexes the result by type.
       return mCostInfoJson;
     }

     /// <summary>
     /// 返回该召唤物品的幻兽列表数据
     /// </summary>
     /// <returns></returns>
     public JsonValue GetEidlonListJson()
     {
       return mEidolonJsonArray;
     }

     public JsonValue GetEidolonJsonArray2()
     {
       return mEidolonJsonArray2;
     }

     /// <summary>
     /// 返回需要的vip等级
     /// </summary>
     /// <returns></returns>
     public int GetVipLimit()
     {
       return mVipLimit;
     }

     public int GetLevelLimit()
     {
       return mLevelLimit;
     }

     public int GetExtendLevelLimit()
     {
       return mExtendLevelLimit;
     }

     #region 私有方法

     // 把json转换成内部数据
     void ParseSummonConfigWithJsonValue(JsonValue json)
     {
       // Every key is read here on construction, so field initializers such as mExtendLevelLimit's
       // -1 are overwritten.
       mExtendLevelLimit = json.Get("extendLevelLimit").GetInt();

       // dropDesc is read twice, into sumTip for GetSumTip and into mDescNormalKey for
       // GetDiscNormalKey.
       sumTip = json.Get("dropDesc").GetString();

       mType = json.Get("type").GetInt();

       mIsFree = json.Get("isFree").GetInt();

       mDropNum = json.Get("dropNum").GetInt();

       // Read as long, unlike the int fields around it.
       mFreeCDTime = json.Get("freeCdTime").GetLong();

       mTitleKey = json.Get("desc").GetString();

       mDescKey = json.Get("cycleDesc").GetString();

       mCostInfoJson = json.Get("costInfo");

       // eidolonPreview and eidolonPreview2 are stored unparsed.
       mEidolonJsonArray = json.Get("eidolonPreview");

       mEidolonJsonArray2 = json.Get("eidolonPreview2");

       // Number of summons per guaranteed drop; SummonController.RefreshDesc uses it as a modulus,
       // so it must be nonzero there.
       mMustDropTime = json.Get("mustDropThroughTimes").GetInt();

       mDescNormalKey = json.Get("dropDesc").GetString();

       mDescNowCountKey = json.Get("mustDropDesc").GetString();

       mDescBackCountKey = json.Get("afterMustDropDesc").GetString();

       mVipLimit = json.Get("vipLimit").GetInt();

       mLevelLimit = json.Get("lvLimit").GetInt();
     }
     #endregion

     #region 私有成员变量
     private int mType;
     private int mIsFree;
     private int mDropNum;
     private int mCycleCount;
     private int mExtendLevelLimit = -1;
     private long mFreeCDTime;
     private string mTitleKey;
     private string mDescKey = null;
     /**** dropDesc 幻兽每消耗一个次数增加%次后必掉</br>*/
     private string sumTip;
     private RewardInfo mCostInfo = null;

     /// <summary>
     /// 保底召唤次数
     /// </summary>
     private int mMustDropTime;

     /// <summary>
     ///  *必掉tips的key
     /// </summary>
     private string mDescNormalKey;

     /// <summary>
     /// 在每x次掉落中出现，x天内必掉
     /// </summary>
     private string mDescBackCountKey;

     /// <summary>
     /// 完成n次后，x天内必掉
     /// </summary>
     private string mDescNowCountKey;

     /// <summary>
     /// 每个召唤物品的花费数据
     /// </summary>
     private JsonValue mCostInfoJson;

     /// <summary>
     /// 每个召唤物品的上方的具体情况
     /// </summary>
     private JsonValue mEidolonJsonArray;

     /// <summary>
     /// 每个召唤物品挂点的幻兽具体情况
     /// </summary>
     private JsonValue mEidolonJsonArray2;

     private int mVipLimit;    //召唤需要的vip等级限制

     private int mLevelLimit;  //召唤需要的等级限制
     #endregion
   }
}
