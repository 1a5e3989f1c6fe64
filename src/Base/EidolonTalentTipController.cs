/*
 * Builds the popup that describes one eidolon talent (gift). Create instantiates the
 * "talent_tip_box" prefab, gets its controller and sets mNowState before Init, because InitSprite
 * reads it to choose a gray or colored icon atlas. Init fetches the labels, then fills in the
 * level, type, description and a name taken from the gift property config. The bottom text is
 * either the unlock requirement, when the level is 0 or below, or the current bonus.
 */
using UnityEngine;

namespace Base
{
    public class EidolonTalentTipController
    {
        private const string TAB_PREFAB_NAME = "talent_tip_box";

        public GameObject mCloseBtn;

        public UILabel mNameLabel;

        public UILabel mDescLabel;

        public UILabel mNextLvLabel;

        private UILabel mTalentLvLabel;

        private UILabel SkillDetail_OpenStar_Label;

        private UILabel talent_type_label;

        private UILabel talent_type_value_label;

        private UILabel talent_level_value_label;

        public UILabel mPropGiftLabel;

        private UISprite mIconSprite;

        /// <summary>
        /// Atlas for gifts in any state except cannotOpen; mGrayAtlas is used for cannotOpen.
        /// </summary>
        private string mAtlas = "eidolon_talent_icons_atlas";

        private string mGrayAtlas = "eidolon_talent_icons_gray_atlas";

        private EidolonGiftPropConfig mPropConfig;

        private LSharpBehavior mBehavior;

        private GiftState mNowState;

        private EidolonGiftInfo mGiftInfo;

        public EidolonTalentTipController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
        }

        /// <summary>
        /// The constructor only stores the behavior, so Create is the only path shown that fills
        /// the labels.
        /// </summary>
        public static EidolonTalentTipController Create(int id, GameObject par, int giftType, int lv, string name, GiftState nowState, EidolonGiftInfo giftInfo)
        {
            GameObject controllerPrefabByName = AssetBundleLoad.Instance.CreateGameObject(TAB_PREFAB_NAME);
            EidolonTalentTipController controllerObj = BaseBehavior.GetControllerObj<EidolonTalentTipController>(controllerPrefabByName);
            controllerObj.mNowState = nowState;
            controllerObj.Init(id, giftType, lv, name, giftInfo);
            return controllerObj;
        }

        private void Init(int id, int giftType, int lv, string name, EidolonGiftInfo giftInfo)
        {
            this.mNameLabel = this.mBehavior.GetLabel("name_label");
            this.mTalentLvLabel = this.mBehavior.GetLabel("talent_level_label");
            this.talent_level_value_label = this.mBehavior.GetLabel("talent_level_value_label");
            this.talent_type_label = this.mBehavior.GetLabel("talent_type_label");
            this.talent_type_value_label = this.mBehavior.GetLabel("talent_type_value_label");
            this.mDescLabel = this.mBehavior.GetLabel("desc_label");
            this.SkillDetail_OpenStar_Label = this.mBehavior.GetLabel("SkillDetail_OpenStar_Label");
            this.mPropGiftLabel = this.mBehavior.GetLabel("prop_gift_label");
            this.mIconSprite = this.mBehavior.GetSprite("icon_c");
            this.mGiftInfo = giftInfo;
            this.mTalentLvLabel.text = string.Format(LanguageManager.GetInstance().GetText("skill_level_txt"), string.Empty);
            this.talent_level_value_label.text = lv + string.Empty;
            this.InitSprite(giftType);
            int eidolonMaxLevel = GlobalConfig.GetInstance().GetEidolonMaxLevel();
            // Levels from 1 to one below the eidolon max level use their own config. Level 0 or
            // below and levels at or above the max use the max-level entry, so a locked gift still
            // shows a name.
            if (lv < eidolonMaxLevel && lv > 0)
            {
                this.mPropConfig = EidolonManager.GetInstance().GetEidolonGiftPropMapByKey(giftType, lv);
                this.mNameLabel.text = LanguageManager.GetInstance().GetText(this.mPropConfig.GetNmaeKey());
            }
            else
            {
                this.mPropConfig = EidolonManager.GetInstance().GetEidolonGiftPropMapByKey(giftType, eidolonMaxLevel);
                this.mNameLabel.text = LanguageManager.GetInstance().GetText(this.mPropConfig.GetNmaeKey());
            }

            this.talent_type_label.text = string.Format(LanguageManager.GetInstance().GetText("skill_type_format"), string.Empty);
            this.talent_type_value_label.text = LanguageManager.GetInstance().GetText("skill_type_2");
            this.mDescLabel.text = LanguageManager.GetInstance().GetText("talent_desc_" + giftType);
            // At level 0 or below the unlock text is built from the gift's open quality key and
            // step, followed by the "open" suffix text, and is written to both the star label and
            // the gift label.
            if (lv <= 0)
            {
                this.SkillDetail_OpenStar_Label.text = string.Format(LanguageManager.GetInstance().GetText("eidolon_level_lv_" + this.mGiftInfo.GetOpenLvQuality()), this.mGiftInfo.GetOpenLvStep().ToString()) + LanguageManager.GetInstance().GetText("Unit_Land_OpenLand_Btn");
                this.mPropGiftLabel.text = string.Format(LanguageManager.GetInstance().GetText("eidolon_level_lv_" + this.mGiftInfo.GetOpenLvQuality()), this.mGiftInfo.GetOpenLvStep().ToString()) + LanguageManager.GetInstance().GetText("Unit_Land_OpenLand_Btn");
            }
            else
            {
                this.SkillDetail_OpenStar_Label.text = string.Empty;
                this.mNameLabel.text = LanguageManager.GetInstance().GetText(this.mPropConfig.GetNmaeKey());
                // The bonus text comes from JudgeRate applied to the current strengthen value and
                // the gift type, then is appended after "+".
                string bonusText = BattleExtraProp.JudgeRate(this.mGiftInfo.GetCurLvStrengthen().ToString(), this.mGiftInfo.GetGiftType());
                this.mPropGiftLabel.text = LanguageManager.GetInstance().GetText("battle_prop_" + name) + "+" + bonusText;
            }
        }

        /// <summary>
        /// The sprite is named after the gift type number, e.g. type 3 gives "3". The sprite
        /// returned by SetAtlas replaces the stored one.
        /// </summary>
        private void InitSprite(int giftType)
        {
            string newAtlasName = string.Empty;
            if (this.mNowState == GiftState.cannotOpen)
            {
                newAtlasName = this.mGrayAtlas;
            }
            else
            {
                newAtlasName = this.mAtlas;
            }

            this.mIconSprite = NGUIUtility.SetAtlas(newAtlasName, this.mIconSprite.transform, giftType.ToString());
            this.mIconSprite.spriteName = giftType.ToString();
        }
    }
}
