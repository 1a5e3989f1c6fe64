/*
 * Static checks that decide whether a guide, task or reward may be shown, each reading current
 * player state from a manager. The state covers hero level, unlocked story stages, guild level,
 * activities, buildings, bag items, dragons, eidolons and hero equipment. IsFulfil chains several
 * checks with &&, so evaluation stops at the first failure and only that check can show its tip.
 * When isTip is true, several checks display a weak tip explaining a failure before returning
 * false. Most checks treat a null, empty or zero requirement as met.
 */
using UnityEngine;

namespace Base
{
    /* 引导条件用于筛选引导
     * 引导希望的：
     * 1.排除building
     * 2.检测主角等级是达到引导要求
     * 3.背包物品
     * 能让所有的引导条件可以自行配置*/
    public class GuideCondition
    {
        public GuideCondition()
        {
        }

        #region 
        /*判断引导是否满足条件*/
        public static bool IsFulfil(ConditionConfig TaskData, bool isTip)
        {
            if (TaskData == null)
            {
                return false;
            }

            // Order matters: IsExpect runs first, and when isTip is set and the level equals the
            // hero max level, it fails the whole condition before IsLevel is reached. IsBuildingId
            // is not in this chain; buildingId only feeds IsExpect's tip text.
            if (IsExpect(TaskData.level, TaskData.buildingId, isTip) &&
                IsStoryId(TaskData.storyId, isTip) &&
                IsLevel(TaskData.level, isTip) &&
                IsBagItemInfo(TaskData.bagItemInfo, isTip) &&
                IsHeroEquipment(TaskData.heroEquipmentInfo, isTip) &&
                IsGuildLevel(TaskData.guildLevel, isTip))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the activity requirement holds and either the bag or the story requirement is
        /// not met; e.g. activity id 0 with locked story 5 returns true. The bag and story checks
        /// may show their failure tips on the way to that true result.
        /// </summary>
        public static bool IsShowGuideReward(NavigationRewardData navData, bool isTip)
        {
            if (navData == null)
            {
                return false;
            }
            //配置活动允许，背包满足
            if (!IsBagItemInfo(navData.GetBgInfo(), isTip) && IsActivity(navData.GetActivityEventId(), isTip))
            {
                return true;
            }
            //配置活动允许，关卡满足
            if (!IsStoryId(navData.GetStoryId(), isTip) && IsActivity(navData.GetActivityEventId(), isTip))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Overload that never shows tips.
        /// </summary>
        public static bool IsFulfil(ConditionConfig TaskData)
        {
            return IsFulfil(TaskData, false);
        }

        //通过活动判断
        public static bool IsActivity(int activityId, bool isTip)
        {
            // A non-positive id means no activity requirement; otherwise the activity must have
            // data in ActivityDataManager. isTip is not used here.
            if (activityId <= 0)
            {
                return true;
            }
            ActivityEventData eventData = ActivityDataManager.instance.GetDataByEventId(activityId);
            return eventData != null;
        }

        //通过maxlevel来判断
        public static bool IsExpect(int level, string buildingType, bool isTip)
        {
            // Fails only when the required level equals the hero max level and isTip is set;
            // without isTip it always returns true. The tip names the building through the key
            // "building_" + type + "_name", e.g. type "farm" gives "building_farm_name".
            int maxLevel = GlobalConfig.GetInstance().GetHeroMaxLv();

            if (level == maxLevel && isTip)
            {
                string resultStr = "building_" + buildingType + "_name";
                string strBfter = string.Format(LanguageManager.GetInstance().GetText("building_Expect"), LanguageManager.GetInstance().GetText(resultStr));
                BasicWidgetFactory.GetInstance().CreateWeakTip(strBfter);
                return false;
            }
            return true;
        }

        //通过主角等级来判断
        public static bool IsLevel(int level, bool isTip)
        {
            int heroLevel = HeroManager.GetInstance().GetLevel();
            // A hero level at or above the requirement passes. For example, with a requirement of
            // 10, hero level 12 passes, while level 9 fails and may show the no_level tip with 10
            // formatted in.
            if (heroLevel >= level)
            {
                return true;
            }
            if (isTip)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(string.Format(LanguageManager.GetInstance().GetText("no_level"), level));
            }
            return false;
        }

        //检查公会等级
        public static bool IsGuildLevel(int societyLevelconfig, bool isTip)
        {
            // A non-positive config means no guild requirement. Having no guild, or a lower guild
            // level, fails without a tip; isTip is not used.
            if (societyLevelconfig <= 0)
            {
                return true;
            }

            if (GuildManager.GetInstance().HasGuild())
            {
                int societyLevel = GuildManager.GetInstance().GetGuildInfo().GetGuildLevel();
                if (societyLevel >= societyLevelconfig)
                {
                    return true;
                }
            }
            return false;
        }

        //通过剧情关卡Id来判断
        public static bool IsStoryId(int storyId, bool isTip)
        {
            if (storyId == 0)
            {
                return true;
            }
            // When the story is locked and isTip is set, the tip shows the normal or difficulty
            // label, chapter id, stage id and localized stage name, all read from the config
            // fetched with the second argument true.
            bool isUnlocked = StoryUIManager.GetInstance().HasUnlockStory(storyId);
            if (!isUnlocked && isTip)
            {
                StoryUIConfig easyConfig = StoryUIManager.GetInstance().GetConfig(storyId, true);
                //剧情名称
                string storyName = LanguageManager.GetInstance().GetText(easyConfig.GetName());
                string storyLevelName = string.Empty;
                if (easyConfig.IsOrdinaryStory())
                {
                    storyLevelName = LanguageManager.GetInstance().GetText("storyUI_normal_btn_label");
                }
                else
                {
                    storyLevelName = LanguageManager.GetInstance().GetText("storyUI_difficulty_btn_label");
                }
                string strgo = string.Format(LanguageManager.GetInstance().GetText("can_not_go_to_story_tip"), storyLevelName, easyConfig.GetChapterId(), easyConfig.GetLittleLevelId(), storyName);
                BasicWidgetFactory.GetInstance().CreateWeakTip(strgo);
            }
            return isUnlocked;
        }

        //通过建筑名称来判断
        public static bool IsBuildingId(string buildingType, bool isTip)
        {
            // An empty type passes; otherwise the result is whether UnitManager reports that
            // building.
            bool hasBuilding = UnitManager.GetInstance().HasBuild(buildingType);
            if (buildingType == string.Empty)
            {
                return true;
            }
            if (!hasBuilding && isTip)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("building_not_have_tip"));
            }
            return hasBuilding;
        }

