/*
 * Entering this state logs it and creates the GameBundleLoadController.
 */
using UnityEngine;

public class SyncBundleStateAction : StateAction {
	public override void OnEnter() {
		BJDebug.LogCG("[State] SyncBundle");
		GameBundleLoadController.Create ();

	}
}
