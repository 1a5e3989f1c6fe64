/*
 * Drives one navigation button in the main UI, built from a prefab and bound to a
 * NavigationStepData entry. Create instantiates the prefab, the constructor binds its child
 * controls, and Init sets the icon, title and visibility from the entry's unlock condition and
 * btnType before subscribing to global events. Those events hide or show the button, toggle its
 * red dot and re-check the condition on level-up. Any change in visibility makes the parent grid,
 * table or custom layout reposition. OnDestroy removes the subscriptions, and a click runs a
 * delegate or starts navigation.
 */
using UnityEngine;
using System;
using System.Linq;

namespace Base
{
    public class OpButton
    {
        public enum OP_BUTTON_TYPE
        {
            UPGRADE,
        }

        public enum CHOOSE_OP_MENU
        {
            MOVE,
            INFO,
            DISMANTLE,
            UPGRADE,
        }

        UIButton mBtn;
        UILabel mTitleLabel;
        UISprite mIconNotif;
        /// <summary>
        /// Set in Init from the nav entry's condition; afterwards only UpgradeLevelNotif changes
        /// it, raising it from false to true.
        /// </summary>
        bool mIsConditionEnough;
        /// <summary>
        /// Last red-dot state accepted by NotifOpen, applied by SyncNotif.
        /// </summary>
        bool mIsNotif;
        UIWidget mContainer;
        GameObject mParent = null;
        public GameObject lvLimitObj;
        public UILabel lvLimitVal;
        GameObject mBtnBg;
        GameObject bottomBtnParent;
        GameObject baseNotifySite;
        GameObject notifySite;
        
        /// <summary>
        /// Custom prefab added in Init; when set, the gray state toggles its icon children instead
        /// of swapping atlases.
        /// </summary>
        GameObject mSpecialOpbtn = null;

        /// <summary>
        /// Chooses NavigationDataManager navigation over direct object creation when clicked.
        /// </summary>
        bool isUseNavigationManager = false;
        GameObject TrainGo = null;

        const string BTN_PATH = "PreOpBtn_Obj";

        const string GRAY_ICON_ATLAS = "build_function_gray_atlas";
        const string ICON_ATLAS = "build_function_atlas";
        /// <summary>
        /// Binds child controls by name from the behavior and routes the button's click to
        /// OnClickBtn.
        /// </summary>
        void InitModel()
        {
            baseNotifySite = mBehavior.GetCtrl("opbtn_basenotif_site");
            notifySite = mBehavior.GetCtrl("opbtn_notif_site");
            mBtn = mBehavior.GetBtn("PreBaseTitle_Btn");
            mTitleLabel = mBehavior.GetLabel("OpBtnText_Label");
            mIconNotif = mBehavior.GetSprite("opbtn_notif_icon");
            mContainer = mBehavior.GetWidget("opbtn_container");
            lvLimitObj = mBehavior.GetCtrl("LvLimitPR");
            lvLimitVal = mBehavior.GetLabel("LvLimitVal");
            mBtnBg = mBehavior.GetCtrl("Background");
            bottomBtnParent = mBehavior.GetCtrl("bottom_btn_parent");
            UIEventListener.Get(mBtn.gameObject).onClick = OnClickBtn;
        }

        LSharpBehavior mBehavior = null;
        public OpButton(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            InitModel();
        }

        /// <summary>
        /// Loads the BTN_PATH prefab, adds it under parent, gets its OpButton controller and runs
        /// Init.
        /// </summary>
        public static OpButton Create(NavigationStepData nav, GameObject parent)
        {
            GameObject prefab = AssetBundleLoad.Instance.LoadObject<GameObject>(BTN_PATH, ".prefab");
            GameObject go = NGUITools.AddChild(parent, prefab);
            var opBtn = BaseBehavior.GetControllerObj<OpButton>(go);
            opBtn.Init(nav, parent);
            return opBtn;
        }
        public static OpButton Create(int navId, GameObject parent)
        {
            var nav = NavigationDataManager.instance.GetNavPathConfig(navId);
            return Create(nav, parent);
        }

