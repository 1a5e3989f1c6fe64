/*
 * Drives a panel that raises either an equipment piece or a medal to its next star level.
 * RefreshFusionView builds a fresh EquipFusionData for the given id and picks the equipment or
 * medal layout depending on whether a current equipment config exists. It then fills the star
 * labels, the current and next property lists, the material grid and the money cost, and
 * ShowMaxView switches to the maxed-out layout when no next star exists. Pressing the fusion
 * button checks max star, money and materials, records the owner's old info and sends one of two
 * socket requests. The success handler updates the managers from the reply, re-runs
 * RefreshFusionView with the returned id, invokes the registered callback and broadcasts refresh
 * events.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Base{
    public class EquipFusionView{
        /// <summary>
        /// Name of the prefab asset that Create instantiates through AssetBundleLoad.
        /// </summary>
        public const string EQUIP_FUSION_VIEW = "EquipIntensify_funsion_Obj";
        /// <summary>
        /// NGUI colour codes that RefreshCostInfo uses for the cost value: white when money
        /// suffices, red otherwise.
        /// </summary>
        private const string WIHITE = "FFFFFFFF";
        private const string RED = "FD7867FF";

        public GameObject curEquipContain;      //当前装备
        public GameObject nextEquipContain;     //下一级装备
        public GameObject doIntensifyBtn;       //进阶按钮
        public GameObject propItemObj;          //属性条目

        public UISprite costIcon;               //材料图标
        public UILabel costVal;                 //材料值
        public UILabel curStar;                 //当前星数
        public UILabel nextStar;                //下一级的星数
        public UILabel refineTip;               //强化提示

        /// <summary>
        /// Arrow sprites jiantou0 to jiantou3, one per row of next-level properties; the fixed size
        /// of 4 must match the loops in InitModel and RefreshProp.
        /// </summary>
        public UISprite[] jiantou = new UISprite[4];
        public BJLanguageTextPair[] texts = new BJLanguageTextPair[5];

        private UILabel mCurIntensifyLv;
        private UILabel mNextIntensifyLv;
        private UILabel mPropPR;
        private GameObject mCurProp;
        private GameObject mNextProp;

        private LSharpBehavior mBehavior;

        /// <summary>
        /// Fusion state for the item currently shown. It is replaced with a new instance on every
        /// RefreshFusionView and is read by the property, cost and button code, so none of those
        /// may run before the first refresh.
        /// </summary>
        private EquipFusionData mFusionData;

        private GameObject mEffectObj;      //闪光特效
        private GameObject costGrid;
        private GameObject mCostItem;
        private GameObject mPropItem;
        private GameObject mCoinObj;
        private GameObject mMedalBox;
        private GameObject mEquipBox;
        private GameObject mMaterialCostObj;
        private UILabel medalCurStarValue;
        private UILabel medalNextStarValue;

        /// <summary>
        /// Owner's advance level at index 0 and pithy level at index 1, captured by GetMasterValue
        /// before the equipment request and passed to ShowLevelUpMaster after success.
        /// </summary>
        private int[] mMaster = new int[2];

        private UILabel mCommonLevel1;
        private UILabel mCommonName;
        private UILabel mMaxLevelLabel;
        private KnapsackIconView mIconView;
        private KnapsackIconView mIconView1;
        /// <summary>
        /// Optional hook that runs after each successful equipment or medal fusion, once the view
        /// has been refreshed.
        /// </summary>
        private SystemDelegate.VoidDelegate mCallBack;
        /// <summary>
        /// Owner info captured by GetOldInfo before a request; the success handlers broadcast its
        /// battle props alongside the new ones in refresh_hero_prop, and only when the matching
        /// field is non-null.
        /// </summary>
        private HeroInfo mOldHeroInfo = null;
        private EidolonInfo mOldEidolonInfo = null;
        
        /// <summary>
        /// Order matters: InitModel looks up refineTip and doIntensifyBtn, which RefreshLabel and
        /// ListenerEvent then use.
        /// </summary>
        public EquipFusionView(LSharpBehavior behavior){//LSharpBehavior 可以得到其他
            mBehavior = behavior;
            InitModel();
            RefreshLabel();
            ListenerEvent();
        }

        /// <summary>
        /// Instantiates the prefab, parents it under parent through NGUIUtility, and returns the
        /// EquipFusionView controller that BaseBehavior finds on it; the caller must still call
        /// RefreshFusionView to fill it.
        /// </summary>
        public static EquipFusionView Create(GameObject parent){
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(EQUIP_FUSION_VIEW);
            NGUIUtility.SetParentToIdentity(obj, parent);
            EquipFusionView ctrl = BaseBehavior.GetControllerObj<EquipFusionView>(obj);
            return ctrl;
        }

        /// <summary>
        /// Resolves every widget by its name in the prefab through mBehavior; later methods
        /// dereference these fields without null checks.
        /// </summary>
        private void InitModel(){
            for(int i = 0; i < 4; i++){
                jiantou[i] = mBehavior.GetSprite("jiantou" + i);
            }
            mIconView = mBehavior.GetCtrl("IconBox").GetComponent<KnapsackIconView>();
            mIconView1 = mBehavior.GetCtrl("IconBox1").GetComponent<KnapsackIconView>();
            mCommonLevel1 = mBehavior.GetLabel("CommonLevel1");
            mCommonName = mBehavior.GetLabel("CommonName");
            mCoinObj = mBehavior.GetCtrl("EquipIntensify_cost_obj");
            mMaterialCostObj = mBehavior.GetCtrl("material_Cost_bg");
            mMedalBox = mBehavior.GetCtrl("Medal_box");
            mEquipBox = mBehavior.GetCtrl("Equip_box");
            curEquipContain = mBehavior.GetCtrl("EquipIntensify_CurEquip_Obj");
            nextEquipContain = mBehavior.GetCtrl("EquipIntensify_NextEquip_Obj");
            doIntensifyBtn = mBehavior.GetCtrl("EquipIntensify_DoFusion_Btn");

            costIcon = mBehavior.GetSprite("EquipIntensify_CostIcon_Sprite");
            costVal = mBehavior.GetLabel("EquipIntensify_CostVal_Label");

            mCurIntensifyLv = mBehavior.GetLabel("EquipIntensify_Cur_Step");
            mNextIntensifyLv = mBehavior.GetLabel("EquipIntensify_Next_Step");
            mPropPR = mBehavior.GetLabel("EquipInteneify_propPR");
            mCurProp = mBehavior.GetCtrl("EquipIntensify_Cur_Props");
            mNextProp = mBehavior.GetCtrl("EquipIntensify_Next_Props");

            costGrid = mBehavior.GetCtrl("EquipIntensify_cost_grid");

            mCostItem = mBehavior.GetCtrl("Cost_Info_Item");
            curStar = mBehavior.GetLabel("EquipIntensify_Cur_Star");
            nextStar = mBehavior.GetLabel("EquipIntensify_Next_Star");
            mPropItem = mBehavior.GetCtrl("EquipmentTip_IntensifyProp_Obj");
            refineTip = mBehavior.GetLabel("refineTip");
            medalCurStarValue = mBehavior.GetLabel("Medal_Cur_Star_Value");
            medalNextStarValue = mBehavior.GetLabel("Medal_Next_Star_Value");

            mBehavior.GetLabel("star_max_level_label").text = LanguageManager.GetInstance().GetText("reached_max_starlevel_label");
        }

        private void RefreshLabel(){
            refineTip.text = LanguageManager.GetInstance().GetText("equip_refine_tip");
        }

        private void ListenerEvent(){
            // Assigning onClick replaces any earlier handler on the button rather than adding to
            // it.
            UIEventListener.Get(doIntensifyBtn).onClick = OnFusion;
        }

        public void SetCallBack(SystemDelegate.VoidDelegate callBack){
            mCallBack = callBack;
        }

        /// <summary>
        /// equipId can name either an equipment piece or a medal: a non-null current equipment
        /// config selects the equipment layout, otherwise the medal layout is used. RefreshProp
        /// runs first, then each branch sets names, levels and hard-coded positions and fills the
        /// cost only when a next-level config exists. ShowMaxView runs last, so the max-star layout
        /// overrides the visibility set here.
        /// </summary>
        public void RefreshFusionView(string equipId){
            mFusionData = new EquipFusionData();
            mFusionData.RefreshFusionInfo(equipId);
            RefreshProp();
            if (mFusionData.GetCurEquipConfig() != null) {
                mMedalBox.SetActive(false);
                mEquipBox.SetActive(true);
                // The same id is looked up as a hero equipment to read its step, name and icon;
                // both icon views are given the same equipment id.
                HeroEquipmentInfo curEquipInfo = HeroManager.GetInstance().GetHeroInfoById(equipId);
                this.mCommonLevel1.text = "LV." + curEquipInfo.GetStep().ToString();
                this.mCommonName.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackName(curEquipInfo.GetEquipmentId()));
                mIconView.Refresh(curEquipInfo.GetEquipmentId(), false);
                mIconView1.Refresh(curEquipInfo.GetEquipmentId(), false);
                // Positions for the equipment layout; the medal branch sets its own values for the
                // same six widgets, so both branches must keep moving every widget.
                mCurProp.transform.localPosition = new Vector3(-27f, -10f, 0f);
                mNextProp.transform.localPosition = new Vector3(373f, -10f, 0f);
                refineTip.transform.localPosition = new Vector3(-2f, -239f, 0f);
                doIntensifyBtn.transform.localPosition = new Vector3(-15f, -320f, 0f);
                mMaterialCostObj.transform.localPosition = new Vector3(-21f, -125f, 0f);
                mCoinObj.transform.localPosition = new Vector3(181f, -351f, 0f);
                if (mFusionData.GetNextEquipConfig() != null) {
                    RefreshCostInfo(mFusionData.GetNextEquipConfig().GetFunsionCostInfo());
                }
            } else {
                mMedalBox.SetActive(true);
                mEquipBox.SetActive(false);
                // Name and level are written only when a current medal star config exists;
                // otherwise the labels keep their previous text.
                if (mFusionData.GetCurMedalStarConfig() != null) {
                    this.mCommonName.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackName(mFusionData.GetCurMedalStarConfig().GetId()));
                    this.mCommonLevel1.text = "LV." + MedalManager.GetInstance().GetMedalInfoById(equipId).GetLevel().ToString();
                }
                mCurProp.transform.localPosition = new Vector3(72f, 189f, 0f);
                mNextProp.transform.localPosition = new Vector3(321f, 189f, 0f);
                refineTip.transform.localPosition = new Vector3(-50f, -137f, 0f);
                doIntensifyBtn.transform.localPosition = new Vector3(-25f,-295f,0f);
                mMaterialCostObj.transform.localPosition = new Vector3(-31f,-33f,0f);
                mCoinObj.transform.localPosition = new Vector3(-51f,-234f,0f);
                if (mFusionData.GetNextMedalStarConfig() != null) {
                    RefreshCostInfo(mFusionData.GetNextMedalStarConfig().GetCostInfo());
                }
            }
            ShowMaxView();
        }



        /// <summary>
        /// 刷新属性
        /// </summary>
        public void RefreshProp(){
            // Equipment shows star strings built by BJUtility.CreateStar with the xx| pattern. At
            // the last level, the next star row is hidden and its text is set for zero stars.
            // Medals instead show plain star numbers in the medal value labels.
            if (mFusionData.GetCurEquipConfig() != null) {
                this.curStar.text = BJUtility.CreateStar(this.mFusionData.GetCurEquipConfig().GetStar(), "xx|");
                if (mFusionData.GetNextEquipConfig() != null) {
                    this.nextStar.text = BJUtility.CreateStar(this.mFusionData.GetNextEquipConfig().GetStar(), "xx|");
                    this.curStar.gameObject.SetActive(true);
                    this.nextStar.gameObject.SetActive(true);
                } else {
                    nextStar.text = BJUtility.CreateStar(0, "xx|");
                    this.curStar.gameObject.SetActive(true);
                    this.nextStar.gameObject.SetActive(false);
                }
                medalCurStarValue.gameObject.SetActive(false);
                medalNextStarValue.gameObject.SetActive(false);
            } else {
                // With no next medal config, only the next value is hidden; the current value
                // keeps whatever visibility it had before.
                if (mFusionData.GetNextMedalStarConfig() != null) {
                    medalNextStarValue.text = mFusionData.GetNextMedalStarConfig().GetStar().ToString();
                    this.medalNextStarValue.gameObject.SetActive(true);
                    this.medalCurStarValue.gameObject.SetActive(true);
                } else {
                    this.medalNextStarValue.gameObject.SetActive(false);
                }
                if (mFusionData.GetCurMedalStarConfig() != null) {
                    medalCurStarValue.text = mFusionData.GetCurMedalStarConfig().GetStar().ToString();
                }
                this.curStar.gameObject.SetActive(false);
                this.nextStar.gameObject.SetActive(false);
            }
            
            // Old property rows are removed before both lists are rebuilt from the mPropItem
            // template; repositionNow asks each UIGrid to lay out the new rows again.
            DestoryChild(mCurProp);
            DestoryChild(mNextProp);
            List<KeyValuePair<string, string>> curAdditive = mFusionData.GetCurAdditiveProp();
            List<KeyValuePair<string, string>>.Enumerator itr1 = curAdditive.GetEnumerator();
            while (itr1.MoveNext()){
                HeroIntensifyItemController.Create(mPropItem, mCurProp, itr1.Current.Key, itr1.Current.Value, string.Empty);
            }
            this.mCurProp.GetComponent<UIGrid>().repositionNow = true;
            List<KeyValuePair<string, string>> nextAdditive = mFusionData.GetNextAdditiveProp();
            // One arrow per next-level property, capped at four. With two next properties,
            // jiantou0 and jiantou1 show and jiantou2 and jiantou3 hide; rows past the fourth get
            // no arrow.
            for (int i = 0; i < 4;i++){
                if (i < mFusionData.GetNextAdditiveProp().Count){
                    jiantou[i].gameObject.SetActive(true);
                }else{
                    jiantou[i].gameObject.SetActive(false);
                }
            }
            List<KeyValuePair<string, string>>.Enumerator itr2 = nextAdditive.GetEnumerator();
            while (itr2.MoveNext()){
                HeroIntensifyItemController.Create(mPropItem, mNextProp, itr2.Current.Key, itr2.Current.Value, string.Empty);
            }
            this.mNextProp.GetComponent<UIGrid>().repositionNow = true;
        }


        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so childCount does not shrink
        /// inside the loop and indexing visits every child, while SetActive(false) hides each one
        /// at once. Children that are already inactive are skipped and stay in place.
        /// </summary>
        public void DestoryChild(GameObject parent){
            for (int i = 0; i < parent.transform.childCount; i++){
                GameObject go = parent.transform.GetChild(i).gameObject;
                if (go.activeSelf){
                    go.SetActive(false);
                    GameObject.Destroy(go);
                }
            }
        }

        /// <summary>
        /// Builds a KnapsackItem with type, offset and num set as given; in this file's cost code
        /// the offset holds the amount to spend.
        /// </summary>
        public static KnapsackItem Create(int type, int offset, int num) {
            KnapsackItem ctrl = new KnapsackItem();
            ctrl.SetItemType(type);
            ctrl.SetOffset(offset);
            ctrl.SetNum(num);
            return ctrl;
        }

        /// <summary>
        /// When IsMaxStar is true, the next-level column, the second icon, the arrow, the costs,
        /// the button and the tip are hidden. The current column moves from x -124 to 89 and the
        /// icon from -240 to -34, and up_lv_max_obj appears. Otherwise every one of these is
        /// restored, so the method can be called repeatedly in either direction.
        /// </summary>
        public void ShowMaxView() {
            if (mFusionData.IsMaxStar()) {
                nextEquipContain.SetActive(false);
                mIconView1.gameObject.SetActive(false);
                mIconView.transform.localPosition = new Vector3(-34, 137f, 0);
                curEquipContain.transform.localPosition = new Vector3(89f, 42, 0);
                mBehavior.GetCtrl("next_to_sprite").SetActive(false);
                mMaterialCostObj.SetActive(false);
                mCoinObj.SetActive(false);
                costGrid.SetActive(false);
                doIntensifyBtn.SetActive(false);
                refineTip.gameObject.SetActive(false);
                mBehavior.GetCtrl("up_lv_max_obj").SetActive(true);
            } else {
                nextEquipContain.SetActive(true);
                mIconView1.gameObject.SetActive(true);
                curEquipContain.transform.localPosition = new Vector3(-124f, 42, 0);
                mIconView.transform.localPosition = new Vector3(-240, 137f, 0);
                mBehavior.GetCtrl("next_to_sprite").SetActive(true);
                mMaterialCostObj.SetActive(true);
                mCoinObj.SetActive(true);
                costGrid.SetActive(true);
                doIntensifyBtn.SetActive(true);
                refineTip.gameObject.SetActive(true);
                mBehavior.GetCtrl("up_lv_max_obj").SetActive(false);
            }
        }

        /// <summary>
        /// Only hides the children; they are not destroyed.
        /// </summary>
        public static void ClearOtherChild(GameObject parent) {
            for (int i = 0; i < parent.transform.childCount; i++) {
                GameObject go = parent.transform.GetChild(i).gameObject;
                go.SetActive(false);
            }
        }

        /// <summary>
        /// 刷新材料
        /// </summary>
        /// <param name="costInfo">Cost info.</param>
        public void RefreshCostMatInfo(RewardInfo costInfo){
            // The grid is cleared before the null check, so a null costInfo leaves it empty.
            BJUtility.ClearChild(costGrid);
            if(costInfo == null){
                return;
            }
            RefreshCostEquip();
            // Medal fusions that require extra medals get a leading entry. Its type is the current
            // medal id, its offset is the number the next star requires, and its num is the count
            // MedalManager returns as fusion material for that medal.
            if (this.mFusionData.GetCurMedalStarConfig() != null && this.mFusionData.GetNextMedalStarConfig().GetCostOrnamentNum() > 0) {
                KnapsackItem item = KnapsackItem.Create(this.mFusionData.GetCurMedalStarConfig().GetId(), this.mFusionData.GetNextMedalStarConfig().GetCostOrnamentNum(), MedalManager.GetInstance().GetFusionMaterialMedalByMedalId(this.mFusionData.GetCurMedalStarConfig().GetId()).Count);
                GameObject costObj = KnapsackItemController.Create(mCostItem, costGrid, item, false, false);
                KnapsackItemController itemCtrl = BaseBehavior.GetControllerObj<KnapsackItemController>(costObj);
                itemCtrl.SetColorKnapsackNum();
                // Clicking an entry opens the get-path panel for its item type; when that panel
                // exits, the count colouring is recomputed so it reflects any change in holdings.
                UIEventListener.Get(costObj).onClick = delegate (GameObject go) {
                    GetPathPanelController.Create(itemCtrl.GetItem().GetItemType()).SetExitCallBack(delegate {
                        itemCtrl.SetColorKnapsackNum();
                    });
                };
            }
            foreach (KnapsackItem info in costInfo.GetCostItems())
            {
                // Entries of item type 1001 are left out of the grid; RefreshCostInfo shows the
                // first cost item separately in costVal and costIcon.
                if(info.GetItemType() == 1001){
                    continue;
                }
                GameObject costObj = KnapsackItemController.Create(mCostItem, costGrid, info, false, false);
                KnapsackItemController itemCtrl = BaseBehavior.GetControllerObj<KnapsackItemController>(costObj);
                itemCtrl.SetColorNumFormatWithKnapsackNum();
                UIEventListener.Get(costObj).onClick = delegate (GameObject go) {
                    GetPathPanelController.Create(itemCtrl.GetItem().GetItemType()).SetExitCallBack(delegate {
                        itemCtrl.SetColorNumFormatWithKnapsackNum();
                    });
                };
            }
            this.costGrid.GetComponent<UIGrid>().repositionNow = true;
        }

        public void RefreshCostEquip(){
        }


        /// <summary>
        /// At max star, it only reapplies the max layout and leaves the grid and cost label
        /// untouched. Otherwise it rebuilds the material grid and shows the first cost item's
        /// offset as the price. For example, an offset of 500 with too little money becomes
        /// [FD7867FF]500[-]. That item's type is used as the icon sprite name.
        /// </summary>
        private void RefreshCostInfo(RewardInfo costInfo){
            if (mFusionData.IsMaxStar()){
                ShowMaxView();
                return;
            }
            RefreshCostMatInfo(costInfo);

            if (costInfo != null && costInfo.GetCostItems().Count > 0){
                string costVstr = costInfo.GetCostItems()[0].GetOffset().ToString();
                // 如果金额足够
                if (!mFusionData.IsNotEnoughMoney()){
                    costVstr = GetColorStr(WIHITE, costVstr);
                }else{
                    costVstr = GetColorStr(RED, costVstr);
                }
                costVal.text = costVstr;
                costIcon.spriteName = costInfo.GetCostItems()[0].GetItemType().ToString();
            }
        }

        /// <summary>
        /// Wraps str in an NGUI colour tag, for example GetColorStr(WIHITE, "20") gives
        /// [FFFFFFFF]20[-].
        /// </summary>
        public static string GetColorStr(string color, string str){
            return "[" + color + "]" + str + "[-]";
        }



        /// <summary>
        /// IsFusion returns true when fusion is blocked, after showing a tip. A null equipment
        /// config means a medal, which is sent as ON_FUSION_ORNAMENT. Otherwise the owner's levels
        /// are captured when an owner exists, and ON_FUSION_EQUIPMENT is sent with the item id and
        /// owner id; replies go to SuccessFusion or DoFail.
        /// </summary>
        public void OnFusion(GameObject go){
            GetOldInfo();
            if (IsFusion()){
                return;
            }
            if (this.mFusionData.GetCurEquipConfig() == null) {
                OnFusionMedal();
                return;
            }
            if (this.mFusionData.GetRoleId() != 0) {
                GetMasterValue(this.mFusionData.GetRoleId());
            }
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_FUSION_EQUIPMENT, SuccessFusion, DoFail);
            command.AddField("id", mFusionData.GetCurEquipId());
            command.AddField("charactorId", mFusionData.GetRoleId());
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Only server code 4017 produces a tip here; any other failure code returns without a
        /// message.
        /// </summary>
        public void DoFail(JsonValue json){
            int sc = json.Get("sc").GetInt();
            if (sc == 4017){
                WeakTipController.Create(LanguageManager.GetInstance().GetText("coin_or_goods_not_enough_tip"), true);
                return;
            }
        }

        /// <summary>
        /// Failures go to the shared MedalErrorCode.OnFail handler instead of DoFail.
        /// </summary>
        public void OnFusionMedal() {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_FUSION_ORNAMENT, SuccessFusionMedal, MedalErrorCode.OnFail);
            command.AddField("id", mFusionData.GetCurEquipId());
            command.AddField("charactorId", mFusionData.GetRoleId());
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Currency from the reply is applied first. If the medal has an owner whose id matches the
        /// current hero's character id, the reply is read as that hero; otherwise it is read as an
        /// eidolon under the eidolon key. The updated medal under ornament is stored, and its id
        /// re-drives RefreshFusionView, so mFusionData reflects the new star before the callback
        /// and events run.
        /// </summary>
        private void SuccessFusionMedal(JsonValue json) {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            if (this.mFusionData.GetRoleId() != 0) {
                if (this.mFusionData.GetRoleId() == HeroManager.GetInstance().GetHeroInfo().GetCharactorId()) {
                    HeroInfo heroInfo = new HeroInfo(json);
                    HeroManager.GetInstance().HeroInfoPropChange(heroInfo);
                    if (mOldHeroInfo != null) {
                        EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", mOldHeroInfo.GetBattleProp().GetPropJson(), heroInfo.GetBattleProp().GetPropJson());
                    }
                } else {
                    EidolonInfo info = new EidolonInfo();
                    info.Init(json.Get("eidolon"));
                    if (mOldEidolonInfo != null) {
                        EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", mOldEidolonInfo.GetBattleProp().GetPropJson(), info.GetBattleProp().GetPropJson());
                    }
                    EidolonManager.GetInstance().ChangeEidolonInfo(info);
                }
            }
            JsonValue medalJson = json.Get("ornament");
            MedalInfo medalInfo = new MedalInfo();
            medalInfo.Init(medalJson);
            MedalManager.GetInstance().UpdateMedalInfo(medalInfo);
            this.RefreshFusionView(medalInfo.GetId());
            if (mCallBack != null) {
                mCallBack();
            }
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
            // The event carries the owner id, which is 0 when the item has no owner.
            EventNotificationCenter.GetInstance().Broadcast<int>("hero_model_chang_equipment", mFusionData.GetRoleId());
        }

        /// <summary>
        /// Owner id 0 captures nothing. An id equal to the current hero's character id selects the
        /// hero; any other id is looked up as an eidolon id.
        /// </summary>
        private void GetOldInfo() {
            if (mFusionData.GetRoleId() != 0) {
                if (mFusionData.GetRoleId() == HeroManager.GetInstance().GetHeroInfo().GetCharactorId()) {
                    mOldHeroInfo = HeroManager.GetInstance().GetHeroInfo();
                } else {
                    mOldEidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mFusionData.GetRoleId());
                }
            }
        }

        /// <summary>
        /// Owner handling matches SuccessFusionMedal, except that here the eidolon is stored before
        /// its props are broadcast. The built EidolonInfo is kept for the handbook event at the
        /// end. The equipment under the equipment key is stored and re-drives the view, and
        /// ShowLevelUpMaster then receives the owner id together with the levels captured before
        /// the request.
        /// </summary>
        private void SuccessFusion(JsonValue json){
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            EidolonInfo info = null;
            if (mFusionData.GetRoleId() != 0) {
                if (mFusionData.GetRoleId() == HeroManager.GetInstance().GetHeroInfo().GetCharactorId()) {
                    HeroInfo heroInfo = new HeroInfo(json);
                    HeroManager.GetInstance().HeroInfoPropChange(heroInfo);
                    if (mOldHeroInfo != null) {
                        EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", mOldHeroInfo.GetBattleProp().GetPropJson(), heroInfo.GetBattleProp().GetPropJson());
                    }
                } else {
                    info = new EidolonInfo();
                    info.Init(json.Get("eidolon"));
                    EidolonManager.GetInstance().ChangeEidolonInfo(info);
                    if (mOldEidolonInfo != null) {
                        EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", mOldEidolonInfo.GetBattleProp().GetPropJson(), info.GetBattleProp().GetPropJson());
                    }
                }
            }

            JsonValue equipmentJson = json.Get("equipment");
            HeroEquipmentInfo equipmentInfo = new HeroEquipmentInfo(equipmentJson);
            HeroManager.GetInstance().ChangeEquipmentProp(equipmentInfo);
            this.RefreshFusionView(equipmentInfo.GetId());
            if (mCallBack != null) {
                mCallBack();
            }
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
            EventNotificationCenter.GetInstance().Broadcast<int>("hero_model_chang_equipment", mFusionData.GetRoleId());
            ShowMaxView();
            if (this.mFusionData.GetRoleId() != 0) {
                new HeroEquipmentPutOffAction().ShowLevelUpMaster(this.mFusionData.GetRoleId(), mMaster[0], mMaster[1]);
            }
            if (info != null) {
                EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel", info.GetEidolonID());
            }
        }

        /// <summary>
        /// 金钱不够
        /// 材料不够
        /// </summary>
        public bool IsFusion(){
            // Checks run in the order max star, money, materials and stop at the first failure, so
            // at most one tip appears per press.
            if (mFusionData.IsMaxStar()){
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("starmaxlevel_label"), true);
                return true;
            }
            if (mFusionData.IsNotEnoughMoney()){
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackNotEnoughTip(1001, true)), true);
                return true;
            }
            if(mFusionData.IsNotEnoughMat()){
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("coin_or_goods_not_enough_tip"), true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The stored values are read by SuccessFusion; OnFusion calls this only when an owner
        /// exists, the same condition SuccessFusion checks before using them.
        /// </summary>
        public void GetMasterValue(int roleId) {
            mMaster[0] = HeroManager.GetInstance().GetHeroAdvanceLevel(roleId);
            mMaster[1] = HeroManager.GetInstance().GetHeroPithyLevel(roleId);
        }
    }
}
