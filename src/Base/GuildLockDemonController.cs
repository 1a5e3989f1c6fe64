/*
 * Drives a guild lock-demon panel that shows the members who have joined as character models in a
 * fixed row of slots, and lets the player join, call members or open the rules. The constructor
 * binds the buttons and labels, sizes the slot arrays from the guild config, then runs Init, which
 * starts a timer that repeatedly asks the server for the current members. The info response and
 * the join response both go through RefreshRole, which places one model per member slot. Each
 * model is named with its member's gpId, and IsAlreadyJoin reads those names to decide whether the
 * join request is sent.
 */
using UnityEngine;

namespace Base
{
    public class GuildLockDemonController
    {
        private const string GUI_PATH = "GuildLockDemonPanel";

        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        /// <summary>
        /// Polling interval, in seconds, passed to the timer in Init.
        /// </summary>
        private readonly float guild_refresh_lockdemoninfo_seconds = 10f; //second
        BaseStandWindowUiController mUiController;
        GameObject mCallMemberBtn;
        GameObject mJoinBtn;
        GameObject mRuleBtn;
        BJLanguageTextPair mCallMemberTitle;
        BJLanguageTextPair mJoinTitle;
        BJLanguageTextPair mRuleTitle;
        GameObject[] mPos;
        GameObject[] mRoleObj;

