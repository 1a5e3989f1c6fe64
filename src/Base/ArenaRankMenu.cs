/*
 * Drives a pop-up player card shown beside a chosen entry. It binds its buttons, moves next to the
 * parent object and plays an open animation. Once the animation finishes, it asks the server for
 * the target player's info and team. The response fills the state that every button handler
 * checks: whether the target is a real player, the friend-level limit, the praise count and
 * whether a praise is still allowed. The InfoType given to Init makes the special button either a
 * shield button or a praise button. The constructor runs InitStart before any Init call, and Init
 * depends on the animation fields that InitStart fills.
 */
using UnityEngine;
using System.Collections;

namespace Base
{
    public class ArenaRankMenu
    {
        /// <summary>
        /// True only when the response's playerType is 1. CanDoThisFuction refuses every action
        /// while it is false, which includes the time before any response arrives.
        /// </summary>
        private bool playerType_;                                    //个人玩家还是AI玩家
        /// <summary>
        /// True when the server's hasPraise field is 0. A praise request is sent only while this is
        /// true, and OnPraiseSuccess clears it after one success.
        /// </summary>
        private bool hasPraise_;                                     //是否点赞
        private string targetGpId_;                                  //对方的玩家id
        /// <summary>
        /// Built from targetInfo in OnGetInfoSuccess. CanDoThisFuction reads it only after the
        /// playerType_ check passes, and that check cannot pass before this is set.
        /// </summary>
        private FriendLimit mLimit;


        private int praiseCount_;                                    //点赞的次数
        public LSharpBehavior mBehavior;
        /// <summary>
        /// The id passed to Init. It is used for the info request, the add-friend panel and the
        /// shield list, while the praise request uses targetGpId_ from the response.
        /// </summary>
        private string gpId_;
        /// <summary>
        /// Chosen by the caller of Init; ShowPlayerInfoText reads it to decide what the special
        /// button does.
        /// </summary>
        private InfoType infoType;                                   //用来确定下方是信息按钮的状态
        private JsonValue mJsonl;

        //view
        public BJLanguageTextPair basePlayerInfoTipAddFriendBtnText_;        //加好友按钮
        public BJLanguageTextPair basePlayerInfoTipVisitBtnText_;            //拜访按钮
        public BJLanguageTextPair basePlayerInfoTipEmbattaleBtnText_;        //目标阵容
        public UILabel basePlayerInfoTipSpecialPlayerBtnText_;


        public GameObject addFriendBtn_;
        public GameObject speciaBtn;
        public GameObject visitBtn_;
        public GameObject embattleBtn_;
        public GameObject containerPanel;
        private KnapsackIconView view_;                             //左下方icon
        public ArenaRankMenu(LSharpBehavior behaviour)
        {
            mBehavior = behaviour;
            InitStart();
        }

