using System.Collections.Generic;

// The generated half of ResBinder: the shipped prefabs, by lower-case asset name.
public static partial class ResBinder
{
	static ResBinder()
	{
		m_mapData = new Dictionary<string, ResBinderManage.ResConfig>();
		m_mapData["activitybase_tab"] = new ResBinderManage.ResConfig("activitybase_tab", "Views/Store/activityBase_tab", ".prefab");
		m_mapData["activitybasepanel"] = new ResBinderManage.ResConfig("activitybasepanel", "Views/Store/ActivityBasePanel", ".prefab");
		m_mapData["arenaembattlepanel"] = new ResBinderManage.ResConfig("arenaembattlepanel", "Views/Social/ArenaEmbattlePanel", ".prefab");
		m_mapData["arenapanel"] = new ResBinderManage.ResConfig("arenapanel", "Views/Social/ArenaPanel", ".prefab");
		m_mapData["base_eidolon_info_panel"] = new ResBinderManage.ResConfig("base_eidolon_info_panel", "Views/Hero/base_eidolon_info_panel", ".prefab");
		m_mapData["baseknapsackitem"] = new ResBinderManage.ResConfig("baseknapsackitem", "Views/Store/BaseKnapsackItem", ".prefab");
		m_mapData["basemailknapsackitem"] = new ResBinderManage.ResConfig("basemailknapsackitem", "Views/Social/BaseMailKnapsackItem", ".prefab");
		m_mapData["basenonameknapsackitem"] = new ResBinderManage.ResConfig("basenonameknapsackitem", "Views/Store/BaseNoNameKnapsackItem", ".prefab");
		m_mapData["basepanel"] = new ResBinderManage.ResConfig("basepanel", "Views/Base/BasePanel", ".prefab");
		m_mapData["battle_panel"] = new ResBinderManage.ResConfig("battle_panel", "Views/Battle/battle_panel", ".prefab");
		m_mapData["battle_win_panel"] = new ResBinderManage.ResConfig("battle_win_panel", "Views/Battle/battle_win_panel", ".prefab");
		m_mapData["bottombasepanel"] = new ResBinderManage.ResConfig("bottombasepanel", "Views/Base/BottomBasePanel", ".prefab");
		m_mapData["chatpanel"] = new ResBinderManage.ResConfig("chatpanel", "Views/Social/ChatPanel", ".prefab");
		m_mapData["chatroot"] = new ResBinderManage.ResConfig("chatroot", "Views/Social/ChatRoot", ".prefab");
		m_mapData["confirmdlg"] = new ResBinderManage.ResConfig("confirmdlg", "GUI/Base/ConfirmDlg", ".prefab");
		m_mapData["currencyshow_obj"] = new ResBinderManage.ResConfig("currencyshow_obj", "Views/Store/CurrencyShow_Obj", ".prefab");
		m_mapData["currencyshowitem_obj"] = new ResBinderManage.ResConfig("currencyshowitem_obj", "Views/Store/CurrencyShowItem_Obj", ".prefab");
		m_mapData["eidolon_info_advance_tab_content"] = new ResBinderManage.ResConfig("eidolon_info_advance_tab_content", "Views/Hero/eidolon_info_advance_tab_content", ".prefab");
		m_mapData["eidolon_info_detail_tab_content"] = new ResBinderManage.ResConfig("eidolon_info_detail_tab_content", "Views/Hero/eidolon_info_detail_tab_content", ".prefab");
		m_mapData["eidolonpromotepanel"] = new ResBinderManage.ResConfig("eidolonpromotepanel", "Views/Hero/EidolonPromotePanel", ".prefab");
		m_mapData["embattleselectsign"] = new ResBinderManage.ResConfig("embattleselectsign", "Views/Hero/EmbattleSelectSign", ".prefab");
		m_mapData["embattleuipanel"] = new ResBinderManage.ResConfig("embattleuipanel", "Views/Hero/EmbattleUIPanel", ".prefab");
		m_mapData["equipment_view_item"] = new ResBinderManage.ResConfig("equipment_view_item", "Views/Hero/Equipment_View_Item", ".prefab");
		m_mapData["equipmentmodel"] = new ResBinderManage.ResConfig("equipmentmodel", "Views/Hero/EquipmentModel", ".prefab");
		m_mapData["flicker_camera"] = new ResBinderManage.ResConfig("flicker_camera", "Battle/camera/flicker_camera", ".prefab");
		m_mapData["focus_camera"] = new ResBinderManage.ResConfig("focus_camera", "Battle/camera/focus_camera", ".prefab");
		m_mapData["friendchatpanel"] = new ResBinderManage.ResConfig("friendchatpanel", "Views/Social/FriendChatPanel", ".prefab");
		m_mapData["friendchatpanel_friend"] = new ResBinderManage.ResConfig("friendchatpanel_friend", "Views/Social/friendChatPanel_friend", ".prefab");
		m_mapData["friendchatpanel_request"] = new ResBinderManage.ResConfig("friendchatpanel_request", "Views/Social/friendChatPanel_request", ".prefab");
		m_mapData["gamebundeldowncontroller"] = new ResBinderManage.ResConfig("gamebundeldowncontroller", "Views/Login/GameBundelDownController", ".prefab");
		m_mapData["gamebundleinitialize"] = new ResBinderManage.ResConfig("gamebundleinitialize", "GameBundleInitialize", ".prefab");
		m_mapData["gamebundleloadpanel"] = new ResBinderManage.ResConfig("gamebundleloadpanel", "GameBundleLoadPanel", ".prefab");
		m_mapData["gamemoduleloadpanel"] = new ResBinderManage.ResConfig("gamemoduleloadpanel", "Views/Login/GameModuleLoadPanel", ".prefab");
		m_mapData["heroinfo_rightdetail_obj"] = new ResBinderManage.ResConfig("heroinfo_rightdetail_obj", "Views/Hero/HeroInfo_RightDetail_Obj", ".prefab");
		m_mapData["heropropweaktip"] = new ResBinderManage.ResConfig("heropropweaktip", "Views/Hero/HeroPropWeakTip", ".prefab");
		m_mapData["infodlg"] = new ResBinderManage.ResConfig("infodlg", "GUI/Base/InfoDlg", ".prefab");
		m_mapData["itemdetailinfopanel"] = new ResBinderManage.ResConfig("itemdetailinfopanel", "Views/Store/ItemDetailInfoPanel", ".prefab");
		m_mapData["knapsackiconbgview"] = new ResBinderManage.ResConfig("knapsackiconbgview", "Views/Social/KnapsackIconBgView", ".prefab");
		m_mapData["lineup_eidolon_quality_icon"] = new ResBinderManage.ResConfig("lineup_eidolon_quality_icon", "Views/Hero/Lineup_Eidolon_quality_icon", ".prefab");
		m_mapData["lineupeidolonobj"] = new ResBinderManage.ResConfig("lineupeidolonobj", "Views/Hero/LineupEidolonObj", ".prefab");
		m_mapData["lineuppanel"] = new ResBinderManage.ResConfig("lineuppanel", "Views/Hero/LineupPanel", ".prefab");
		m_mapData["loadingmasklayer"] = new ResBinderManage.ResConfig("loadingmasklayer", "Prefab/LoadingMaskLayer", ".prefab");
		m_mapData["mailpanel"] = new ResBinderManage.ResConfig("mailpanel", "Views/Social/MailPanel", ".prefab");
		m_mapData["naturerestrain"] = new ResBinderManage.ResConfig("naturerestrain", "Views/Hero/NatureRestrain", ".prefab");
		m_mapData["newcosttipdialog"] = new ResBinderManage.ResConfig("newcosttipdialog", "Views/Social/NewCostTipDialog", ".prefab");
		m_mapData["openactivitynormal"] = new ResBinderManage.ResConfig("openactivitynormal", "Views/Store/OpenActivityNormal", ".prefab");
		m_mapData["player70024"] = new ResBinderManage.ResConfig("player70024", "Views/Battle/player70024", ".prefab");
		m_mapData["preopbtn_obj"] = new ResBinderManage.ResConfig("preopbtn_obj", "Views/Base/PreOpBtn_Obj", ".prefab");
		m_mapData["preproplisttable"] = new ResBinderManage.ResConfig("preproplisttable", "Views/Hero/PrePropListTable", ".prefab");
		m_mapData["rewardtippanel"] = new ResBinderManage.ResConfig("rewardtippanel", "Views/Social/RewardTipPanel", ".prefab");
		m_mapData["shopestonepanel"] = new ResBinderManage.ResConfig("shopestonepanel", "Views/Store/ShopEStonePanel", ".prefab");
		m_mapData["signinpanel"] = new ResBinderManage.ResConfig("signinpanel", "Views/Store/SignInPanel", ".prefab");
		m_mapData["storepanel"] = new ResBinderManage.ResConfig("storepanel", "Views/Store/StorePanel", ".prefab");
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
		m_mapData["vippanel"] = new ResBinderManage.ResConfig("vippanel", "Views/Store/VipPanel", ".prefab");
		m_mapData["weaktippanel"] = new ResBinderManage.ResConfig("weaktippanel", "Views/Base/WeakTipPanel", ".prefab");
		m_mapData["writemailpanel"] = new ResBinderManage.ResConfig("writemailpanel", "Views/Social/WriteMailPanel", ".prefab");
		m_mapData["yxshengji_effect"] = new ResBinderManage.ResConfig("yxshengji_effect", "Views/Hero/yxshengji_effect", ".prefab");
	}
}
