/*
 * Wraps one tab button prefab. The constructor finds the toggle, two text labels and an optional
 * notification marker on the behaviour's object, and routes its clicks to OnClick. Create clones a
 * prefab under a parent and hands it data and a callback. Refresh writes the same localized name
 * into both the selected and unselected labels and renames the object after the tab id. A click
 * reports the current tab id to the callback.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// Plain data for one tab. The constructor takes the name first and the id second, the reverse
    /// of the field order.
    /// </summary>
    public class CommonTabControlInfo
    {
        public string TabId;
        public string TabName;
        public bool IsNotif;

        public CommonTabControlInfo(string tabName, string tabId, bool isNotif = false)
        {
            TabId = tabId;
            TabName = tabName;
            IsNotif = isNotif;
        }
    }
    public class CommonTabControl
    {
        private LSharpBehavior mBehavior;
        private UILabel mSelectLabel;
        private UILabel mUnSelectLabel;
        private UIToggle mToggle;
        private GameObject mNotif;
        public SystemDelegate.StringDelegate btnActDel;
        public CommonTabControlInfo mData;

        public CommonTabControl(LSharpBehavior behaviour)
        {
            mBehavior = behaviour;
            mToggle = mBehavior.gameObject.GetComponent<UIToggle>();
            mSelectLabel = mBehavior.GetLabel("common_tabLabel");
            mUnSelectLabel = mBehavior.GetLabel("common_tabUnLabel");
            mNotif = mBehavior.GetCtrl("common_tab_notif");
            // Assigning with = replaces any click handler already on the object rather than adding
            // another one.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClick;
        }

        public static CommonTabControl Create(CommonTabControlInfo data, GameObject preGO, GameObject parent, SystemDelegate.StringDelegate clickCalBack)
        {
            GameObject itemGo = NGUITools.AddChild(parent, preGO);
            itemGo.transform.parent = parent.transform;
            itemGo.SetActive(true);
            // Until Init assigns the callback, btnActDel is null, so clicks on the new tab do
            // nothing.
            CommonTabControl control = BaseBehavior.GetControllerObj<CommonTabControl>(itemGo);
            control.Init(data, clickCalBack);
            return control;
        }

        public void Init(CommonTabControlInfo data, SystemDelegate.StringDelegate clickCalBac)
        {
            this.btnActDel = clickCalBac;
            Refresh(data);
        }

        public void Refresh(CommonTabControlInfo data)
        {
            mData = data;
            mBehavior.gameObject.name = "tab_" + data.TabId;
            mSelectLabel.text = LanguageManager.GetInstance().GetText(data.TabName);
            mUnSelectLabel.text = LanguageManager.GetInstance().GetText(data.TabName);
            // The marker is optional on the prefab; without it, notification state is ignored both
            // here and in SetNotif.
            if (mNotif != null)
            {
                mNotif.SetActive(data.IsNotif);
            }
        }

        public void SetNotif(bool isNotif)
        {
            if (mNotif != null)
            {
                mNotif.SetActive(isNotif);
            }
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

        /// <summary>
        /// Reads the "tabId" integer stored on the prefab's behaviour, which is separate from the
        /// TabId string in mData.
        /// </summary>
        public int GetPrefabTabId()
        {
            return mBehavior.GetInt("tabId");
        }
    }
}
