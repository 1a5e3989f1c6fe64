/*
 * Login state that sends the account's login request to the chosen game server and then registers
 * the device push token. LoginOver branches on whether a role exists. For an existing role it
 * broadcasts profile and login events, requests friend lists, records stats and loads the main
 * scene. For a new role it reports a full server, or opens the guide story or role-creation panel.
 * LoginFail returns to Idle, showing a ban tip for status -9.
 */
using UnityEngine;
using System;

public class PlayerLoginStateAction : StateAction {
    private const string CreateRole = "CreateRole";

    public override void OnEnter() {
        BJDebug.LogCG("[State] PlayerLogin");
        // No host or port is set, unlike the load-balancer requests, so this goes to the address
        // SyncConfigStateAction gave the socket manager for the current server.
        SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_LOGIN, LoginOver, LoginFail);
        cmd.UnAddGID();
        cmd.AddField("accountType", SessionManager.GetInstance().GetAccountType());
        cmd.AddField("loginId", SessionManager.GetInstance().GetLoginId());
        cmd.AddField("areaId", SessionManager.GetInstance().GetCurrentServerId());
        cmd.AddField("isUpdateMac", 1);
        SocketManager.GetInstance().Send(cmd);
        // The push-token request is sent right after login, whatever the login result turns out to
        // be.
        SubscribeNotify();
    }
    
    // 配置商店内物品价格 网络回调
    private void LoadAppShopPrice() {
        // Command 301 goes to the load balancer, does not block, and has only a success callback.
        SocketNetCommand cmd = new SocketNetCommand(301, LoadAppShopPriceSuccess);
        cmd.SetHost(PlatformMetaData.Instance.slbHost);
        cmd.SetPort(PlatformMetaData.Instance.slbPort);
        cmd.SetIsBlock(false);
        cmd.SetDoGlobalHandle(false);
        cmd.UnAddGID();
        cmd.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
        SocketManager.GetInstance().Send(cmd);
	}
	
    private void LoadAppShopPriceSuccess(JsonValue jsonData) {
        JsonValue jsonArr = JsonValue.Array();
        JsonValue json = jsonData.Get("goods");
        // Collects the iapId of each goods entry into a JSON array string for the mobile SDK.
        for(int i = 0; i < json.GetLength(); i++) {
            jsonArr.Add(json.Get(i).Get("iapId").GetString());
        }
        string productIds = JsonUtility.ToString(jsonArr);
        // The SDK call is skipped when serialization gives a null or empty string.
        if (string.IsNullOrEmpty(productIds)) {
            return;
        }

        MobileSDK.LoadAppShop(productIds);
    }
    
    private void LoginOver(JsonValue jsonData) {
        // exist defaults to 1, so a response without the field is treated as having a role.
        int exist = JsonUtility.GetInt(jsonData, "exist", 1);
        // Guide initialization is broadcast in both branches.
        EventNotificationCenter.GetInstance().Broadcast("Guide_Manager_Init");
        if (exist == 1) {
            // 角色存在
            EventNotificationCenter.GetInstance().Broadcast<JsonValue>("fetch_player_info", jsonData.Get("gameProfile"));//用户个人信息;
            FriendManager.GetInstance().SendGetFriendRequest();
            FriendManager.GetInstance().SendGetFriendBackListRequest();
            EventNotificationCenter.GetInstance().Broadcast("call_btn_state");
            EventNotificationCenter.GetInstance().Broadcast<JsonValue>("Activity_Manager_First_pay", jsonData);
            EventNotificationCenter.GetInstance().Broadcast<JsonValue>("login_over", jsonData);//所有模块共用
            EventNotificationCenter.GetInstance().Broadcast<JsonValue>("main_task_value_update", jsonData.Get("gameProfile"));

            // 数据统计
            StatManager.GetInstance().OnStat(StatType.LoginGame, null);
            StatManager.GetInstance().OnStat(StatType.LoginServer, null);
            StatManager.GetInstance().OnStat(StatType.RoleLevelUp, null);

            // The main scene is constructed and initialized before the scene manager loads it.
            MainScene MainScene = new MainScene(true);
            MainScene.Init();
            HTSceneManager.GetInstance().LoadScene(MainScene);
        } else {
            // The full-server check applies only to new roles; confirming the dialog returns login
            // to Idle and skips the create-role call below.
            if (SessionManager.GetInstance().GetCurrentServer().IsFull()) {
                BasicWidgetFactory.GetInstance().CreateInfoDlg((GameObject go)=>{
                    ServerIsFull();
                }, LanguageManager.GetInstance().GetText(LanguageLoginFailKey.dialog_server_full.ToString())
                );
                return;
            }

            var isStartBattle = GlobalConfig.GetInstance().GetGameValueByKey("isBattleGuide") == "1";
            //新人第二句有对话
            if (isStartBattle && GuideManager.Instance.IsGuide() && PlayerPrefs.GetString(SessionManager.GetInstance().GetLoginId() + "PlayedStartBattle", "noPlay") != "played")
            {
                AssetBundleLoad.Instance.CreateGameObject("GuideStoryBlackPanel");
            }
            else
            {
                // The role-creation panel replaces the login UI, which is hidden when the login
                // manager exists.
                GameObject profileCreatePanel = AssetBundleLoad.Instance.CreateGameObject("ProfileCreatePanel");
                if(LoginManager.GetInstance() != null){
                    LoginManager.GetInstance().gameObject.SetActive(false);
                }
            }
        }

        // Reached for existing and new roles alike, except when the full-server branch returned
        // early.
        SessionManager.GetInstance().SendCreateRoleToServer();
    }
    
    private void ServerIsFull() {
        LoginManager.GetInstance().UpdateState(LoginState.Idle);
    }
    
    private void LoginFail(JsonValue jsonData) {
        int sc = jsonData.Get("sc").GetInt();
        // Only status -9 shows a tip; every failure code returns to Idle.
        if (sc == -9) {
            // token验证成功后，服务器会验证账户是否非法本地化（账户是否被封荐），如果账户被封则sc=-9返回给客户端；
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.account_is_ban.ToString()), true);
        }
        
        LoginManager.GetInstance().UpdateState(LoginState.Idle);
    }
    
    //根据Push Token图片文件推送
    private void SubscribeNotify() {

        string pushToken = GamePlatform.GetInstance().GetPushToken();
        BJDebug.Log("[PlayerLoginStateAction] Push Token:" + pushToken);
        // Token registration is skipped when the platform has no push token.
        if (!(string.IsNullOrEmpty(pushToken))) {
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_UPDATE_PUSH_TOKEN, SendTokenSuccess);
            cmd.SetIsBlock(false);
            cmd.SetDoGlobalHandle(false);
            cmd.SetHost(PlatformMetaData.Instance.slbHost);
            cmd.SetPort(PlatformMetaData.Instance.slbPort);
            cmd.UnAddGID();
            cmd.AddField("loginId", SessionManager.GetInstance().GetLoginId());
            cmd.AddField("areaId", SessionManager.GetInstance().GetCurrentServerId());
            cmd.AddField("deviceToken", pushToken);
            cmd.AddField("device", GamePlatform.GetInstance().GetDevice());
            SocketManager.GetInstance().Send(cmd);
		}
	}
	
    /// <summary>
    /// The success response is ignored.
    /// </summary>
    private void SendTokenSuccess(JsonValue jsonData) {
    }

}
