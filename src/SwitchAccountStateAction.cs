/*
 * Entering the switch-account state only logs it; no transition happens here.
 */
using UnityEngine;

public class SwitchAccountStateAction : StateAction {
    public override void OnEnter() {
        BJDebug.LogCG("[State] SwitchAccount");
    }
}
