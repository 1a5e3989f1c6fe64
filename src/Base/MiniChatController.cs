/*
 * Runs the small chat strip, which shows up to three messages of one channel and opens the full
 * chat panel when tapped. Its rows are refilled from ChatManager's unshielded data when the
 * channel changes or ChatManager reports an update. A timer polls the server for new messages
 * while the strip is active in the hierarchy. Tapping hides the strip and broadcasts LoadChat with
 * a callback that shows the strip again when the chat panel closes. OnDestroy must be called to
 * remove the update hook registered in Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class MiniChatController
    {
        private LSharpBehavior mBehavior;
        private List<ChatInfo> data_ = new List<ChatInfo>();
        private GameObject mEnterChatCollider;
        private GameObject mChatIconBtn;
        private GameObject mChatItem;
        private UITable mMiniTable;
        private List<RichDialogBaseNGUI> mLabelList;
        private GameObject mMiniParent;
        private ChatType mChatType;
        private bool mIsHideOther;
        private string phizStr;

        /// <summary>
        /// Time sent with each poll. After every send it becomes the current time, so the next poll
        /// asks from the moment of this one.
        /// </summary>
        private long lastRecvChatTime;
        
        public MiniChatController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mIsHideOther = false;
            mEnterChatCollider = mBehavior.GetCtrl("chatEnterCollider");
            mChatIconBtn = mBehavior.GetCtrl("minibg");
            mChatItem = mBehavior.GetCtrl("miniChatLabel");
            mMiniTable = mBehavior.GetTabel("miniTable");
            mMiniParent = mBehavior.GetCtrl("miniObj");
            UIEventListener.Get(mChatIconBtn).onClick = OnClickedEntrance;
            UIEventListener.Get(mEnterChatCollider).onClick = OnClickedEntrance;
            mChatType = ChatType.World;
            phizStr = LanguageManager.GetInstance().GetText("mini_chat_fix_phiz");
            Init();
			// The timer is created on the parent object, and one of its timings comes from the
			// miniChatRequestTime setting.
			Timer.Create(mBehavior.transform.parent.gameObject, RequestChatInfo, 1f, GlobalConfig.GetInstance().GetGameIntByKey("miniChatRequestTime", 30)).StartTimer();
        }
        private void Init()
        {
            mLabelList = new List<RichDialogBaseNGUI>();
            // Creates exactly three row labels from the template, named 0 to 2 and scaled to half
            // size. ShowChatList never fills more rows than these.
            for (int i = 0; i < 3; i++)
            {
                mLabelList.Add(NGUITools.AddChild(mMiniTable.gameObject, mChatItem).GetComponent<RichDialogBaseNGUI>());
                mLabelList[i].name = i + string.Empty;
                mLabelList[i].transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }
            SetMiniShow(true);
            RefreshChatList();
            ChatManager.GetInstance().AddChatUpdate(RefreshChatList);
        }


        public void SetChannel(ChatType type, bool isHideOther)
        {
            mChatType = type;
            mIsHideOther = isHideOther;
            RefreshChatList();
        }
        // 开启或者收取到聊天消息后都要刷新数据
        public void RefreshChatList()
        {
            // The update hook can fire after the strip's object is gone; in that case this call
            // does nothing.
            if (mBehavior == null || mBehavior.gameObject == null)
            {
                return;
            }
            data_ = ChatManager.GetInstance().GetDataWithoutShield(mChatType);
            ShowChatList();
        }
        // 点击进入聊天面板
        private void OnClickedEntrance(GameObject go)
        {
            SetMiniShow(false);
            NoticeWeakPanel.GetInstance().OnActive(false);
            EventNotificationCenter.GetInstance().Broadcast<SystemDelegate.VoidDelegate, ChatType, bool>("LoadChat", ChatPanelCloseCB, mChatType, mIsHideOther);
        }
        // 聊天界面关闭后的回调
        private void ChatPanelCloseCB()
        {
            SetMiniShow(true);
        }
        private void SetMiniShow(bool isShow)
        {
            mMiniParent.SetActive(isShow);
        }
        /// <summary>
        /// Clears every row first, so rows with no message left end up empty. Row i gets element
        /// Count - i - 1, so the list is read from its end. With five messages, rows 0, 1 and 2
        /// show elements 4, 3 and 2, and the loop stops at the fourth pass.
        /// </summary>
        private void ShowChatList()
        {
            for (int i = 0; i < mLabelList.Count; i++)
            {
                mLabelList[i].realStr = string.Empty;
            }
            string tempStr = string.Empty;
            for (int i = 0; i < data_.Count; i++)
            {
                tempStr = ChatManager.GetInstance().GetChatStrByType(ChatPanelState.mini, data_[data_.Count - i - 1]);
                if (i >= mLabelList.Count)
                {
                    break;
                }
                mLabelList[i].realStr = tempStr + "#al#";
                UILabel[] mLabels = mLabelList[i].GetComponents<UILabel>();
            }
            // Makes the table lay out its rows again now that their text has changed.
            mMiniTable.repositionNow = true;
        }
        private void RequestChatInfo(float timer)
        {
            // No request is sent once the strip is torn down or while it is hidden in the hierarchy.
            if (mBehavior == null || mBehavior.gameObject == null || !mBehavior.gameObject.activeInHierarchy)
            {
                return;
            }

            // On the first poll there is no earlier time, so the current time is sent.
            if (lastRecvChatTime == 0)
            {
                lastRecvChatTime = GameManager.GetInstance().GetCurrentTime();
            }
            SocketNetCommand sendData = new SocketNetCommand(NetProtocol.ON_GET_CHAT, null);
            sendData.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            sendData.AddField("lastRecvChatTime", lastRecvChatTime);
            sendData.SetIsBlock(false);
            SocketManager.GetInstance().Send(sendData);
            lastRecvChatTime = GameManager.GetInstance().GetCurrentTime();
        }

        public void OnDestroy()
        {
            ChatManager.GetInstance().RemoveChatUpdate(RefreshChatList);
        }

    }
}
