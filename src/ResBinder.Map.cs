using System.Collections.Generic;

// The generated half of ResBinder: the shipped prefabs, by lower-case asset name.
public static partial class ResBinder
{
	static ResBinder()
	{
		m_mapData = new Dictionary<string, ResBinderManage.ResConfig>();
		m_mapData["gamebundeldowncontroller"] = new ResBinderManage.ResConfig("gamebundeldowncontroller", "Views/Login/GameBundelDownController", ".prefab");
		m_mapData["gamebundleinitialize"] = new ResBinderManage.ResConfig("gamebundleinitialize", "GameBundleInitialize", ".prefab");
		m_mapData["gamebundleloadpanel"] = new ResBinderManage.ResConfig("gamebundleloadpanel", "GameBundleLoadPanel", ".prefab");
		m_mapData["guildbodymodule"] = new ResBinderManage.ResConfig("guildbodymodule", "Views/Guild/GuildBodyModule", ".prefab");
		m_mapData["guildcreatepanel"] = new ResBinderManage.ResConfig("guildcreatepanel", "Views/Guild/GuildCreatePanel", ".prefab");
		m_mapData["guildinfopanel"] = new ResBinderManage.ResConfig("guildinfopanel", "Views/Guild/GuildInfoPanel", ".prefab");
		m_mapData["guildjudgepanel"] = new ResBinderManage.ResConfig("guildjudgepanel", "Views/Guild/GuildJudgePanel", ".prefab");
		m_mapData["guildmainpanel"] = new ResBinderManage.ResConfig("guildmainpanel", "Views/Guild/GuildMainPanel", ".prefab");
		m_mapData["guildpanel"] = new ResBinderManage.ResConfig("guildpanel", "Views/Guild/GuildPanel", ".prefab");
		m_mapData["list_is_null_tip_obj"] = new ResBinderManage.ResConfig("list_is_null_tip_obj", "Views/Guild/list_is_null_tip_obj", ".prefab");
		m_mapData["minipanelobj"] = new ResBinderManage.ResConfig("minipanelobj", "Views/Guild/miniPanelobj", ".prefab");
		m_mapData["ui_root"] = new ResBinderManage.ResConfig("ui_root", "Views/Base/UI_Root", ".prefab");
		m_mapData["weaktippanel"] = new ResBinderManage.ResConfig("weaktippanel", "Views/Guild/WeakTipPanel", ".prefab");
	}
}
