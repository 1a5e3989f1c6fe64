/*
 * Pops up a menu of the guild actions that the local player's duty allows on one chosen member,
 * and turns each click into either a server request or a confirm dialog. Create builds the key
 * list from the player's duty and loads the panel. Init clones one row per key under the grid.
 * OnRightClick matches the clicked row's key against the guild language keys. A duty change
 * records the requested duty in clickGuildDuty_, so the success callback can choose between
 * handing over presidency and setting a plain duty. Successful requests end the panel through
 * Close.
 */
using System;
using SystemDelegate;
using UnityEngine;
namespace Base
{
public class GuildRightInfoController
{
	private const string GUI_PATH = "GuildRightPanel";
	private LSharpBehavior behavior_;
	private UIComponent root_;
    public UIGrid container;
    public GameObject preBuild;
    public UISprite bgSprite;

	private GuildMemberInfo        memberInfo_;
	/// <summary>
	/// Holds the duty requested by the last SendSetMemberDutyCommand. OnSetMemberDuty reads it when
	/// the server answers.
	/// </summary>
	private GuildDuty              clickGuildDuty_;

	public GuildRightInfoController(LSharpBehavior behavior)
	{
		behavior_ = behavior;
		root_ = behavior_.gameObject.GetComponent<UIComponent>();

        container = behavior_.GetCtrl("guild_right_grid").GetComponent<UIGrid>();
        preBuild = behavior_.GetCtrl("guild_rightitem_go");
        bgSprite = behavior_.GetSprite("guild_right_sprite");
	}

	public static GuildRightInfoController Create(GuildMemberInfo guildMemberInfo)
	{
		GuildMemberRightConfig rightConfig = new GuildMemberRightConfig(GuildManager.GetInstance().GetPlayerGuildDuty());
		// When the player's duty grants no rights, this returns null and creates no panel, so
		// callers must check the result.
		if (rightConfig.rightKeyList.Count <= 0) return null;
		return Create(rightConfig, guildMemberInfo);
	}

	public static GuildRightInfoController Create(GuildMemberRightConfig rightConfig, GuildMemberInfo guildMemberInfo)
	{
		GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
		GuildRightInfoController behavior = BaseBehavior.GetControllerObj<GuildRightInfoController>(go);
		behavior.Init(rightConfig, guildMemberInfo);
		return behavior;
	}

	private void Init(GuildMemberRightConfig rightConfig, GuildMemberInfo guildMemberInfo)
	{
		memberInfo_ = guildMemberInfo;

		// The template row stays hidden. Only the clones made from it are shown.
		preBuild.SetActive(false);
		for (int i = 0; i < rightConfig.rightKeyList.Count; ++i)
		{
			GuildRightItemController rightItem = GuildRightItemController.Create(container.gameObject, preBuild, rightConfig.rightKeyList[i]);
			UIEventListener.Get(rightItem.gameObject).onClick = OnRightClick;
		}
		// The background grows with the number of rows. For example, 4 keys with a cell height of
		// 40 give 4*40+20 = 180. The int cast drops any fraction of cellHeight.
		bgSprite.height = rightConfig.rightKeyList.Count * (int)container.cellHeight + 20;
		container.Reposition();
	}

	void OnRightClick(GameObject go)
	{
		// The row's label key, set through GuildRightItemController.Reflesh, identifies the
		// action. A key that matches none of the branches does nothing.
		string rightKey = BaseBehavior.GetControllerObj<GuildRightItemController>(go).presidentRightLabel.key;
		if(rightKey.Equals(GuildLanguageString.GetInstance().guild_right_expel_out_guild))
		{
			KickOutGuild();
		}
		else if(rightKey.Equals(GuildLanguageString.GetInstance().guild_quit))
		{
			QuitGuild();
		}
		else if(rightKey.Equals(GuildLanguageString.GetInstance().guild_dismiss))
		{
			DismissGuild();
		}
		else if(rightKey.Equals(GuildLanguageString.GetInstance().guild_right_appointed_vicepresident))
		{
			SendSetMemberDutyCommand(GuildDuty.GUILD_DUTY_VICEPRESIDENT);
		}
        else if (rightKey.Equals(GuildLanguageString.GetInstance().guild_right_appointed_member))
		{
			SendSetMemberDutyCommand(GuildDuty.GUILD_DUTY_MEMBER);
		}
        else if (rightKey.Equals(GuildLanguageString.GetInstance().guild_right_assignment_president))
		{
			// Handing over presidency asks for confirmation first. Only the confirm callback sends
			// the request.
			TalraTo.ConfirmDlg.CreateConfirm(OnConfirmAssignmentPresident, null,
				LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().tip_confirm_assign_president));
		}
	}

