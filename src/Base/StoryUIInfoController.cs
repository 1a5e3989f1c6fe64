/*
 * Drives the stage detail panel. Init takes a stage config and the player's progress record, works
 * out stars and the runs left today, fills the reward, enemy and boss-model widgets, and refreshes
 * the labels. The button handlers then split three ways. A single battle passes a free-eidolon
 * check and a start request that loads a battle scene. Sweeps of one or up to five runs send a
 * quick-battle request and open a QuickBattleController whose callbacks lead back here, and buying
 * extra runs confirms a diamond cost and sends a purchase request. mAvailableCount, mNoLimite and
 * mStarNum are the shared state the checks and labels read, and server replies update them before
 * Refresh or RefreshBattleCountTip redraws.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Base;

/// <summary>
/// Enemy entry read by LoadEnemyCast: icon is used as a monster id for the lookup, and isBoss
/// enlarges that entry and loads a model for the monster.
/// </summary>
public class StoryUIEnemyConfig
{
    public int icon
    {
        get;
        set;
    }

    public bool isBoss
    {
        get;
        set;
    }
}

namespace Base
{
    public class StoryUIInfoController
    {
        /// <summary>
        /// Upper bound for one multi-sweep. OnClickSweeping5Btn clamps the run count to it, and
        /// Refresh shows it on the five-sweep label when counts are unlimited or at least this many
        /// runs remain.
        /// </summary>
        private const int SWEEP_COUNT_MAX = 5;
        /// <summary>
        /// Boss stages (kind 3) show this value on both sides of the count label, giving 1/1.
        /// </summary>
        private const int SMALL_CHALLAGE_NUM = 1;

        protected const string GUI_PATH = "StoryUIInfoPanel";
        protected const string CONSUME_FORMAT = "{0}/{1}";
        protected const string STAR_CHAR = "sxx|";
        protected const string STAR_FORMAT = "csx|";
        protected const string STAR_EMPTY = "kxx|";

        /// <summary>
        /// Tip keys picked by position: CheckCanBattle shows index 0 when runs are used up, and
        /// CanClickSweeping shows index 1 when the stage has fewer than three stars.
        /// </summary>
        protected string[] mTips = new string[]
        {
            "count_use_up",
            "sweeping_condition_tip",
            "heroStory_difficulity_limitPP",
            "store_diamond_insufficient",
        };

        protected UIGrid mRewardContainer;
        protected UITable mEnemysContainer;
        protected UIGrid mEnemysContainerGrid;
        protected UILabel mStoryNameLab;
        protected UILabel mStoryDescLab;
        protected UILabel mBattleConsumeNumLab;
        protected UILabel mBattleCountNumLab;
        protected UILabel mSuggestCombatNumLabel;
        
        //控件多语种字段  
        protected BJLanguageTextPair mSweepingBtnText;
        protected BJLanguageTextPair mEmbattleBtnText;
        protected BJLanguageTextPair mBattleBtnText;
        protected BJLanguageTextPair mBattleConsumeText;
        protected BJLanguageTextPair mBattleCountText;
        protected BJLanguageTextPair mSuggestCombatLabel;           //建议战力
        protected BJLanguageTextPair mDropText;
        protected BJLanguageTextPair mEnemyCastText;
        protected BJLanguageTextPair buyBattleCountText;            //购买次数
        protected BJLanguageTextPair fiveText;  //扫荡五次
        protected BJLanguageTextPair mBattleGetText;
        protected StoryUIConfig mConfig;
        protected StoryUIInfo mStoryInfo;
        //控制台数据
        protected int mStarNum;
        /// <summary>
        /// Run count of the sweep in flight. QuickBattleSuccess subtracts it from mAvailableCount
        /// and adds it to the record, so StartQuickBattle sets it before sending.
        /// </summary>
        protected int mCount;
        /// <summary>
        /// Runs left today, or -1 when mNoLimite is set, derived as (purchases + 1) × daily
        /// allowance − runs already counted on the record.
        /// </summary>
        protected int mAvailableCount;
        protected int mDailyCount;
        protected int mCostDiamond;
        /// <summary>
        /// Set when the allowance works out to zero or less; it bypasses the count checks and keeps
        /// the buy button hidden.
        /// </summary>
        protected bool mNoLimite;
        protected LSharpBehavior mBehavior;
        protected GameObject mGameObject;
        //奖励物品以及怪物物品预制数据
        protected GameObject mPreEnemyItemObj;
        protected GameObject mPreRewardItemObj;
        protected GameObject buyBattleCountBtn;
        protected GameObject sweepingBtnObj;
        protected GameObject sweepingOneBtnObj;
        protected GameObject mLimitCountTipBg;
        protected UIComponent mComponent;
        /// <summary>
        /// Gate against repeated battle clicks. It is false until one frame after Init and cleared
        /// when a battle click is accepted. OnCancelBattle, BattleFail or a failed CheckCanBattle
        /// in OnBattle set it again.
        /// </summary>
        protected bool isClickOne;
        protected GameObject modelParent;      //boss模型的父级
        protected GameObject natureIcon;
        protected GameObject mDiscountSite;
        //战斗传回数据后所加成的挂载物
        protected GameObject mDiscountRateSite;

        protected UILabel expText;
        protected UILabel coinText;

        protected UILabel mStarTxt;
        protected SystemDelegate.GoDelegate closeCallback;
        /// <summary>
        /// The sweep result panel that is open, or null. Failed checks ask it to auto-close, and
        /// ExitSweep clears it.
        /// </summary>
        protected QuickBattleController mSweepingCtrl;

        private EidolonConfig mEidolonConfig;
        private DragonConfig mDragonConfig;

        /// <summary>
        /// Stage kind passed to Init. Only kind 1 fills drops, enemies and names and sends battle,
        /// sweep or buy requests, while kind 3 changes the count label.
        /// </summary>
        protected int mIsSmallOrNormal = 1; //1小怪，3普通
        /// <summary>
        /// Multiplier applied to a boss enemy's icon scale in LoadEnemyCast.
        /// </summary>
        protected float SCALE_FACTOR = 1.24f;

        /// <summary>
        /// Looks up the named widgets on the behaviour, wires the button clicks, refreshes the
        /// static text pairs and subscribes to events. Guide steps are held paused on this object
        /// until the open animation finishes.
        /// </summary>
        public StoryUIInfoController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            GuidePause.SetReady(mBehavior.gameObject, false);
            mGameObject = behavior.gameObject;
            mComponent = mGameObject.GetComponent<UIComponent>();
            mStoryNameLab = mBehavior.GetLabel("storyUIInfo_name_label");
            mStoryDescLab = mBehavior.GetLabel("storyUIInfo_desc_label");
            mBattleConsumeNumLab = mBehavior.GetLabel("storyUIInfo_battle_consume_num_label");
            mBattleCountNumLab = mBehavior.GetLabel("storyUIInfo_battle_count_num_label");
            mSuggestCombatNumLabel = mBehavior.GetLabel("suggest_combat_num_label");
            mSweepingBtnText = mBehavior.GetTextPair("storyUI_sweeping_btn_label");
            mEmbattleBtnText = mBehavior.GetTextPair("storyUI_embattle_btn_label");
            mBattleBtnText = mBehavior.GetTextPair("storyUI_battle_btn_label");
            mBattleConsumeText = mBehavior.GetTextPair("storyUIInfo_battle_consume_label");
            mBattleCountText = mBehavior.GetTextPair("storyUIInfo_battle_count_label");
            mSuggestCombatLabel = mBehavior.GetTextPair("suggest_combat_label");
            mDropText = mBehavior.GetTextPair("storyUIInfo_drop_label");
            mEnemyCastText = mBehavior.GetTextPair("enemy_cast_lab");
            fiveText = mBehavior.GetTextPair("storyUI_sweeping5_btn_label");
            mBattleGetText = mBehavior.GetTextPair("battle_get_text");
            
            sweepingBtnObj = mBehavior.GetCtrl("storyUI_sweeping_btn");
            GameObject embattleBtnObj = mBehavior.GetCtrl("storyUI_embattle_btn");
            GameObject battleBtnObj = mBehavior.GetCtrl("storyUI_battle_btn");
            sweepingOneBtnObj = mBehavior.GetCtrl("storyUI_sweeping_one_btn");
            GameObject closeBtn = mBehavior.GetCtrl("close_btn");
            
            UIEventListener.Get(closeBtn).onClick = OnClickClose;
            mRewardContainer = mBehavior.GetGrid("reward_container");
            mEnemysContainer = mBehavior.GetTabel("enemys_container");
            mEnemysContainerGrid = mBehavior.GetGrid("enemys_container_grid");
            mPreEnemyItemObj = mBehavior.GetCtrl("pre_header_obj");
            mPreRewardItemObj = mBehavior.GetCtrl("pre_reward_item_obj");
            buyBattleCountText = mBehavior.GetTextPair("story_ui_buy_battle_count_text");
            buyBattleCountBtn = mBehavior.GetCtrl("story_ui_info_buy_count_btn_obj");
            modelParent = mBehavior.GetCtrl("story_UIInfo_right_modle");
            natureIcon = mBehavior.GetCtrl("story_boss_nature_sprite");
            expText = mBehavior.GetLabel("battle_get_exp_label");
            coinText = mBehavior.GetLabel("battle_get_coin_label");
            mDiscountSite = mBehavior.GetCtrl("reward_discount_site");
            mDiscountRateSite = mBehavior.GetCtrl("battle_get_exp_double_site");
            mStarTxt = mBehavior.GetLabel("story_star");
            mLimitCountTipBg = mBehavior.GetCtrl("limit_count_tip_bg");
            UIEventListener.Get(sweepingBtnObj).onClick = OnClickSweepingBtn;
            UIEventListener.Get(sweepingOneBtnObj).onClick = OnQuickOne;
            UIEventListener.Get(embattleBtnObj).onClick = OnClickEmbattle;
            UIEventListener.Get(battleBtnObj).onClick = OnClickBattleBtn;
            
            UIEventListener.Get(buyBattleCountBtn).onClick = OnBuyBattleCount;
            
            mSweepingBtnText.Refresh();
            mEmbattleBtnText.Refresh();
            mBattleBtnText.Refresh();
            mBattleConsumeText.Refresh();
            mBattleCountText.Refresh();
            mSuggestCombatLabel.Refresh();
            mDropText.Refresh();
            mEnemyCastText.Refresh();
            buyBattleCountText.Refresh();
            mBattleGetText.Refresh();
            // A recovery broadcast recomputes stars and counts through OnRecoveryUIInBattle;
            // OnDestroy removes the listener.
            EventNotificationCenter.GetInstance().AddListener("recovery_ui_in_battle", OnRecoveryUIInBattle);
            // Only when StoryUIManager reports auto-close does a close_rune_panels broadcast shut
            // this panel instantly.
            if (StoryUIManager.GetInstance().GetIsAutoClose())
            {
                EventNotificationCenter.GetInstance().AddListener("close_rune_panels", ExitPanelImpl);
            }
            mBehavior.GetComponent<UIComponent>().openAction.onFinish.Add(new EventDelegate(() => {
                GuidePause.SetReady(mBehavior.gameObject, true);
            }));

            // Resuming the panel reopens the battle click gate via OnCancelBattle; the listener is
            // keyed by this object's instance id.
            mComponent.AddEventListener("OnResume", OnCancelBattle, mBehavior.gameObject.GetInstanceID().ToString());
        }

        /// <summary>
        /// Instantiates the panel asset named by GUI_PATH and returns the controller bound to it;
        /// Init is called after this.
        /// </summary>
        public static StoryUIInfoController Crate(GameObject parent = null)
        {
            GameObject uiInfoObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            return BaseBehavior.GetControllerObj<StoryUIInfoController>(uiInfoObj);
        }

        /// <summary>
        /// 处理关闭界面
        /// </summary>
        private void ExitPanelImpl()
        {
            // Panels with 3D content lower the manager's shared currentZ_ by one interval before
            // the immediate close.
            if (mComponent.IsWith3D())
            {
                UIManager.GetInstance().currentZ_ -= UIManager.GetInstance().incZInterval;
            }
            mComponent.CloseImmediately(false);
        }

        //设置关闭的回调
        public void SetCloseCallback(SystemDelegate.GoDelegate callback)
        {
            // OnClickClose invokes this with the clicked object before its close broadcast and
            // End.
            closeCallback = callback;
        }

        //传入具体的结果数据interface
        public void Init(int type, StoryUIConfig config, StoryUIInfo info)
        {
            // Stage kind 1 or 3, read by Refresh, the loaders, CheckCanBattle and the request
            // methods.
            mIsSmallOrNormal = type;
            mConfig = config;
            mStoryInfo = info;
            mDailyCount = mConfig.GetDailyCount();
            sweepingBtnObj.SetActive(true);
            sweepingOneBtnObj.SetActive(true);
            //判断无info是为小怪，非空为普通怪
            mStarTxt.gameObject.SetActive(true);
            // Without a record the stage has no stars (-1) and the full daily allowance. An
            // allowance of zero or less means unlimited, stored as -1.
            if (mStoryInfo == null)
            {
                mStarNum = -1;
                mAvailableCount = mDailyCount;
                if (mDailyCount <= 0)
                {
                    mNoLimite = true;
                    mAvailableCount = -1;
                }
            }
            else
            {
                mStarNum = mStoryInfo.GetStoryStarNum();
                // Purchases extend the allowance in whole days. With daily 3, one purchase and 4
                // runs recorded, the total is (1 + 1) × 3 = 6, and 6 − 4 = 2 runs remain.
                int buyCount = (mStoryInfo.GetBuyCount() + 1) * mDailyCount;
                mAvailableCount = buyCount - mStoryInfo.GetAvailableCount();
                // A daily allowance of zero makes this product zero and marks the stage unlimited,
                // whatever the purchase count.
                if (buyCount <= 0)
                {
                    mNoLimite = true;
                    mAvailableCount = -1;
                }
            }
            expText.text = config.GetHeroExp().ToString();
            // The coin label uses the first reward entry's offset, so rewardInfo needs at least
            // one element.
            coinText.text = config.rewardInfo[0].GetOffset().ToString();
            mSuggestCombatNumLabel.text = config.GetSuggestCombat().ToString();
            //加载所需物品
            LoadDropItem();
            // Drops and enemies are rebuilt before Refresh; both loaders fill their grids only for
            // kind 1.
            LoadEnemyCast(); //加载所需怪物
            Refresh();

            // Story types 1 and 2 each attach a banner mark and a rate mark from the discount
            // factory, each with its own id pair; other types get none.
            if(mConfig.GetStoryType() == 1) {
                DisCountActivityFactory.GetInstance().CreateBannerMark(mDiscountSite, 1002);
                DisCountActivityFactory.GetInstance().CreateDiscountRate(mDiscountRateSite, 1001);
            }
            else if (mConfig.GetStoryType() == 2) {
                DisCountActivityFactory.GetInstance().CreateBannerMark(mDiscountSite, 1017);
                DisCountActivityFactory.GetInstance().CreateDiscountRate(mDiscountRateSite, 1016);
            }

            SetStar();
            //onCreated延时
            mBehavior.StartCoroutine(WaitForLoading());
        }

        /// <summary>
        /// Yields once, then opens the battle click gate, so battle clicks arriving before the next
        /// frame after Init are ignored.
        /// </summary>
        IEnumerator WaitForLoading()
        {
            yield return 1;
            isClickOne = true;
        }

        /// <summary>
        /// Removes both event listeners and broadcasts the same notice that OnClickClose sends.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("recovery_ui_in_battle", OnRecoveryUIInBattle);
            EventNotificationCenter.GetInstance().RemoveListener("close_rune_panels", ExitPanelImpl);
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_click_created_prefab");
        }

        //设定星星数目
        protected void SetStar()
        {
            // Rebuilds from empty: STAR_FORMAT once per star, then CreateStar fills the rest up to
            // three with STAR_EMPTY. Two stars gives two STAR_FORMAT and one STAR_EMPTY. Zero, or
            // the -1 no-record value, gives three STAR_EMPTY.
            mStarTxt.text = string.Empty;
            if (mStarNum > 0)
            {
                for (int i = 0; i < mStarNum; i++)
                {
                    mStarTxt.text += STAR_FORMAT;
                }
                mStarTxt.text += BJUtility.CreateStar(3 - mStarNum, STAR_EMPTY);
            }
            else
            {
                mStarTxt.text += BJUtility.CreateStar(3, STAR_EMPTY);
            }
        }

        //回调函数
        protected void OnRecoveryUIInBattle()
        {
            //数据校验
            if (mBehavior == null)
            {
                return;
            }
            //二次切换临时添加小怪数据
            if (mStoryInfo == null && mIsSmallOrNormal == 1)
            {
                // A kind 1 panel opened without a record asks StoryUIManager for it again by
                // chapter, story and type, so a record that exists by now is picked up.
                mStoryInfo = StoryUIManager.GetInstance().GetStoryInfo(mConfig.GetChapterId(), mConfig.GetStoryId(), mConfig.GetStoryType());
            }
            // Same derivation as Init, repeated so stars and counts follow the record after a
            // battle.
            if (mStoryInfo == null)
            {
                mStarNum = -1;
                mAvailableCount = mDailyCount;
                if (mDailyCount == 0)
                {
                    mNoLimite = true;
                    mAvailableCount = -1;
                }
            }
            else
            {
                mStarNum = mStoryInfo.GetStoryStarNum();
                int buyCount = (mStoryInfo.GetBuyCount() + 1) * mDailyCount;
                mAvailableCount = buyCount - mStoryInfo.GetAvailableCount();
                if (buyCount <= 0)
                {
                    mNoLimite = true;
                    mAvailableCount = -1;
                }
            }

            Refresh();
        }

        // 刷新
        protected void Refresh()
        {
            //数据校验
            if (buyBattleCountBtn == null)
            {
                return;
            }
            // The buy button starts hidden and is shown again only for stages with a count limit.
            buyBattleCountBtn.SetActive(false);
            if (mIsSmallOrNormal == 1)
            {
                mStoryNameLab.text = mConfig.GetStoryCompleteName(true);
                // The consume label joins the localized cost text with the player's count of item
                // 1004 from the knapsack, as cost/owned.
                mBattleConsumeNumLab.text = LanguageManager.GetInstance().GetText(mConfig.GetCostPp().ToString()) + "/" + KnapsackManager.GetInstance().GetPack().GetItem(1004).GetNum();
            }
            //有次数限制
            if (!mNoLimite)
            {
                buyBattleCountBtn.SetActive(true);
                // The five-sweep label shows min(remaining, 5): 7 left shows 5, 3 left shows 3, 0
                // left shows 0, and unlimited stages show 5.
                if (mAvailableCount > SWEEP_COUNT_MAX)
                {
                    fiveText.Refresh(SWEEP_COUNT_MAX.ToString());
                }
                else
                {
                    fiveText.Refresh(mAvailableCount.ToString());
                }
            }
            else
            {
                fiveText.Refresh(SWEEP_COUNT_MAX.ToString());
            }

            // The count tip has its own method so QuickBattleSuccess can update it without redoing
            // the rest.
            RefreshBattleCountTip();
        }

        /// <summary>
        /// For kind 1 it writes remaining/daily or the no-limit text; remaining can exceed daily
        /// after purchases, e.g. 5/3. For kind 3 it hides the tip background and label and sets the
        /// text to 1/1.
        /// </summary>
        protected void RefreshBattleCountTip()
        {
            if (mIsSmallOrNormal == 1)
            {
                if (mNoLimite)
                {
                    mBattleCountNumLab.text = LanguageManager.GetInstance().GetText("story_battle_count_nolimit");
                }
                else
                {
                    mBattleCountNumLab.text = string.Format(CONSUME_FORMAT, mAvailableCount, mDailyCount);
                }
            }
            else if (mIsSmallOrNormal == 3)
            {
                mLimitCountTipBg.SetActive(false);                                  //Boss无限制次数
                mBattleCountNumLab.gameObject.SetActive(false);
                mBattleCountNumLab.text = string.Format(CONSUME_FORMAT, SMALL_CHALLAGE_NUM, SMALL_CHALLAGE_NUM);         //Boss战固定一次
            }
        }

        //获取星级数目
        protected string GetStarString()
        {
            // Repeats STAR_CHAR once per star; zero or the -1 no-record value yields an empty
            // string.
            string starStr = string.Empty;
            for (int i = 0; i < mStarNum; i++)
            {
                starStr += STAR_CHAR;
            }

            return starStr;
        }

        //加载物品数据
        protected void LoadDropItem()
        {
            //清空
            BJUtility.ClearChild(mRewardContainer.gameObject);
            // Only kind 1 loads a drop list; other kinds leave the grid empty after the clear
            // above.
            List<KnapsackItem> preDropItem = null;
            if (mIsSmallOrNormal == 1)
            {
                preDropItem = mConfig.GetShowDropInfo();
            }
            if (preDropItem == null)
            {
                return;
            }
            int shownCount = 0;
            foreach (KnapsackItem itemInfo in preDropItem)
            {
                // This guard can never fire inside the foreach, because shownCount counts the items being
                // iterated.
                if (shownCount >= preDropItem.Count)
                {
                    break;
                }

                //由于活动配置错误
                int realType = GetRealType(itemInfo.GetItemType());
                // Item types in 800001–809999 are swapped for the hero's equipment id through
                // GetRealType before the item is shown.
                itemInfo.SetItemType(realType);
                // Each item is cloned from the hidden prefab under the grid, activated, then
                // filled through its KnapsackItemController.
                GameObject itemObj = NGUITools.AddChild(mRewardContainer.gameObject, mPreRewardItemObj);
                itemObj.SetActive(true);
                KnapsackItemController itemctrl = BaseBehavior.GetControllerObj<KnapsackItemController>(itemObj);
                itemctrl.Refresh(itemInfo, false, false);
                shownCount++;
            }
            // Asks the grid to lay out its new children.
            mRewardContainer.repositionNow = true;
        }

        //加载所需怪物数据
        protected void LoadEnemyCast()
        {
            //清空
            BJUtility.ClearChild(mEnemysContainerGrid.gameObject);
            List<StoryUIEnemyConfig> enemyList = null;
            if (mIsSmallOrNormal == 1)
            {
                enemyList = mConfig.GetEnemy();
            }
            if (enemyList != null)
            {
                for (int i = 0; i < enemyList.Count; i++)
                {
                    StoryUIEnemyConfig enemy = enemyList[i];
                    // The enemy's icon value is a monster id, and the monster's connect id and
                    // rune level feed the icon view.
                    MonsterConfig monster = MonsterManager.GetInstance().GetMonsterMapById(enemy.icon);
                    GameObject enemyObj = NGUITools.AddChild(mEnemysContainerGrid.gameObject, mPreEnemyItemObj);
                    enemyObj.SetActive(true);
                    enemyObj.GetComponent<KnapsackIconView>().Refresh(monster.GetConnectId(), monster.GetRuneLevel(), false);

                    // Each boss entry enlarges its icon by SCALE_FACTOR and loads the monster's
                    // model into modelParent.
                    if (enemy.isBoss)
                    {
                        enemyObj.transform.localScale *= SCALE_FACTOR;
                        CreateBossModel(monster.GetConnectId());
                        // Connect ids of 71001 and above set the model parent to a fixed scale of
                        // 180.
                        if (monster.GetConnectId() >= 71001)    //龙族2D模型特殊处理，怪物的尺寸无法修改
                        {
                            modelParent.transform.localScale = new Vector3(180, 180, 180);
                        }
                    }
                }
                mEnemysContainerGrid.repositionNow = true;
            }
        }

        /// <summary>
        /// Fills the description and loads the model. Eidolon config text is used as is, dragon
        /// config text is localized, and any other id falls back to the key eidolon_{id}_desc, so
        /// id 5 reads eidolon_5_desc. The model loads through a coroutine on GameManager and is
        /// adapted for UI display once it arrives.
        /// </summary>
        protected void CreateBossModel(int bossId)
        {
            //据此获取神灵配置表中的建议 StoryUIItemController中处理过的简略版(由于已经load过EidolonConfig，此处不再加载，导致无法获取BOSS描述)
            mEidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(bossId);
            mDragonConfig = DragonManager.GetInstance().GetConfigById(bossId);
            //稻草人是否存在神灵句柄，据此创建描述
            if (mEidolonConfig != null)
            {//神族
                mStoryDescLab.text = mEidolonConfig.GetDesc();
            }
            else if (mDragonConfig != null)
            {//龙族
                mStoryDescLab.text = LanguageManager.GetInstance().GetText(mDragonConfig.GetDesc());
            }
            else
            {//其他
                mStoryDescLab.text = LanguageManager.GetInstance().GetText(string.Format("eidolon_{0}_desc", bossId));
            }
            GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(bossId, modelParent, delegate(GameObject chGo)
            {
                CharactorFactory.GetInstance().AdaptToUIShow(chGo, true);
            }));
        }

        /// <summary>
        /// 当进行扫荡时判断条件是否满足
        /// </summary>
        /// <returns>是否满足</returns>
        protected bool CanClickSweeping()
        {
            //判断星级
            bool b = mStarNum >= 3;
            // With too few stars the tip is shown, but the later checks still run.
            if (!b)
            {
                string tip = LanguageManager.GetInstance().GetText(LanguageManager.GetInstance().GetText(mTips[1]));
                BasicWidgetFactory.GetInstance().CreateWeakTip(tip, true);
            }
            int sweepLevelLimit = GlobalConfig.GetInstance().GetGameIntByKey("sweepLevelLimit", 0);
            int sweepVipLevelLimit = GlobalConfig.GetInstance().GetGameIntByKey("sweepVipLevelLimit", 0);
            // Blocked only when both hero level and VIP level are below their thresholds; reaching
            // either one is enough. The level tip is skipped if the star tip was already shown.
            if (HeroManager.GetInstance().GetLevel() < sweepLevelLimit && PlayerInfo.GetInstance().GetVipLevel() < sweepVipLevelLimit)
            {
                if (b)
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(string.Format(LanguageManager.GetInstance().GetText("sweepLevelOrVipLimitTip"), sweepLevelLimit, sweepVipLevelLimit), true);
                }
                b = false;
            }

            // Limited stages need at least one run left; this tip shows even after the earlier
            // ones.
            if (mAvailableCount <= 0 && !mNoLimite)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("challenge_count_not_enough"), true);
                b = false;
            }
            // Any failure asks an open sweep panel to close itself automatically.
            if (!b)
            {
                if (mSweepingCtrl != null)
                {
                    mSweepingCtrl.SetAutoClose();
                }
            }

            return b;
        }

        public void SetActive(bool flag)
        {
            if (mBehavior.gameObject != null)
            {
                mBehavior.gameObject.SetActive(flag);
            }
        }

        #region 按钮事件
        //关闭按钮
        public void OnClickClose(GameObject go)
        {
            //通知关闭
            if (closeCallback != null)
            {
                closeCallback(go);
            }
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_click_created_prefab");
            // End runs the component's normal close, unlike the immediate close in ExitPanelImpl.
            mComponent.End();
        }
        /// <summary>
        /// The main sweep button takes the same path as the five-sweep.
        /// </summary>
        public void OnClickSweepingBtn(GameObject go)
        {
            OnClickSweeping5Btn(null);
        }
        ///<summary>
        /// 进行5次的扫荡
        /// </summary>
        /// <param name="go"></param>
        public void OnClickSweeping5Btn(GameObject go)
        {
            if (CanClickSweeping())
            {
                // Runs requested: unlimited stages send 5 and limited ones send min(remaining, 5),
                // so 2 left sends 2.
                mCount = mAvailableCount;
                if (mNoLimite)
                {
                    mCount = SWEEP_COUNT_MAX;
                }
                else if (mCount > SWEEP_COUNT_MAX)
                {
                    mCount = SWEEP_COUNT_MAX;
                }
                StartQuickBattle(mCount);
            }
        }
        /// <summary>
        /// Opens the lineup editor; the null default lets the method be called directly as well as
        /// used as a click handler.
        /// </summary>
        public void OnClickEmbattle(GameObject go = null)
        {
            OwnEmbattleUIController.Create(0, true);    //神灵阵容
        }

        /// <summary>
        /// Cancel path of the free-eidolon check: it reopens the click gate, then opens the lineup
        /// editor.
        /// </summary>
        public void OnCancelCallback(GameObject go)
        {
            OnCancelBattle(null);
            OnClickEmbattle();
        }

        public void OnClickBattleBtn(GameObject go)
        {
            // Only one click passes until the gate reopens, so the start request is not sent
            // twice.
            if (isClickOne)
            {
                isClickOne = false;
                // The check calls OnBattle to go ahead or OnCancelCallback to back out.
                EmbattleManager.GetInstance().CheckHasFreeEidolon(OnBattle, OnCancelCallback);
            }
        }

        public void OnCancelBattle(GameObject go = null)
        {
            isClickOne = true;
        }

        /// <summary>
        /// Stores the count for QuickBattleSuccess, optionally checks PP and counts, then sends
        /// storyId and num; only kind 1 sends a request.
        /// </summary>
        public void StartQuickBattle(int count, bool isShouldCheck = true)
        {
            mCount = count;

            // Sweeps pass isSweeping as true, and a failed check has already shown its tip.
            if (isShouldCheck && !CheckCanBattle(count, true))
            {
                return;
            }

            if(mIsSmallOrNormal == 1)
            {
                SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_QUICK_BATTLE,QuickBattleSuccess);

                netCommand.AddField("storyId", mConfig.GetStoryId());
                netCommand.AddField("num", count);

                SocketManager.GetInstance().Send(netCommand);
            }
        }

        //快速战斗成功
        protected void QuickBattleSuccess(JsonValue jsonData)
        {
            // A reply with no successful sweep changes nothing, the counts included.
            if (jsonData.Get("sweepSuccessNum").GetInt() <= 0)
            {
                return;
            }
            // Without a hero object in the reply, hero experience is added locally from the
            // heroExp of each rewardIndexList entry.
            if (jsonData.Get("hero") == null || jsonData.Get("hero").IsNull())
            {
                //处理英雄经验
                JsonValue sweepArray = jsonData.Get("rewardIndexList");

                for (int i = 0; i < sweepArray.GetLength(); i++)
                {
                    HeroManager.GetInstance().AddHeroExp(sweepArray.Get(i).Get("heroExp").GetInt());
                }
            }
            //处理奖励
            RewardInfo rewardInfo = new RewardInfo(jsonData);

            RewardManager.GetInstance().ProcessCurrency(rewardInfo,false,false);

            if (!mNoLimite)
            {
                // The count moves by mCount, the number requested, both in the local remaining
                // value and in the record's run count.
                mAvailableCount -= mCount;
            }
            if (mStoryInfo != null)
            {
                mStoryInfo.AddAvailableCount(mCount);
            }
            RefreshBattleCountTip();
            //如果还在代码快速完成
            if (mSweepingCtrl != null)
            {
                // A sweep panel left open from the previous run is closed before a new one
                // replaces it.
                mSweepingCtrl.OnExitPanel(null);
            }
            if (mIsSmallOrNormal == 1)
            {
                mSweepingCtrl = QuickBattleController.Create(jsonData, mConfig.GetStoryId(), mCount, mAvailableCount, true);
            }
            // The panel's continue, confirm and exit buttons lead to another five-sweep, a single
            // sweep and ExitSweep.
            mSweepingCtrl.SetCallback(OnContinueFunc, OnConfirmFunc, ExitSweep);
        }

        /// <summary>
        /// Called after the free-eidolon check. If PP and counts allow one run, it records the
        /// stage kind on StoryUIManager and sends the start request with BattleSuccess and
        /// BattleFail handlers; otherwise it reopens the click gate.
        /// </summary>
        public void OnBattle(GameObject go = null)
        {
            if (CheckCanBattle(1, false))
            {
                if (mIsSmallOrNormal == 1)
                {
                    StoryUIManager.GetInstance().SetIsSmallOrBig(mIsSmallOrNormal);
                    SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_START_BATTLE, BattleSuccess, BattleFail);

                    netCommand.AddField("storyId", mConfig.GetStoryId());
                    
                    SocketManager.GetInstance().Send(netCommand);
                }
            }
            else
            {
                isClickOne = true;
            }
        }

        //挑战成功
        protected void BattleSuccess(JsonValue jsonData)
        {
            StatManager.GetInstance().OnStat(StatType.StartStoryBattle, jsonData);
            JsonValue battleParam = jsonData.Get("battleParam");
            // The wrapped copy feeds only the debug log line.
            JsonValue mBattleParam = BaseBattleSceneHandler.Wrap(battleParam);
            BJDebug.LogCG("----aa---" + JsonUtility.ToString(mBattleParam));

            string stageName = BattleSceneFactory.GetSceneName(TBBattleType.normalDungeonBattle, battleParam);

            // Assist members are those with isAssist 1 in the first attack group, and their
            // connect ids are stored on StoryUIManager.
            JsonValue memberVector = battleParam.Get("attacks").Get(0).Get("members");
            List<int> friendList = new List<int>();

            for (int i = 0; i < memberVector.GetLength(); i++)
            {
                if (memberVector.Get(i).Get("isAssist").GetInt() == 1)
                {
                    friendList.Add(memberVector.Get(i).Get("connectId").GetInt());
                }
            }

            StoryUIManager.GetInstance().SetAssistList(friendList);

            BattlePlayerScene scene = new BattlePlayerScene(battleParam, stageName);
            scene.Init();
            // The current scene is recorded as the return target, with the store-content back
            // state.
            scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());

            scene.SetBackUIState(SceneBackUIState.storeContent);

            HTSceneManager.GetInstance().LoadScene(scene);
            // The panel closes once the scene load is requested.
            mComponent.End();
        }

        /// <summary>
        /// Reopens the click gate so the player can retry.
        /// </summary>
        protected void BattleFail(JsonValue jsonData)
        {
            isClickOne = true;
        }

        /// <summary>
        /// Type ids in 800001–809999 map to the hero's equipment id; all other ids pass through
        /// unchanged.
        /// </summary>
        protected int GetRealType(int type)
        {
            if (type >= 800001 && type <= 809999)
            {
                return HeroManager.GetInstance().GetRealHeroEquipmentId(type);
            }
            return type;
        }

        #endregion'

        //检查是否解锁
        public bool CheckCanBattle(int battleCount = 1, bool isSweeping = false)
        {
            // Checks PP first, then counts, and shows one tip on failure; an open sweep panel is
            // told to auto-close on any failure.
            bool canBattle = false;
            int storyIndex = 2;

            int mNeedCount = 0;
            if(mIsSmallOrNormal == 1)
            {
                // PP needed is cost × runs, so cost 6 for 5 runs needs 30; other kinds need 0.
                mNeedCount = mConfig.GetCostPp() * battleCount; //消耗
            }

            canBattle = KnapsackManager.GetInstance().IsPpEnough(mNeedCount);    //体力足够
            if (canBattle)
            {
                // Limited stages need battleCount > 0 and at least that many runs left, so 2 left
                // fails a 3-run request; unlimited stages pass.
                canBattle = mNoLimite ? true : (battleCount > 0 && (mAvailableCount >= battleCount));
                // The tip switches to mTips[0], the used-up key.
                storyIndex = 0;
                if (!canBattle)
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageManager.GetInstance().GetText(mTips[storyIndex])), true);
                    if (mSweepingCtrl != null)
                    {
                        mSweepingCtrl.SetAutoClose();
                    }
                }

                return canBattle;
            }

            if (!canBattle && mSweepingCtrl != null)
            {
                mSweepingCtrl.SetAutoClose();
            }

            // When PP falls short, the knapsack shortage tip for item 1004 is shown.
            BasicWidgetFactory.GetInstance().CreateWeakTip(GlobalConfig.GetKnapsackNotEnoughTip(1004, true), true);

            return canBattle;

        }

        //再次确认是否进行消耗
        protected void OnConfirmBuySweeeping(GameObject obj)
        {
        }

        //再次使用
        protected void OnContinueFunc(GameObject obj)
        {
            // Continue on the sweep panel runs another five-sweep, then re-enables the panel's
            // buttons.
            OnClickSweeping5Btn(null);
            //可再次点击
            if (mSweepingCtrl != null)
            {
                mSweepingCtrl.SetCanClick(true);
            }
        }

        /// <summary>
        /// 快速进行一次扫荡
        /// </summary>
        /// <param name="go"></param>
        private void OnQuickOne(GameObject go)
        {
            // The single sweep button shares the sweep panel's confirm path.
            OnConfirmFunc(null);
        }

        protected void OnConfirmFunc(GameObject obj)
        {
            // Runs the same checks as the five-sweep, then sends one run.
            if (CanClickSweeping())
            {
                mCount = 1;
                StartQuickBattle(mCount);
            }
            //次为次数交互
            if (mSweepingCtrl != null)
            {
                // Panel clicks are re-enabled whether or not the sweep was sent.
                mSweepingCtrl.SetCanClick(true);
            }
        }

        //退出界面
        protected void ExitSweep(GameObject go)
        {
            // When the sweep panel closes, the reference is dropped so failures no longer address
            // it, and the counts are redrawn.
            mSweepingCtrl = null;
            Refresh();
        }

        //购买次数按键
        protected void OnBuyBattleCount(GameObject go)
        {
            //次数为0
            if (mAvailableCount != 0)
            {
                // Buying is allowed only at exactly zero runs left; any other value, -1 for
                // unlimited included, shows the still-have-runs tip.
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("arena_have_times_tip"), true);
                return;
            }

            // Without a record nothing happens.
            if (mStoryInfo != null)
            {
                //累计购买已经为最大
                if (mStoryInfo.GetBuyCount() >= StoryUIManager.GetInstance().GetStoryMaxBuyCount())
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("arena_has_buy_max_times"), true);
                    return;
                }

                // The price depends on how many purchases were already made.
                int cost = StoryUIManager.GetInstance().GetBuyCountCostNum(mStoryInfo.GetBuyCount());

                //钻石
                if (!KnapsackManager.GetInstance().IsDiamondEnough(cost))
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(GlobalConfig.GetKnapsackNotEnoughTip(1002, true), true);

                    return;
                }

                // Confirming the diamond cost dialog calls SendBuyBattleCount.
                CostDialogController controller = CostDialogController.Create(LanguageManager.GetInstance().GetText("buy_battle_count_tip"), cost, SendBuyBattleCount, 1002);
                controller.SetAutoClose(true);
            }
        }

        protected void SendBuyBattleCount(GameObject go)
        {
            if (mIsSmallOrNormal == 1)
            {
                // Only kind 1 sends the purchase, and BuyBattleCountSuccess handles the reply.
                SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_BUY_BATTLE_COUNT,BuyBattleCountSuccess);

                netCommand.AddField("storyId", mConfig.GetStoryId());

                SocketManager.GetInstance().Send(netCommand);
            }
        }

        protected void BuyBattleCountSuccess(JsonValue json)
        {
            if (mStoryInfo != null)
            {
                //次数增加
                mStoryInfo.SetBuyCount(mStoryInfo.GetBuyCount() + 1);

                // The purchase count goes up by one locally, adding one daily allowance: daily 3,
                // purchases 0→1 and 3 runs recorded give (1 + 1) × 3 − 3 = 3 left.
                int buyCount = (mStoryInfo.GetBuyCount() + 1) * mDailyCount;
                mAvailableCount = buyCount - mStoryInfo.GetAvailableCount();
            }

            Refresh();

            //货币处理
            RewardInfo rewardInfo = new RewardInfo(json);

            // Currency changes in the reply are applied, then a success tip is shown.
            RewardManager.GetInstance().ProcessCurrency(rewardInfo, false, false);

            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("vip_buysuccess_tip"), true);
        }
    }
}
