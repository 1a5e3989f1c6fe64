/*
 * Panel that previews, star by star, which eidolons a summon type can yield. Create loads the
 * panel prefab. Fetching the controller runs the constructor, which calls InitModel to find the
 * controls and hook both exit targets, and then Init builds the tabs, chooses the starting tab and
 * fills the scroll view. A tab click clears the scroll view and rebuilds it for the new type from
 * the summon list read once in Init. OnExit ends the panel's UIComponent, then reports true to the
 * optional callback.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    /// <summary>
    /// SummonEidolonLookPanel界面类
    /// function: 召唤英灵视图打开
    /// </summary>
    public class SummonEidolonLookPanelController
    {
        private const string PANEL_NAME = "SummonEidolonLookPanel";
        private const string SUMMON_EIDLON_LOOK_TAB_NAME = "summon_eidolon_look_tab_name_";

        private SummonLookType mSummonLookType;

        private LSharpBehavior mBehavior;
        private GameObject mExitBg;
        private GameObject mExitBtn;
        private UILabel mTitleLab;
        private GameObject mTabParent;
        private Dictionary<SummonLookType, CommonTabControl> mStoreTabsContr;

        private GameObject mLookParent;
        private GameObject mLookItem;

        private List<Summon> mSummonList;

        private SystemDelegate.BoolDelegate callBack_;
        // constructer
        public SummonEidolonLookPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            InitModel();
        }

        public static SummonEidolonLookPanelController Create()
        {
            var go = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);

            var info = BaseBehavior.GetControllerObj<SummonEidolonLookPanelController>(go);
            info.Init();

            return info;
        }

        public void SetCallBack(SystemDelegate.BoolDelegate callBack)
        {
            callBack_ = callBack;
        }

        #region Methods

        private void InitModel()
        {
            mExitBg = mBehavior.GetCtrl("exit_widght");
            UIEventListener.Get(mExitBg).onClick = OnExit;
            mExitBtn = mBehavior.GetCtrl("exit_btn");
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            mTitleLab = mBehavior.GetLabel("title_lab");
            mTitleLab.text = LanguageManager.GetInstance().GetText("summon_eidolon_look_title");

            mTabParent = mBehavior.GetCtrl("tab_widght");

            mLookParent = mBehavior.GetCtrl("scroll_view_panel");
            mLookItem = mBehavior.GetCtrl("eidolon_look_class");
        }

        private void Init()
        {
            // The panel starts on the equality tab unless summonExtreceIsShow is set, in which
            // case it starts on extreme.
            mSummonLookType = GlobalConfig.GetInstance().summonExtreceIsShow == false ? SummonLookType.equality : SummonLookType.extreme;
            mSummonList = SummonManager.GetInstance().GetSummonInfoes();

            mStoreTabsContr = new Dictionary<SummonLookType, CommonTabControl>(new FastEnumIntEqualityComparer<SummonLookType>());
            for (int i = 0; i < mTabParent.transform.childCount; ++i)
            {
                var go = mTabParent.transform.GetChild(i).gameObject;
                var contr = BaseBehavior.GetControllerObj<CommonTabControl>(go);
                // The tab child at index i maps to SummonLookType value i + 1, so child order must
                // follow the enum numbering from 1. Init later indexes extreme and the starting
                // type, and an unmapped key there throws KeyNotFoundException.
                mStoreTabsContr[(SummonLookType)(i + 1)] = contr;
            }

            mStoreTabsContr[SummonLookType.extreme].GetGameObject().SetActive(GlobalConfig.GetInstance().summonExtreceIsShow);
            // The extreme tab is hidden when the flag is off, and the grid is told to reposition
            // so the visible tabs close the gap.
            mTabParent.GetComponent<UIGrid>().repositionNow = true;

            foreach (var item in mStoreTabsContr)
            {
                // Concatenating the enum gives its name, for example the prefix followed by
                // "extreme".
                string tabName = SUMMON_EIDLON_LOOK_TAB_NAME + item.Key;

                // The tab id is the enum's integer as text, which OnClickTab parses back into the
                // type.
                var tabInfo = new CommonTabControlInfo(tabName, (int)item.Key + string.Empty, true);
                item.Value.Init(tabInfo, OnClickTab);
            }
            
            mStoreTabsContr[mSummonLookType].GetToggle().Start();
            // The starting tab's toggle is started by hand before it is set on.
            mStoreTabsContr[mSummonLookType].GetToggle().Set(true);

            RefreshLookObj(mSummonLookType);
        }

        private void OnClickTab(string tabId)
        {
            SummonLookType summonLookType = (SummonLookType)int.Parse(tabId);
            // Clicking the current tab again returns early, so the content is not rebuilt.
            if (mSummonLookType == summonLookType)
            {
                return;
            }

            mSummonLookType = summonLookType;
            // Old rows are cleared before the rebuild, and the scroll view is reset afterwards so
            // the new content starts at the top.
            BJUtility.ClearChild(mLookParent);
            RefreshLookObj(mSummonLookType);
            mLookParent.GetComponent<UIScrollView>().ResetPosition();
        }

        private void RefreshLookObj(SummonLookType typeObj)
        {
            // Only the first summon entry whose type matches is used, because of the break after
            // it. Non-matching entries are skipped.
            foreach (var item in mSummonList)
            {
                if (item.GetSummonConfig().GetSummonType() != (int)typeObj)
                {
                    continue;
                }
                JsonValue jsonObj = item.GetSummonConfig().GetEidlonListJson();
                JsonValue about = item.GetSummonConfig().GetEidolonJsonArray2();
                // Both config values are JS-style strings parsed into JSON objects, and the extend
                // data is checked for null only after parsing.
                jsonObj = JsonUtility.ToObjectFromJS(jsonObj.GetString());
                about = JsonUtility.ToObjectFromJS(about.GetString());
                int lines = 0;
                int len = 0;
                bool isAfter = false;
                // Rows are built from star 4 down to star 1 using keys "4" to "1", so the highest
                // star comes first.
                for (int i = 3; i >= 0; i--)
                {
                    string svr_star_key = (i + 1).ToString();
                    JsonValue arrayObj = jsonObj.Get(svr_star_key);
                    var extendArrayObj = about != null ? about.Get(svr_star_key) : null;
                    // A star with no ids, or whose first id is 0, is skipped and does not advance
                    // lines.
                    if (arrayObj.GetLength() == 0)
                    {
                        continue;
                    }

                    if (arrayObj.Get(0).GetInt() == 0)
                    {
                        continue;
                    }

                    // Only the 4-star row can use extend mode, and only when the extend level
                    // limit is not -1.
                    var extend = item.GetSummonConfig().GetExtendLevelLimit() == -1 ? false : i == 3;


                    var look = SummonEidolonLookItem.Create(mLookParent, mLookItem, int.Parse(svr_star_key), arrayObj, extend, extendArrayObj, item.GetSummonConfig().GetExtendLevelLimit());
                    if (isAfter)
                    {
                        look.SetPosition(313 - (300 * lines) - len);
                    }
                    else
                    {
                        // Before any tall row, y = 313 - 300*lines. A 4-star row is raised by 150,
                        // so it sits at 463 when it comes first, and the next row sits at 13.
                        look.SetPosition(313 - (300 * lines) - (i == 3 ? -150 : 0) );
                    }

                    // This holds only for 9 or more ids. Rows with 9 to 15 ids give len 90 and
                    // rows with 16 to 23 ids give 265. Once set, isAfter stays true, and len
                    // changes only at the next row with more than 8 ids.
                    if (arrayObj.GetLength() / 8 * 175 > 0 && arrayObj.GetLength() > 8)
                    {
                        len = (arrayObj.GetLength() / 8 * 175) - 85;
                        isAfter = true;
                    }
                    lines++;
                }
                break;
            }
            // The scroll view updates its position after all rows are added.
            mLookParent.GetComponent<UIScrollView>().UpdatePosition();

            if (typeObj == SummonLookType.diamond)
            {
                // For the diamond tab, a SpringPanel is added if missing and targeted at (0, -192,
                // 0), which springs the scroll view to that offset.
                var springPanel = BJUtility.AddComponentIfNull<SpringPanel>(mLookParent);
                springPanel.target = new Vector3(0, -192, 0);
                springPanel.enabled = true;
            }
        }

        private void OnExit(GameObject go)
        {
            // The panel's UIComponent is ended before the callback runs, and the callback receives
            // true.
            mBehavior.GetComponent<UIComponent>().End();
            if (callBack_ != null)
            {
                callBack_(true);
            }
        }

        #endregion
    }
}
