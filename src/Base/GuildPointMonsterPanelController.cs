/*
 * Shows a popup for fighting the monster that holds a guild point. Create loads the panel prefab,
 * stores the callback and calls Init, which fills the texts, remaining-fight counter, monster
 * model, kill rewards and current lineup from the point config and the player's attack team. The
 * fight button checks the remaining count and lineup size, then sends an attack request. On
 * success the panel closes, the callback runs, the counter drops, and a battle playback scene is
 * loaded. While the panel is open, an "OnResume" listener rebuilds the lineup slots.
 */
namespace Base
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using SystemDelegate;
	
	public class GuildPointMonsterPanelController
	{
		/// <summary>
		/// Name of the prefab that AssetBundleLoad instantiates in Create.
		/// </summary>
		private const string PANEL_NAME = "GuildPointMonsterPanel";

		/// <summary>
		/// Prefix for the six lineup slot objects; InitModel appends 0 to 5.
		/// </summary>
		private const string EIDOLON_POS_NAME = "eidolon_pos_";
		
		/// <summary>
		/// Format for the remaining/max fight counter, for example "2/5".
		/// </summary>
		private const string SCORE = "{0}/{1}";

		private LSharpBehavior mBehavior = null;

		private GuildPointInfoConfig mPointConfig = null;

		private GameObject mExitBg = null;

		private GameObject mExitBtn = null;

		private UILabel mTitleLab = null;

		private GameObject mMonsterParent = null;

		private UILabel mMonsterLevelLab = null;

		private UILabel mMonsterNameLab = null;
		
		private UILabel mFightMessageTitleLab = null;
		
		private UILabel mFightMessageValLab = null;
		
		private UILabel mRewardTitleLab = null;
		
		private UILabel mHasFightCountLab = null;
		
		private UILabel mHasFightCountValLab = null;
		
		private GameObject mRewardParent = null;
		
		private GameObject mRewardItem = null;

		/// <summary>
		/// Number of non-empty slots found by the last RefreshLine; OnFight refuses to fight when
		/// it is zero.
		/// </summary>
		private int mEidolonCount = 0;

		private UILabel mEidolonTitle = null;
		
		private GameObject mEidolonParent = null;

		private GameObject mEidolonItem = null;

		private GameObject[] mEidolonPosObj = null;
		
		private GameObject mLineupBtn = null;
		
		private GameObject mFightBtn = null;
		
		private UILabel mFightBtnLab = null;
		
		private UILabel mLineupBtnLab = null;

		/// <summary>
		/// Remaining fights; it starts from the config and is lowered locally by RefreshFightCount.
		/// </summary>
		private int mFightCount = 0;

		private int mFightCountMax = 0;
		
		/// <summary>
		/// Callback passed to Create; FightSendSuccess runs it after closing the panel.
		/// </summary>
		private VoidDelegate dele_ = null;

		public GuildPointMonsterPanelController (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel ();
		}

		/// <summary>
		/// dele_ is assigned before Init, so it is already set by the time any button can fire.
		/// </summary>
		public static GuildPointMonsterPanelController Create(GuildPointInfoConfig pointConfig,JsonValue json,VoidDelegate del)
		{
			GameObject go = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
			GuildPointMonsterPanelController controller = go.GetControllerObj<GuildPointMonsterPanelController>();
			controller.dele_ = del;
			controller.Init(pointConfig,json);
			return controller;
		}

		/// <summary>
		/// Caches the widgets by name and wires the clicks. The background and the close button
		/// both lead to OnExit.
		/// </summary>
		private void InitModel()
		{
			mExitBg = mBehavior.GetCtrl ("exit_bg");
			mExitBtn = mBehavior.GetCtrl ("exit_btn");
			mTitleLab = mBehavior.GetLabel ("title_lab");
			mMonsterParent = mBehavior.GetCtrl ("monster_parent");
			mMonsterLevelLab = mBehavior.GetLabel ("monster_level");
			mMonsterNameLab = mBehavior.GetLabel ("monster_name");
			mFightMessageTitleLab = mBehavior.GetLabel ("fight_info_title");
			mFightMessageValLab = mBehavior.GetLabel ("fight_info_val");
			mRewardTitleLab = mBehavior.GetLabel ("reward_info_title");
			mHasFightCountLab = mBehavior.GetLabel ("has_count_lab");
			mHasFightCountValLab = mBehavior.GetLabel ("has_count_val_lab");
			mRewardParent = mBehavior.GetCtrl ("reward_info_obj");
			mRewardItem = mBehavior.GetCtrl ("reward_item_mount_obj");
			mLineupBtn = mBehavior.GetCtrl ("lineup_btn");
			mFightBtn = mBehavior.GetCtrl ("fight_btn");
			mLineupBtnLab = mBehavior.GetLabel ("lineup_btn_lab");
			mFightBtnLab = mBehavior.GetLabel ("fight_btn_lab");
			mEidolonTitle = mBehavior.GetLabel ("eidolon_title");
			mEidolonParent = mBehavior.GetCtrl ("eidolon_parent");
			mEidolonItem = mBehavior.GetCtrl ("arena_eidolonitem_go");
			// Fixed at six slots; RefreshLine places team member i into slot i.
			mEidolonPosObj = new GameObject[6];
			for (int i = 0;i < mEidolonPosObj.Length;i++)
			{
				mEidolonPosObj[i] = mBehavior.GetCtrl(EIDOLON_POS_NAME + i);
			}
			
			UIEventListener.Get(mExitBg).onClick = OnExit;
			UIEventListener.Get(mExitBtn).onClick = OnExit;
			UIEventListener.Get (mLineupBtn).onClick = OnLineup;
			UIEventListener.Get (mFightBtn).onClick = OnFight;
		}

		/// <summary>
		/// Texts come from LanguageManager keys. The counter must be loaded from the config before
		/// RefreshPointMessage formats it.
		/// </summary>
		private void Init(GuildPointInfoConfig pointConfig,JsonValue json)
		{
			mPointConfig = pointConfig;
			mTitleLab.text = LanguageManager.GetInstance ().GetText ("guild_point_monster_title");
			mHasFightCountLab.text = LanguageManager.GetInstance().GetText("guild_point_monster_fight_count_lab");
			mRewardTitleLab.text = LanguageManager.GetInstance().GetText("guild_point_monster_kill_reward_lab");
			mFightMessageTitleLab.text = LanguageManager.GetInstance().GetText("guild_point_monster_message_title");
			mFightMessageValLab.text = LanguageManager.GetInstance().GetText("guild_point_monster_message_val");
			mEidolonTitle.text = LanguageManager.GetInstance().GetText("guild_point_monster_fight_online_lab");
			mLineupBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_monster_online_btn_lab");
			mFightBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_monster_fight_btn_lab");

			mFightCountMax = mPointConfig.GetMonsterFightCountMax ();
			mFightCount = mPointConfig.GetMonsterFightRemainCount ();
			RefreshPointMessage(json);
			RefreshLine (json);
			// The listener is keyed by this GameObject's instance id. When the panel resumes,
			// OnResume rebuilds the lineup, so team changes made while it was covered show up.
			mBehavior.GetComponent<UIComponent>().AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());
		}

		/// <summary>
		/// Empties every slot, then clones the hidden template once per non-zero team id. A zero id
		/// is an empty position and leaves its slot blank. For a team [12,0,7,0,0,0], slots 0 and 2
		/// are filled and mEidolonCount becomes 2.
		/// </summary>
		private void RefreshLine(JsonValue json)
		{
			int[] equips = PlayerInfo.GetInstance ().GetAttackInfo ().GetCurAttackTeam ();
			for (int i = 0;i < mEidolonPosObj.Length;i++ )
			{
				BJUtility.ClearChild(mEidolonPosObj[i]);
			}
			mEidolonCount = 0;
			for (int i = 0;i < equips.Length;i++)
			{
				if (equips[i] == 0)
				{
					continue;
				}
				mEidolonCount++;
				GameObject eidolonObj = NGUITools.AddChild (mEidolonPosObj[i],mEidolonItem);
				eidolonObj.transform.localPosition = new Vector3(0,0,0);
				eidolonObj.SetActive (true);
				ArenaEidolonItem item = eidolonObj.GetControllerObj<ArenaEidolonItem>();
				item.Init (equips[i]);
			}
			// The template is hidden after cloning so that only the clones are visible.
			mEidolonItem.SetActive (false);
		}

		/// <summary>
		/// Fills the monster level, name and counter, starts the model load, and adds one reward
		/// cell per kill-reward item by cloning the template.
		/// </summary>
		private void RefreshPointMessage(JsonValue json)
		{
			mMonsterLevelLab.text = string.Format (LanguageManager.GetInstance().GetText("player_level_label"),mPointConfig.GetMonsterLevel());
			mMonsterNameLab.text = LanguageManager.GetInstance().GetText(mPointConfig.GetMonsterName());
			mHasFightCountValLab.text = string.Format (SCORE,mFightCount,mFightCountMax);
			mBehavior.StartCoroutine(LoadMonsterModel(mPointConfig.GetMonsterId()));
			RewardInfo rewardInfo = mPointConfig.GetMonsterKillReward();
			for (int i = 0;i < rewardInfo.GetItems().Count;i++)
			{
				GameObject rewardObj = NGUITools.AddChild (mRewardParent,mRewardItem);
				KnapsackItemController item = rewardObj.GetControllerObj<KnapsackItemController>();
				item.Refresh(rewardInfo.GetItems()[i],false,false);
				item.RefreshSmallAtlas();
			}
			mRewardItem.SetActive (false);
			// The grid is repositioned after all cells are added so they line up evenly.
			mRewardParent.GetComponent<UIGrid>().Reposition();
		}

		/// <summary>
		/// Runs after each successful attack. It lowers the local count, records one more fight in
		/// the config, and clamps the count at zero. For example, 3/5 becomes 2/5, and 0/5 stays
		/// 0/5.
		/// </summary>
		public void RefreshFightCount()
		{
			mFightCount--;
			mPointConfig.AddHasMonsterFightCount();
			if (mFightCount < 0)
			{
				mFightCount = 0;
			}
			mHasFightCountValLab.text = string.Format (SCORE,mFightCount,mFightCountMax);
		}

		private void OnLineup(GameObject go)
		{
			OwnEmbattleUIController.Create (0, true);
		}
		
		/// <summary>
		/// Checks run in order: first the remaining fights, then the lineup size. Each failure
		/// shows a tip and sends nothing. Otherwise the point id is sent, with FightSendSuccess and
		/// PointError as the reply handlers.
		/// </summary>
		private void OnFight(GameObject go)
		{
			if (mFightCount <= 0)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_point_monster_fight_count_exhaust_tip"), true);
				return;
			}

			if (mEidolonCount <= 0)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_point_no_eidolon_tip"), true);
				return;
			}

			SocketNetCommand socketNetCommand = new SocketNetCommand ((short)GuildNetCommand.MsgId.denotationAttackRequest, new NetDelegate (FightSendSuccess), PointError);
			socketNetCommand.AddField ("id", mPointConfig.GetId ());
			SocketManager.GetInstance().Send (socketNetCommand);
		}

		/// <summary>
		/// The panel is closed and the callback runs before the battle scene loads. Currencies in
		/// the reply are applied first. The monster's name, id (as icon) and level then stand in as
		/// the opponent's player info for the battle handler.
		/// </summary>
		private void FightSendSuccess(JsonValue json)
		{
			OnExit (null);
			if (dele_ != null)
			{
				dele_();
			}
			RefreshFightCount ();
			RewardManager.GetInstance().ProcessCurrency(json, false, false);

			JsonValue battleParam = json.Get("battleParam");
			JsonValue rewardInfo = json.Get("rewardInfo");
			int iswin = json.Get("isWin").GetInt();
			JsonValue playerJson = new JsonValue ();
			playerJson.Add ("name",mPointConfig.GetMonsterName());
			playerJson.Add ("icon",mPointConfig.GetMonsterId());
			playerJson.Add("level",mPointConfig.GetMonsterLevel());
			
			GuildPointBattleSceneHandler.Wrap(battleParam, playerJson, iswin, rewardInfo);
			
			// The scene name is picked for the guild point boss battle type. The current scene
			// becomes the one to return to.
			string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.guildPointBossBattle, battleParam);
			BattlePlayerScene scene = new BattlePlayerScene(battleParam, sceneName);
			scene.Init();
			scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
			scene.SetBackUIState(SceneBackUIState.storeContent);
			HTSceneManager.GetInstance().LoadScene(scene);
		}

		/// <summary>
		/// Waits one frame, then runs the asynchronous character load on the GameManager's
		/// coroutine runner and waits for it to finish.
		/// </summary>
		private IEnumerator LoadMonsterModel (int id)
		{
			yield return 0;
			yield return GameManager.GetInstance ().StartCoroutine (CharactorFactory.GetInstance ().LoadCharactorAsync (id, mMonsterParent, delegate(GameObject chGo) {
				// Fits the loaded model for UI display and removes its collider. It also lifts the
				// render queue of the model parent by a panel-depth offset of 10.
				CharactorFactory.GetInstance ().AdaptToUIShow (chGo, false);
				GameObject.Destroy (chGo.GetComponent<Collider> ());
				mMonsterParent.GetComponent<WidgetRenderQueueModifier> ().offsetPanelDepth = 10;
			
			}));
		}

		private void OnExit(GameObject go)
		{
			mBehavior.gameObject.GetComponent<UIComponent> ().End ();
		}
		
		private void OnResume(GameObject go)
		{
			RefreshLine(null);
		}

		/// <summary>
		/// Only the "guild id does not exist" status is handled: the panel closes and a
		/// notification is broadcast. Any other error code is ignored here.
		/// </summary>
		private void PointError(JsonValue json)
		{
			if (json.Get("sc").GetInt() == NetStatusCode.GUILD_ID_NOT_EXIST)
			{
				OnExit(null);
				EventNotificationCenter.GetInstance().Broadcast<string> ("guild_point_dongt_have",string.Empty);
			}
		}
	}
}
