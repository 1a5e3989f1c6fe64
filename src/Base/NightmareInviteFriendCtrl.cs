/*
 * Runs the panel for inviting friends or guild members into a nightmare story. Create loads the
 * panel, Init sets the texts and asks the server for candidates for mStoryId, and CallOver
 * rebuilds the row grid from the reply. Both tabs send the same request; isShowFriend decides
 * which array CallOver reads and which tab looks selected. Clicking a row toggles it in
 * selectedItems. Invite sends the selected uids with the story id and closes the panel once the
 * reply comes back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class NightmareInviteFriendCtrl
    {
        private const string GUI_PATH = "NightmareInviteFriendPanel";
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private UILabel titleLabel;
        private GameObject prefab;
        private UIGrid parent;
        private GameObject inviteBtnObj;
        private GameObject friendBtn;
        private GameObject societyBtn;

        private UILabel friendTab;
        private GameObject friendNormalObj;
        private GameObject friendSelectObj;
        private UILabel selectedFriendTab;

        private UILabel societyTab;
        private GameObject societyNormalObj;
        private GameObject societySelectObj;
        private UILabel selectedSocietyTab;

        private UILabel inviteBtnLabel;
        private GameObject cancleBtn;
        private UILabel cancleBtnLabel;

        /// <summary>
        /// Story id passed to Create; it is sent with both the candidate query and the invite.
        /// </summary>
        private int mStoryId;
        /// <summary>
        /// Tip for an empty list. It is created on the first empty reply and afterwards only shown
        /// or hidden.
        /// </summary>
        private ListIsNullTipControl noneTipC;

        private List<NightmareFriendItemCtrl> friendsList = new List<NightmareFriendItemCtrl>();
        /// <summary>
        /// Rows the player has ticked, in click order, and CallInvite sends their uids in that
        /// order. Each row appears at most once because SetItemSelected toggles membership.
        /// </summary>
        private List<NightmareFriendItemCtrl> selectedItems = new List<NightmareFriendItemCtrl>();
        /// <summary>
        /// Tells CallOver which array to read. It is read when the reply arrives, so the tab chosen
        /// last before the reply decides.
        /// </summary>
        private bool isShowFriend = true;

        public NightmareInviteFriendCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.GetComponent<UIComponent>();
            titleLabel = mBehavior.GetLabel("title_label");

            prefab = mBehavior.GetCtrl("friend_item_obj");
            parent = mBehavior.GetGrid("friend_grid");

            friendBtn = mBehavior.GetCtrl("tab_friend_btn");
            societyBtn = mBehavior.GetCtrl("tab_society_btn");

            friendTab = mBehavior.GetLabel("tab_friend_label");
            friendNormalObj = mBehavior.GetCtrl("tab_friend_bg");
            friendSelectObj = mBehavior.GetCtrl("tab_friend_selected");
            selectedFriendTab = mBehavior.GetLabel("tab_friend_selected_label");

            societyNormalObj = mBehavior.GetCtrl("tab_society_bg");
            societySelectObj = mBehavior.GetCtrl("tab_society_selected");
            societyTab = mBehavior.GetLabel("tab_society_label");
            selectedSocietyTab = mBehavior.GetLabel("tab_society_selected_label");

            inviteBtnObj = mBehavior.GetCtrl("invite_btn");
            inviteBtnLabel = mBehavior.GetLabel("invite_btn_label");
            cancleBtn = mBehavior.GetCtrl("cancle_btn");
            cancleBtnLabel = mBehavior.GetLabel("cancle_btn_label");

            UIEventListener.Get(inviteBtnObj).onClick = OnInvite;
            UIEventListener.Get(cancleBtn).onClick = OnClose;
            // Tabs react to onSelect, not onClick. The handlers act only when isSelected is true,
            // so losing selection does nothing.
            UIEventListener.Get(friendBtn.gameObject).onSelect = OnTabFriend;
            UIEventListener.Get(societyBtn.gameObject).onSelect = OnTabSociety;
        }

        public static NightmareInviteFriendCtrl Create(int storyId)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NightmareInviteFriendCtrl c = go.GetControllerObj<NightmareInviteFriendCtrl>();
            c.Init(storyId);
            return c;
        }

        private void Init(int storyId)
        {
            mStoryId = storyId;
            titleLabel.text = LanguageManager.GetInstance().GetText("invite_label");
            friendTab.text = LanguageManager.GetInstance().GetText("mail_from_personal_btn");
            selectedFriendTab.text = LanguageManager.GetInstance().GetText("mail_from_personal_btn");
            societyTab.text = LanguageManager.GetInstance().GetText("guild_title_label");
            selectedSocietyTab.text = LanguageManager.GetInstance().GetText("guild_title_label");
            inviteBtnLabel.text = LanguageManager.GetInstance().GetText("invite_label");
            cancleBtnLabel.text = LanguageManager.GetInstance().GetText("open_dialog_btn_close");
            CallFriend();
        }

        /// <summary>
        /// Shows the friend tab as selected and the guild tab as normal; OnSocietyToggleChange is
        /// its mirror image.
        /// </summary>
        private void OnFriendToggleChange()
        {
            friendNormalObj.gameObject.SetActive(false);
            friendSelectObj.gameObject.SetActive(true);
            societyNormalObj.gameObject.SetActive(true);
            societySelectObj.gameObject.SetActive(false);
        }
        private void OnSocietyToggleChange()
        {
            friendNormalObj.gameObject.SetActive(true);
            friendSelectObj.gameObject.SetActive(false);
            societyNormalObj.gameObject.SetActive(false);
            societySelectObj.gameObject.SetActive(true);
        }

        /// <summary>
        /// Callback given to each row: it maps the clicked row object back to its controller and
        /// flips its state. Example: the first click on row A adds it and lights its highlight; a
        /// second click removes it and clears the highlight.
        /// </summary>
        private void SetItemSelected(GameObject go)
        {
            if (go != null)
            {
                var c = go.GetControllerObj<NightmareFriendItemCtrl>();
                if (selectedItems.Contains(c) == true)
                {
                    c.SetSelected(false);
                    selectedItems.Remove(c);
                }
                else
                {
                    c.SetSelected(true);
                    selectedItems.Add(c);
                }
            }
        }

        /// <summary>
        /// With at least one row selected, this sends the invite and the panel closes in the reply
        /// handler. With none selected, the panel closes at once.
        /// </summary>
        public void OnInvite(GameObject go)
        {
            if (selectedItems.Count > 0)
            {
                CallInvite();
            }
            else
            {
                mRoot.End();
            }
        }

        public void OnTabFriend(GameObject go, bool isSelected)
        {
            if (isSelected == true)
            {
                isShowFriend = true;
                CallFriend();
            }
        }

        public void OnTabSociety(GameObject go, bool isSelected)
        {
            if (isSelected == true)
            {
                isShowFriend = false;
                CallFriend();
            }
        }

        /// <summary>
        /// Sends the candidate query; the reply goes to CallOver and errors go to
        /// NightmareErrorCodeHelper.OnTips. It is called from Init and from each tab switch, so the
        /// grid is rebuilt from server data every time.
        /// </summary>
        private void CallFriend()
        {
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_LOAD_CAN_INVITE_FRIEND, CallOver, NightmareErrorCodeHelper.OnTips);
            cmd.AddField("storyId", mStoryId);
            SocketManager.GetInstance().Send(cmd);
        }

        private void CallOver(JsonValue json)
        {
            // Rows are destroyed immediately so the grid does not reposition around dead children
            // later this frame. selectedItems is cleared with them, so it never points at
            // destroyed rows.
            friendsList.Clear();
            selectedItems.Clear();

            BJUtility.PurgeChildren(parent.gameObject, true);

            JsonValue friends = null;
            // The tab styling is applied here rather than in the tab handlers, so it changes only
            // when data for that tab arrives.
            if (isShowFriend == true)
            {
                friends = json.Get("friendInfo");
                OnFriendToggleChange();
            }
            else
            {
                friends = json.Get("societyMembers");
                OnSocietyToggleChange();
            }

            // With no entries, the rows are already gone, so the tip replaces the grid and both
            // buttons are hidden. The early return skips the row loop and the reposition.
            if (friends.GetLength() == 0)
            {
                //显示没空
                if (noneTipC == null)
                {
                    noneTipC = ListIsNullTipControl.Create(LanguageManager.GetInstance().GetText("no_suitable_friend_tip"), mBehavior.gameObject, true);
                    noneTipC.SetFontStyle(FontStyle.Normal);
                }
                else
                {
                    noneTipC.mBehavior.gameObject.SetActive(true);
                    noneTipC.ShowTip();
                }
                inviteBtnObj.SetActive(false);
                cancleBtn.SetActive(false);
                return;
            }
            else
            {
                if (noneTipC != null && noneTipC.mBehavior.gameObject.activeInHierarchy == true)
                    noneTipC.mBehavior.gameObject.SetActive(false);
            }

            inviteBtnObj.SetActive(true);
            cancleBtn.SetActive(true);

            for (int i = 0; i < friends.GetLength(); i++)
            {
                FriendInfo info = new FriendInfo(friends.Get(i));

                // Entries whose level is below the level of navigation step 10101 get no row.
                // Example: if that step's level is 20, a level 18 friend is skipped and a level 25
                // friend is shown.
                NavigationStepData naviStepcData = NavigationDataManager.instance.GetNavPathConfig(10101);
                if (info.level < naviStepcData.level)  //过滤掉无法看到的邀请人
                {
                    continue;
                }

                // SetItemSelected is passed as the row's click callback, so selection state stays
                // in this panel.
                NightmareFriendItemCtrl c = NightmareFriendItemCtrl.Create(prefab, parent.gameObject, info, SetItemSelected);
                friendsList.Add(c);
            }
            parent.repositionNow = true;
        }

        private void CallInvite()
        {
            // Builds a JSON array of the selected uids. Example: rows ticked in the order B then A
            // give [uid of B, uid of A].
            JsonValue data = JsonValue.Array();
            foreach (var v in selectedItems)
            {
                data.Add(v.GetFriendInfo().uid);
            }
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_SEND_INVITE_TO_FRIEND, InviteOver, NightmareErrorCodeHelper.OnTips);
            cmd.AddField("fGpIds", data);
            cmd.AddField("storyId", mStoryId);
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Closes on success. An error reply goes to OnTips instead and leaves the panel open.
        /// </summary>
        private void InviteOver(JsonValue json)
        {
            //邀请成功  
            //只是确认发出去了

            OnClose();
        }

        /// <summary>
        /// The default null argument lets this serve both as the cancel button's click handler and
        /// as a plain call from InviteOver.
        /// </summary>
        private void OnClose(GameObject go = null)
        {
            mRoot.End();
        }
    }
}
