/*
 * Entering the idle login state logs it and has the login manager wait for the player.
 */
using UnityEngine;

public class IdleStateAction : StateAction {
    public override void OnEnter() {
        BJDebug.LogCG("[State] Idle");
        LoginManager.GetInstance().EnterWaitForPlayer();
    }
}
