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
		m_mapData["story_node_effect"] = new ResBinderManage.ResConfig("story_node_effect", "Views/World/story_node_effect", ".prefab");
		m_mapData["storybattleendobj"] = new ResBinderManage.ResConfig("storybattleendobj", "Views/Battle/StoryBattleEndObj", ".prefab");
		m_mapData["storymapselectpanel"] = new ResBinderManage.ResConfig("storymapselectpanel", "Views/World/StoryMapSelectPanel", ".prefab");
		m_mapData["storynodes1"] = new ResBinderManage.ResConfig("storynodes1", "Views/World/StoryNodes1", ".prefab");
		m_mapData["storyuipanel"] = new ResBinderManage.ResConfig("storyuipanel", "Views/World/StoryUIPanel", ".prefab");
		m_mapData["tasklefttip"] = new ResBinderManage.ResConfig("tasklefttip", "Views/World/TaskLeftTip", ".prefab");
		m_mapData["tbdskillsingle"] = new ResBinderManage.ResConfig("tbdskillsingle", "Views/Battle/TBDSkillSingle", ".prefab");
		m_mapData["ui_object"] = new ResBinderManage.ResConfig("ui_object", "Views/Battle/ui_object", ".prefab");
		m_mapData["ui_object_camera"] = new ResBinderManage.ResConfig("ui_object_camera", "Battle/camera/ui_object_camera", ".prefab");
		m_mapData["ui_root"] = new ResBinderManage.ResConfig("ui_root", "Views/Base/UI_Root", ".prefab");
	}
}
