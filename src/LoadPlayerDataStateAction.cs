/*
 * Entering the load-player-data state only logs it; no transition happens here.
 */
using UnityEngine;

public class LoadPlayerDataStateAction : StateAction {
    public override void OnEnter() {
        BJDebug.Log("[State] LoadPlayerData");
    }
}
