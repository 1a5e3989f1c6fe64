/*
 * Entering the init state logs it and immediately moves login on to the version check.
 */
using UnityEngine;

public class InitStateAction : StateAction {
    public override void OnEnter() {
        BJDebug.LogCG("[State] Init");
        LoginManager.GetInstance().UpdateState(LoginState.VersionCheck);
    }
}