        public GuildLockDemonController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mUiController = new BaseStandWindowUiController(mBehavior, string.Empty, null);
            mUiController.actOnClose = OnClose;
            mCallMemberBtn = mBehavior.GetCtrl("guild_callmember_btn");
            mJoinBtn = mBehavior.GetCtrl("guild_join_btn");
            mRuleBtn = mBehavior.GetCtrl("guild_rule_btn");
            mCallMemberTitle = mBehavior.GetTextPair("guild_callmembertitle_label");
            mCallMemberTitle.key = GuildLanguageString.GetInstance().guild_title_call_member;
            mJoinTitle = mBehavior.GetTextPair("guild_jointitle_label"); //加入
            mJoinTitle.key = GuildLanguageString.GetInstance().guild_title_join_lock;
            mRuleTitle = mBehavior.GetTextPair("guild_ruletitle_label");
            mRuleTitle.key = GuildLanguageString.GetInstance().guild_title_rule;
            // The configured player count sizes both slot arrays, so slot objects and role models
            // line up by index; for example 3 looks up guild_playerpos1_go to guild_playerpos3_go.
            int count = GuildManager.GetInstance().GetGuildConfig().guildLockDemonNeedPlayerNum;
            mRoleObj = new GameObject[count];
            mPos = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                mPos[i] = mBehavior.GetCtrl("guild_playerpos" + (i + 1) + "_go");
            }
            UIEventListener.Get(mJoinBtn).onClick = OnJoin;
            UIEventListener.Get(mCallMemberBtn).onClick = OnCallMember;
            UIEventListener.Get(mRuleBtn).onClick = OnRule;
            // Init runs last so the title labels it refreshes are already bound.
            Init();
        }


        /// <summary>
        /// Instantiates the panel prefab and returns the controller that BaseBehavior attaches to
        /// it.
        /// </summary>
        public static GuildLockDemonController Create()
        {
            GameObject parent = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            var component = BaseBehavior.GetControllerObj<GuildLockDemonController>(parent);
            return(component);
        }


        private void Init()
        {
            Refresh();
            // The timer is created on the panel's own game object and calls OnTimer at the refresh
            // interval, so each tick sends a new info request.
            Timer mTimer = Timer.Create(mBehavior.gameObject, OnTimer, 0.0f, guild_refresh_lockdemoninfo_seconds);
            mTimer.StartTimer();
        }

        private void OnTimer(float time)
        {
            SendGetLickDemonInfo();
        }

        public void Refresh()
        {
            mCallMemberTitle.Refresh();
            mRuleTitle.Refresh();
            mJoinTitle.Refresh();
        }

        private void OnClose()
        {
            // Removes the same delegate that OnCallMember hands to GuildOperatorLimit, so a
            // pending call-member send is not kept for a closed panel.
            GuildOperatorLimit.GetInstance().Remove(SendCallMemberCommand);
            mRoot.End();
        }
        void OnRule(GameObject go)
        {
            GuildLockDemonRuleController.Create();
        }
        void OnCallMember(GameObject go)
        {
            // The send goes through GuildOperatorLimit together with the configured
            // guildChatSpaceTime rather than straight to the socket.
            GuildOperatorLimit.GetInstance().Call(SendCallMemberCommand, GuildManager.GetInstance().GetGuildConfig().guildChatSpaceTime);
        }

        void OnJoin(GameObject go)
        {
            // The join request is sent only when no slot model carries the local player's gpId;
            // otherwise a weak tip is shown.
            if (false == IsAlreadyJoin())
            {
                SendJoinLickDemon();
            }
            else
            {
                GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().tip_lockdemon_already_join); 
            }
        }

        /// <summary>
        /// Returns true when any filled slot's model name equals the local gpId; empty slots are
        /// skipped, so before the first refresh this is always false.
        /// </summary>
        private bool IsAlreadyJoin()
        {
            string gpid = PlayerInfo.GetInstance().GetGpId();
            for (int i = 0; i < mRoleObj.Length; i++)
            {
                if (mRoleObj[i] == null)
                {
                    continue;
                }
                if (mRoleObj[i].name.Equals(gpid))
                {
                    return true; 
                }
            }
            return false;
        }

        private void CreateRole(string gpid, int pos)
        {
            // Out-of-range positions are ignored, so member entries beyond the configured slot
            // count draw nothing.
            if ((pos < 0) || (pos >= mPos.Length))
            {
                return;
            }

            // A slot that already shows the same gpId is left as is; a slot showing a different
            // member has its model destroyed and rebuilt.
            if(mRoleObj[pos] != null)
            {
                //如果gpid相等就不需要创建
                if (mRoleObj[pos].name.Equals(gpid))
                {
                    return;
                }
                GameObject.Destroy(mRoleObj[pos]);
                mRoleObj[pos] = null;
            }
            // The model is loaded as a child of the slot's position object, using the character id
            // from HeroManager's hero info.
            mRoleObj[pos] = CharactorFactory.GetInstance().LoadCharactor(HeroManager.GetInstance().GetHeroInfo().GetCharactorId(), mPos[pos]);
            CharactorFactory.GetInstance().AdaptToUIShow(mRoleObj[pos],false);
            if (mRoleObj[pos] == null)
            {
                return;
            }
            // The gpId is stored as the object name because IsAlreadyJoin and the reuse check
            // above compare against it.
            mRoleObj[pos].name = gpid;
            mRoleObj[pos].AddComponent<SpinWithMouse>();
        }

        private void RefreshRole(JsonValue jsonValue)
        {
            JsonValue memberInfoLst = jsonValue.Get("memberInfo");
            // Member i goes to slot i; with two members only slots 0 and 1 are touched and later
            // slots keep whatever they held.
            for(int i = 0; i < memberInfoLst.GetLength(); i++)
            {
                CreateRole(memberInfoLst.Get(i).Get("gpId").GetString(), i);
            }
        }

        private void SendGetLickDemonInfo()
        {
            SocketNetCommand netCommand = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_GET_LOCKDEMON_INFO, GetLockDemonInfo, GetLockDemonInfoFail);
            SocketManager.GetInstance().Send(netCommand);
        }
        private void GetLockDemonInfo(JsonValue jsonValue)
        {
            RefreshRole(jsonValue);
        }
        private void GetLockDemonInfoFail(JsonValue jsonValue)
        {
            GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().tip_get_lockdemon_info_fail);
        }


        private void SendJoinLickDemon()
        {
            SocketNetCommand netCommand = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_JOIN_LOCKDEMON, JoinLockDemon, JoinLockDemonFail);
            SocketManager.GetInstance().Send(netCommand);
        }
        private void JoinLockDemon(JsonValue jsonValue)
        {
            RefreshRole(jsonValue);
        }
        private void JoinLockDemonFail(JsonValue jsonValue)
        {
            GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().tip_join_lockdemon_fali);
        }


        /// <summary>
        /// Called through GuildOperatorLimit, not directly; success and failure only show a weak
        /// tip.
        /// </summary>
        private void SendCallMemberCommand()
        {
            SocketNetCommand netCommand = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_LOCKDEMON_CALL_MEMEBER, CallMember, CallMemberFail);
            SocketManager.GetInstance().Send(netCommand);
        }
        private void CallMember(JsonValue jsonValue)
        {
            GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().tip_lockdemon_callmember_success); 
        }
        private void CallMemberFail(JsonValue jsonValue)
        {
            GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().tip_lockdemon_callmember_fail); 
        }
    }
}