        public static OpButton Create(int navId, GameObject parent, bool isUseNavigation)
        {
            var opBtn = Create(navId, parent);
            // The flag is set after Init, so it only affects later clicks.
            opBtn.isUseNavigationManager = isUseNavigation;
            return opBtn;
        }

        public void Disappear()
        {
            if (mContainer != null)
                mContainer.gameObject.SetActive(false);
        }

        public void Show()
        {
            if (mContainer != null)
                mContainer.gameObject.SetActive(true);
        }

        public GameObject GetObj()
        {
            return mBehavior.gameObject;
        }

        private NavigationStepData mNavData;
        
        public void Init(NavigationStepData nav, GameObject parent)
        {
            mNavData = nav;
            mParent = parent;
            // A prefab named after the nav id plus _opbtn replaces the default background; for
            // example id 10007 loads 10007_opbtn. Its notif_Site child, when present, takes over
            // the red dot.
            GameObject MyTrain_NguiObj = AssetBundleLoad.Instance.LoadObject<GameObject>(mNavData.id + "_opbtn", ".prefab");
            if (MyTrain_NguiObj != null)                                                // 如果存在自定义的组件的话
            {
                mBtnBg.SetActive(false);
                GameObject parentObj = NGUITools.AddChild(bottomBtnParent.gameObject, MyTrain_NguiObj);
                mSpecialOpbtn = parentObj;
                GameObject _NguiObj = FindObjBJUtility.FindChild(parentObj, "notif_Site");
                if (_NguiObj != null)
                {
                    NGUIUtility.SetParent(mIconNotif.gameObject, _NguiObj);
                }
            }
            else
            {
                // Without a custom prefab, the button's sprite name is the nav id.
                mBtn.normalSprite = mNavData.id.ToString();
            }
            // Under this parent the title is blanked and the click collider set to 120 by 120.
            if (mParent.name == "Main_left_offset_Obj")
            {
                mTitleLabel.text = string.Empty;
                mBtn.GetComponent<BoxCollider>().size = new UnityEngine.Vector3(120f, 120f, 0f);
            }
            else
            {
                mTitleLabel.text = LanguageManager.GetInstance().GetText(mNavData.pathDesc);
            }
            mBehavior.gameObject.name = mNavData.id.ToString();
            mIsNotif = false;

            // Activation is skipped for ids in closeActNavIds and for 10127; the object then keeps
            // its current active state.
            if (!ActivityDataManager.instance.closeActNavIds.Contains(nav.id) && nav.id != 10127)
                mBehavior.gameObject.SetActive(true);

            // When the condition is unmet, btnType 1 hides the button outright and other types
            // show it grayed without a red dot.
            if (!IsConditionEnough())
            {
                if (mNavData.btnType != 1)
                {
                    SetShowIconState(true);
                }
                else
                {
                    mBehavior.gameObject.SetActive(false);
                }
                mIsConditionEnough = false;
            }
            else
            {
                // 如果有条件限制的，按钮是开着的
                // 前提条件是有 ConditionConfig
                mIsConditionEnough = true;
                // 特殊图标类型的按钮展示
                if (mNavData.btnType == 4)
                {
                    // From here on, type 4 visibility is driven by the disappear_and_iconNotif
                    // event.
                    EventNotificationCenter.GetInstance().AddListener<int, bool, bool>("disappear_and_iconNotif", DisappearAndIconNotif);
                }
                else if (mNavData.btnType == 5)
                {
                    mBehavior.gameObject.SetActive(false);
                    mIconNotif.gameObject.SetActive(false);
                }
                else
                {
                    mBehavior.gameObject.SetActive(true);
                    mIconNotif.gameObject.SetActive(false);
                }
            }
            
            // Every button subscribes to these broadcasts and filters by nav id inside each
            // handler; OnDestroy must remove them.
            EventNotificationCenter.GetInstance().AddListener<int>("close_button", SetUnActivity);
            EventNotificationCenter.GetInstance().AddListener<int>("open_button", SetActivityOpen);
            EventNotificationCenter.GetInstance().AddListener<int, bool>("notif_ui", NotifOpen);
            EventNotificationCenter.GetInstance().AddListener("upgrade_level", UpgradeLevelNotif);

            // Applies the stored red-dot state. This runs before the id-specific checks below,
            // which can still hide the button.
            LoginRecordedNotify();

            if (mNavData.id == 10042 )//12元首充
            {
                if (!ActivityDataManager.instance.IsFirstPayShow())
                {
                    mBehavior.gameObject.SetActive(false);
                }
            }

            if(mNavData.id == 10117)//结婚
            {
                if(MarriageManager.GetInstance().isMarried)
                {
                    mBehavior.gameObject.SetActive(false);
                }
                
            }

            if (mNavData.id == 10125)//离婚
            {
                if (!MarriageManager.GetInstance().isMarried)
                {
                    mBehavior.gameObject.SetActive(false);
                }

            }
        }


