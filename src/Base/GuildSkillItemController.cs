/*
 * Shows one guild skill row in one of two views and sends its upgrade request. View 1 (GUILDSKILL)
 * shows the member's own level and the personal cost. View 2 (GUILDPOTENTIAL) shows the guild-wide
 * cap, the wealth cost and the prerequisite. Create instantiates the row and calls Init, and
 * InitModel binds the widgets and then draws through Refresh. Both refresh methods reread the
 * current level and the cap from GuildManager and store the flags and condition ids that the
 * button handlers read later. The button handlers check those values, may show a confirm dialog,
 * and send a request; the success callbacks write the new level back into GuildManager and redraw
 * through RefreshType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Base
{
    public class GuildSkillItemController
    {
        /// <summary>
        /// Item id whose owned count is read from KnapsackManager for the personal cost; the cost
        /// loop matches the literal 3031, which has the same value.
        /// </summary>
        private const int MONEY_TYPE = 3031;
        /// <summary>
        /// Item id whose owned count is read through KnapsackManager.GetItem for the second
        /// personal cost; the cost loop matches the literal 1003, which has the same value.
        /// </summary>
        private const int DEVOTE_TYPE = 1003;
        /// <summary>
        /// The two values of mType: 1 is the personal skill view and 2 is the guild cap view. With
        /// any other value the type-specific labels keep their old text and the button does
        /// nothing.
        /// </summary>
        private const int GUILDSKILL = 1;
        private const int GUILDPOTENTIAL = 2;

        private LSharpBehavior mBehavior;
        /// <summary>
        /// Owning panel controller; it is read only for the player's duty when the guild cap is
        /// raised.
        /// </summary>
        private GuildSkillController mSkill;
        private GuildSkillFiveConfig mFiveConfig;
        /// <summary>
        /// Active view, either GUILDSKILL or GUILDPOTENTIAL; RefreshType can switch it after
        /// creation.
        /// </summary>
        private int mType;
        /// <summary>
        /// Level passed in at creation. Refresh shows it first, but for both known types
        /// RefreshSkillProperty then overwrites that text with the live level or cap.
        /// </summary>
        private int mLevel;

        private UISprite mGuildSkillSelectItemIcon;
        private UILabel mGuildSkillSelectItemLevel;
        private UILabel mGuildSkillSelectItemName;

        private UILabel mGuildSkillItemLevel;
        private UILabel mGuildSkillItemName;
        private UILabel mGuildSkillItemLevelLab;

        private UILabel mGuildSkillItemNow;
        private UILabel mGuildSkillItemNext;
        private UILabel mGuildSkillItemNowVal;
        private UILabel mGuildSkillItemNextVal;
        
        private UILabel mGuildSkillItemCostLab;
        private UILabel mGuildSkillItemCostVal1003;
        private UILabel mGuildSkillItemCostVal3031;
        private UILabel mGuildSkillItemCostValWeath;
        private UILabel mPromoteBtnLab;

        //潜修约束条件
        private UILabel mGuildSkillItemCondition;
        private UILabel mGuildSkillItemConditionVal;
        private UILabel mGuildSkillItemConditionLevelVal;//显示需求的公会几级
        
        /// <summary>
        /// Localized text placed between the prerequisite skill's name and the required level in
        /// the condition label.
        /// </summary>
        private string mConditionStr;


        private GameObject mPromoteBtn;
        private GameObject mCost1003;
        private GameObject mCost3031;
        private GameObject mCostWealth;

        /// <summary>
        /// Member's current level, or 0 when GuildManager has no member info for this skill; every
        /// refresh reloads it.
        /// </summary>
        private int mLevelNow;
        /// <summary>
        /// Guild-wide cap for this skill, or 0 when GuildManager has no guild info for it; every
        /// refresh reloads it.
        /// </summary>
        private int mLevelMax;

        //潜修
        private int idUpCondition;//潜修条件id
        private int levelUpCondition;//潜修条件需求等级

        /// <summary>
        /// Set by the personal-view cost loop and read by OnGuildSkillSkillSend. If the cost list
        /// has no entry for an item, its flag keeps its value from an earlier refresh, which is
        /// false at first.
        /// </summary>
        private bool mMoneyEnough = false;
        private bool mDevoteEnough = false;
        /// <summary>
        /// Recomputed on every refresh: false while the required skill's cap is below the
        /// required level, true otherwise.
        /// </summary>
        private bool mOtherContidion = true;

        /// <summary>
        /// Receives the behaviour that owns the prefab's widgets; no widget is looked up until Init
        /// runs.
        /// </summary>
        public GuildSkillItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        /// <summary>
        /// NGUITools.AddChild instantiates the prefab under parent, and the skill id is added to
        /// the copy's name, so prefab "item" with id 12 becomes "item12". The controller attached
        /// to the copy is then fetched and initialized.
        /// </summary>
        public static GuildSkillItemController Create(GameObject parent, GameObject preItem,
            GuildSkillFiveConfig info, int type, int level, bool select, GuildSkillController skill)
        {
            var itemObj = NGUITools.AddChild(parent, preItem);
            itemObj.name += info.GetId();
            itemObj.SetActive(true);
            var item = BaseBehavior.GetControllerObj<GuildSkillItemController>(itemObj);
            item.Init(info, type, level, skill);
            return item;
        }

        /// <summary>
        /// Must run before any refresh, because InitModel binds the widgets that both refresh
        /// methods write to.
        /// </summary>
        public void Init(GuildSkillFiveConfig info, int type, int level, GuildSkillController skill)
        {
            mFiveConfig = info;
            mType = type;
            mLevel = level;
            mSkill = skill;
            InitModel();
        }

        /// <summary>
        /// Looks up every widget by name on the behaviour, fills the fixed captions, hooks the
        /// button, and ends with a full Refresh so the row shows data at once.
        /// </summary>
        private void InitModel()
        {
            mGuildSkillSelectItemIcon = mBehavior.GetSprite("guild_skill_select_item_icon");
            mGuildSkillSelectItemLevel = mBehavior.GetLabel("guild_skill_select_item_level");
            mGuildSkillSelectItemName = mBehavior.GetLabel("guild_skill_select_item_name");

            //潜修条件
            mGuildSkillItemCondition = mBehavior.GetLabel("skill_item_condition");
            mGuildSkillItemCondition.text = LanguageManager.GetInstance()
                .GetText("guild_skill_potential_up_label");
            mGuildSkillItemConditionVal = mBehavior.GetLabel("skill_item_condition_val");
            mConditionStr = LanguageManager.GetInstance()
                .GetText("guild_skill_potential_up_level_introduce1_label");
            mGuildSkillItemConditionLevelVal = mBehavior.GetLabel("skill_item_condition_val");

            mGuildSkillItemLevel = mBehavior.GetLabel("guild_skill_item_level_label_val");
            mGuildSkillItemName = mBehavior.GetLabel("guild_skill_item_name_label");
            mGuildSkillItemLevelLab = mBehavior.GetLabel("guild_skill_item_level_label");

            mGuildSkillItemNow = mBehavior.GetLabel("skill_item_now_prop_label");
            mGuildSkillItemNow.text = LanguageManager.GetInstance().GetText("guild_skill_item_now_prop");
            mGuildSkillItemNext = mBehavior.GetLabel("skill_item_next_prop_label");
            mGuildSkillItemNowVal = mBehavior.GetLabel("skill_item_now_prop_val");
            mGuildSkillItemNextVal = mBehavior.GetLabel("skill_item_next_prop_val");

            mGuildSkillItemCostLab = mBehavior.GetLabel("skill_item_cost_items");
            mGuildSkillItemCostVal1003 = mBehavior.GetLabel("skill_cost_item_val_1003");
            mGuildSkillItemCostVal3031 = mBehavior.GetLabel("skill_cost_item_val_3031");
            mGuildSkillItemCostValWeath = mBehavior.GetLabel("skill_cost_item_val_wealth");
            mPromoteBtnLab = mBehavior.GetLabel("PromoteBtnLab");

            mPromoteBtn = mBehavior.GetCtrl("PromoteBtn");
            mCost1003 = mBehavior.GetCtrl("1003");
            mCost3031 = mBehavior.GetCtrl("3031");
            mCostWealth = mBehavior.GetCtrl("wealth");

            // Assigning onClick replaces any earlier handler instead of adding a second one.
            UIEventListener.Get(mPromoteBtn).onClick = OnPromote;

            Refresh();
        }

        /// <summary>
        /// Sends the click to the personal or the cap upgrade path according to the current mType.
        /// </summary>
        private void OnPromote(GameObject go)
        {
            if (mType == GUILDSKILL)
            {
                OnGuildSkillSkillUpBtn(go);
            }
            else if (mType == GUILDPOTENTIAL)
            {
                OnmGuildSkillUpBtn(go);
            }
        }

        /// <summary>
        /// Full redraw: sets the icon and name, which only this method sets, and then runs both
        /// partial refreshes.
        /// </summary>
        private void Refresh()
        {
            mGuildSkillSelectItemIcon.spriteName = mFiveConfig.GetSocietySkillIcon().ToString();

            mGuildSkillSelectItemName.text =
                LanguageManager.GetInstance().GetText(mFiveConfig.GetSocietySkillName());

            mGuildSkillSelectItemLevel.text = String.Format(
                LanguageManager.GetInstance().GetText("guild_skill_select_item_level"),
                mLevel.ToString());
            RefreshSkillProperty();
            RefresjSkillRightUp();
        }

        /// <summary>
        /// Redraws the type-dependent parts without touching the icon or name. The success
        /// callbacks also use it to show fresh data after an upgrade.
        /// </summary>
        public void RefreshType(int type)
        {
            mType = type;
            RefreshSkillProperty();
            RefresjSkillRightUp();
        }

        /// <summary>
        /// Fills the name, level and current/next effect texts. The level and cap are read from
        /// GuildManager, and the effect values come from the level configs for mLevelNow and
        /// mLevelNow + 1.
        /// </summary>
        private void RefreshSkillProperty()
        {
            var fiveConfig = GuildManager.GetInstance().GetGuildSkillFiveConfigById(mFiveConfig.GetId());
            var memberIdInfo = GuildManager.GetInstance().GetGuildSkillMemberIdInfo(mFiveConfig.GetId());
            if (memberIdInfo != null)
            {
                mLevelNow = memberIdInfo.GetLevel();
            }
            else
            {
                mLevelNow = 0;
            }

            var socIdInfo = GuildManager.GetInstance().GetGuildSkillSocietyIdInfo(mFiveConfig.GetId());
            if (socIdInfo != null)
            {
                mLevelMax = socIdInfo.GetMaxLevel();
            }
            else
            {
                mLevelMax = 0;
            }
            
            Dictionary<string, int> nowProp = null;
            var hasCurrentLevel = false;
            // Level 0 means the skill is not learned yet, so no level config is looked up and the
            // current effect is shown as 0.
            if (mLevelNow > 0)
            {
                hasCurrentLevel = true;
                var guildSkillConfig = GuildManager.GetInstance()
                    .GetGuildSkillLevelConfigByIdLevel(mFiveConfig.GetId(), mLevelNow);
                nowProp = guildSkillConfig.GetStrengthenInfo();
            }

            Dictionary<string, int> nextProp = null;
            var hasNextLevel = false;
            // The config count acts as the highest level. With a count of 10, level 9 loads the
            // config for level 10, while level 10 loads nothing and hides the next-level row.
            if (mLevelNow <
                GuildManager.GetInstance().GetGuildSkillLevelConfigByIdLevelCount(mFiveConfig.GetId()))
            {
                hasNextLevel = true;
                var guildSkillConfig = GuildManager.GetInstance()
                    .GetGuildSkillLevelConfigByIdLevel(mFiveConfig.GetId(), mLevelNow + 1);
                nextProp = guildSkillConfig.GetStrengthenInfo();
            }

            if (mType == GUILDSKILL)
            {
                mGuildSkillItemLevelLab.text = LanguageManager.GetInstance().GetText("guild_skill_level");
                mGuildSkillItemLevel.text = mLevelNow + "/" + mLevelMax;
                mGuildSkillSelectItemLevel.text = String.Format(
                    LanguageManager.GetInstance().GetText("guild_skill_select_item_level"), mLevelNow.ToString());
                // Localization keys are built by appending the skill id, so id 5 gives
                // "gsm_skill_property_label5".
                var noticeLabel = "gsm_skill_level_nitice_label" + mFiveConfig.GetId();
                var propertyLabel = "gsm_skill_property_label" + mFiveConfig.GetId();
                var nextPropertyLabel = "gsm_skill_next_property_label" + mFiveConfig.GetId();
                mGuildSkillItemName.text = LanguageManager.GetInstance().GetText(fiveConfig.GetSocietySkillName());
                mGuildSkillItemNowVal.text = LanguageManager.GetInstance().GetText(fiveConfig.GetSocietySkillDesc());
                if (hasCurrentLevel && nowProp != null)
                {
                    // Only the first key in the dictionary's enumeration order is shown; its value
                    // and key are passed to BattleExtraProp.JudgeRate and the result is inserted
                    // into the format text.
                    var keyList = nowProp.Keys.ToArray();
                    mGuildSkillItemNowVal.text = String.Format(
                        LanguageManager.GetInstance().GetText(propertyLabel), BattleExtraProp.JudgeRate(nowProp[keyList[0]],keyList[0]));
                }
                else
                {
                    mGuildSkillItemNowVal.text = String.Format(
                        LanguageManager.GetInstance().GetText(propertyLabel), 0);
                }

                if (hasNextLevel)
                {
                    mGuildSkillItemNext.gameObject.SetActive(true);
                    mGuildSkillItemNext.text =
                        LanguageManager.GetInstance().GetText("gsm_skill_next_level_label");
                    if (nextProp != null)
                    {
                        var keyList = nextProp.Keys.ToArray();
                        // The next-level value uses the same format key as the current value, so
                        // the two lines match in layout.
                        mGuildSkillItemNextVal.text = 
                            String.Format(LanguageManager.GetInstance().GetText(propertyLabel), BattleExtraProp.JudgeRate(nextProp[keyList[0]], keyList[0]));
                    }
                    else
                    {
                        mGuildSkillItemNextVal.text = String.Empty;
                    }
                }
                else
                {
                    mGuildSkillItemNext.gameObject.SetActive(false);
                }
            }
            else if (mType == GUILDPOTENTIAL)
            {
                // In this view the level label shows the cap, and the effect text is formatted
                // with the cap number instead of a strength value.
                mGuildSkillItemLevelLab.text =
                    LanguageManager.GetInstance().GetText("guild_skill_item_level_limit");
                mGuildSkillSelectItemLevel.text = String.Format(
                    LanguageManager.GetInstance().GetText("guild_skill_select_item_level"), mLevelMax.ToString());
                var propertyLabel = "gsm_potential_property_label" + mFiveConfig.GetId();
                var nextPropertyLabel = "gsm_potential_next_property_label" + mFiveConfig.GetId();

                mGuildSkillItemName.text = LanguageManager.GetInstance().GetText(fiveConfig.GetSocietySkillName());
                mGuildSkillItemLevel.text = mLevelMax.ToString();
                mGuildSkillItemNowVal.text =
                    String.Format(LanguageManager.GetInstance().GetText(propertyLabel), mLevelMax);

                // A next step exists while the cap is below the config count. With a count of 10
                // and a cap of 7, the next line is formatted with 8.
                if (GuildManager.GetInstance().GetGuildSkillLevelConfigByIdLevelCount(mFiveConfig.GetId()) >
                    mLevelMax)
                {
                    mGuildSkillItemNext.gameObject.SetActive(true);
                    mGuildSkillItemNext.text =
                        LanguageManager.GetInstance().GetText("gsm_potential_next_level_label");
                    mGuildSkillItemNextVal.text = String.Format(
                        LanguageManager.GetInstance().GetText(nextPropertyLabel), mLevelMax + 1);
                }
                else
                {
                    mGuildSkillItemNext.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Fills the cost, condition and button texts for the active view. It also computes the
        /// flags the button handlers check: mMoneyEnough, mDevoteEnough and mOtherContidion, plus
        /// the stored condition id and level.
        /// </summary>
        private void RefresjSkillRightUp()
        {
            var guildInfo = GuildManager.GetInstance().GetGuildInfo();

            var memberIdInfo = GuildManager.GetInstance().GetGuildSkillMemberIdInfo(mFiveConfig.GetId());
            if (memberIdInfo != null)
            {
                mLevelNow = memberIdInfo.GetLevel();
            }
            else if (memberIdInfo == null)
            {
                mLevelNow = 0;
            }

            var socIdInfo = GuildManager.GetInstance().GetGuildSkillSocietyIdInfo(mFiveConfig.GetId());
            if (socIdInfo != null)
            {
                mLevelMax = socIdInfo.GetMaxLevel();
            }
            else
            {
                mLevelMax = 0;
            }

            var hasNextLevel = false;
            GuildSkillConfig skillUpConfig = null;
            // The personal cost comes from the level config one step above the current level; at
            // the top level there is none and the cost labels keep their old text.
            if (mLevelNow <
                GuildManager.GetInstance().GetGuildSkillLevelConfigByIdLevelCount(mFiveConfig.GetId()))
            {
                hasNextLevel = true;
                skillUpConfig = GuildManager.GetInstance()
                    .GetGuildSkillLevelConfigByIdLevel(mFiveConfig.GetId(), mLevelNow + 1);
            }

            var hasPotentialNextLevel = false;
            GuildSkillUpConfig potentialUpConfig = null;
            var needSocietyLevel = 0;
            GuildSkillUpConditionConfig potentialUpConditionConfig = null;
            // Reset on every refresh so that a prerequisite met since the last refresh re-enables
            // the cap upgrade.
            mOtherContidion = true;

            if (GuildManager.GetInstance().GetGuildSkillLevelConfigByIdLevelCount(mFiveConfig.GetId()) >
                mLevelMax)
            {
                hasPotentialNextLevel = true;
                // The cap step config is fetched for cap + 1, so a cap of 3 loads the level 4
                // config.
                potentialUpConfig = GuildManager.GetInstance()
                    .GetGuildSkillUpConfigByIdAndLevel(mFiveConfig.GetId(), mLevelMax + 1);
                if (potentialUpConfig != null)
                {
                    // This local holds the wealth cost despite its name; it is shown later in the
                    // wealth cost label.
                    needSocietyLevel = potentialUpConfig.GetCostSocietyWealth();
                    potentialUpConditionConfig = potentialUpConfig.GetCondition();
                    // The required level is compared with the cap of condition.skillId.
                    var conditionIdInfo = GuildManager.GetInstance()
                        .GetGuildSkillSocietyIdInfo(potentialUpConditionConfig.skillId);
                    var conditionMaxLevel = conditionIdInfo != null ? conditionIdInfo.GetMaxLevel() : 0;
                    // The prerequisite compares against the guild cap of condition.skillId, and a
                    // skill with no guild info counts as cap 0. Required level 5 with cap 4 sets
                    // false; with cap 5 the flag stays true.
                    if (potentialUpConditionConfig.level > conditionMaxLevel)
                    {
                        mOtherContidion = false;
                    }
                }
            }

            if (mType == GUILDSKILL)
            {
                //消耗
                mCostWealth.SetActive(false);
                mCost1003.SetActive(true);
                mCost3031.SetActive(true);

                mGuildSkillItemCondition.gameObject.SetActive(false);
                if (skillUpConfig != null)
                {
                    // Each cost entry's offset is the amount needed, and an amount equal to the
                    // owned count is enough: cost 200 with 200 owned sets the flag true.
                    for (var i = 0; i < skillUpConfig.GetCost().Count; i++)
                    {
                        var item = skillUpConfig.GetCost()[i];
                        if (item.GetItemType() == 3031)
                        {
                            mGuildSkillItemCostVal3031.text = item.GetOffset().ToString();
                            if (item.GetOffset() <= KnapsackManager.GetInstance().GetItemNum(MONEY_TYPE))
                            {
                                mMoneyEnough = true;
                            }
                            else
                            {
                                mMoneyEnough = false;
                            }
                        }

                        if (item.GetItemType() == 1003)
                        {
                            mGuildSkillItemCostVal1003.text = item.GetOffset().ToString();
                            if (item.GetOffset() <=
                                KnapsackManager.GetInstance().GetItem(DEVOTE_TYPE).GetNum())
                            {
                                mDevoteEnough = true;
                            }
                            else
                            {
                                mDevoteEnough = false;
                            }
                        }
                    }
                }

                mPromoteBtnLab.text = LanguageManager.GetInstance().GetText("guild_skill_skill_up_btn_label");
            }
            else if (mType == GUILDPOTENTIAL)
            {
                mCostWealth.SetActive(true);
                mCost1003.SetActive(false);
                mCost3031.SetActive(false);

                mGuildSkillItemCondition.gameObject.SetActive(false);
                // Builds the condition text as prerequisite name + mConditionStr + level, and
                // keeps the id and level for the check in OnGuildSkillSend.
                if (hasPotentialNextLevel && potentialUpConditionConfig != null)
                {
                    var tempOutFiveConfig = GuildManager.GetInstance()
                        .GetGuildSkillFiveConfigById(potentialUpConditionConfig.skillId);
                    mGuildSkillItemConditionVal.text = LanguageManager.GetInstance()
                        .GetText(tempOutFiveConfig.GetSocietySkillName());
                    mGuildSkillItemConditionVal.text += mConditionStr;
                    mGuildSkillItemConditionVal.text += potentialUpConditionConfig.level.ToString();

                    idUpCondition = potentialUpConditionConfig.skillId;
                    levelUpCondition = potentialUpConditionConfig.level;
                }
                if (potentialUpConfig != null && hasPotentialNextLevel)
                {
                    mGuildSkillItemConditionVal.text += " " +
                                                        LanguageManager.GetInstance()
                                                            .GetText("guild_skill_potential_up_level_label");
                    // mGuildSkillItemConditionLevelVal was bound under the same widget name as
                    // mGuildSkillItemConditionVal, so the required guild level is added to the end
                    // of that label's text.
                    mGuildSkillItemConditionLevelVal.text += potentialUpConfig.GetNeedSocietyLevel().ToString();

                    mGuildSkillItemCostValWeath.text = needSocietyLevel.ToString();
                }

                mPromoteBtnLab.text = LanguageManager.GetInstance().GetText("guild_skill_up_btn_label");
            }
        }

        /// <summary>
        /// A member's level cannot pass the guild cap: level 3 with cap 3 shows a tip and stops.
        /// When getIsTipSkill returns true the confirm dialog is skipped and the request path runs
        /// at once.
        /// </summary>
        private void OnGuildSkillSkillUpBtn(GameObject go)
        {
            if (mLevelNow >= mLevelMax)
            {
                BasicWidgetFactory.GetInstance()
                    .CreateWeakTip(
                        LanguageManager.GetInstance().GetText("guild_skill_not_up_enough"), true);
                return;
            }
            if (GuildManager.GetInstance().getIsTipSkill() == false)
            {
                GuildSkillConfirmController.Create(mFiveConfig.GetId(), OnGuildSkillSkillSend);
            }
            else
            {
                OnGuildSkillSkillSend(true);
            }
        }

        /// <summary>
        /// Only the president or vice president may raise the cap. When mOtherContidion is false,
        /// neither the dialog nor the request is reached and no tip is shown.
        /// </summary>
        private void OnmGuildSkillUpBtn(GameObject go)
        {
            if (mSkill.GetDuty() == GuildDuty.GUILD_DUTY_PRESIDENT || mSkill.GetDuty() == GuildDuty.GUILD_DUTY_VICEPRESIDENT)
            {
                if (GuildManager.GetInstance().getIsTipSkill() == false && mOtherContidion)
                {
                    GuildSkillConfirmController.Create(mFiveConfig.GetId(), OnGuildSkillSend);
                }
                else if (mOtherContidion)
                {
                    OnGuildSkillSend(true);
                }
            }
            else
            {
                BasicWidgetFactory.GetInstance()
                    .CreateWeakTip(
                        LanguageManager.GetInstance().GetText("guild_skill_not_up_pre_vec"), true);
                return;
            }
        }

        /// <summary>
        /// A false argument means the dialog was declined, so nothing is sent. Otherwise both cost
        /// flags from the last refresh must be true; one short resource shows the shared tip.
        /// </summary>
        private void OnGuildSkillSkillSend(bool sendOr)
        {
            if (sendOr)
            {
                if (mMoneyEnough && mDevoteEnough)
                {
                    var netSkin = new GuildNetCommand(
                        mBehavior, NetProtocol.ON_GET_GUILD_SKILL_LEVEL, OnGetGuildSkillSkillSuccess,
                        OnGetGuildSkillSkillFail);
                    // The request carries only the skill id; the callbacks take the resulting
                    // level and status code from the reply.
                    netSkin.GetCommand().AddField("skillId", mFiveConfig.GetId());
                    netSkin.SendCommand();
                }
                else
                {
                    BasicWidgetFactory.GetInstance()
                        .CreateWeakTip(
                            LanguageManager.GetInstance().GetText("guild_skill_not_up_money_or_devote"), true);
                    return;
                }
            }
        }

        //技能升级成功回调
        private void OnGetGuildSkillSkillSuccess(JsonValue json)
        {
            if (json != null)
            {
                RewardManager.GetInstance().ProcessCurrency(json, false, false);
            }

            var guildSkillInfo = new GuildSkillInfo();
            guildSkillInfo.InitMember(mFiveConfig.GetId(), json.Get("level").GetInt());
            GuildManager.GetInstance().AddGuildSkillMemberInfo(guildSkillInfo);
            BasicWidgetFactory.GetInstance()
                .CreateWeakTip(LanguageManager.GetInstance().GetText("guild_skill_skill_up_success"), true);

            RefreshType(mType);
        }

        /// <summary>
        /// Only the GUILD_SKILL_NOT_UP status shows a tip; any other failure code gives no
        /// feedback.
        /// </summary>
        private void OnGetGuildSkillSkillFail(JsonValue json)
        {
            if (json.Get("sc").GetInt() == NetStatusCode.GUILD_SKILL_NOT_UP)
            {
                BasicWidgetFactory.GetInstance()
                    .CreateWeakTip(
                        LanguageManager.GetInstance().GetText("guild_skill_not_up_enough"), true);
            }
        }

        /// <summary>
        /// Recomputes the next cap step from current guild info: cap 4 loads the level 5 config,
        /// and no info loads level 1. No config means the top is reached. The guild level and
        /// prerequisite checks run before isSend is looked at, so a declined dialog still shows the
        /// not-met tip when a check fails.
        /// </summary>
        private void OnGuildSkillSend(bool isSend)
        {
            var socIdInfo = GuildManager.GetInstance().GetGuildSkillSocietyIdInfo(mFiveConfig.GetId());
            GuildSkillUpConfig guildSkillUpConfig = null;
            if (socIdInfo != null)
            {
                guildSkillUpConfig = GuildManager.GetInstance()
                    .GetGuildSkillUpConfigByIdAndLevel(mFiveConfig.GetId(), socIdInfo.GetMaxLevel() + 1);
            }
            else
            {
                guildSkillUpConfig =
                    GuildManager.GetInstance().GetGuildSkillUpConfigByIdAndLevel(mFiveConfig.GetId(), 1);
            }

            if (guildSkillUpConfig == null)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(
                    LanguageManager.GetInstance().GetText(
                        LanguageManager.GetInstance().GetText("guild_skill_potential_up_max")), true);
                return;
            }

            var socInfo = GuildManager.GetInstance().GetGuildInfo();

            var socIdInfoUpCondition =
                GuildManager.GetInstance().GetGuildSkillSocietyIdInfo(idUpCondition);
            // A prerequisite skill with no guild info counts as cap 0. A levelUpCondition still at
            // 0 always passes.
            var maxLevelUpCondition = 0;
            if (socIdInfoUpCondition != null)
            {
                maxLevelUpCondition = socIdInfoUpCondition.GetMaxLevel();
            }
            else
            {
                maxLevelUpCondition = 0;
            }

            // Both must hold: for example, needed guild level 4 with guild level 5, and
            // prerequisite cap 3 against required 3, sends the request.
            if (guildSkillUpConfig.GetNeedSocietyLevel() <= socInfo.GetGuildLevel() &&
                maxLevelUpCondition >= levelUpCondition)
            {
                if (isSend)
                {
                    var netSkin = new GuildNetCommand(
                        mBehavior, NetProtocol.ON_GET_GUILD_SKILL_UP_LEVEL, OnGetGuildSkillSuccess,
                        OnGetGuildSkillFail);
                    netSkin.GetCommand().AddField("skillId", mFiveConfig.GetId());
                    netSkin.SendCommand();
                }
            }
            else
            {
                BasicWidgetFactory.GetInstance()
                    .CreateWeakTip(
                        LanguageManager.GetInstance().GetText("guild_skill_not_up_condition"), true);
            }
        }

        /// <summary>
        /// Stores the guild's new wealth from "societyWealth" and the new cap from "maxLevel", then
        /// redraws so the next step's cost and condition appear.
        /// </summary>
        private void OnGetGuildSkillSuccess(JsonValue json)
        {
            if (json != null)
            {
                RewardManager.GetInstance().ProcessCurrency(json, false, false);
            }

            GuildManager.GetInstance().GetGuildInfo().InitSocietyWealth(json.Get("societyWealth").GetInt());
            var guildSkillInfo = new GuildSkillInfo();
            guildSkillInfo.InitSociety(mFiveConfig.GetId(), json.Get("maxLevel").GetInt());
            GuildManager.GetInstance().AddGuildSkillSocietyIdInfo(guildSkillInfo);
            BasicWidgetFactory.GetInstance()
                .CreateWeakTip(LanguageManager.GetInstance().GetText("guild_skill_up_success"), true);
            RefreshType(mType);
        }

        /// <summary>
        /// Three status codes each show their own tip; any other code is silent.
        /// </summary>
        private void OnGetGuildSkillFail(JsonValue json)
        {
            if (json.Get("sc").GetInt() == NetStatusCode.GUILD_SKILL_NOT_UP_UP)
            {
                BasicWidgetFactory.GetInstance()
                    .CreateWeakTip(
                        LanguageManager.GetInstance().GetText("guild_skill_not_up_up"), true);
            }
            else if (json.Get("sc").GetInt() == NetStatusCode.GUILD_SKILL_NOT_UP_CONDITION)
            {
                BasicWidgetFactory.GetInstance()
                    .CreateWeakTip(
                        LanguageManager.GetInstance().GetText("guild_skill_not_up_condition"), true);
            }
            else if (json.Get("sc").GetInt() == NetStatusCode.GUILD_SKILL_NOT_UP_MONEY)
            {
                BasicWidgetFactory.GetInstance()
                    .CreateWeakTip(
                        LanguageManager.GetInstance().GetText("guild_skill_not_up_money"), true);
            }
        }
    }
}
