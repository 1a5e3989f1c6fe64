/*
 * Fills the dragon detail tab: RefreshData loads the dragon into a DragonItemBLL, then sets up or
 * updates four skill slots and rewrites the localized labels. The slots are created on the first
 * refresh and reused after that. A slot shows its skill as unlocked only when the player owns the
 * dragon and, for the three regular skills, when the dragon's star also reaches the skill's unlock
 * star.
 */
using UnityEngine;


namespace Base
{
    public class DragonDetailInfo
    {




        public UnityEngine.GameObject transformSite;
        public UnityEngine.GameObject mainSkillSite;
        public UnityEngine.GameObject passivitySkillSiteOne;
        public UnityEngine.GameObject passivitySkillSiteTwo;
        public UILabel transformSkillDesc;
        public UILabel detailDesc;
        public UILabel natureDesc;
        public UILabel detailTitle;
        public UILabel battleTypeLab;

        public BJLanguageTextPair[] texts = new BJLanguageTextPair[5];

        private LSharpBehavior mBehavior;
        public UILabel mDragonDetailInfoTabCheckLab;
        public UILabel mDragonDetailInfotabNocheckLab;
        private DragonItemBLL mBLL;

        private SkillItemController[] mSkillItems = new SkillItemController[0];


        public DragonDetailInfo(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel()
        {
            // transformSite, mainSkillSite and the two passivitySkillSite objects host the skill
            // slots that InitSkill builds, in that order.
            transformSite = mBehavior.GetCtrl("dragon_ChangeShapeSkill_Sprite");
            mainSkillSite = mBehavior.GetCtrl("dragon_MainSkillIconBg_Sprite");
            passivitySkillSiteOne = mBehavior.GetCtrl("dragon_attackSkillOne_Sprite");
            passivitySkillSiteTwo = mBehavior.GetCtrl("dragon_attackSkillTwo_Sprite");
            detailDesc = mBehavior.GetLabel("dragon_detailInfo_desc");

            transformSkillDesc = mBehavior.GetLabel("dragon_ChangeShapeDesc_Label");
            natureDesc = mBehavior.GetLabel("dragon_detailnature_val");
            detailTitle = mBehavior.GetLabel("dragon_detailInfo_title_lab");
            battleTypeLab = mBehavior.GetLabel("dragon_detailtype_val");
            // 增加多语言支持
            texts[0] = mBehavior.GetTextPair("dragon_detailtype_pr");
            texts[1] = mBehavior.GetTextPair("dragon_detailnature_pr");
            texts[2] = mBehavior.GetTextPair("dragon_ShapePR_Label");
            texts[3] = mBehavior.GetTextPair("dragon_MainSkillTitle_Label");
            texts[4] = mBehavior.GetTextPair("dragon_AttackSkill_Label");

            mDragonDetailInfoTabCheckLab = mBehavior.GetLabel("dragon_detailInfotab_check_lab");
            // Both tab labels are set once here from the same text key, and RefreshText does not
            // touch them.
            mDragonDetailInfoTabCheckLab.text = LanguageManager.GetInstance().GetText("dragon_detail_info_tab_check_lab");

            mDragonDetailInfotabNocheckLab = mBehavior.GetLabel("dragon_detailInfotab_Nocheck_lab");
            mDragonDetailInfotabNocheckLab.text = LanguageManager.GetInstance().GetText("dragon_detail_info_tab_check_lab");
        }

        public static DragonDetailInfo Create(GameObject go)
        {
            DragonDetailInfo detailInfo = BaseBehavior.GetControllerObj<DragonDetailInfo>(go);
            return detailInfo;
        }

       

        public void RefreshData(int dragonId)
        {
            if (mBLL == null)
            {
                mBLL = new DragonItemBLL();
            }
            // Skills are refreshed before the text; both read mBLL, which must already be loaded
            // for this id.
            mBLL.RefreshData(dragonId);
            RefreshSkillInfo();

            RefreshText();
        }


        public void RefreshText()
        {
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].Refresh();
            }
            // The transform skill's description is used as a language key, and so is the nature
            // sprite name on the next line.
            string skillName = mBLL.GetTranformSkill().GetSkillConfig().GetDesc();
            transformSkillDesc.text = LanguageManager.GetInstance().GetText(skillName);
            natureDesc.text = LanguageManager.GetInstance().GetText(mBLL.GetNatureSpriteName());
            detailDesc.text = mBLL.GetDragonDesc();
            detailTitle.text = mBLL.GetDragonName();
            battleTypeLab.text = mBLL.GetBattleTypeStr();
        }


        public void RefreshSkillInfo()
        {
            // The empty initial array marks the first refresh; after InitSkill the array holds
            // four entries, so later calls take the RefreshSkill branch.
            if (mSkillItems.Length <= 0)
            {
                InitSkill();
            }
            else
            {
                RefreshSkill();
            }
        }

        public void InitSkill()
        {
            // Slot 0 holds the transform skill, which ownership alone unlocks; slots 1 to 3 take
            // GetSkills()[0] to [2], so the dragon needs at least three skills or the indexing
            // throws.
            mSkillItems = new SkillItemController[4];

            mSkillItems[0] = SkillItemController.Create(transformSite, mBLL.GetTranformSkill(), HaveDragon(), true);
            mSkillItems[0].SetIsDragon();

            mSkillItems[1] = SkillItemController.Create(mainSkillSite, mBLL.GetSkills()[0], HaveDragon() && StarEnough(mBLL.GetSkills()[0]), true);
            mSkillItems[1].SetIsDragon();

            mSkillItems[2] = SkillItemController.Create(passivitySkillSiteOne, mBLL.GetSkills()[1], HaveDragon() && StarEnough(mBLL.GetSkills()[1]), true);
            mSkillItems[2].SetIsDragon();

            mSkillItems[3] = SkillItemController.Create(passivitySkillSiteTwo, mBLL.GetSkills()[2], HaveDragon() && StarEnough(mBLL.GetSkills()[2]), true);
            mSkillItems[3].SetIsDragon();
            // Levels are hidden on every slot after creation, and again before each update.
            HideSkillLv(mSkillItems);

        }

        private void HideSkillLv(SkillItemController[] SkillItems)
        {
            for (int i = 0; i < SkillItems.Length; i++)
            {
                SkillItems[i].RefreshHideLv();
            }
        }

        private void RefreshSkill()
        {
            int star = GlobalConfig.GetInstance().GetHeroMaxStar();

            HideSkillLv(mSkillItems);

            // Updates the same four slots in place, using the same unlock rules as InitSkill.
            mSkillItems[0].RefreshSkill(mBLL.GetTranformSkill(), HaveDragon());
            mSkillItems[1].RefreshSkill(mBLL.GetSkills()[0], HaveDragon() && StarEnough(mBLL.GetSkills()[0]));
            mSkillItems[2].RefreshSkill(mBLL.GetSkills()[1], HaveDragon() && StarEnough(mBLL.GetSkills()[1]));
            mSkillItems[3].RefreshSkill(mBLL.GetSkills()[2], HaveDragon() && StarEnough(mBLL.GetSkills()[2]));
        }

        private bool HaveDragon()
        {
            // The dragon counts as owned when DragonManager has info for this id.
            return DragonManager.GetInstance().GetInfoById(mBLL.GetDragonId()) != null;   
        }

        private bool StarEnough(BattleSkill skill)
        {

            // Example: a dragon at star 3 leaves a skill with unlock star 4 locked, and a skill
            // with unlock star 3 unlocked.
            return mBLL.GetDragonStar()>= skill.GetSkillConfig().GetUnlockStar();
        }

    }
}
