/*
 * Shows an info dialog whose text depends on connectivity: a network error when the device is
 * unreachable, and a server-maintenance message otherwise. Confirming either dialog restarts login
 * at VersionCheck.
 */
using UnityEngine;


public class ServerMaintainStateAction : StateAction {
    public override void OnEnter() {
        BJDebug.LogCG("[State] ServerMaintain");

        //没网:  网络异常
		if (Application.internetReachability == NetworkReachability.NotReachable) {
            BasicWidgetFactory.GetInstance().CreateInfoDlg((GameObject go)=>{
                NextState();
            }
            , LanguageManager.GetInstance().GetText(LanguageErrorKey.network_not_reachable.ToString())
            );
        }
        else {  //有网
            BasicWidgetFactory.GetInstance().CreateInfoDlg((GameObject go)=>{
                NextState();
            }
            , LanguageManager.GetInstance().GetText(LanguageErrorKey.dialog_server_maintain.ToString())
            );

            
        }
    }
    
    private void NextState() {
        LoginManager.GetInstance().UpdateState(LoginState.VersionCheck);
    }
}
