/*
 * Runs the pre-battle screen that sets the player's arena attack formation against one opponent's
 * before a fight. Create builds the panel and stores the ArenaController. SetTargetGpId must be
 * called before the parameterless Init, because Init sends targetGpid_ in the request for the
 * opponent's team. Init creates six slots per side and binds the buttons. It then fills the left
 * side from local data, while the server response later fills and reveals the right side. The
 * fight button checks rank, cooldown and remaining tries before sending one battle request.
 * Success processes rewards and loads a PVP battle scene.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	/// <summary>
	/// 竞技场布阵UI
	/// </summary>
	public class ArenaEmbattleController
	{
		private const string GUI_PATH = "ArenaEmbattlePanel";
		private LSharpBehavior mBehavior;
		private UIComponent mRoot;
		
		// 竞技场主界面
		private UISprite myIcon;
		private UILabel myName;
		private UILabel myRank;
		private BJLanguageTextPair myRankText;
		private UILabel myCombatPower;
		private BJLanguageTextPair myCombatPowerText;
		private BJLanguageTextPair mArenaTitleLabel;
		private BJLanguageTextPair mArenaEmbattletitleLabel;
		private BJLanguageTextPair mArenaStarttitleLabel;
		
		private UISprite targetIcon;
		private UILabel targetName;
		private UILabel targetRank;
		private BJLanguageTextPair targetRankText;
		private UILabel targetCombatPower;
		private BJLanguageTextPair targetCombatPowerText;
		
		private UILabel leftFrontRowText;
		private UILabel leftBackRowText;
		private UILabel rightFrontRowText;
		private UILabel rightBackRowText;
		
		private GameObject myIconParent;				// 图片父物体
		private GameObject targetParent;
		
		private ArenaEidolonItem[] arenaEidolonItem;	// 己方的Eidolon Item
		private ArenaEidolonItem[] arenaTargetEidolonItem;	// 目标的Eidolon Item
		
		private GameObject mEmbattleBtn;				// 编辑按钮
		private GameObject mFightBtn;					// 战斗按钮
		
		private UIGrid mLeftGrid;						// 己方Grid
		private UIGrid mRightGrid;						// 目标方Grid
		private GameObject mPreItem;					// 预制体
		
		private GameObject mCloseBtn;					// 关闭
		private GameObject mRightGo;					// 右侧UI，因为动画的问题，一开始得隐藏掉
		private string targetGpid_;						// 对手ID
		private string targetRank_;						// 对手排名
		private JsonValue targetInfo;					// 对手信息，打开布阵界面的时候服务器发回
		private ArenaController arenaC_;				// 竞技场主界面控制器
		private int mERank;								// 对手排名
		/// <summary>
		/// Guards against sending the battle request twice; only BattleFail sets it back to true,
		/// and success leaves it false.
		/// </summary>
		private bool isClickFirst = true;
		/// <summary>
		/// Slot count for each side; both item arrays and both frame-index tables are read with
		/// indices 0 to 5.
		/// </summary>
		private readonly int eidolonCount = 6;
		
		public ArenaEmbattleController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			// The guide stays not-ready until the open animation finishes and DoAfterAnim releases
			// it.
			mBehavior.GetComponent<UIComponent>().openAction.onFinish.Add(new EventDelegate(DoAfterAnim));
			GuidePause.SetReady(mBehavior.gameObject, false);
			
			mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
			
			
			
			myIcon = mBehavior.GetSprite("arena_lefticon_sprite");
			myIconParent = mBehavior.GetCtrl("arena_lefticon_sprite_parent");
			myName = mBehavior.GetLabel("arena_leftname_label");
			myRank = mBehavior.GetLabel("arena_leftrank_label");
			myCombatPower = mBehavior.GetLabel("arena_leftcombatpower_label");
			
			targetIcon = mBehavior.GetSprite("arena_righticon_sprite");
			targetParent = mBehavior.GetCtrl("arena_righticon_sprite_parent");
			targetName = mBehavior.GetLabel("arena_rightname_label");
			targetRank = mBehavior.GetLabel("arena_rightrank_label");
			targetCombatPower = mBehavior.GetLabel("arena_rightcombatpower_label");
			
			mEmbattleBtn = mBehavior.GetCtrl("arena_embattle_btn");
			mFightBtn = mBehavior.GetCtrl("arena_start_btn");
			
			
			leftFrontRowText = mBehavior.GetLabel("arena_leftfront_row_label");
			leftBackRowText = mBehavior.GetLabel("arena_leftback_row_label");
			rightFrontRowText = mBehavior.GetLabel("arena_rightfront_row_label");
			rightBackRowText = mBehavior.GetLabel("arena_rightback_row_label");
			
			mLeftGrid = mBehavior.GetGrid("arena_leftdefend_grid");
			mRightGrid = mBehavior.GetGrid("arena_rightdefend_grid");
			mPreItem = mBehavior.GetCtrl("arena_eidolonitem_go");
			mCloseBtn = mBehavior.GetCtrl("arena_close_btn");
			
			myRankText = mBehavior.GetTextPair("arena_leftrank_text");
			targetRankText = mBehavior.GetTextPair("arena_rightrank_text");
			myCombatPowerText = mBehavior.GetTextPair("arena_leftcombatpower_text");
			targetCombatPowerText = mBehavior.GetTextPair("arena_rightcombatpower_text");
			
			mArenaTitleLabel = mBehavior.GetTextPair("arena_title_label");
			mArenaEmbattletitleLabel = mBehavior.GetTextPair("arena_embattletitle_label");
			mArenaStarttitleLabel = mBehavior.GetTextPair("arena_starttitle_label");
			
			mRightGo = mBehavior.GetCtrl("arena_right_go");
			// The right side stays hidden until LoadTargetEmbattleInfo receives the opponent's
			// data.
			mRightGo.SetActive(false);
			
			// Keeps the left combat label current; OnDestroy removes this listener.
			EventNotificationCenter.GetInstance().AddListener("battleValChange", SetBattleVal);
		}
		
		public static ArenaEmbattleController Create(ArenaController arenaC)
		{
			GameObject box = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			ArenaEmbattleController controller = BaseBehavior.GetControllerObj<ArenaEmbattleController>(box);
			controller.Init(arenaC);
			return controller;
		}
		
		private void Init(ArenaController arenaC)
		{
			// Stores the arena controller whose RemoveCDTime and ArenaCountBuy are used by
			// SendBattleRequest.
			arenaC_ = arenaC;
		}
		
		public void Start() { }
		
		public void Init()
		{
			Refresh();
			mPreItem.SetActive(false);
			arenaEidolonItem = new ArenaEidolonItem[eidolonCount];
			arenaTargetEidolonItem = new ArenaEidolonItem[eidolonCount];
			
			
			for (int i = 0; i < eidolonCount; i++)
			{
				// Items are added to the grids in creation order but stored at the index from
				// leftFrameIndex or rightFrameIndex. Each table must hold every index from 0 to 5
				// exactly once, or a slot stays null.
				arenaEidolonItem[GuildCommonFunc.GetInstance().leftFrameIndex[i]] = ArenaEidolonItem.Create(mPreItem, mLeftGrid.gameObject);
				arenaTargetEidolonItem[GuildCommonFunc.GetInstance().rightFrameIndex[i]] = ArenaEidolonItem.Create(mPreItem, mRightGrid.gameObject);
			}
			mLeftGrid.Reposition();
			mRightGrid.Reposition();
			
			UIEventListener.Get(mEmbattleBtn).onClick = CreateEmbattlePanel;
			UIEventListener.Get(mFightBtn).onClick = SendBattleRequest;
			UIEventListener.Get(mCloseBtn).onClick = OnExit;
			// Asks the server for the opponent's attack team; the reply goes to
			// LoadTargetEmbattleInfo.
			var socketCmd = new SocketNetCommand(mBehavior, NetProtocol.ON_GET_TARGET_EMBATTLEINFO_REQUEST, LoadTargetEmbattleInfo);
			socketCmd.AddField("targetGpId", targetGpid_);
			socketCmd.AddField("teamKey", "attackTeam");
			SocketManager.GetInstance().Send(socketCmd);
			
			// Runs after the item arrays are filled, because LoadAttackEmbatttleInfo indexes
			// arenaEidolonItem.
			LoadEmbattleInfo();
		}

		public void DoAfterAnim()
		{
			if (mBehavior != null)
			{
				GuidePause.SetReady(mBehavior.gameObject, true);
			}
		}

		private void Refresh()
		{
			mArenaTitleLabel.Refresh();
			mArenaEmbattletitleLabel.Refresh();
			mArenaStarttitleLabel.Refresh();
			myRankText.Refresh();
			targetRankText.Refresh();
			myCombatPowerText.Refresh();
			targetCombatPowerText.Refresh();
			leftFrontRowText.text = string.Format(LanguageManager.GetInstance().GetText("front_row_label"));
			leftBackRowText.text = string.Format(LanguageManager.GetInstance().GetText("back_row_label"));
			rightFrontRowText.text = string.Format(LanguageManager.GetInstance().GetText("front_row_label"));
			rightBackRowText.text = string.Format(LanguageManager.GetInstance().GetText("back_row_label"));
		}
		
		/// <summary>
		/// 设置战斗力
		/// </summary>
		public void SetBattleVal()
		{
			// Shows PlayerInfo's battle value, not the sum that LoadAttackEmbatttleInfo builds.
			myCombatPower.text = PlayerInfo.GetInstance().GetBattleVal().ToString();
		}
		
		/// <summary>
		/// 加载布阵信息
		/// </summary>
		private void LoadEmbattleInfo()
		{
			ArenaHeroInfo heroInfo = ArenaManager.GetInstance().GetArenaHeroInfo();
			// The icon is created under the parent and given the placeholder sprite's depth and
			// size.
			KnapsackIconView iconView = KnapsackManager.GetInstance().CreateIconBgView(heroInfo.GetHeroIcon(), myIconParent, true, true);
			iconView.SetDepth(myIcon.depth);
			iconView.RefreshSize(myIcon.width, myIcon.height);
			myName.text = heroInfo.GetHeroName();
			myRank.text = heroInfo.GetHeroRank();
			LoadAttackEmbatttleInfo();
		}

		/// <summary>
		/// 读取敌方布阵信息
		/// </summary>
		/// <param name="json">敌人数据</param>
		private void LoadTargetEmbattleInfo(JsonValue json)
		{
			mRightGo.SetActive(true);
			targetInfo = json.Get("targetInfo");
			KnapsackIconView iconView = KnapsackManager.GetInstance().CreateIconBgView(
				targetInfo.Get("icon").GetInt(), targetParent, true, true);
			iconView.SetDepth(targetIcon.depth);
			iconView.RefreshSize(targetIcon.width, targetIcon.height);
			targetName.text = targetInfo.Get("name").ToString();
			targetRank.text = targetInfo.Get("arenaRank").ToString();
			targetCombatPower.text = targetInfo.Get("battleCombat").ToString();

			JsonValue heroJson = json.Get("targetTeam");
			// targetTeam may arrive as an array or as a JSON string; a string is parsed into an
			// array first.
			if (!heroJson.IsArray())
			{
				heroJson = JsonUtility.ToObjectFromJS(heroJson.GetString());
			}
			for (int i = 0; i < heroJson.GetLength(); i++)
			{
				// Server order maps straight to slot order, so the team must not have more than
				// six entries.
				arenaTargetEidolonItem[i].InitTarget(heroJson.Get(i).GetInt(), json.Get("enemyInfo"));
			}
		}
		
		/// <summary>
		/// 自己的编组信息
		/// </summary>
		public void LoadAttackEmbatttleInfo(int power = -1)
		{
			List<int> embattleKeys = EmbattleManager.GetInstance().GetEmbattleInfo().GetCurrentAttackTeam();
			int index = 0;
			// Whatever the caller passes, power starts from 0. Team entry n fills
			// arenaEidolonItem[n], so more than six entries would run past the array.
			power = 0;
			foreach (var eidolonId in embattleKeys)	// 布阵的数量
			{
				this.arenaEidolonItem[index].Init(eidolonId);
				index++;
				EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId);
				// Ids with no EidolonInfo, such as the hero, still fill their slot but add nothing
				// to the sum.
				if (eidolonInfo == null)
				{
					continue;
				}
				power += eidolonInfo.GetBattleCombat();
			}
			

			ArenaHeroInfo heroInfo = ArenaManager.GetInstance().GetArenaHeroInfo();
			SetBattleVal();
		}
		
		/// <summary>
		/// 创建布阵界面
		/// </summary>
		/// <param name="go"></param>
		public void CreateEmbattlePanel(GameObject go)
		{
			OwnEmbattleUIController ctrl = OwnEmbattleUIController.Create(0, true);
			// The editor's save callback reloads the left side with the saved team.
			ctrl.SetSaveCallBack(LoadAttackEmbatttleInfo);	// 保存布阵信息
		}
		
		public void SetTargetGpId(string gpId)
		{
			this.targetGpid_ = gpId;
		}
		
		public void SetTargetRank(string rank)
		{
			// int.Parse throws if the rank string is not a number.
			this.mERank = int.Parse(rank);
			targetRank_ = rank;
		}
		
		// 发送战斗请求
		public void SendBattleRequest(GameObject go)
		{
			// Example: a target at rank 5 with the player at rank 25 shows the tip and stops; a
			// player at rank 20 may proceed.
			if (mERank <= 10)
			{
				if (int.Parse(ArenaManager.GetInstance().GetArenaHeroInfo().GetHeroRank()) > 20)
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_rank_not_enough"), true);
					return;
				}
			}
			
			// A running cooldown hands off to the arena controller's RemoveCDTime and stops, so
			// arenaC_ must have been set through Create.
			if (ArenaManager.GetInstance().GetArenaHeroInfo().GetRecoverTime() != 0)	// 如果CD时间不为0
			{
				arenaC_.RemoveCDTime(null);	// 消除CD时间
				return;
			}
			else if (ArenaManager.GetInstance().GetArenaHeroInfo().GetBattleTimes() <= 0)	// 如果次数为0
			{
				// No tries left shows a tip and opens the arena controller's buy flow instead of
				// fighting.
				BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("arena_rank_times_not_enough"), true);
				arenaC_.ArenaCountBuy(null);
				return;
			}
			
			if(isClickFirst)
			{
				isClickFirst = false;
				SocketNetCommand socketCommand = new SocketNetCommand(mBehavior, NetProtocol.ON_ARENA_BATTLE_REQUEST, BattleSuccess, BattleFail);
				socketCommand.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
				socketCommand.AddField("targetGpId", targetGpid_);
				SocketManager.GetInstance().Send(socketCommand);
			}
		}

		private void BattleFail(JsonValue battleJson)
		{
			// A failed request allows the fight button to send again.
			isClickFirst = true;
		}
		
		/// <summary>
		/// 战斗请求成功
		/// </summary>
		private void BattleSuccess(JsonValue battleJson)
		{
			JsonValue regainLoad = JsonValue.Array();
			regainLoad.Add("ArenaPanel");
			ArenaHeroInfo arenaHeroInfo = ArenaManager.GetInstance().GetArenaHeroInfo();
			
			JsonValue battleParam = battleJson.Get("battleParam");
			int heroCurRank = battleJson.Get("rank").GetInt();
			// Example: rank 50 before and 30 after gives decreaseRank 20; a positive value means
			// the player climbed.
			int decreaseRank = int.Parse(arenaHeroInfo.GetHeroRank()) - heroCurRank;	// 玩家排名的变化
			int topRank = int.Parse(arenaHeroInfo.GetHeroTopRank());
			int isWin = battleJson.Get("isWin").GetInt();
			JsonValue awardJson = null;
			RewardInfo awardInfo = new RewardInfo(battleJson);
			
			// Currency from the battle result is processed before the scene changes; the reward
			// JSON is passed on only when the result holds items, and null otherwise.
			RewardManager.GetInstance().ProcessCurrency(awardInfo, false, false);
			if (awardInfo.GetItems().Count > 0)
			{
				awardJson = battleJson.Get("rewardInfo");
			}

			// Battle results are handed to PVPBattleSceneHandler before the battle scene is built.
			PVPBattleSceneHandler.Wrap(battleParam, isWin, heroCurRank, decreaseRank, topRank, targetInfo, awardJson);
			
			string bgName = BattleSceneFactory.GetSceneName(TBBattleType.pvpBattle, battleParam);
			BattlePlayerScene scene = new BattlePlayerScene(battleParam, bgName);
			scene.Init();
			// The current scene is recorded as the last scene, with the store-content back state,
			// before the new scene loads.
			scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
			scene.SetBackUIState(SceneBackUIState.storeContent);
			HTSceneManager.GetInstance().LoadScene(scene);
		}
		
		private void OnExit(GameObject go)
		{
			mRoot.End();
		}
		
		public void OnDestroy(){
			EventNotificationCenter.GetInstance().RemoveListener("battleValChange", SetBattleVal);
		}
	}
}
