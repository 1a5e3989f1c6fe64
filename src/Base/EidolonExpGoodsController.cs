/*
 * Runs the panel that spends exp items on an eidolon. InitPanel builds one selectable row for each
 * exp item type listed in a JSON game value and preselects the first one in stock. SetCurrItem
 * greys or enables the one-level and to-hero-level buttons. A press works out how many items the
 * target level needs, capped at the stock, and sends a use request. UseExpSuccess then updates the
 * stock and the stored eidolon, refreshes the parent detail tab and rebuilds the rows, with
 * startLevel as the baseline for spotting level ups.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using UnityEngine;

namespace Base
{
    public class EidolonExpGoodsController
    {
        private const string GUI_PATH = "EidolonExpGoodsPanel";

        private const string TAB_PREFAB_NAME = "yxshengji_effect";

        private GameObject itemParent;
        private GameObject preItem;

        private LSharpBehavior mBehavior;

         private float mNextLevelNeedExpNum;
         private int mNextLevel;


        private float nowExp;

        private int upLevel;

        private int mEidolonId;

        private int eidolonLevel;
        private int startLevel;
        private GameObject oneUp;
        private GameObject moreUp;
        private GameObject one;
        private GameObject more;

        private int[] expNum = new int[4];
        private int[] type = new int[4];
        private int[] costNum = new int[4];
        private int[] itemNum = new int[4];
        private List<EidolonUseExpItemController> expItemList = new List<EidolonUseExpItemController>();
        /// <summary>
        /// Makes the first InitPanel call run itself once more, so the rows are built twice on
        /// first open and once on later calls.
        /// </summary>
        private bool mFirstUpdate = true;

        private EidolonDetailTabController mParentC;

		private GameObject mLvUpPanel;
		private EidolonLvEffectController mLvUpController;

        BJLanguageTextPair expAddText_1;
        UILabel expAddText_10;

        BJLanguageTextPair mExpAddText_1_1;
        UILabel mExpAddText_10_10;
        /// <summary>
        /// Null until SetCurrItem runs; while it is null, CanAddEXP stops both buttons from sending
        /// a request.
        /// </summary>
        public EidolonUseExpItemController curExpItem;

        public EidolonExpGoodsController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            itemParent = mBehavior.GetCtrl("use_exp_item_parent");
            preItem = mBehavior.GetCtrl("use_exp_item_obj");
            oneUp = behavior.GetCtrl("eidolon_info_exp_one_btn");
            moreUp = behavior.GetCtrl("eidolon_info_exp_more_btn");
            one = behavior.GetCtrl("one");
            more = behavior.GetCtrl("more");

            expAddText_1 = behavior.GetTextPair("info_exp_add_label_1");
            expAddText_10 = behavior.GetLabel("info_exp_add_label_10");

            mExpAddText_1_1 = behavior.GetTextPair("info_exp_add_label_1_1");
            mExpAddText_10_10 = behavior.GetLabel("info_exp_add_label_10_10");

            // The enabled-state text gets the count 1 inside an NGUI colour tag, while the
            // greyed-state text uses the same language key with a plain 1.
            expAddText_1.Refresh("[FFBE2BFF]1[-]");
            expAddText_10.text = LanguageManager.GetInstance().GetText("info_exp_add_label_10");

            mExpAddText_1_1.key = "info_exp_add_label_1";
            mExpAddText_1_1.Refresh("1");
            mExpAddText_10_10.text = LanguageManager.GetInstance().GetText("info_exp_add_label_10");

            mLvUpPanel = behavior.GetCtrl("lv_up_panel");

            UIEventListener.Get(oneUp).onClick = PressUpLeve1;
            UIEventListener.Get(moreUp).onClick = PressUpLeveMore;

            GuidePause.SetReady(mBehavior.gameObject, true);

            // Removed again in OnDestroy; the handler tracks which eidolon the panel acts on.
            EventNotificationCenter.GetInstance().AddListener<int>("switch_eidolon", OnChangeEidolon);
            
        }

      

		public void OnDestroy()
		{
			EventNotificationCenter.GetInstance().RemoveListener<int>("switch_eidolon",OnChangeEidolon);
		}

        /// <summary>
        /// Only active children are destroyed, so an inactive template under the parent survives.
        /// GameObject.Destroy is deferred to the end of the frame, so childCount does not shrink
        /// during the loop.
        /// </summary>
        public void DestroyChid(GameObject parent)
        {
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                GameObject go = parent.transform.GetChild(i).gameObject;
                if (go.activeSelf)
                {
                    go.SetActive(false);
                    GameObject.Destroy(go);
                }                    
            }

        }

        public void OnEnable()
        {
        }

        /// <summary>
        /// An id equal to the hero's character id is ignored. Otherwise the id and its current
        /// level become startLevel, which the max-level checks and level-up detection use. The
        /// eidolon must be owned, since its info is used without a null check.
        /// </summary>
        void OnChangeEidolon(int eidolonId)
        {
            if (eidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                return;
            }

            mEidolonId = eidolonId;
			EidolonInfo mEidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
			startLevel = mEidolonInfo.GetLevel();
        }


        private bool CanAddEXP()
        {
            if(curExpItem != null)
            {
                return true;
            }

            return false;
        }

        public void Created(int eidolonId, EidolonDetailTabController parentC)
        {
            InitPanel(eidolonId, parentC);
        }

        private void InitPanel(int eidolonId, EidolonDetailTabController parentC)
        {
            mEidolonId = eidolonId;

            OnChangeEidolon(mEidolonId);
            DestroyChid(itemParent);
            expItemList.Clear();

            // The list was just cleared, so this block runs on every call.
            if (expItemList.Count <= 0)
            {
                mParentC = parentC;
                string records = GlobalConfig.GetInstance().GetGameValueByKey("eidolonExpTypeInfo");

                JsonValue json = JsonUtility.ToObjectFromJS(records);

                int itemType = 0;

                bool isFirst = true;

                for (int i = 0; i < json.GetLength();i++)
                {
                    itemType = json.Get(i).Get("type").GetInt();
                    // Only types 3011 to 3019 inclusive become rows. Each row is named from the
                    // JSON index plus one, so skipped entries leave gaps in the numbering.
                    if (itemType >= 3011 && itemType <= 3019)
                    {
                        EidolonUseExpItemController item = EidolonUseExpItemController.Create(itemParent, preItem, json.Get(i), SetCurrItem);
                        item.GetGameObject().name = "use_exp_item_obj" + (i + 1);

                        expItemList.Add(item);
                        // The first row with stock is toggled on and selected. If no row has
                        // stock, both buttons are greyed below and curExpItem keeps its earlier
                        // value.
                        if (item.itemNum > 0 && isFirst)
                        {
                            isFirst = false;
                            item.GetGameObject().GetComponent<UIToggle>().value = true;
                            SetCurrItem(item);
                        }
                    }
                }
                if (isFirst)
                {
                    SetBtnExpAdd1(true);
                    SetBtnExpAdd10(true);
                }

                itemParent.GetComponent<UIGrid>().Reposition();
            }

            if(mFirstUpdate)
            {
                mFirstUpdate = false;
                InitPanel(eidolonId, parentC);
            }
            
        }

        public void PressUpLeve1(GameObject go)
        {
            AddExp_(1);
        }

        /// <summary>
        /// Lv 1 targets the next level; any other value targets the hero's level.
        /// </summary>
        void AddExp_(int Lv)
        {
            if (CanAddEXP())
            {
                if (curExpItem.itemNum > 0)
                {
                    EidolonInfo eidolon = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
                    eidolonLevel = eidolon.GetLevel();

                    // The max check uses startLevel, while the hero cap uses the level just read.
                    // During a guide the cap tip is not shown, but the request is still blocked.
                    if (startLevel >= GlobalConfig.GetInstance().GetEidolonMaxLevel())
                    {
                        BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("awake_max_level_text"), true);
                        return;
                    }

                    if (eidolonLevel >= HeroManager.GetInstance().GetLevel())
                    {
                        if (!GuideManager.Instance.IsGuiding())
                        {
                            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("eidolon_level_not_more_hero"), true);
                        }
                         
                        return;
                    }

                    if (Lv == 1)
                    {
                        mNextLevel = eidolon.GetLevel() + Lv;
                    }
                    else
                    {
                        mNextLevel = HeroManager.GetInstance().GetLevel();
                    }

                    EidolonLevelExpConfig eidolonNextLevelExp = EidolonManager.GetInstance().GetEidolonLevelExpMapByKey(eidolon.GetQuality(), mNextLevel);
                    EidolonLevelExpConfig eidolonCurLevelExp = EidolonManager.GetInstance().GetEidolonLevelExpMapByKey(eidolon.GetQuality(), eidolon.GetLevel());
                    // The item count is the needed exp divided by the item's exp, rounded up, then
                    // capped at the stock. For example, needing 250 with 100-exp items gives 2
                    // remainder 50, so 3 items; with 2 in stock, 2 are sent.
                    mNextLevelNeedExpNum = eidolonNextLevelExp.GetExp() - eidolon.GetExp();

                    int upnum_ = 0;

                    upnum_ = (int)mNextLevelNeedExpNum / curExpItem.expNum;
                    if ((int)mNextLevelNeedExpNum % curExpItem.expNum != 0)
                    {
                        upnum_++;
                    }

                    if(upnum_ > curExpItem.itemNum)
                    {
                        upnum_ = curExpItem.itemNum;
                    }

                    // The request carries one material entry with the item type and count, plus
                    // the eidolon id; UseExpSuccess handles the reply.
                    JsonValue materials = JsonValue.Array();
                    JsonValue material = new JsonValue();
                    material.Add("type", curExpItem.type);
                    material.Add("num", upnum_);
                    materials.Add(material);

                            SocketNetCommand command = new SocketNetCommand(
                                                            mBehavior,
                                                            NetProtocol.WAREHOUSE_USE_MORE_EXPPOTION,
                                                            UseExpSuccess);
                            command.AddField("materials", materials);
                            command.AddField("eidolonId", mEidolonId);
                            SocketManager.GetInstance().Send(command);

                }
                else
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("no_enough_props"), true);
                }
            }
        }

        /// <summary>
        /// Returns -2 at max level, judged by startLevel, and -1 when the eidolon has reached the
        /// hero's level outside a guide. Otherwise it returns 0 when the stock cannot cover one
        /// level and 1 when it can. Unlike AddExp_, the hero cap is skipped during a guide, and
        /// curExpItem must already be set.
        /// </summary>
        int IsCanAddOneLv()
        {
            EidolonInfo eidolon = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
            eidolonLevel = eidolon.GetLevel();

            if (startLevel >= GlobalConfig.GetInstance().GetEidolonMaxLevel())
            {
                return -2;
            }

            if (!GuideManager.Instance.IsGuiding() && eidolonLevel >= HeroManager.GetInstance().GetLevel())
            {
                return -1;
            }

            mNextLevel = eidolon.GetLevel() + 1;

            EidolonLevelExpConfig eidolonNextLevelExp = EidolonManager.GetInstance().GetEidolonLevelExpMapByKey(eidolon.GetQuality(), mNextLevel);
            EidolonLevelExpConfig eidolonCurLevelExp = EidolonManager.GetInstance().GetEidolonLevelExpMapByKey(eidolon.GetQuality(), eidolon.GetLevel());
            mNextLevelNeedExpNum = eidolonNextLevelExp.GetExp() - eidolon.GetExp();

            int upnum_ = 0;

            upnum_ = (int)mNextLevelNeedExpNum / curExpItem.expNum;
            if ((int)mNextLevelNeedExpNum % curExpItem.expNum != 0)
            {
                upnum_++;
            }

            if (upnum_ > curExpItem.itemNum)
            {
                return 0;
            }

            return 1;
        }

        public void PressUpLeveMore(GameObject go)
        {
            AddExp_(0);
        }

        //请求升级经验
        private void UseExpSuccess(JsonValue json)
        {
            // Read before the new info replaces it, so refresh_hero_prop can carry both the old
            // and the new props.
            EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);


            // A nonzero sc ends here with no change to the UI.
            if (json.Get("sc").GetInt() != 0)
            {
                return;
            }

            JsonValue josnEidolon = json.Get("eidolon");
            RewardInfo reward = new RewardInfo(json);

            eidolonLevel = josnEidolon.Get("level").GetInt();

            // The second argument is true when the level did not change.
            RewardManager.GetInstance().ProcessCurrency(reward, startLevel == eidolonLevel, false);
            if (reward.GetCostItems().Count == 0)
            {
                return;
            }

            // The count in the first cost item replaces the selected item's stock and its label.
            curExpItem.SetLabel(reward.GetCostItems()[0].GetNum());
            curExpItem.itemNum = reward.GetCostItems()[0].GetNum();

            EidolonInfo temp = new EidolonInfo();
            temp.Init(josnEidolon);

            EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", eidolonInfo.GetBattleProp().GetPropJson(), temp.GetBattleProp().GetPropJson());

            EidolonManager.GetInstance().AddEidolonInfo(temp);

            // The gain is taken before startLevel moves; going from 5 to 8 shows a tip for 3.
            // Other panels are then refreshed and the selection is checked again.
            if (startLevel != eidolonLevel)
            {
                int Lv = eidolonLevel - startLevel;
                startLevel = eidolonLevel;
                mParentC.ShowDetailInfo();
                EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel", temp.GetEidolonID());
                EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
                GameObject tipObj = BasicWidgetFactory.GetInstance().CreateEisolonLeveUpTip(Lv);
                FindObjBJUtility.SetObjParent(tipObj, FindObjBJUtility.panelParent);
                SetCurrItem(curExpItem);
            }



            // On every success the exp bar refreshes and InitPanel rebuilds the rows, which
            // selects again the first item that has stock.
            mParentC.ChangeSlider(temp.GetEidolonID());

          
            InitPanel(mEidolonId, mParentC);
        }

        /// <summary>
        /// With no stock both buttons are greyed. For results 1 and 0 the to-hero-level button is
        /// enabled, and the one-level button is greyed only for 0. Results -1 and -2 grey both.
        /// </summary>
        public void SetCurrItem(EidolonUseExpItemController curItem_)
        {
            curExpItem = curItem_;
            if(curExpItem.itemNum == 0)
            {
                SetBtnExpAdd1(true);
                SetBtnExpAdd10(true);
            }
            else
            {
                int result = IsCanAddOneLv();
                if (result == 1 || result == 0)
                {
                    SetBtnExpAdd10(false);
                    if(result == 0)
                    {
                        SetBtnExpAdd1(true);
                    }
                    else
                    {
                        SetBtnExpAdd1(false);
                    }
                    
                }
                else
                {
                    SetBtnExpAdd1(true);
                    SetBtnExpAdd10(true);
                }
            }
        }

        /// <summary>
        /// True means greyed: the grey sprite and the plain label show. Only the visuals change, so
        /// clicks still reach PressUpLeve1.
        /// </summary>
        void SetBtnExpAdd1(bool _flag)
        {
            if (_flag)
            {
                
                oneUp.GetComponent<UISprite>().spriteName = "btn_putong_hui";
            }
            else
            {
                oneUp.GetComponent<UISprite>().spriteName = "btn_putong";
            }

            expAddText_1.label.gameObject.SetActive(!_flag);
            mExpAddText_1_1.label.gameObject.SetActive(_flag);
        }

        void SetBtnExpAdd10(bool _flag)
        {
            if (_flag)
            {
                moreUp.GetComponent<UISprite>().spriteName = "btn_putong_hui";
            }
            else
            {
                moreUp.GetComponent<UISprite>().spriteName = "btn_putong";
            }

            expAddText_10.gameObject.SetActive(!_flag);
            mExpAddText_10_10.gameObject.SetActive(_flag);
        }
    }
}
