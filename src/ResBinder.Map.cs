using System.Collections.Generic;

// The generated half of ResBinder: the shipped prefabs, by lower-case asset name.
public static partial class ResBinder
{
	static ResBinder()
	{
		m_mapData = new Dictionary<string, ResBinderManage.ResConfig>();
		m_mapData["battle_panel"] = new ResBinderManage.ResConfig("battle_panel", "Views/Battle/battle_panel", ".prefab");
		m_mapData["battle_win_panel"] = new ResBinderManage.ResConfig("battle_win_panel", "Views/Battle/battle_win_panel", ".prefab");
		m_mapData["flicker_camera"] = new ResBinderManage.ResConfig("flicker_camera", "Battle/camera/flicker_camera", ".prefab");
		m_mapData["focus_camera"] = new ResBinderManage.ResConfig("focus_camera", "Battle/camera/focus_camera", ".prefab");
		m_mapData["gamebundeldowncontroller"] = new ResBinderManage.ResConfig("gamebundeldowncontroller", "Views/Login/GameBundelDownController", ".prefab");
		m_mapData["gamebundleinitialize"] = new ResBinderManage.ResConfig("gamebundleinitialize", "GameBundleInitialize", ".prefab");
		m_mapData["gamebundleloadpanel"] = new ResBinderManage.ResConfig("gamebundleloadpanel", "GameBundleLoadPanel", ".prefab");
		m_mapData["player70024"] = new ResBinderManage.ResConfig("player70024", "Views/Battle/player70024", ".prefab");
		m_mapData["storybattleendobj"] = new ResBinderManage.ResConfig("storybattleendobj", "Views/Battle/StoryBattleEndObj", ".prefab");
		m_mapData["tbdskillsingle"] = new ResBinderManage.ResConfig("tbdskillsingle", "Views/Battle/TBDSkillSingle", ".prefab");
		m_mapData["ui_object"] = new ResBinderManage.ResConfig("ui_object", "Views/Battle/ui_object", ".prefab");
		m_mapData["ui_object_camera"] = new ResBinderManage.ResConfig("ui_object_camera", "Battle/camera/ui_object_camera", ".prefab");
		m_mapData["ui_root"] = new ResBinderManage.ResConfig("ui_root", "Views/Base/UI_Root", ".prefab");
	}
}
