/*
 * Drives the marriage ring panel: a ring upgraded with intimacy plus a material item, and ring
 * points that are spent per point item and reset through the server. Create refuses to open when
 * MarriageManager reports the player as unmarried. Otherwise the constructor caches widgets, sets
 * fixed captions, wires buttons and requests the couple's intimacy. Nothing ring-specific is drawn
 * until that reply arrives; OnSuccess then stores the intimacy and Init draws the left side
 * (level, cost, properties) and the right side (remaining points, point items). Ring level and
 * remaining points live on MarriageManager and are updated here only after server success.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

namespace Base {
    public class MarriageRingPanelCtr
    {
        public const string PATH = "MarriageRingPanel";

        /// <summary>
        /// Item id of the upgrade material: its held count is compared against the first cost entry
        /// of the next level's config, and the same id feeds the cost icon and its detail popup.
        /// </summary>
        private const int RING_MATERIAL_ID = 3104;
        /// <summary>
        /// Request codes for the three server calls made here; each is sent as a SocketNetCommand
        /// with its own success and failure callbacks.
        /// </summary>
        private const short CMD_RING_LEVEL_UP = 28113;
        private const short CMD_RESET_POINT = 28115;
        private const short CMD_GET_INTIMACY = 28116;

        private UILabel mTitle;
        private UILabel mRingNameLab;
        private UILabel mRingLevelLab;
        private UILabel mRingNowLevel;
        private UILabel mRingNextLevel;
        private UILabel mLeveUpNeed;
        private UILabel mLeveUpNeedIntimacy;
        private UILabel mNowIntimacy;
        private UILabel mLevelUpBtnLabel;
        private UILabel mRingLevelUpDes;
        private UILabel mRightTitle;
        private UILabel mRemainPointLab;
        private UILabel mRemainPointValueLab;
        private UILabel mCostItemNumLab;
        private UILabel mResetBtnLab;
        private UILabel mTotalBtnLab;
        private GameObject mLeveUpBtn;
        private GameObject mResetBtn;
        private GameObject mTotalBtn;
        private GameObject mCloseBtn;
        private GameObject mRingLevelSprite;

        private GameObject mPropItem;
        private GameObject mCostItem;
        private GameObject mPointItem;
        private UIGrid mPointGrid;
        private UIGrid mPropGrid;
        private UISprite mRingIcon;
        private ShowPropCtr mNowPropCtr;
        private GameObject mNowPropPanObj;
        private KnapsackIconView mCostIconView;
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;

        /// <summary>
        /// Property rows keyed by property name, created on the first left-side draw and
        /// re-initialised in place afterwards, so the grid isn't rebuilt on every level-up.
        /// </summary>
        private Dictionary<string, ShowPropItemNext> mRingPropItems = new Dictionary<string, ShowPropItemNext>(); //刷新
        /// <summary>
        /// Point item controllers keyed by point id, built once from MarriageManager's point table
        /// and only refreshed later.
        /// </summary>
        private Dictionary<int, RingPointItemCtr> mRingPointItems = new Dictionary<int, RingPointItemCtr>(); //刷新

        /// <summary>
        /// Couple intimacy as last returned by the intimacy request; it is written only in
        /// OnSuccess and is used both for the label and for the local level-up check.
        /// </summary>
        private int mNowIntimacyValue;
        /// <summary>
        /// Widgets must all be looked up before RefreshLab and AddListener use them; the intimacy
        /// request goes last because its reply calls Init, which reads nearly every cached widget.
        /// </summary>
        public MarriageRingPanelCtr(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.GetComponent<UIComponent>();
            mTitle = mBehavior.GetLabel("TitleLab");
            mRingNameLab = mBehavior.GetLabel("RingNameLab");
            mRingLevelLab = mBehavior.GetLabel("RingLevelLab");
            mRingNowLevel = mBehavior.GetLabel("RingNowLevel");
            mRingNextLevel = mBehavior.GetLabel("RingNextLevel");
            mLeveUpNeed = mBehavior.GetLabel("LeveUpNeed");
            mLeveUpNeedIntimacy = mBehavior.GetLabel("LeveUpNeedIntimacy");
            mNowIntimacy = mBehavior.GetLabel("NowIntimacy");
            mLevelUpBtnLabel = mBehavior.GetLabel("LevelUpBtnLabel");
            mRingLevelUpDes = mBehavior.GetLabel("RingLevelUpDes");

            mRightTitle = mBehavior.GetLabel("RightTitle");
            mRemainPointLab =  mBehavior.GetLabel("RemainPointLab");
            mRemainPointValueLab = mBehavior.GetLabel("RemainPointValueLab");
            mCostItemNumLab = mBehavior.GetLabel("knapsack_item_num_lab");

            mResetBtnLab = mBehavior.GetLabel("ResetBtnLab");
            mTotalBtnLab = mBehavior.GetLabel("TotalBtnLab");
            mTotalBtn = mBehavior.GetCtrl("TotalBtn");
            mLeveUpBtn = mBehavior.GetCtrl("LeveUpBtn");
            mResetBtn = mBehavior.GetCtrl("ResetBtn");
            mCloseBtn = mBehavior.GetCtrl("CloseBtn");
            mPropItem = mBehavior.GetCtrl("PropItem");
            mCostItem = mBehavior.GetCtrl("Cost_Info_Item");
            mPointItem = mBehavior.GetCtrl("RingPointItem");
            mPointGrid = mBehavior.GetGrid("RingPointItemGrid");
            mPropGrid = mBehavior.GetGrid("PropGrid");
            mRingIcon = mBehavior.GetSprite("RingIcon");
            mRingLevelSprite = mBehavior.GetCtrl("RingLevelSprite");
            mNowPropPanObj = mBehavior.GetCtrl("NowPropObj");
            mCostIconView = mCostItem.GetComponent<KnapsackIconView>();
            RefreshLab();
            AddListener();
            RequestIntimacy();
         
        }

        /// <summary>
        /// Returns null without loading the prefab when the player is not married, so callers must
        /// check the result before using it.
        /// </summary>
        public static MarriageRingPanelCtr Create()
        {
            if (!MarriageManager.GetInstance().isMarried) {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("no_marriaged_tip"), true);
                return null;
            }
            GameObject panel = AssetBundleLoad.Instance.CreateGameObject(PATH);
            MarriageRingPanelCtr ctr = BaseBehavior.GetControllerObj<MarriageRingPanelCtr>(panel);
            return ctr;
        }

        public GameObject gameObject {
            get {
                return mBehavior.gameObject;
            }
        }

        /// <summary>
        /// Only fixed localized captions are set here; everything that depends on level, intimacy
        /// or points is written later by RefreshLeft and RefreshRight.
        /// </summary>
        private void RefreshLab()
        {
            mTitle.text = LanguageManager.GetInstance().GetText("MarriageRingPanelTitle");
            mRingLevelLab.text = LanguageManager.GetInstance().GetText("MarriageRingLevel");
            mLeveUpNeed.text = LanguageManager.GetInstance().GetText("MarriageRingLeveUpNeed");
            mLevelUpBtnLabel.text = LanguageManager.GetInstance().GetText("MarriageRingLevelUpBtnLabel");
            mRightTitle.text = LanguageManager.GetInstance().GetText("MarriageRingRightTitle");
            mRemainPointLab.text = LanguageManager.GetInstance().GetText("MarriageRingRemainPointLab");
            mResetBtnLab.text = LanguageManager.GetInstance().GetText("MarriageResetBtnLab");
            mTotalBtnLab.text = LanguageManager.GetInstance().GetText("TotalPropBtnLab");
        }

        private void AddListener()
        {
            UIEventListener.Get(mLeveUpBtn).onClick = OnLevelUp;
            UIEventListener.Get(mCloseBtn).onClick = OnClose;
            UIEventListener.Get(mResetBtn).onClick = OnResetPoint;
            UIEventListener.Get(mTotalBtn).onClick = OnTotal;
        }

        private void OnTotal(GameObject go)
        {
            ShowItemPropDetail();
        }
            
        private void RequestIntimacy()
        {
            SocketNetCommand cmd = new SocketNetCommand(CMD_GET_INTIMACY, OnSuccess, OnFail);
            SocketManager.GetInstance().Send(cmd);
        }

        private void OnFail(JsonValue json)
        {
            // Only status 9604 is handled: it clears the married flag, shows a tip and ends the
            // panel. Any other failure leaves the panel open with only its fixed captions.
            if (json.Get("sc").GetInt() == 9604) {
                MarriageManager.GetInstance().isMarried = false;
                WeakTipController.Create(LanguageManager.GetInstance().GetText("NotHasCouple"), true);
                mRoot.End();
            }
        }
    
        private void OnSuccess(JsonValue json)
        {
            mNowIntimacyValue = json.Get("coupleIntimacy").GetInt();
            Init();
        }

        private void Init()
        {
            RefreshLeft();
            RefreshRight();
        }

        private void RefreshLeft()
        {
            // The level is read from MarriageManager on each call, so after OnLevelUpSuccess
            // increments it, this draws the new level.
            int level = MarriageManager.GetInstance().mRingLevel;
            mCostIconView.Refresh(RING_MATERIAL_ID, false);
            // Plain assignment replaces the handler from any previous draw instead of stacking
            // another one.
            UIEventListener.Get(mCostIconView.gameObject).onClick = (GameObject go) => {
                ItemDetailInfoPanelController.Create(KnapsackItem.Create(RING_MATERIAL_ID, 1, 1), mCostIconView.icon_.gameObject);
            };

            MarriageRingLevelConfig curConfig = MarriageManager.GetInstance().GetRingLevelConfig(level);
            // Sprite names are built from the config icon id; for example, iconId_ 2 gives
            // "ring2".
            mRingIcon.spriteName = "ring" + curConfig.iconId_;
            mRingNameLab.text = LanguageManager.GetInstance().GetText(curConfig.nameKey_);
            // A null config for level + 1 means the ring is at its top level; that null drives
            // isMax and every branch below.
            MarriageRingLevelConfig nextConfig = MarriageManager.GetInstance().GetRingLevelConfig(level + 1);
            mRingNowLevel.text = level.ToString();
            if (nextConfig != null) {
                // Shows held versus required material; for example, holding 5 with a first cost
                // entry of 10 reads "5/10". At top level it reads "-/-".
                mCostItemNumLab.text = KnapsackManager.GetInstance().GetItemNum(RING_MATERIAL_ID) + "/" + nextConfig.costItems[0].GetOffset();
            }else {
                mCostItemNumLab.text = "-/-";
            }
            mRingNextLevel.text = LanguageManager.GetInstance().GetText("MarriageRingNextLevel");
            bool isMax = nextConfig == null;
            mRingNextLevel.gameObject.SetActive(!isMax);
            mRingLevelSprite.SetActive(!isMax);

            // The first draw creates one row per property of the current level, and later draws
            // reuse the rows by key. The next level's table is indexed with each current key, so
            // it must contain every property the current level has.
            if (mRingPropItems.Count == 0) {
                foreach (var item in curConfig.battlePorpDic_) {
                    string nextVal = (isMax ? string.Empty : nextConfig.battlePorpDic_[item.Key]);
                    ShowPropItemNext showPropItem = ShowPropItemNext.Create(mPropItem, mPropGrid.gameObject, item.Key, item.Value, nextVal);
                    mRingPropItems[item.Key] = showPropItem;
                    showPropItem.SetName();
                }
            } else {
                foreach (var item in curConfig.battlePorpDic_) {
                    string nextVal = (isMax ? string.Empty : nextConfig.battlePorpDic_[item.Key]);
                    mRingPropItems[item.Key].Init( item.Key, item.Value, nextVal);
                    mRingPropItems[item.Key].SetName();
                }
            }

            mPropGrid.Reposition();

            // At top level the intimacy and point texts fall back to the current level's values;
            // otherwise they show what the next level requires and grants, e.g. a next
            // intimacyExp_ of 100 is formatted into the RingLeveUpNeedIntimacy text.
            mLeveUpNeedIntimacy.text = string.Format(LanguageManager.GetInstance().GetText("RingLeveUpNeedIntimacy"), (isMax ? curConfig.intimacyExp_ : nextConfig.intimacyExp_));
            mNowIntimacy.text = string.Format(LanguageManager.GetInstance().GetText("NowIntimacyLab"), mNowIntimacyValue);
            mRingLevelUpDes.text = string.Format(LanguageManager.GetInstance().GetText("RingLevelUpDes"), (isMax ? curConfig.addPropPoint_ : nextConfig.addPropPoint_));
        }

        /// <summary>
        /// The first call instantiates one item per point id under the grid and hands each one the
        /// panel itself. Later calls only refresh existing items, so the set of ids must stay the
        /// same between calls.
        /// </summary>
        public void RefreshRight() {
            mRemainPointValueLab.text = MarriageManager.GetInstance().mRemainPoint.ToString();
            if (mRingPointItems.Count == 0) {
                foreach (var id in MarriageManager.GetInstance().GetAllPointsLevel().Keys) {
                    GameObject pointObj = NGUITools.AddChild(mPointGrid.gameObject, mPointItem);
                    pointObj.SetActive(true);
                    RingPointItemCtr ctr = BaseBehavior.GetControllerObj<RingPointItemCtr>(pointObj);
                    ctr.Init(id, this);
                    mRingPointItems[id] = ctr;
                }
                mPointGrid.Reposition();
            }else {
                foreach (var id in MarriageManager.GetInstance().GetAllPointsLevel().Keys) {
                    mRingPointItems[id].Refresh();
                }
            }
        }

        /// <summary>
        /// Checks run in this order: top level, intimacy, then material. The first check that fails
        /// shows its tip and stops the request; for example, intimacy 80 against a next-level
        /// intimacyExp_ of 100 stops at the second check.
        /// </summary>
        private void OnLevelUp(GameObject go)
        {
            MarriageRingLevelConfig nextConfig = MarriageManager.GetInstance().GetRingLevelConfig(MarriageManager.GetInstance().mRingLevel + 1);
            if (nextConfig == null) {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("MarriageRingLevelMax"), true);
                return;
            }
            if (mNowIntimacyValue < nextConfig.intimacyExp_) {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("MarriageRingIntimacyNot"), true);
                return;
            }
            if (KnapsackManager.GetInstance().GetItemNum(RING_MATERIAL_ID) < nextConfig.costItems[0].GetOffset()) {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("MarriageRingMaterialNot"), true);
                return;
            }
            SocketNetCommand cmd = new SocketNetCommand(CMD_RING_LEVEL_UP, OnLevelUpSuccess, OnLevelUpFail);
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Pop-in display: the panel's scale is set to zero before it is activated, then tweened to
        /// one over 0.15 s, so each opening starts from nothing. The ShowPropCtr is obtained on
        /// first use and kept.
        /// </summary>
        public void ShowItemPropDetail()
        {
            mNowPropPanObj.transform.localScale = Vector3.zero;
            mNowPropPanObj.SetActive(true);
            if (mNowPropCtr == null) {
                mNowPropCtr = BaseBehavior.GetControllerObj<ShowPropCtr>(mNowPropPanObj);                
            }
            mNowPropCtr.Refresh();
            mNowPropCtr.RefreshTiele(LanguageManager.GetInstance().GetText("AllPropTitle"));
            HOTween.To(mNowPropPanObj.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one));
        }

        /// <summary>
        /// Order matters here: the level is incremented before its config is fetched, so the points
        /// added are those of the level just reached. For example, going from 3 to 4 with
        /// addPropPoint_ 2 turns 1 remaining point into 3. Only the remaining-point label and the
        /// left side are redrawn.
        /// </summary>
        private void OnLevelUpSuccess(JsonValue json)
        {
            MarriageManager.GetInstance().mRingLevel ++;
            RewardManager.GetInstance().ProcessCurrency(json, false, false);
            WeakTipController.Create(LanguageManager.GetInstance().GetText("MarriageRingLevelUp"), true);
            int level = MarriageManager.GetInstance().mRingLevel;
            MarriageRingLevelConfig curConfig = MarriageManager.GetInstance().GetRingLevelConfig(level);
            MarriageManager.GetInstance().mRemainPoint += curConfig.addPropPoint_;
            RefrehRemainPoint();
            RefreshLeft();
            
        }

        private void OnLevelUpFail(JsonValue json)
        {
            // Status 9604 also closes the panel through OnClose; every other code only shows a
            // tip.
            if (json.Get("sc").GetInt() == 9604) {
                //不存在夫妻关系
                MarriageManager.GetInstance().isMarried = false;
                WeakTipController.Create(LanguageManager.GetInstance().GetText("NotHasCouple"), true);
                OnClose(null);
            }else if (json.Get("sc").GetInt() == 9607) {
                //亲密度不够
                WeakTipController.Create(LanguageManager.GetInstance().GetText("MarriageRingIntimacyNot"), true);
            }else {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("MarriageRingLevelUpFail"), true);
            }
        }

        /// <summary>
        /// OnLevelUpFail also calls this with a null argument; the argument is not read.
        /// </summary>
        public void OnClose(GameObject go)
        {
            mRoot.End();
        }

        private void OnResetPoint(GameObject go)
        {
            // notFeed ends up true when any point has a non-zero level. For example, levels {1:0,
            // 2:3} send the reset, while all zeros show a tip and send nothing.
            bool notFeed = false;
            foreach (var kv in MarriageManager.GetInstance().GetAllPointsLevel()) {
                if (kv.Value != 0) {
                    notFeed = true;
                }
            }
            if (!notFeed) {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("MarriageRingPointNotFeed"), true);
                return;
            }
            SocketNetCommand cmd = new SocketNetCommand(CMD_RESET_POINT, OnResetSuccess, OnResetFail);
            SocketManager.GetInstance().Send(cmd);
        }

        private void OnResetSuccess(JsonValue json)
        {
            // Points are reset in MarriageManager before RefreshRight runs, so the redraw reads
            // the reset state; the left side is not touched.
            MarriageManager.GetInstance().ResetPoint();
            RewardManager.GetInstance().ProcessCurrency(json, false, false);
            WeakTipController.Create(LanguageManager.GetInstance().GetText("MarriageRingPointResetSuccess"), true);
            RefreshRight();
        }

        /// <summary>
        /// Lets the remaining-point number be updated without refreshing every point item.
        /// </summary>
        public void RefrehRemainPoint()
        {
            mRemainPointValueLab.text = MarriageManager.GetInstance().mRemainPoint.ToString();           
        }   

        private void OnResetFail(JsonValue json)
        {
            // Every reset failure shows the same tip; the status code isn't inspected and nothing
            // is redrawn.
            WeakTipController.Create(LanguageManager.GetInstance().GetText("MarriageRingPointFeedFail"), true);
        }
    }
}
