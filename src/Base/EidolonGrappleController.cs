/*
 * Drives the grappling main panel. The constructor binds labels, buttons and sprites from the
 * behaviour, hooks the click handlers and two notification-center events, then asks
 * EidolonGrappleManager to load; the panel is filled in LoadSuccess once data arrives. LoadSuccess
 * shows rank, score, level and remaining battles, then rebuilds buff sprites, team grids and the
 * top-three list through RefreshUI; the team-adjust dialog runs the same rebuild again as its
 * callback. The battle and buy-count buttons check the shared GrappleInfo before sending socket
 * commands. A lost battle or a pending recover time hides the battle button behind a countdown
 * that ticks down one second per call.
 */
using UnityEngine;
using System;

namespace Base
{
	/// <summary>
	/// 精灵竞技主界面.
	/// </summary>
	public class EidolonGrappleController
	{

		/// <summary>
		/// Prefab name that Create passes to AssetBundleLoad.
		/// </summary>
		public const string GUI_PATH = "eidolonGrapplePanel";
		private LSharpBehavior mBehaviour;
		//根节点
		private UIComponent mRoot;
		
		//canvas下id=eidolonGrappleCanvas的GameObject
		//ChinaText
		private BJLanguageTextPair grappleTitleText;
		private BJLanguageTextPair grappleMyInfoText;
		private BJLanguageTextPair myTeamText;
		private BJLanguageTextPair pointText;
		private BJLanguageTextPair rankText;
		private BJLanguageTextPair countText;
		private BJLanguageTextPair recordBtnText;
		private BJLanguageTextPair awardBtnText;
		private BJLanguageTextPair rankBtnText;
		private BJLanguageTextPair adjustBtnText;
		private BJLanguageTextPair totlePowerText;
		private BJLanguageTextPair mEidolonGrappleTeamInfo;
		private UILabel mGrappleStartBattleLabel;
		//ValueText
		private UILabel battleCountLabel;
		private UILabel myPointLabel;
		private UILabel myPointLabel1;
		private UILabel myRankLabel;
		private UILabel myRankLabel1;
		private UILabel strengthLabel;
		private UILabel totlePowerValLabel;
		private UILabel totlePowerValLabel1;
		/// <summary>
		/// 队伍前面文字
		/// </summary>
		private UILabel[] teamTitleArray = new UILabel[3];
		/// <summary>
		/// Title labels and their _copy twins, one per team; CreateTeam fills them by team index,
		/// so the attack team can hold at most three teams.
		/// </summary>
		private UILabel[] teamTitleEffectArray = new UILabel[3];

		//button
		private GameObject battleBtn;
		private GameObject recordBtn;
		private GameObject awardBtn;
		private GameObject rankBtn;
		private GameObject storeBtn;
		private GameObject buyCountBtn;
		private GameObject ruleBtn;
		private GameObject topTreeItemObj;
		private GameObject topTreeparent;
		private GameObject adjustTeamBtn;
		private GameObject exitBtn;
		
		//Object
		//我的战斗力
		private UISprite strengthIcon;
		//需要调整编组时，该小红点亮起
		private UISprite adjustTeamDefendNotifIcon;
		//队伍格子
		private GameObject[] teamGridArray;
		// 战斗阵容buffer棋子数组
		private UISprite[] teamBuffSprs;
		//队伍图标
		private GameObject teamIconObj;
		//当前等级Text
		private UILabel myLevelLabel;
		//当前等级精灵
		private UISprite myLevelIcon;
		//失败CD时间label
		private UILabel cdTimeLabel;

		private JsonValue enemyJson;
		/// <summary>
		/// Countdown created by OnBattleLostCD and stopped by RefreshTimeShow once cdTime reaches
		/// zero.
		/// </summary>
		private Timer timer;
		/// <summary>
		/// Minute:second pattern with no hours, so 3700 seconds shows as 01:40.
		/// </summary>
		private const string DATEFORMATE = "mm:ss";
		/// <summary>
		/// Remaining cooldown in seconds; RefreshTimeShow lowers it by one on each call.
		/// </summary>
		private long cdTime;

