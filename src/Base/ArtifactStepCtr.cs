/*
 * Drives an artifact's step panel: the step level, the step-experience bar, six position slots
 * filled from the place skills of the current step, and an overall property rate, plus a second
 * panel showing the same slots at the artifact's maximum step. Init builds the tab prefab and
 * binds widgets through InitStart on its first call only, then fills progress, cost items and slot
 * texts; it runs again after every server reply, so the stored ArtifactInfo is the source of
 * truth. Stone types and their exp per stone come from a global config into costinfo, and each
 * cost item gets RefreshRrogress as its add callback and OnEnchantNet as its network callback.
 * OneLevel picks stones to cover the rest of the step and sends them through OnEnchantNet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// Create gets instances through BaseBehavior.GetControllerObj; one instance keeps the widget
    /// references bound once by InitStart and reuses its cost items and max-panel labels across
    /// refreshes.
    /// </summary>
    class ArtifactStepCtr
    {
        /// <summary>
        /// Besides naming the prefab to load, Init uses it as a control lookup key to learn whether
        /// the tab was already created.
        /// </summary>
        private static readonly string TAB_PREFAB_NAME = "b_w_step_tab_content";

        /// <summary>
        /// Sprite names for a slot marker with no skill on it and with a skill on it; InitProp
        /// resets every marker to the first before marking used slots with the second.
        /// </summary>
        private static readonly string ARTIFACT_UN_STATE = "bq_jhan";
        private static readonly string ARTIFACT_ACTIVE_STATE = "bq_jhl";

        private LSharpBehavior mBehavior;

        private GameObject mShowMaxBtn;   //显示成长上限的Btn
        private GameObject mOneLevelBtn;  //一键升阶
        private GameObject mCostParent;   //消耗升阶石的父物体

        private UILabel mAllAddName;      //所有加成说明
        private UILabel mAllAddValue;     //所有加成数
        private UILabel mShowMaxStepLab;  //文字显示
        private UILabel mTitle;           //标题显示

        private UILabel mStepLab; //阶级显示
        private UILabel mExpLab;  //经验显示
        private UILabel mExpValue;//经验显示

        private UILabel mOneLevelLab; //一键升阶的Lab显示

        private UISlider mExpSlider; //经验进度条

        private UIGrid mPositionGrid; //位置属性信息
        /// <summary>
        /// The four arrays run in parallel over positions 0 to 5, and InitStart fills them from
        /// widgets whose names end in 1 to 6.
        /// </summary>
        private UILabel[] positionLabs = new UILabel[6]; //位置显示名称
        private UILabel[] positionNames = new UILabel[6]; //位置显示名称
        private UILabel[] positionDetails = new UILabel[6];//位置显示详情
        private UISprite[] posSprites = new UISprite[6];

        private UIGrid mMaxGrid;            //成长上限属性列表
        private UILabel mMaxItem;           //成长上限属性模板
        private UILabel mMaxTitle;
        private GameObject mMaxObj;         //成长上限面板
        private GameObject mMaxCloseZone;   //关闭成长上限面板
        private UILabel mMaxAllAddName;
        private UILabel mMaxAllAddValue;
        /// <summary>
        /// Artifact id the max panel was last built for; OnShowMax skips rebuilding while the id
        /// matches, and it starts at the int default of 0.
        /// </summary>
        private int maxid;                  //当前成长上限显示的神器id
        /// <summary>
        /// Six labels cloned from mMaxItem on the first OnShowMax and reused afterwards, indexed by
        /// position.
        /// </summary>
        private List<UILabel> maxLabs = new List<UILabel>();

        /// <summary>
        /// Only the uid is kept; every method looks up ArtifactInfo again by it, so each refresh
        /// shows whatever the manager currently holds.
        /// </summary>
        private string mArtifactUid;

        /// <summary>
        /// activeColor goes on slot name labels whose position has a skill, unActiveColor on the
        /// rest.
        /// </summary>
        private Color activeColor = Color.white;
        private Color unActiveColor = new Color(65f / 255f, 92f / 255f, 90f / 255f);

        /// <summary>
        /// SuccessEnchant invokes this after Init has redrawn the panel, and only when it is not
        /// null.
        /// </summary>
        private SystemDelegate.VoidDelegate refreshParent;  //成功开妈使用的回调

        /// <summary>
        /// Cost item widgets keyed by stone item id; RefreshCosts creates each one once and
        /// refreshes it on every later call.
        /// </summary>
        private Dictionary<int, EquipEnchantCostItem> mCostItems = new Dictionary<int, EquipEnchantCostItem>();

        /// <summary>
        /// Stone item id mapped to exp per stone; the constructor replaces this empty map with the
        /// parsed config.
        /// </summary>
        private Dictionary<int, int> costinfo = new Dictionary<int, int>();

        public ArtifactStepCtr(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // The stone config is read once here, so changes to the global value after
            // construction are not picked up.
            costinfo = GetCostInfo();
        }

        public static ArtifactStepCtr Create(string ArtifactUid, GameObject preObj, SystemDelegate.VoidDelegate refreshParent)
        {
            // Init runs even for an empty uid; the prefab object is hidden only afterwards.
            ArtifactStepCtr ctr = BaseBehavior.GetControllerObj<ArtifactStepCtr>(preObj);
            ctr.refreshParent = refreshParent;
            ctr.Init(ArtifactUid);
            if (ArtifactUid == string.Empty)
            {
                preObj.SetActive(false);
            }
            return ctr;
        }

        /// <summary>
        /// Returns before touching any widget when the manager has no info for the uid. The prefab
        /// is created and InitStart bound only when the tab control is not yet recorded, so every
        /// widget field below depends on that first run.
        /// </summary>
        public void Init(string id)
        {
            mArtifactUid = id;
            ArtifactInfo mInfo = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
            if (mInfo == null)
            {
                return;
            }
            if (mBehavior.GetCtrl(TAB_PREFAB_NAME) == null)
            {
                GameObject tabPrepage = AssetBundleLoad.Instance.CreateGameObject(TAB_PREFAB_NAME);
                NGUIUtility.SetParent(tabPrepage, mBehavior.gameObject);
                mBehavior.RecordUI(tabPrepage.transform, true);
                mBehavior.SetTabDepth();
                InitStart();
            }
            // Max level means no step config exists for step + 1; in that case the bar is shown
            // full with the text "MAX" and no next-step exp is read.
            if (IsMaxLv())
            {
                mExpSlider.value = 1;
                mExpValue.text = "MAX";
            }
            else
            {
                ArtifactConfig config = EidolonManager.GetInstance().GetArtifactConfigById(mInfo.id);
                int mLvNeedExp = EidolonManager.GetInstance().GetArtifactStepConfig(config.id, mInfo.step + 1).needExp;
                // The float cast avoids integer division: stepExp 30 with needExp 120 gives 0.25
                // and the text "30/120".
                mExpSlider.value = mInfo.stepExp / (float)mLvNeedExp;
                mExpValue.text = mInfo.stepExp + "/" + mLvNeedExp;
            }
            mStepLab.text = "Lv." + mInfo.step.ToString();
            RefreshCosts();
            mShowMaxStepLab.text = LanguageManager.GetInstance().GetText("artifact_show_max_step");

            // Slot texts use the config of the current step, not the next one.
            InitProp(EidolonManager.GetInstance().GetArtifactStepConfig(mInfo.id, mInfo.step));
        }
        /// <summary>
        /// Marks all six slots as inactive first, then walks at most six place skills. The slot is
        /// chosen by the skill's buff target type (teammate1 to teammate6 map to slots 0 to 5), not
        /// by the skill's index in the list, so two skills with the same target leave the later
        /// one's text, and skills with other target types change nothing.
        /// </summary>
        private void InitProp(ArtifactStepConfig config)
        {
            // A single BattleSkill is re-initialised for each place skill.
            BattleSkill skill = new BattleSkill();
            for (int i = 0; i < 6; i++)
            {
                positionLabs[i].color = unActiveColor;
                posSprites[i].spriteName = ARTIFACT_UN_STATE;
                // The slot number is shown 1-based in the inactive text.
                positionDetails[i].text = string.Format(LanguageManager.GetInstance().GetText("artifact_place_unactive"), i + 1);
            }
            for (int i = 0; i <6; i++)
            {
                if (i < config.placeSkillInfo.Count)
                {
                    skill.Init(config.placeSkillInfo[i].skillId, 0, config.placeSkillInfo[i].level);
                    SkillLevelConfig levelCfg = SkillManager.GetInstance().GetSkillUpInfoByIdAndLv(skill.GetSkillID(), skill.GetLevel());
                    // -1 means the skill has no buff target type, and the slot is then left as
                    // inactive.
                    int buffType = skill.GetSkillConfig().GetBuffFindTargetType();
                    if (buffType != -1)
                    {
                        switch ((FindTargetType)buffType)
                        {
                            case FindTargetType.teammate1:
                                 positionLabs[0].color = activeColor;
                                posSprites[0].spriteName = ARTIFACT_ACTIVE_STATE;
                                SetPositionLab(skill, levelCfg, 0);
                                break;
                            case FindTargetType.teammate2:
                                positionLabs[1].color = activeColor;
                                posSprites[1].spriteName = ARTIFACT_ACTIVE_STATE;
                                SetPositionLab(skill, levelCfg, 1);
                                break;
                            case FindTargetType.teammate3:
                                 positionLabs[2].color = activeColor;
                                posSprites[2].spriteName = ARTIFACT_ACTIVE_STATE;
                                SetPositionLab(skill, levelCfg, 2);
                                break;
                            case FindTargetType.teammate4:
                                  positionLabs[3].color = activeColor;
                                posSprites[3].spriteName = ARTIFACT_ACTIVE_STATE;
                                SetPositionLab(skill, levelCfg, 3);
                                break;
                            case FindTargetType.teammate5:
                                 positionLabs[4].color = activeColor;
                                posSprites[4].spriteName = ARTIFACT_ACTIVE_STATE;
                                SetPositionLab(skill, levelCfg, 4);
                                break;
                            case FindTargetType.teammate6:
                                 positionLabs[5].color = activeColor;
                                posSprites[5].spriteName = ARTIFACT_ACTIVE_STATE;
                                SetPositionLab(skill, levelCfg, 5);
                                break;
                        }
                    }
                }
            }
            mAllAddValue.text = BattleExtraProp.ConverseRate(config.allPropRate,1000);
            // NGUI lays the grid out again on its next update, after the slot texts have changed
            // size.
            mPositionGrid.repositionNow = true;
        }
        /// <summary>
        /// Skills without level-up show their localized detail description, falling back to the
        /// plain description when that text is empty. Skills with level-up format the detail
        /// description with GetSkillGrowth values; when no level config exists for the skill's
        /// level, the level-1 config and level 1 are used instead.
        /// </summary>
        private void SetPositionLab(BattleSkill skill, SkillLevelConfig levelConfig, int pos)
        {

            if (!skill.GetSkillConfig().GetHaveLvUp())
            {
                positionDetails[pos].text = LanguageManager.GetInstance().GetText(skill.GetSkillConfig().GetDetailDesc());
                if (positionDetails[pos].text == string.Empty)
                {
                    positionDetails[pos].text =  LanguageManager.GetInstance().GetText(skill.GetSkillConfig().GetDesc());
                }
            }
            else
            {
                if (levelConfig != null)
                {
                    object[] parameters = GetSkillGrowth(levelConfig, skill.GetLevel(), skill.GetSkillConfig());
                    positionDetails[pos].text = string.Format(LanguageManager.GetInstance().GetText(skill.GetSkillConfig().GetDetailDesc()), parameters);
                }
                else
                {
                    SkillLevelConfig defaultConfig = SkillManager.GetInstance().GetSkillUpInfoByIdAndLv(skill.GetSkillID(), 1);
                    object[] parameters = GetSkillGrowth(defaultConfig, 1, skill.GetSkillConfig());
                    positionDetails[pos].text = string.Format(LanguageManager.GetInstance().GetText(skill.GetSkillConfig().GetDetailDesc()), parameters);
                }
            }
        }
        /// <summary>
        /// Produces one format argument per original value: original[i] + base value[i] at this
        /// skill level + growth[i] × (skillLv − the level config's base level). Example: original
        /// 50, base 20, growth 5, skillLv 4, base level 1 gives 50 + 20 + 15 = 85, shown as 8.5
        /// when index i is a rate index. Both lists must be at least as long as the original values
        /// array.
        /// </summary>
        public object[] GetSkillGrowth(SkillLevelConfig levelConfig, int skillLv, SkillConfig mConfig)
        {
            object[] values = null;
            //技能的基础数值
            int[] baseValue = mConfig.GetOriginalValues();
            List<int> mBaseValue = SkillManager.GetInstance().GetSkillBaseValue(mConfig.GetID(), skillLv);
            List<int> growthValue = levelConfig.GetValueGrowth();

            values = new object[baseValue.Length];

            for (int i = 0; i < baseValue.Length; i++)
            {
                values[i] = baseValue[i] + mBaseValue[i] + (growthValue[i] * (skillLv - levelConfig.GetBaseLevel()));

                if (mConfig.IsRateIndex(i))
                {
                    // The boxed int is turned into a float through its string form, then divided
                    // by 10.
                    values[i] = float.Parse(values[i].ToString()) / 10f;
                }
            }
            return values;
        }

        /// <summary>
        /// Binds every widget by name from the recorded prefab and hooks the three click handlers;
        /// slot k (1 to 6) uses labels "k", "placeLab"+k, "placePropName"+k and sprite "place"+k.
        /// </summary>
        private void InitStart()
        {
            mTitle = mBehavior.GetLabel("stepTitle");
            mTitle.text = LanguageManager.GetInstance().GetText("b_w_step_title");

            for (int i = 0; i < positionNames.Length; i++)
            {
                positionLabs[i] = mBehavior.GetLabel((i+1).ToString());
                posSprites[i] = mBehavior.GetSprite("place"+ (i + 1));
                positionNames[i] = mBehavior.GetLabel("placeLab"+(i+1));
                positionDetails[i] = mBehavior.GetLabel("placePropName" + (i + 1));
            }
            mAllAddName = mBehavior.GetLabel("allPropRate");
            mAllAddName.text = LanguageManager.GetInstance().GetText("b_w_all_prop_lab");
            mAllAddValue = mBehavior.GetLabel("allPropRateValue");
            mShowMaxStepLab = mBehavior.GetLabel("showMaxLab");
            mExpLab = mBehavior.GetLabel("exp_label");
            mStepLab = mBehavior.GetLabel("StepLabel");  //阶级显示
            mExpValue = mBehavior.GetLabel("exp_val_label");  //经验数值特殊显示
            mOneLevelLab = mBehavior.GetLabel("oneLevelLab");

            mShowMaxBtn = mBehavior.GetCtrl("showMaxBtn");
            mOneLevelBtn = mBehavior.GetCtrl("oneLevelBtn");
            mCostParent = mBehavior.GetCtrl("costParent");
            mPositionGrid = mBehavior.GetGrid("positionGrid");
            mExpSlider = mBehavior.GetSlider("exp_slider");

            mMaxAllAddName = mBehavior.GetLabel("maxAllPropRate");
            mMaxAllAddName.text = LanguageManager.GetInstance().GetText("b_w_all_prop_lab");
            mMaxAllAddValue = mBehavior.GetLabel("maxAllPropRateValue");
            mMaxItem = mBehavior.GetLabel("PrePropItem_lab");
            mMaxTitle = mBehavior.GetLabel("max_prop_title");
            mMaxGrid = mBehavior.GetGrid("max_prop_grid");
            mMaxObj = mBehavior.GetCtrl("max_prop_obj");
            mMaxCloseZone = mBehavior.GetCtrl("close_prop_zone");

            mOneLevelLab.text = LanguageManager.GetInstance().GetText("rise_step_one_lab");
            // The close zone, the show-max button and the one-key button are wired here only once,
            // because InitStart runs only when the prefab is first created.
            UIEventListener.Get(mMaxCloseZone).onClick = OnHideMax;
            UIEventListener.Get(mShowMaxBtn).onClick = OnShowMax;
            UIEventListener.Get(mOneLevelBtn).onClick = OneLevel;
        }

        /// <summary>
        /// Only hides the panel; the labels and maxid stay, so the next open for the same artifact
        /// needs no rebuild.
        /// </summary>
        private void OnHideMax(GameObject go)
        {
            mMaxObj.SetActive(false);
        }

        /// <summary>
        /// Activates the panel before the cache check, so reopening for the same artifact just
        /// shows the cached texts. Otherwise it fills the six labels from the step config at the
        /// artifact's max step.
        /// </summary>
        private void OnShowMax(GameObject go)
        {
            mMaxObj.SetActive(true);
            ArtifactInfo mInfo = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
            if (maxid == mInfo.id)
            {
                return;
            }
            ArtifactStepConfig maxConfig = EidolonManager.GetInstance().GetArtifactStepConfig(mInfo.id, EidolonManager.GetInstance().GetArtifactMaxStep(mInfo.id));
            maxid = mInfo.id;
            BattleSkill skill = new BattleSkill();
            // Clones are created only while the list is empty; later rebuilds rewrite the same six
            // labels.
            if (maxLabs.Count == 0)
            {
                for (int i = 0; i < 6; i++)
                {
                    UILabel lab = UnityEngine.Object.Instantiate<UILabel>(mMaxItem);
                    NGUIUtility.SetParent(lab.gameObject, mMaxGrid.gameObject);
                    lab.gameObject.SetActive(true);
                    maxLabs.Add(lab);
                }
            }
            for (int i = 0; i < 6; i++)
            {
                maxLabs[i].text = string.Format(LanguageManager.GetInstance().GetText("artifact_place_unactive"), i + 1);
            }
            for (int i = 0; i < 6; i++)
            {
                // Every slot's text is reset above, so slots beyond the configured skills keep
                // the inactive text.
                if (i >= maxConfig.placeSkillInfo.Count)
                {
                    continue;
                }
                skill.Init(maxConfig.placeSkillInfo[i].skillId, 0, maxConfig.placeSkillInfo[i].level);
                SkillLevelConfig levelCfg = SkillManager.GetInstance().GetSkillUpInfoByIdAndLv(skill.GetSkillID(), skill.GetLevel());
                int buffType = skill.GetSkillConfig().GetBuffFindTargetType();
                // Stays -1 when the skill has no teammate target; such skills are skipped. Unlike
                // InitProp, no colours or sprites change here.
                int pos = -1;
                if (buffType != -1)
                {
                    switch ((FindTargetType)buffType)
                    {
                        case FindTargetType.teammate1:
                            pos = 0;
                            break;
                        case FindTargetType.teammate2:
                            pos = 1;
                            break;
                        case FindTargetType.teammate3:
                            pos = 2;
                            break;
                        case FindTargetType.teammate4:
                            pos = 3;
                            break;
                        case FindTargetType.teammate5:
                            pos = 4;
                            break;
                        case FindTargetType.teammate6:
                            pos = 5;
                            break;
                    }
                }
                if (pos == -1)
                {
                    continue;
                }
                SkillConfig skillConfig = skill.GetSkillConfig();
                // Same text rules as SetPositionLab, applied to the max-panel labels.
                if (!skillConfig.GetHaveLvUp())
                {
                    maxLabs[pos].text = LanguageManager.GetInstance().GetText(skillConfig.GetDetailDesc());
                    if (maxLabs[pos].text == string.Empty)
                    {
                        maxLabs[pos].text = LanguageManager.GetInstance().GetText(skillConfig.GetDesc());
                    }
                }
                else if (levelCfg != null)
                {
                    object[] parameters = GetSkillGrowth(levelCfg, skill.GetLevel(), skillConfig);
                    maxLabs[pos].text = string.Format(LanguageManager.GetInstance().GetText(skillConfig.GetDetailDesc()), parameters);
                }
                else
                {
                    SkillLevelConfig defaultConfig = SkillManager.GetInstance().GetSkillUpInfoByIdAndLv(skill.GetSkillID(), 1);
                    object[] parameters = GetSkillGrowth(defaultConfig, 1, skillConfig);
                    maxLabs[pos].text = string.Format(LanguageManager.GetInstance().GetText(skillConfig.GetDetailDesc()), parameters);
                }
            }
            // Moves the overall-rate name label under the max grid so it is laid out together with
            // the slot labels.
            NGUIUtility.SetParent(mMaxAllAddName.gameObject, mMaxGrid.gameObject);
            mMaxAllAddValue.text = BattleExtraProp.ConverseRate(maxConfig.allPropRate, 1000);
            mMaxGrid.repositionNow = true;
        }
        /// <summary>
        /// For each stone type in costinfo, creates a cost item under mCostParent the first time
        /// the type is seen, wiring both callbacks and an "EXP+n" label (exp 10 per stone shows
        /// "EXP+10"), then refreshes every item with its item id. An empty costinfo creates no
        /// items.
        /// </summary>
        private void RefreshCosts()
        {
            foreach (KeyValuePair<int, int> item in costinfo)
            {
                if (!mCostItems.ContainsKey(item.Key))
                {
                    EquipEnchantCostItem mItem = EquipEnchantCostItem.Create(mCostParent);
                    mCostItems[item.Key] = mItem;
                    mCostItems[item.Key].SetAddCallBack(RefreshRrogress);
                    mCostItems[item.Key].SetEnchantNetCallBack(OnEnchantNet);
                    mCostItems[item.Key].ShowExpLab("EXP+" + item.Value);
                }
                mCostItems[item.Key].Refresh(item.Key);
            }
            // Reposition runs immediately so newly created items are placed in the same frame.
            mCostParent.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Sends the step-up request only when IsCanUpStep passes, meaning a next step exists and
        /// the artifact level meets its limit; otherwise IsCanUpStep has already shown a tip when
        /// the level is too low. The request carries the uid and the materials JSON, and both
        /// replies end in Init.
        /// </summary>
        public void OnEnchantNet(JsonValue data)
        {
            if (!IsCanUpStep())
            {
                return;
            }
            else if (IsMaxLv())
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("dragon_max_star"), true);
                Init(mArtifactUid);
                return;
            }

            SocketNetCommand headCmd = new SocketNetCommand(NetProtocol.ARTIFACT_STEP_UP, SuccessEnchant, FailEnchant);
            headCmd.AddField("id", mArtifactUid);
            headCmd.AddField("materials", data);
            SocketManager.GetInstance().Send(headCmd);
        }

        private void FailEnchant(JsonValue json)
        {
            // Redrawing from stored data drops any progress the slider was previewing.
            Init(mArtifactUid);
        }

        /// <summary>
        /// Updates currency and artifact info before Init, so the redraw reads the new step and
        /// exp. An "eidolon" key takes precedence over "hero"; then the parent is told to refresh.
        /// </summary>
        private void SuccessEnchant(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            EidolonManager.GetInstance().AddOrUpdataArtifactInfo(json.Get("artifact"));
            if (json.HasKey("eidolon"))
            {
                EidolonInfo eidolon = new EidolonInfo();
                eidolon.Init(json.Get("eidolon"));
                EidolonManager.GetInstance().AddEidolonInfo(eidolon);
            }
            else if (json.HasKey("hero"))
            {
                // HeroInfo is built from the whole reply, not from the "hero" entry.
                HeroInfo info = new HeroInfo(json);
                HeroManager.GetInstance().HeroInfoPropChange(info);
            }
            Init(mArtifactUid);
            if (refreshParent != null)
            {
                refreshParent();
            }
        }


        /// <summary>
        /// costType is a stone item id, and one stone's share of the next step is added to the
        /// bar's current value, so the preview builds up across calls until Init resets it.
        /// Example: needExp 200 and 50 exp per stone add 0.25; at 0.8 the total 1.05 reaches 1, so
        /// the item's OnEnchant(null, false) runs instead of drawing. An unknown type adds 0.
        /// </summary>
        private void RefreshRrogress(int costType)
        {
            int addExp = 0;
            costinfo.TryGetValue(costType, out addExp);
            float addPrecent = GetExpPrecent(addExp);
            float mTotalVal = mExpSlider.value + addPrecent;

            // At max level no preview is drawn; the cost items are only refreshed.
            if (IsMaxLv())
            {
                RefreshCosts();
                return;
            }

            if (mTotalVal >= 1 && mCostItems.ContainsKey(costType))
            {
                mCostItems[costType].OnEnchant(null, false);
            }
            else
            {
                RefershProgress(mTotalVal);
            }
        }

        /// <summary>
        /// 是否满级
        /// </summary>
        /// <returns></returns>
        private bool IsMaxLv()
        {
            // Callers check this before reading the next step's needExp, which exists only when
            // this returns false.
            ArtifactInfo mInfo = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
            ArtifactStepConfig stepConfig = EidolonManager.GetInstance().GetArtifactStepConfig(mInfo.id, mInfo.step + 1);
            return stepConfig == null;
        }

        /// <summary>
        /// True only when a config for the next step exists and the artifact level is at least its
        /// levelLimit. Shows a tip when the level is too low, and returns false silently at max
        /// step.
        /// </summary>
        private bool IsCanUpStep()
        {
            ArtifactInfo mInfo = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
            ArtifactStepConfig stepConfig = EidolonManager.GetInstance().GetArtifactStepConfig(mInfo.id, mInfo.step + 1);
            if (stepConfig != null)
            {
                if (mInfo.level<stepConfig.levelLimit)
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("artifact_step_level_limit"), true);
                return mInfo.level >= stepConfig.levelLimit;
            }
            return false;
        }

        /// <summary>
        /// 放置添加进度条
        /// </summary>
        /// <param name="precenVal"></param>
        private void RefershProgress(float precenVal)
        {
            // Only the bar shows the preview; the text keeps the stored stepExp. A stored 30/120
            // previewed at 0.75 puts the bar at three quarters with the text still "30/120".
            if (IsMaxLv())
            {
                mExpSlider.value = 1;
                mExpValue.text = "MAX";
            }
            else
            {
                mExpSlider.value = precenVal;
                ArtifactInfo mInfo = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
                ArtifactConfig config = EidolonManager.GetInstance().GetArtifactConfigById(mInfo.id);
                int mLvNeedExp = EidolonManager.GetInstance().GetArtifactStepConfig(config.id, mInfo.step + 1).needExp;
                mExpValue.text = mInfo.stepExp + "/" + (mLvNeedExp);
            }
        }

        /// <summary>
        /// 获取进度条力的值
        /// </summary>
        /// <returns></returns>
        public float GetExpPrecent(int curLvExp = -1)
        {
            // At max level the bar is treated as full.
            if (IsMaxLv())
            {
                return 1;
            }
            ArtifactInfo mInfo = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
            ArtifactConfig config = EidolonManager.GetInstance().GetArtifactConfigById(mInfo.id);
            // The default −1, or any negative value, uses the stored stepExp; any other value is
            // taken as is. RefreshRrogress passes one stone's exp, so there the result is that
            // stone's fraction.
            if (curLvExp <= -1)
            {
                curLvExp = mInfo.stepExp;
            }
            int mLvNeedExp = EidolonManager.GetInstance().GetArtifactStepConfig(mInfo.id, mInfo.step + 1).needExp;
            float curLvExpF = curLvExp;
            float nextExpF = mLvNeedExp;
            // Capped at 1, so 150 exp against 120 needed gives 1.
            float mExpSliderVal = (curLvExpF / nextExpF) > 1 ? 1 : (curLvExpF / nextExpF);
            return mExpSliderVal;
        }
        /// <summary>
        /// Fills the remaining exp of the step greedily over the stone totals in the map's
        /// enumeration order. Types with no stones are skipped. A type whose whole stock fits in
        /// the remainder is taken entirely, and the first type that exceeds it gets just enough
        /// stones, after which the loop stops. If the stock runs out first, whatever was collected
        /// is still sent.
        /// </summary>
        public void OneLevel(GameObject go)
        {
            if (IsMaxLv())
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("dragon_max_star"), true);
                return;
            }
            //判断拥有的升阶石总数
            ArtifactInfo mInfo = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
            ArtifactConfig config = EidolonManager.GetInstance().GetArtifactConfigById(mInfo.id);
            int mLvNeedExp = EidolonManager.GetInstance().GetArtifactStepConfig(mInfo.id, mInfo.step + 1).needExp;
            // Example: needExp 100 with stepExp 30 leaves 70 to fill.
            int needAddExp = mLvNeedExp - mInfo.stepExp;

            Dictionary<int, int> mItemCostNum = new Dictionary<int, int>();
            int dif = needAddExp;
            foreach (KeyValuePair<int, int> item in GetStoneTotalExpMap())
            {
                if (item.Value==0)
                    continue;

                if (dif >= item.Value)
                {
                    // The whole stock from the knapsack is taken. Example: 5 stones at 10 exp each
                    // is 50, which fits in 70, so 20 remain.
                    mItemCostNum[item.Key]= KnapsackManager.GetInstance().GetItemNum(item.Key);
                    dif -= item.Value;
                    continue;
                }
                // Ceiling division: 20 remaining at 15 exp per stone gives 20 % 15 = 5 > 0, so 20
                // / 15 + 1 = 2 stones.
                int mCount = dif % costinfo[item.Key] > 0 ? dif / costinfo[item.Key] + 1 : dif / costinfo[item.Key];
                // mCount is 0 only when nothing remains, and then no entry is added.
                if (mCount != 0)
                {
                    mItemCostNum[item.Key] = mCount;
                }
                dif = 0;
                break;
            }

            // Empty when every stone total is zero, or when nothing remained to fill.
            if (mItemCostNum.Count == 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_mat"),true);
                return;
            }
            // The chosen counts go through OnEnchantNet, so its step and level checks still apply.
            JsonValue data = EquipEnchantData.ParseData(mItemCostNum);
            OnEnchantNet(data);
        }

        /// <summary>
        /// 获取所有升阶石的经验值
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, int> GetStoneTotalExpMap()
        {
            // Total exp per stone type is stones in the knapsack × exp per stone; types with no
            // stones stay in the map with 0.
            Dictionary<int, int> expMap = new Dictionary<int, int>();
            foreach (KeyValuePair<int, int> item in costinfo)
            {
                 int stoneNum= KnapsackManager.GetInstance().GetItemNum(item.Key);
                int exp = stoneNum * item.Value;
                expMap[item.Key] = exp;
            }
            return expMap;
        }

        /// <summary>
        /// Parses the global value as a JSON array of objects with "type" and "exp". A repeated
        /// type keeps the last entry, and an empty array gives an empty map.
        /// </summary>
        public Dictionary<int, int> GetCostInfo()
        {

            Dictionary<int, int> costMap = new Dictionary<int, int>();
            string str = GlobalConfig.GetInstance().GetGameValueByKey("artifactStepExpTypeInfo");
            JsonValue json = JsonUtility.ToObjectFromJS(str);

            for (int i = 0; i < json.GetLength(); i++)
            {
                int type = json.Get(i).Get("type").GetInt();
                int exp = json.Get(i).Get("exp").GetInt();
                costMap[type] = exp;
            }
            return costMap;
        }
    }
}
