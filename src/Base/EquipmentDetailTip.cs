/*
 * Drives the equipment detail popup for two kinds of item: hero equipment, found through
 * HeroManager, and medals, found through MedalManager. Nearly every method checks HeroManager
 * first and falls back to the medal path. Create instantiates and parents the prefab, and the
 * constructor binds widgets and button listeners; the caller must then call Init(equipId) before
 * any button can work on the item. Init fills the sample, the suit or medal extra block, the
 * summed property list and the upgrade notification icon. The dress, take-off and train actions
 * each end the panel through mRoot.End once they finish. Guide readiness is turned off while the
 * panel is built and turned back on two frames after its open animation ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace Base{
    /// <summary>
    /// Built by BaseBehavior.GetControllerObj around the panel's LSharpBehavior; each sub-block
    /// controller field below is created lazily and then reused.
    /// </summary>
    public class EquipmentDetailTip{
        private GameObject mSampleObj;
        private GameObject mBaseProp;
        private GameObject mIntensifyObj;
        private GameObject mMedalExtraObj;
        private GameObject mSuitObj;
        private GameObject mDressSite;
        private GameObject mDressBtn;
        private GameObject mGetoffBtn;
        private GameObject mAdvSite;
        private GameObject mPropObj;
        private GameObject mSellBtn;
        private GameObject mEnchantPropSite;

        private UILabel mTitle;
        private UIComponent mRoot;
        private LSharpBehavior mBehavior;
        private EquipmentBasicProp mBasicProp;
        private EquipmentStarProp mIntensifyProp;
        private EquipmentEnchantProp mEnchantProp;
        private HeroEquipSample mSampleCtr;
        private HeroEquipSuitTip mSuitTipCtr;
        
        private MedalExtraProp mExtraProp;
        public const string EQUIP_DETAIL_TIP = "EquipmentTipPanel";
        private string mEquipId;

        private EquipIntensifyView mIntensifyView;
        private EquipFusionView mFusionView;
        private EquipEnchantView mEnchantView;

        private GameObject mEquipTrainBtn;
        private UILabel mEquipTrainLabel;

        private GameObject mPropGrid;
        private GameObject mPropItem;

        /// <summary>
        /// Holds 0 unless Create is given a nonzero id; passed on to EquipTrainController.Create
        /// when training is opened.
        /// </summary>
        public int mEidolonId;

        private ItemPriceConfig itemConfig;

        /// <summary>
        /// Holds an EquipmentTipState value as an int; RefreshState only redraws medal blocks while
        /// it equals TIP_BASIC.
        /// </summary>
        public int mState = (int)EquipmentTipState.TIP_BASIC;

        public GameObject mNotifTipIcon;

        /// <summary>
        /// InitModel must run before ListenerEvent, because the listeners attach to the widgets it
        /// looks up.
        /// </summary>
        public EquipmentDetailTip(LSharpBehavior behavior){
            mBehavior = behavior;

            // Readiness stays false until SetGuidePause flips it after the open animation.
            GuidePause.SetReady(mBehavior.gameObject, false);

            InitModel();

            mState = (int)EquipmentTipState.TIP_BASIC;
            ListenerEvent();
        }

        public void ListenerEvent(){
            UIEventListener.Get(mDressBtn).onClick = OnOpenList;
            UIEventListener.Get(mGetoffBtn).onClick = OnGetOff;
            UIEventListener.Get(mEquipTrainBtn).onClick = OnClickTrain;

            // Keyed by this panel's instance ID, so when the panel resumes the notification icon
            // is recomputed for the current item.
            mRoot.AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());
            mBehavior.GetComponent<UIComponent>().openAction.onFinish.Add(new EventDelegate(delegate() {
                mBehavior.StartCoroutine(SetGuidePause());
                return; 
            })); 
            // The train button only stays visible while the static flag is set; OnClickTrain
            // clears the flag again.
            if(!EquipTrainController.isOnAndTrain){
                mEquipTrainBtn.SetActive(false);
            }
        }

        /// <summary>
        /// Waits two frames after the open animation before marking the panel ready for the guide.
        /// </summary>
        private IEnumerator SetGuidePause() {
            yield return 0;
            yield return 0;
            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        /// <summary>
        /// Opens training for the same eidolon and item, clears the static flag, then closes this
        /// panel.
        /// </summary>
        private void OnClickTrain(GameObject go){

            EquipTrainController.Create(mEidolonId, mEquipId);
            EquipTrainController.isOnAndTrain = false;
            mRoot.End();
        }

        private void OnResume(GameObject go){
            SetTip();
        }

        /// <summary>
        /// Shows the icon only for hero equipment whose step is below the player level and whose
        /// next step's first cost entry is in the bag. For example, at player level 30, step 30
        /// hides it, while step 29 checks the cost of step 30. Medals and unknown ids always hide
        /// it.
        /// </summary>
        private void SetTip(){
            int level = HeroManager.GetInstance().GetLevel();
            HeroEquipmentInfo info = HeroManager.GetInstance().GetHeroInfoById(mEquipId);
            if (info != null) {
                if(info.GetStep() >= level){
                    mNotifTipIcon.SetActive(false);
                    return;
                }
                // Copies the item with its step raised by one, only to read the next step's config
                // and cost.
                HeroEquipmentInfo mInfo = new HeroEquipmentInfo(info.GetId(), info.GetEquipmentId(), info.GetStep() + 1, info.GetExtraProp(), info.GetUpgradeLevel());
                if (KnapsackManager.GetInstance().IsItemEnough(mInfo.GetEquipmentStepConfig().GetCostInfo()[0])) {
                    mNotifTipIcon.SetActive(true);
                    return;
                }
            }
            mNotifTipIcon.SetActive(false);
        }

        /// <summary>
        /// Widgets are found by name, so these strings must match the prefab. The notification icon
        /// and dress site start hidden; RefreshDressBtns reveals the dress site.
        /// </summary>
        private void InitModel(){
            mRoot = mBehavior.GetComponent<UIComponent>();
    
            mTitle = mBehavior.GetLabel("EquipmentTip_Title_Lab");
            mTitle.text = LanguageManager.GetInstance().GetText("HeroInfo_EquipmentTitle_Label");

            mPropGrid = mBehavior.GetCtrl("PropGrid");
            mPropItem = mBehavior.GetCtrl("prop_item_obj");
            
            mSellBtn = mBehavior.GetCtrl("EquipmentTip_sellEquip_btn");

            mSampleObj = mBehavior.GetCtrl("Equip_Sample_site");
            mBaseProp = mBehavior.GetCtrl("Equip_BaseProp_Site");
            mIntensifyObj = mBehavior.GetCtrl("Equip_Intensify_site");
            mMedalExtraObj = mBehavior.GetCtrl("Medal_Extra_Obj");
            mSuitObj = mBehavior.GetCtrl("EquipmentTip_SuitSite_Obj");

            mDressSite = mBehavior.GetCtrl("EquipmentTip_dress_site");
            mDressBtn = mBehavior.GetCtrl("EquipmentTip_dress_btn");
            mGetoffBtn = mBehavior.GetCtrl("EquipmentTip_getoff_btn");

            mEquipTrainBtn = mBehavior.GetCtrl("EquipmentTip_train_btn");
            mEquipTrainLabel = mBehavior.GetLabel("EquipmentTip_train_btn_lab");

            mNotifTipIcon = mBehavior.GetCtrl("out_opbtn_notif_icon");
            mNotifTipIcon.SetActive(false);
            mEquipTrainLabel.text = LanguageManager.GetInstance().GetText("Intensify_Inactive_Lab");

            mAdvSite = mBehavior.GetCtrl("EquipmentTip_adv_site");
            mPropObj = mBehavior.GetCtrl("EquipmentTip_Prop_Obj");

            mEnchantPropSite = mBehavior.GetCtrl("Equip_Enchant_site");

            mDressSite.SetActive(false);
        }

        public void OnDestroy(){
        }

        /// <summary>
        /// An eidolonId of 0 leaves the field at its default of 0.
        /// </summary>
        public static EquipmentDetailTip Create(int eidolonId = 0){ 
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(EQUIP_DETAIL_TIP);
            NGUIUtility.SetParent(obj, FindObjBJUtility.panelParent.gameObject);
            EquipmentDetailTip ctr = BaseBehavior.GetControllerObj<EquipmentDetailTip>(obj);

            if(eidolonId != 0){
                ctr.mEidolonId = eidolonId; 
            }
            return ctr;
        }

        /// <summary>
        /// mEquipId must be set first because every refresh reads it. Hero equipment gets the suit
        /// block and medals get the extra-property block.
        /// </summary>
        public void Init(string equipId){
            
            mEquipId = equipId;

            if (HeroManager.GetInstance().GetHeroInfoById(equipId) != null) {
                RefreshSuitProp();
            } else {
                RefreshExtraProp();
            }
            RefreshSample();
            ShowProps();
            SetTip();
        }

        /// <summary>
        /// Merges several property maps by key with AddProp and adds one grid item per resulting
        /// key. Hero equipment sums step base props, fusion props for its star and enchant props
        /// for its enchant level. Medals sum their level and star props. An id that is neither adds
        /// nothing.
        /// </summary>
        public void ShowProps() {
            if(HeroManager.GetInstance().GetHeroInfoById(mEquipId) != null){
                HeroEquipmentInfo info = HeroManager.GetInstance().GetHeroInfoById(mEquipId);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                HeroEquipmentStepConfig stepConfig = info.GetEquipmentStepConfig();
                dic = AddProp(dic, stepConfig.GetBasePropInfo().GetPropMap());

                HeroEquipFusionConfig fusionConfig = HeroManager.GetInstance().GetFusionConfig(info.GetEquipmentId(), info.GetStar());
                dic = AddProp(dic, fusionConfig.GetExtraProp().GetPropMap());

                EquipmentEnchantConfig enchantConfig = HeroManager.GetInstance().GetEquipEnchantConfig(info.GetEquipmentCategroyInt(), info.GetEnchantLv());
                dic = AddProp(dic, enchantConfig.GetBattleProp().GetPropMap());

                foreach (KeyValuePair<string, string> item in dic){
                    HeroBasePropItemController.Create(mPropItem, mPropGrid, item.Key, item.Value);
                }
            }
            else if (MedalManager.GetInstance().GetMedalInfoById(mEquipId) != null) {
                MedalInfo info = MedalManager.GetInstance().GetMedalInfoById(mEquipId);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                MedalLevelConfig levelConfig = info.GetCurLevelConfig();
                dic = AddProp(dic, levelConfig.GetBasePropInfo().GetPropMap());

                MedalStarConfig starConfig = info.GetCurStarConfig();
                dic = AddProp(dic, starConfig.GetBasePropInfo().GetPropMap());

                foreach (KeyValuePair<string, string> item in dic){
                    HeroBasePropItemController.Create(mPropItem, mPropGrid, item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// Mutates and returns TotalDic. A new key keeps its string as is; a key already present
        /// has both values int.Parse'd and summed, so those values must be integer strings or a
        /// FormatException is thrown. Example: {atk:"10"} plus {atk:"5", hp:"3"} gives {atk:"15",
        /// hp:"3"}.
        /// </summary>
        private Dictionary<string, string> AddProp(Dictionary<string, string> TotalDic, Dictionary<string, string> dic){
            foreach (KeyValuePair<string, string> item in dic){
                if(TotalDic.ContainsKey(item.Key))
                    TotalDic[item.Key] = (int.Parse(TotalDic[item.Key]) + int.Parse(item.Value)).ToString();
                else
                    TotalDic[item.Key] = item.Value;
            }
            return TotalDic;
        }

        /// <summary>
        /// Only hero equipment gets an enchant block; it is created under the enchant site once and
        /// refreshed with the current id on each call.
        /// </summary>
        public void RefreshEnchant(){
            if(HeroManager.GetInstance().GetHeroInfoById(mEquipId) != null){
                if(mEnchantProp == null){
                    mEnchantProp = EquipmentEnchantProp.Create(mEnchantPropSite);
                }
                mEnchantProp.Refresh(mEquipId);
            }
        }

        public void RefreshLockObj(){

        } 

        /// <summary>
        /// Reveals the dress buttons and refreshes the basic and star blocks only if they were
        /// already created.
        /// </summary>
        public void RefreshDressBtns(){
            mDressSite.SetActive(true);
            if(mBasicProp != null){
                mBasicProp.RefreshAdvProp();
            }

            if(mIntensifyProp != null){
                mIntensifyProp.RefreshPithyProp();
            }
        }

        /// <summary>
        /// mSampleCtr comes from RefreshSample, so Init must run first. mSuitTipCtr exists only for
        /// hero equipment, which is why the suit call is guarded. The sell button's click is
        /// replaced with the caller's delegate.
        /// </summary>
        public void ShowUnDress(UIEventListener.VoidDelegate voidDelegate){
                mSellBtn.SetActive(true);
                mSampleCtr.OnUnDress();
                UIEventListener.Get(mSellBtn).onClick = voidDelegate;
            if (HeroManager.GetInstance().GetHeroInfoById(mEquipId) != null) {
                mSuitTipCtr.ShowUnDress();
            }
        }

        /// <summary>
        /// Counts other items of the same category that could replace this one. With none, it shows
        /// a short tip and stops. Otherwise it opens the list panel for that category and wearer,
        /// and ends this panel from the list's callback.
        /// </summary>
        public void OnOpenList(GameObject go){

            if (HeroManager.GetInstance().GetHeroInfoById(mEquipId) != null) {
                HeroEquipmentInfo equip = HeroManager.GetInstance().GetHeroInfoById(mEquipId);
                Dictionary<string, HeroEquipmentInfo> infos = HeroManager.GetInstance().GetTotalEquipInfo();
                int replacementCount = 0;
                foreach (HeroEquipmentInfo item in HeroManager.GetInstance().SortHeroEquipmentData(infos)) {
                    if (item.GetEquipmentCategroyInt() == equip.GetEquipmentCategroyInt() && item.GetId() != equip.GetId()) {
                        replacementCount++;
                        continue;
                    }
                }
                if (replacementCount == 0) {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("none_equipment_to_dress"), true);
                    return;
                }
                int role = HeroManager.GetInstance().FindRoleByEquip(mEquipId);
                EquipmentListPanelController ctr = EquipmentListPanelController.Create(equip.GetEquipmentCategroyInt(), role);
                ctr.SetCallBack(delegate(){
                    mRoot.End();
                });
            } else {
                int replacementCount = 0;
                MedalInfo info = MedalManager.GetInstance().GetMedalInfoById(mEquipId);
                List<MedalInfo> list = MedalManager.GetInstance().GetMedalInBag();
                foreach (MedalInfo item in list) {
                    // Exp medals are never counted as replacements.
                    if (item.GetConfig().GetIsExp()) {
                        continue;
                    }
                    if (item.GetCategroyInt() == info.GetCategroyInt() && item.GetId() != info.GetId()) {
                        replacementCount++;
                        continue;
                    }
                }
                if (replacementCount == 0) {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("none_equipment_to_dress"), true);
                    return;
                }
                int role = MedalManager.GetInstance().FindRoleByEquip(mEquipId);
                // The medal category is passed shifted by 4, while the hero branch passes its
                // category unchanged.
                EquipmentListPanelController ctr = EquipmentListPanelController.Create(info.GetCategroyInt() + 4, role);
                ctr.SetCallBack(delegate(){
                    mRoot.End();
                });
            }
        }

        public void OnInfoBtn(UnityEngine.GameObject go){
            mState = (int)EquipmentTipState.TIP_BASIC;
            RefreshState();
        }

        /// <summary>
        /// Resolves the wearer from whichever manager knows the id. The bool passed to
        /// GetOffEquipment is true when the id is not hero equipment, so medals go down the medal
        /// path. The panel ends in the completion callback.
        /// </summary>
        public void OnGetOff(GameObject go){

            int role = -1;
            if (HeroManager.GetInstance().GetHeroInfoById(mEquipId) != null) {
                role = HeroManager.GetInstance().FindRoleByEquip(mEquipId);
            } else {
                role = MedalManager.GetInstance().FindRoleByEquip(mEquipId);
            }

            HeroEquipmentPutOffAction action = new HeroEquipmentPutOffAction();
            action.InitGetOffAction(mEquipId, role, delegate() {
                mRoot.End();
            });
            action.GetOffEquipment(HeroManager.GetInstance().GetHeroInfoById(mEquipId) == null);
        }

        public void OnExit(){
            mRoot.End();
        }

        /// <summary>
        /// The extra block's panel depth is aligned to the root panel's depth once, at creation,
        /// and later calls only re-Init it.
        /// </summary>
        public void RefreshExtraProp() {
            if (mExtraProp == null) {
                mExtraProp = MedalExtraProp.Create(mMedalExtraObj);

                NGUIUtility.AdjustPanelDepth(mMedalExtraObj, mRoot.GetPanel().depth, false);
            }
            mExtraProp.Init(mEquipId);
        }

        public void RefreshStarProp() {
            if (mIntensifyProp == null) {
                mIntensifyProp = EquipmentStarProp.Create(mIntensifyObj);
            }
            mIntensifyProp.Init(mEquipId);
        }

        public void RefreshBaseProp() {
            if (mBasicProp == null) {
                mBasicProp = EquipmentBasicProp.Create(mBaseProp);
            }
            mBasicProp.Init(mEquipId);
        }

        /// <summary>
        /// Like the other Refresh* builders, this creates its controller once under its site and
        /// re-Inits it with the current id on every call.
        /// </summary>
        public void RefreshSample() {
            if (mSampleCtr == null) {
                mSampleCtr = HeroEquipSample.Create(mSampleObj);
            }
            mSampleCtr.Init(mEquipId);
        }

        /// <summary>
        /// Besides Init, the suit tip also refreshes its name text and marks pieces already worn.
        /// </summary>
        public void RefreshSuitProp() {
            if (HeroManager.GetInstance().GetHeroInfoById(mEquipId) != null) {
                if(mSuitTipCtr == null){
                    mSuitTipCtr = HeroEquipSuitTip.Create(mSuitObj);
                }
                mSuitTipCtr.Init(mEquipId);
                mSuitTipCtr.RefreshNameText();
                mSuitTipCtr.ShowAlardyDressedEquips();
            }
        }

        /// <summary>
        /// Walks keys from Count down to 1 and keeps non-null entries, so the keys must be exactly
        /// 1..Count, or the indexer throws KeyNotFoundException. Keys 1, 2 and 3 give the list [3,
        /// 2, 1].
        /// </summary>
        private List<HeroEquipmentInfo> GetRealList(Dictionary<int, HeroEquipmentInfo> infos){
            List<HeroEquipmentInfo> list = new List<HeroEquipmentInfo>();
            for (int i = infos.Count; i >=1; i--){
                if (infos[i]!=null)
                {
                    list.Add(infos[i]);
                }
            }
            return list;
        }

        /// <summary>
        /// For a medal in the basic state, this rebuilds the base, star and extra blocks. An id
        /// known to neither manager closes the panel. Hero equipment falls through with no change.
        /// </summary>
        public void RefreshState(){
            if(HeroManager.GetInstance().GetHeroInfoById(mEquipId) == null) {
                if(MedalManager.GetInstance().GetMedalInfoById(mEquipId) != null) {
                    if (mState == (int)EquipmentTipState.TIP_BASIC){
                        RefreshBaseProp();
                        RefreshStarProp();
                        RefreshExtraProp();
                    }
                    return;
                }
                OnExit();
                return;
            }
        }

        /// <summary>
        /// Hero equipment below quality 5 shows a tip, resets to the basic state, redraws and
        /// returns false. Quality 5 and above, medals and unknown ids return true.
        /// </summary>
        private bool CheckEquipCanFussion() {
            HeroEquipmentInfo info = HeroManager.GetInstance().GetHeroInfoById(mEquipId);
            if (info != null) {
                itemConfig = WarehouseManager.GetInstance().GetItemPriceConfig(info.GetEquipmentId());
                if(itemConfig.GetQuality() < 5){
                   WeakTipController.Create(LanguageManager.GetInstance().GetText("quality_5_can_fussion_tip"), true);
                    mState = (int)EquipmentTipState.TIP_BASIC;
                    RefreshState();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only for hero equipment, and only when three checks pass: the intensify
        /// guide condition is met or has no config, the step is below the player level, and the bag
        /// holds the next step's first cost. Medals and unknown ids return false.
        /// </summary>
        private bool IsCanAdv() {
            int level = HeroManager.GetInstance().GetLevel();
            HeroEquipmentInfo info = HeroManager.GetInstance().GetHeroInfoById(mEquipId);
            MedalInfo medalInfo = MedalManager.GetInstance().GetMedalInfoById(mEquipId);
            if (info != null) {
                
                NavigationStepData step = NavigationDataManager.instance.GetNavPathConfig(NavigationId.EquipIntensify);
                if (step != null && !GuideCondition.IsFulfil(step.conditionConfig, true)) {
                    return false;
                }
                
                if(info.GetStep() >= level){
                    return false;
                }

                HeroEquipmentInfo mInfo = new HeroEquipmentInfo(info.GetId(), info.GetEquipmentId(), info.GetStep() + 1, info.GetExtraProp(), info.GetUpgradeLevel());
                if (KnapsackManager.GetInstance().IsItemEnough(mInfo.GetEquipmentStepConfig().GetCostInfo()[0])) {
                    return true;
                }
                return false;
            } else if (medalInfo != null) {
                return false;
            }
            return false;
        }
    }
}