		/// <summary>
		/// 构造函数.
		/// </summary>
		public EidolonGrappleController(LSharpBehavior behaviour)
		{
			mBehaviour = behaviour;
			// mRoot also delivers the NextFrame event and closes the panel in OnExit.
			mRoot = mBehaviour.GetComponent<UIComponent>();
			//挂载组件赋值
			grappleTitleText = mBehaviour.GetTextPair("eidolon_grapple_title");
			myTeamText = mBehaviour.GetTextPair("eidolon_grapple_my_info");
			pointText = mBehaviour.GetTextPair("grapple_my_point");
			rankText = mBehaviour.GetTextPair("grapple_my_level_rank");
			grappleMyInfoText = mBehaviour.GetTextPair("eidolon_grapple_my_info");
			countText = mBehaviour.GetTextPair("grapple_battle_count");
			recordBtnText = mBehaviour.GetTextPair("grapple_record_label");
			awardBtnText = mBehaviour.GetTextPair("grapple_award_label");
			rankBtnText = mBehaviour.GetTextPair("grapple_rank_label");
			adjustBtnText = mBehaviour.GetTextPair("adjust_team_btn_label");
			totlePowerText = mBehaviour.GetTextPair("grapple_totle_power_text");
			mEidolonGrappleTeamInfo = mBehaviour.GetTextPair("eidolon_grapple_team_info");
			mGrappleStartBattleLabel = mBehaviour.GetLabel("grapple_start_battle_label");
			battleCountLabel = mBehaviour.GetLabel("grapple_battle_count_label");
			myPointLabel = mBehaviour.GetLabel("grapple_my_point_val");
			myPointLabel1 = mBehaviour.GetLabel("grapple_my_point_val1");
			myRankLabel = mBehaviour.GetLabel("grapple_my_rank_val");
			myRankLabel1 = mBehaviour.GetLabel("grapple_my_rank_val1");
			strengthLabel = mBehaviour.GetLabel("grapple_strength_label");
			totlePowerValLabel = mBehaviour.GetLabel("graple_totle_power_val_label");
			totlePowerValLabel1 = mBehaviour.GetLabel("graple_totle_power_val_label1");
			
			myLevelLabel = mBehaviour.GetLabel("grapple_level_label");
			
			battleBtn = mBehaviour.GetCtrl("grapple_start_battle_btn");
			recordBtn = mBehaviour.GetCtrl("grapple_record_btn");
			awardBtn = mBehaviour.GetCtrl("grapple_award_btn");
			rankBtn = mBehaviour.GetCtrl("grapple_rank_btn");
			buyCountBtn = mBehaviour.GetCtrl("grapple_buy_battle_count_btn");
			ruleBtn = mBehaviour.GetCtrl("grapple_rule_btn");
			adjustTeamBtn = mBehaviour.GetCtrl("adjust_team_btn");
			exitBtn = mBehaviour.GetCtrl("grapple_close");
			
			//排行榜父类的物体
			topTreeItemObj = mBehaviour.GetCtrl("grapple_rank_three_item");
			topTreeparent = mBehaviour.GetCtrl("rank_parent");
			
			
			//图片
			strengthIcon = mBehaviour.GetSprite("grapple_strength_icon");
			
			//队伍图标
			teamIconObj = mBehaviour.GetCtrl("eidolon_team_icon_obj");
			
			//当前等级
			myLevelIcon = mBehaviour.GetSprite("grapple_level_icon");
			
			//cd时间
			cdTimeLabel = mBehaviour.GetLabel("battle_lost_cd_label");
			
			adjustTeamDefendNotifIcon = mBehaviour.GetSprite("adjust_team_defend_notif_icon");
			storeBtn = mBehaviour.GetCtrl("grapple_store_btn");
			//按钮方法挂载
			UIEventListener.Get(battleBtn).onClick = OnBattle;
			UIEventListener.Get(recordBtn).onClick = OnRecord;
			UIEventListener.Get(awardBtn).onClick = OnAward;
			UIEventListener.Get(rankBtn).onClick = OnRank;
			UIEventListener.Get(storeBtn).onClick = OnStore;
			UIEventListener.Get(buyCountBtn).onClick = OnBuyCount;
			UIEventListener.Get(ruleBtn).onClick = OnRule;
			UIEventListener.Get(adjustTeamBtn).onClick = OnAdjust;
			UIEventListener.Get(exitBtn).onClick = OnExit;
			
			//添加战斗失败需要布阵事件
			EventNotificationCenter.GetInstance().AddListener("grapple_battle_lost_event", OnBattleLostCD);
			
			//添加小红点调整阵型键的事件
			EventNotificationCenter.GetInstance().AddListener<bool>("eidolon_grapple_notif",SetAdjustDefendNotif);
			
			//请求数据
			EidolonGrappleManager.GetInstance().SendLoadCommand(LoadSuccess);
			
			//刷新文字
			RefreshText();

			// RefreshText1 runs when the root raises NextFrame, not during construction.
			mRoot.AddEventListener("NextFrame", NextFrame, this.mBehaviour.GetInstanceID().ToString());
		}

