/*
 * Fills a boss-detail popup with the boss's skills. Refresh turns each HeroStoryBossInfo entry
 * into a BattleSkill, puts the main skill into one slot and attached skills into up to two passive
 * slots, then shows or hides the passive backgrounds by how many attached skills it found. Skill
 * item controllers are created on the first Refresh and rebound with RefreshSkill on later calls.
 * The constructor hides the root object and Refresh shows it again, while ShowRandom hides only
 * the three skill holders.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
	public class HeroStoryBossDetailController
    {
        private const string GUI_PATH = "herostory_boss_detail_info";
        private const int defaulBossId = 70024;

        private LSharpBehavior mBehavior;
        private GameObject mBossDetailPanel;

        private GameObject mBossDetailActivitySkillGo;
        private GameObject mBossDetailPassiveSkillGo1;
        private GameObject mBossDetailPassiveSkillGo2;

        private GameObject mBossDetailPassiveSkillGo1Parent;
        private GameObject mBossDetailPassiveSkillGo2Parent;

        private UISprite mBossDetailProperties1;
        private UISprite mBossDetailProperties2;
        private UIButton mBossInfoCloseBtn;

        private HeroStoryBossInfo[] mBossInfo;

        //中文
        private BJLanguageTextPair mActivitySkillDecLabel;
        private BJLanguageTextPair mPassiveSkillDecLabel;
        private BJLanguageTextPair mPropertiesDecLabel;

        private SkillItemController mActivitySkillItemCon;
        private SkillItemController mPassiveSkillItemCon1;
        private SkillItemController mPassiveSkillItemCon2;

		/// <summary>
		/// The root object is deactivated first, so nothing is visible until Refresh runs. The
		/// three label keys are assigned before RefreshLabel because Refresh on each text pair
		/// reads the key that is set at that moment.
		/// </summary>
		public HeroStoryBossDetailController(LSharpBehavior behaviour)
        {
            mBehavior = behaviour;
            mBehavior.gameObject.SetActive(false);
            mBossDetailPanel = mBehavior.GetCtrl(GUI_PATH);
            mBossInfoCloseBtn = mBehavior.GetButton("herostory_boss_detail_info_close_collier");
            mBossDetailActivitySkillGo = mBehavior.GetCtrl("herostory_boss_info_activity_skill_parent");
            mBossDetailPassiveSkillGo1 = mBehavior.GetCtrl("herostory_boss_info_passive_skill_parent1");
            mBossDetailPassiveSkillGo2 = mBehavior.GetCtrl("herostory_boss_info_passive_skill_parent2");
            mBossDetailPassiveSkillGo1Parent = mBehavior.GetCtrl("herostory_boss_info_passive_skill_parent1_bg");
            mBossDetailPassiveSkillGo2Parent = mBehavior.GetCtrl("herostory_boss_info_passive_skill_parent2_bg");
            mBossDetailProperties1 = mBehavior.GetSprite("herostory_boss_info_properties_1_icon");
            mBossDetailProperties2 = mBehavior.GetSprite("herostory_boss_info_properties_2_icon");

            mActivitySkillDecLabel = mBehavior.GetTextPair("herostory_boss_info_activity_skill_title_label");
            mPassiveSkillDecLabel = mBehavior.GetTextPair("herostory_boss_info_passive_skill_title_label");
            mPropertiesDecLabel = mBehavior.GetTextPair("herostory_boss_info_properties_label");

            mActivitySkillDecLabel.key = "hero_story_boss_activity_skill_dec";
            mPassiveSkillDecLabel.key = "hero_story_boss_passive_skill_dec";
            mPropertiesDecLabel.key = "hero_story_boss_nature_dec";

            RefreshLabel();            
        }


        private void RefreshLabel()
        {
            mActivitySkillDecLabel.Refresh();
            mPassiveSkillDecLabel.Refresh();
            mPropertiesDecLabel.Refresh();
        }

        /// <summary>
        /// bossInfo must be non-null. Each entry becomes a new BattleSkill initialised with its
        /// SkillId and SkillLevel and a third argument of zero. A second call replaces mBossInfo
        /// and reuses the skill item controllers already created.
        /// </summary>
        public void Refresh(HeroStoryBossInfo[] bossInfo)
        {
            mBossInfo = bossInfo;
            BattleSkill[] battleSkillList = new BattleSkill[mBossInfo.Length];
            for (int i = 0; i < mBossInfo.Length; i++)
            {
                int bossId = mBossInfo[i].SkillId;
                battleSkillList[i] = new BattleSkill();
                battleSkillList[i].Init(mBossInfo[i].SkillId, mBossInfo[i].SkillLevel, 0);

            }

			int maxEidolonStar = GlobalConfig.GetInstance().GetEidolonMaxStar();
            // k starts at 1 and goes up once for every attached skill, so it ends at the attached
            // count plus one. For example, one main skill and two attached skills leave k at 3, so
            // both passive backgrounds are shown. With only a main skill, k stays 1 and both
            // backgrounds are hidden.
            int k = 1;
            foreach (BattleSkill skill in battleSkillList)
            {
                // Every main skill is written to the same activity slot, so if the list holds more
                // than one, the last main skill in list order is the one displayed.
                if (skill.IsMain())
                {
                    if (mActivitySkillItemCon == null)
                    {
                        mActivitySkillItemCon = SkillItemController.Create(mBossDetailActivitySkillGo, skill, false, true);
                    }
                    else
                    {
						mActivitySkillItemCon.RefreshSkill(skill);
                    }
                }
                else if (skill.IsAttached())
                {
                    if (k == 1)
                    {
                        if (mPassiveSkillItemCon1 == null)
                        {                            
                            mPassiveSkillItemCon1 = SkillItemController.Create(mBossDetailPassiveSkillGo1, skill, false, true);                            
                        }
                        else
                        {
							mPassiveSkillItemCon1.RefreshSkill(skill);
                        }
                        k++;
                    }
                    else
                    {
                        // The second and any later attached skills all land in slot 2, each
                        // rebinding the same controller. The last attached skill in list order is
                        // what stays in that slot.
                        if (mPassiveSkillItemCon2 == null)
                        {
                            mPassiveSkillItemCon2 = SkillItemController.Create(mBossDetailPassiveSkillGo2, skill, false, true);
                        }
                        else
                        {
							mPassiveSkillItemCon2.RefreshSkill(skill);
                        }
                        k++;
                    }
                }
            }
            // The three holders are switched on unconditionally, which undoes any earlier
            // ShowRandom. Only the two background parents below depend on the attached-skill
            // count.
            mBossDetailActivitySkillGo.SetActive(true);
            mBossDetailPassiveSkillGo1.SetActive(true);
            mBossDetailPassiveSkillGo2.SetActive(true);

            if (k >= 2)
            {
                mBossDetailPassiveSkillGo1Parent.SetActive(true);

            }
            else
            {
                mBossDetailPassiveSkillGo1Parent.SetActive(false);
            }

            if (k >= 3)
            {
                mBossDetailPassiveSkillGo2Parent.SetActive(true);
            }
            else
            {
                mBossDetailPassiveSkillGo2Parent.SetActive(false);
            }

            // The root is activated last, after every slot and background has been set.
            mBehavior.gameObject.SetActive (true);
        }


        /// <summary>
        /// Hides only the three skill holders. The passive backgrounds and the root keep whatever
        /// state the last Refresh gave them.
        /// </summary>
        public void ShowRandom()
        {            
            mBossDetailActivitySkillGo.SetActive(false);
            mBossDetailPassiveSkillGo1.SetActive(false);
            mBossDetailPassiveSkillGo2.SetActive(false);
        }

        /// <summary>
        /// Maps a raw int to the NatureType with the same value and returns it as an int. Any value
        /// outside the six listed cases becomes nature_all, so the result is always one of those
        /// six. For example, an unmatched input such as -1 returns (int)NatureType.nature_all.
        /// </summary>
        private int GetAgainstProperties(int nature)
        {
            NatureType newNature;
            switch(nature)
            {
                case (int)NatureType.nature_all:
                    newNature = NatureType.nature_all;
                    break;
                case (int)NatureType.nature_wood:
                    newNature = NatureType.nature_wood;
                    break;
                case (int)NatureType.nature_water:
                    newNature = NatureType.nature_water;
                    break;
                case (int)NatureType.nature_fire:
                    newNature = NatureType.nature_fire;
                    break;
                case (int)NatureType.nature_dark:
                    newNature = NatureType.nature_dark;
                    break;
                case (int)NatureType.nature_bare:
                    newNature = NatureType.nature_bare;
                    break;
                default:
                    newNature = NatureType.nature_all;
                    break;
            }
            return (int)newNature;
        }


    }
}
