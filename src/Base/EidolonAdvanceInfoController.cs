/*
 * Fills an advancement summary for either the player's hero or an eidolon. It shows before and
 * after values for the battle properties whose enum value is below 5, the skills unlocked at the
 * current star, and the talents that open. Init picks the source by comparing the id with the
 * hero's character id, then fills properties, skills and talents in that order. Each row is a
 * template cloned into a table. The "before" stats come from the managers' stored pre-advance info
 * and are kept in a static field, so the latest Init overwrites them for every instance.
 */
using System;
using UnityEngine;

namespace Base
{
    public class EidolonAdvanceInfoController
    {
        //属性数据
        private class propInfo
        {
            string propName;
            string originProp;
            string nowProp;
        }

        //技能数据
        private class skillInfo
        {
            int skillId;
            int skillLevel;
            string skillTip;
        }

        //天赋数据
        //这里没有数据类，复用英雄属性类

        LSharpBehavior mBehavior;
        private UnityEngine.GameObject prePropItem; //属性显示项
        private UnityEngine.GameObject preSkillItem;    //技能显示项
        private UnityEngine.GameObject preTalentItem;   //天赋显示项
        private UITable propTable;  //属性table
        private UITable skillTable; //技能table
        private UITable talentTable;    //天赋table

        //萌灵或者英雄ID
        int mEidolonId;
        //萌灵数据
        EidolonInfo mInfo;
        //英雄数据
        HeroInfo mHeroInfo;

        public static BattleProp originBattlePropInfo;

        private BattleProp currentBattlePropInfo;

        
        /// <summary>
        /// Because talentTable is the skill table, talent rows are appended after the skill rows in
        /// one table, and the talent reposition lays out both.
        /// </summary>
        public EidolonAdvanceInfoController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            prePropItem = mBehavior.GetCtrl("propTipItem");
            preSkillItem = mBehavior.GetCtrl("skillTipItem");
            preTalentItem = mBehavior.GetCtrl("talentTipItem");

            propTable = mBehavior.GetTabel("propTable");
            skillTable = mBehavior.GetTabel("skillTable");
            talentTable = skillTable;
        }

        //萌灵Id
        public void Init(int eidolonId)
        {
            mEidolonId = eidolonId;
            if (mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                mHeroInfo = HeroManager.GetInstance().GetHeroInfo();
                currentBattlePropInfo = mHeroInfo.GetBattleProp();
                originBattlePropInfo = HeroManager.GetInstance().GetOldAdvHeroInfo().GetBattleProp();
            }
            else
            {
                mInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
                currentBattlePropInfo = mInfo.GetBattleProp();
                originBattlePropInfo = EidolonManager.GetInstance().GetOldAdvInfo().GetBattleProp();
            }
            


            RefreshPropItem();
            RefreshSkillItem();
            RefreshTalentItem();
        }

        /// <summary>
        /// Walks every skill; CreateSkillItem decides which of them get a row.
        /// </summary>
        private void RefreshSkillItem()
        {
            if(mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                foreach(BattleSkill battleSkill in mHeroInfo.GetSkillList().Values)
                {
                    CreateSkillItem(battleSkill);
                }
            }
            else
            {
                foreach (BattleSkill battleSkill in mInfo.GetSkills().Values)
                {
                    CreateSkillItem(battleSkill);
                }
            }

            //repos the table
            skillTable.repositionNow = true;
        }

        /// <summary>
        /// Passes the current star minus one to GetWillOpen, for example 3 for a 4-star eidolon,
        /// and adds a row only for gifts that return true.
        /// </summary>
        private void RefreshTalentItem()
        {
            if (mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                foreach (EidolonGiftInfo giftInfo in mHeroInfo.GetGiftInfo().Values)
                {
                    if (!giftInfo.GetWillOpen(mHeroInfo.GetStar() - 1))
                    {
                        continue;
                    }
                    CreateTalentItem(giftInfo);
                }
            }
            else
            {
                foreach (EidolonGiftInfo giftInfo in mInfo.GetGiftInfo().Values)
                {
                    if(!giftInfo.GetWillOpen(mInfo.GetStar()-1))
                    {
                        continue;
                    }
                    CreateTalentItem(giftInfo);
                }
            }

            //repos the table
            talentTable.repositionNow = true;
        }

        private void CreateTalentItem(EidolonGiftInfo gift)
        {
            // The icon is chosen by gift type, and the state text is always the same localized
            // "new talent unlocked" string.
            UnityEngine.GameObject item = NGUITools.AddChild(talentTable.gameObject, preTalentItem);
            IconUtility.SetTalentIcons(item.transform.Find("talentIcon").gameObject, gift.GetGiftType());
            item.transform.Find("talentState").GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("has_new_talent_unlock");
            item.SetActive(true);
        }

        //刷新属性，用两个math来对比
        private void RefreshPropItem()
        {
            // Enum values are visited in numeric order, and only those below 5 get a row. Each
            // row's label key is "battle_prop_" plus the enum name.
            foreach (BattlePropEnum eType in Enum.GetValues(typeof(BattlePropEnum)))
            {
                //基础+附加的GetProp走了总和,和编辑器配置不符合，故用GetPropByEnum方法
                if((int)eType < 5)
                CreatePropItem( "battle_prop_" + (eType.ToString()), originBattlePropInfo.GetPropByEnum(eType), currentBattlePropInfo.GetPropByEnum(eType));
            }

            propTable.repositionNow = true;
        }

        /// <summary>
        /// The template must have children named tipName, originValue and curValue. The clone is
        /// activated explicitly, so the template itself can stay inactive.
        /// </summary>
        private void CreatePropItem(string tipName, string origin, string current)
        {
            UnityEngine.GameObject item = NGUITools.AddChild(propTable.gameObject, prePropItem);
            item.transform.Find("tipName").GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText(tipName);
            item.transform.Find("originValue").GetComponent<UILabel>().text = origin;
            item.transform.Find("curValue").GetComponent<UILabel>().text = current;
            item.SetActive(true);
        }

        /// <summary>
        /// A skill gets a row only when its configured unlock star equals the current star of the
        /// hero or eidolon. The level text is left empty, and the state text is the fixed "new
        /// skill unlocked" string.
        /// </summary>
        private void CreateSkillItem(BattleSkill skill)
        {
            SkillConfig config = SkillManager.GetInstance().GetSkillMapByID(skill.GetSkillID());
            //非前端解锁技能不用显示
            if(mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                if(config.GetUnlockStar() != mHeroInfo.GetStar())
                {
                    return;
                }
            }
            else if(config.GetUnlockStar() != mInfo.GetStar())
            {
                return;
            }
            UnityEngine.GameObject item = NGUITools.AddChild(skillTable.gameObject, preSkillItem);
            IconUtility.SetSkillIcons(item.transform.Find("skillIcon").gameObject, skill.GetSkillID());
            item.transform.Find("skillLevel").GetComponent<UILabel>().text = string.Empty;
            item.transform.Find("skillState").GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("has_new_skill_unlock");
            item.SetActive(true);
        }
    }
}