		void OnStore(GameObject go)
		{
			// The store type is set on the shared StoreManager before the store panel is created,
			// so the new panel opens on that type.
			StoreManager.GetInstance().curStoreType = StoreType.ArtifactStore;
			StoreController.Create();
		}

		void NextFrame(GameObject go)
		{
			RefreshText1();
		}

		public void OnDestroy()
		{
			// Removes both constructor listeners so events raised after the panel closes no longer
			// reach this instance.
			EventNotificationCenter.GetInstance().RemoveListener("grapple_battle_lost_event", OnBattleLostCD);
			EventNotificationCenter.GetInstance().RemoveListener<bool>("eidolon_grapple_notif",SetAdjustDefendNotif);
		}
		/// <summary>
		/// 创建方法.
		/// </summary>
		public static EidolonGrappleController Create()
		{
			// Instantiates the prefab, and GetControllerObj returns the EidolonGrappleController
			// belonging to the new object.
			GameObject gameObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			EidolonGrappleController ctrl = BaseBehavior.GetControllerObj<EidolonGrappleController>(gameObj);
			return ctrl;
		}
		

		/// <summary>
		/// 加载成功
		/// </summary>
		private void LoadSuccess()
		{
			GrappleInfo info = EidolonGrappleManager.GetInstance().GetGrappleInfo();
			// Each value is mirrored into a second label (the fields ending in 1) so both layouts
			// show it.
			myRankLabel.text = info.GetRank().ToString();
			myRankLabel1.text = myRankLabel.text;
			ShowBattleCount(info.GetBattleCount());
			myPointLabel.text = info.GetScore().ToString();
			myPointLabel1.text = myPointLabel.text;
			
			int score = info.GetScore();
			// The manager derives the level from the score; its GetLevel number picks the sprite,
			// e.g. level 3 uses icon_jlds_3.
			GrappleFightLevel fightLevel = EidolonGrappleManager.GetInstance().GetFightLevelByScore(score);
			myLevelLabel.text = fightLevel.GetDesc();
			myLevelIcon.spriteName = "icon_jlds_" + fightLevel.GetLevel();
			//刷新界面
			RefreshUI(info);
			
			// This sets the red dot once at load; later changes arrive through the
			// eidolon_grapple_notif event.
			if(EidolonGrappleManager.GetInstance().ShowNotifEidolonFull())
			{
				this.adjustTeamDefendNotifIcon.gameObject.SetActive(true);
			}
			else
			{
				this.adjustTeamDefendNotifIcon.gameObject.SetActive(false);
			}
			
			// A positive recover time means a cooldown is still running on the server side, so the
			// countdown resumes at once.
			if(info.GetRecoverTime() > 0)
			{
				OnBattleLostCD();
			}
		}

