/*
 * Shows a list of friends to pick a proposal target from. Init runs from the constructor and keeps
 * friends with a different hero id and a level of at least 15, storing them both in order and by
 * uid. It then hands the count to an endless list, or shows an empty-list tip when nothing passes.
 * Create loads the prefab and stores the callback; picking a row passes the matching FriendInfo to
 * that callback and closes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Base
{
    public class ProposeDropPanelCtr
    {
        //确认按钮
        GameObject mSelectEndBtn;
        GameObject mCloseBtn;
        GameObject mPreItem;

        LSharpBehavior mBehavior;
        //界面框架
        UIComponent mRoot;

        UIEndlessList mLessList;


        /// <summary>
        /// Filtered friends in list order; the endless list's realIndex indexes into this list.
        /// </summary>
        List<FriendInfo> isomerismList = new List<FriendInfo>();

        /// <summary>
        /// The same friends keyed by uid, used to resolve the uid a row reports when it is picked.
        /// </summary>
        Dictionary<int, FriendInfo> mData = new Dictionary<int, FriendInfo>();

        /// <summary>
        /// Callback set by Create; it may be null, in which case selecting only closes the panel.
        /// </summary>
        OnSelectConfirm onConfirm;



        public ProposeDropPanelCtr(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.GetComponent<UIComponent>();
            mLessList = mBehavior.GetComponent<UIEndlessList>();

            mPreItem = mBehavior.GetCtrl("friend_item_obj");
            mSelectEndBtn = mBehavior.GetCtrl("select_end_btn");
            mCloseBtn = mBehavior.GetCtrl("CloseBtn");
            // The confirm button only closes the panel. A choice is made by tapping a row.
            UIEventListener.Get(mSelectEndBtn).onClick = OnClose;
            UIEventListener.Get(mCloseBtn).onClick = OnClose;
            Init();
        }

        public static ProposeDropPanelCtr Create(OnSelectConfirm del)
        {
            GameObject gameObj = AssetBundleLoad.Instance.CreateGameObject("ProposeDropFriendList");
            ProposeDropPanelCtr propPanelCtr = BaseBehavior.GetControllerObj<ProposeDropPanelCtr>(gameObj);
            propPanelCtr.onConfirm = del;
            return propPanelCtr;
        }

        void Init()
        {
            List<FriendInfo> friendList = FriendManager.GetInstance().GetFriendList();
            // For example, a level-14 friend, or one whose heroId equals the current hero's
            // character id, is left out.
            int curHeroId = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
            int mLevelLimit = 15;
            foreach (var item in friendList)
            {
                if (item.heroId != curHeroId && item.level >= mLevelLimit)
                {
                    isomerismList.Add(item);
                    // A repeated uid overwrites the dictionary entry, while the list keeps both
                    // rows.
                    mData[item.uid] = item;
                }
            }
            // When no friend passes the filter, the endless list is never initialized and a tip is
            // placed under the BG control instead.
            if (isomerismList.Count > 0)
            {
                mLessList.Init(OnInitItem, isomerismList.Count, mPreItem);
            }
            else 
            {
                ListIsNullTipControl.Create(LanguageManager.GetInstance().GetText("none_can_propose_friend"), mBehavior.GetCtrl("BG"), true);
            }
        }
        /// <summary>
        /// The endless list calls this for each visible row, with realIndex pointing into
        /// isomerismList.
        /// </summary>
        void OnInitItem(GameObject itemObj, int realIndex)
        {
            ProposeFriendItemCtr item = BaseBehavior.GetControllerObj<ProposeFriendItemCtr>(itemObj);
            item.Init(isomerismList[realIndex], OnSelectItem);
        }

        /// <summary>
        /// The value is a friend uid. An unknown uid is ignored; a known one is passed to the
        /// callback, if one is set, and then the panel closes.
        /// </summary>
        void OnSelectItem(int value)
        {
            if (mData.ContainsKey(value))
            {
                if (onConfirm != null)
                {
                    onConfirm(mData[value]);
                }
                OnClose(null);
            }
        }

        void OnClose(GameObject go)
		{
			mRoot.End();
		}

        public delegate void OnSelectConfirm(FriendInfo info);

    }
}