        public bool IsConditionEnough()
        {
            // Evaluated live on each call, while mIsConditionEnough keeps the cached result.
            return GuideCondition.IsFulfil(mNavData.conditionConfig);
        }


        /// <summary>
        /// Hides only the matching button, but every listener repositions its parent, preferring
        /// UIGrid and falling back to CustomReposition.
        /// </summary>
        void SetUnActivity(int id)
        {
            // Guards against the handler firing after the object or its parent is gone.
            if (mBehavior == null || mBehavior.gameObject == null || mParent == null)
            {
                return;
            }

            if (mNavData.id == id)
            {
                mBehavior.gameObject.SetActive(false);
            }
            var uiGrid = mParent.GetComponent<UIGrid>();
            if (uiGrid != null)
            {
                uiGrid.repositionNow = true;
            }
            else
            {
                var cuReposition = mParent.GetComponent<CustomReposition>();
                if (cuReposition != null)
                {
                    cuReposition.MyRepositionFuncTopRight();
                }
            }
        }

        /// <summary>
        /// Mirrors SetUnActivity: it reactivates the matching button and repositions the parent the
        /// same way.
        /// </summary>
        void SetActivityOpen(int id)
        {
            if (mBehavior == null || mBehavior.gameObject == null || mParent == null)
            {
                return;
            }

            if (mNavData.id == id)
            {
                if (!mBehavior.gameObject.activeSelf)
                    mBehavior.gameObject.SetActive(true);
            }
            var uiGrid = mParent.GetComponent<UIGrid>();
            if (uiGrid != null)
            {
                uiGrid.repositionNow = true;
            }
            else
            {
                var cuReposition = mParent.GetComponent<CustomReposition>();
                if (cuReposition != null)
                {
                    cuReposition.MyRepositionFuncTopRight();
                }
            }
        }

        ///<summary>登陆是已经记录的消息状态</summary>
        void LoginRecordedNotify()
        {
            // Type 5 buttons skip the stored red-dot state.
            if (mNavData.btnType == 5)
            {
                return;
            }
            bool isOpen = NotifyContext.GetInstance().GetNotifyIsOpen(mNavData.id);
            NotifOpen(mNavData.id, isOpen);
        }

