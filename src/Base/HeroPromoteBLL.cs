/*
 * Business logic for the hero star-promotion screen: it sits between the UI controllers and
 * HeroPromoteData, answering questions about costs, waits, stars and skills. RefreshPromoteData
 * must run first, because it builds a fresh HeroPromoteData and caches the HeroPromoteModel that
 * nearly every getter reads. A few checks (IsEnoughMoney, IsEnoughLv, IsAdvStarBattle) skip the
 * cached model and ask HeroManager for the next-star config each time. Two coroutines count the
 * wish and battle waits down once per tick through HeroPromoteData, calling back into the UI. When
 * a countdown ends, it clears the model flag and the shared end time on the hero's advance-star
 * info.
 */
using System.Collections;
using System.Collections.Generic;
using System;
namespace Base
{
    public class HeroPromoteBLL
    {
        /// <summary>
        /// Navigation path looked up in IsStoryEnough; its condition config gates promotion behind
        /// story progress.
        /// </summary>
        public const int PROMOTE_PATH_ID = 10037;
        /// <summary>
        /// Seconds each coroutine waits between ticks; every tick lowers the remaining value by
        /// exactly one.
        /// </summary>
        private const float COUNTDOWN_TIME = 1.0f;
        /// <summary>
        /// Cost item type that IsEnoughCoin treats as money; cost items of any other type are
        /// ignored by that check.
        /// </summary>
        private const int MONEY_ITEM_TYPE = 1001;
        private HeroPromoteData mPromoteData;
        private HeroPromoteModel mPromoteModel;
        public HeroPromoteBLL()
        {
        }
        /// <summary>
        /// Replaces both the data object and the cached model, so arrays handed out from an earlier
        /// model are not updated by later refreshes.
        /// </summary>
        public void RefreshPromoteData()
        {
            mPromoteData = new HeroPromoteData();
            mPromoteData.RefreshData();
            mPromoteModel = mPromoteData.GetHeroPromoteModel();
        }
        /// <summary>
        /// Re-reads only the wish flag and remaining wish time against the current clock, without
        /// rebuilding the rest of the model.
        /// </summary>
        public void RefreshWishData()
        {
            mPromoteData.RefreshIsWishing();
            mPromoteData.RefreshWishWaitTime();
        }
        /// <summary>
        /// Only the first entry of the configured wish cost is used, here and in GetWishCostType,
        /// IsCannotWish and CannotWishTip.
        /// </summary>
        public int GetWishCostNum()
        {
            return mPromoteModel.WishCost.GetCostItems()[0].GetOffset();
        }
        public int GetWishCostType()
        {
            return mPromoteModel.WishCost.GetCostItems()[0].GetItemType();
        }
        /// <summary>
        /// Enum.Parse maps the first key of the WishProp JSON object to a BattlePropEnum member by
        /// name and throws ArgumentException if no member has that name.
        /// </summary>
        public BattlePropEnum GetWishProp()
        {
            return (BattlePropEnum)Enum.Parse(typeof(BattlePropEnum), mPromoteModel.WishProp.GetKeys()[0]);
        }
        public string GetWishPropVal()
        {
            // Reads the int stored under that same first key, turns it into a string and lets
            // BattleExtraProp.JudgeRate format it together with the key.
            return BattleExtraProp.JudgeRate(mPromoteModel.WishProp.Get(mPromoteModel.WishProp.GetKeys()[0]).GetInt().ToString(), mPromoteModel.WishProp.GetKeys()[0]);
        }
        public bool IsWishing()
        {
            return mPromoteModel.IsWishing;
        }
        public int GetClearWaitCostNum()
        {
            return mPromoteModel.ClearWaitCost.GetCostItems()[0].GetOffset();
        }
        public int GetClearWaitCostType()
        {
            return mPromoteModel.ClearWaitCost.GetCostItems()[0].GetItemType();
        }
        public bool IsNeedWaitBattleTime()
        {
            return mPromoteModel.IsWaitBattle;
        }
        /// <summary>
        /// Starts a wish: HeroPromoteData sets the flag, the full remaining time and the shared
        /// WishEndTime in one step.
        /// </summary>
        public void ActiveWishRefresTime()
        {
            mPromoteData.ActiveWish();
        }
        public bool IsCannotWish()
        {
            return !KnapsackManager.GetInstance().IsItemEnough(mPromoteModel.WishCost.GetCostItems()[0]);
        }