	void OnConfirmAssignmentPresident(GameObject go)
	{
		SendSetMemberDutyCommand(GuildDuty.GUILD_DUTY_PRESIDENT);
	}

	void KickOutGuild()
	{
		// gpId is the local player, and sGpId is the member being expelled.
		SocketNetCommand command = new SocketNetCommand(behavior_, NetProtocol.ON_KICK_OUT_GUILD,
			OnKickOutGuild, OnKickOutGuildFail);
		command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
		command.AddField("sGpId", memberInfo_.GetId());
		SocketManager.GetInstance().Send(command);
	}

	void OnKickOutGuild(JsonValue json)
	{
		// Local guild state changes only after the server reports success. On failure the panel
		// stays open and only a tip is shown.
		GuildManager.GetInstance().KickOutGuild(memberInfo_);
		Close();
	}

	private void OnKickOutGuildFail(JsonValue json)
	{
		WeakTipController.Create(LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().tip_kick_out_guild_fail), true);
	}

	private void QuitGuild()
	{
		TalraTo.ConfirmDlg.CreateConfirm(OnConfirmQuitGuild, null, LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().guild_quit_tip));
		// The menu closes at once while the confirm dialog stays up. The quit request is sent only
		// if the player confirms.
		Close();
	}

	public void OnConfirmQuitGuild(GameObject go)
	{
		GuildManager.GetInstance().SendQuitGuildCommand();
	}

	private void DismissGuild()
	{
        // Dismissal is refused while any other member remains. For example, a count of 2 shows the
        // tip, and only a count of 1 or less gets the confirm dialog. The menu closes in both
        // cases.
        if (GuildManager.GetInstance().GetGuildInfo().GetGuildCurMemberCount() > 1)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(
                GuildLanguageString.GetInstance().tip_guild_have_other_member), true);
		}
		else
		{
            TalraTo.ConfirmDlg.CreateConfirm(OnConfirmDismissGuild, null,
				LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().tip_dismiss_guild));
		}
		Close();
	}

	public void OnConfirmDismissGuild(GameObject go)
	{
		GuildManager.GetInstance().SendDismissGuildCommand();
	}
	void SendSetMemberDutyCommand(GuildDuty guildDuty)
	{
		// The command starts as the appoint-member protocol, so any duty outside the three checked
		// ones is sent with that protocol.
		short command = NetProtocol.ON_APPOINTED_MEMBER;
		if (guildDuty == GuildDuty.GUILD_DUTY_MEMBER)
		{
			command = NetProtocol.ON_APPOINTED_MEMBER;
		}
		else if (guildDuty == GuildDuty.GUILD_DUTY_PRESIDENT)
		{
			command = NetProtocol.ON_ASSIGN_PRESIDENT;
		}
		else if (guildDuty == GuildDuty.GUILD_DUTY_VICEPRESIDENT)
		{
			command = NetProtocol.ON_APPOINTED_VICE_PRESIDENT;
		}

		// The duty is stored before sending so that OnSetMemberDuty knows which local update to
		// apply.
		clickGuildDuty_ = guildDuty;
		
		SocketNetCommand socketCommand = new SocketNetCommand(behavior_, command, 
			OnSetMemberDuty, OnSetMemberDutyFail);
		socketCommand.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
		socketCommand.AddField("sGpId", memberInfo_.GetId());
		SocketManager.GetInstance().Send(socketCommand);
	}

	void OnSetMemberDuty(JsonValue json)
	{
		// Presidency goes through AssignPresident, and every other duty goes through
		// SetMemberDuty.
		if (clickGuildDuty_ == GuildDuty.GUILD_DUTY_PRESIDENT)
		{
			GuildManager.GetInstance().AssignPresident(memberInfo_);
		}
		else
		{
			GuildManager.GetInstance().SetMemberDuty(memberInfo_, clickGuildDuty_);
		}
		Close();
	}

	void OnSetMemberDutyFail(JsonValue json)
	{
		// sc is the server status code. Only the vice-president limit gets its own tip; every
		// other code shows the generic failure tip.
		int sc = json.Get("sc").GetInt();
		if (sc == NetStatusCode.GUILD_VICELORD_NUM_FULL)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().tip_guild_vicepresident_count_max), true);
		}
		else
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().tip_set_member_duty_fail), true);
		}
	}

	public void Close()
	{
		root_.End();
	}
}
}
