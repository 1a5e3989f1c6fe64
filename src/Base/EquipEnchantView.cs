/*
 * Drives the equipment enchant panel. Refresh loads an equipment id into an EquipEnchantData
 * model, and ShowView then redraws the level, the current and next property lists, the experience
 * bar and the cost slots from that model. Cost slots and the one-key tip both pass material
 * choices to OnEnchantNet, which sends the enchant request over the socket. SuccessEnchant stores
 * the returned equipment, currency and owner stats and calls Refresh again, so the view is redrawn
 * from the updated model; FailEnchant also refreshes. mEnchantCallBack sends each success on to an
 * open one-key tip and is cleared when that tip closes.
 */
namespace Base
{
    using UnityEngine;
    using System.Collections.Generic;

    public class EquipEnchantView
    {
        /// <summary>
        /// Prefab name that Create passes to AssetBundleLoad.
        /// </summary>
        public const string ENCHANT_VIEW = "EquipEnchantViewObj";
        /// <summary>
        /// Shown in the experience label instead of "current/max" once the model reports the
        /// maximum level.
        /// </summary>
        public const string ENCHANT_MAX_SIGN = "Max";
        private UILabel mExpSliderLab;
        private UISlider mExpSlider;
        private UILabel mLvLab;
        private UIButton mOneKeyBtn;
        private GameObject mCurPropObj;
        private GameObject mNextPropObj;
        private GameObject mCostGoodsObj;
        private GameObject mCostItem;
        private UILabel mTipLab;
        private UILabel mCommonLevel1;
        private UILabel mCommonName;
        private LSharpBehavior mBeh;
        /// <summary>
        /// Created lazily by OnOneKeyEnchant and set back to null by its close callback, so a new
        /// tip is built after each close.
        /// </summary>
        private EquipmentEnchantOnekeyTip mOneKeyTip = null;
        /// <summary>
        /// Holds the open one-key tip's Refresh method, and SuccessEnchant calls it with the new
        /// equipment id so the tip redraws after each enchant. It is null whenever no tip is open.
        /// </summary>
        private SystemDelegate.StringDelegate mEnchantCallBack = null;

        /// <summary>
        /// Cost slots keyed by cost type. They are kept across refreshes, so each type's slot is
        /// created once and after that is only refreshed.
        /// </summary>
        private Dictionary<int, EquipEnchantCostItem> mCostItems = new Dictionary<int, EquipEnchantCostItem>();
        private EquipEnchantData mData = new EquipEnchantData();
        /// <summary>
        /// The order matters: controls must be looked up before the click listener is attached to
        /// the one-key button.
        /// </summary>
        public EquipEnchantView(LSharpBehavior lsbeh)
        {
            this.mBeh = lsbeh;
            InitModel();
            ListenerEvent();
        }
        void InitModel()
        {
            mCommonLevel1 = mBeh.GetLabel("CommonLevel1");
            mCommonName = mBeh.GetLabel("CommonName");
            this.mExpSliderLab = mBeh.GetLabel("SliderLab");
            this.mExpSlider = mBeh.GetSlider("ExpSlider");
            this.mLvLab = mBeh.GetLabel("Enchant_Lv_Lab");
            this.mOneKeyBtn = mBeh.GetButton("EnChant_OneKey_Btn");
            this.mCurPropObj = mBeh.GetCtrl("Enchant_CurProp_Obj");
            this.mNextPropObj = mBeh.GetCtrl("Enchant_NextProp_Obj");
            this.mCostGoodsObj = mBeh.GetCtrl("Enchant_Cost_Objs");
            this.mCostItem = mBeh.GetCtrl("Cost_Info_Item");
            this.mTipLab = mBeh.GetLabel("Enchant_AddExp_Tip");
        }
        void ListenerEvent()
        {
            UIEventListener.Get(this.mOneKeyBtn.gameObject).onClick = OnOneKeyEnchant;
        }
        /// <summary>
        /// Instantiates the prefab under parent and returns the controller bound to it; callers
        /// then call Refresh with an equipment id.
        /// </summary>
        public static EquipEnchantView Create(GameObject parent)
        {
            GameObject temple = AssetBundleLoad.Instance.CreateGameObject(ENCHANT_VIEW);
            NGUIUtility.SetParent(temple, parent);
            EquipEnchantView self = BaseBehavior.GetControllerObj<EquipEnchantView>(temple);
            return self;
        }
        /// <summary>
        /// The model is reloaded first so that ShowView and the header labels read the new
        /// equipment. The header keeps its old text when HeroManager has no entry for the id.
        /// </summary>
        public void Refresh(string equipId)
        {
            mData.RefreshData(equipId);
            HeroEquipmentInfo info = HeroManager.GetInstance().GetHeroInfoById(equipId);
            if (info != null)
            {
                mCommonLevel1.text = "LV." + info.GetStep();
                mCommonName.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackName(info.GetEquipmentId()));
            }
            ShowView();
        }
        public void ShowView()
        {
            mLvLab.text = string.Format(LanguageManager.GetInstance().GetText("player_level_label"), mData.GetLv());
            RefreshProps();
            // The result of GetExpPrecent(-1) becomes the bar's fill; RefreshRrogress instead
            // passes a real experience amount to preview a gain.
            RefershProgress(mData.GetExpPrecent(-1));
            RefreshCosts();
        }

