/*
 * Asks the load balancer for the newest client version and applies server switches for the exit
 * box and logout button. It stores the QA flag and the server's version, then either prompts for
 * an update or continues to LoadServer. A forced update offers only the update action; an optional
 * one can be cancelled, which continues login. A failed request also continues login.
 */
using UnityEngine;
using System;


public class VersionCheckStateAction : StateAction {
    public override void OnEnter() {
		BJDebug.LogCG("[State] VersionCheck");
        GetVersion();
    }
    
    private void GetVersion() {
        SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_GET_VERSION, GetVersionSuccess, GetVersionFail);
        cmd.SetHost(PlatformMetaData.Instance.slbHost);
        cmd.SetPort(PlatformMetaData.Instance.slbPort);
        cmd.UnAddGID();
        cmd.AddField("versionCode", PlatformMetaData.Instance.versionCode);
        cmd.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
        cmd.AddField("channelId", GamePlatform.GetInstance().GetChannelName());
        SocketManager.GetInstance().Send(cmd);
    }
    
    private void GetVersionSuccess(JsonValue jsonData) {
        int newestVersionCode = jsonData.Get("versionCode").GetInt();
        // An openSocial value of 0 or below marks the session as QA mode.
        bool isForQA = jsonData.Get("openSocial").GetInt() <= 0;
        string updateUrl = jsonData.Get("upgradeUrl").GetString();
        
        // A missing or 0 notExit enables the exit box; any other value disables it.
        if (jsonData.Get("notExit").IsNull() || jsonData.Get("notExit").GetInt() == 0) {
            GamePlatform.GetInstance().SetIsExitBox(true);
        } else {
            GamePlatform.GetInstance().SetIsExitBox(false);
        }

        // The logout button follows the same rule using notLogout.
        if (jsonData.Get("notLogout").IsNull() || jsonData.Get("notLogout").GetInt() == 0) {
            GamePlatform.GetInstance().SetLogoutBtn(true);
        } else {
            GamePlatform.GetInstance().SetLogoutBtn(false);
        }
		// On Mzyw platforms the logout button stays hidden, whatever the server sent.
		if (GamePlatform.GetInstance().IsMzyw()) {
			GamePlatform.GetInstance().SetLogoutBtn(false);
		}
        // The player name is refreshed after the logout setting changes.
        LoginManager.GetInstance().RefreshPlayerName();
        
        SessionManager.GetInstance().SetForQA(isForQA);
        SessionManager.GetInstance().SetServerConfigVersion(newestVersionCode);
        
        // For example, client 105 with server 107 prompts for an update; a server value of 0, or
        // 105 or lower, continues directly.
        if (newestVersionCode > 0 && newestVersionCode > PlatformMetaData.Instance.versionCode) {
            // A force value above 0 removes the cancel option.
            bool force = jsonData.Get("force").GetInt() > 0;
            if (force) {    // update with no cancel
                BasicWidgetFactory.GetInstance().CreateInfoDlg((GameObject go)=>{
                    GoToUpdate(updateUrl);
                }, LanguageManager.GetInstance().GetText("update_request_dlg")
                );
            }
            else {  // update with cancel
                BasicWidgetFactory.GetInstance().CreateConfirmDlg((GameObject go)=>{
                    GoToUpdate(updateUrl);
                },(GameObject go)=>{
                    // Cancelling an optional update continues login normally.
                    NextState();
                }, LanguageManager.GetInstance().GetText("update_request_dlg"));
            }
        }
        else {
            NextState();
        }

        // The broadcast fires right away, before the player answers any update dialog.
        EventNotificationCenter.GetInstance().Broadcast("check_version_finish");
    }
    
    /// <summary>
    /// A failed version request does not block login.
    /// </summary>
    private void GetVersionFail(JsonValue jsonData) {
        NextState();
    }
    
    private void NextState() {
		LoginManager.GetInstance().UpdateState(LoginState.LoadServer);
    }

    /// <summary>
    /// On Kaopu the URL is always opened, even when empty; elsewhere an empty URL opens the app
    /// rating page instead.
    /// </summary>
    private void GoToUpdate(string url) {
        if (GamePlatform.GetInstance().IsKaopu()) {
            GamePlatform.GetInstance().GoToURL(url);
        } else {
            if (String.IsNullOrEmpty(url)) {
                GamePlatform.GetInstance().RateApp();
            }
            else {
                GamePlatform.GetInstance().GoToURL(url);
            }
        }
    }
}
