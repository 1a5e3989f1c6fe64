/*
 * Drives the equipment training panel: it shows the player's hero or a chosen eidolon with its
 * model, lists every owned eidolon for switching, and lets one equipped item or medal be worked on
 * in one of three tabs: intensify, enchant or fusion. Setup runs through Create or the constructor
 * into InitStart, which caches the panel's controls, wires clicks, registers event listeners and
 * selects a first unit. Selecting a unit through OnClickItem or OnSelectItem loads its model and
 * puts its first filled slot into mEquipId. A selected item, or an equipment-change event, then
 * flows through InitEquipId and RefreshState, which reopens the tab that mState names. Each tab
 * handler creates its view on first use, keeps it, shows its own site and hides the other two, and
 * OnDestroy removes the listeners and restores the static flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    public class EquipTrainController
    {
        private UnityEngine.GameObject closeObj;

        private UnityEngine.GameObject mPropChangeParent;

        private UnityEngine.GameObject equipmentSite;

        private UnityEngine.GameObject modelParentObj;

        private UnityEngine.GameObject mDressOneBtn;

        private UnityEngine.GameObject mIntensifyBtn;
        private UnityEngine.GameObject mInfoBtn;
        private UnityEngine.GameObject mFusionBtn;
        private UnityEngine.GameObject mFusionSite;
        private UnityEngine.GameObject mEnchantSite;
        private UnityEngine.GameObject mEnchantBtn;
        private UnityEngine.GameObject mAdvLockObj;
        private UnityEngine.GameObject mFusionLockObj;
        private UnityEngine.GameObject mEnchanLocktObj;

        private UnityEngine.GameObject mEnchantPropSite;
        private UnityEngine.GameObject mPreRoleItem;
        private UnityEngine.GameObject mNoneEquipObj;
        private UnityEngine.GameObject mAdvSite;
        private UnityEngine.GameObject mPropObj;

        private UILabel equipTrainLabel;
        private UILabel mNameLab;
        private UILabel mEidolonStepLab;
        private UISprite EquipIntensify_Detail_Obj;

        private UIGrid iconContainer;
        protected UIScrollView scrollView;

        private int mAdvLockId;
        private int mFusionLockId;
        private int eidolonId_;
        private int curId;

        //判断是否在出战队伍中
        protected int[] mRetEmbattles;

        private bool isRefresh_ = false;
        /// <summary>
        /// Set by Create so that the constructor skips InitStart; OnDestroy clears it again.
        /// </summary>
        public static bool isOnCreate = false;
        protected bool isSelectItem = false;
        protected bool mIsTalentStoryEnough = false;

        private EquipmentModelView mEquipModel;
        private HeroModelInfoBLL mModelBll;
        private EquipIntensifyView mIntensifyView;
        private EquipFusionView mFusionView;
        private EquipEnchantView mEnchantView;
        private EquipmentStarProp mIntensifyProp;
        private EquipmentEnchantProp mEnchantProp;
        /// <summary>
        /// Slot toggles for keys 1 to 6, filled in InitStart from controls named with those
        /// numbers. Equipment categories map straight to keys 1 to 4, and medal categories are
        /// shifted by 4, so medal category 2 uses key 6.
        /// </summary>
        private Dictionary<int, UIToggle> mEquipToggles = new Dictionary<int, UIToggle>();
        private HeroEquipSuitTip mSuitTipCtr;
        private HeroEquipSample mSampleCtr;
        private ItemPriceConfig itemConfig;
        private EquipIntensifyController mIntensifyCtrl;
        protected EmbattleDragItemCtrl dragCtrl;
        protected Embattle3DController mHandler3DCtrl;
        protected Dictionary<int, int> mSelectItemIndexs;
        /// <summary>
        /// Slot maps of the current unit, filled by OnClickItem. Equipment is keyed by category 1
        /// to 4 and medals by category 1 to 2.
        /// </summary>
        private Dictionary<int, HeroEquipmentInfo> mRoleEquips;
        private Dictionary<int, MedalInfo> mRoleMedals;
        protected UIEndlessList endlessList;

        private LSharpBehavior behavior_;

        /// <summary>
        /// Toggle key of the slot last picked by OnClickItem, using the same shifted numbering as
        /// mEquipToggles. It is also passed as the last argument to each eidolon icon's Refresh in
        /// OnInitItem.
        /// </summary>
        private int index = 1;

        private UIComponent mRoot;

        /// <summary>
        /// Open tab: 1 is intensify, 2 is enchant and 3 is fusion, as dispatched by RefreshState.
        /// The value persists when the item changes, so the same tab reopens for a new item.
        /// </summary>
        public int mState = 1;
        private bool mIsFirst = true;

        private bool isCanResume = true;
        public const int PROMOTE_PATH_ID = 10038;
        public const int NOW_SHADOW_ID = 70053;
        public const string ZCJ_JWX_EFFECT_PATH = "zcjwx_effect_f";
        /// <summary>
        /// Id of the equipment or medal being trained. It is looked up in both HeroManager and
        /// MedalManager to tell which kind it is. A null or empty value means no item, and IsNull
        /// then shows the empty placeholder.
        /// </summary>
        private string mEquipId;
        /// <summary>
        /// Both static flags are cleared in InitStart and set back to true in OnDestroy.
        /// </summary>
        public static bool isInfoView = true;
        public static bool isOnAndTrain = true;

        /// <summary>
        /// Caches the name and level labels. When the panel is not being built through Create, the
        /// full setup in InitStart runs here at once.
        /// </summary>
        public EquipTrainController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            UnityEngine.GameObject virtualBtn = behavior_.GetCtrl("virtualBtn");
			mNameLab = behavior_.GetLabel("eidolon_name_lab");
			mEidolonStepLab = behavior_.GetLabel("eidolon_name_step");
            if (!EquipTrainController.isOnCreate)
            {
                InitStart();
            }
        }

        /// <summary>
        /// Stores the ids before calling InitStart so that InitStart can open the requested item; a
        /// null equipId leaves any existing mEquipId in place. Ids up to 100 take the hero path and
        /// larger ones the eidolon path, the same split used by OnClickItem and OnSelectItem.
        /// </summary>
        private static void BaseInit(EquipTrainController controller, int eidolonId, string equipId)
        {
            controller.eidolonId_ = eidolonId;
            if (equipId != null)
            {
                controller.mEquipId = equipId;
            }
            controller.InitStart();
            controller.SetModleInfo(eidolonId);
            if (eidolonId <= 100)
            {
                controller.InitHeroInfo(eidolonId);
            }
            else
            {
                controller.InitInfo(eidolonId, true);
            }
        }

        public static EquipTrainController Create(int eidolonId, string equipId)
        {
            // Raising the flag first makes the constructor skip InitStart. BaseInit then runs it
            // once eidolonId_ and mEquipId are in place.
            isOnCreate = true;
            GameObject eidtrainGo = AssetBundleLoad.Instance.CreateGameObject("EquipmentTrainingPanel");
            EquipTrainController controller = BaseBehavior.GetControllerObj<EquipTrainController>(eidtrainGo);
            BaseInit(controller, eidolonId, equipId);
            return controller;
        }

        /// <summary>
        /// The order of setup matters. Controls are cached and click handlers wired before Init
        /// registers the event listeners. A first unit is selected only outside Create, because
        /// there BaseInit picks it. Next the tabs are set up for any preset item and its slot
        /// toggle is switched on, and the unit list is built last.
        /// </summary>
        private void InitStart()
        {
            mRoot = behavior_.GetComponent<UIComponent>();
            for (int i = 1; i < 7; i++)
            {
                mEquipToggles[i] = behavior_.GetCtrl(i.ToString()).GetComponent<UIToggle>();
            }

            isInfoView = false;
            mNoneEquipObj = behavior_.GetCtrl("NoneEquipObj");

			//pre
            mPreRoleItem = behavior_.GetCtrl("embattle_icon");



            mDressOneBtn = behavior_.GetCtrl("DressOneEquipBtn");
            closeObj = behavior_.GetCtrl("eidolon_info_close_sprite");
            mPropChangeParent = behavior_.GetCtrl("EidolonInfo_InfoModel_Obj");
            equipmentSite = behavior_.GetCtrl("equipment_site");
            modelParentObj = behavior_.GetCtrl("eidolon_info_info_model_obj_site");
            mEnchantPropSite = behavior_.GetCtrl("Equip_Enchant_site");
       
			equipTrainLabel = behavior_.GetLabel("equipTrain_Label");
            equipTrainLabel.text = LanguageManager.GetInstance().GetText("");
            EquipIntensify_Detail_Obj = behavior_.GetSprite("EquipIntensify_Detail_Obj");


            this.mAdvLockObj = behavior_.GetCtrl("EquipmentTip_adv_tab_Lock");
            this.mIntensifyBtn = behavior_.GetCtrl("EquipmentTip_adv_tab");
            this.mFusionBtn = behavior_.GetCtrl("EquipmentTip_fusion_tab");
            this.mFusionSite = behavior_.GetCtrl("EquipmentTip_Fusion_site");
            this.mFusionLockObj = behavior_.GetCtrl("EquipmentTip_fusion_tab_Lock");
            this.mEnchantSite = behavior_.GetCtrl("EquipmentTip_Enchant_site");
            this.mEnchantBtn = behavior_.GetCtrl("EquipmentTip_enchant_tab");
            this.mEnchanLocktObj = behavior_.GetCtrl("EquipmentTip_enchant_tab_Lock");
            iconContainer = behavior_.GetGrid("container");
            scrollView = behavior_.GetCtrl("scrollview").GetComponent<UIScrollView>();
            this.mAdvSite = behavior_.GetCtrl("EquipmentTip_adv_site");
            this.mPropObj = behavior_.GetCtrl("EquipmentTip_Prop_Obj");





            isOnAndTrain = false;
            // Each lock overlay shares the handler of its tab, so clicking a locked tab runs the
            // same checks as clicking the tab itself.
            UIEventListener.Get(closeObj).onClick = OnClose;
            UIEventListener.Get(mDressOneBtn).onClick = OnDressOne;
            UIEventListener.Get(mIntensifyBtn).onClick = OnIntensify;
            UIEventListener.Get(mAdvLockObj).onClick = OnIntensify;
            UIEventListener.Get(mFusionBtn).onClick = OnFusion;
            UIEventListener.Get(mFusionLockObj).onClick = OnFusion;
            UIEventListener.Get(mEnchantBtn).onClick = OnEnchant;
            UIEventListener.Get(mEnchanLocktObj).onClick = OnEnchant;
            mSelectItemIndexs = new Dictionary<int, int>();


            // The model data is refreshed here once, and InitHeroModel refreshes it again before
            // each hero model load.
            mModelBll = new HeroModelInfoBLL();
            mModelBll.RefreshData();


            Init();
            // Outside Create, the player's own hero is selected by default.
            if (isOnCreate == false)
                OnClickItem(HeroManager.GetInstance().GetHeroInfo().GetCharactorId());
            // With a preset item, InitEquipId sets up the enchant and fusion tab layout and the
            // lock overlays, and RefreshState reopens the current tab for that item.
            if (mEquipId != null)
            {
                InitEquipId();
                RefreshState();
            }

            // Switches on the slot toggle for the preset item: equipment by its category and
            // medals by category plus 4. When the id matches neither manager, no toggle changes.
            HeroEquipmentInfo heroInfo = HeroManager.GetInstance().GetHeroInfoById(mEquipId);
            MedalInfo medalInfo = MedalManager.GetInstance().GetMedalInfoById(mEquipId);
            if (heroInfo != null)
            {
                mEquipToggles[heroInfo.GetEquipmentCategroyInt()].value = true;
                mEquipToggles[heroInfo.GetEquipmentCategroyInt()].value = true;
            }
            else if (medalInfo != null)
            {
                mEquipToggles[medalInfo.GetCategroyInt() + 4].value = true;
                mEquipToggles[medalInfo.GetCategroyInt() + 4].value = true;
            }
            InitAllEidolonList();
        }

        private void OnDressOne(GameObject go)
        {
            // Does nothing until a unit has been selected. The nest view is fetched from the
            // object of the first slot toggle, and its detail tip is opened with a null argument.
            if (eidolonId_ != 0)
            {
                EquipmentNestView controller = BaseBehavior.GetControllerObj<EquipmentNestView>(mEquipToggles[1].gameObject);
                controller.OnTipDetail(null);
            }
        }

        public void InitEquipId()
        {
            // Enchant is hidden only for medals: the first branch runs for equipment and also for
            // an id found in neither manager. For a medal, the fusion tab moves from x -13 to x
            // -244, and if the enchant site is open the intensify toggle is switched on instead.
            if (HeroManager.GetInstance().GetHeroInfoById(mEquipId) != null || MedalManager.GetInstance().GetMedalInfoById(mEquipId) == null)
            {
                this.mEnchantBtn.gameObject.SetActive(true);
                this.mFusionBtn.transform.localPosition = new Vector3(-13, 0, 0);
            }
            else
            {
                this.mEnchantBtn.gameObject.SetActive(false);
                this.mFusionBtn.transform.localPosition = new Vector3(-244, 0, 0);
                if (mEnchantSite.activeSelf)
                {
                    this.mIntensifyBtn.GetComponent<UIToggle>().value = true;
                }
            }
            RefreshLockObj();
        }

        /// <summary>
        /// Each lock overlay is shown while its feature is still locked, and a missing navigation
        /// config counts as unlocked. Config 10019 gates intensify and config 10096 gates equipment
        /// fusion. Medal fusion is gated by player level instead: at level 29 with
        /// medalFusionUnlockLevel 30, the fusion lock shows. The checks here pass false as the
        /// second argument, while the tab handlers pass true.
        /// </summary>
        public void RefreshLockObj()
        {
            NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10019);
            if (data == null)
            {
                this.mAdvLockObj.SetActive(false);
            }
            else
            {
                this.mAdvLockObj.SetActive(!GuideCondition.IsFulfil(data.conditionConfig, false));
            }
            data = NavigationDataManager.instance.GetNavPathConfig(10096);
            if (data == null)
            {
                this.mFusionLockObj.SetActive(false);
            }
            else if (HeroManager.GetInstance().GetHeroInfoById(mEquipId) != null)
            {
                this.mFusionLockObj.SetActive(!GuideCondition.IsFulfil(data.conditionConfig, false));
            }
            else
            {
                this.mFusionLockObj.SetActive((HeroManager.GetInstance().GetHeroInfo().GetLevel() < GlobalConfig.GetInstance().medalFusionUnlockLevel));
            }
            this.mEnchanLocktObj.SetActive(!EquipEnchantData.IsUnlockEnchant(false));
        }


        /// <summary>
        /// Guards run in order: enchant unlock first, then a present item. Medals have no enchant
        /// tab, so a medal goes to OnIntensify, which sets mState to 1. Otherwise mState becomes 2,
        /// and the enchant view is created on first use and refreshed with the current id.
        /// </summary>
        private void OnEnchant(GameObject go)
        {
            if (!EquipEnchantData.IsUnlockEnchant(true))
            {
                return;
            }
            if (IsNull())
            {
                return;
            }
            if (MedalManager.GetInstance().GetMedalInfoById(mEquipId) != null)
            {
                OnIntensify(this.mIntensifyBtn);
                return;
            }
            mState = 2;
            this.mAdvSite.SetActive(false);
            this.mEnchantSite.SetActive(true);
            this.mFusionSite.SetActive(false);
            if (mEnchantView == null)
            {
                mEnchantView = EquipEnchantView.Create(this.mEnchantSite);
            }
            mEnchantView.Refresh(mEquipId);
        }

        /// <summary>
        /// Equipment must pass navigation config 10096 and the quality check in
        /// CheckEquipCanFussion. Anything else, whether a medal or an id in neither manager, is
        /// gated only by player level against medalFusionUnlockLevel, with a tip formatted with
        /// that level. mState becomes 3 only after the checks pass; on a quality failure,
        /// CheckEquipCanFussion has already switched to intensify.
        /// </summary>
        public void OnFusion(GameObject go)
        {
            if (IsNull())
            {
                return;
            }
            HeroEquipmentInfo heroInfo = HeroManager.GetInstance().GetHeroInfoById(mEquipId);
            if (heroInfo != null)
            {
                NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10096);
                if (data != null)
                {
                    if (!GuideCondition.IsFulfil(data.conditionConfig, true))
                    {
                        return;
                    }
                }


                if (!CheckEquipCanFussion())
                {
                    return;
                }
            }
            else if (HeroManager.GetInstance().GetHeroInfo().GetLevel() < GlobalConfig.GetInstance().medalFusionUnlockLevel)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(string.Format(LanguageManager.GetInstance().GetText("no_level"), GlobalConfig.GetInstance().medalFusionUnlockLevel), true);
                return;
            }
            this.mPropObj.SetActive(false);
            this.mAdvSite.SetActive(false);
            this.mEnchantSite.SetActive(false);
            this.mFusionSite.SetActive(true);
            mState = 3;
            if (mFusionView == null)
            {
                mFusionView = EquipFusionView.Create(this.mFusionSite);
            }
            mFusionView.RefreshFusionView(mEquipId);
        }


        /// <summary>
        /// Gated by navigation config 10019 when it exists. IsNull has already stopped null and
        /// empty ids, and the intensify view is created on first use and then refreshed with the
        /// current id.
        /// </summary>
        private void OnIntensify(GameObject go)
        {
            if (IsNull())
            {
                return;
            }
            NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10019);
            if (data != null)
            {
                if (!GuideCondition.IsFulfil(data.conditionConfig, true))
                {
                    return;
                }
            }
            mState = 1;
            this.mAdvSite.SetActive(true);
            this.mPropObj.SetActive(false);
            this.mEnchantSite.SetActive(false);
            this.mFusionSite.SetActive(false);
            if (mIntensifyView == null)
            {
                mIntensifyView = EquipIntensifyView.Create(this.mAdvSite);
            }
            if (mEquipId != null)
            {
                mIntensifyView.RefreshIntensifyView(mEquipId);
            }
        }
        /// <summary>
        /// Reopens the tab named by mState by switching its toggle on and then calling its handler
        /// directly, so the handler's guards run again for the current item. Any other mState value
        /// does nothing.
        /// </summary>
        public void RefreshState()
        {
            switch (mState)
            {
                case 1:
                    this.mIntensifyBtn.GetComponent<UIToggle>().value = true;
                    OnIntensify(this.mIntensifyBtn);
                    break;
                case 2:
                    this.mEnchantBtn.GetComponent<UIToggle>().value = true;
                    OnEnchant(this.mEnchantBtn);
                    break;
                case 3:
                    // For a low-quality item, CheckEquipCanFussion resets mState to 1 and
                    // re-enters RefreshState, which opens intensify. Returning here keeps the
                    // fusion toggle from being switched on afterwards.
                    if (!CheckEquipCanFussion())
                    {
                        return;
                    }
                    this.mFusionBtn.GetComponent<UIToggle>().value = true;
                    OnFusion(this.mFusionBtn);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only equipment is checked; medals and unknown ids pass. A quality below 4 fails: quality
        /// 3, for example, shows the tip, forces mState to 1 and, with an id present, redraws the
        /// intensify tab before returning false.
        /// </summary>
        private bool CheckEquipCanFussion()
        {
            HeroEquipmentInfo heroInfo = HeroManager.GetInstance().GetHeroInfoById(mEquipId);
            if (heroInfo != null)
            {
                itemConfig = WarehouseManager.GetInstance().GetItemPriceConfig(heroInfo.GetEquipmentId());
                if (itemConfig.GetQuality() < 4)
                {

                    WeakTipController.Create(LanguageManager.GetInstance().GetText("quality_5_can_fussion_tip"), true);
                    mState = 1;
                    if (mEquipId != null)
                    {
                        RefreshState();
                    }

                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// This field is separate from the local isFirst variables in OnClickItem and OnSelectItem.
        /// </summary>
        bool isFirst = true;
        /// <summary>
        /// Reloads the name, level and model only on the first call or when the id changes. Calling
        /// InitInfo(205) twice in a row does the work once.
        /// </summary>
        public void InitInfo(int id, bool isRefresh = false)
        {
            if (isFirst || eidolonId_ != id)
            {
                isFirst = false;
                eidolonId_ = id;
                GetInfo();
            }
        }
        /// <summary>
        /// Sorted owned eidolons that back list slots 1 and up; slot 0 is the hero.
        /// </summary>
        private List<EidolonInfo> eList_ = new List<EidolonInfo>();
        private void GetInfo()
        {
            // The name comes from the static config, so it is set even for a unit that has no
            // EidolonInfo entry. The level label and the equipment model change only when that
            // entry exists, so otherwise the previous level text stays.
            EidolonInfo info = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId_);
            EidolonConfig config = EidolonManager.GetInstance().GetEidolonConfig(eidolonId_);
            mNameLab.text = config.GetName();
            if (info != null)
                mEidolonStepLab.text = "LV." + info.GetLevel();

            string eidolonInfo = LanguageManager.GetInstance().GetText("player_level_label");

            if (info != null)
            {
                CreateEquipmentModel();
                mEquipModel.Refresh(eidolonId_);
                this.mEquipModel.HideName();
            }
        }

        /// <summary>
        /// Hero path, used for ids up to 100. Unlike InitInfo it always rebuilds, and it takes the
        /// name and level from the player and hero records rather than from the id passed in. It
        /// then refreshes the money panel.
        /// </summary>
        public void InitHeroInfo(int id)
        {
            eidolonId_ = id;
            this.CreateEquipmentModel();
            mEquipModel.Refresh(eidolonId_);
            this.mEquipModel.HideName();
            mNameLab.text = PlayerInfo.GetInstance().GetName();
            mEidolonStepLab.text = "LV." + HeroManager.GetInstance().GetHeroInfo().GetLevel();

            GameObject playerMoneyObj = behavior_.GetCtrl("playerMoney");
            PlayerMoneyController playerMoney = BaseBehavior.GetControllerObj<PlayerMoneyController>(playerMoneyObj);
            playerMoney.RefreshUnActiveObj();
        }

        /// <summary>
        /// Creates the model view on first use and reuses it afterwards, so InitLocalItems runs
        /// only at that first creation.
        /// </summary>
        private void CreateEquipmentModel()
        {
            if (mEquipModel == null)
            {
                this.mEquipModel = BaseBehavior.GetControllerObj<EquipmentModelView>(behavior_.GetCtrl("EquipmentModel"));
                mEquipModel.InitLocalItems();
            }
        }

        private void OnOnkDress()
        {
            int myId = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
            if (eidolonId_ != myId)
            {
                return;
            }
        }

        /// <summary>
        /// Each of the four EventNotificationCenter listeners added here is removed in OnDestroy.
        /// The OnResume listener is keyed by this behaviour's instance id.
        /// </summary>
        public void Init()
        {

            mRoot.AddEventListener("OnResume", OnResume, behavior_.gameObject.GetInstanceID().ToString());
            EventNotificationCenter.GetInstance().AddListener<JsonValue, JsonValue>("refresh_hero_prop", ShowPropChange);
            EventNotificationCenter.GetInstance().AddListener<string>("on_equipment_cilck", OnRefreshRight);
            EventNotificationCenter.GetInstance().AddListener<int>("equip_eidolon_clickItem", OnClickItem);
            EventNotificationCenter.GetInstance().AddListener<string>("Equipment_panel_equipment_change", OnCheckEquip);
        }

        /// <summary>
        /// On resume, switches the toggle of the current item back on so its tab redraws. The
        /// ContainsKey checks cover categories outside keys 1 to 6. When no item matches, the whole
        /// unit is selected again through OnClickItem.
        /// </summary>
        private void OnResume(GameObject go)
        {
            HeroEquipmentInfo heroInfo = HeroManager.GetInstance().GetHeroInfoById(mEquipId);
            MedalInfo medalInfo = MedalManager.GetInstance().GetMedalInfoById(mEquipId);

            if (heroInfo != null && mEquipToggles.ContainsKey(heroInfo.GetEquipmentCategroyInt()))
            {
                this.mEquipToggles[heroInfo.GetEquipmentCategroyInt()].value = true;
                mEquipToggles[heroInfo.GetEquipmentCategroyInt()].Start();
            }
            else if (medalInfo != null && mEquipToggles.ContainsKey(medalInfo.GetCategroyInt() + 4))
            {
                this.mEquipToggles[medalInfo.GetCategroyInt() + 4].value = true;
                mEquipToggles[medalInfo.GetCategroyInt() + 4].Start();
            }
            else
            {
                this.OnClickItem(eidolonId_);
            }
        }

        /// <summary>
        /// Handles a click on an equipment slot. The tab layout and locks are recomputed even for
        /// an empty id, but RefreshState runs only when an item is present; for an empty id, IsNull
        /// has already shown the placeholder.
        /// </summary>
        private void OnRefreshRight(string equipId)
        {
            if (mEquipId != equipId)
            {
                this.mEquipId = equipId;
            }
            InitEquipId();
            if (!IsNull())
            {
                RefreshState();
            }
        }

        /// <summary>
        /// A guard with side effects. For a null or empty id it hides every tab site and the
        /// property object and shows the empty placeholder; otherwise it hides that placeholder.
        /// Callers use it both as a test and to draw the empty state.
        /// </summary>
        private bool IsNull()
        {
            if (mEquipId == string.Empty || mEquipId == null)
            {
                this.mAdvSite.SetActive(false);
                this.mPropObj.SetActive(false);
                this.mEnchantSite.SetActive(false);
                this.mFusionSite.SetActive(false);
                mNoneEquipObj.SetActive(true);
                return true;
            }
            mNoneEquipObj.SetActive(false);
            return false;
        }

        /// <summary>
        /// Restores the three static flags and removes the same four listeners that Init added.
        /// Removal matches because the same method groups on this instance are passed.
        /// </summary>
        public void OnDestroy()
        {
            isInfoView = true;
            isOnAndTrain = true;
            isOnCreate = false;
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue, JsonValue>("refresh_hero_prop", ShowPropChange);
            EventNotificationCenter.GetInstance().RemoveListener<string>("on_equipment_cilck", OnRefreshRight);
            EventNotificationCenter.GetInstance().RemoveListener<int>("equip_eidolon_clickItem", OnClickItem);
            EventNotificationCenter.GetInstance().RemoveListener<string>("Equipment_panel_equipment_change", OnCheckEquip);
        }

        /// <summary>
        /// Runs after the unit's equipment changes. The incoming id only identifies the category,
        /// and mEquipId is then replaced by whatever item now sits in that slot of the current
        /// unit. If a category 2 item was swapped, for example, mEquipId becomes the id now in slot
        /// 2. An empty slot, or an id found in neither manager, selects the unit again through
        /// OnClickItem.
        /// </summary>
        private void OnCheckEquip(string equipid)
        {
            mEquipId = equipid;
            HeroEquipmentInfo heroInfo = HeroManager.GetInstance().GetHeroInfoById(equipid);
            MedalInfo medalInfo = MedalManager.GetInstance().GetMedalInfoById(equipid);
            if (heroInfo != null)
            {
                Dictionary<int, HeroEquipmentInfo> strengths = HeroManager.GetInstance().GetEquipmentInfoById(eidolonId_);
                if (strengths[heroInfo.GetEquipmentCategroyInt()] == null)
                {
                    OnClickItem(eidolonId_);
                    return;
                }
                mEquipId = strengths[heroInfo.GetEquipmentCategroyInt()].GetId();
            }
            else if (medalInfo != null)
            {
                Dictionary<int, MedalInfo> strengths = MedalManager.GetInstance().GetRoleMedalDataByEidolonID(eidolonId_);
                if (strengths[medalInfo.GetCategroyInt()] == null)
                {
                    OnClickItem(eidolonId_);
                    return;
                }
                mEquipId = strengths[medalInfo.GetCategroyInt()].GetId();
            }
            else
            {
                OnClickItem(eidolonId_);
                return;
            }
            RefreshState();
        }

        /// <summary>
        /// Selects a unit: loads its info and model, then scans equipment keys 1 to 4 and, only if
        /// all are empty, medal keys 1 and 2, making the first filled slot current. For a unit with
        /// no equipment and a medal only in medal slot 2, mEquipId becomes that medal and index
        /// becomes 6. With nothing equipped, the none toggle is chosen and mEquipId is set to
        /// empty. An id of 0 is ignored, and a null equipment map stops before any slot is chosen.
        /// </summary>
        private void OnClickItem(int id)
        {
            if (id == 0)
                return;
            int eidolonId = id;
            if (eidolonId <= 100)
            {
                InitHeroInfo(eidolonId);
            }
            else
            {
                InitInfo(eidolonId, true);
            }
            SetModleInfo(eidolonId);
            this.mEquipModel.Refresh(eidolonId);
            mRoleEquips = HeroManager.GetInstance().GetEquipmentInfoById(eidolonId);
            if (mRoleEquips == null)
                return;

            bool isFirst = true;
            for (int i = 1; i <= 4; i++)
            {
                if (isFirst && (mRoleEquips[i]) != null)
                {
                    mEquipId = mRoleEquips[i].GetId();
                    index = mRoleEquips[i].GetEquipmentCategroyInt();
                    RefreshState();
                    isFirst = false;
                }
            }

            mRoleMedals = MedalManager.GetInstance().GetRoleMedalDataByEidolonID(eidolonId);

            for (int i = 1; i <= 2; i++)
            {
                if (isFirst && mRoleMedals != null && mRoleMedals[i] != null)
                {
                    mEquipId = mRoleMedals[i].GetId();
                    index = mRoleMedals[i].GetCategroyInt() + 4;
                    RefreshState();
                    isFirst = false;
                }
            }

            if (isFirst)
            {
                UIToggle noneToggle = behavior_.GetCtrl("none_equip").GetComponent<UIToggle>();
                noneToggle.value = true;
                noneToggle.Start();
                mEquipId = string.Empty;
                IsNull();
            }
            else
            {
                mEquipToggles[index].value = true;
                mEquipToggles[index].Start();
            }

            // InitInfo compares the incoming id with the value stored here before setting it
            // itself, so this final write only confirms the selection.
            eidolonId_ = eidolonId;
        }

        /// <summary>
        /// Public counterpart of OnResume that also handles the empty state. An empty id, or an id
        /// found in neither manager, selects the none toggle and shows the placeholder through
        /// IsNull.
        /// </summary>
        public void RefreshIcon()
        {
            UIToggle noneToggle = behavior_.GetCtrl("none_equip").GetComponent<UIToggle>();
            if (mEquipId == string.Empty)
            {
                noneToggle.value = true;
                noneToggle.Start();
                this.IsNull();
            }
            else
            {
                HeroEquipmentInfo heroInfo = HeroManager.GetInstance().GetHeroInfoById(mEquipId);
                if (heroInfo != null)
                {
                    mEquipToggles[heroInfo.GetEquipmentCategroyInt()].value = true;
                    mEquipToggles[heroInfo.GetEquipmentCategroyInt()].Start();
                }
                else
                {
                    MedalInfo medalInfo = MedalManager.GetInstance().GetMedalInfoById(mEquipId);
                    if (medalInfo != null)
                    {
                        mEquipToggles[medalInfo.GetCategroyInt() + 4].value = true;
                        mEquipToggles[medalInfo.GetCategroyInt() + 4].Start();
                    }
                    else
                    {
                        noneToggle.value = true;
                        noneToggle.Start();
                        this.IsNull();
                    }
                }
                noneToggle.value = false;
            }
        }


        /// <summary>
        /// 初始化主角
        /// </summary>
        /// <returns></returns>
        private IEnumerator InitHeroModel()
        {
            // All work happens in the first step, and the method then ends with yield break. The
            // hero model is built from the character id in the refreshed model data plus the
            // hero's fashion list, and is then scaled for UI display.
            BJUtility.PurgeChildren(modelParentObj);

            mModelBll.RefreshData();
			List<int> heroIdList = HeroManager.GetInstance().GetHeroInfo().GetFashions();
            int heroId = mModelBll.GetHeroCharactorId();
            HeroModel model = CharactorFactory.GetInstance().LoadHero(heroId, heroIdList, modelParentObj);
            CharactorFactory.GetInstance().AdaptToUIShow(model.gameObject);
            yield break;
        }

        /// <summary>
        /// Clears the model site and loads a new model. The player's own hero id takes the hero
        /// path, and any other id loads asynchronously. In the load callback, a unit whose config
        /// status is 2 and that has no EidolonInfo entry gets the effect added and its model turned
        /// into a black silhouette.
        /// </summary>
        public void SetModleInfo(int id)
        {
            this.curId = id;
            BJUtility.ClearChild(modelParentObj);
            if (id == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                GameManager.GetInstance().StartCoroutine(InitHeroModel());
            }
            else
            {
                GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(id,modelParentObj,
                                                         new SystemDelegate.LoadGODelegate(
                                                         (timerGo) =>
                                                         {
                                                             CharactorFactory.GetInstance().AdaptToUIShow(timerGo);
                                                             EidolonConfig eidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(id);
                                                             if (eidolonConfig.GetStatus() == 2)
                                                             {
                                                                 EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(id);
                                                                 if (eidolonInfo == null)
                                                                 {
                                                                     this.LoadEffectInHero();
                                                                     SetModelBlack(timerGo.transform);
                                                                 }
                                                             }
                                                         })));
            }
        }

        /// <summary>
        /// Loads the asset named by ZCJ_JWX_EFFECT_PATH and parents it under the model site;
        /// nothing is attached if either object is missing.
        /// </summary>
        public void LoadEffectInHero()
        {
            GameObject effectGo = AssetBundleLoad.Instance.CreateGameObject(ZCJ_JWX_EFFECT_PATH);
            if (effectGo != null)
            {
                if (modelParentObj != null)
                {
                    NGUIUtility.SetParent(effectGo, modelParentObj);
                }
            }
        }

        /// <summary>
        /// Walks only active objects, the root included, because GetComponentsInChildren is called
        /// with includeInactive set to false. Reading Renderer.material gives each renderer its own
        /// material instance, so the shader and black colour change only this model. Animators are
        /// disabled on descendants but not on the root, and objects carrying a particle system are
        /// deactivated.
        /// </summary>
        private void SetModelBlack(Transform t)
        {
            Transform[] xonentList = t.GetComponentsInChildren<Transform>(false);

            foreach (Transform t2 in xonentList)
            {
                Renderer r = t2.GetComponent<Renderer>();
                if (r != null)
                {
                    r.material.shader = Shader.Find("Galrotra/Unlit_Transparent_Color"); //常规对象身上
                    r.material.color = Color.black;
                }
                if (t2 != t)  //继续向下
                {
                    Animator ator = t2.GetComponent<Animator>();
                    if (ator != null)
                    {
                        ator.enabled = false;

                    }
                }
                ParticleSystem ps = t2.GetComponent<ParticleSystem>();
                if (ps != null)
                {
                    ps.gameObject.SetActive(false);
                }

            }
        }

        /// <summary>
        /// Slot 0 is kept for the player's hero, so the list length is the eidolon count plus one,
        /// with at least 5 slots. Two eidolons give a length of 3, raised to 5, and slots 3 and 4
        /// then become empty placeholders in OnInitItem.
        /// </summary>
        void InitAllEidolonList()
        {
            this.endlessList = behavior_.GetCtrl("icon_container").GetComponent<UIEndlessList>();
            // SortEidolon swaps in place, so it works on this new list rather than on the
            // manager's map.
            List<EidolonInfo> elist = new List<EidolonInfo>(EidolonManager.GetInstance().GetEidolonInfoMap().Values);
            eList_ = SortEidolon(elist);
            int lenth = eList_.Count + 1;
            endlessList.Init(OnInitItem, (lenth > 4 ? lenth : 5), mPreRoleItem);
        }

        /// <summary>
        /// Callback for each slot the endless list fills. Index 0 is the hero, indexes 1 to Count
        /// map to eList_[realIndex - 1], and higher indexes become placeholders. Every branch sets
        /// the icon, the placeholder and the highlight explicitly.
        /// </summary>
        void OnInitItem(GameObject itemObj, int realIndex)
        {
            UIToggle toggle = itemObj.GetComponent<UIToggle>();
            toggle.enabled = true;
            if (realIndex == 0)
            {

                itemObj.transform.Find("icon").gameObject.SetActive(true);
                itemObj.transform.Find("noneIcon").gameObject.SetActive(false);

                HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();
                EmbattleIconCtrl ctrl = BaseBehavior.GetControllerObj<EmbattleIconCtrl>(itemObj);
                ctrl.Refresh(heroInfo.GetCharactorId(),
                            heroInfo.GetLevel(),
                            heroInfo.GetStar(),
                            heroInfo.GetNature(), 0);
                ctrl.SetIconState(true);
                // Only the hero slot also switches its toggle on; eidolon slots change only the
                // highlight sprite.
                if (eidolonId_ == heroInfo.GetCharactorId())
                {
                    itemObj.GetComponent<UIToggle>().value = true;
                    itemObj.GetComponent<UIToggle>().Start();
                    itemObj.transform.Find("eidolon_list_item_bg_selected").gameObject.SetActive(true);
                }
                else
                {
                    itemObj.transform.Find("eidolon_list_item_bg_selected").gameObject.SetActive(false);
                }
            }
            else
            {
                EmbattleIconCtrl ctrl = BaseBehavior.GetControllerObj<EmbattleIconCtrl>(itemObj);
                if (realIndex > eList_.Count)
                {
                    itemObj.transform.Find("icon").gameObject.SetActive(false);
                    itemObj.transform.Find("eidolon_list_item_bg_selected").gameObject.SetActive(false);
                    itemObj.transform.Find("noneIcon").gameObject.SetActive(true);
                    toggle.enabled = false;
                    // Placeholders have their toggle disabled and are refreshed with zeros and -1
                    // as the last argument.
                    ctrl.Refresh(0, 0, 0, 0, -1);
                    return;
                }
                itemObj.transform.Find("icon").gameObject.SetActive(true);
                EidolonInfo info = eList_[realIndex - 1];
                ctrl.Refresh(info.GetEidolonID(),
                             info.GetLevel(),
                             info.GetStar(),
                             info.GetNature(), this.index);
                mPreRoleItem.SetActive(false);
                ctrl.SetName(info.GetEidolonID().ToString());
                // The icon state reflects whether the eidolon belongs to an attack team, while the
                // hero icon is always given true.
                ctrl.SetIconState(EmbattleManager.GetInstance().GetEmbattleInfo().GetAttackTeamsByAttackId(info.GetEidolonID()));
                
                if (eidolonId_ == info.GetEidolonID())
                {
                    itemObj.transform.Find("eidolon_list_item_bg_selected").gameObject.SetActive(true);
                }
                else
                {
                    itemObj.transform.Find("eidolon_list_item_bg_selected").gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// A bubble sort that makes Count passes over adjacent pairs, swaps in place and returns
        /// the same list. Eidolons flagged by CheckEmbattleTeamTips come first. Among flagged ones,
        /// those with a position come first in ascending position, followed by those without, in
        /// descending combat. Unflagged ones follow in descending combat. Starting from [C, A, B],
        /// with C unflagged at combat 900, A flagged at position 3 and B flagged at position 1,
        /// pass one gives A, B, C and pass two gives B, A, C.
        /// </summary>
        public List<EidolonInfo> SortEidolon(List<EidolonInfo> elist)
        {
            List<EidolonInfo> eIdolonList = elist;
            EidolonInfo eidolonInfo;
            Dictionary<int, int> positions = EmbattleManager.GetInstance().GetEmbattlePoints();
            Dictionary<int, int> positionDic = new Dictionary<int, int>();
            // Inverts the position map so it can be looked up by the eidolon ids it holds as
            // values; if two entries share a value, the later one wins.
            foreach (var item in positions)
            {
                positionDic[item.Value] = item.Key;
            }



            for (int j = 0; j < eIdolonList.Count; j++)
            {
                for (int i = 0; i < eIdolonList.Count - 1; i++)
                {
                    bool embattleTip1 = EidolonManager.GetInstance().CheckEmbattleTeamTips(eIdolonList[i].GetEidolonID());
                    bool embattleTip2 = EidolonManager.GetInstance().CheckEmbattleTeamTips(eIdolonList[i + 1].GetEidolonID());

                    int comat1 = eIdolonList[i].GetBattleCombat();
                    int combat2 = eIdolonList[i + 1].GetBattleCombat();

                    if (embattleTip1 && embattleTip2)
                    {
                        if ((positionDic.ContainsKey(eIdolonList[i].GetEidolonID()) && positionDic.ContainsKey(eIdolonList[i + 1].GetEidolonID())))
                        {
                            if (positionDic[eIdolonList[i].GetEidolonID()] > positionDic[eIdolonList[i + 1].GetEidolonID()])
                            {
                                eidolonInfo = eIdolonList[i];
                                eIdolonList[i] = eIdolonList[i + 1];
                                eIdolonList[i + 1] = eidolonInfo;
                                eidolonInfo = null;
                            }
                        }
                        else if (!positionDic.ContainsKey(eIdolonList[i].GetEidolonID()) && positionDic.ContainsKey(eIdolonList[i + 1].GetEidolonID()))
                        {
                            eidolonInfo = eIdolonList[i];
                            eIdolonList[i] = eIdolonList[i + 1];
                            eIdolonList[i + 1] = eidolonInfo;
                            eidolonInfo = null;
                        }
                        else if (!positionDic.ContainsKey(eIdolonList[i].GetEidolonID()) && !positionDic.ContainsKey(eIdolonList[i + 1].GetEidolonID()) && comat1 < combat2)
                        {
                            eidolonInfo = eIdolonList[i];
                            eIdolonList[i] = eIdolonList[i + 1];
                            eIdolonList[i + 1] = eidolonInfo;
                            eidolonInfo = null;
                        }
                    }
                    else if (!embattleTip1 && !embattleTip2)
                    {
                        if (comat1 < combat2)
                        {
                            eidolonInfo = eIdolonList[i];
                            eIdolonList[i] = eIdolonList[i + 1];
                            eIdolonList[i + 1] = eidolonInfo;
                            eidolonInfo = null;
                        }
                    }
                    else if (embattleTip2)
                    {
                        eidolonInfo = eIdolonList[i];
                        eIdolonList[i] = eIdolonList[i + 1];
                        eIdolonList[i + 1] = eidolonInfo;
                        eidolonInfo = null;
                    }
                }
            }
            return eIdolonList;
        }

        /// <summary>
        /// Two-click selection. The first click broadcasts the advice display for the unit with
        /// true and sets isSelectItem. The next click broadcasts false, clears the flag and
        /// switches the panel to that unit. The flag is shared across icons, so the click after any
        /// first click loads whichever icon was clicked.
        /// </summary>
        public void OnSelectItem(GameObject obj)
        {

            BaseEmbattleIconCtrl ctrl = BaseBehavior.GetControllerObj<BaseEmbattleIconCtrl>(obj);
            if (isSelectItem == true)
            {
                isSelectItem = false;
                EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", ctrl.GetUnitId(), false);


                int eidolonId = ctrl.GetUnitId();
                if (ctrl.GetUnitId() <= 100)
                {
                    InitHeroInfo(ctrl.GetUnitId());
                }
                else
                {
                    InitInfo(ctrl.GetUnitId(), true);
                }
                SetModleInfo(eidolonId);
                this.mEquipModel.Refresh(eidolonId);
                this.mEquipModel.HideName();


                mRoleEquips = HeroManager.GetInstance().GetEquipmentInfoById(eidolonId);
                if (mRoleEquips == null)
                    return;


                bool isFirst = true;
                // Only the views that have already been created are refreshed.
                for (int i = 1; i < 4; i++)
                {
                    // The while runs at most once per slot: it takes the first filled slot among
                    // keys 1 to 3 and sets isFirst to false, or it breaks on an empty slot. Once
                    // isFirst is false, later slots are skipped. Unlike OnClickItem, this path
                    // does not consider medals and does not change the slot toggles.
                    while (isFirst)
                    {
                        if (mRoleEquips[i] != null)
                        {
                            mEquipId = mRoleEquips[i].GetId().ToString();
                            if (mIntensifyView != null)
                            {
                                this.mIntensifyView.RefreshIntensifyView(mEquipId);
                            }
                            if (mEnchantView != null)
                            {
                                this.mEnchantView.Refresh(mEquipId);
                            }
                            if (mFusionView != null)
                            {
                                this.mFusionView.RefreshFusionView(mEquipId);
                            }
                            isFirst = false;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                eidolonId_ = eidolonId;
            }
            else
            {
                EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", ctrl.GetUnitId(), true);
                isSelectItem = true;
            }
        }


        /// <summary>
        /// Copies mRetEmbattles into a JSON array in the same order; the field must be set, because
        /// its Length is read directly.
        /// </summary>
        public JsonValue GetTeamJson()
        {
            JsonValue mDequipIdArray = JsonValue.Array();
            for (int i = 0; i < mRetEmbattles.Length; i++)
            {
                mDequipIdArray.Add(mRetEmbattles[i]);
            }
            return mDequipIdArray;
        }






        /// <summary>
        /// 可控制隊長和卡牌
        /// </summary>
        /// <param name="unitId"></param>
        /// <returns></returns>
        protected bool CanHandlerRole(int unitId)
        {
            if (unitId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// Calls the audio manager's eidolon music method and then ends the panel through mRoot.
        /// </summary>
        void OnClose(GameObject go)
        {
            AudioManager.GetInstance().PlayEidolonMusic(string.Empty, true);
            mRoot.End();
        }

        /// <summary>
        /// Listener for refresh_hero_prop: it passes the before and after property JSON to a weak
        /// tip shown under the property change parent.
        /// </summary>
        void ShowPropChange(JsonValue before, JsonValue after)
        {
            HeroPropWeakTipAction.Create(before, after, mPropChangeParent);
        }


    }
}
