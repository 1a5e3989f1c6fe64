/*
 * Turns game statistics events into calls on GamePlatform and a socket stat request. OnStat first
 * drops end-of-battle events whose command is not one of two battle-end protocols. On the Kaopu
 * platform it then lets HandleKaopuStat take the event; otherwise it maps the StatType to an
 * SdkType code sent with role data from CreateRoleData. Login events set isLogin_, which decides
 * whether that role data includes player, currency and guild fields. Errors in OnStat and
 * OnSDKEvent are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 统计事件
public class StatManager
{
	public delegate JsonValue GetguildInfo ();
	/// <summary>
	/// Optional callback; when set and its result is not null, CreateRoleData adds four guild
	/// fields, calling it once for the check and once per field.
	/// </summary>
	public GetguildInfo getguildinfo = null;

	private static StatManager instance_ = null;
	public static StatManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new StatManager();
			instance_.Init();
		}

		return instance_;
	}

	// 事件映射表
	Dictionary<StatType, int> kaopuStatDic_ = new Dictionary<StatType, int>(new FastEnumIntEqualityComparer<StatType>());

	/// <summary>
	/// Fills the Kaopu table once, from GetInstance; StatType.CreateRole, for instance, is sent
	/// with upLoadType 1.
	/// </summary>
	private void Init()
	{
		kaopuStatDic_[StatType.LoginServer] = 6;
		kaopuStatDic_[StatType.CreateRole] = 1;
		kaopuStatDic_[StatType.RoleLevelUp] = 2;
		kaopuStatDic_[StatType.StartStoryBattle] = 3;
		kaopuStatDic_[StatType.EndStoryBattle] = 4;
		kaopuStatDic_[StatType.VipLevelUp] = 5;
	}

	/// <summary>
	/// Set true by LoginServer, CreateRole and LoginGame, reset by LogoutGame.
	/// </summary>
	bool isLogin_ = false;
	public void OnStat(StatType t, JsonValue json = null)
	{
		try
		{
			// 统计故事战斗中，只关注副本的完成情况 21202 END_STORY_BATTLE, 21209 END_SPECIAL_MODE_STORY_BATTLE
			if (t == StatType.EndStoryBattle)
			{
				int command = NetUtility.GetCommand(json);
				if (!(command == NetProtocol.ON_END_BATTLE ||
			          command == NetProtocol.ON_END_SMALL_BATTLE))
				{
					return;
				}
			}

			// When HandleKaopuStat returns true the switch is skipped: on Kaopu, LoginServer sends
			// KaopuStatSendData with upLoadType 6 and leaves isLogin_ unchanged.
			if (GamePlatform.GetInstance().IsKaopu())
			{
				if (HandleKaopuStat(t, json))
				{
					return;
				}
			}

			switch (t) {
			case StatType.Register:
				HandleStat(SdkType.StatRegister, CreateRoleData());
				break;
			case StatType.LoginServer:
				isLogin_ = true;
				HandleStat(SdkType.StatLoginServer, CreateRoleData ());
				break;
			case StatType.CreateRole:
				isLogin_ = true;
				HandleStat(SdkType.StatCreateRole, CreateRoleData ());
				break;
			case StatType.RoleLevelUp:
				HandleStat(SdkType.StatRoleLevelup, CreateRoleData ());
				break;
			case StatType.GameReady:
				HandleStat(SdkType.StatGameReady, CreateRoleData ());
				break;
			case StatType.TutorialCompletion:
				HandleStat(SdkType.StatTutorialCompletion, CreateRoleData ());
				break;
			case StatType.PayConfirm:
				if (json == null)
				{
					// Without json the payment confirm is built from role data.
					json = CreateRoleData();
				}

				HandlePayConfirm(json);
				break;

			case StatType.LoginGame:
				isLogin_ = true;
				// LoginGame reports through the stat server request rather than GamePlatform.Stat.
				OnSDKEvent(SDKEvent.ENTER_GAME);
				break;
			case StatType.LogoutGame:
				isLogin_ = false;
				break;
			case StatType.ExitGame:
				HandleStat(SdkType.StatExitGame, CreateRoleData());
				break;
			default:
				break;
			}
		}
		catch (System.Exception e)
		{
			// Any exception is logged and swallowed, so callers never see a failure from stat
			// reporting.
			BJDebug.Log(e.ToString());
		}
	}

	private bool HandleKaopuStat(StatType t, JsonValue json)
	{
		// 点位统计
		if (t == StatType.PayConfirm)
		{
			// PayConfirm is always claimed here, so on Kaopu it never reaches the generic switch.
			return HandlePayConfirm(json);
		}

		// 统计表
		bool isKp = false;
		if (kaopuStatDic_.ContainsKey(t))
		{
			JsonValue jsonTemp = CreateRoleData();
			jsonTemp.Add("upLoadType", kaopuStatDic_[t]);
			HandleStat(SdkType.KaopuStatSendData, jsonTemp);
			isKp = true;
		}

		// False for types missing from the table, such as GameReady, which then fall through to
		// the generic SdkType mapping.
		return isKp;
	}

	private bool HandlePayConfirm(JsonValue json)
	{
		GamePlatform.GetInstance().PayConfirm(json.Get("orderNo").GetString(),
		                                      json.Get("itemId").GetString(),
		                                      json.Get("price").GetDouble(),
		                                      JsonUtility.ToString(json));
		// Always true, which HandleKaopuStat relies on to mark the event handled.
		return true;
	}

	public void HandleStat(int sdkType, JsonValue json)
	{
		HandleStat(sdkType, JsonUtility.ToString(json));
	}

	public void HandleStat(int sdkType, string data)
	{
		GamePlatform.GetInstance().Stat(sdkType, data);
	}

	public JsonValue CreateRoleData()
	{
		JsonValue json = JsonValue.Object ();
		json.Add ("loginId", SessionManager.GetInstance ().GetLoginId ());
		json.Add ("serverId", SessionManager.GetInstance ().GetLastAreaId ());
		json.Add ("serverName", SessionManager.GetInstance ().GetCurrentServerName ());

		// Before login only the login id and server fields are sent.
		if (isLogin_)
		{
			if (PlayerInfo.GetInstance () != null)
			{
				json.Add ("roleId", PlayerInfo.GetInstance ().GetGpId ());
				json.Add ("roleName", PlayerInfo.GetInstance ().GetName ());
				json.Add ("vipLevel", PlayerInfo.GetInstance ().GetVipLevel ());
				// Battle value is cast to long before adding.
				json.Add ("power", (long)PlayerInfo.GetInstance ().GetBattleVal ());
				json.Add ("roleCTime", PlayerInfo.GetInstance ().GetCreateTime ());
			}

			json.Add ("roleLevelMTime", GameManager.GetInstance ().GetCurrentTime ());

			if (KnapsackManager.GetInstance () != null)
			{
				json.Add ("coin", KnapsackManager.GetInstance ().GetCoin ());
				json.Add ("money", KnapsackManager.GetInstance ().GetDiamond ());
			}

			if(HeroManager.GetInstance() != null && HeroManager.GetInstance().GetHeroInfo() != null)
				json.Add("roleLevel", HeroManager.GetInstance().GetHeroInfo().GetLevel());

			// 公会
			if(getguildinfo != null && !getguildinfo().IsNull())
			{
				json.Add ("guildId", getguildinfo().Get("id").GetString());
				json.Add ("guildName", getguildinfo().Get("name").GetString());
				json.Add ("guildLeader", getguildinfo().Get("lordGpId").GetString());
				json.Add ("guildLevel", getguildinfo().Get("guildLevel").GetString());
			}
		}

		return json;
	}

	public void OnSDKEvent(string data)
	{
		try
		{
			SocketNetCommand sndCmd = new SocketNetCommand(NetProtocol.ON_STAT, OnSuccess);
			// Sent without blocking to the stat endpoint from PlatformMetaData; the data string
			// travels as the index field, and OnSuccess does not inspect the reply.
			sndCmd.SetIsBlock(false);
			sndCmd.SetHost(PlatformMetaData.Instance.slbHost);
			sndCmd.SetPort(PlatformMetaData.Instance.slbPort);
			sndCmd.UnAddGID ();
			sndCmd.AddField("mac", SessionManager.GetInstance().GetMacAddr());
			sndCmd.AddField("index", data);
			sndCmd.AddField("deviceModel", SystemInfo.deviceModel);
			sndCmd.AddField("device", GamePlatform.GetInstance().GetDevice());
			sndCmd.AddField("chanelId", PlatformMetaData.Instance.buildConfig.channelName);
			sndCmd.AddField("versionCode", PlatformMetaData.Instance.versionCode);

			SocketManager.GetInstance().Send(sndCmd);
		}
		catch(Exception e)
		{
			BJDebug.Log(e.ToString());
		}
	}

	private void OnSuccess(JsonValue json)
	{
	}
}
