using System.Collections.Generic;

// The generated half of ResBinder: the shipped prefabs, by lower-case asset name.
public static partial class ResBinder
{
	static ResBinder()
	{
		m_mapData = new Dictionary<string, ResBinderManage.ResConfig>();
		m_mapData["base_eidolon_info_panel"] = new ResBinderManage.ResConfig("base_eidolon_info_panel", "Views/Hero/base_eidolon_info_panel", ".prefab");
		m_mapData["basepanel"] = new ResBinderManage.ResConfig("basepanel", "Views/Base/BasePanel", ".prefab");
		m_mapData["bottombasepanel"] = new ResBinderManage.ResConfig("bottombasepanel", "Views/Base/BottomBasePanel", ".prefab");
		m_mapData["confirmdlg"] = new ResBinderManage.ResConfig("confirmdlg", "GUI/Base/ConfirmDlg", ".prefab");
		m_mapData["eidolon_info_advance_tab_content"] = new ResBinderManage.ResConfig("eidolon_info_advance_tab_content", "Views/Hero/eidolon_info_advance_tab_content", ".prefab");
		m_mapData["eidolon_info_detail_tab_content"] = new ResBinderManage.ResConfig("eidolon_info_detail_tab_content", "Views/Hero/eidolon_info_detail_tab_content", ".prefab");
		m_mapData["eidolonequiplistpanel"] = new ResBinderManage.ResConfig("eidolonequiplistpanel", "Views/Hero/EidolonEquipListPanel", ".prefab");
		m_mapData["eidolonpromotepanel"] = new ResBinderManage.ResConfig("eidolonpromotepanel", "Views/Hero/EidolonPromotePanel", ".prefab");
		m_mapData["embattleselectsign"] = new ResBinderManage.ResConfig("embattleselectsign", "Views/Hero/EmbattleSelectSign", ".prefab");
		m_mapData["embattleuipanel"] = new ResBinderManage.ResConfig("embattleuipanel", "Views/Hero/EmbattleUIPanel", ".prefab");
		m_mapData["equipment_view_item"] = new ResBinderManage.ResConfig("equipment_view_item", "Views/Hero/Equipment_View_Item", ".prefab");
		m_mapData["equipmentmodel"] = new ResBinderManage.ResConfig("equipmentmodel", "Views/Hero/EquipmentModel", ".prefab");
		m_mapData["gamebundeldowncontroller"] = new ResBinderManage.ResConfig("gamebundeldowncontroller", "Views/Login/GameBundelDownController", ".prefab");
		m_mapData["gamebundleinitialize"] = new ResBinderManage.ResConfig("gamebundleinitialize", "GameBundleInitialize", ".prefab");
		m_mapData["gamebundleloadpanel"] = new ResBinderManage.ResConfig("gamebundleloadpanel", "GameBundleLoadPanel", ".prefab");
		m_mapData["gamemoduleloadpanel"] = new ResBinderManage.ResConfig("gamemoduleloadpanel", "Views/Login/GameModuleLoadPanel", ".prefab");
		m_mapData["heroinfo_rightdetail_obj"] = new ResBinderManage.ResConfig("heroinfo_rightdetail_obj", "Views/Hero/HeroInfo_RightDetail_Obj", ".prefab");
		m_mapData["heropropweaktip"] = new ResBinderManage.ResConfig("heropropweaktip", "Views/Hero/HeroPropWeakTip", ".prefab");
		m_mapData["infodlg"] = new ResBinderManage.ResConfig("infodlg", "GUI/Base/InfoDlg", ".prefab");
		m_mapData["lineup_eidolon_quality_icon"] = new ResBinderManage.ResConfig("lineup_eidolon_quality_icon", "Views/Hero/Lineup_Eidolon_quality_icon", ".prefab");
		m_mapData["lineupeidolonobj"] = new ResBinderManage.ResConfig("lineupeidolonobj", "Views/Hero/LineupEidolonObj", ".prefab");
		m_mapData["lineuppanel"] = new ResBinderManage.ResConfig("lineuppanel", "Views/Hero/LineupPanel", ".prefab");
		m_mapData["loadingmasklayer"] = new ResBinderManage.ResConfig("loadingmasklayer", "Prefab/LoadingMaskLayer", ".prefab");
		m_mapData["naturerestrain"] = new ResBinderManage.ResConfig("naturerestrain", "Views/Hero/NatureRestrain", ".prefab");
		m_mapData["preopbtn_obj"] = new ResBinderManage.ResConfig("preopbtn_obj", "Views/Base/PreOpBtn_Obj", ".prefab");
		m_mapData["preproplisttable"] = new ResBinderManage.ResConfig("preproplisttable", "Views/Hero/PrePropListTable", ".prefab");
		m_mapData["ui_root"] = new ResBinderManage.ResConfig("ui_root", "Views/Base/UI_Root", ".prefab");
		m_mapData["userloginpanel"] = new ResBinderManage.ResConfig("userloginpanel", "Views/Login/UserLoginPanel", ".prefab");
		m_mapData["weaktippanel"] = new ResBinderManage.ResConfig("weaktippanel", "Views/Base/WeakTipPanel", ".prefab");
		m_mapData["yxshengji_effect"] = new ResBinderManage.ResConfig("yxshengji_effect", "Views/Hero/yxshengji_effect", ".prefab");
	}
}