        /// <summary>
        /// Only type 4 buttons react. isDisappear true shows the button with the red dot set to
        /// isNotif; false hides both.
        /// </summary>
        void DisappearAndIconNotif(int navId, bool isDisappear, bool isNotif)
        {
            if (navId != mNavData.id)
            {
                return;
            }
            if (mBehavior == null || mBehavior.gameObject == null)
            {
                return;
            }
            
            if (mNavData.btnType != 4)
            {
                return;
            }

            if (isDisappear)
            {
                mBehavior.gameObject.SetActive(true);
                mIconNotif.gameObject.SetActive(isNotif);
            }
            else
            {
                mBehavior.gameObject.SetActive(false);
                mIconNotif.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// The default false restores the normal icon. A custom prefab needs both icon and
        /// icon_gray children or nothing changes; otherwise the sprite named by the nav id is taken
        /// from the gray or normal atlas.
        /// </summary>
        void SetShowIconState(bool isGray = false)
        {
            if (mSpecialOpbtn != null)
            {
                GameObject iconCtr = FindObjBJUtility.FindChild(mSpecialOpbtn, "icon");
                GameObject iconGray = FindObjBJUtility.FindChild(mSpecialOpbtn, "icon_gray");//特殊条件灰色icon
                if (iconCtr != null && iconGray != null)
                {
                    FindObjBJUtility.FindChild(mSpecialOpbtn, "icon").SetActive(!isGray);
                    FindObjBJUtility.FindChild(mSpecialOpbtn, "icon_gray").SetActive(isGray);
                }
            }
            else
            {
                if (isGray)
                {
                    NGUIUtility.SetAtlas(GRAY_ICON_ATLAS, mBtn.tweenTarget.transform, mNavData.id.ToString());
                }
                else
                {
                    NGUIUtility.SetAtlas(ICON_ATLAS, mBtn.tweenTarget.transform, mNavData.id.ToString());
                }
            }

            if (isGray)
            {
                mIconNotif.gameObject.SetActive(false);//灰图默认为不需要提示红点
            }
        }

        /// <summary>
        /// Removes the four shared listeners; the type 4 listener is removed only for that type,
        /// matching where Init and UpgradeLevelNotif add it.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int>("close_button", SetUnActivity);
            EventNotificationCenter.GetInstance().RemoveListener<int>("open_button", SetActivityOpen);
            EventNotificationCenter.GetInstance().RemoveListener<int, bool>("notif_ui", NotifOpen);
            EventNotificationCenter.GetInstance().RemoveListener("upgrade_level", UpgradeLevelNotif);
            if (mNavData.btnType == 4)
            {
                EventNotificationCenter.GetInstance().RemoveListener<int, bool, bool>("disappear_and_iconNotif", DisappearAndIconNotif);
            }
        }


        /// <summary>
        /// Acts only while the cached condition is false. Once the condition is met, it un-grays
        /// the icon and, for type 4, subscribes to the disappear event. SyncNotif then applies
        /// visibility and the red dot either way.
        /// </summary>
        void UpgradeLevelNotif()
        {
            if (mBehavior == null || mBehavior.gameObject == null || mParent == null)
            {
                return;
            }

            if (mIsConditionEnough)
            {
                return;
            }

            if (IsConditionEnough())
            {
                mIsConditionEnough = true;
                SetShowIconState();
                if (mNavData.btnType == 4)
                {
                    EventNotificationCenter.GetInstance().AddListener<int, bool, bool>("disappear_and_iconNotif", DisappearAndIconNotif);
                }
            }
            SyncNotif();
        }

        ///<summary>开关红点</summary>
        void NotifOpen(int navId, bool isOpen)
        {
            if (mBehavior == null || mBehavior.gameObject == null || mParent == null)
            {
                return;
            }

            if (navId != mNavData.id)
            {
                return;
            }

            // Type 0 ignores red-dot updates.
            if (mNavData.btnType == 0)
            {
                return;
            }

            // With the live condition unmet, the state is dropped.
            if (!IsConditionEnough())
            {
                return;
            }

            mIsNotif = isOpen;

            // With the live condition met but the cache still false, the state is stored and only
            // applied by the next UpgradeLevelNotif.
            if (!mIsConditionEnough)
            {
                return;
            }

            SyncNotif();
        }

        void SyncNotif()
        {
            // The active state is recorded before any change so the parent only repositions when
            // visibility actually changed.
            bool sync = mBehavior.gameObject.activeSelf;

            // A met condition reactivates a hidden button, unless IsHideSpecAct is set and the id
            // is one of those listed; in that case the method returns before any red-dot or layout
            // update.
            if (mIsConditionEnough && !sync)
            {
                if (ActivityDataManager.instance.IsHideSpecAct &&
                (mNavData.id == 10029 ||
                 mNavData.id == 10063 ||
                 mNavData.id == 10058 ||
                 mNavData.id == 10064 ||
                 mNavData.id == 10100 ||
                  mNavData.id == 10102))
                {
                    return;
                }
                mBehavior.gameObject.SetActive(true);
                Show();
                // Type 2 keeps its red dot for the step below; other types start without it.
                if (mNavData.btnType != 2)
                {
                    mIconNotif.gameObject.SetActive(false);
                }
            }

            // Type 1 shows the whole button only with a notification, and type 2 shows only the
            // red dot; other types are untouched here. Example: a type 1 button that was active
            // with mIsNotif false goes inactive, so the parent repositions.
            if (mIsNotif)
            {
                if (mNavData.btnType == 1)
                {
                    mBehavior.gameObject.SetActive(true);
                }
                else if (mNavData.btnType == 2)
                {
                    mIconNotif.gameObject.SetActive(true);
                }
            }
            else if (mNavData.btnType == 1)
            {
                mBehavior.gameObject.SetActive(false);
            }
            else if (mNavData.btnType == 2)
            {
                mIconNotif.gameObject.SetActive(false);
            }

            if (sync != mBehavior.gameObject.activeSelf)
            {
                // Tries UITable first, then UIGrid, then CustomReposition.
                var uiTable = mParent.GetComponent<UITable>();
                if (uiTable == null)
                {
                    var uiGrid = mParent.GetComponent<UIGrid>();
                    if (uiGrid != null)
                    {
                        uiGrid.repositionNow = true;
                    }
                    else
                    {
                        var cuReposition = mParent.GetComponent<CustomReposition>();
                        if (cuReposition != null)
                        {
                            cuReposition.MyRepositionFuncTopRight();
                        }
                    }
                }
                else
                {
                    uiTable.repositionNow = true;
                }
            }
        }

        /// <summary>
        /// When set, this delegate replaces all default click handling.
        /// </summary>
        SystemDelegate.VoidDelegate mClickDelegate;
        public void SetClickDelegate(SystemDelegate.VoidDelegate clickDelegate)
        {
            mClickDelegate = clickDelegate;
        }
        /// <summary>
        /// Runs before the default navigation, which still follows.
        /// </summary>
        SystemDelegate.VoidDelegate clickDel;
        public void SetClickResponse(SystemDelegate.VoidDelegate clickDelegate)
        {
            clickDel = clickDelegate;
        }

        /// <summary>
        /// Same custom-prefab swap as in Init, but mSpecialOpbtn is not set, so the gray state
        /// still works through the atlases.
        /// </summary>
        public void SetSpecialIcon(string iconName)
        {
            GameObject MyTrain_NguiObj = AssetBundleLoad.Instance.LoadObject<GameObject>(iconName, ".prefab");
            if (MyTrain_NguiObj != null)                                                // 如果存在自定义的组件的话
            {
                mBtnBg.SetActive(false);
                GameObject parentObj = NGUITools.AddChild(bottomBtnParent.gameObject, MyTrain_NguiObj);
                GameObject _NguiObj = FindObjBJUtility.FindChild(parentObj, "notif_Site");
                if (_NguiObj != null)
                {
                    NGUIUtility.SetParent(mIconNotif.gameObject, _NguiObj);
                }
            }
        }
        public virtual void OnClickBtn(GameObject go)
        {

            // For id 10007, an empty mail list shows a tip and ends the click.
            if (mNavData.id == 10007)
            {
                if (MailManager.GetInstance().GetAllMailData().Count == 0)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("no_mail_tip_lab"), true);
                    return;
                }
            }


            // With the condition unmet, IsFulfil is called with true as its second argument, its
            // result is ignored, and the click stops.
            if (!mIsConditionEnough)
            {
                GuideCondition.IsFulfil(mNavData.conditionConfig, true);
                return;
            }

            if (mClickDelegate != null)
            {
                mClickDelegate();
                return;
            }

            if (clickDel != null)
            {
                clickDel();
            
            }
            if (isUseNavigationManager)
            {
                NavigationDataManager.instance.StartNav(mNavData);
            }
            else
            {
                // path holds a JSON array, and its first element names the object to create.
                string path = JsonUtility.ToObjectFromJS(mNavData.path).Get(0).GetString();
                AssetBundleLoad.Instance.CreateGameObject(path);
            }
        }
    }
}
