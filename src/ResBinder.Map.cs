using System.Collections.Generic;

// The generated half of ResBinder: the shipped prefabs, by lower-case asset name.
public static partial class ResBinder
{
	static ResBinder()
	{
		m_mapData = new Dictionary<string, ResBinderManage.ResConfig>();
		m_mapData["arenaembattlepanel"] = new ResBinderManage.ResConfig("arenaembattlepanel", "Views/Social/ArenaEmbattlePanel", ".prefab");
		m_mapData["arenapanel"] = new ResBinderManage.ResConfig("arenapanel", "Views/Social/ArenaPanel", ".prefab");
		m_mapData["basemailknapsackitem"] = new ResBinderManage.ResConfig("basemailknapsackitem", "Views/Social/BaseMailKnapsackItem", ".prefab");
		m_mapData["basepanel"] = new ResBinderManage.ResConfig("basepanel", "Views/Base/BasePanel", ".prefab");
		m_mapData["bottombasepanel"] = new ResBinderManage.ResConfig("bottombasepanel", "Views/Base/BottomBasePanel", ".prefab");
		m_mapData["chatpanel"] = new ResBinderManage.ResConfig("chatpanel", "Views/Social/ChatPanel", ".prefab");
		m_mapData["chatroot"] = new ResBinderManage.ResConfig("chatroot", "Views/Social/ChatRoot", ".prefab");
		m_mapData["confirmdlg"] = new ResBinderManage.ResConfig("confirmdlg", "GUI/Base/ConfirmDlg", ".prefab");
		m_mapData["friendchatpanel"] = new ResBinderManage.ResConfig("friendchatpanel", "Views/Social/FriendChatPanel", ".prefab");
		m_mapData["friendchatpanel_friend"] = new ResBinderManage.ResConfig("friendchatpanel_friend", "Views/Social/friendChatPanel_friend", ".prefab");
		m_mapData["friendchatpanel_request"] = new ResBinderManage.ResConfig("friendchatpanel_request", "Views/Social/friendChatPanel_request", ".prefab");
		m_mapData["gamebundeldowncontroller"] = new ResBinderManage.ResConfig("gamebundeldowncontroller", "Views/Login/GameBundelDownController", ".prefab");
		m_mapData["gamebundleinitialize"] = new ResBinderManage.ResConfig("gamebundleinitialize", "GameBundleInitialize", ".prefab");
		m_mapData["gamebundleloadpanel"] = new ResBinderManage.ResConfig("gamebundleloadpanel", "GameBundleLoadPanel", ".prefab");
		m_mapData["gamemoduleloadpanel"] = new ResBinderManage.ResConfig("gamemoduleloadpanel", "Views/Login/GameModuleLoadPanel", ".prefab");
		m_mapData["infodlg"] = new ResBinderManage.ResConfig("infodlg", "GUI/Base/InfoDlg", ".prefab");
		m_mapData["knapsackiconbgview"] = new ResBinderManage.ResConfig("knapsackiconbgview", "Views/Social/KnapsackIconBgView", ".prefab");
		m_mapData["loadingmasklayer"] = new ResBinderManage.ResConfig("loadingmasklayer", "Prefab/LoadingMaskLayer", ".prefab");
		m_mapData["mailpanel"] = new ResBinderManage.ResConfig("mailpanel", "Views/Social/MailPanel", ".prefab");
		m_mapData["newcosttipdialog"] = new ResBinderManage.ResConfig("newcosttipdialog", "Views/Social/NewCostTipDialog", ".prefab");
		m_mapData["noticeweakpanel"] = new ResBinderManage.ResConfig("noticeweakpanel", "Views/Social/NoticeWeakPanel", ".prefab");
		m_mapData["preopbtn_obj"] = new ResBinderManage.ResConfig("preopbtn_obj", "Views/Base/PreOpBtn_Obj", ".prefab");
		m_mapData["rewardtippanel"] = new ResBinderManage.ResConfig("rewardtippanel", "Views/Social/RewardTipPanel", ".prefab");
		m_mapData["ui_root"] = new ResBinderManage.ResConfig("ui_root", "Views/Base/UI_Root", ".prefab");
		m_mapData["userloginpanel"] = new ResBinderManage.ResConfig("userloginpanel", "Views/Login/UserLoginPanel", ".prefab");
		m_mapData["weaktippanel"] = new ResBinderManage.ResConfig("weaktippanel", "Views/Base/WeakTipPanel", ".prefab");
		m_mapData["writemailpanel"] = new ResBinderManage.ResConfig("writemailpanel", "Views/Social/WriteMailPanel", ".prefab");
	}
}
