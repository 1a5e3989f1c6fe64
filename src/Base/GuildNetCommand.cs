/*
 * Wraps a SocketNetCommand for guild requests so every reply passes through shared guild handling
 * before it reaches the caller's callbacks. Init builds the socket command with this object's own
 * success and exception handlers, and SendCommand hands it to SocketManager. Successes go straight
 * to the success callback. Failures are matched against known guild status codes, most of which
 * show a tip and reset the guild UI, and only unmatched codes reach the fail callback. MsgId names
 * the guild protocol codes.
 */
using UnityEngine;

namespace Base
{
    // 公会命令基类工具
    public class GuildNetCommand
    {
        protected SystemDelegate.NetDelegate mSucessCallBack;
        protected SystemDelegate.NetDelegate mFailCallBack;
        protected SocketNetCommand workCommand;

		/// <summary>
		/// The MonoBehaviour is passed on to the SocketNetCommand; the other constructor passes
		/// null instead.
		/// </summary>
		public GuildNetCommand(MonoBehaviour mBehavior, short code, SystemDelegate.NetDelegate successCallBack = null, SystemDelegate.NetDelegate failCallBack = null)
		{
            Init(mBehavior, code, successCallBack, failCallBack);
		}

        public GuildNetCommand(short code, SystemDelegate.NetDelegate successCallBack = null, SystemDelegate.NetDelegate failCallBack = null) {
            Init(null, code, successCallBack, failCallBack);
        }

        protected void Init(MonoBehaviour mBehavior, short code, SystemDelegate.NetDelegate successCallBack, SystemDelegate.NetDelegate failCallBack)
        {
            // Registers this object's handlers rather than the caller's callbacks, so the
            // status-code handling below always runs first.
            workCommand = new SocketNetCommand(mBehavior, code, HandlerCommnonGuildSuccess, HandlerCommonGuildException);
            mSucessCallBack = successCallBack;
            mFailCallBack = failCallBack;
        }

        public SocketNetCommand GetCommand()
        {
            return workCommand;
        }

        public void SendCommand()
        {
            if (workCommand != null)
            {
                SocketManager.GetInstance().Send(workCommand);
            }
        }

        // 通过获取方法类别来处理某些异常
        public void HandlerCommonGuildException(JsonValue data)
        {
            // Each code matched here is consumed and does not reach mFailCallBack. UNKNOW_ERROR
            // closes the UI without a tip, and GUILD_NOT_EMPTY shows a tip without changing the
            // UI.
            if (data.Get("sc").GetInt() == NetStatusCode.GUILD_ID_NOT_EXIST)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("has_not_in_any_guild"), true);
                this.ExitGuildPanel();
            }
            else if (data.Get("sc").GetInt() == NetStatusCode.GUILD_ALREADY_JOIN_OTHER_GUILD)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("already_in_guild_tip"), true);
                this.CreateGuildMainPanel();
            }
            else if (data.Get("sc").GetInt() == NetStatusCode.UNKNOW_ERROR)
            {
                this.ExitGuildPanel();
            }
            else if (data.Get("sc").GetInt() == NetStatusCode.GUILD_PLAYER_INFO_NOT_SANME)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("guild_info_not_same_tip"), true);
                this.ExitGuildPanel();
            }
            else if (data.Get("sc").GetInt() == NetStatusCode.GUILD_NO_PERMIT)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("guild_not_permition_tip"), true);
                CreateGuildMainPanel();
            }
            else if (data.Get("sc").GetInt() == NetStatusCode.GUILD_CANCEL_APPLY)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("guild_already_cancer_apply"), true);
                CreateGuildMainPanel();
            }
            else if (data.Get("sc").GetInt() == NetStatusCode.GUILD_NOT_EMPTY)
            {
                // 公会解散失败 提示玩家公会还有其余玩家
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("tip_guild_have_other_member"), true);
            }
            else if (mFailCallBack != null) {
                mFailCallBack(data);
            }
        }

        /// <summary>
        /// Does the same teardown as ExitGuildPanel and then opens the guild judge view through
        /// GuildJudgeController.Create.
        /// </summary>
        private void CreateGuildMainPanel()
        {
            // 因为是完全c#刷新，所以因为自身界面问题导致的刷新逻辑不由框架管理
            EventNotificationCenter.GetInstance().Broadcast("leave_guild_recovery_3d_ui", string.Empty);
            // Closes all UI except the bottom layer and re-enables the 3D camera after
            // broadcasting the 3D UI recovery event.
            UIManager.GetInstance().CloseAllUI(true/*bAll*/, true/*bExceptBottom*/);
            UIManager.GetInstance().camera3D.enabled = true;

            GuildJudgeController.Create();
        }
        // 退出
        private void ExitGuildPanel()
        {
            EventNotificationCenter.GetInstance().Broadcast("leave_guild_recovery_3d_ui", string.Empty);
            UIManager.GetInstance().CloseAllUI(true/*bAll*/, true/*bExceptBottom*/);
            UIManager.GetInstance().camera3D.enabled = true;
        }

        public void HandlerCommnonGuildSuccess(JsonValue data)
        {
            if (mSucessCallBack != null)
            {
                mSucessCallBack(data);
            }
        }

        /// <summary>
        /// Member values are protocol codes, so after a cast to short they can serve as the code
        /// argument of the constructors.
        /// </summary>
        public enum MsgId
        {
            SET_CREATE_GUILD = NetProtocol.ON_CREATE_GUILD,
            APPLY_GUIlD_C = NetProtocol.ON_APPLICATION_GUILD,
            CANCEL_APPLY_GUILD_C = NetProtocol.ON_CANCEL_APPLY_GUILD,
            GUILD_APPLY_LIST = NetProtocol.ON_GET_APPLY_GUILD_LIST,
            GUILD_LEVEL_UP = NetProtocol.ON_GUILD_LEVEL_UP,
            GUILD_CHANGE_NOTICE = NetProtocol.ON_CHANGE_NOTICE_GUILD,
            Guild_Point_Seek_Point = NetProtocol.ON_GUILD_POINT_SEEK,
            Guild_Point_Target_Some = NetProtocol.ON_GUILD_POINT_SEEK_SOMEONE,
            denotationAttackRequest = NetProtocol.ON_BATTLE_GUILD_POINT_BOSS,
            gpHelpRecordInfoRequest = 23417,
            revengeResultRequest = NetProtocol.ON_GUILD_POINT_BACK_PLAY,
            Guild_Point_Init = NetProtocol.ON_GET_MINE_GUILD_POINT
        }
    }
}
