using System.Collections.Generic;

// The generated half of ResBinder: the shipped prefabs, by lower-case asset name.
public static partial class ResBinder
{
	static ResBinder()
	{
		m_mapData = new Dictionary<string, ResBinderManage.ResConfig>();
		m_mapData["activityholidaypanel"] = new ResBinderManage.ResConfig("activityholidaypanel", "Views/Fish/ActivityHolidayPanel", ".prefab");
		m_mapData["basepanel"] = new ResBinderManage.ResConfig("basepanel", "Views/Base/BasePanel", ".prefab");
		m_mapData["bottombasepanel"] = new ResBinderManage.ResConfig("bottombasepanel", "Views/Base/BottomBasePanel", ".prefab");
		m_mapData["catchfishmainpanel"] = new ResBinderManage.ResConfig("catchfishmainpanel", "Views/Fish/CatchFishMainPanel", ".prefab");
		m_mapData["confirmdlg"] = new ResBinderManage.ResConfig("confirmdlg", "GUI/Base/ConfirmDlg", ".prefab");
		m_mapData["fishbullet"] = new ResBinderManage.ResConfig("fishbullet", "Views/Fish/FishBullet", ".prefab");
		m_mapData["fishcointip"] = new ResBinderManage.ResConfig("fishcointip", "Views/Fish/FishCoinTip", ".prefab");
		m_mapData["fishgroup1"] = new ResBinderManage.ResConfig("fishgroup1", "Views/Fish/FishGroup1", ".prefab");
		m_mapData["fishnet"] = new ResBinderManage.ResConfig("fishnet", "Views/Fish/FishNet", ".prefab");
		m_mapData["fishtipeffect"] = new ResBinderManage.ResConfig("fishtipeffect", "Views/Fish/FishTipEffect", ".prefab");
		m_mapData["fishtippanel"] = new ResBinderManage.ResConfig("fishtippanel", "Res/Fish/GUI/FishTipPanel", ".prefab");
		m_mapData["gamebundeldowncontroller"] = new ResBinderManage.ResConfig("gamebundeldowncontroller", "Views/Login/GameBundelDownController", ".prefab");
		m_mapData["gamebundleinitialize"] = new ResBinderManage.ResConfig("gamebundleinitialize", "GameBundleInitialize", ".prefab");
		m_mapData["gamebundleloadpanel"] = new ResBinderManage.ResConfig("gamebundleloadpanel", "GameBundleLoadPanel", ".prefab");
		m_mapData["gamemoduleloadpanel"] = new ResBinderManage.ResConfig("gamemoduleloadpanel", "Views/Login/GameModuleLoadPanel", ".prefab");
		m_mapData["guide_view_point"] = new ResBinderManage.ResConfig("guide_view_point", "Views/Guide/guide_view_point", ".prefab");
		m_mapData["infodlg"] = new ResBinderManage.ResConfig("infodlg", "GUI/Base/InfoDlg", ".prefab");
		m_mapData["loadingmasklayer"] = new ResBinderManage.ResConfig("loadingmasklayer", "Prefab/LoadingMaskLayer", ".prefab");
		m_mapData["newguide_dialog"] = new ResBinderManage.ResConfig("newguide_dialog", "Views/Guide/NewGuide_Dialog", ".prefab");
		m_mapData["panel_newguide"] = new ResBinderManage.ResConfig("panel_newguide", "Views/Guide/Panel_NewGuide", ".prefab");
		m_mapData["preopbtn_obj"] = new ResBinderManage.ResConfig("preopbtn_obj", "Views/Base/PreOpBtn_Obj", ".prefab");
		m_mapData["ui_root"] = new ResBinderManage.ResConfig("ui_root", "Views/Base/UI_Root", ".prefab");
		m_mapData["userloginpanel"] = new ResBinderManage.ResConfig("userloginpanel", "Views/Login/UserLoginPanel", ".prefab");
		m_mapData["weaktippanel"] = new ResBinderManage.ResConfig("weaktippanel", "Views/Base/WeakTipPanel", ".prefab");
	}
}
