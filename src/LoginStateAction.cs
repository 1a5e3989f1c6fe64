/*
 * Skips straight to LoginFinish when the platform already has a logged-in user; otherwise it
 * starts the platform login and makes no transition itself.
 */
using UnityEngine;

public class LoginStateAction : StateAction {
    public override void OnEnter() {
        BJDebug.LogCG("[State] Login");
        if (GamePlatform.GetInstance().IsLogined()) {
            LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
        }
        else {
            GamePlatform.GetInstance().Login();
        }
    }
}
