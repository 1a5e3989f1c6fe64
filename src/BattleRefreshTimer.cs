/*
 * Sends a periodic ON_GET_SAME_TIME request at the interval from GlobalConfig, and each frame
 * checks whether a pending level-up should open the upgrade panel.
 */
using UnityEngine;

public class BattleRefreshTimer : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// First call happens immediately (delay 0), then it repeats every GetCommandTime()
		// seconds.
		InvokeRepeating("SendVoidCommand", 0, GlobalConfig.GetInstance().GetCommandTime());
	}

	void Update() {
		if(!GameManager.GetInstance().IsModelFinished()) {
			return;
		}
		if(HeroManager.GetInstance() == null)
						return;
		// ResetUpgradeLevel clears the flag, so the panel is created once per level-up rather than
		// every frame.
		if(HeroManager.GetInstance().IsUpgradeLevel() && !HeroManager.GetInstance().IsDelayUpgrade()) {//弹出升级提示界面
			AssetBundleLoad.Instance.CreateGameObject("PlayerUpgradePanel");
			HeroManager.GetInstance().ResetUpgradeLevel();
			PlayerInfo.GetInstance().RefreshCoinPpInfo();
			return;
		}
	}

	private void SendVoidCommand() {		
		// No request goes out until a GpId exists, nor while TestLoadScene is loaded.
		if(PlayerInfo.GetInstance().GetGpId() == null) {
			return;
		}
		if(HTSceneManager.GetInstance().IsScene("TestLoadScene")) {
			return;
		}
	
		SocketNetCommand netCmd = new SocketNetCommand(this,
		                                                NetProtocol.ON_GET_SAME_TIME,
		                                                OnSuccess, OnFail);
		// Sent non-blocking, and both handlers are empty, so the reply is ignored.
		netCmd.SetIsBlock(false);
		SocketManager.GetInstance().Send(netCmd);
	}

	void OnSuccess(JsonValue jsonValue) {
	}

	void OnFail(JsonValue jsonValue) {
	}
}
