/*
 * Holds per-level train data and runs the dragon train tab: level, experience progress, costs and
 * property lists, plus 1× and 10× train requests. RefreshData is the entry point: it loads the BLL
 * for a dragon, stops if the dragon is not owned, picks the current and next level configs, and
 * redraws the icon, costs, texts and property grid. Button clicks check level caps and item
 * counts, then SendTrainCommon sends a socket command whose reply reaches TrainCallBack.
 * TrainCallBack updates DragonManager, queues crit tips in a coroutine, notifies the panel
 * callback and redraws. Property rows are created once per property, cached in mNowItemMap, and
 * afterwards only refreshed or hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// Train data for one dragon at one level. GetNowPropMap returns strengthenInfo and
    /// GetNextAddPropMap returns showStrengthenInfo.
    /// </summary>
    public class DragonTrainConfig
    {
        public DragonTrainConfig()
        {

        }

        public int exp { get; set; }

        public int level { get; set; }

        public int dragonId { get; set; }

        public Dictionary<string, int> strengthenInfo { get; set; }

        public Dictionary<string, int> showStrengthenInfo { get; set; }

        /// <summary>
        /// Replaces null dictionaries with empty ones, so the map getters return non-null maps
        /// after this call.
        /// </summary>
        public void Init()
        {
            if (strengthenInfo == null)
                strengthenInfo = new Dictionary<string, int>();

            if (showStrengthenInfo == null)
                showStrengthenInfo = new Dictionary<string, int>();
        }

        public Dictionary<string,int> GetNowPropMap()
        {
            return strengthenInfo;
        }

        public Dictionary<string, int> GetNextAddPropMap()
        {
            return showStrengthenInfo;
        }

        public int GetDragonId()
        {
            return dragonId;
        }

        public int GetLevel()
        {
            return level;
        }

        /// <summary>
        /// Widens the int exp to long, so the differences in RefreshText are computed in long.
        /// </summary>
        public long GetExp()
        {
            return exp;
        }
    }

    public class DragonTrainController
    {
        #region public 变量

        public UILabel trainTitle;

        #endregion

        #region private 变量
        /// <summary>
        /// Multicast delegate; every callback added through AddTrainCallBack is invoked after a
        /// successful train.
        /// </summary>
        SystemDelegate.IntDelegate mTrainCallBack;

        BJLanguageTextPair mTrainLevelDes;
        UILabel mAllPropTitle;
        BJLanguageTextPair mCostDes;
        BJLanguageTextPair mOnceBtnLabel;
        BJLanguageTextPair mTenBtnLabel;
        BJLanguageTextPair mToogleCheckLabel;
        BJLanguageTextPair mToogleUnCheckLabel;

        UILabel mTrainLevel;
        UILabel mTrainProgressLabel;
        UIProgressBar mTrainProgressBar;
        GameObject mOnceBtn;
        GameObject mTenBtn;
        GameObject mPrePropItem;
        GameObject mTotalPropItem;
        UIGrid mNowPropGrid;
        UIGrid mTotalPropGrid;
        UISprite mCostIcon1;
        UISprite mCostIcon2;
        UILabel mCost1Label;
        UILabel mCost2Label;
        UILabel mExplain;
        UILabel mTotalBtnLab;
        GameObject mTotalBtn;
        GameObject toggleBtn;
        LSharpBehavior mBehavior;

        DragonItemBLL mBLL;
        DragonTrainConfig mNowLevConfig;
        DragonTrainConfig mNextLevConfig;

        /// <summary>
        /// Cache of property rows keyed by the int value of BattlePropEnum. Both the total view and
        /// the current view draw into mNowPropGrid, so they share these rows.
        /// </summary>
        Dictionary<int, BattlePropItemController> mNowItemMap = new Dictionary<int, BattlePropItemController>();

        /// <summary>
        /// NGUI hex color used in color tags for the next-level gains.
        /// </summary>
        const string GREEN = "2CB773FF";

        KnapsackIconView mView = null;

        #endregion
        public UISprite mIcon;
        GameObject mLockObj;
        UIToggle mToggle;

        int mDragonId;
        /// <summary>
        /// Ten slots, matching the largest train count this controller sends. TrainCallBack fills
        /// them and TrainTip reads them back.
        /// </summary>
        string[] mDsArray = new string[10];
        int[] mNumArray = new int[10];

        #region 初始化

        public DragonTrainController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        /// <summary>
        /// Looks up controls by name. The two property item objects are hidden because mPrePropItem
        /// serves as the template that InitBattleProp clones.
        /// </summary>
        void InitModel()
        {
            trainTitle = mBehavior.GetLabel("dragon_train_title_lab");
            mLockObj = mBehavior.GetCtrl("lock_icon");
            mTrainLevelDes = mBehavior.GetTextPair("dragon_train_top_train_lev_des");
            mAllPropTitle = mBehavior.GetLabel("dragon_train_now_prop_title");
            mCostDes = mBehavior.GetTextPair("dragon_train_bottom_cost_des");
            mOnceBtnLabel = mBehavior.GetTextPair("dragon_train_bottom_1train_label");
            mTenBtnLabel = mBehavior.GetTextPair("dragon_train_bottom_10train_label");

            mToogleUnCheckLabel = mBehavior.GetTextPair("dragon_traintab_Nocheck_lab");
            mToogleCheckLabel = mBehavior.GetTextPair("dragon_traintab_check_lab");

            mExplain = mBehavior.GetLabel("dragon_explain_label");
            mExplain.text = LanguageManager.GetInstance().GetText("dragon_add_explain");

            mTotalBtnLab = mBehavior.GetLabel("dragon_train_info_btn_label");
            mTotalBtnLab.text = LanguageManager.GetInstance().GetText("fashion_handbook_total_prop_btn_lab");
            toggleBtn = mBehavior.GetCtrl("dragon_train_info_btn");
            UIEventListener.Get(toggleBtn).onClick = OnShowTotal;

            mTrainLevel = mBehavior.GetLabel("dragon_train_top_train_lev_label");
            mTrainProgressLabel = mBehavior.GetLabel("dragon_train_top_progress_label");
            mTrainProgressBar = mBehavior.GetCtrl("dragon_train_top_progress_bg").GetComponent<UIProgressBar>();
            mOnceBtn = mBehavior.GetCtrl("dragon_train_bottom_1train_btn");
            mTenBtn = mBehavior.GetCtrl("dragon_train_bottom_10train_btn");

            mPrePropItem = mBehavior.GetCtrl("PrePropItem_Obj");
            mTotalPropItem = mBehavior.GetCtrl("PrePropItem_total_Obj");
            mPrePropItem.SetActive(false);
            mTotalPropItem.SetActive(false);

            mNowPropGrid = mBehavior.GetGrid("dragon_train_now_prop_grid");
            mTotalPropGrid = mBehavior.GetGrid("dragon_train_total_prop_grid");
            mIcon = mBehavior.GetSprite("dragon_train_icon");

            mCostIcon1 = mBehavior.GetSprite("dragon_train_bottom_cost1_icon");
            mCostIcon2 = mBehavior.GetSprite("dragon_train_bottom_cost2_icon");
            mCost1Label = mBehavior.GetLabel("dragon_train_bottom_cost1_value");
            mCost2Label = mBehavior.GetLabel("dragon_train_bottom_cost2_value");

            UIEventListener.Get(mOnceBtn).onClick = OnClickOnceTrain;
            UIEventListener.Get(mTenBtn).onClick = OnClickTenTrain;

            mTrainLevelDes.Refresh();
            mCostDes.Refresh();
            mOnceBtnLabel.Refresh();
            mTenBtnLabel.Refresh();
            mToogleCheckLabel.Refresh();
            // The unchecked tab label is given the checked label's key, so both tab states use the
            // same text key.
            mToogleUnCheckLabel.Replace(mToogleCheckLabel.key);
        }

        /// <summary>
        /// Reads the UIToggle on go. When checked, it shows the totals across all dragons from
        /// DragonManager; otherwise it shows this level's map. Below the hero max level, the
        /// next-level gains are appended in green. RefreshData calls it with toggleBtn, so
        /// mNextLevConfig must already be set.
        /// </summary>
        void OnShowTotal(GameObject go)
        {
            UIToggle toggle = go.GetComponent<UIToggle>();
            if (toggle.value)
            {
                if (mBLL.GetDragonSpriteLevel() >= GlobalConfig.GetInstance().GetHeroMaxLv())
                {
                    InitBattleProp(DragonManager.GetInstance().GetAllDragonStrenghPropMap(), mNowPropGrid);
                }
                else
                {
                    InitBattleProp(DragonManager.GetInstance().GetAllDragonStrenghPropMap(), mNowPropGrid, mNextLevConfig.GetNextAddPropMap());
                }
                mAllPropTitle.text = LanguageManager.GetInstance().GetText("dragon_train_prop_title_total");
            }
            else
            {
                if (mBLL.GetDragonSpriteLevel() >= GlobalConfig.GetInstance().GetHeroMaxLv())
                {
                    InitBattleProp(mNowLevConfig.GetNowPropMap(), mNowPropGrid);
                }
                else
                {
                    InitBattleProp(mNowLevConfig.GetNowPropMap(), mNowPropGrid, mNextLevConfig.GetNextAddPropMap());
                }
                mAllPropTitle.text = string.Format(LanguageManager.GetInstance().GetText("dragon_train_prop_title"), mBLL.GetDragonName().ToString());
            }
        }

        public static DragonTrainController Create(GameObject go)
        {
            var controller = BaseBehavior.GetControllerObj<DragonTrainController>(go);
            return controller;
        }

        #endregion

        /// <summary>
        /// Uses += so several listeners can be attached; none are removed here.
        /// </summary>
        public void AddTrainCallBack(SystemDelegate.IntDelegate callBack)
        {
            mTrainCallBack += callBack;
        }

        /// <summary>
        /// Returns early for a dragon that is not owned, which leaves the previous configs and
        /// widgets in place. At max level the next config is the same level, so mNextLevConfig is
        /// still set for RefreshText and OnShowTotal. Example: level 5 below the max gives configs
        /// for 5 and 6.
        /// </summary>
        public void RefreshData(int dragonId)
        {
            mDragonId = dragonId;
            if (mBLL == null)
            {
                mBLL = new DragonItemBLL();
            }
            mBLL.RefreshData(dragonId);
            if(!mBLL.IsOwned())
            {
                return;
            }
            mNowLevConfig = DragonManager.GetInstance().GetTrainConfigByIdAndLev(mBLL.GetDragonId(), mBLL.GetDragonSpriteLevel());

            if (mBLL.GetDragonSpriteLevel() >= GlobalConfig.GetInstance().GetHeroMaxLv())
            {
                mNextLevConfig = DragonManager.GetInstance().GetTrainConfigByIdAndLev(mBLL.GetDragonId(), mBLL.GetDragonSpriteLevel());
            }
            else
            {
                mNextLevConfig = DragonManager.GetInstance().GetTrainConfigByIdAndLev(mBLL.GetDragonId(), mBLL.GetDragonSpriteLevel()+1);
            }
            

            RefrehIcon();

            RefreshCostInfo();
            RefreshText();
            OnShowTotal(toggleBtn);
        }

        /// <summary>
        /// Expects at least two cost items. The first item's offset is compared against the
        /// knapsack count of item 3030; the second is checked with IsItemEnough. A shortfall gets
        /// the other NGUI color tag instead of [FFFFFF].
        /// </summary>
        void RefreshCostInfo()
        {
            mCostIcon1.spriteName = mBLL.GetFeedCostInfo().GetCostItems()[0].GetItemType().ToString();
            mCostIcon2.spriteName = mBLL.GetFeedCostInfo().GetCostItems()[1].GetItemType().ToString();
            if(mBLL.GetFeedCostInfo().GetCostItems()[0].GetOffset() > KnapsackManager.GetInstance().GetItemNum(3030))
            {
                mCost1Label.text = "[FD7867]" + mBLL.GetFeedCostInfo().GetCostItems()[0].GetOffset().ToString() + "[-]";
            }
            else
            {
                mCost1Label.text = "[FFFFFF]" + mBLL.GetFeedCostInfo().GetCostItems()[0].GetOffset().ToString() + "[-]";
            }
            bool beingEnough = KnapsackManager.GetInstance().IsItemEnough(mBLL.GetFeedCostInfo().GetCostItems()[1]);
            if(beingEnough)
            {
                mCost2Label.text = "[FFFFFF]" + mBLL.GetFeedCostInfo().GetCostItems()[1].GetOffset().ToString() + "[-]";
            }
            else
            {
                mCost2Label.text = "[FD7867]" + mBLL.GetFeedCostInfo().GetCostItems()[1].GetOffset().ToString() + "[-]";
            }
        }

        /// <summary>
        /// Checks the caps, then each cost item; the first short item shows a tip and no request is
        /// sent.
        /// </summary>
        void OnClickOnceTrain(GameObject go)
        {
            if (!IsCanTrain())
            {
                return;
            }
            foreach (KnapsackItem item in mBLL.GetFeedCostInfo().GetCostItems())
            {
                if(!KnapsackManager.GetInstance().IsItemEnough(item))
                {
                    WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(item.GetItemType(), true), true);
                    return;
                }
            }

            SendTrainCommon(1);
        }

        /// <summary>
        /// Checks scaled copies so the cost items themselves are not changed. Example: an item
        /// offset of 5 is checked as 50.
        /// </summary>
        void OnClickTenTrain(GameObject go)
        {
            if (!IsCanTrain())
            {
                return;
            }
            foreach (KnapsackItem item in mBLL.GetFeedCostInfo().GetCostItems())
            {
                KnapsackItem newItem = new KnapsackItem();
                newItem.SetItemType(item.GetItemType());
                newItem.SetOffset(item.GetOffset()*10);
                if (!KnapsackManager.GetInstance().IsItemEnough(newItem))
                {
                    WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(newItem.GetItemType(),true), true);
                    return;
                }
            }

            SendTrainCommon(10);
        }

        /// <summary>
        /// Three caps, checked in order: the global hero max level, the hero's current level, and
        /// the advance config's max train level. The first one that fails shows its tip. Example:
        /// dragon level 20 with hero level 20 is stopped by the second check.
        /// </summary>
        bool IsCanTrain()
        {
            if(mBLL.GetDragonSpriteLevel() >= GlobalConfig.GetInstance().GetHeroMaxLv())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dragon_train_is_max_level"),true);
                return false;
            }
            if (mBLL.GetDragonSpriteLevel() >= HeroManager.GetInstance().GetLevel())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dragon_level_not_more_hero"), true);
                return false;
            }
            if(mBLL.GetDragonSpriteLevel() >= mBLL.GetAdvConfig().GetMaxTrainLevel())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dragon_train_star_not_enough"), true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// SendTrainCommon registers this for both callbacks, and only a reply with sc 0 is acted
        /// on. The level difference is taken before SetDragonInfo, while mBLL still holds the old
        /// level. Example: 7 to 9 shows a level-up tip with 2.
        /// </summary>
        public void TrainCallBack(JsonValue json)
        {
            if (json.Get("sc").GetInt() == 0)
            {
                int originLevel = mBLL.GetDragonSpriteLevel();
                int expOffset;
                DragonInfo info = new DragonInfo(json.Get("dragon"));
                expOffset = info.GetDragonLevel() - originLevel;
                if (info.GetDragonLevel() != originLevel)
                {
                    BasicWidgetFactory.GetInstance().CreateEisolonLeveUpTip(expOffset);
                }
                DragonManager.GetInstance().SetDragonInfo(info);
                DragonManager.GetInstance().NotifyDragon();

                RewardManager.GetInstance().ProcessCurrency(json);

                // Each crit entry gives an experience of feedAddExp from the config times the crit
                // multiplier; the config is loaded on every pass. Example: base 10 with crit 3
                // gives 30.
                for (int i = 0; i < json.Get("critInfo").GetLength(); i++)
                {
                    int baseExp = BJUtility.LoadJsonConfig("GameConfigDragon").Get("root").Get(0).Get("feedAddExp").GetInt();
					int vipCrit = json.Get("critInfo").Get(i).GetInt();
                    int expCrit = baseExp * vipCrit;
					string ds = LanguageManager.GetInstance().GetText ("buy_coin_crit_label");
					string finalDs = string.Format (ds, vipCrit);
					mNumArray[i] = expCrit;
					mDsArray[i] = finalDs;
                }
                mBehavior.StartCoroutine(TrainTip(json.Get("critInfo").GetLength()));

                // The panel is notified before this tab redraws itself.
                if (mTrainCallBack != null)
                {
                    mTrainCallBack(mDragonId);
                }

                RefreshData(mDragonId);
                RefreshCostInfo();

                EventNotificationCenter.GetInstance().Broadcast("drgon_item_refresh_info");
            }
        }

        /// <summary>
        /// Shows tips from the last entry to the first, one per loop. waitTime is set to 0.1 after
        /// a tip and lowered by 0.1 after each 0.5-second wait, so it is back to zero on the next
        /// pass. Example: count 3 shows entries 2, 1 and 0 about half a second apart.
        /// </summary>
        IEnumerator TrainTip(int count)
        {
            float waitTime = 0.0f;
            while(count > 0)
            {
                if (waitTime <= 0.0f && count > 0)
                {
                    WeakDragonTrainTipController.Create(mNumArray[count - 1], mDsArray[count - 1], true);
                    waitTime = 0.1f;
                    count--;
                }
                yield return new WaitForSeconds(0.5f);
                waitTime -= 0.1f;
            }
            
        }

        /// <summary>
        /// Sends command 25054 with the dragon id and the train count, routing both the success and
        /// the failure reply to TrainCallBack.
        /// </summary>
        void SendTrainCommon(int trainNum)
        {
            SocketNetCommand netCommand = new SocketNetCommand(25054, TrainCallBack, TrainCallBack);
            netCommand.AddField("dragonId", mDragonId);
            netCommand.AddField("num", trainNum);
            SocketManager.GetInstance().Send(netCommand);
        }

        /// <summary>
        /// Hides the placeholder sprite. The icon view is created once under the sprite's parent at
        /// the sprite's depth and is only refreshed afterwards.
        /// </summary>
        public void RefrehIcon()
        {
            GameObject parent = mIcon.transform.parent.gameObject;
            mIcon.gameObject.SetActive(false);
            if (mView == null)
            {
                mView = KnapsackManager.GetInstance().CreateIconBgView(mBLL.GetDragonId(), parent, false, false);
                mView.SetDepth(mIcon.depth);
            }
            else
            {
                mView.Refresh(mBLL.GetDragonId(), false);
            }
        }

        /// <summary>
        /// Walks the enum values below 50. A property missing from map is hidden if it already has
        /// a row, otherwise it is skipped. A matching extraMap value is appended in green, and
        /// ShowJT is true only then. Example: map value 100 with extra 5 gives "100" followed by
        /// "[2CB773FF]  5[-]". New rows are cloned from mPrePropItem under parent.
        /// </summary>
        void InitBattleProp(Dictionary<string, int> map, UIGrid parent, Dictionary<string, int> extraMap = null)
        {
            foreach (BattlePropEnum prop in System.Enum.GetValues(typeof(BattlePropEnum)))
            {
                if ((int)prop < 50)
                {
                    string typeStr = System.Enum.GetName(typeof(BattlePropEnum), (int)prop);

                    string valueStr = string.Empty;
                    bool hasJT = false;
                    if (map.ContainsKey(prop.ToString()))
                    {
                        valueStr = map[prop.ToString()].ToString();
                        if (extraMap != null && extraMap.ContainsKey(prop.ToString()))
                        {
                            valueStr += GetColorStr(GREEN, "  " + extraMap[prop.ToString()]);
                            hasJT = true;
                        }
                    }
                    if (valueStr == string.Empty)
                    {
                        if (mNowItemMap.ContainsKey((int)prop))
                        {
                            mNowItemMap[(int)prop].gameObject.SetActive(false);
                        }
                        continue;
                    }
                    else
                    {
                        if (mNowItemMap.ContainsKey((int)prop))
                        {
                            mNowItemMap[(int)prop].gameObject.SetActive(true);
                        }
                    }

                    if (mNowItemMap.ContainsKey((int)prop))
                    {
                        mNowItemMap[(int)prop].Refresh(prop, valueStr);
                    }
                    else
                    {
                        mNowItemMap.Add((int)prop, BattlePropItemController.Create(mPrePropItem, parent.gameObject, prop, valueStr.ToString(), false));
                    }
                    if (hasJT)
                    {
                        mNowItemMap[(int)prop].ShowJT(true);
                    }
                    else
                    {
                        mNowItemMap[(int)prop].ShowJT(false);
                    }

                }
            }
            mNowPropGrid.repositionNow = true;
        }

        /// <summary>
        /// Wraps str in NGUI color markup: the opening tag with the hex color and the closing tag
        /// [-].
        /// </summary>
        public static string GetColorStr(string color, string str)
        {
            return "[" + color + "]" + str + "[-]";
        }

        /// <summary>
        /// At max level it shows MAX and a full bar. Otherwise progress is measured from the
        /// current level's threshold. Example: dragon exp 150, current config 100 and next config
        /// 300 give "50/200" and a bar of 0.25.
        /// </summary>
        public void RefreshText()
        {
            trainTitle.text = mBLL.GetDragonName().ToString();
            if (mBLL.GetDragonSpriteLevel() >= GlobalConfig.GetInstance().GetHeroMaxLv())
            {
                mTrainLevel.text = "MAX";
                mTrainProgressLabel.text = "MAX";
                mTrainProgressBar.value = 1.0f;
            }
            else
            {
                mTrainLevel.text = mBLL.GetDragonSpriteLevel().ToString();
                long exp = mBLL.GetDragonExp() - mNowLevConfig.GetExp();
                long nextNeedExp = mNextLevConfig.GetExp() - mNowLevConfig.GetExp();
                mTrainProgressLabel.text = exp + "/" + nextNeedExp;
                mTrainProgressBar.value = exp / (float)nextNeedExp;
            }
        }
    }
}