		private void ShowBattleCount(int remainCount)
		{
			// Shows the remaining count over the daily total, e.g. 2 left of 5 gives 2/5.
			int totalCount = EidolonGrappleManager.GetInstance().GetGrappleDailyCount();
			battleCountLabel.text = remainCount + "/" + totalCount;
		}

		/// <summary>
		/// 刷新文字
		/// </summary>
		private void RefreshText()
		{
			grappleTitleText.Refresh();
			myTeamText.Refresh();
			pointText.Refresh();
			rankText.Refresh();
			grappleMyInfoText.Refresh();
		}

		private void RefreshText1()
		{
			// Runs on NextFrame. The start-battle label is set straight from the language table
			// instead of through a text pair.
			this.countText.Refresh();
			this.recordBtnText.Refresh();
			this.awardBtnText.Refresh();
			this.rankBtnText.Refresh();
			this.adjustBtnText.Refresh();
			this.totlePowerText.Refresh();
			this.mEidolonGrappleTeamInfo.Refresh();
			this.mGrappleStartBattleLabel.text = LanguageManager.GetInstance().GetText("grapple_auto_get_ennemy");
		}


		private void CreateTeam(GrappleInfo info)
		{
			// The attack team is a JSON array of teams, each an array of unit ids; ids of zero or
			// below are empty slots and are skipped.
			JsonValue team = info.GetAttackTeam();
			int totlePower = 0;
			
			// The grid array is replaced on each call and sized to the team count.
			teamGridArray = new GameObject[team.GetLength()];
			
			for( int i = 0; i < team.GetLength(); ++i )
			{
				// Controls are looked up by 1-based names, so team 0 uses team_grid_1 and
				// team_title_1.
				teamGridArray[i] = mBehaviour.GetCtrl("team_grid_" + ( i + 1 ));
				teamTitleArray[i] = mBehaviour.GetLabel("team_title_" + ( i + 1 ));
				teamTitleEffectArray[i] = mBehaviour.GetLabel("team_title_" + ( i + 1 ) + "_copy");
				teamTitleArray[i].text = LanguageManager.GetInstance().GetText("grapple_team_title_text");
				teamTitleEffectArray[i].text = teamTitleArray[i].text;
				JsonValue jsonATeam = team.Get( i );
				
				for( int j = 0; j < jsonATeam.GetLength(); ++j )
				{
					if( jsonATeam.Get( j ).GetInt() > 0 )
					{
						this.AddDefendTeamEidolon(teamGridArray[i], jsonATeam.Get( j ).GetInt());
						
						// Ids below 70001 add the hero's combat value and others add the owned
						// eidolon's combat. For example, team [0, 70002, 100] skips 0, adds
						// eidolon 70002's combat, and adds the hero's combat for 100. The eidolon
						// lookup is used without a null check, so each such id has to be an owned
						// eidolon.
						if( jsonATeam.Get( j ).GetInt() < 70001 )
						{
							totlePower += HeroManager.GetInstance().GetHeroInfo().GetBattleCombat();
						}
						else
						{
							totlePower += EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID( jsonATeam.Get( j ).GetInt() ).GetBattleCombat();
						}
					}
				}
				
				// Asks the UIGrid to lay out the icons just added.
				teamGridArray[i].GetComponent<UIGrid>().repositionNow = true;
			}
			
			// The total sums every team, not only the first.
			totlePowerValLabel.text = totlePower.ToString();
			//新布局添加
			totlePowerValLabel1.text = totlePowerValLabel.text;
		}
		
