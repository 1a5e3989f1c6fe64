/*
 * Drives one tab button in the new-player activity UI. Create clones a prefab under a parent,
 * fetches the attached controller and calls Init. Init stores the click callback and applies an
 * ActivityNPTabControlInfo through Refresh. Refresh sets the localized texts and icons, then the
 * notification dot, then the lock state. The dot is hidden whenever the stored info is locked, so
 * mData must be set before SetNotif runs. A click reports the tab's TabId to the callback.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// Plain data for one tab. TabLabel1, TabLabel2 and IconId are language keys and sprite names,
    /// not display text.
    /// </summary>
    public class ActivityNPTabControlInfo 
    {
        public string TabId;
        public string IconId;
        public string TabLabel1;
        public string TabLabel2;
        public bool IsNotif;
        public bool IsLock;

        public ActivityNPTabControlInfo(string iconId, string tabName1, string tabName2, string tabId, bool isNotif, bool isLock)
        {
            TabId = tabId;
            IconId = iconId;
            TabLabel1 = tabName1;
            TabLabel2 = tabName2;
            IsNotif = isNotif;
            IsLock = isLock;
        }
    }

    public class ActivityNPTabControl
    {
        private LSharpBehavior mBehavior;
        private UILabel mSelectLabel1;
        private UILabel mSelectLabel2;
        private UILabel mUnSelectLabel1;
        private UILabel mUnSelectLabel2;

        private UIToggle mToggle;


        public SystemDelegate.StringDelegate btnActDel;
        public ActivityNPTabControlInfo mData;


        private GameObject mNotif;
        private GameObject mLock;
        private UISprite mDayIcon;
        private UISprite mDayUnIcon;

        /// <summary>
        /// Looks up child controls by name. Optional ones may be null, and later updates skip them.
        /// </summary>
        public ActivityNPTabControl(LSharpBehavior behaviour)
        {
            mBehavior = behaviour;
            mToggle = mBehavior.gameObject.GetComponent<UIToggle>();
            mSelectLabel1 = mBehavior.GetLabel("common_tabLabel1");
            mSelectLabel2 = mBehavior.GetLabel("common_tabLabel2");
            mUnSelectLabel1 = mBehavior.GetLabel("common_tabUnLabel1");
            mUnSelectLabel2 = mBehavior.GetLabel("common_tabUnLabel2");
            mNotif = mBehavior.GetCtrl("common_tab_notif");
            mLock = mBehavior.GetCtrl("common_tab_lock");
            if (mBehavior.GetCtrl("day_icon") != null)
            {
                mDayIcon = mBehavior.GetSprite("day_icon");
            }
            if (mBehavior.GetCtrl("un_day_icon") != null)
            {
                mDayUnIcon = mBehavior.GetSprite("un_day_icon");
            }
            // Clicks on the tab object itself go to OnClick.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClick;
        }

        public static ActivityNPTabControl Create(ActivityNPTabControlInfo data, GameObject preGO, GameObject parent, SystemDelegate.StringDelegate clickCalBack)
        {
            GameObject obj = NGUITools.AddChild(parent, preGO);
            obj.transform.parent = parent.transform;
            obj.SetActive(true);
            ActivityNPTabControl control = BaseBehavior.GetControllerObj<ActivityNPTabControl>(obj);
            control.Init(data, clickCalBack);
            return control;
        }

        public void Init(ActivityNPTabControlInfo data, SystemDelegate.StringDelegate clickCalBac)
        {
            btnActDel = clickCalBac;
            Refresh(data);
        }

        public void Refresh(ActivityNPTabControlInfo data)
        {
            mData = data;
            // Example: TabId "3" names the object "tab_3".
            mBehavior.gameObject.name = "tab_" + data.TabId;
            // Only the first label is checked; all four are expected to exist together. The same
            // applies to the two icons below.
            if (mSelectLabel1 != null)
            {
                mSelectLabel1.text = LanguageManager.GetInstance().GetText(data.TabLabel1);
                mSelectLabel2.text = LanguageManager.GetInstance().GetText(data.TabLabel2);
                mUnSelectLabel1.text = LanguageManager.GetInstance().GetText(data.TabLabel1);
                mUnSelectLabel2.text = LanguageManager.GetInstance().GetText(data.TabLabel2);
            }
            if (mDayIcon != null)
            {
                mDayIcon.spriteName = data.IconId;
                mDayUnIcon.spriteName = data.IconId;
            }
            SetNotif(data.IsNotif);
            SetLock(data.IsLock);
        }

        public void SetNotif(bool isNotif)
        {
            if (mNotif != null)
            {
                // Reads the lock flag stored in mData, not the argument of the latest SetLock
                // call.
                if (IsLock()) 
                {
                    mNotif.SetActive(false);
                }
                else
                {
                    mNotif.SetActive(isNotif);
                }
            }
        }

        public void SetLock(bool isLock)
        {
            if(mLock != null)
            {
                mLock.SetActive(isLock);
                // A locked tab disables its toggle so it cannot be selected. Unlocking adds a
                // BoxCollider if none exists, because NGUI delivers clicks only to objects with a
                // collider.
                if (isLock)
                {
                    GetToggle().enabled = false;
                }
                else
                {
                    if (mBehavior.gameObject.GetComponent<BoxCollider>() == null)
                    {
                        mBehavior.gameObject.AddComponent<BoxCollider>();
                    }
                    GetToggle().enabled = true;
                }
            }
        }

        public bool IsLock()
        {
            // Requires Init or Refresh to have run first, since mData is null until then.
            return mData.IsLock;
        }

        public void OnClick(GameObject go)
        {
            if (btnActDel != null)
            {
                btnActDel(mData.TabId);
            }
        }

        public GameObject GetGameObject()
        {
            return mBehavior.gameObject;
        }

        public UIToggle GetToggle()
        {
            return mToggle;
        }
    }
}
