/*
 * Builds and updates the HeroPromoteModel that HeroPromoteBLL reads, pulling from HeroManager,
 * GlobalConfig and the GameManager clock. RefreshData creates a new model and fills it section by
 * section. It stops early when the model's NextConfig is null, leaving skills, costs and timers at
 * their defaults. The wish and battle-wait flags come from comparing the shared end times on the
 * hero's advance-star info with the current time. ActiveWish and the countdown methods change the
 * model, and ActiveWish also changes the shared info. Every other public method needs RefreshData
 * to have run first, or mPromoteModel is null.
 */
using UnityEngine;
namespace Base
{
    public class HeroPromoteData
    {
        private const int STEP_DIFF = 1;
        /// <summary>
        /// Step value skipped when collecting the current grade's battle configs.
        /// </summary>
        private const int STAR_STEP = 0;
        private HeroPromoteModel mPromoteModel;
        public HeroPromoteData()
        {
        }
        public void RefreshData()
        {
            HeroInfo info = HeroManager.GetInstance().GetHeroInfo();
            mPromoteModel = new HeroPromoteModel();
            mPromoteModel.HeroInfoData = info;
            RefreshNextConfig(info);
            // NextConfig is looked up live for star + 1, so it is null when no config exists for
            // the next star.
            if (mPromoteModel.NextConfig == null)
            {
                return;
            }
            RefreshSkillData(info);
            RefreshCurStarBattleConfigs(info);
            RefreshCurPromoteStars(info);
            RefreshCostInfo();
            RefreshClearWaitCostInfo();
            RefreshWishCostInfo();
            RefreshWishPropInfo();
            RefreshIsWishing();
            RefreshWishWaitTime();
            RefreshIsWaitBttle();
            RefreshWaitBattleTime();
        }
        /// <summary>
        /// Example: WishEndTime 1000 and current time 990 give IsWishing true, and
        /// RefreshWishWaitTime gives 10. Once the end time has passed, the remaining time is
        /// negative and the countdown loop exits at once.
        /// </summary>
        public void RefreshIsWishing()
        {
            long WishEndTime = HeroManager.GetInstance().GetAdvanceStarInfo().WishEndTime;
            long CurTime = GameManager.GetInstance().GetCurrentTime();
            mPromoteModel.IsWishing = WishEndTime > CurTime;
        }
        public void RefreshWishWaitTime()
        {
            mPromoteModel.BattleWishRemainTime = HeroManager.GetInstance().GetAdvanceStarInfo().WishEndTime - GameManager.GetInstance().GetCurrentTime();
        }
        public void RefreshIsWaitBttle()
        {
            long NextOpenTime = HeroManager.GetInstance().GetAdvanceStarInfo().NextOpenTime;
            long CurTime = GameManager.GetInstance().GetCurrentTime();
            mPromoteModel.IsWaitBattle = NextOpenTime > CurTime;
        }
        private void RefreshWaitBattleTime()
        {
            mPromoteModel.BattleRemainTime = HeroManager.GetInstance().GetAdvanceStarInfo().NextOpenTime - GameManager.GetInstance().GetCurrentTime();
        }
        private void RefreshWishPropInfo()
        {
            mPromoteModel.WishProp = GlobalConfig.GetInstance().GetHeroPromoteWishProp();
        }
        private void RefreshWishCostInfo()
        {
            mPromoteModel.WishCost = GlobalConfig.GetInstance().GetHeroPromoteWishCost();
        }
        private void RefreshClearWaitCostInfo()
        {
            mPromoteModel.ClearWaitCost = GlobalConfig.GetInstance().GetHeroPromoteClearCDCost();
        }
        /// <summary>
        /// The end time is stored on the shared advance-star info as now plus the configured
        /// duration, so a later RefreshIsWishing still sees the wish after the model is rebuilt.
        /// </summary>
        public void ActiveWish()
        {
            mPromoteModel.IsWishing = true;
            long heroPromoteWish = GlobalConfig.GetInstance().GetHeroPromoteWishTime();
            mPromoteModel.BattleWishRemainTime = heroPromoteWish;
            HeroManager.GetInstance().GetAdvanceStarInfo().WishEndTime = GameManager.GetInstance().GetCurrentTime() + heroPromoteWish;
        }
        /// <summary>
        /// Skills are taken in the dictionary's value order. If more than one skill is main, the
        /// last one wins; non-main skills fill the two passive slots in order, and a third would
        /// fall outside that array.
        /// </summary>
        private void RefreshSkillData(HeroInfo info)
        {
            int index = 0;
            foreach (BattleSkill skill in info.GetSkillList().Values)
            {
                if (skill.IsMain())
                {
                    mPromoteModel.MainSkill = skill;
                }
                else
                {
                    mPromoteModel.PassivitySkills[index] = skill;
                    index++;
                }
            }
        }
        private void RefreshNextConfig(HeroInfo info)
        {
            int charaId = info.GetCharactorId();
            int curStar = info.GetStar();
        }
        /// <summary>
        /// Copies the current grade's step configs, skipping nulls and STAR_STEP, then appends the
        /// next star's starting config. For steps 0, 1, 2, 3, slots 0 to 2 hold steps 1 to 3 and
        /// slot 3 holds the next-star start. With configs present, the five-slot array has room for
        /// at most four copied steps.
        /// </summary>
        private void RefreshCurStarBattleConfigs(HeroInfo info)
        {
            HeroAdvanceStarConfig[] configsList = HeroManager.GetInstance().GetAdvanceConfigStepList(info.GetStarAdcKey());//获取当前品级的进阶列表
            int posIndex = 0;
            if (configsList!=null)
            {
                for(int i = 0; i < configsList.Length; i++)
                {
                    if (configsList[i] == null)
                        continue;
                    if (configsList[i].GetStep() == STAR_STEP)
                        continue;
                    mPromoteModel.CurStarBattleConfigs[posIndex] = configsList[i];
                    posIndex++;
                }
                mPromoteModel.CurStarBattleConfigs[posIndex] =GetNextStarStartStepConfig(info);
            }
        }
        /// <summary>
        /// The first StarStep slots show the next star and the rest show the current star, e.g.
        /// star 3 at step 2 gives 4, 4, 3, 3, 3.
        /// </summary>
        private void RefreshCurPromoteStars(HeroInfo info)
        {
            for (int i = 0; i < 5; i++)
            {
                if (info.GetStarStep() > i)
                {
                    mPromoteModel.CurPromoteStars[i] = info.GetNextStar();
                }
                else
                {
                    mPromoteModel.CurPromoteStars[i] = info.GetStar();
                }
            }
        }
        private void RefreshCostInfo()
        {
            // ToArray copies the cost list, so later edits to the config's list do not reach the
            // model.
            mPromoteModel.CostItem = mPromoteModel.NextConfig.GetCostInfo().ToArray();
        }
        /// <summary>
        /// With no HeroInfo passed in, the current hero is used; the key comes from
        /// HeroManager.GetNextKey for that hero's character id and current star.
        /// </summary>
        public HeroAdvanceStarConfig GetNextStarStartStepConfig(HeroInfo info=null)
        {
            if (info == null)
            {
                info = HeroManager.GetInstance().GetHeroInfo();
            }
            string key = HeroManager.GetInstance().GetNextKey(info.GetCharactorId(), info.GetStar());
            return HeroManager.GetInstance().GetAdvanceStarConfigByKey(key);
        }
        public HeroPromoteModel GetHeroPromoteModel()
        {
            return mPromoteModel;
        }
        public void SetPromoteTipStr(string tipStr)
        {
            mPromoteModel.CanPromoteTipStr = tipStr;
        }
        /// <summary>
        /// Called once per coroutine tick by HeroPromoteBLL.
        /// </summary>
        public void CountDownBattleTime()
        {
            mPromoteModel.BattleRemainTime--;
        }
        public void CountDownWishTime()
        {
            mPromoteModel.BattleWishRemainTime--;
        }
    }
}
