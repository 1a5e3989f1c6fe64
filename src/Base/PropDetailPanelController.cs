/*
 * Fills a detail panel with the stats, battle properties, skills and nature of either the player's
 * hero or one eidolon. Create loads the prefab, gets the controller bound to it and calls Init.
 * Init writes the fixed captions first, then branches on whether an eidolon config was given. Both
 * branches build an upper grid of base properties, a lower grid of super properties with four
 * extra rate rows, skill icons in one main and two passive slots, and the damage type,
 * description, target and nature fields. Only the eidolon branch sets the quality icon and its
 * glow effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base{
    public class PropDetailPanelController{
        /// <summary>
        /// 绑定预置
        /// <remarks>
        /// 请确认资源中此预置的name一致,如非对应请修改
        /// </remarks> 
        /// </summary>
		private const string OBJ_NAME = "PropDetailPanel";
        /// <summary>
        /// Behavior of the loaded prefab. Every widget below is looked up from it by child name in
        /// the constructor, so child names in the prefab must match these strings.
        /// </summary>
        private LSharpBehavior mBehavior;
        KnapsackIconView icon;
        UILabel name;
        UILabel level;
        UILabel star;
        UILabel battlePowerLabel;
        UILabel battlePowerValue;

        /// <summary>
        /// Row template handed to each BattlePropView and to BattlePropItemController when property
        /// rows are created.
        /// </summary>
        GameObject preItem;
        UILabel upLabel;
        GameObject upItemParent;
        UILabel downLabel;
        GameObject downItemParent;

        UILabel skillLabel;
        UILabel descNameLabel;

        UISprite battleIcon;
        UILabel conceptualizedLabel;
        UILabel conceptualizedValue;
        UISprite conceptualizedSprite;
        UILabel natureLabel;
        UISprite natureValue;
        UILabel natureName;
        UILabel damageTypeLabel;
        UILabel damageTypeValue;
        /// <summary>
        /// The main skill slot and the two passive slots. SkillHeroInfo and SkillInfo clear all
        /// three before placing icons.
        /// </summary>
        GameObject mMainSkillSite;
        GameObject mPassiveSkillSiteOne;
        GameObject mPassiveSkillSiteTwo;
        UILabel descLabel;

        /// <summary>品阶光效</summary>
        private Dictionary<EidolonQuality, GameObject> mQualityEffects;
        /// <summary>
        /// Quality badge. Only RefreshEidolonQuality changes it, so the hero branch leaves it as
        /// the prefab has it.
        /// </summary>
        UISprite eidolon_quality_icon;

        public PropDetailPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            // All lookups happen once here; Init and the methods it calls only write into these
            // references afterwards.
            icon = mBehavior.GetCtrl("icon").GetComponent<KnapsackIconView>();
            name = mBehavior.GetLabel("name");
            level = mBehavior.GetLabel("level");
            star = mBehavior.GetLabel("star");
            battlePowerLabel = mBehavior.GetLabel("battlePowerLabel");
            battlePowerValue = mBehavior.GetLabel("battlePowerValue");

            preItem = mBehavior.GetCtrl("preItem");
            upLabel = mBehavior.GetLabel("upLabel");
            upItemParent = mBehavior.GetCtrl("upItemParent");
            downLabel = mBehavior.GetLabel("downLabel");
            downItemParent = mBehavior.GetCtrl("downItemParent");

            // The skill caption is looked up under the plain child name Label.
            skillLabel = mBehavior.GetLabel("Label");
            descNameLabel = mBehavior.GetLabel("descNameLabel");

            battleIcon = mBehavior.GetSprite("Eidolon_BattleType_Obj");
            conceptualizedLabel = mBehavior.GetLabel("conceptualizedLabel");
            conceptualizedValue = mBehavior.GetLabel("conceptualizedValue");
            conceptualizedSprite = mBehavior.GetSprite("conceptualizedSprite");
            natureLabel = mBehavior.GetLabel("natureLabel");
            natureValue = mBehavior.GetSprite("natureValue");
            natureName = mBehavior.GetLabel("natureName");
            damageTypeLabel = mBehavior.GetLabel("damageTypeLabel");
            damageTypeValue = mBehavior.GetLabel("damageTypeValue");
            mMainSkillSite = mBehavior.GetCtrl("main_skill_item_obj");
            mPassiveSkillSiteOne = mBehavior.GetCtrl("sce_skill_item_obj");
            mPassiveSkillSiteTwo = mBehavior.GetCtrl("sec_two_skill_item_obj");
            descLabel = mBehavior.GetLabel("EidolonInfo_desc_lab");

            //eidolon qualtiy begins
            eidolon_quality_icon = mBehavior.GetSprite("eidolon_quality_icon");
            // Maps each of the five quality grades to its glow object. Refresh_QualityEffect
            // enables the one for the shown grade and disables the rest.
            mQualityEffects = new Dictionary<EidolonQuality, GameObject>(new FastEnumIntEqualityComparer<EidolonQuality>());
            mQualityEffects[EidolonQuality.quality_ss] = mBehavior.GetCtrl("eidolon_quality_icon_effect_ss");
            mQualityEffects[EidolonQuality.quality_s] = mBehavior.GetCtrl("eidolon_quality_icon_effect_s");
            mQualityEffects[EidolonQuality.quality_a] = mBehavior.GetCtrl("eidolon_quality_icon_effect_a");
            mQualityEffects[EidolonQuality.quality_b] = mBehavior.GetCtrl("eidolon_quality_icon_effect_b");
            mQualityEffects[EidolonQuality.quality_c] = mBehavior.GetCtrl("eidolon_quality_icon_effect_c");
            //eidolon qualtiy ends
        }

        /// <summary>
        /// A null config shows the player's hero; any other config shows that eidolon. The
        /// controller is not returned, so the caller keeps no handle on the panel.
        /// </summary>
        public static void Create(EidolonConfig config = null) {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(OBJ_NAME); ;
            // The widgets are bound when the controller is constructed, so Init must run only
            // after this call has produced the controller.
            PropDetailPanelController controller = go.GetControllerObj<PropDetailPanelController>();
            controller.Init(config);
        }


        void Init(EidolonConfig config) {
            // Captions are set first in both branches, independent of the data that follows.
            InitStaticPart();
            if (config == null)
            {
                InitHeroInfo();
            }
            else{
                InitEidolonInfo(config);
            }
        }

        void InitStaticPart() {
            // Fixed caption text from language keys; none of it depends on the hero or eidolon
            // shown.
            upLabel.text = LanguageManager.GetInstance().GetText("battle_base_prop_label");
            downLabel.text = LanguageManager.GetInstance().GetText("battle_super_prop_label"); ;
            skillLabel.text = LanguageManager.GetInstance().GetText("eidolon_skill_lab");
            descNameLabel.text = LanguageManager.GetInstance().GetText("eidolon_book_des_title_label");
            battlePowerLabel.text = LanguageManager.GetInstance().GetText("eidolon_power");
            conceptualizedLabel.text = LanguageManager.GetInstance().GetText("type_label");
            natureLabel.text = LanguageManager.GetInstance().GetText("eidolon_info_nature_type_text");
            damageTypeLabel.text = LanguageManager.GetInstance().GetText("damage_type_label");
        }

        /// <summary>
        /// Hero branch. Level, stars, name and power come from the current HeroInfo, and the
        /// property grids from a freshly refreshed HeroDetailBLL.
        /// </summary>
        void InitHeroInfo()
        {
            HeroInfo info = HeroManager.GetInstance().GetHeroInfo();

            // The battle type number is cast to EidolonBattleType, and that enum name plus _corner
            // names the sprite. A number with no enum member yields its digits instead, for
            // example 7_corner.
            battleIcon.spriteName = (EidolonBattleType)HeroManager.GetInstance().GetMyHeroConfig().GetBattleType() + "_corner";

            level.text = LanguageManager.GetInstance().GetText("eidolonLevel_Label") + info.GetLevel().ToString();
            icon.Refresh(info.GetCharactorId(), false);
            // The icon is refreshed for the hero's character id and then hidden at once.
            icon.Hide();

            star.text = BJUtility.CreateQualityStarMini(info.GetStar());

            name.color = Color.white;

            name.text = GlobalConfig.GetInstance().GetEidolonNameByRuneQuality(info.GetCharactorId(), info.GetRuneLv(), false);


            battlePowerValue.text = info.GetBattleCombat().ToString();

            // Both grids read the same BattleProp from this one BLL. The upper grid keeps only
            // base properties and the lower only super properties, each laid out in 315 by 50
            // cells.
            HeroDetailBLL heroDetailBLL = new HeroDetailBLL();
            heroDetailBLL.RefreshDetailData();
            var viewPanel = BattlePropView.Create(upItemParent);
            viewPanel.viewType = BattlePropView.ViewType.onlyBaseProp;
            viewPanel.Init(heroDetailBLL.GetBattleProp(), preItem);
            viewPanel.ResetGrid(new Vector2(315, 50));
            viewPanel.ResetGridArragement();
            
            viewPanel = BattlePropView.Create(downItemParent);
            viewPanel.viewType = BattlePropView.ViewType.onlySuperProp;
            viewPanel.Init(heroDetailBLL.GetBattleProp(), preItem);

            // The four rate rows are added before the lower grid is reset, so they already exist
            // when ResetGrid and ResetGridArragement run.
            PvpInfo(heroDetailBLL.GetBattleProp());

            viewPanel.ResetGrid(new Vector2(315, 50));
            viewPanel.ResetGridArragement();

            //技能
            SkillHeroInfo();

            damageTypeValue.text = GetDamageTypeDesc();
            
            // Description and target text use the hero config looked up by character id, while the
            // battle icon above reads GetMyHeroConfig.
            string descStr = HeroManager.GetInstance().GetHeroConfigById( HeroManager.GetInstance().GetHeroInfo().GetCharactorId()).GetDesc();
            descLabel.text = LanguageManager.GetInstance().GetText(descStr);
            // The target text key is knapsack_item_, then the character id, then _target; id 1001
            // gives knapsack_item_1001_target.
            conceptualizedValue.text = LanguageManager.GetInstance().GetText("knapsack_item_"+ HeroManager.GetInstance().GetHeroInfo().GetCharactorId() +"_target");
            // The nature shown for the hero comes from the dragon on the default attack team, not
            // from the hero config.
            natureValue.spriteName = GetDragonNatureIcon();
            natureName.text = GetDragonName();
        }

        /// <summary>
        /// Appends the crit, hurt, PvP crit and PvP hurt rates in that order, from the props the
        /// view shows.
        /// </summary>
        void PvpInfo(BattleProp pvpProp) {
            // Rows go under child 0 of the transform found from downItemParent with
            // GetComponentInParent. Each block turns an enum member into its name, reads that key
            // from the props and creates a row with the value as text.
            var transform = downItemParent.GetComponentInParent<Transform>().GetChild(0);
            string str_btlPropDisplay_crit_name = System.Enum.GetName(typeof(BattlePropEnum), (int)BattlePropEnum.castHurtRate);
            // Properties are keyed by the enum member's name, so castHurtRate is read with the
            // string castHurtRate.
            int int_btlPropDisplay_crit_value = pvpProp.GetPropByKey(str_btlPropDisplay_crit_name);
            BattlePropItemController.Create(preItem, transform.gameObject, BattlePropEnum.castHurtRate, int_btlPropDisplay_crit_value.ToString(), true);
            string str_btlPropDisplay_3_name = System.Enum.GetName(typeof(BattlePropEnum), (int)BattlePropEnum.hurtRate);
            int int_btlPropDisplay_3_value = pvpProp.GetPropByKey(str_btlPropDisplay_3_name);
            BattlePropItemController.Create(preItem, transform.gameObject, BattlePropEnum.hurtRate, int_btlPropDisplay_3_value.ToString(), true);
            string str_btlPropDisplay_2_name = System.Enum.GetName(typeof(BattlePropEnum), (int)BattlePropEnum.PVPCastHurtRate);
            int int_btlPropDisplay_2_value = pvpProp.GetPropByKey(str_btlPropDisplay_2_name);
            BattlePropItemController.Create(preItem, transform.gameObject, BattlePropEnum.PVPCastHurtRate, int_btlPropDisplay_2_value.ToString(), true);
            string str_btlPropDisplay_4_name = System.Enum.GetName(typeof(BattlePropEnum), (int)BattlePropEnum.PVPHurtRate);
            int int_btlPropDisplay_4_value = pvpProp.GetPropByKey(str_btlPropDisplay_4_name);
            BattlePropItemController.Create(preItem, transform.gameObject, BattlePropEnum.PVPHurtRate, int_btlPropDisplay_4_value.ToString(), true);
        }

        /// <summary>
        /// Reads the hero's battle type by character id. A type of 1 or 3 gives the ad_label text
        /// and 2 or 4 gives ap_label. Any other value, such as 0 or 5, gives an empty string.
        /// </summary>
        public string GetDamageTypeDesc()
        {
            if (HeroManager.GetInstance().GetHeroConfigById(HeroManager.GetInstance().GetHeroInfo().GetCharactorId()).GetBattleType() == 1 || HeroManager.GetInstance().GetHeroConfigById(HeroManager.GetInstance().GetHeroInfo().GetCharactorId()).GetBattleType() == 3)
            {
                return LanguageManager.GetInstance().GetText("ad_label");
            }
            if (HeroManager.GetInstance().GetHeroConfigById(HeroManager.GetInstance().GetHeroInfo().GetCharactorId()).GetBattleType() == 2 || HeroManager.GetInstance().GetHeroConfigById(HeroManager.GetInstance().GetHeroInfo().GetCharactorId()).GetBattleType() == 4)
            {
                return LanguageManager.GetInstance().GetText("ap_label");
            }
            return string.Empty;
        }

        public string GetDragonName()
        {
            // Takes the dragon assigned to the default attack team, maps it to a nature type and
            // returns that nature's localized dragon name.
            int dragonId = EmbattleManager.GetInstance().GetEmbattleInfo().GetDragonId(EmbattleManager.GetInstance().GetEmbattleInfo().GetDefauleAttackTeam());
            string id = GlobalConfig.GetInstance().GetDragonName(GlobalConfig.GetInstance().GetNatureTypeByDragonId(dragonId));
            return LanguageManager.GetInstance().GetText(id);
        }

        public string GetDragonNatureIcon()
        {
            // Same lookup as GetDragonName up to the nature type, which is then turned into a
            // nature sprite name.
            int dragonId = EmbattleManager.GetInstance().GetEmbattleInfo().GetDragonId(EmbattleManager.GetInstance().GetEmbattleInfo().GetDefauleAttackTeam());
            int tid = GlobalConfig.GetInstance().GetNatureTypeByDragonId(dragonId);
            return GlobalConfig.GetInstance().GetNature(tid);

        }

        /// <summary>
        /// Eidolon branch. A null EidolonInfo means the player does not own this eidolon. In that
        /// case the panel shows level 1, one star and the properties from the level config fetched
        /// with 1, 1, and power is computed with getBattleCombat. Otherwise the owned level, stars,
        /// rune level, power and properties are used.
        /// </summary>
        void InitEidolonInfo(EidolonConfig config) {
            EidolonInfo info = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(config.GetId());
            // The icon reads the manager's config for the id rather than the passed config. The
            // number is concatenated directly, so 2 gives 2_corner, whereas the hero branch uses
            // the enum name.
            battleIcon.spriteName = EidolonManager.GetInstance().GetEidolonConfig(config.GetId()).GetBattleType() + "_corner";

            if (info == null) {
                EidolonLevelConfig levelInfo = EidolonManager.GetInstance().GetLevel_StarConfig(config.GetId(), 1, 1);

                level.text = LanguageManager.GetInstance().GetText("eidolonLevel_Label") +"1";
                star.text = BJUtility.CreateQualityStarMini(1);

                icon.Refresh(config.GetId(), false);

                name.color = Color.white;

                name.text = GlobalConfig.GetInstance().GetEidolonNameByRuneQuality(config.GetId(), 1, true);
                // levelInfo is used without a null check, so this level config must exist for
                // every eidolon that can be shown unowned.
                BattleProp prop = levelInfo.GetBattlePro();
                battlePowerValue.text = getBattleCombat(prop).ToString();

                var viewPanel = BattlePropView.Create(upItemParent);
                viewPanel.viewType = BattlePropView.ViewType.onlyBaseProp;
                viewPanel.Init(prop, preItem);
                viewPanel.ResetGrid(new Vector2(315, 50));
                viewPanel.ResetGridArragement();
                viewPanel = BattlePropView.Create(downItemParent);
                viewPanel.viewType = BattlePropView.ViewType.onlySuperProp;
                viewPanel.Init(prop, preItem);
                // As in the hero branch, the rate rows are added before the lower grid is reset.
                PvpInfo(prop);

                viewPanel.ResetGrid(new Vector2(315, 50));
                viewPanel.ResetGridArragement();

            }
            else {

                level.text = LanguageManager.GetInstance().GetText("eidolonLevel_Label") + info.GetLevel().ToString();
                icon.Refresh(config.GetId(), false);

                star.text = BJUtility.CreateQualityStarMini(info.GetStar());

                name.color = Color.white;

                name.text = GlobalConfig.GetInstance().GetEidolonNameByRuneQuality(config.GetId(), info.GetRuneLv(), true);

                battlePowerValue.text = info.GetBattleCombat().ToString();
                var viewPanel = BattlePropView.Create(upItemParent);
                viewPanel.viewType = BattlePropView.ViewType.onlyBaseProp;
                viewPanel.Init(info.GetBattleProp(), preItem);
                viewPanel.ResetGrid(new Vector2(315, 50));
                viewPanel.ResetGridArragement();
                viewPanel = BattlePropView.Create(downItemParent);
                viewPanel.viewType = BattlePropView.ViewType.onlySuperProp;
                viewPanel.Init(info.GetBattleProp(), preItem);
                PvpInfo(info.GetBattleProp());
                viewPanel.ResetGrid(new Vector2(315, 50));
                viewPanel.ResetGridArragement();

            }
            // Both cases continue here: hide the icon, then fill skills, text fields, nature and
            // quality.
            icon.Hide();

            SkillInfo(config);
            damageTypeValue.text = config.GetDamageTypeDesc();
            descLabel.text = config.GetDesc();
            conceptualizedValue.text = config.GetTargetDesc();
            // The sprite is the NatureType enum name for the config's nature number, and GetName
            // returns null when the number has no member. The text key appends the raw number, so
            // nature 3 gives eidolon_nature_color_3.
            natureValue.spriteName = System.Enum.GetName(typeof(NatureType), config.GetNature());
            natureName.text = LanguageManager.GetInstance().GetText("eidolon_nature_color_" + config.GetNature());
            // The nature text gets a fixed light blue here; the hero branch leaves natureName's
            // color unchanged.
            natureName.color = new Color32(128,218,255,255);

            // Only this branch updates the quality badge and glow.
            RefreshEidolonQuality(config);

        }

        /// <summary>
        /// Computes combat power as a weighted sum of nine stats, each coefficient read as text
        /// from the game values. If a value is missing or does not parse, TryParse sets coef to 0
        /// and that stat adds nothing. The float sum is cast to int, which drops the fraction. For
        /// example, attack 100 at 2.5 plus hp 1000 at 0.12 gives 250 + 120 = 370, and a sum of
        /// 370.9 would also give 370.
        /// </summary>
        public static int getBattleCombat(BattleProp battleProp)
        {
            float result = 0;
            float coef = 0;

            //攻击战力系数
            float.TryParse(GlobalConfig.GetInstance().GetGameValueByKey("battleCombatAttackCoef"), out coef);
            result += battleProp.GetAttack() * coef;
            coef = 0;
            //生命战力系数
            float.TryParse(GlobalConfig.GetInstance().GetGameValueByKey("battleCombatHpCoef"), out coef);
            result += battleProp.GetHp() * coef;
            coef = 0;
            //护甲战力系数
            float.TryParse(GlobalConfig.GetInstance().GetGameValueByKey("battleCombatArmorCoef"), out coef);
            result += battleProp.GetArmor() * coef;
            coef = 0;
            //魔抗战力系数
            float.TryParse(GlobalConfig.GetInstance().GetGameValueByKey("battleCombatMagicArmorCoef"), out coef);
            result += battleProp.GetMagicArmor() * coef;
            coef = 0;
            //暴击战力系数
            float.TryParse(GlobalConfig.GetInstance().GetGameValueByKey("battleCombatCritCoef"), out coef);
            result += battleProp.GetCrit() * coef;
            coef = 0;
            //反暴战力系数
            float.TryParse(GlobalConfig.GetInstance().GetGameValueByKey("battleCombatDefyCritCoef"), out coef);
            result += battleProp.GetDefyCrit() * coef;
            coef = 0;
            //命中战力系数
            float.TryParse(GlobalConfig.GetInstance().GetGameValueByKey("battleCombatHitCoef"), out coef);
            result += battleProp.GetHit() * coef;
            coef = 0;
            //反命战力系数
            float.TryParse(GlobalConfig.GetInstance().GetGameValueByKey("battleCombatDodgeCoef"), out coef);
            result += battleProp.GetDodge() * coef;
            coef = 0;
            //速度战力系数
            float.TryParse(GlobalConfig.GetInstance().GetGameValueByKey("battleCombatSpeedCoef"), out coef);
            result += battleProp.GetSpeed() * coef;

            return (int)result;
        }

        /// <summary>
        /// Places the hero's skills. Every main skill goes to the main slot, the first attached
        /// skill to passive slot one and every later attached skill to slot two; skills that are
        /// neither are skipped. Which attached skill counts as first follows the dictionary's
        /// enumeration order. All icons are 110 by 110, and passive icons hide their level.
        /// </summary>
        void SkillHeroInfo() {
            int position = 1;
            BJUtility.ClearChild(mMainSkillSite);
            BJUtility.ClearChild(mPassiveSkillSiteOne);
            BJUtility.ClearChild(mPassiveSkillSiteTwo);
            Dictionary<int, BattleSkill> skill = new Dictionary<int, BattleSkill>();
            skill = HeroManager.GetInstance().GetHeroInfo().GetSkillList();
            foreach (BattleSkill heroSkill in skill.Values)
            {
                if (heroSkill.IsMain())
                {
                    var skillItem = SkillItemController.Create(mMainSkillSite, heroSkill, false, true);
                    skillItem.SetIconSize(110, 110);
                    AddSkillButtonScale(skillItem.GetObj(), mMainSkillSite);
                }
                else if (heroSkill.IsAttached())
                {
                    // position only moves from 1 to 2. With three attached skills, the second and
                    // third both land in slot two.
                    if (position == 1)
                    {
                        var skillItem = SkillItemController.Create(mPassiveSkillSiteOne, heroSkill, false, true);
                        skillItem.SetIconSize(110, 110);
                        AddSkillButtonScale(skillItem.GetObj(), mPassiveSkillSiteOne);
                        skillItem.HideLv();
                        position++;
                    }
                    else
                    {
                        var skillItem = SkillItemController.Create(mPassiveSkillSiteTwo, heroSkill, false, true);
                        skillItem.SetIconSize(110, 110);
                        AddSkillButtonScale(skillItem.GetObj(), mPassiveSkillSiteTwo);
                        skillItem.HideLv();
                    }

                }

            }
        }

        /// <summary>
        /// Uses the same slot rules as SkillHeroInfo. An unowned eidolon takes its skills from its
        /// config and keeps the default icon size. An owned eidolon takes its own skill list and
        /// sizes its icons 110 by 110.
        /// </summary>
        void SkillInfo(EidolonConfig config) {
            int position = 1;
            BJUtility.ClearChild(mMainSkillSite);
            BJUtility.ClearChild(mPassiveSkillSiteOne);
            BJUtility.ClearChild(mPassiveSkillSiteTwo);
            // This repeats the ownership check made in InitEidolonInfo, so both methods choose the
            // same data source.
            if (EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(config.GetId()) == null)
            {
                EidolonConfig eidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(config.GetId());
                int maxStar = eidolonConfig.GetMaxStar();
                foreach (BattleSkill heroSkill in eidolonConfig.GetEidolonSkills().Values)
                {
                    if (heroSkill.IsMain())
                    {
                        var skillItem = SkillItemController.Create(mMainSkillSite, heroSkill, false, true);
                        AddSkillButtonScale(skillItem.GetObj(), mMainSkillSite);
                    }
                    else if (heroSkill.IsAttached())
                    {

                        if (position == 1)
                        {
                            var skillItem = SkillItemController.Create(mPassiveSkillSiteOne, heroSkill, false, true);
                            AddSkillButtonScale(skillItem.GetObj(), mPassiveSkillSiteOne);
                            skillItem.HideLv();
                            position++;
                        }
                        else
                        {
                            var skillItem = SkillItemController.Create(mPassiveSkillSiteTwo, heroSkill, false, true);
                            AddSkillButtonScale(skillItem.GetObj(), mPassiveSkillSiteTwo);
                            skillItem.HideLv();
                        }
                    }
                }
            }
            else {
                EidolonInfo info = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(config.GetId());
                foreach (BattleSkill heroSkill in info.GetSkills().Values)
                {
                    if (heroSkill.IsMain())
                    {
                        var skillItem = SkillItemController.Create(mMainSkillSite, heroSkill, false, true);
                        skillItem.SetIconSize(110, 110);
                        AddSkillButtonScale(skillItem.GetObj(), mMainSkillSite);
                    }
                    else if (heroSkill.IsAttached())
                    {
                        if (position == 1)
                        {
                            var skillItem = SkillItemController.Create(mPassiveSkillSiteOne, heroSkill, false, true);
                            skillItem.SetIconSize(110, 110);
                            AddSkillButtonScale(skillItem.GetObj(), mPassiveSkillSiteOne);
                            skillItem.HideLv();
                            position++;
                        }
                        else
                        {
                            var skillItem = SkillItemController.Create(mPassiveSkillSiteTwo, heroSkill, false, true);
                            skillItem.SetIconSize(110, 110);
                            AddSkillButtonScale(skillItem.GetObj(), mPassiveSkillSiteTwo);
                            skillItem.HideLv();
                        }

                    }
                }
            }
        }

        /**
         * @brief 设置技能图标的震动效果
         */
        public void AddSkillButtonScale(GameObject parent, GameObject tweenTarget_)
        {
            // Adds a UIButtonScale to the skill item object and points it at the slot. Pressing
            // scales the whole slot by 0.6 immediately because the duration is 0, and hovering
            // keeps scale 1. GetComponent then reads the component back from the same object to
            // set those values.
            parent.AddComponent<UIButtonScale>().tweenTarget = tweenTarget_.transform;
            UIButtonScale uibtn = parent.GetComponent<UIButtonScale>();
            uibtn.duration = 0.0f;
            uibtn.hover = new Vector3(1f, 1f, 1f);
            uibtn.pressed = new Vector3(0.6f, 0.6f, 0.6f);
        }

        /// <summary>
        /// 刷新神偶品质
        /// </summary>
        private void RefreshEidolonQuality(EidolonConfig config)
        {
            // Shows the badge and names its sprite after the EidolonQuality enum name of the
            // config's quality number. It then resizes the badge to the sprite's own pixel size
            // and updates the glow.
            eidolon_quality_icon.gameObject.SetActive(true);
            eidolon_quality_icon.spriteName = ((EidolonQuality)config.GetQuality()).ToString() ;
            eidolon_quality_icon.MakePixelPerfect();
            Refresh_QualityEffect((EidolonQuality)config.GetQuality());
        }
        /// <summary>
        /// 品质光效
        /// </summary>
        private void Refresh_QualityEffect(EidolonQuality val)
        {
            // Exactly one glow is active when the grade is one of the five keys; any other grade
            // turns all five off.
            foreach (var kvp in mQualityEffects)
            {
                if (kvp.Key == val)
                {
                    kvp.Value.SetActive(true);
                }
                else
                {
                    kvp.Value.SetActive(false);
                }
            }
        }



    }
}
