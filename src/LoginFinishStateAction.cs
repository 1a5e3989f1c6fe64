/*
 * Finishing login goes back to the Login state if the platform reports no logged-in user.
 * Otherwise it sends a login_success SDK event, refreshes the player name and moves to Idle.
 */
using UnityEngine;

public class LoginFinishStateAction : StateAction {
    public override void OnEnter() {
        BJDebug.LogCG("[State] LoginFinish");
        
        if (!GamePlatform.GetInstance().IsLogined()) {
            LoginManager.GetInstance().UpdateState(LoginState.Login);
            return;
        }
        NextState();
    }
    
    private void NextState() {
        StatManager.GetInstance().OnSDKEvent("login_success");
        LoginManager.GetInstance().RefreshPlayerName();
        LoginManager.GetInstance().UpdateState(LoginState.Idle);
    }
}
