/*
 * Combines several trials-related flags into one red-dot state for the trials navigation entry.
 * The most recently constructed instance becomes the static instance and subscribes to
 * "trials_tip" and "cost_info_event"; a replaced instance unsubscribes first. Each "trials_tip"
 * sets the flag for its navigation ID, gated by that entry's guide condition, then rechecks the
 * world boss and eidolon trials flags and currency. SetNotifTip then broadcasts the "notif_ui"
 * result for TRIALS.
 */
using UnityEngine;
using System.Collections;

namespace Base
{
    public class TrialsManager : IBaseManager
    {
        bool mHeroStoryTip = false;
        bool mEidolonTrialsTip = false;
        bool mShadowTip = false;
        bool mWorldBossTip = false;
        bool mEidolonStory = false;
        bool mRuinsBox = false;
        bool mEnergyStoryTip = false;

        bool mPp = false;
        bool mHsc = false;

        bool bossTip;

        /// <summary>
        /// Single static instance; constructing another removes the previous instance's listeners
        /// before replacing it.
        /// </summary>
        private static TrialsManager mInstance;
        LSharpBehavior mBehavior;

        public TrialsManager(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            if (mInstance != null)
            {
                mInstance.Destroy();
            }
            mInstance = this;

            EventNotificationCenter.GetInstance().AddListener<int, bool>("trials_tip", SetNotifState);
            EventNotificationCenter.GetInstance().AddListener("cost_info_event", RefreshCostInfo);
        }

        public static TrialsManager GetInstance()
        {
            return mInstance;
        }

        void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int, bool>("trials_tip", SetNotifState);
            EventNotificationCenter.GetInstance().RemoveListener("cost_info_event", RefreshCostInfo);
        }

