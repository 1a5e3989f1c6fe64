/*
 * Shows the end panel for a replayed PVP battle, with buttons to leave the replay or watch it
 * again. The constructor looks up the controls and binds both buttons. Create instantiates the
 * panel and calls Init, which fills both players' names and icons and shows the win or lose sprite
 * from the handler. Leaving stops the playback and restores the previous UI context; replaying
 * builds a fresh BattlePlayerScene from the stored battle data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleUI
{
	public class PvpBattleRecordEndController
	{
		protected const string PVPBATTLEEND_PATH = "pvpBattleRecordEndPanel";
	
		protected LSharpBehavior mBehaviour;
		protected UIComponent mRoot;
		protected BaseBattleSceneHandler mHandler;

		protected GameObject exitRecordBtn_;
		protected GameObject recordAgainBtn_;
		protected BJLanguageTextPair recordAgainText_;
		protected BJLanguageTextPair exitRecordText_;

		protected UILabel myselfName_;
		protected GameObject myselfIconParent_;
		protected UILabel enemyName_;
		protected GameObject enemyIconParent_;
		protected GameObject winObj_;
		protected GameObject loseObj_;

		public PvpBattleRecordEndController(LSharpBehavior behavior)
		{
			mBehaviour = behavior;
			exitRecordBtn_ = mBehaviour.GetCtrl("pvp_record_end_exit_btn_obj");
			UIEventListener.Get(exitRecordBtn_).onClick = OnExitRecordPanel;

			recordAgainBtn_ = mBehaviour.GetCtrl("pvp_record_end_again_btn_obj");
			UIEventListener.Get(recordAgainBtn_).onClick = OnRecordAgain;

			recordAgainText_ = mBehaviour.GetTextPair("pvp_record_end_again_text");
			exitRecordText_ = mBehaviour.GetTextPair("pvp_record_end_exit_text");

			myselfIconParent_ = mBehaviour.GetCtrl("pvp_record_end_info_myself_bg");
			myselfName_ = mBehaviour.GetLabel("pvp_record_end_info_myself_name");
			enemyName_ = mBehaviour.GetLabel("pvp_record_end_info_enemy_name");
			enemyIconParent_ = mBehaviour.GetCtrl("pvp_record_end_info_enemy_bg");

			winObj_ = mBehaviour.GetCtrl("pvp_record_end_win_sprite");
			loseObj_ = mBehaviour.GetCtrl("pvp_record_end_lose_sprite");

			// The panel's UIComponent: OnExitRecordPanel ends it and also uses it to host the
			// delayed recovery coroutine.
			mRoot = mBehaviour.gameObject.GetComponent<UIComponent>();
		}

		public static PvpBattleRecordEndController Create(BaseBattleSceneHandler handler)
		{
			GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(PVPBATTLEEND_PATH);
			NGUIUtility.SetParent(panelObj, UIManager.GetInstance().GetUIAnchor());
			PvpBattleRecordEndController controller = BaseBehavior.GetControllerObj<PvpBattleRecordEndController>(panelObj);
			controller.Init(handler);

			return controller;
		}

		/// <summary>
		/// The player's name and icon come from PlayerInfo and the enemy's from targetName and
		/// targetIconId. Only the result sprite that applies is activated; the other keeps its
		/// prefab state.
		/// </summary>
		protected void Init(BaseBattleSceneHandler handler)
		{
			JsonValue json = TBBattleContext.GetInstance().GetBattleExtendData();
			mHandler = handler;
			recordAgainText_.Refresh();
			exitRecordText_.Refresh();

			myselfName_.text = PlayerInfo.GetInstance().GetName();
			KnapsackIconView icon = myselfIconParent_.GetComponent<KnapsackIconView>();
			icon.Refresh(PlayerInfo.GetInstance().GetIcon(), false);

			enemyName_.text = json.Get("targetName").GetString();
			KnapsackIconView EnemyIcon = enemyIconParent_.GetComponent<KnapsackIconView>();
			EnemyIcon.Refresh(json.Get("targetIconId").GetInt(), false);

			if (mHandler.IsWin())
			{
				winObj_.SetActive(true);
			}
			else
			{
				loseObj_.SetActive(true);
			}
		}

		/// <summary>
		/// Ends the panel, stops the replayed battle and restores the UI context. RecoveryUIContext
		/// runs right away and once more a frame later through DelayRecoveryUI.
		/// </summary>
		protected void OnExitRecordPanel(GameObject go)
		{
			mRoot.End();
			mRoot.StartCoroutine(DelayRecoveryUI());
            TBViewBattleData.GetInstance().StopBattle();

			HTSceneManager.GetInstance().RecoveryUIContext();
		}

		IEnumerator DelayRecoveryUI()
		{
			yield return 1;
			HTSceneManager.GetInstance().RecoveryUIContext();
		}

		/// <summary>
		/// Restarts the same replay. It writes the current speed-up index into the session data as
		/// isSpeedUp and builds the new scene with the current scene's name and last scene. The
		/// current scene must be a BattlePlayerScene for the cast to yield a usable object.
		/// </summary>
		protected void OnRecordAgain(GameObject go)
		{
			BattlePlayerScene currentScene =HTSceneManager.GetInstance().GetCurrentScene() as BattlePlayerScene;
			JsonValue playOp = TBBattleContext.GetInstance().GetJsonData();
			playOp.Get("session").Add("isSpeedUp", TBBattleContext.GetInstance().GetSpeedUpIndex());

			BattlePlayerScene sceneHandle = new BattlePlayerScene(playOp, currentScene.GetName());
			sceneHandle.SetLastScene(currentScene.GetLastScene());
			sceneHandle.Init();
			HTSceneManager.GetInstance().LoadScene(sceneHandle);
		}
	}
}
