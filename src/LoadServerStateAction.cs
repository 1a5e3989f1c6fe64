/*
 * Login state that makes sure an area server list is available before bundles are unzipped. When
 * servers are already held and no reload was requested, it re-arms the reload flag, refreshes the
 * server name and notice, and moves on to UnzipBundle. Otherwise it requests the list from the
 * load balancer. On success it stores the result, picks the last-login or first server, and
 * continues. If no server can be chosen, or the request fails, login moves to ServerMaintain.
 */
using UnityEngine;

public class LoadServerStateAction : StateAction {
    override public void OnEnter() {
        BJDebug.LogCG("[State] LoadServer");
        
        // 大厅送服导致补丁更新付费失败问题修复
        if (!SessionManager.GetInstance().IsShouldLoadServer() && SessionManager.GetInstance().HasServers()) {   // 已经获取过服务器列表
            // Setting the flag back to true means the cached list is reused only once; the next
            // entry fetches a fresh list.
            SessionManager.GetInstance().SetShouldLoadServer(true);
            RefreshView();
            LoginManager.GetInstance().UpdateState(LoginState.UnzipBundle); //更新登录流程状态
            return;
        }
        
        GetServerList();
    }
    
    private void GetServerList() {
        // Command 300 requests the server list; both callbacks advance the login state.
        SocketNetCommand cmd = new SocketNetCommand(300, GetServerSuccess, GetServerFail);
        // Goes to the load-balancer host, because no game server has been chosen yet.
        cmd.SetHost(PlatformMetaData.Instance.slbHost);
        cmd.SetPort(PlatformMetaData.Instance.slbPort);
        cmd.UnAddGID();
        cmd.AddField("areaId", SessionManager.GetInstance().GetLastAreaId());
        cmd.AddField("lang",LanguageManager.GetInstance().GetLanguage());
        cmd.AddField("versionCode", PlatformMetaData.Instance.versionCode);
        cmd.AddField("channelName", PlatformMetaData.Instance.buildConfig.channelName);
        // loginId is sent only when the session already has one.
        if (SessionManager.GetInstance().HasLoginId()) {
            cmd.AddField("loginId", SessionManager.GetInstance().GetLoginId());
        }
        SocketManager.GetInstance().Send(cmd);
    }
    
    private void GetServerSuccess(JsonValue jsonData) {
        if (!jsonData.Get("emptyAreaTip").IsNull()) {
            LoginManager.GetInstance().SetEmptyAreaTip(jsonData.Get("emptyAreaTip").GetString());
        }
        
        if (!jsonData.Get("notice").IsNull()) {
            SessionManager.GetInstance().SetNotice(jsonData.Get("notice").GetString());
        }
        
        // Server and recent-login lists must be stored before GetLastLoginServer chooses from
        // them.
        SessionManager.GetInstance().SetServers(jsonData.Get("areaList"));
        SessionManager.GetInstance().SetRecentLoginServers(jsonData.Get("recentLoginJa"));
        SessionManager.GetInstance().SetDayTime(jsonData, false);
        
        // Prefers the last server logged into, falling back to the first listed server.
        AreaServerInfo info = SessionManager.GetInstance().GetLastLoginServer();
        if (info == null) {
            info = SessionManager.GetInstance().GetFirstServer();
        }
        
        // A null result after both lookups means no usable server, which is treated as
        // maintenance.
        if (info == null) {
            LoginManager.GetInstance().UpdateState(LoginState.ServerMaintain);
            return;
        } else {
            SessionManager.GetInstance().SetCurrentServer(info);
            RefreshView();
            LoginManager.GetInstance().UpdateState(LoginState.UnzipBundle);
        }
    }
    
    private void RefreshView() {
        LoginManager.GetInstance().RefreshServerName();
        LoginManager.GetInstance().RefreshNotice();
    }
    
    /// <summary>
    /// Any failure of the request also leads to the maintenance state.
    /// </summary>
    private void GetServerFail(JsonValue jsonData) {
        LoginManager.GetInstance().UpdateState(LoginState.ServerMaintain);
    }
    
}
