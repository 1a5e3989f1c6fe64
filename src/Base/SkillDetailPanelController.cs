/*
 * Opens a detail panel for one battle skill. Create instantiates the prefab under the panel
 * parent, sets the handbook and dragon flags, and then calls Init, which reads the skill config
 * and fills the panel through ShowInfo. ShowInfo shows the buff, a non-clickable skill icon, the
 * name, the unlock-star note and the level. It then fills the type and detail text, with detail
 * numbers computed by GetSkillGrowth from config, base and per-level growth values. The close
 * control ends the panel through its UIComponent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class SkillDetailPanelController
    {
        public UILabel nameLab;
        public UILabel descLab;
        public UILabel passivityLab;
        public UILabel skillCDPRLabel;
        public GameObject closeObj;

        private UILabel skillTypeLabel;
        private UILabel skillTypeValue;
        public UILabel openStarLab;
        private UILabel skillLevelLab;
        private UILabel skillLevelValue;
        public GameObject passivityActiveObj;
        public UISprite buffIcon;
        public UILabel buffDescLab;

        public GameObject normalBg;
        public GameObject passivityObj;
        public GameObject passivityTitle;
        public GameObject passivityDetail;
        public GameObject titleObj;

		private LSharpBehavior mBehavior;

        private UIComponent mRoot;
        private BattleSkill mSkill;
        private SkillConfig mConfig;

        private bool isHandBook_;
        private bool isUnlock;
        private bool isDragon_;
        /// <summary>
        /// Parent under which ShowInfo creates the skill icon.
        /// </summary>
        private GameObject mSkillParent;


		public SkillDetailPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitStart();
        }

        public void InitStart()
        {
            mRoot = mBehavior.GetComponent<UIComponent>();
            normalBg = mBehavior.GetCtrl("SkillDetail_Bg_Sprite");
            mSkillParent = mBehavior.GetCtrl("SkillParent");
            passivityObj = mBehavior.GetCtrl("SkillDetail_Passivity_Site");
            passivityTitle = mBehavior.GetCtrl("SkillDetail_PassivityTitle_Site");
            passivityDetail = mBehavior.GetCtrl("SkillDetail_PassivityDetail_Site");
            titleObj = mBehavior.GetCtrl("SkillDetail_Title_Obj");

            passivityActiveObj = mBehavior.GetCtrl("SkillDetail_PassivitySelBg_Sprite");
            closeObj = mBehavior.GetCtrl("SkillDetail_Close_Obj");
            skillTypeLabel = mBehavior.GetLabel("SkillDetail_skill_type_label");
            skillTypeValue = mBehavior.GetLabel("SkillDetail_skill_type_value_label");
            openStarLab = mBehavior.GetLabel("SkillDetail_OpenStar_Label");
            nameLab = mBehavior.GetLabel("SkillDetail_Name_Label");
            descLab = mBehavior.GetLabel("SkillDetail_Desc_Label");
            passivityLab = mBehavior.GetLabel("SkillDetail_Passivity_Label");
            skillLevelLab = mBehavior.GetLabel("SkillDetail_skill_level_label");
            skillLevelValue = mBehavior.GetLabel("SkillDetail_skill_level_value_label");
            buffDescLab = mBehavior.GetLabel("SkillDetail_BuffDesc_label");
            buffIcon = mBehavior.GetSprite("SkillDetail_BuffIcon_Sprite");
            skillCDPRLabel = mBehavior.GetLabel("SkillDetail_SkillCD_PR_label");
            // The cooldown label is hidden here, and nothing else in this panel turns it back on.
            skillCDPRLabel.gameObject.SetActive(false);
            
            skillTypeLabel.text = LanguageManager.GetInstance().GetText("skill_type_format");
           
            UIEventListener.Get(closeObj).onClick = OnClose;

            // When the UIComponent has an open action, the panel starts at alpha 0.
            if (mBehavior.GetComponent<UIComponent>().openAction != null)
            {
                mBehavior.GetComponent<UIPanel>().alpha = 0.0f;
            }
        }

        public static SkillDetailPanelController Create(BattleSkill skill, bool isHandBook_, bool isDragon = false)
        {
            GameObject skillDetailPanel = AssetBundleLoad.Instance.CreateGameObject("PreUISkillDetailPanel");
            // The panel is placed under the shared panel parent through ResetObjPos.
            NGUIUtility.ResetObjPos(skillDetailPanel, FindObjBJUtility.panelParent.gameObject);

            SkillDetailPanelController controller = BaseBehavior.GetControllerObj<SkillDetailPanelController>(skillDetailPanel);
            // Both flags are set before Init, because ShowInfo reads them.
            controller.isHandBook_ = isHandBook_;
            controller.isDragon_ = isDragon;
            controller.Init(skill);
            return controller;
        }

        public void RefreshUnlockStarClose()
        {
            openStarLab.gameObject.SetActive(false);
        }

        private void Init(BattleSkill skill)
        {
            mSkill = skill;
            mConfig = mSkill.GetSkillConfig();

            ShowInfo();

            // Handbook mode hides the unlock-star note after ShowInfo has filled it.
            if (isHandBook_)
            {
                RefreshUnlockStarClose();
            }
        }

        private void ShowInfo()
        {
            
            // 被动技能
            ShowBuffInfo();
            // The icon is created with canClick false, so tapping it inside this panel does not
            // open another detail panel, and its level label is hidden.
            SkillItemController.Create(mSkillParent, mSkill, isHandBook_, false).HideLv();

            // 技能名称含star备注
            nameLab.text = LanguageManager.GetInstance().GetText(mConfig.GetName());
            // An unlock star of 0 means there is no unlock note, so the label is hidden.
            if (mConfig.GetUnlockStar() == 0)
            {
                RefreshUnlockStarClose() ;
            }
            else
            {
                string starStr;
                if (isDragon_)
                {
                    // Dragon skills format the unlock star directly into the dragon_star_value
                    // text.
                    starStr = "(" + string.Format(LanguageManager.GetInstance().GetText("dragon_star_value"), mConfig.GetUnlockStar()) + ")";
                }
                else
                {
                    // Other skills split the unlock star into a quality, which picks the
                    // eidolon_level_lv_ key, and a step, which fills that text.
                    starStr = "(" + string.Format(LanguageManager.GetInstance().GetText("eidolon_level_lv_" + GlobalConfig.GetInstance().GetEidolonStarQuality(mConfig.GetUnlockStar())),
                                                          GlobalConfig.GetInstance().GetEidolonStarStep(mConfig.GetUnlockStar())) + ")";
                }
                openStarLab.text = starStr;
            }

            
            // The level caption is formatted with an empty argument, and the number goes in the
            // separate value label.
            skillLevelLab.text = string.Format(LanguageManager.GetInstance().GetText("skill_level_txt"), string.Empty);
            if (mSkill.GetSkillConfig().GetHaveLvUp())
            {
                // Skills that can level up show their current level, and the rest show the
                // skill_cant_growth text.
                skillLevelValue.text = mSkill.GetLevel() + string.Empty;
            }
            else
            {
                skillLevelValue.text = LanguageManager.GetInstance().GetText("skill_cant_growth");
            }


            // 技能描述
            descLab.text = LanguageManager.GetInstance().GetText(mConfig.GetDesc());

            // 被动技能描述
            ShowPassivitySkill();

            passivityActiveObj.SetActive(false);
        }
        
        private void ShowPassivitySkill()
        {
            // Null when there is no level entry for the current level, which selects the level-1
            // fallback below.
            SkillLevelConfig skillLevel = SkillManager.GetInstance().GetSkillUpInfoByIdAndLv(mSkill.GetSkillID(), mSkill.GetLevel());
            
            // 技能类型说明
            string animation = string.Empty;

            // The last digit of the skill ID picks the type text: ID 1009 ends in 9 and gets
            // skill_type_9, and any other ending gets skill_type_1.
            if (mSkill.GetSkillID() % 10 == 9) //奥义技能
            {
                animation = LanguageManager.GetInstance().GetText("skill_type_9");
            }
            else
            {
                animation = LanguageManager.GetInstance().GetText("skill_type_1");
            }

            skillTypeValue.text = animation;



            passivityLab.gameObject.SetActive(true);

            // Skills that cannot level up show their detail text as is, and the others fill its
            // placeholders with the growth values.
            if (!mConfig.GetHaveLvUp())
            {
                passivityLab.text = LanguageManager.GetInstance().GetText(mConfig.GetDetailDesc());
            }
            else if(skillLevel != null)
            {
                object[] par = GetSkillGrowth(skillLevel, mSkill.GetLevel());
                passivityLab.text = string.Format(LanguageManager.GetInstance().GetText(mConfig.GetDetailDesc()), par);
            }else
            {
                // Without a level entry for the current level, the text is computed as at level 1
                // from the level-1 entry.
                SkillLevelConfig upLevel = SkillManager.GetInstance().GetSkillUpInfoByIdAndLv(mSkill.GetSkillID(), 1);
                object[] par = GetSkillGrowth(upLevel, 1);
                passivityLab.text = string.Format(LanguageManager.GetInstance().GetText(mConfig.GetDetailDesc()), par);
            }
            
            // Switches from the normal background to the passive layout and moves the title under
            // the passive title site.
            normalBg.gameObject.SetActive(false);
            passivityObj.SetActive(true);
            NGUIUtility.SetParentToIdentity(titleObj, passivityTitle);
	    }

        /// <summary>
        /// Each placeholder value is original + base + growth × (skillLv − the entry's base level).
        /// For example, 100 + 20 + 5 × (7 − 5) = 130, which becomes 13 when IsRateIndex marks that
        /// slot. The array length comes from the original values, so the base and growth lists need
        /// at least as many entries.
        /// </summary>
        public object[] GetSkillGrowth(SkillLevelConfig levelConfig, int skillLv)
        {
            object[] par = null;

            int[] defaultValues = mConfig.GetOriginalValues();
            List<int> baseValues = SkillManager.GetInstance().GetSkillBaseValue(mSkill.GetSkillID(), skillLv);
            List<int> growthValues = levelConfig.GetValueGrowth();

            par = new object[defaultValues.Length];

            for (int index = 0; index < defaultValues.Length; ++index)
            {
                par[index] = defaultValues[index] + baseValues[index] + growthValues[index] * (skillLv - levelConfig.GetBaseLevel());
                if(mSkill.GetSkillConfig().IsRateIndex(index))
                {
                    // Rate slots are divided by 10 as floats, so 130 turns into 13.
                    par[index] = float.Parse(par[index].ToString())/10.0f;
                }

            }

            return par;
        }

        private void ShowBuffInfo()
        {
            // With no buff for the config's buff ID, both the icon and the description are hidden;
            // otherwise the icon sprite is named after the buff ID.
            BuffConfig buff = SkillManager.GetInstance().GetBuffByID(mConfig.GetBuffId());
			if (buff == null) 
			{
				buffIcon.gameObject.SetActive(false);
				buffDescLab.gameObject.SetActive(false);
			}
			else 
			{
                buffIcon.spriteName = mConfig.GetBuffId().ToString();
				buffDescLab.text = LanguageManager.GetInstance().GetText(buff.GetBuffDesc());
			}
        }



        public void OnClose(GameObject go)
        {
            mRoot.End();
        }


    }
}