		/// <summary>
		/// 添加车队精灵
		/// </summary>
		private void AddDefendTeamEidolon(GameObject parent, int eidolonid)
		{
			// Clones the template icon under the grid and activates the copy.
			GameObject icon = NGUITools.AddChild(parent, this.teamIconObj);
			icon.SetActive( true );
			KnapsackIconView oneObjBtCon = icon.GetComponent<KnapsackIconView>();
			oneObjBtCon.Refresh(eidolonid);
			
			// The star and level labels are found by fixed child names inside the template;
			// renaming those children breaks these lookups.
			UILabel labelStar = icon.transform.Find("eidolon_list_item_star_parent").gameObject.GetComponent<UILabel>();
			Transform priceSprParent = icon.transform.Find("eidolon_list_item_lv_bg_sprite");
			UILabel precLabelLv = priceSprParent.Find("eidolon_list_item_lv_parent").gameObject.GetComponent<UILabel>();
			
			// Here GlobalConfig decides hero versus eidolon, while CreateTeam uses the 70001
			// threshold for the power sum; the two tests are separate.
			if(!GlobalConfig.GetInstance().IsEidolonById(eidolonid))	//英雄
			{
				labelStar.text = BJUtility.CreateQualityStarMini(HeroManager.GetInstance().GetHeroInfo().GetStar());
				precLabelLv.text = HeroManager.GetInstance().GetHeroInfo().GetLevel().ToString();
			}
			else
			{
				EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonid);
				labelStar.text = BJUtility.CreateQualityStarMini(eidolonInfo.GetStar());
				precLabelLv.text = eidolonInfo.GetLevel().ToString();
			}
		}

		/// <summary>
		/// 刷新UI.
		/// </summary>
		private void RefreshUI(GrappleInfo info)
		{
			// SaveBuffId also rebuilds the team grids, so RefreshUI needs no separate team step.
			SaveBuffId();
			//排行榜
			CreateTopItem(info);
		}

		/// <summary>
		/// 创建排行榜.
		/// </summary>
		private void CreateTopItem(GrappleInfo info)
		{
			JsonValue json = info.GetTopThree();
			
			// Places the top three in display order second, first, third: json index 1 goes to
			// slot 0, index 0 to slot 1 with the true flag, and index 2 to slot 2. With a single
			// entry, only slot 1 is filled.
			if(json.GetLength() >= 2)
			{
				EidolonGrappleTopItemController.Create(topTreeparent, topTreeItemObj, json.Get(1), 0, false);
			}
			
			if(json.GetLength() >= 1)
			{
				EidolonGrappleTopItemController.Create(topTreeparent, topTreeItemObj, json.Get(0), 1, true);
			}
			
			if(json.GetLength() >= 3)
			{
				EidolonGrappleTopItemController.Create(topTreeparent, topTreeItemObj, json.Get(2), 2, false);
			}
		}

		/// <summary>
		/// 开始战斗.
		/// </summary>
		private void OnBattle(GameObject go)
		{
			// Reads the count from the manager's GrappleInfo, which BuySuccess updates after a
			// purchase.
			if(EidolonGrappleManager.GetInstance().GetGrappleInfo().GetBattleCount() <= 0)
			{
				BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("challenge_count_not_enough"), true);
				return;
			}

