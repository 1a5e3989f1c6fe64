/*
 * Builds the data and the view controller for one tab in an activity tab strip. ActivityTabInfo
 * turns an activity event, or a bare navigation page id, into a tab id, a localization key for the
 * label and a notification flag. ActivityTab.Create instantiates a tab prefab under a parent, gets
 * its controller and hands it the info and a click callback. Refresh then fills the labels, icon
 * and badge from that info. Clicks on the tab root call the callback with the tab's GameObject,
 * and Select plays or resets the content slide tweens.
 */
using SystemDelegate;
using UnityEngine;
using System.Collections.Generic;

namespace Base {
    public class ActivityTabInfo {
        /// <summary>
        /// Localization key used as the tab name for every discount-group event, in place of the
        /// event's own name.
        /// </summary>
        const string DISCOUNT_GROUP_TAB_NAME = "activity_discount_tab_name";
        public int tabId;
        public string tabName;
        public bool isNotif;
        private ActivityType mActivityType;
        public bool isSummerAct;//后端需求，让签到活动与夏日活动复用

        public ActivityTabInfo(ActivityEventData data) {
            // All discount-group events collapse into one tab with the fixed id 314159, so they
            // share one label and the icon name tab_314159.
            if (data.receiveType == (int)NMGEventId.EventID.DISCOUNT_GROUP) {//折扣限时礼包活动
                tabName = DISCOUNT_GROUP_TAB_NAME;
                tabId = 314159;
            } else {
                tabName = data.eventName;
                tabId = data.eventId;
            }
            // The badge reflects whether at least one reward could be received when this info was
            // built; SetNotif changes it later.
            isNotif = data.IsAtLeastOneCanReceive();
            mActivityType = data.type;
        }

        /// <summary>
        /// Navigation pages have no event data, so the label key is built as nav_page_ plus the id
        /// (for example nav_page_3), and the activity type keeps its default value.
        /// </summary>
        public ActivityTabInfo(int navigationId, bool notif) {
            tabId = navigationId;
            tabName = "nav_page_" + navigationId;
            isNotif = notif;
        }
    }

    public class ActivityTab {
        private LSharpBehavior mBehavior;
        private UILabel mSelectLabel;
        private UILabel mUnSelectLabel;
        public GoDelegate btnActDel;
        public ActivityTabInfo mData;
        private GameObject mNotif;
        private UISprite mSsprite;
        private UISprite mUnSsprite;
        const string mComIconName = "tab_com";
        private bool mLastIsSelect;
        private GameObject mContent;

        List<TweenPosition> tween = new List<TweenPosition>();

        public ActivityTab(LSharpBehavior behaviour) {
            mBehavior = behaviour;
            mSelectLabel = mBehavior.GetLabel("activityBase_tabLabel");
            mUnSelectLabel = mBehavior.GetLabel("activityBase_tabUnLabel");
            mNotif = mBehavior.GetCtrl("activityBase_tab_notif");

            mContent = mBehavior.GetCtrl("tab_content");
            mSsprite = mBehavior.GetSprite("s_icon");
            mUnSsprite = mBehavior.GetSprite("uns_icon");
            // Every TweenPosition on the content object is collected so that Select can drive them
            // together.
            foreach (var item in mContent.GetComponents<TweenPosition>()) {
                tween.Add(item);
            }
            // The listener sits on the tab's root object, which is also the object passed to the
            // callback.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClick;
        }

        public static ActivityTab Create(ActivityTabInfo data, GameObject preGO, GameObject parent, GoDelegate clickCalBack) {
            // Init, and so Refresh, always runs before Create returns, so the returned tab already
            // shows its data.
            GameObject go = NGUITools.AddChild(parent, preGO);
            go.transform.parent = parent.transform;
            go.SetActive(true);
            ActivityTab ctr = BaseBehavior.GetControllerObj<ActivityTab>(go);
            ctr.Init(data, clickCalBack);
            return ctr;
        }

