/*
 * Controls a themed activity panel that holds one tab per event and a content area below it. The
 * constructor reads the theme type and wires the close button, grid and fade. Init only runs once
 * the root's open animation has finished. It builds the tabs and asks the server which event ids
 * are open. The reply either closes the panel or runs Refresh, which decides tab visibility and
 * the current event and then opens that event's content. A notification listener re-runs the tab
 * logic while the panel lives, and OnDestroy removes it.
 */
using System;
using System.Collections.Generic;
using Base;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Base
{
    /// <summary>
    /// 优惠活动 内容控制器 工厂
    /// </summary>
    public class OtherActBaseCtr
    {
        /// <summary>
        /// Prefab name that Create instantiates.
        /// </summary>
        public const string GUI_PATH_SUMMER = "SummerActPanel";
        //------------------------------------------------
        protected const string TAB_NAME = "other_act_tab_name_";
        protected const string HOLIDAY_TYPE_KEY = "holidayType";
        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;
        protected ActThemeType_ mOActType;
        protected GameObject mCloseBtn;
        protected UIGrid mTabsGrid;

        protected const string OTHER_ACT_TYPE_KEY = "otherActType";
        protected Dictionary<int, CommonTabControl> mTabsCtr;

        protected List<int> mOpenActIdList;

        protected GameObject mContentPos;
        /// <summary>
        /// Event whose content is shown; -1 means none. RefreshTabsState sets it back to -1 when no
        /// tab matches it.
        /// </summary>
        protected int mCurEventId = -1;
        /// <summary>
        /// Preferred tab written by Create after the controller is obtained; -1 means no
        /// preference. It is first read in RefreshTabsState, which runs only after the server
        /// reply.
        /// </summary>
        protected int mDefaultTabId = -1;
        /// <summary>
        /// Holds the OnClose of the content now shown, so the next OpenContent can remove it before
        /// building another.
        /// </summary>
        protected SystemDelegate.VoidDelegate mCloseContentDel;
        protected TweenAlpha mContentTweenAlpha;

        public OtherActBaseCtr(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.GetComponent<UIComponent>();
            // When special activities are hidden, the panel ends at once and the tab, grid and
            // list fields are never set.
            if (ActivityDataManager.instance.IsHideSpecAct)
            {
                mRoot.End();
                return;
            }

            int otherActType = mBehavior.GetInt(OTHER_ACT_TYPE_KEY);
            // A type value of -10 closes the panel straight away instead of setting it up.
            if (otherActType == -10)
            {
                OnClickClose(null);
            }
            else
            {
                this.mOActType = (ActThemeType_) otherActType;
                ActivityDataManager.instance.HideOtherActNotif((int) mOActType);
                mCloseBtn = mBehavior.GetCtrl("close_btn");
                mTabsGrid = mBehavior.GetGrid("tabs_Grid");
                // The grid stays hidden until RefreshTabsState has hidden the tabs whose events
                // are not open.
                mTabsGrid.gameObject.SetActive(false);
                mContentPos = mBehavior.GetCtrl("content_pos");
                UIEventListener.Get(mCloseBtn).onClick = OnClickClose;
                mTabsCtr = new Dictionary<int, CommonTabControl>();

                mOpenActIdList = new List<int>();
                // Defers tab setup and the server request until the open animation finishes.
                mRoot.openAction.onFinish.Add(new EventDelegate(Init));
                mContentTweenAlpha = mContentPos.GetComponent<TweenAlpha>();
                // Lets other code re-evaluate tab visibility and badges. The listener is removed
                // in OnDestroy.
                EventNotificationCenter.GetInstance().AddListener("other_activity_tab_notif_update"
                    , RefreshTabsState);
            }
        }

        public static OtherActBaseCtr Create(int defaultTabId, string path)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH_SUMMER);
            OtherActBaseCtr controller = BaseBehavior.GetControllerObj<OtherActBaseCtr>(go);
            controller.mDefaultTabId = defaultTabId;
            return controller;
        }

        /// <summary>
        /// The tabs must be in mTabsCtr before the reply arrives, because the reply drives
        /// RefreshTabsState over that dictionary.
        /// </summary>
        public void Init()
        {
            InitTabsItem();
            RequestOpenActIdList();
        }

        protected void RequestOpenActIdList()
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_OPEN_EVENT_ID,
                RequestActIdCallBack);
            command.AddField(HOLIDAY_TYPE_KEY, (int) mOActType);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// sc 0 means success, and the open-id list is then replaced by the "eventIds" array. An
        /// empty list or any non-zero sc closes the panel.
        /// </summary>
        protected void RequestActIdCallBack(JsonValue json)
        {
            int sc = json.Get("sc").GetInt();
            if (sc == 0)
            {
                JsonValue idJsonValue = json.Get("eventIds");
                mOpenActIdList.Clear();
                for (int i = 0; i < idJsonValue.GetLength(); i++)
                {
                    mOpenActIdList.Add(idJsonValue.Get(i).GetInt());
                }

                if (mOpenActIdList.Count <= 0)
                {
                    OnClickClose(null);
                }
                else
                {
                    Refresh();
                }
            }
            else
            {
                OnClickClose(null);
            }
        }

        /// <summary>
        /// Treats every child of the tab grid as one tab, keyed by its prefab tab id. That id is
        /// the event id later matched against the server's open ids. Two children with the same id
        /// leave only the later one in the dictionary.
        /// </summary>
        protected void InitTabsItem()
        {
            for (int i = 0; i < mTabsGrid.transform.childCount; i++)
            {
                CommonTabControl tab =
                    BaseBehavior.GetControllerObj<CommonTabControl>(mTabsGrid.transform.GetChild(i).gameObject);
                CommonTabControlInfo info = new CommonTabControlInfo(string.Empty, string.Empty, false);
                //设置语言表的key
                info.TabName = TAB_NAME + mOActType.ToString() + tab.GetPrefabTabId();
                info.TabId = tab.GetPrefabTabId() + string.Empty;
                tab.Init(info, OnTabClick);
                mTabsCtr[tab.GetPrefabTabId()] = tab;
            }

            mTabsGrid.repositionNow = true;
        }

        /// <summary>
        /// RefreshTabsState runs first because it chooses mCurEventId, which OpenContent then uses.
        /// </summary>
        protected void Refresh()
        {
            RefreshTabsState();
            OpenContent(mCurEventId);
        }

        protected bool IsActOpen(int eventId)
        {
            return mOpenActIdList.IndexOf(eventId) >= 0;
        }

        /// <summary>
        /// Shows only the tabs whose ids are open and sets their badges. It also picks the current
        /// event when the present one is not open: the default tab if that is open, otherwise an
        /// open tab met during dictionary enumeration. For example, with open ids [2,5] and default
        /// 5 it picks 5. With no default and no current it picks whichever open key comes first,
        /// and later open keys do not replace it.
        /// </summary>
        protected void RefreshTabsState()
        {
            foreach (KeyValuePair<int, CommonTabControl> keyValuePair in mTabsCtr)
            {
                if (mOpenActIdList.IndexOf(keyValuePair.Key) < 0)
                {
                    keyValuePair.Value.GetGameObject().SetActive(false);
                }
                else
                {
                    if (!IsActOpen(mCurEventId))
                    {
                        //设置默认的tab路径
                        if (mDefaultTabId != -1 && IsActOpen(mDefaultTabId))
                        {
                            mCurEventId = mDefaultTabId;
                        }
                        else
                        {
                            mCurEventId = keyValuePair.Key;
                        }
                    }

                    keyValuePair.Value.GetGameObject().SetActive(true);
                    bool isOtherEventNotif =
                        ActivityDataManager.instance.IsOtherEvenitNotif((int) mOActType, keyValuePair.Key);
                    keyValuePair.Value.SetNotif(isOtherEventNotif);
                }
            }

            mTabsGrid.repositionNow = true;
            mTabsGrid.gameObject.SetActive(true);

            // A current id with no tab becomes -1, so OpenContent(-1) builds no content.
            if (mTabsCtr.ContainsKey(mCurEventId))
            {
                UIToggle toggle = mTabsCtr[mCurEventId].GetToggle();
                toggle.Start();
                toggle.Set(true);
            }
            else
            {
                mCurEventId = -1;
            }
        }

        /// <summary>
        /// The tab id arrives as the string set in InitTabsItem. Clicking the tab that is already
        /// current does nothing, so its content is not rebuilt.
        /// </summary>
        protected void OnTabClick(string tabId)
        {
            int eventId = int.Parse(tabId);
            //选择的tab与当前的不同时才进行刷新
            if (mCurEventId != eventId)
            {
                mCurEventId = eventId;
                OpenContent(mCurEventId);
            }
        }

        /// <summary>
        /// Always closes the previous content first, even when the new event id matches no case and
        /// nothing is created. Three of the content types receive RefreshTabState so they can
        /// update their tab badge. Two receive OnClickClose so they can close the whole panel.
        /// </summary>
        protected virtual void OpenContent(int eventId)
        {
            //先调用上次一次打开内容界面的关闭回调，再创建新的内容
            if (mCloseContentDel != null)
            {
                mCloseContentDel();
                mCloseContentDel = null;
            }

            OtherActContentBaseCtrl contentCtrl = null;
            switch ((SummerActType) eventId)
            {
                //充值总额
                case SummerActType.charge_total:
                    contentCtrl = SummerChargeTotalContentCtrl.Create(mContentPos, RefreshTabState);
                    break;
                //充值回馈
                case SummerActType.charge_return:
                    contentCtrl = SummerChargeReturnContentCtrl.Create(mContentPos);
                    break;
                //大转盘
                case SummerActType.big_wheel:
                    contentCtrl = TurningDiscPanelController.Create(mContentPos, RefreshTabState);
                    break;
                //成长之路
                case SummerActType.grow_gift:
                    contentCtrl = SummerGrowBagContentCtrl.Create(mContentPos, RefreshTabState);
                    break;
                //感恩大礼包
                case SummerActType.supper_cheap_gift:
                    contentCtrl = SummerSupperBagContentCtrl.Create(mContentPos);
                    ((SummerSupperBagContentCtrl) contentCtrl).CloseActDel = OnClickClose;
                    break;
                //灵魂宝箱
                case SummerActType.souls_box:
                    contentCtrl = SummerSoulsBoxContentCtrl.Create(mContentPos);
                    ((SummerSoulsBoxContentCtrl) contentCtrl).CloseActDel = OnClickClose;
                    break;
            }

            if (contentCtrl != null)
            {
                // Sets the content's panel depth from this panel's depth.
                NGUIUtility.AdjustPanelDepth(contentCtrl.GetGameObject(), mBehavior.GetComponent<UIPanel>().depth, true);
                mCloseContentDel = contentCtrl.OnClose;
                // Restarts the content fade from its start on every content switch.
                mContentTweenAlpha.ResetToBeginning();
                mContentTweenAlpha.PlayForward();
            }
        }

        /// <summary>
        /// Callback for content pages. It sets the badge of the matching tab and ignores ids that
        /// have no tab.
        /// </summary>
        private void RefreshTabState(bool isNotif, int eventId)
        {
            if (mTabsCtr.ContainsKey(eventId))
            {
                mTabsCtr[eventId].SetNotif(isNotif);
            }
        }

        /// <summary>
        /// Accepts a null object because the controller also calls it directly. The guard skips the
        /// work once the behavior or its object is gone. It asks ActivityDataManager to request the
        /// open ids again before ending the root.
        /// </summary>
        public void OnClickClose(GameObject go)
        {
            if (mBehavior != null && mBehavior.gameObject != null)
            {
                ActivityDataManager.instance.RequestOpenActIdList();
                mRoot.End();
            }
        }

        /// <summary>
        /// Unregisters the listener added in the constructor, so RefreshTabsState is not called
        /// after destruction.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("other_activity_tab_notif_update",
                RefreshTabsState);
            BJDebug.Log("======================= Destroy OtherActBaseCtr");
        }
    }
}