        //通过背包物品来判断
        public static bool IsBagItemInfo(JsonValue json, bool isTip)
        {
            //数据为空
            if (JsonUtility.IsNull(json))
            {
                return true;
            }

            // Each array entry is one rule, checked in order until one fails. An entry with
            // eidolonId or dragonId tests ownership: num > 0 requires owning it and num <= 0
            // requires not owning it. Any other entry is an item rule keyed by type and num.
            for (int i = 0; i < json.GetLength(); i++)
            {
                //伊顿
                if (json.Get(i).Get("eidolonId").value_ != null)
                {
                    bool shouldHave = json.Get(i).Get("num").GetInt() > 0 ? true : false;

                    bool isHaveItem = EidolonManager.GetInstance().GetEidolonInfoMap().ContainsKey(json.Get(i).Get("eidolonId").GetInt());
                    if (shouldHave)
                    {
                        if (!isHaveItem)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (isHaveItem)
                        {
                            return false;
                        }
                    }
                }
                else if (json.Get(i).Get("dragonId").value_ != null)
                {
                    bool shouldHave = json.Get(i).Get("num").GetInt() > 0 ? true : false;

                    bool isHaveItem = DragonManager.GetInstance().GetInfoById(json.Get(i).Get("dragonId").GetInt()) != null;
                    if (shouldHave)
                    {
                        if (!isHaveItem)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (isHaveItem)
                        {
                            return false;
                        }
                    }
                }
                //物品
                else
                {
                    // The item is built from type and num before the dragon and eidolon checks, so
                    // its offset keeps the configured sign.
                    KnapsackItem itemKnap = KnapsackItem.Create(json.Get(i).Get("type").GetInt(), json.Get(i).Get("num").GetInt());

                    //龙（背包）
                    if (GlobalConfig.GetInstance().IsDragonById(json.Get(i).Get("type").GetInt()))
                    {
                        bool isHaveItem = DragonManager.GetInstance().GetDragonMap().ContainsKey(json.Get(i).Get("type").GetInt());
                        if (isHaveItem)
                        {
                            continue;
                        }
                        if (isTip && (!isHaveItem))
                        {
                            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("dragon_is_not_have"));
                        }
                    }

                    //伊顿（背包）
                    if (GlobalConfig.GetInstance().IsEidolonById(json.Get(i).Get("type").GetInt()))
                    {
                        bool isHaveItem = EidolonManager.GetInstance().GetEidolonInfoMap().ContainsKey(json.Get(i).Get("type").GetInt());
                        if (isHaveItem)
                        {
                            continue;
                        }
                        if (isTip && (!isHaveItem))
                        {
                            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("eidolon_not_have_tip"));
                        }
                    }

                    //说明道具是消耗的
                    if (itemKnap.GetOffset() < 0)
                    {
                        itemKnap.SetOffset(Mathf.Abs(itemKnap.GetOffset()));
                        if (KnapsackManager.GetInstance().IsItemEnough(itemKnap))
                        {
                            return false;
                        }
                    }
                    else if (!KnapsackManager.GetInstance().IsItemEnough(itemKnap))
                    {
                        if (isTip)
                        {
                            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("bag_not_have_tip"));
                        }
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Instance helper that returns true only for an id that is a dragon type and is present in
        /// the dragon map.
        /// </summary>
        bool IsHaveDragon(int id)
        {
            bool isHaveItem = false;
            if (GlobalConfig.GetInstance().IsDragonById(id))
            {
                isHaveItem = DragonManager.GetInstance().GetDragonMap().ContainsKey(id);
            }
            return isHaveItem;
        }

        //通过主角装备来判断
        public static bool IsHeroEquipment(JsonValue json, bool isTip)
        {
            if (JsonUtility.IsNull(json))
            {
                return true;
            }

            // Each listed equipmentId must appear among the equipped items or the suit items. The
            // first missing one fails the check, after showing its tip when isTip is set.
            for (int i = 0; i < json.GetLength(); i++)
            {
                int id = json.Get(i).Get("equipmentId").GetInt();
                bool isHaveItem = false;

                foreach (HeroEquipmentInfo info in HeroManager.GetInstance().GetHeroEquipmentData().Values)
                {
                    if (info.GetEquipmentId() == id)
                    {
                        isHaveItem = true;
                        continue;
                    }
                }
                foreach (HeroEquipmentInfo info in HeroManager.GetInstance().GetSuitMap().Values)
                {
                    if (info.GetEquipmentId() == id)
                    {
                        isHaveItem = true;
                        continue;
                    }
                }

                if (isTip && (!isHaveItem))
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("hero_equip_not_have_tip"));
                }
                if (!isHaveItem)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
