using System.Collections.Generic;

// The generated half of ResBinder: the shipped prefabs, by lower-case asset name.
public static partial class ResBinder
{
	static ResBinder()
	{
		m_mapData = new Dictionary<string, ResBinderManage.ResConfig>();
		m_mapData["basepanel"] = new ResBinderManage.ResConfig("basepanel", "Views/Base/BasePanel", ".prefab");
		m_mapData["battle_lose_panel"] = new ResBinderManage.ResConfig("battle_lose_panel", "Views/Battle/battle_lose_panel", ".prefab");
		m_mapData["battle_panel"] = new ResBinderManage.ResConfig("battle_panel", "Views/Battle/battle_panel", ".prefab");
		m_mapData["battle_win_panel"] = new ResBinderManage.ResConfig("battle_win_panel", "Views/Battle/battle_win_panel", ".prefab");
		m_mapData["bottombasepanel"] = new ResBinderManage.ResConfig("bottombasepanel", "Views/Base/BottomBasePanel", ".prefab");
		m_mapData["confirmdlg"] = new ResBinderManage.ResConfig("confirmdlg", "GUI/Base/ConfirmDlg", ".prefab");
		m_mapData["flicker_camera"] = new ResBinderManage.ResConfig("flicker_camera", "Battle/camera/flicker_camera", ".prefab");
		m_mapData["focus_camera"] = new ResBinderManage.ResConfig("focus_camera", "Battle/camera/focus_camera", ".prefab");
		m_mapData["gamebundeldowncontroller"] = new ResBinderManage.ResConfig("gamebundeldowncontroller", "Views/Login/GameBundelDownController", ".prefab");
		m_mapData["gamebundleinitialize"] = new ResBinderManage.ResConfig("gamebundleinitialize", "GameBundleInitialize", ".prefab");
		m_mapData["gamebundleloadpanel"] = new ResBinderManage.ResConfig("gamebundleloadpanel", "GameBundleLoadPanel", ".prefab");
		m_mapData["gamemoduleloadpanel"] = new ResBinderManage.ResConfig("gamemoduleloadpanel", "Views/Login/GameModuleLoadPanel", ".prefab");
		m_mapData["infodlg"] = new ResBinderManage.ResConfig("infodlg", "GUI/Base/InfoDlg", ".prefab");
		m_mapData["loadingmasklayer"] = new ResBinderManage.ResConfig("loadingmasklayer", "Prefab/LoadingMaskLayer", ".prefab");
		m_mapData["player70024"] = new ResBinderManage.ResConfig("player70024", "Views/Battle/player70024", ".prefab");
		m_mapData["preopbtn_obj"] = new ResBinderManage.ResConfig("preopbtn_obj", "Views/Base/PreOpBtn_Obj", ".prefab");
		m_mapData["story_node_effect"] = new ResBinderManage.ResConfig("story_node_effect", "Views/World/story_node_effect", ".prefab");
		m_mapData["storybattleendobj"] = new ResBinderManage.ResConfig("storybattleendobj", "Views/Battle/StoryBattleEndObj", ".prefab");
		m_mapData["storymapselectpanel"] = new ResBinderManage.ResConfig("storymapselectpanel", "Views/World/StoryMapSelectPanel", ".prefab");
		m_mapData["storynodes1"] = new ResBinderManage.ResConfig("storynodes1", "Views/World/StoryNodes1", ".prefab");
		m_mapData["storyuiinfopanel"] = new ResBinderManage.ResConfig("storyuiinfopanel", "Views/World/StoryUIInfoPanel", ".prefab");
		m_mapData["storyuipanel"] = new ResBinderManage.ResConfig("storyuipanel", "Views/World/StoryUIPanel", ".prefab");
		m_mapData["tasklefttip"] = new ResBinderManage.ResConfig("tasklefttip", "Views/World/TaskLeftTip", ".prefab");
		m_mapData["tbdskillsingle"] = new ResBinderManage.ResConfig("tbdskillsingle", "Views/Battle/TBDSkillSingle", ".prefab");
		m_mapData["ui_object"] = new ResBinderManage.ResConfig("ui_object", "Views/Battle/ui_object", ".prefab");
		m_mapData["ui_object_camera"] = new ResBinderManage.ResConfig("ui_object_camera", "Battle/camera/ui_object_camera", ".prefab");
		m_mapData["ui_root"] = new ResBinderManage.ResConfig("ui_root", "Views/Base/UI_Root", ".prefab");
		m_mapData["userloginpanel"] = new ResBinderManage.ResConfig("userloginpanel", "Views/Login/UserLoginPanel", ".prefab");
		m_mapData["weaktippanel"] = new ResBinderManage.ResConfig("weaktippanel", "Views/Base/WeakTipPanel", ".prefab");
	}
}
