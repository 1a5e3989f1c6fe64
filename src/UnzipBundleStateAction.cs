/*
 * When asset bundles are in use, creates the unzip controller; otherwise it skips unzipping and
 * moves directly to SyncBundle.
 */
using UnityEngine;

public class UnzipBundleStateAction : StateAction {
    public override void OnEnter() {
		BJDebug.LogCG("[State] UnzipBundle");
        if (PlatformMetaData.Instance.isUseAssetBundle) {
            //解压assetBundle
            GameBundleUnzipController.Create();
        }
		else {
			LoginManager.GetInstance().UpdateState(LoginState.SyncBundle);
		}
    }
}
