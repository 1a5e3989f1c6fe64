/*
 * Shows a details panel for another player and runs the friend actions offered from it. Create
 * instantiates the prefab, gets the controller bound to it, and passes the player's FriendInfo to
 * Init. The constructor must already have resolved every widget by name, because Init fills labels
 * and wires button clicks from those fields. Each button either sends a socket request whose
 * callback updates the screen, or closes the panel and opens another one. isFriend and the last
 * text pair (index 9) stay in step, so the delete button reads as an add-friend button whenever
 * the player is not a friend.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;

namespace Base
{
    public class FriendInfoPanelController
    {
        private const string GUI_PATH = "FriendInfoPanel";

        /// <summary>
        /// Behaviour on the instantiated prefab; every widget lookup and every End() call that
        /// closes the panel goes through it.
        /// </summary>
        LSharpBehavior mBehavior;

        GameObject mIconObj;
        KnapsackIconView mView;
        UILabel mHeadLvLabel;
        UILabel mNameLabel;
        UILabel mBcNumLabel;
        UILabel mSocietyName;
        UILabel mVipLabel;
        UILabel mMateLab;
        UILabel mMateName;
        UILabel mRankValue;
        /// <summary>
        /// Ten localized text pairs, filled in a fixed order in the constructor; index 9 is the
        /// delete button label, which later code swaps to the add-friend text.
        /// </summary>
        BJLanguageTextPair[] mTexts;

        GameObject mTeamBtn;
        GameObject mChatBtn;
        GameObject mBattleBtn;
        GameObject mBlackListBtn;
        GameObject mMailBtn;
        GameObject mDeleteBtn;
        GameObject mNoClosePart;

        Dictionary<int, JsonValue> mTeamDetailData;

        /// <summary>
        /// Set only when the panel was opened from a friend list row; OnRemove uses it to route
        /// deletion through that row.
        /// </summary>
        FriendItemController mFriendItemCtr;
        /// <summary>
        /// Set only when the panel was opened from the chat side; it changes how chat and removal
        /// behave.
        /// </summary>
        FriendChatFriendObjRightController litteCtrl;
        JsonValue mPlayInfoJson;
        Transform teamInfoPos;
        int mPlayerType = 0;

        /// <summary>
        /// The target player's uid as text, used in every request about that player and parsed back
        /// to int for the blacklist call.
        /// </summary>
        string mGpid;
        /// <summary>
        /// Starts from FriendInfo.isFriend and is cleared locally after a removal, so later clicks
        /// treat the player as a stranger.
        /// </summary>
        bool isFriend;
        FriendInfo mInfo;

        public MainZonePanelCtr mMainzonePanelCtr;
        UISprite sexIcon;
        public FriendInfoPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mMateLab = mBehavior.GetLabel("coupleLab");
            // The partner label is optional in the prefab, so it is only filled when the lookup
            // found a live object.
            if ((bool)mMateLab)
            {
                mMateLab.text = LanguageManager.GetInstance().GetText("MateLabel") + ":";
            }
            mMateName = mBehavior.GetLabel("coupleName");
            mNoClosePart = mBehavior.GetCtrl("no_close_part");
            mIconObj = mBehavior.GetCtrl("my_head_icon_parent");
            mView = mIconObj.GetComponent<KnapsackIconView>();
            mHeadLvLabel = mBehavior.GetLabel("my_head_level_label");
            mNameLabel = mBehavior.GetLabel("name_label");
            mBcNumLabel = mBehavior.GetLabel("player_bc_num_label");
            mSocietyName = mBehavior.GetLabel("player_societyLordNameLabel");
            mVipLabel = mBehavior.GetLabel("vip_label");
            mRankValue = mBehavior.GetLabel("player_rank_num_label");

            mTeamBtn = mBehavior.GetCtrl("friend_team_btn");
            mChatBtn = mBehavior.GetCtrl("friend_private_chat_btn");
            mBattleBtn = mBehavior.GetCtrl("friend_battle_btn");
            mBlackListBtn = mBehavior.GetCtrl("friend_black_list_btn");
            mMailBtn = mBehavior.GetCtrl("friend_mail_btn");
            mDeleteBtn = mBehavior.GetCtrl("friend_delete_btn");
            teamInfoPos = mBehavior.GetCtrl("teamInfo_pos").transform;

            mTexts = new BJLanguageTextPair[10];
            mTexts[0] = mBehavior.GetTextPair("rank_player_info_title_label");
            mTexts[1] = mBehavior.GetTextPair("player_bc_label");
            mTexts[2] = mBehavior.GetTextPair("player_societyLordLabel");
            mTexts[3] = mBehavior.GetTextPair("friend_player_rank_label");
            mTexts[4] = mBehavior.GetTextPair("friend_team_btn_label");
            mTexts[5] = mBehavior.GetTextPair("friend_private_chat_btn_label");
            mTexts[6] = mBehavior.GetTextPair("friend_battle_btn_label");
            mTexts[7] = mBehavior.GetTextPair("friend_black_list_btn_label");
            mTexts[8] = mBehavior.GetTextPair("ToZoneBtnLab");
            mTexts[9] = mBehavior.GetTextPair("friend_delete_btn_label");
            sexIcon = mBehavior.GetSprite("sex_sprite");

            // Each text pair is refreshed once so the static captions show the current language
            // before Init runs.
            foreach (var textPair in mTexts)
            {
                textPair.Refresh();
            }
        }

        public static FriendInfoPanelController Create(FriendInfo info)
        {
            // Opening without a list row or chat controller makes OnRemove fall through to sending
            // the delete request itself.
            return Create(info, null);
        }

        public static FriendInfoPanelController Create(FriendInfo info, FriendItemController ctr, FriendChatFriendObjRightController otherCtrl = null)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            FriendInfoPanelController ctl = BaseBehavior.GetControllerObj<FriendInfoPanelController>(obj);
            ctl.Init(info, ctr, otherCtrl);
            return ctl;
        }

        private void Init(FriendInfo info, FriendItemController ctr, FriendChatFriendObjRightController otherCtrl)
        {
            mInfo = info;
            mFriendItemCtr = ctr;
            litteCtrl = otherCtrl;

            // The player's icon, level, name and power are copied straight from FriendInfo with no
            // fallback.
            mView.Refresh(info.iconId, 1, true);
            mHeadLvLabel.text = info.level.ToString();
            mNameLabel.text = info.nickName;
            mBcNumLabel.text = info.fightPower.ToString();

            if ((bool)mMateName)
            {
                mMateName.text = info.GetCoulpeName();

                // An empty partner name is replaced by the localized "none" text rather than
                // leaving the label blank.
                if (mMateName.text == string.Empty)
                {
                    mMateName.text = LanguageManager.GetInstance().GetText("none_desc");
                }
            }

            if (!string.IsNullOrEmpty(info.mGuildName))
            {
                mSocietyName.text = info.mGuildName;
            }
            else
            {
                mSocietyName.text = LanguageManager.GetInstance().GetText("basePlayerInfoTip_guild_Label");
            }
            mVipLabel.text = "VIP." + info.mVipLevel;
            mRankValue.text = info.mRank.ToString();

            mGpid = info.uid.ToString();
            isFriend = info.isFriend;

            // For a stranger the delete button caption becomes the add-friend caption, matching
            // OnDeleteBtn's branch on isFriend.
            if (!isFriend)
            {
                mTexts[9].Replace("grapple_add_friend_lab");
            }

            UIEventListener.Get(mTeamBtn).onClick = OnTeamBtn;
            UIEventListener.Get(mChatBtn).onClick = OnChatBtn;
            UIEventListener.Get(mBattleBtn).onClick = OnBattleBtn;
            UIEventListener.Get(mBlackListBtn).onClick = OnBlackListBtn;
            UIEventListener.Get(mMailBtn).onClick = OnToZone;
            UIEventListener.Get(mDeleteBtn).onClick = OnDeleteBtn;
            UIEventListener.Get(mNoClosePart).onClick = OnCloseTeamInfo;

            // Only heroId 1 and 2 choose a gender sprite; any other value keeps whatever sprite
            // the prefab already shows.
            if (info.heroId == 1)
            {
                sexIcon.spriteName = "phb_xb_boy";
            }
            else if (info.heroId == 2)
            {
                sexIcon.spriteName = "phb_xb_girl";
            }
        }

        /// <summary>
        /// Asks the server for the target's "attackTeam" lineup; every press of the team button
        /// sends a new request.
        /// </summary>
        void SendGetTeamInfo()
        {
            SocketNetCommand teamInfoNetCmd = new SocketNetCommand(NetProtocol.ON_GET_TARGET_EMBATTLEINFO_REQUEST, OnGetInfoSuccess);
            teamInfoNetCmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            teamInfoNetCmd.AddField("targetGpId", mGpid);
            teamInfoNetCmd.AddField("teamKey", "attackTeam");
            SocketManager.GetInstance().Send(teamInfoNetCmd);
        }

        private void OnGetInfoSuccess(JsonValue jsonData)
        {
            mPlayInfoJson = jsonData;
            var teamInfo = jsonData.Get("targetInfo");
            mPlayerType = jsonData.Get("playerType").GetInt();
            
            // Builds the team view under teamInfoPos from the full response and the player type
            // read from it.
            PlayerInfoTeamController.Create(mPlayInfoJson, teamInfoPos,mPlayerType);
        }

        private void OnCloseTeamInfo(GameObject go)
        {
        }
        
        public void Exit()
        {
            mBehavior.gameObject.GetComponent<UIComponent>().End();
        }

        void OnTeamBtn(GameObject go)
        {
            SendGetTeamInfo();
        }

        void OnChatBtn(GameObject go)
        {
            // When opened from the chat side the chat is already showing, so the button only
            // closes this panel.
            if (litteCtrl != null)
            {
                mBehavior.GetComponent<UIComponent>().End();
                return;
            }
            mBehavior.GetComponent<UIComponent>().End();
            // The 3D camera is switched back on before the chat panel opens for this player.
            UIManager.GetInstance().camera3D.enabled = true;
            FriendChatPanelController.Create(mInfo);
        }

        void OnBattleBtn(GameObject go)
        {
            // Battles are refused for strangers with a short tip, and the panel stays open.
            if (!isFriend)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("cant_fight_with_stranger"), true);
                return;
            }
            // The panel is closed before the battle request is sent, so the reply is handled after
            // it has gone.
            mBehavior.gameObject.GetComponent<UIComponent>().End();
            ToFightWithFriend();
        }

        void ToFightWithFriend()
        {
            SocketNetCommand send = new SocketNetCommand(NetProtocol.ON_FRIENDSPLAY_BATTLE, SuccessFriendsPlay);
            send.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            send.AddField("friendGpId", mInfo.uid.ToString());
            SocketManager.GetInstance().Send(send);
        }

        void SuccessFriendsPlay(JsonValue jsonData)
        {
            JsonValue battleParamData = jsonData.Get("battleParam");
            // The battle parameters are marked with isVideo = 1 before the result flag and scene
            // name are derived from them.
            battleParamData.Add("isVideo", 1);
            int winVal = jsonData.Get("isWin").GetInt();
            PlayerBattlePlaySceneHandler.Wrap(battleParamData, winVal);
            string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.friendsPlayBattle, battleParamData);
            BattlePlayerScene scene = new BattlePlayerScene(battleParamData, sceneName);
            scene.Init();
            // The current scene is recorded as the previous one before loading, so the battle
            // scene has a scene to go back to.
            scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            HTSceneManager.GetInstance().LoadScene(scene);
        }

        IEnumerator Close(GameObject go)
        {
            go.GetComponent<BoxCollider>().enabled = false;
            yield return 0;
            yield return 0;
            yield return 0;
            yield return 0;
            go.GetComponent<BoxCollider>().enabled = true;
        }

        /// <summary>
        /// The zone panel is created first and this panel is closed after it.
        /// </summary>
        void OnToZone(GameObject go)
        {
            MainZonePanelCtr.Create(mGpid);
            Exit();
        }

        void OnConfirmBlackList(GameObject go)
        {
            // When the blacklist is full a tip is shown and the panel stays open; otherwise the
            // request is sent and the panel closes without waiting for a reply.
            if (FriendManager.GetInstance().IsCanAddBlackList())
            {
                FriendManager.GetInstance().SendAddBlackList(int.Parse(mGpid));
                Exit();
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("friend_blacklist_max_tip"),true);
            }
        }
        void OnBlackListBtn(GameObject go)
        {
            OnCloseTeamInfo(go);
            string content = LanguageManager.GetInstance().GetText("friend_blacklist_add_tip");
            // Nothing is sent until the player confirms the dialog; OnConfirmBlackList does the
            // work.
            TalraTo.ConfirmDlg.CreateConfirm(OnConfirmBlackList,null,content);
        }

        void OnMailBtn(GameObject go)
        {
            if (!isFriend)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("cant_send_mail_to_stranger"), true);
                return;
            }
            if (!MailManager.GetInstance().IsCanSendMsg())
            {
                return;
            }
            OnCloseTeamInfo(go);
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject("WriteMailPanel");
            WriteMailController ctl = BaseBehavior.GetControllerObj<WriteMailController>(obj);
            ctl.RefreshFriendList(mGpid);
        }

        /// <summary>
        /// The same button removes a friend or, for a stranger, opens the add-friend panel with
        /// this panel's success and failure callbacks.
        /// </summary>
        void OnDeleteBtn(GameObject go)
        {
            if (isFriend)
            {
                OnCloseTeamInfo(go);
                OnRemove(null);
            }
            else
            {
                FriendAddPanelController.Create(OnAddFriendSuccess, OnAddFriendFail, mGpid);
            }
        }

        /// <summary>
        /// Removal takes one of three routes: through the chat-side controller, through the list
        /// row, or with a direct request. In the first two routes isFriend and the button caption
        /// change at once without waiting for the server, while the direct route changes them only
        /// in OnGetDeleteFriendMsg.
        /// </summary>
        public void OnRemove(GameObject go)
        {
            if (mFriendItemCtr == null && litteCtrl != null)
            {
                litteCtrl.OnThirdFunc(go);
                isFriend = false;
                mTexts[9].Replace("grapple_add_friend_lab");
            }
            else if(mFriendItemCtr != null)
            {
                // The row's delete reply closes this panel through the row's mInfoPanCtr
                // reference.
                mFriendItemCtr.SendDeleteFriend();
                isFriend = false;
                mTexts[9].Replace("grapple_add_friend_lab");
            }
            else
            {
                SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_DELETE_FRIEND_RELATION, OnGetDeleteFriendMsg);
                cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
                cmd.AddField("id", mGpid);
                SocketManager.GetInstance().Send(cmd);
            }
        }

        void OnAddFriendSuccess(JsonValue json)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(
                LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_send_add_request.ToString())
                , true);

        }

        /// <summary>
        /// Runs only for the direct delete route; it updates the caption and also drops the player
        /// from FriendManager's list.
        /// </summary>
        void OnGetDeleteFriendMsg(JsonValue json)
        {
            isFriend = false;
            mTexts[9].Replace("grapple_add_friend_lab");
            FriendManager.GetInstance().DeleteFriendByUid(mInfo.uid);
        }

        /// <summary>
        /// Turns the server code "sc" into a tip: each known friend or chat error has its own text,
        /// the four mask codes share keys built as "chat_error_" plus the code, and any other code
        /// shows nothing.
        /// </summary>
        private void OnAddFriendFail(JsonValue json)
        {
            int sc = json.Get("sc").GetInt();
            if (sc == (int)ServerErrType.FRIEND_SERVER_FRIEND_EXIST)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(
                    LanguageManager.GetInstance().GetText(LanguageFriendKey.has_been_friend.ToString())
                    , true);
            }

            if (sc == (int)ServerErrType.FRIEND_SERVER_REACH_MAX)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(
                    LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_fail_add_count_to_max.ToString())
                    , true);

            }
            if (sc == (int)ServerErrType.FRIEND_SERVER_REQUEST_EXIST)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(
                    LanguageManager.GetInstance().GetText(LanguageFriendKey.has_send_friend_request.ToString())
                    , true);
            }
            if (sc == (int)ServerErrType.CHAT_ADD_FRIEND_SELF)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(
                    LanguageManager.GetInstance().GetText(LanguageFriendKey.can_not_ddd_self.ToString())
                    , true);
            }
            if (sc == (int)ServerErrType.CHAT_HAS_FRIEND_REQUEST)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(
                    LanguageManager.GetInstance().GetText("has_friend_request_toBe_processed")
                    , true);
            }
            if (sc == (int)ServerErrType.CHAT_NET_MASK || sc == (int)ServerErrType.CHAT_GIFT_MASK ||
                sc == (int)ServerErrType.CHAT_SYS_MASK || sc == (int)ServerErrType.CHAT_GM_MASK)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(
                    LanguageManager.GetInstance().GetText("chat_error_" + sc)
                    , true);
            }
        }
    }
}