        /// <summary>
        /// Adds a slot for each cost type not seen before and refreshes every listed type; slots
        /// for types no longer listed are left as they are. Each new slot reports a chosen material
        /// to RefreshRrogress and sends its enchant requests through OnEnchantNet.
        /// </summary>
        void RefreshCosts()
        {
            foreach (KeyValuePair<int, int> item in mData.GetCostInfo())
            {
                if (!mCostItems.ContainsKey(item.Key))
                {
                    EquipEnchantCostItem addItem = EquipEnchantCostItem.Create(mCostGoodsObj);
                    mCostItems[item.Key] = addItem;
                    mCostItems[item.Key].SetAddCallBack(RefreshRrogress);
                    mCostItems[item.Key].SetEnchantNetCallBack(OnEnchantNet);
                }
                mCostItems[item.Key].Refresh(item.Key);
            }
            // Reposition lays out any newly added slots in the grid right away.
            mCostGoodsObj.GetComponent<UIGrid>().Reposition();
        }
        /// <summary>
        /// Previews the experience that a material of costType adds. For example, a bar at 0.7 plus
        /// a material worth 0.4 of the level gives 1.1, which reaches 1, so the slot's OnEnchant is
        /// triggered and the bar does not move. A bar at 0.7 plus 0.2 simply moves to 0.9.
        /// </summary>
        void RefreshRrogress(int costType)
        {
            int addVal = mData.GetCostExp(costType);
            float preVal = mData.GetExpPrecent(addVal);
            float precentVal = this.mExpSlider.value + preVal;
            TipAddExp(addVal);
            if (precentVal >= 1 && mCostItems.ContainsKey(costType))
            {
                mCostItems[costType].OnEnchant(null, false);
            }
            else
            {
                RefershProgress(precentVal);
            }
        }

