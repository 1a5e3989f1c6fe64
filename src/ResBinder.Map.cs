using System.Collections.Generic;

// The generated half of ResBinder: the shipped prefabs, by lower-case asset name.
public static partial class ResBinder
{
	static ResBinder()
	{
		m_mapData = new Dictionary<string, ResBinderManage.ResConfig>();
		m_mapData["activitybase_tab"] = new ResBinderManage.ResConfig("activitybase_tab", "Views/Store/activityBase_tab", ".prefab");
		m_mapData["activitybasepanel"] = new ResBinderManage.ResConfig("activitybasepanel", "Views/Store/ActivityBasePanel", ".prefab");
		m_mapData["baseknapsackitem"] = new ResBinderManage.ResConfig("baseknapsackitem", "Views/Store/BaseKnapsackItem", ".prefab");
		m_mapData["basemailknapsackitem"] = new ResBinderManage.ResConfig("basemailknapsackitem", "Views/Social/BaseMailKnapsackItem", ".prefab");
		m_mapData["basenonameknapsackitem"] = new ResBinderManage.ResConfig("basenonameknapsackitem", "Views/Store/BaseNoNameKnapsackItem", ".prefab");
		m_mapData["basepanel"] = new ResBinderManage.ResConfig("basepanel", "Views/Base/BasePanel", ".prefab");
		m_mapData["bottombasepanel"] = new ResBinderManage.ResConfig("bottombasepanel", "Views/Base/BottomBasePanel", ".prefab");
		m_mapData["confirmdlg"] = new ResBinderManage.ResConfig("confirmdlg", "GUI/Base/ConfirmDlg", ".prefab");
		m_mapData["currencyshow_obj"] = new ResBinderManage.ResConfig("currencyshow_obj", "Views/Store/CurrencyShow_Obj", ".prefab");
		m_mapData["currencyshowitem_obj"] = new ResBinderManage.ResConfig("currencyshowitem_obj", "Views/Store/CurrencyShowItem_Obj", ".prefab");
		m_mapData["gamebundeldowncontroller"] = new ResBinderManage.ResConfig("gamebundeldowncontroller", "Views/Login/GameBundelDownController", ".prefab");
		m_mapData["gamebundleinitialize"] = new ResBinderManage.ResConfig("gamebundleinitialize", "GameBundleInitialize", ".prefab");
		m_mapData["gamebundleloadpanel"] = new ResBinderManage.ResConfig("gamebundleloadpanel", "GameBundleLoadPanel", ".prefab");
		m_mapData["gamemoduleloadpanel"] = new ResBinderManage.ResConfig("gamemoduleloadpanel", "Views/Login/GameModuleLoadPanel", ".prefab");
		m_mapData["infodlg"] = new ResBinderManage.ResConfig("infodlg", "GUI/Base/InfoDlg", ".prefab");
		m_mapData["itemdetailinfopanel"] = new ResBinderManage.ResConfig("itemdetailinfopanel", "Views/Store/ItemDetailInfoPanel", ".prefab");
		m_mapData["knapsackiconbgview"] = new ResBinderManage.ResConfig("knapsackiconbgview", "Views/Social/KnapsackIconBgView", ".prefab");
		m_mapData["loadingmasklayer"] = new ResBinderManage.ResConfig("loadingmasklayer", "Prefab/LoadingMaskLayer", ".prefab");
		m_mapData["openactivitynormal"] = new ResBinderManage.ResConfig("openactivitynormal", "Views/Store/OpenActivityNormal", ".prefab");
		m_mapData["preopbtn_obj"] = new ResBinderManage.ResConfig("preopbtn_obj", "Views/Base/PreOpBtn_Obj", ".prefab");
		m_mapData["rewardtippanel"] = new ResBinderManage.ResConfig("rewardtippanel", "Views/Social/RewardTipPanel", ".prefab");
		m_mapData["shopestonepanel"] = new ResBinderManage.ResConfig("shopestonepanel", "Views/Store/ShopEStonePanel", ".prefab");
		m_mapData["signinpanel"] = new ResBinderManage.ResConfig("signinpanel", "Views/Store/SignInPanel", ".prefab");
		m_mapData["storepanel"] = new ResBinderManage.ResConfig("storepanel", "Views/Store/StorePanel", ".prefab");
		m_mapData["ui_root"] = new ResBinderManage.ResConfig("ui_root", "Views/Base/UI_Root", ".prefab");
		m_mapData["userloginpanel"] = new ResBinderManage.ResConfig("userloginpanel", "Views/Login/UserLoginPanel", ".prefab");
		m_mapData["vippanel"] = new ResBinderManage.ResConfig("vippanel", "Views/Store/VipPanel", ".prefab");
		m_mapData["weaktippanel"] = new ResBinderManage.ResConfig("weaktippanel", "Views/Base/WeakTipPanel", ".prefab");
	}
}