        public void InitStart()
        {
            addFriendBtn_ = mBehavior.GetCtrl("playerInfoTip_add_friend_btn");
            speciaBtn = mBehavior.GetCtrl("playerInfoTip_spcial_btn");
            visitBtn_ = mBehavior.GetCtrl("playerInfoTip_visit_btn");
            embattleBtn_ = mBehavior.GetCtrl("playerInfoTip_embattle_btn");
            containerPanel = mBehavior.GetCtrl("Container");

            basePlayerInfoTipSpecialPlayerBtnText_ = mBehavior.GetLabel("detail_specia_player_button_lab");           
            basePlayerInfoTipAddFriendBtnText_ = mBehavior.GetTextPair("detail_add_friend_button");
            basePlayerInfoTipVisitBtnText_ = mBehavior.GetTextPair("detail_visit_button");
            basePlayerInfoTipEmbattaleBtnText_ = mBehavior.GetTextPair("detail_embattle_btn");
            teamInfoPos_ = mBehavior.GetCtrl("team_info_pos").transform;


            // Only the three fixed buttons and the backdrop are bound here. The special button's
            // handler depends on infoType and is set later in ShowPlayerInfoText.
            UIEventListener.Get(addFriendBtn_).onClick = OnClickAddFriendBtn;
            UIEventListener.Get(visitBtn_).onClick = OnClickVisitBtn;
            UIEventListener.Get(embattleBtn_).onClick = OnClickTargetTeam;
            UIEventListener.Get(containerPanel).onClick = OnCloseBtn;


            // The combined animation's first player is used to open the panel and its second to
            // close it. Both are cast to UIAnimationAction.
            openAnimation_ = (UIAnimationAction)mBehavior.gameObject.GetComponent<UICombineAniAction>().players[0];
            closeAnimation_ = (UIAnimationAction)mBehavior.gameObject.GetComponent<UICombineAniAction>().players[1];
        }
        public void Init(string gpId,InfoType type,GameObject parentObj)
        {
            // The panel is hidden while its data and position are set and the open animation is
            // reset. It is shown again before the coroutine starts, so that the coroutine runs on
            // an active object.
            mBehavior.gameObject.SetActive(false);
            gpId_ = gpId;    
            infoType = type;
            // The offset is added to the parent's world position. For example, a parent at (1, 2,
            // 0) places the card at (0.4, 1.2, 0).
            Vector3 pos = new Vector3(-0.6f, -0.8f, 0f);
            mBehavior.gameObject.transform.position = parentObj.transform.position + pos;
            openAnimation_.OnPanelStart();
            mBehavior.gameObject.SetActive(true);
            mBehavior.StartCoroutine(NextFrameStep(openAnimation_));
        }
        /// <summary>
        /// Waits for the given animation's Execute coroutine to finish, if an animation is given,
        /// and then sends the info request. The buttons therefore get their labels only after the
        /// animation ends.
        /// </summary>
        public IEnumerator NextFrameStep(UIAnimationAction animationAction)
        {
            if (animationAction != null)
            {
                yield return mBehavior.StartCoroutine(animationAction.Execute());
            }           
            InitText();
        }
        private void InitText()                                    //发送网络请求获取信息
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_GET_TARGET_EMBATTLEINFO_REQUEST,OnGetInfoSuccess);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("targetGpId", gpId_);
            // Asks the server for the target's attack lineup, which OnClickTargetTeam later
            // displays from the stored response.
            command.AddField("teamKey", "attackTeam");
            SocketManager.GetInstance().Send(command);
        }
        private JsonValue mPlayInfoJson;
        private void OnGetInfoSuccess(JsonValue jsonData)             //获取信息成功回调处理
        {
            // The whole response is kept so that the team view can be built from it without a
            // second request.
            mPlayInfoJson = jsonData;
            // 对方信息返回
            JsonValue targetInfo = jsonData.Get("targetInfo");
            mLimit = new FriendLimit(targetInfo);
            targetGpId_ = targetInfo.Get("gpId").GetString();
            // For example, playerType 2 makes playerType_ false, which blocks every action, but
            // the raw 2 is still kept in mPlayerType for the team view.
            playerType_ = (jsonData.Get("playerType").GetInt() == 1);           //等于1为true       
            mPlayerType = (jsonData.Get("playerType").GetInt());
            praiseCount_ = jsonData.Get("praiseCount").GetInt();
            hasPraise_ = jsonData.Get("hasPraise").GetInt() == 0;
            ShowPlayerInfoText();
        }

        /// <summary>
        /// Any InfoType other than info_nmal and info_arena leaves the special button's text and
        /// handler unchanged. The three text pairs are refreshed in every case.
        /// </summary>
        private void ShowPlayerInfoText()                                         //设置btn上字体
        {
            if (infoType == InfoType.info_nmal)                             //普通冒险员信息按钮
            {
                basePlayerInfoTipSpecialPlayerBtnText_.text = LanguageManager.GetInstance().GetText("detail_shield_player_button");
                UIEventListener.Get(speciaBtn).onClick = OnClickShieldBtn;
            }
            else if (infoType == InfoType.info_arena)                       //竞技场按钮
            {
                string strFormat = LanguageManager.GetInstance().GetText("player_info_detail_support_text");
                // The localized format gets the praise count from the response as its first
                // argument.
                basePlayerInfoTipSpecialPlayerBtnText_.text = string.Format(strFormat, praiseCount_);
                UIEventListener.Get(speciaBtn).onClick = OnClickSupportBtn;
            }
            basePlayerInfoTipAddFriendBtnText_.Refresh();
            basePlayerInfoTipVisitBtnText_.Refresh();
            basePlayerInfoTipEmbattaleBtnText_.Refresh();
        }

        //点击按钮

        private bool CanDoThisFuction()
        {
            // Refuses the action when the target is not a real player or is the local player.
            // Before the info response, playerType_ is still false, so this check fails first.
            if (!playerType_ ||  targetGpId_ == PlayerInfo.GetInstance().GetGpId())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("player_info_can_not_do"));
                return false;
            }
            if (!mLimit.ApplyIsEnough())
            {
                // The localized tip shows the level the limit requires, taken from
                // mLimit.mAddLevel.
                WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("add_friend_lv_limit"), mLimit.mAddLevel));
                return false;
            }
            return true;
        }
        public void OnClickAddFriendBtn(GameObject go)                        //添加好友按钮
        {
            if (!CanDoThisFuction())
            {
                return;
            }
            // The panel reports the outcome through the two callbacks below.
            FriendAddPanelController.Create(OnAddFriendSuccess, OnAddFriendFail, gpId_);
        }
        private void OnAddFriendSuccess(JsonValue jsonData)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("chat_request_add_friend"));
        }

        
        private void OnAddFriendFail(JsonValue jsonData)
        {
            // HAS_BEEN_FRIEND shows its own tip. Of the other codes, HAS_SEND_FRIEND_REQUEST has
            // its own tip, and the four level or blacklist codes look up a key built from the
            // code, such as chat_error_ followed by the number.
            int sc = jsonData.Get("sc").GetInt();
            if (sc == NetStatusCode.HAS_BEEN_FRIEND)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("has_been_friend"));
            }
            if (sc == NetStatusCode.HAS_SEND_FRIEND_REQUEST)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("has_send_friend_request"));
            }
            else if (sc == NetStatusCode.NO_LEVEL_TO_SEND||sc==NetStatusCode.BE_BLACK_LIST||sc==NetStatusCode.TARGET_IN_MY_BLACK_LIST||sc==NetStatusCode.NO_LEVEL_TO_ADD)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("chat_error_" + sc));
            }
        }

        public void OnClickShieldBtn(GameObject go)                       //屏蔽按钮
        {
            if (!CanDoThisFuction())
            {
                return;
            }
            string confirmFormat = LanguageManager.GetInstance().GetText("chat_shield_player");
            // Passing a line break as the format argument splits the confirmation text at the
            // placeholder. No handler is given for the second callback.
            TalraTo.ConfirmDlg.CreateConfirm(OnClickConfirmBtn, null, string.Format(confirmFormat, "\n"));
        }
        private void OnClickConfirmBtn(GameObject go)
        {
            // Shields the id given to Init and then confirms with an info dialog.
            ChatManager.GetInstance().AddshieldPlayerId(gpId_);
            TalraTo.ConfirmDlg.CreateInfo(null, LanguageManager.GetInstance().GetText("chat_shield_success"));
        }
        public void OnClickVisitBtn(GameObject go)                      //拜访按钮       
        {
            if (!CanDoThisFuction())
            {
                return;
            }
            // After the shared checks pass, this only shows a tip made from building_Expect filled
            // with the friend_visit text, and no request is sent.
            string tipText = string.Format(LanguageManager.GetInstance().GetText("building_Expect"), LanguageManager.GetInstance().GetText("friend_visit"));
                BasicWidgetFactory.GetInstance().CreateWeakTip(tipText);
        }

        private Transform teamInfoPos_;
        private int mPlayerType;
        public void OnClickTargetTeam(GameObject go)
        {
            // Uses the stored response, the team anchor found in InitStart and the raw playerType
            // value.
            PlayerInfoTeamController.Create(mPlayInfoJson, teamInfoPos_, mPlayerType);
        }


        //点赞
        public void OnClickSupportBtn(GameObject go)
        {
            if (!CanDoThisFuction())
            {
                return;
            }
            // A player who has already praised gets a tip, and no request is sent.
            if(!hasPraise_)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("player_info_has_praise_tip"));
                return;
            }
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_PRAISE_PLAYER ,OnPraiseSuccess);          
            command.AddField("targetGpId", targetGpId_);
            SocketManager.GetInstance().Send(command);
        }

        public void OnPraiseSuccess(JsonValue jsonData)
        {
            string strFormat = LanguageManager.GetInstance().GetText("player_info_detail_support_text");
            // The count is increased locally by one rather than read from the response. For
            // example, 5 becomes 6 and the label is reformatted.
            praiseCount_++;
            basePlayerInfoTipSpecialPlayerBtnText_.text = string.Format(strFormat, praiseCount_);
            hasPraise_ = false;
        }

        //关闭按钮
        private UIAnimationAction openAnimation_;
        private UIAnimationAction closeAnimation_;
        public void OnCloseBtn(GameObject go)
        {
            // Resets the close animation and runs it through NextFrameStep, then hides the panel.
            closeAnimation_.OnPanelStart();
            mBehavior.StartCoroutine(NextFrameStep(closeAnimation_));
            mBehavior.gameObject.SetActive(false);
        }
    }
}