        public string CannotWishTip()
        {
            return GlobalConfig.GetKnapsackNotEnoughTip(mPromoteModel.WishCost.GetCostItems()[0].GetItemType(), true);
        }
        /// <summary>
        /// Run as a Unity coroutine; each pass lowers BattleRemainTime, refreshes the text, then
        /// waits one second. Starting from 3, the UI sees 2, 1 and 0 before canBattleDel fires. A
        /// value already at 0 or below skips the loop and fires canBattleDel at once.
        /// </summary>
        public IEnumerator BattleTimeCountDown(SystemDelegate.VoidDelegate refreshText, SystemDelegate.VoidDelegate canBattleDel)
        {
            while (mPromoteModel.BattleRemainTime > 0)
            {
                mPromoteData.CountDownBattleTime();
                refreshText();
                yield return new UnityEngine.WaitForSeconds(COUNTDOWN_TIME);
            }
            mPromoteModel.IsWaitBattle = false;
            // Zeroing the shared NextOpenTime means a later RefreshIsWaitBttle compares 0 with the
            // clock and no longer reports a wait.
            HeroManager.GetInstance().GetAdvanceStarInfo().NextOpenTime = 0;
            canBattleDel();
        }
        /// <summary>
        /// Same pattern as BattleTimeCountDown, driven by BattleWishRemainTime; at the end it
        /// clears the wishing flag and the shared WishEndTime before calling noWish.
        /// </summary>
        public IEnumerator WishTimeCountDown(SystemDelegate.VoidDelegate refreshText, SystemDelegate.VoidDelegate noWish)
        {
            while (mPromoteModel.BattleWishRemainTime > 0)
            {
                mPromoteData.CountDownWishTime();
                refreshText();
                yield return new UnityEngine.WaitForSeconds(COUNTDOWN_TIME);
            }
            mPromoteModel.IsWishing = false;
            HeroManager.GetInstance().GetAdvanceStarInfo().WishEndTime = 0;
            noWish();
        }
        public long GetBattleRemainTime()
        {
            return mPromoteModel.BattleRemainTime;
        }
        public long GetBattleWishRemainTime()
        {
            return mPromoteModel.BattleWishRemainTime;
        }
        public int GetNextStar()
        {
            return mPromoteModel.HeroInfoData.GetNextStar();
        }
        public int GetCurStar()
        {
            return mPromoteModel.HeroInfoData.GetStar();
        }
        /// <summary>
        /// The returned text is the quality-star string for the current star count from
        /// BJUtility.CreateQualityStar.
        /// </summary>
        public string GetCurStarStr()
        {
            int MaxStar = GlobalConfig.GetInstance().GetHeroMaxStar();
            int CurStar = GetCurStar();
            int DifferenceVal = MaxStar - CurStar;
            string basicStar = BJUtility.CreateQualityStar(CurStar, false);
            string diffStar = string.Empty;
            return basicStar + diffStar;
        }
        public int GetLvLimit()
        {
            return mPromoteModel.NextConfig.GetLevelLimit();
        }
        public bool IsNeedBattle()
        {
            return mPromoteModel.NextConfig.IsNeedBattle();
        }
        /// <summary>
        /// Promotions needed to go from one star to the configured maximum, e.g. a maximum of 5
        /// gives 4.
        /// </summary>
        public int NeedPromoteCount()
        {
            return GlobalConfig.GetInstance().GetHeroMaxStar() - 1;
        }
        public Dictionary<string, int> GetMirrorStrength()
        {
            return mPromoteModel.NextConfig.GetMirrorStrength();
        }
        public int GetMirrorLevelLimit()
        {
            return mPromoteModel.NextConfig.GetMirrorLevelLimit();
        }
        /// <summary>
        /// Uses HeroManager's maximum rather than GlobalConfig's. At or above it, the localized
        /// max-star tip is stored in the model, where GetNotPromoteTipStr reads it back, and false
        /// is returned.
        /// </summary>
        public bool IsPromotedNotMaxStar()
        {
            int maxStar = HeroManager.GetInstance().GetHeroMaxStar();
            int curStar = GetCurStar();
            if (curStar >= maxStar)
            {
                string tipStr = LanguageManager.GetInstance().GetText(LanguageHeroInfoKey.hero_promote_maxStar.ToString());
                mPromoteData.SetPromoteTipStr(tipStr);
                return false;
            }
            return true;
        }
        /// <summary>
        /// NextConfig is resolved live from the hero's star + 1, so a missing next config returns
        /// false before CostItem is read. Only money-type entries of the cached CostItem array are
        /// checked against the knapsack.
        /// </summary>
        public bool IsEnoughCoin()
        {
            if (mPromoteModel.NextConfig == null)
            {
                return false;
            }
            for (int i = 0; i < mPromoteModel.CostItem.Length; i++)
            {
                if (mPromoteModel.CostItem[i].GetItemType() == MONEY_ITEM_TYPE)
                {
                    if (!KnapsackManager.GetInstance().IsItemEnough(mPromoteModel.CostItem[i]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Unlike IsEnoughCoin, this checks every cost item of the next-star config fetched live
        /// from HeroManager and stops at the first one the knapsack cannot cover.
        /// </summary>
        public bool IsEnoughMoney()
        {
            bool isEnough = true;
            HeroAdvanceStarConfig config = HeroManager.GetInstance().GetNextStarAdvanceConfig();
            if (config == null)
                return false;
            List<KnapsackItem> configList = config.GetCostInfo();
            for (int i = 0; i < configList.Count; i++)
            {
                KnapsackItem item = configList[i];
                if (!KnapsackManager.GetInstance().IsItemEnough(item))
                {
                    isEnough = false;
                    break;
                }
            }
            return isEnough;
        }
        /// <summary>
        /// A hero whose level equals the limit passes; false also when there is no next-star
        /// config.
        /// </summary>
        private bool IsEnoughLv()
        {
            HeroAdvanceStarConfig config = HeroManager.GetInstance().GetNextStarAdvanceConfig();
            if (config == null)
                return false;
            HeroInfo info = HeroManager.GetInstance().GetHeroInfo();
            if (info.GetLevel() < config.GetLevelLimit())
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The single &amp; operators evaluate all four checks every time, so IsPromotedNotMaxStar
        /// always gets the chance to write its tip string. The result is true if any check fails.
        /// </summary>
        public bool IsCanNotPromote()
        {
            return !(IsEnoughLv() & IsEnoughMoney() & IsPromotedNotMaxStar() & IsStoryEnough());
        }
        /// <summary>
        /// With no navigation config for PROMOTE_PATH_ID there is no story gate, so the result is
        /// true; isTip is passed straight to GuideCondition.IsFulfil.
        /// </summary>
        public bool IsStoryEnough(bool isTip=false)
        {
            NavigationStepData navData = NavigationDataManager.instance.GetNavPathConfig(PROMOTE_PATH_ID);
            if (navData == null)
                return true;
            return GuideCondition.IsFulfil(navData.conditionConfig, isTip);
        }
        public string GetNotPromoteTipStr()
        {
            return mPromoteModel.CanPromoteTipStr;
        }
        public KnapsackItem[] GetCostItem()
        {
            return mPromoteModel.CostItem;
        }
        public int[] GetCurPromoteStars()
        {
            return mPromoteModel.CurPromoteStars;
        }
        public HeroAdvanceStarConfig[] GetCurStarAdvList()
        {
            return mPromoteModel.CurStarBattleConfigs;
        }
        public int GetCurBattleProp()
        {
            return mPromoteModel.NextConfig.GetAdvancePropType();
        }
        public int GetCurStarStep()
        {
            return mPromoteModel.HeroInfoData.GetStarStep();
        }
        /// <summary>
        /// Progress fraction is step divided by the GlobalConfig maximum star, e.g. step 2 of 5
        /// gives 0.4; a step of 0 or less returns 0.001 instead of 0.
        /// </summary>
        public float GetCurStarStepProgress()
        {
            if (GetCurStarStep() <= 0f)
            {
                return 0.001f;
            }
            return (float)GetCurStarStep() / GlobalConfig.GetInstance().GetHeroMaxStar();
        }
        public bool IsAdvStarBattle()
        {
            HeroAdvanceStarConfig config = HeroManager.GetInstance().GetNextStarAdvanceConfig();
            if (config != null)
                return config.IsNeedBattle();
            return false;
        }
        public BattleSkill GetMainSkill()
        {
            return mPromoteModel.MainSkill;
        }
        public BattleSkill[] GetPassivitySkill()
        {
            return mPromoteModel.PassivitySkills;
        }
        private HeroAdvanceStarConfig GetNextStarFirstConfig()
        {
            return mPromoteData.GetNextStarStartStepConfig();
        }
        /// <summary>
        /// The localized template gets the next star number as argument {0} and the localized
        /// description of the next star's starting-step config as argument {1}.
        /// </summary>
        public string GetPropListDesc()
        {
            string propListDesc = LanguageManager.GetInstance().GetText(LanguageHeroInfoKey.hero_promote_prop_all_desc.ToString());
            int nextStar = mPromoteModel.HeroInfoData.GetNextStar();
            string starDesc = LanguageManager.GetInstance().GetText(GetNextStarFirstConfig().GetStarDesc());
            return string.Format(propListDesc, nextStar, starDesc);
        }
        /// <summary>
        /// Order is main skill, then the two passive slots; a slot stays null when RefreshSkillData
        /// found fewer than two non-main skills.
        /// </summary>
        public BattleSkill[] GetSkills()
        {
            BattleSkill[] skillList = new BattleSkill[3];
            skillList[0] = mPromoteModel.MainSkill;
            skillList[1] = mPromoteModel.PassivitySkills[0];
            skillList[2] = mPromoteModel.PassivitySkills[1];
            return skillList;
        }
    }
}
