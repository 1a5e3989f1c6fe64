/*
 * Collects callbacks from battle UI and scene code and fires them as a battle moves through entry,
 * finish, result, pause-quit or return to the main scene. Awake stores this component as the
 * static instance and hooks OnBattleFinish into the player model's finish-game list. Finishing
 * therefore runs through a coroutine that resets time scale before notifying listeners. The result
 * is either read locally from battle extend data or sent to the server, whose response picks the
 * win or fail path. Both result paths, the pause-quit path and the return to the main scene also
 * fire the all-finish callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleHandleManager : MonoBehaviour {
	protected const string BATTLE_RESULT = "battleResult"; //提交给服务器的结果JSON字段
	/// <summary>
	/// Read from the server response in OnNetResponse, where a missing field counts as a win.
	/// </summary>
	protected const string BATTLE_IS_WIN = "isWin";

	private static BattleHandleManager sInstance = null;
	private SystemDelegate.VoidDelegate mBattleReadyDele;
	private SystemDelegate.VoidDelegate mBattleFinishDele;
	private SystemDelegate.VoidDelegate mAllFinishDele;
	private SystemDelegate.VoidDelegate mBattlePauseQuitDele;
	private SystemDelegate.NetDelegate mBattleWinDele;
	private SystemDelegate.NetDelegate mBattleFailDele;

	private SystemDelegate.VoidDelegate specialDele;
	
	void Awake() {
		sInstance = this;
		// Runs during Awake, so ready callbacks fire only if they were added before this component
		// woke; later AddReadyDele calls are not replayed.
		OnBattleSceneEnter ();
	}
	
	private void OnBattleSceneEnter() {		
		TBDPlayerModel.GetInstance().AddFinishGameDel(OnBattleFinish, false, 0);
		if(mBattleReadyDele != null) {
			mBattleReadyDele();
		}
	}

	public static BattleHandleManager GetInstance() {
		return sInstance;
	}

	public void AddReadyDele(SystemDelegate.VoidDelegate dele) {
		mBattleReadyDele += dele;
	}

	public void AddAllFinishDele(SystemDelegate.VoidDelegate dele) {
		mAllFinishDele += dele;
	}

	public void AddFinishDele(SystemDelegate.VoidDelegate dele) {
		mBattleFinishDele += dele;
	}

	public void AddPauseQuitDele(SystemDelegate.VoidDelegate dele) {
		mBattlePauseQuitDele += dele;
	}

	public void AddWinDele(SystemDelegate.NetDelegate dele) {
		mBattleWinDele += dele;
	}
	
	public void AddFailDele(SystemDelegate.NetDelegate dele) {
		mBattleFailDele += dele;
	}

	public void AddSpecialDele(SystemDelegate.VoidDelegate dele){
		specialDele += dele;
	}
	
	/// <summary>
	/// Music pause and the win sound only happen when at least one win callback is registered,
	/// while the all-finish callbacks run either way, after the win callbacks.
	/// </summary>
	private void CallWinDele(JsonValue json) {
		if(mBattleWinDele != null) {
			mBattleWinDele(json);
			AudioManager.GetInstance().SetMusicPause(true);
			AudioManager.GetInstance().PlaySoundEffect("Audio/music/win_battle_1");
		}
		if(mAllFinishDele != null) {
			mAllFinishDele();
		}
	}
	
	private void CallFailDele(JsonValue json) {
		if(mBattleFailDele != null) {
			mBattleFailDele(json);
			AudioManager.GetInstance().SetMusicPause(true);
			AudioManager.GetInstance().PlaySoundEffect("Audio/music/lose_battle_b_1");
		}
		if(mAllFinishDele != null) {
			mAllFinishDele();
		}
	}

	private IEnumerator OnBattleFinish() {
		// Waits one frame before settling the percentage and restoring normal time scale, so
		// finish listeners run a frame after the model signals the end.
		yield return 0;	
		TBBattleContext.GetInstance().SetPercentage();
		Time.timeScale = 1;
		if(mBattleFinishDele != null) {
			mBattleFinishDele();
			// The battle_end_event broadcast is sent only when a finish callback exists.
			EventNotificationCenter.GetInstance().Broadcast("battle_end_event");
		}
	}

	public void OnBreakGame() {
		Time.timeScale = 1;
		CameraManager.GetInstance().cameraNode.SetActive(false);
		if(mBattlePauseQuitDele != null) {	// 主动退出
			mBattlePauseQuitDele();
			EventNotificationCenter.GetInstance().Broadcast("battle_break_set_active");

		}
		if(mAllFinishDele != null) {
			mAllFinishDele();
		}
	}

	public void SendFinishNetCommand(short protocol, JsonValue battleResultJson) {
		SocketNetCommand netCmd = new SocketNetCommand(this,
		                                               protocol,
		                                               OnNetResponse, ErrorResponse);
		netCmd.SetField (battleResultJson);
		SocketManager.GetInstance().Send(netCmd);
	}
	
	public void SendFinishCommad(string battleType) {
		// The extend-data entry named by battleType decides the outcome with no server round trip:
		// 1 means win and any other value means fail, and callbacks receive null JSON here.
		bool isWin = TBBattleContext.GetInstance().GetBattleExtendData().Get (battleType).GetInt () == 1;
		if(isWin) {
			CallWinDele(null);
		} else {
			CallFailDele(null);
		}
	}
	
	private void OnNetResponse(JsonValue json) {
		// isCheckSuccess defaults to 1, so only an explicit 0 calls BattleError, and processing
		// still continues to stats and the result.
		if(JsonUtility.GetInt(json, "isCheckSuccess", 1) == 0) {
			BattleError();
		}
		StatManager.GetInstance ().OnStat (StatType.EndStoryBattle, json);
		bool isWin = JsonUtility.GetInt(json, BATTLE_IS_WIN, 1) == 1;
		if(isWin) {
			CallWinDele(json);
		} else {
			CallFailDele(json);
			// Runs after the fail callbacks, so they see the fail before the advance-fail token is
			// stored.
			SpeciaFailFun(json);
		}
	}

	private void SpeciaFailFun(JsonValue json){
		// Only hero advance-star battles read advanceFaildToken; other battle types return without
		// touching the token or the special callbacks.
		if (TBBattleContext.GetInstance().GetBattleType() !=TBBattleType.heroAdvanceStarBattle) {
			return;	
						}

		string token = json.Get ("advanceFaildToken").GetString ();
		HeroManager.GetInstance ().SetAdvanFailToken (token);
		if(specialDele != null){
			specialDele();
		}
	}

	private void ErrorResponse(JsonValue json) {
		Debug.Log ("error response ");
		int sc = json.Get("sc").GetInt();
		// Any nonzero sc sends the player back to the main scene, while sc 0 only logs.
		if(sc != 0) {
			BackToMainScene();
		}
	}

	public void BackToMainScene() {
		// 统一执行
		if (mAllFinishDele != null) {
			// All-finish callbacks run before the main scene is created and loaded.
			mAllFinishDele ();
		}
		MainScene mainScene = new MainScene ();
		mainScene.Init ();
		HTSceneManager.GetInstance ().LoadScene (mainScene);
	}
	
	protected virtual void BattleError() {
		JsonValue battleErrorData = JsonValue.Object();
		JsonValue root = TBBattleContext.GetInstance().GetJsonData();
		// Logs are added into root itself, and only when the context JSON exists and is not a JSON
		// null.
		if(root !=null && !root.IsNull()) {
			battleErrorData.Add("root", root);
			root.Add("logs", TBBattleContext.GetInstance().GetBattleLogs() );
		}
	}
}