        private void Init(ActivityTabInfo data, GoDelegate clickCalBac) {
            btnActDel = clickCalBac;
            Refresh(data);
        }

        public void Refresh(ActivityTabInfo data) {
            mData = data;
            // The root object's name follows the tab id, for example tab_314159 for the discount
            // tab.
            mBehavior.gameObject.name = "tab_" + data.tabId;
            mSelectLabel.text = LanguageManager.GetInstance().GetText(data.tabName);
            mUnSelectLabel.text = LanguageManager.GetInstance().GetText(data.tabName);

            // The icon name defaults to tab_ plus the id, and summer tabs 2 and 4 reuse tab_1.
            string spriteName = "tab_" + data.tabId;
            if (data.isSummerAct)  {
                // Summer tabs ignore tabName and take their label from a key ending in the tab id.
                mSelectLabel.text = LanguageManager.GetInstance().GetText("other_act_tab_name_summerAct"+ data.tabId);
                mUnSelectLabel.text = LanguageManager.GetInstance().GetText("other_act_tab_name_summerAct" + data.tabId);
                if (data.tabId == 2 || data.tabId == 4){
                    spriteName = "tab_" + 1;
                }

            }
            // Only the selected sprite's atlas is checked, and a missing icon falls back to
            // tab_com for both sprites.
            if (mSsprite.atlas.GetListOfSprites().IndexOf(spriteName) < 0) {
                spriteName = mComIconName;
            }

            mSsprite.spriteName = spriteName;
            mSsprite.MakePixelPerfect();
            mUnSsprite.spriteName = spriteName;
            mUnSsprite.MakePixelPerfect();

            // After native sizing, if either side exceeds 125, both sprites are scaled by 125
            // divided by the selected sprite's height. A 200-wide, 250-high icon gives a rate of
            // 0.5 and becomes 100 by 125.
            if (mSsprite.height > 125 || mSsprite.width > 125) {
                float rate = 125f / mSsprite.height;
                mSsprite.height = (int)(mSsprite.height * rate);
                mSsprite.width = (int)(mSsprite.width * rate);

                mUnSsprite.height = (int)(mUnSsprite.height * rate);
                mUnSsprite.width = (int)(mUnSsprite.width * rate);
            }

            // Tab 314161 switches both sprites to knapsack_small_atlas with icon 1004, and this
            // happens after the sizing above.
            if(data.tabId == 314161) {
                NGUIUtility.SetAtlas("knapsack_small_atlas", mSsprite.gameObject.transform, "1004");
                NGUIUtility.SetAtlas("knapsack_small_atlas", mUnSsprite.gameObject.transform, "1004");
            }
            
            mNotif.SetActive(data.isNotif);
        }

        public void Select(bool select) {
            // Running tweens are stopped first, so selecting restarts from the beginning instead
            // of continuing.
            for (int i = 0; i < tween.Count; i++) {
                if (tween[i].enabled) {
                    tween[i].enabled = false;
                }

                if (select) {
                    tween[i].ResetToBeginning();
                    tween[i].enabled = true;
                    tween[i].PlayForward();
                } else {
                    // Deselecting snaps the content back to x 0; this branch runs only when select
                    // is false, so the ternary always yields 0. With no tweens collected, nothing
                    // moves in either case.
                    mContent.transform.localPosition = new Vector3(select ? 72 : 0, mContent.transform.localPosition.y, mContent.transform.localPosition.z);
                }
            }
            mLastIsSelect = select;
        }

        public void OnClick(GameObject go) {
            // Without a callback the click is ignored.
            if (btnActDel != null) {
                btnActDel(GetGameObject());
            }
        }

        public void SetNotif(bool isNotif) {
            if (mNotif != null) {
                mNotif.SetActive(isNotif);
            }
        }

        public GameObject GetGameObject() {
            return mBehavior.gameObject;
        }
    }

}