        /// <summary>
        /// Registration with MonitorManager here is paired with the removal in Clear.
        /// </summary>
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            yield return 0;
        }

        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
        }

        void SetNotifState(int navId, bool isShow)
        {
            switch (navId)
            {
                case (int)NavigationIdConfig.LATTICE_TRIALS:
                    // Each flag needs both the broadcast value and a fulfilled guide condition for
                    // that entry. IDs not listed here still trigger the recalculations below.
                    mShadowTip = isShow && IsTo((int)NavigationIdConfig.LATTICE_TRIALS) ? true : false;
                    break;
                case (int)NavigationIdConfig.ENERGY_STORY:
                    mEnergyStoryTip = isShow && IsTo((int)NavigationIdConfig.ENERGY_STORY) ? true : false;
                    break;
                case (int)NavigationIdConfig.EIDOLON_STORY:
                    mEidolonStory = isShow && IsTo((int)NavigationIdConfig.EIDOLON_STORY) ? true : false;
                    break;
                case (int)NavigationIdConfig.RUINS_BOX:
                    mRuinsBox = isShow && IsTo((int)NavigationIdConfig.RUINS_BOX) ? true : false;
                    break;
            }
            mWorldBossTip = GetRedState((int)NavigationIdConfig.WORLD_BOSS);
            // Eidolon trials shows when its condition is met and any of the ruins box, energy
            // story or eidolon story flags is set.
            mEidolonTrialsTip = IsTo((int)NavigationIdConfig.EIDOLON_TRIALS) && (mRuinsBox || mEnergyStoryTip || mEidolonStory) ? true : false;
            // RefreshCostInfo ends by calling SetNotifTip, so each call of this method broadcasts
            // the tip twice.
            RefreshCostInfo();

            SetNotifTip();
        }

        //首次通关圣岛之光桂冠开放且未领取显示叹号
        void CheckBoss()
        {
            if (BossPVEManager.GetInstance().GetHasNewWorldBossReward() && StoryUIManager.GetInstance().GetLastOpenStoryConfig(1).GetStoryId() > 310)
            {
                bossTip = true;
            }
            else
            {
                bossTip = false;
            }
        }

        public void SetNotifTip()
        {
            CheckBoss();
            bool isShow = false;
            // A restart time in the dark cave is enough on its own to show the tip.
            if (mHeroStoryTip || mEidolonTrialsTip || mShadowTip || mWorldBossTip || bossTip || DarkCaveManager.GetInstance().HasRestartTime())
            {
                isShow = true;
            }
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", (int)NavigationIdConfig.TRIALS, isShow);
        }

        bool IsTo(int navId)
        {
            return GuideCondition.IsFulfil(NavigationDataManager.instance.GetNavPathConfig(navId).conditionConfig);
        }

        public bool GetRedState(int navId)
        {
            if (navId == (int)NavigationIdConfig.QUEST_STORY_LINE)
            {
                return mHeroStoryTip;
            }
            else if (navId == (int)NavigationIdConfig.EIDOLON_TRIALS)
            {
                return mEidolonTrialsTip;
            }
            else if (navId == (int)NavigationIdConfig.LATTICE_TRIALS)
            {
                return mShadowTip;
            }
            else if (navId == (int)NavigationIdConfig.WORLD_BOSS)
            {
                // The flag is reset first, so any failed check below leaves it false; this also
                // overwrites the cached value.
                mWorldBossTip = false;
                NavigationStepData pathConfig = NavigationDataManager.instance.GetNavPathConfig(navId);
                int level = pathConfig.conditionConfig.level;

                if (GuideCondition.IsFulfil(pathConfig.conditionConfig, false))
                {
                    long currentTime = GameManager.GetInstance().GetCurrentTime();
                    System.DateTime netTimeDate = ActivityDataManager.instance.GetNetTimeDate();
                    // Builds today's begin and end instants from the net date and the configured
                    // hours (default 0), converted with the net time zone. Example: hours 12 and
                    // 14 allow the tip only from 12:00 to 14:00 that day, endpoints included.
                    long beginTime = BJUtility.ConvertDateTimeLong(new System.DateTime(netTimeDate.Year, netTimeDate.Month, netTimeDate.Day, GlobalConfig.GetInstance().GetGameIntByKey("worldBossBeginHour", 0), 0, 0), ActivityDataManager.instance.NetTimeZone);
                    long endTime = BJUtility.ConvertDateTimeLong(new System.DateTime(netTimeDate.Year, netTimeDate.Month, netTimeDate.Day, GlobalConfig.GetInstance().GetGameIntByKey("worldBossEndHour", 0), 0, 0), ActivityDataManager.instance.NetTimeZone);
                    bool isValid = currentTime >= beginTime && currentTime <= endTime;

                    if (isValid)
                    {
                        // Inside the window, the tip shows when challenges remain or a reward is
                        // waiting.
                        if (EidolonGrappleManager.GetInstance().worldBossChallengeCount > 0 || EidolonGrappleManager.GetInstance().hasWorldBossReward)
                        {
                            mWorldBossTip = true;
                        }
                    }
                }

                return mWorldBossTip;
            }
            else if (navId == (int)NavigationIdConfig.DARK_CAVE)
            {
                return DarkCaveManager.GetInstance().HasRestartTime();
            }
            else if (navId == (int)NavigationIdConfig.DARK_MEDAL)
            {
                return MedalManager.GetInstance().HasPillageTime();
            }
            // Any other navigation ID never shows a red dot.
            return false;
        }

        void RefreshCostInfo()
        {
            mPp = KnapsackManager.GetInstance().GetPp() >= GlobalConfig.GetInstance().GetHeroStoryMinCost((int)CurrencyType.pp) ? true : false;
            mHsc = KnapsackManager.GetInstance().GetHSc() >= GlobalConfig.GetInstance().GetHeroStoryMinCost((int)CurrencyType.sc) ? true : false;
            // The hero story tip needs its guide condition and enough sc currency to meet the
            // minimum hero story cost.
            mHeroStoryTip = IsTo((int)NavigationIdConfig.QUEST_STORY_LINE) && mHsc ? true : false;
            SetNotifTip();
        }
    }
}
