/*
 * Shows one talent skill row for either the player's hero or an eidolon, and handles upgrading
 * that skill. The constructor looks up the row's widgets by name and wires the promote buttons.
 * Init stores the owner id, skill and parent controller, then InitStateAction reloads the level
 * configs and picks one of four displays: not learned, at absolute max, capped by the owner's
 * level, or upgradable. Holding the promote button runs a Timer that adds previewed levels one at
 * a time while they stay affordable and within the cap. Releasing sends the count to the server,
 * and a successful reply replaces the owner data, broadcasts refresh events and calls
 * mCtrl.GetNewState.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class EidolonTalentSkillItemController
    {
        public LSharpBehavior mBehavior;

        public GameObject mPromoteBtn;

        public GameObject mPromoteDisabledBtn;

        public GameObject mSkillLevelObj;

        public GameObject mPromoteObj;

        public GameObject mNoOpenLabelObj;

        public GameObject mTipObj;

        public GameObject mSkillItemParent;

        /// <summary>
        /// Non-null only while the promote button is held; a new press starts a timer only when
        /// this is null.
        /// </summary>
        private Timer mPressPromoteTimer;

        private GameObject mLvMaxObj;

        private GameObject mLvLimitObj;

        private UILabel mLvLimitLab;

        private GameObject mEffect_lan;

        private GameObject mEffect_jin;

        public UILabel mSkillNameLab;

        public UILabel mAddNatureLabel;

        public UILabel mAddNatureNumLabel;

        public UILabel mCoinLabel;

        public UILabel mPromoteLabel;

        public UILabel mPromoteDisabledLabel;

        public UILabel mNoOpenLabel;

        public UILabel mSkillLevelLab;

        private UISprite mSkillType;

        private EidolonTalentController mCtrl;

        /// <summary>
        /// True when mEidolonId equals the hero's character id; set in NormalInit and read by the
        /// refresh and upgrade-success paths to choose hero or eidolon data.
        /// </summary>
        private bool mIsHero = true;

        /// <summary>
        /// Blocks a second upgrade request while one is pending; cleared in SocketSend and set back
        /// by both the success and the error callback.
        /// </summary>
        private bool mIsClick = true;

        private int mEidolonId;

        private int mOpenLv;

        private int mBattlePropGift;

        private string mBattlePropGiftName;

        private EidolonInfo mInfo;

        private HeroInfo mOldHeroInfo;

        /// <summary>
        /// Owner data cached by InitUnlockStar; SkillLvUpSuccess broadcasts these as the before
        /// values next to the server's new data.
        /// </summary>
        private EidolonInfo mOldEidolonInfo;

        private GameObject tipsIcon;

        public BattleSkill mSkill;

        private SkillConfig mSkillConfig;

        private SkillLevelConfig mSkillUpConfig_Now;

        /// <summary>
        /// Config one level above the current skill level, or null when there is none; mCostEnough
        /// stays false in that case.
        /// </summary>
        private SkillLevelConfig mSkillUpConfig_Next;

        /// <summary>
        /// Extra levels previewed during the current hold; it goes back to 0 after release and in
        /// both server callbacks.
        /// </summary>
        private int mPressAddNum;

        /// <summary>
        /// Non-zero growth values boxed as objects so ToArray can be passed straight to
        /// string.Format as the description's arguments.
        /// </summary>
        private List<object> mSkillUpNum;

        /// <summary>
        /// Whether the next single level is affordable; drives the tip icon, the coin colour and
        /// the message OnTip shows.
        /// </summary>
        private bool mCostEnough;

        private bool mStarEnough;

        private bool mLevelMax;

        /// <summary>
        /// Coin cost colour when mCostEnough is false; whiteColor is used otherwise.
        /// </summary>
        private Color redColor = new Color(0.8156863f, 0.30196078f, 0.30196078f, 1f);

        private Color whiteColor = new Color(1f, 1f, 1f, 1f);

        /// <summary>
        /// mPressAddNum as it stood the last time RefreshNextSkillLv took its non-press path or its
        /// no-add branch; used to tell a newly added level from a repeat.
        /// </summary>
        private int tempPressAddNum;

        /// <summary>
        /// Every refresh method uses the widgets fetched here, so the constructor must run before
        /// Init.
        /// </summary>
        public EidolonTalentSkillItemController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
            this.mSkillUpNum = new List<object>();
            this.mPromoteBtn = this.mBehavior.GetCtrl("promote_btn");
            this.mPromoteDisabledBtn = this.mBehavior.GetCtrl("promote_disabled_btn");
            this.mSkillLevelObj = this.mBehavior.GetCtrl("skill_Level_label_obj");
            this.mNoOpenLabelObj = this.mBehavior.GetCtrl("no_open_label_obj");
            this.mPromoteObj = this.mBehavior.GetCtrl("promote_obj");
            this.mLvLimitObj = this.mBehavior.GetCtrl("lv_limit_obj");
            this.mLvMaxObj = this.mBehavior.GetCtrl("lv_max_obj");
            this.mEffect_lan = this.mBehavior.GetCtrl("type_icon_effect_lan");
            this.mEffect_jin = this.mBehavior.GetCtrl("type_icon_effect_jin");
            this.mSkillType = this.mBehavior.GetSprite("type_icon");
            this.mLvLimitLab = this.mBehavior.GetLabel("lv_limit_lab");
            this.mSkillNameLab = this.mBehavior.GetLabel("skill_name_label");
            this.mAddNatureLabel = this.mBehavior.GetLabel("add_nature_label");
            this.mCoinLabel = this.mBehavior.GetLabel("coin_label");
            this.mPromoteLabel = this.mBehavior.GetLabel("promote_label");
            this.mPromoteDisabledLabel = this.mBehavior.GetLabel("promote_disabled_label");
            this.mAddNatureNumLabel = this.mBehavior.GetLabel("add_nature_num_label");
            this.mNoOpenLabel = this.mBehavior.GetLabel("no_open_label");
            this.mSkillLevelLab = this.mBehavior.GetLabel("skill_Level_label");
            this.mTipObj = this.mBehavior.GetCtrl("tip_box_parent");
            this.tipsIcon = this.mBehavior.GetCtrl("talent_tip_icon");
            this.mSkillItemParent = this.mBehavior.GetCtrl("skillParent");
            this.tipsIcon.SetActive(false);
            this.mLvLimitObj.SetActive(false);
            this.mSkillLevelObj.SetActive(true);
            this.mLvLimitLab.text = LanguageManager.GetInstance().GetText("no_open_label");
            this.mPromoteLabel.text = LanguageManager.GetInstance().GetText("talent_prompt");
            this.mAddNatureLabel.color = GlobalConfig.GetInstance().GetQualityColor(1);
            // onPress delivers both the press and the release to one handler, which starts the
            // timer on press and sends the request on release.
            UIEventListener.Get(this.mPromoteBtn).onPress = OnPressPromoteBtn;
            UIEventListener.Get(this.mPromoteDisabledBtn).onClick = OnTip;
        }

        /// <summary>
        /// Click handler for the disabled button. When coins are short it shows the coin message.
        /// Otherwise the disabled state means the owner's level caps the skill, so it formats the
        /// value from GetSkillNextLv, fed the owner's level and the current cap, into the level-up
        /// prompt.
        /// </summary>
        private void OnTip(GameObject go)
        {
            if (!this.mCostEnough)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_coin"), true);
            }
            else
            {
                int skillLvMax_ByNow;
                int level;
                // The owner is the hero when the id matches the hero's character id; any other id
                // is looked up in EidolonManager.
                if (this.mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();
                    skillLvMax_ByNow = SkillManager.GetInstance().GetSkillLvMax_byNow(this.mSkill.GetSkillID(), heroInfo.GetLevel());
                    level = heroInfo.GetLevel();
                }
                else
                {
                    EidolonInfo eidolonInfoMapByEidolonID = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(this.mEidolonId);
                    skillLvMax_ByNow = SkillManager.GetInstance().GetSkillLvMax_byNow(this.mSkill.GetSkillID(), eidolonInfoMapByEidolonID.GetLevel());
                    level = eidolonInfoMapByEidolonID.GetLevel();
                }

                int skillNextLv = SkillManager.GetInstance().GetSkillNextLv(this.mSkill.GetSkillID(), level, skillLvMax_ByNow);
                WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("pleaseSkillLevelUp"), skillNextLv), true);
            }
        }

        /// <summary>
        /// Compares against the skill's absolute maximum, not the owner-level cap; for example
        /// level 10 with a maximum of 10 returns true.
        /// </summary>
        public bool CheckLvMax()
        {
            int skillLvMax = SkillManager.GetInstance().GetSkillLvMax(this.mSkill.GetSkillID());
            return (this.mSkill.GetLevel() >= skillLvMax);
        }

        /// <summary>
        /// Names the GameObject after the skill id, e.g. skill 1019 gives "1019". The fields must
        /// be set before InitStateAction, which reads all of them.
        /// </summary>
        public void Init(int eidolonId, BattleSkill skill, EidolonTalentController ctrl)
        {
            this.mBehavior.gameObject.name = skill.GetSkillID() + string.Empty;
            this.mCtrl = ctrl;
            this.mEidolonId = eidolonId;
            this.mSkill = skill;
            InitStateAction();
        }

        /// <summary>
        /// NormalInit runs first because the checks and refresh methods read the configs,
        /// mCostEnough and mIsHero it sets. The order of checks sets priority: an unlearned skill
        /// shows as locked even if it is also at max, and the absolute max wins over the
        /// owner-level cap.
        /// </summary>
        private void InitStateAction()
        {
            NormalInit();
            if (!CheckSkillUnlock())
            {
                Refresh_Unlock();
            }
            else if (CheckLvMax())
            {
                Refresh_LvMax();
            }
            else if (CheckSkillNowLvMax())
            {
                Refresh_CantUp();
            }
            else
            {
                Refresh_CanUp();
            }
        }

        /// <summary>
        /// NormalInit hides the locked label first, so only this branch shows it again.
        /// </summary>
        private void Refresh_Unlock()
        {
            this.mLvMaxObj.SetActive(false);
            this.mPromoteObj.SetActive(false);
            this.mNoOpenLabelObj.SetActive(true);
            this.mNoOpenLabel.text = LanguageManager.GetInstance().GetText("no_open_label");
        }

        private bool CheckSkillUnlock()
        {
            return this.mSkill.IsLearn();
        }

        /// <summary>
        /// The next-level config is null when no higher level exists, which leaves mCostEnough
        /// false. mSkillConfig and mIsHero are set before InitUnlockStar because it reads both.
        /// </summary>
        private void NormalInit()
        {
            this.mSkillUpConfig_Now = SkillManager.GetInstance().GetSkillUpInfoByIdAndLv(this.mSkill.GetSkillID(), this.mSkill.GetLevel());
            this.mSkillUpConfig_Next = SkillManager.GetInstance().GetNextLevel(this.mSkill.GetSkillID(), this.mSkill.GetLevel());
            this.mNoOpenLabelObj.SetActive(false);
            this.mLevelMax = CheckLvMax();
            this.mSkillConfig = SkillManager.GetInstance().GetSkillMapByID(this.mSkill.GetSkillID());
            this.mIsHero = IsHero();
            this.mCostEnough = false;
            if (this.mSkillUpConfig_Next != null)
            {
                this.mCostEnough = this.mSkillUpConfig_Next.CostEnough();
            }

            this.InitUnlockStar();
            this.InitTip();
            this.SetSkillType();
            this.InitSkillNameAndIcon();
        }

        /// <summary>
        /// Owner-level cap reached. The disabled button shows the level returned by GetSkillNextLv,
        /// which gets the owner's level and the current skill level. Clicking it goes to OnTip.
        /// </summary>
        private void Refresh_CantUp()
        {
            this.mLvMaxObj.SetActive(false);
            this.mPromoteObj.SetActive(true);
            this.mPromoteDisabledBtn.SetActive(true);
            this.mPromoteBtn.SetActive(false);
            this.mSkillNameLab.text = LanguageManager.GetInstance().GetText(this.mSkillConfig.GetName());
            this.mAddNatureLabel.text = LanguageManager.GetInstance().GetText("talent_next_level");
            this.RefreshNextSkillLv(false);
            int nextLv = 0;
            if (this.mIsHero)
            {
                HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();
                nextLv = SkillManager.GetInstance().GetSkillNextLv(this.mSkill.GetSkillID(), heroInfo.GetLevel(), this.mSkill.GetLevel());
            }
            else
            {
                EidolonInfo eidolonInfoMapByEidolonID = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(this.mEidolonId);
                nextLv = SkillManager.GetInstance().GetSkillNextLv(this.mSkill.GetSkillID(), eidolonInfoMapByEidolonID.GetLevel(), this.mSkill.GetLevel());
            }

            // Refresh_Coin dereferences mSkillUpConfig_Next, so it is called only from the two
            // states reached when CheckLvMax is false.
            Refresh_Coin();
            this.mPromoteDisabledLabel.text = string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"), nextLv);
        }

        private void Refresh_Coin()
        {
            // Shows the cost of item 1001 for one level only; during a hold the press handler
            // overwrites this with the running total.
            this.mCoinLabel.text = this.mSkillUpConfig_Next.GetCostItem(1001).GetOffset() + string.Empty;
            if (!this.mCostEnough)
            {
                this.mCoinLabel.color = this.redColor;
            }
            else
            {
                this.mCoinLabel.color = this.whiteColor;
            }
        }

        private void Refresh_CanUp()
        {
            this.RefreshNextSkillLv(false);
            this.mAddNatureLabel.text = LanguageManager.GetInstance().GetText("talent_next_level");
            this.mSkillNameLab.text = LanguageManager.GetInstance().GetText(this.mSkillConfig.GetName());
            this.mPromoteDisabledBtn.SetActive(false);
            this.mPromoteBtn.SetActive(true);
            this.mPromoteObj.SetActive(true);
            this.mLvMaxObj.SetActive(false);
            this.Refresh_Coin();
            this.mPromoteDisabledLabel.text = LanguageManager.GetInstance().GetText("talent_prompt");
        }

        /// <summary>
        /// The level label is filled only when the skill config reports level-ups; the stat preview
        /// is cleared and the label colour reset to quality colour 1.
        /// </summary>
        private void Refresh_LvMax()
        {
            this.mLvMaxObj.SetActive(true);
            this.mPromoteObj.SetActive(false);
            if (this.mSkill.GetSkillConfig().GetHaveLvUp())
            {
                this.mSkillLevelLab.text = string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"), this.mSkill.GetLevel());
            }
            else
            {
                this.mSkillLevelLab.text = string.Empty;
            }

            this.mAddNatureLabel.color = GlobalConfig.GetInstance().GetQualityColor(1);
            this.mAddNatureNumLabel.text = string.Empty;
            this.mAddNatureLabel.text = string.Empty;
        }

        /// <summary>
        /// Cap allowed by the owner's current level. True when that cap is at or below the skill
        /// level; for example a cap of 5 at skill level 5 blocks upgrading until the owner levels
        /// up.
        /// </summary>
        private bool CheckSkillNowLvMax()
        {
            int skillLvMax_ByNow;
            if (this.mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();
                skillLvMax_ByNow = SkillManager.GetInstance().GetSkillLvMax_byNow(this.mSkill.GetSkillID(), heroInfo.GetLevel());
            }
            else
            {
                EidolonInfo eidolonInfoMapByEidolonID = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(this.mEidolonId);
                skillLvMax_ByNow = SkillManager.GetInstance().GetSkillLvMax_byNow(this.mSkill.GetSkillID(), eidolonInfoMapByEidolonID.GetLevel());
            }

            return (skillLvMax_ByNow <= this.mSkill.GetLevel());
        }

        private void InitSkillNameAndIcon()
        {
            this.mSkillNameLab.text = LanguageManager.GetInstance().GetText(this.mSkillConfig.GetName());
            // Clears the parent first so that repeated state refreshes replace the skill icon
            // rather than stack another one.
            BJUtility.ClearChild(this.mSkillItemParent);
            SkillItemController skillItemController = SkillItemController.Create(this.mSkillItemParent, this.mSkill, false, true);
            skillItemController.HideLv();
        }

        /// <summary>
        /// Without press it rebuilds mSkillUpNum from the current level's non-zero growth values.
        /// With press it reads the config at level plus mPressAddNum and adds its values in place,
        /// matched by position among the non-zero entries. Trace with one value: at rest [3]; the
        /// first tick (add 1) only records tempPressAddNum = 1; the second tick (add 2) adds the
        /// L+2 value 4, giving [7]; the third adds the L+3 value.
        /// </summary>
        private void RefreshNextSkillLv(bool press = false)
        {
            SkillLevelConfig skillLevelConfig;
            if (!press)
            {
                this.mSkillUpNum.Clear();
                skillLevelConfig = this.mSkillUpConfig_Now;
            }
            else
            {
                skillLevelConfig = SkillManager.GetInstance().GetSkillUpInfoByIdAndLv(this.mSkill.GetSkillID(), this.mSkill.GetLevel() + this.mPressAddNum);
            }

            List<int> valueGrowth = skillLevelConfig.GetValueGrowth();
            int index = 0;
            for (int i = 0; i < valueGrowth.Count; i++)
            {
                if (valueGrowth[i] != 0)
                {
                    int item = valueGrowth[i];
                    if (!press)
                    {
                        this.mSkillUpNum.Add(item);
                        this.tempPressAddNum = this.mPressAddNum;
                    }
                    else if (this.tempPressAddNum != this.mPressAddNum && this.mPressAddNum != 1)
                    {
                        this.mSkillUpNum[index] = (int)this.mSkillUpNum[index] + item;
                    }
                    else
                    {
                        this.tempPressAddNum = this.mPressAddNum;
                    }

                    index++;
                }
            }

            if (!press)
            {
                this.mAddNatureLabel.text = LanguageManager.GetInstance().GetText("talent_next_level");
            }
            else
            {
                this.mAddNatureLabel.text = string.Empty;
            }

            // The localized description is a format string whose placeholders take the accumulated
            // growth values in order.
            this.mAddNatureNumLabel.text = string.Format(LanguageManager.GetInstance().GetText(skillLevelConfig.GetDesc()), this.mSkillUpNum.ToArray());
            this.mSkillLevelLab.text = string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"), this.mSkill.GetLevel());
        }

        private void InitTip()
        {
            if (this.mCostEnough)
            {
                this.tipsIcon.SetActive(true);
            }
            else
            {
                this.tipsIcon.SetActive(false);
            }
        }

        /// <summary>
        /// Snapshots the owner's current data for SkillLvUpSuccess and compares the owner's star
        /// count with the skill's unlock star.
        /// </summary>
        private void InitUnlockStar()
        {
            if (this.mIsHero)
            {
                this.mOldHeroInfo = HeroManager.GetInstance().GetHeroInfo();
            }
            else
            {
                this.mOldEidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(this.mEidolonId);
            }

            int unlockStar = this.mSkillConfig.GetUnlockStar();
            if (this.mIsHero)
            {
                this.mStarEnough = (this.mOldHeroInfo.GetStar() >= unlockStar);
            }
            else
            {
                this.mStarEnough = (this.mOldEidolonInfo.GetStar() >= unlockStar);
            }
        }

        /// <summary>
        /// Skill ids ending in 9 (id % 10 == 9, e.g. 1019) get the "zd" sprite and the jin effect;
        /// all others get "bd" and the lan effect. Both effects' parent WidgetRenderQueueModifier
        /// components are then given the type sprite as their widget.
        /// </summary>
        private void SetSkillType()
        {
            string skillType = string.Empty;
            if ((this.mSkill.GetSkillID() % 10) == 9)
            {
                skillType = "zd";
                this.mEffect_lan.gameObject.SetActive(false);
                this.mEffect_jin.gameObject.SetActive(true);
            }
            else
            {
                skillType = "bd";
                this.mEffect_lan.gameObject.SetActive(true);
                this.mEffect_jin.gameObject.SetActive(false);
            }

            this.mSkillType.spriteName = skillType;
            NGUIUtility.RefreshSprite(this.mSkillType);
            this.mEffect_jin.transform.parent.GetComponent<WidgetRenderQueueModifier>().widget = this.mSkillType;
            this.mEffect_lan.transform.parent.GetComponent<WidgetRenderQueueModifier>().widget = this.mSkillType;
        }

        /// <summary>
        /// Public re-entry that re-runs the full state selection after the skill or owner data
        /// changes.
        /// </summary>
        public void SetNewState()
        {
            this.InitStateAction();
        }

        private void OnPressPromoteBtn(GameObject go, bool canPress)
        {
            // Captured by the timer callback, so it holds the running coin total across all ticks
            // of one hold and starts again at 0 on the next press.
            int costNum = 0;
            if (this.mPressPromoteTimer == null && canPress)
            {
                // Each tick tries one more level. It rolls back when no config exists, when the
                // running total plus this level's cost is not affordable, or when the level would
                // pass the owner cap. Example: level 3, cap 5, 100 coins per level, 250 owned:
                // tick 1 needs 100, tick 2 needs 200, tick 3 needs 300 and rolls back, leaving 2.
                this.mPressPromoteTimer = Timer.Create(this.mPromoteBtn, delegate(float time)
                {
                    this.mAddNatureLabel.text = string.Empty;
                    this.mPressAddNum++;
                    SkillLevelConfig skillUpInfoByIdAndLv = SkillManager.GetInstance().GetSkillUpInfoByIdAndLv(this.mSkill.GetSkillID(), this.mSkill.GetLevel() + this.mPressAddNum);
                    int level = 0;
                    if (this.mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                    {
                        HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();
                        level = heroInfo.GetLevel();
                    }
                    else
                    {
                        EidolonInfo eidolonInfoMapByEidolonID = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(this.mEidolonId);
                        level = eidolonInfoMapByEidolonID.GetLevel();
                    }

                    int skillLvMax_ByNow = SkillManager.GetInstance().GetSkillLvMax_byNow(this.mSkill.GetSkillID(), level);
                    if (skillUpInfoByIdAndLv == null)
                    {
                        this.mPressAddNum -= 1;
                    }
                    else
                    {
                        KnapsackItem costItem = skillUpInfoByIdAndLv.GetCostItem(1001);
                        int offset = costItem.GetOffset();
                        KnapsackItem costItem2 = KnapsackItem.Create(1001, costNum + offset, 0);
                        // The knapsack check covers the whole accumulated cost, not only this
                        // level's.
                        if (!KnapsackManager.GetInstance().IsItemEnough(costItem2) || skillLvMax_ByNow < (this.mSkill.GetLevel() + this.mPressAddNum))
                        {
                            this.mPressAddNum -= 1;
                        }
                        else
                        {
                            costNum += costItem.GetOffset();
                            this.RefreshNextSkillLv(true);
                            this.mCoinLabel.text = costNum + string.Empty;
                            this.mSkillLevelLab.text = string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"), this.mSkill.GetLevel() + this.mPressAddNum);
                        }
                    }
                }, 0.5f, 0.1f);
                this.mPressPromoteTimer.StartTimer();
            }
            else if (!canPress)
            {
                // Release: a tap shorter than the first tick leaves mPressAddNum at 0, which is
                // raised to 1 so a single click still upgrades one level.
                this.mPressPromoteTimer.StopTimer();
                this.mPressPromoteTimer = null;
                if (this.mPressAddNum == 0)
                {
                    this.mPressAddNum++;
                }

                this.SocketSend(this.mPressAddNum);
                // Reset after SocketSend, which still reads mPressAddNum to look up the target
                // level's config.
                this.mPressAddNum = 0;
            }
        }

        /// <summary>
        /// Sends the request only when upNum is non-zero, the next single level is affordable, a
        /// config exists at the target level and no request is pending. The server receives the
        /// owner id, the skill id and the number of levels.
        /// </summary>
        private void SocketSend(int upNum)
        {
            if (upNum == 0)
            {
                return;
            }

            if (!SkillManager.GetInstance().GetNextLevel(this.mSkill.GetSkillID(), this.mSkill.GetLevel()).CostEnough())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_coin"), true);
                return;
            }

            SkillLevelConfig skillUpInfoByIdAndLv = SkillManager.GetInstance().GetSkillUpInfoByIdAndLv(this.mSkill.GetSkillID(), this.mSkill.GetLevel() + this.mPressAddNum);
            if (skillUpInfoByIdAndLv == null)
            {
                return;
            }

            if (!this.mIsClick)
            {
                return;
            }

            this.mIsClick = false;
            SocketNetCommand socketNetCommand = new SocketNetCommand(NetProtocol.ON_SKILL_UPGROUND, UpgradeSuccess, delegate(JsonValue json)
            {
                this.mIsClick = true;
                this.mPressAddNum = 0;
            }
            );
            socketNetCommand.AddField("eidolonId", this.mEidolonId);
            socketNetCommand.AddField("skillId", this.mSkill.GetSkillID());
            socketNetCommand.AddField("num", upNum);
            SocketManager.GetInstance().Send(socketNetCommand);
        }

        /// <summary>
        /// Applies the reply first, then plays an effect parented to this row at local origin with
        /// unit scale, and clears the hold and pending state.
        /// </summary>
        private void UpgradeSuccess(JsonValue json)
        {
            this.SkillLvUpSuccess(json);
            GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject("Tishendianji_effect");
            Transform transform = gameObject.transform;
            transform.SetParent(this.mBehavior.gameObject.transform);
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            this.mPressAddNum = 0;
            this.mIsClick = true;
        }

        /// <summary>
        /// Rebuilds the owner from the reply; the eidolon case reads the "eidolon" sub-object. It
        /// broadcasts old and new properties, stores the new data in its manager, and takes mSkill
        /// from the new data by skill id so later checks see the new level. Currency changes are
        /// applied before the parent controller is asked for the new state.
        /// </summary>
        public void SkillLvUpSuccess(JsonValue json)
        {
            if (this.mIsHero)
            {
                HeroInfo heroInfo = new HeroInfo(json);
                EventNotificationCenter.GetInstance().Broadcast("refresh_hero_prop", this.mOldHeroInfo.GetBattleJson(), heroInfo.GetBattleJson());
                HeroManager.GetInstance().HeroInfoPropChange(heroInfo);
                this.mSkill = heroInfo.GetSkillList()[this.mSkill.GetSkillID()];
            }
            else
            {
                EidolonInfo eidolonInfo = new EidolonInfo();
                eidolonInfo.Init(json.Get("eidolon"));
                EventNotificationCenter.GetInstance().Broadcast("refresh_hero_prop", this.mOldEidolonInfo.GetBattleProp().GetPropJson(), eidolonInfo.GetBattleProp().GetPropJson());
                EidolonManager.GetInstance().ChangeEidolonInfo(eidolonInfo);
                this.mSkill = eidolonInfo.GetSkillBySkillID(this.mSkill.GetSkillID());
            }

            RewardManager.GetInstance().ProcessCurrency(json, false, false);
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
            EventNotificationCenter.GetInstance().Broadcast("back_refresh_eidolonhandbook_panel", this.mEidolonId);
            this.mCtrl.GetNewState();
        }

        /// <summary>
        /// Same comparison that OnTip, CheckSkillNowLvMax and the press handler make inline.
        /// </summary>
        private bool IsHero()
        {
            return this.mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
        }
    }
}