        /// <summary>
        /// Shows "+val" as a floating label for half a second; nothing is shown at max level.
        /// </summary>
        void TipAddExp(int val)
        {
            if (mData.IsMaxLv())
            {
                return;
            }
            mTipLab.text = "+" + val.ToString();
            mTipLab.gameObject.SetActive(true);
            TweenPosition tween = mTipLab.GetComponent<TweenPosition>();
            if (tween != null)
            {
                // When the tween ends, the label is hidden and the tween disabled, so the next
                // call starts from a reset, inactive state.
                tween.SetOnFinished(delegate
                {
                    mTipLab.gameObject.SetActive(false);
                    tween.enabled = false;
                });
                tween.duration = 0.5f;
                tween.ResetToBeginning();
                tween.PlayForward();
            }
            else
            {
                // Without a tween the label is hidden at once, so no tip stays on screen.
                mTipLab.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// At max level the bar is full and labelled Max whatever precenVal is; otherwise the bar
        /// takes precenVal and the label shows current and level-max experience.
        /// </summary>
        void RefershProgress(float precenVal)
        {
            if (mData.IsMaxLv())
            {
                this.mExpSlider.value = 1;
                this.mExpSliderLab.text = ENCHANT_MAX_SIGN;
            }
            else
            {
                this.mExpSlider.value = precenVal;
                this.mExpSliderLab.text = mData.GetCurLvExp() + "/" + mData.GetCurLvMaxExp();
            }
        }

        void RefreshProps()
        {
            RefrehCurProps();
            RefreshNextProps();
        }
        void RefrehCurProps()
        {
            // Children are cleared before rebuilding so that repeated refreshes do not stack
            // duplicate rows; repositionNow makes the grid lay them out on its next update.
            BJUtility.PurgeChildren(mCurPropObj, false, false);
            foreach (KeyValuePair<string, string> item in mData.GetCurProps())
            {
                BattlePropItem propItem = BattlePropItem.Create(mCurPropObj);
                propItem.Refresh(item.Key, item.Value);
            }
            mCurPropObj.GetComponent<UIGrid>().repositionNow = true;
        }
        void RefreshNextProps()
        {
            BJUtility.PurgeChildren(mNextPropObj, false, false);
            foreach (KeyValuePair<string, string> item in mData.GetNextProps())
            {
                BattlePropItem propItem = BattlePropItem.Create(mNextPropObj);
                propItem.Refresh(item.Key, item.Value);
            }
            mNextPropObj.GetComponent<UIGrid>().repositionNow = true;
        }
        /// <summary>
        /// Shows a tip and stops when the equipment is at max level or the model says it cannot
        /// level up. Otherwise it opens or reuses the tip, points the tip's enchant action at
        /// OnEnchantNet and stores the tip's Refresh as the success callback.
        /// </summary>
        public void OnOneKeyEnchant(GameObject go)
        {
            if (mData.IsMaxLv())
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("Equip_Enchant_MaxLv"), true);
                return;
            }

            if (!mData.IsEnoughUpgrade())
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("Equip_Enchant_Cannot_LvUp"), true);
                return;
            }
            if (mOneKeyTip == null)
            {
                mOneKeyTip = EquipmentEnchantOnekeyTip.Create();
            }
            mOneKeyTip.Refresh(mData.GetEquipId());
            // Closing the tip clears both references, so SuccessEnchant stops calling into a
            // closed tip.
            mOneKeyTip.SetCloseCallBack(delegate
            {
                mOneKeyTip = null;
                mEnchantCallBack = null;
            });
            mOneKeyTip.SetEnchantCallBack(OnEnchantNet);
            mEnchantCallBack = mOneKeyTip.Refresh;
        }

        /// <summary>
        /// data is the materials payload and is forwarded unchanged in the request. At max level no
        /// request is sent and the view is refreshed instead.
        /// </summary>
        public void OnEnchantNet(JsonValue data)
        {
            if (mData.IsMaxLv())
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("Equip_Enchant_MaxLv"), true);
                Refresh(mData.GetEquipId());
                return;
            }
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_EQUIP_ENCHANT, SuccessEnchant, FailEnchant);
            command.AddField("charactorId", mData.GetRole());
            command.AddField("id", mData.GetEquipId());
            command.AddField("materials", data);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// The equipment is rebuilt from the reply's "equipment" field and stored in HeroManager
        /// before currency is processed and the view refreshed.
        /// </summary>
        void SuccessEnchant(JsonValue json)
        {
            //刷新道具
            HeroEquipmentInfo info = new HeroEquipmentInfo(json.Get("equipment"));
            HeroManager.GetInstance().ChangeEquipmentProp(info);
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            Refresh(info.GetId());
            // A role id of 0 skips all owner updates. Any other id is compared with the player
            // hero's character id, and an id that does not match is treated as an eidolon.
            int roleId = mData.GetRole();

            if (roleId != 0)
            {
                // The broadcast reads the old battle stats from HeroManager before
                // HeroInfoPropChange stores the new ones, so listeners receive both old and new
                // values; swapping the two steps would send the new stats twice.
                if (roleId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    //刷新界面
                    EventNotificationCenter.GetInstance().Broadcast("refresh_hero_prop", HeroManager.GetInstance().GetHeroInfo().GetBattleJson(), new HeroInfo(json).GetBattleJson());
                    HeroInfo heroInfo = new HeroInfo(json);
                    HeroManager.GetInstance().HeroInfoPropChange(heroInfo);
                }
                else
                {
                    EidolonInfo newInfo = new EidolonInfo();
                    newInfo.Init(json.Get("eidolon"));
                    //刷新界面
                    EventNotificationCenter.GetInstance().Broadcast("refresh_hero_prop", EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(roleId).GetBattleProp().GetPropJson(), newInfo.GetBattleProp().GetPropJson());
                    EidolonManager.GetInstance().ChangeEidolonInfo(newInfo);
                    EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel",newInfo.GetEidolonID());
                    EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
                }
            }

            if (mEnchantCallBack != null)
            {
                mEnchantCallBack(info.GetId());
            }
        }
        /// <summary>
        /// Status code HAS_HIGHEST_LEVEL_STEP gets the max-level tip and any other failure a
        /// generic one; both cases refresh so the view matches the stored state.
        /// </summary>
        void FailEnchant(JsonValue json)
        {
            if (json.Get("sc").GetInt() == NetStatusCode.HAS_HIGHEST_LEVEL_STEP)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("Equip_Enchant_MaxLv"), true);
            }
            else
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("Equip_Enchant_Fail"), true);
            }
            Refresh(mData.GetEquipId());
        }
    }
}