			SendGetOpponentsRequest();
		}

		/// <summary>
		/// 发送网络请求查找对手
		/// </summary>
		private void SendGetOpponentsRequest()
		{
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.GRAPPLE_ENEMYS_INFO, new SystemDelegate.NetDelegate(this.GetOpponentsSuccess), new SystemDelegate.NetDelegate(this.GetOpponentsFail));
			SocketManager.GetInstance().Send(cmd);
		}
		
		/// <summary>
		/// 查找对手成功
		/// </summary>
		/// <param name="json">Json.</param>
		private void GetOpponentsSuccess(JsonValue json)
		{
			enemyJson = json.Get("enemy");
			
			// If the reply has no enemy, no ready panel opens and nothing is shown.
			if(enemyJson != null)
			{
				GrappleFightReadyController.Create(enemyJson);
			}
		}
		
		/// <summary>
		/// 查找对手失败
		/// </summary>
		/// <param name="json">Json.</param>
		private void GetOpponentsFail(JsonValue json)
		{
			// Only status code 8807 produces a tip; any other failure is silent here.
			if(json.Get("sc").GetInt() == 8807)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("grapple_can_not_find_enemy"), true);
			}
		}

		/// <summary>
		/// 查看对战记录.
		/// </summary>
		private void OnRecord(GameObject go)
		{
			EidolonRecordController.Create();
		}

		/// <summary>
		/// 进入奖励界面.
		/// </summary>
		private void OnAward(GameObject go)
		{
			GrappleAwardController.Create();
		}

		/// <summary>
		/// 显示排名
		/// </summary>
		private void OnRank(GameObject go)
		{
			EidolonGrappleRankController.Create();
		}

		/// <summary>
		/// 购买次数
		/// </summary>
		private void OnBuyCount(GameObject go)
		{
			EidolonGrappleManager manager = EidolonGrappleManager.GetInstance();
			GrappleInfo info = manager.GetGrappleInfo();
			int hasBuyCount = info.GetHasBuyCount();
			int curCount = info.GetBattleCount();
			int dailyCount = manager.GetGrappleDailyCount();
			int buyMaxCount = manager.GetBuyMaxCount();
			
			// Buying is refused when the count already equals or exceeds the daily total, or when
			// the purchase limit is reached.
			if(curCount >= dailyCount)
			{
				BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("grapple_count_full_tip"), true);
				return;
			}
			
			if(hasBuyCount >= buyMaxCount)
			{
				BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("grapple_buy_count_max_tip"), true);
				return;
			}

			int addCount = manager.GetBuyAddCount();
			JsonValue cost = manager.GetBuyCountCost();
			
			// The cost table is indexed by purchases made and clamped to its last entry: with
			// three costs and 5 purchases, the third cost is charged.
			if(hasBuyCount >= cost.GetLength())
			{
				hasBuyCount = cost.GetLength()-1;
			}
			
			// The price is checked before the dialog opens, so the dialog appears only when the
			// cost is affordable at that moment.
			if(!KnapsackManager.GetInstance().IsDiamondEnough(cost.Get(hasBuyCount).GetInt()))
			{
				BasicWidgetFactory.GetInstance().CreateWeakTip(GlobalConfig.GetKnapsackNotEnoughTip(1002, true), true);
				return;
			}
			
			string tipText = string.Format(LanguageManager.GetInstance().GetText("grapple_buy_count_text"), addCount);
			
			// The request is sent only when the player confirms, through OnBuyCountCommand.
			CostDialogController.Create(tipText, cost.Get(hasBuyCount).GetInt(), OnBuyCountCommand, 1002).SetAutoClose(true);		
		}

		/// <summary>
		/// 发送购买次数请求
		/// </summary>
		/// <param name="go">Go.</param>
		private void OnBuyCountCommand(GameObject go)
		{
			// No failure callback is given, so only a successful reply updates the panel.
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.GRAPPLE_BUY_BATTLE_COUNT, new SystemDelegate.NetDelegate(BuySuccess));
			SocketManager.GetInstance().Send(cmd);
		}
		
		/// <summary>
		/// 购买成功
		/// </summary>
		/// <param name="json">Json.</param>
		private void BuySuccess(JsonValue json)
		{
			// Currency in the reply goes through RewardManager before the count is updated.
			RewardInfo rewardInfo = new RewardInfo(json);
			RewardManager.GetInstance().ProcessCurrency(rewardInfo);
			
			// The server's battleTimes replaces the local count instead of adding GetBuyAddCount
			// to it.
			int count = json.Get("battleTimes").GetInt();
			
			GrappleInfo info = EidolonGrappleManager.GetInstance().GetGrappleInfo();
			info.SetBattleCount(count);
			// Updates the purchase tally that OnBuyCount checks against the limit and uses to
			// index the cost table.
			info.SetHasBuyCount();
			
			ShowBattleCount(count);
		}

		/// <summary>
		/// 规则说明.
		/// </summary>
		private void OnRule(GameObject go)
		{
			ArenaExplainController.Create(INTRODUCE_MOD.EIDOLON_INTRODUCE);
		}

		/// <summary>
		/// 退出.
		/// </summary>
		private void OnExit(GameObject go)
		{
			// Closes the panel through the root UIComponent.
			mRoot.End();
		}

		private void OnAdjust(GameObject go)
		{
			GrappleAdjustController mEidolonCtr = GrappleAdjustController.Create();
			// When adjustment finishes, the dialog calls SaveBuffId, which redraws the buffs and
			// the teams.
			mEidolonCtr.SetCallBack(SaveBuffId);
		}
		
		/// <summary>
		/// 保存BuffId
		/// </summary>
		private void SaveBuffId()
		{
			GrappleInfo info = EidolonGrappleManager.GetInstance().GetGrappleInfo();
			// One sprite per attack buff, looked up as grapple_strength_icon_1, _2 and so on; the
			// buff value's text becomes the sprite name.
			teamBuffSprs = new UISprite[info.GetAttackBuffs().Count];
			
			for( int i = 0; i < info.GetAttackBuffs().Count; ++i )
			{
				teamBuffSprs[i] = mBehaviour.GetSprite("grapple_strength_icon_" + ( i + 1 ));
				teamBuffSprs[i].spriteName = info.GetAttackBuffs()[i].ToString();
			}
			
			this.CreateNewTeam(info);
		}

		private void CreateNewTeam(GrappleInfo info)
		{
			JsonValue team = info.GetAttackTeam();
			teamGridArray = new GameObject[team.GetLength()];
			
			for( int i = 0; i < team.GetLength(); ++i )
			{
				teamGridArray[i] = mBehaviour.GetCtrl("team_grid_" + ( i + 1 ));
				// Existing icons are cleared first; without this, each rebuild would add a second
				// set under the same grid.
				BJUtility.ClearChild(teamGridArray[i]);
			}
			
			CreateTeam(info);
		}
		
		/// <summary>
		/// 战击失败，进入CD
		/// </summary>
		private void OnBattleLostCD()
		{
			// Prefers the server's remaining recover time; only when that is zero or less does the
			// manager's full lost-battle cooldown apply.
			long resTime = EidolonGrappleManager.GetInstance().GetGrappleInfo().GetRecoverTime();
			cdTime = resTime > 0 ? resTime : EidolonGrappleManager.GetInstance().GetBattleLostCdTime();
			
			// No countdown starts when both values are zero.
			if(cdTime > 0)
			{
				this.battleBtn.SetActive(false);
				this.cdTimeLabel.gameObject.SetActive(true);
				
				// Each call creates a new timer on the panel object and stores it in timer.
				timer = Timer.Create(this.mBehaviour.gameObject, new Timer.TimeTickDel(RefreshTimeShow));
				timer.StartTimer();
			}
		}
		
		private void SetAdjustDefendNotif(bool hasDefend)
		{
			this.adjustTeamDefendNotifIcon.gameObject.SetActive(hasDefend);
		}
		
		//刷新显示CD时间
		void RefreshTimeShow(float time)
		{
			// Each tick removes one second regardless of the time argument; e.g. 125 becomes 124
			// and shows 02:04.
			cdTime--;
			
			DateTime date = new DateTime(0);
			
			// At zero the battle button comes back, the label hides and the timer stops; cdTime is
			// clamped so a negative value is never formatted.
			if(cdTime <= 0)	//CD时间到
			{
				this.battleBtn.SetActive(true);
				this.cdTimeLabel.gameObject.SetActive(false);
				timer.StopTimer();
				cdTime = 0;
			}
			
			// DateTime from tick 0 plus cdTime seconds yields the minutes and seconds shown in the
			// label.
			date = date.AddSeconds(cdTime);
			cdTimeLabel.text = (string.Format(date.ToString(DATEFORMATE)));
		}
	}
}
