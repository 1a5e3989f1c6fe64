using UnityEngine;

public class SyncDownloadBundleAction : StateAction {
	/// <summary>
	/// Raises the enter event.
	/// </summary>
	public override void OnEnter() {
		BJDebug.LogCG("[State] SyncDownloadBundleAction");
        GameBundelDownController.Create();
    }
}
