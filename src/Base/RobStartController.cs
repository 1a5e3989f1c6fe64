/*
 * Drives the convoy start panel in two stages. Create instantiates the prefab, and Init reads
 * convoyedCount and currentType from server JSON, builds one item per difficulty and fills the
 * static texts. A refresh asks the server for a difficulty, and the reply runs a bouncing
 * highlight coroutine over the items before the buttons come back. The go button then saves the
 * defence team and switches to the embattle view, which is filled once the save succeeds. The
 * final start button sends the team and dragon id held in RobManager; on success the panel closes
 * and the rob map reloads through the RobController passed to Create.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
	public class RobStartController
	{
		private const string GUI_PATH = "RobStartPanel";
		/// <summary>
		/// Knapsack item id whose held count must reach the refresh coin cost before a paid refresh
		/// is sent.
		/// </summary>
		private const int COST_TYPE = 1002;
		/// <summary>
		/// Value of mCurrentType that means no difficulty has been chosen yet: refresh is free and
		/// the go button refuses to continue.
		/// </summary>
		private const int CURRENT_TYPE = 0;
		/// <summary>
		/// Extra steps the highlight coroutine runs; being a multiple of the bounce period of 6, it
		/// makes the lamp stop on the item for the chosen type.
		/// </summary>
		private const int REFRESH_COUNT = 18;
	
		private LSharpBehavior mBehaviour;
	
		private UIComponent mRoot;
		private GameObject mRobStartParent;
		private GameObject mRobStartItem;
		private GameObject mRobStartMessage;
		private UILabel mRobStartEidolonLabel;
		private UILabel mRobStartMarkLab;
		private UILabel mNeedCoinLabel;
		private UILabel mRefreshBtnLabel;
		private UILabel mRefreshBtnGrayLabel;
		private UILabel mRobStartGoBtnLabel;
		private UILabel mRobStartGoBtnGrayLabel;
		private UILabel mRobStartTitleNameLabel;
		private UILabel mRobStartNeedStartCoinLabel;
		private UILabel mRobStartNeedCoinLabel;
		private UILabel mRightMessageDownGoLabel;
		private UILabel mRightMessageDownGoNumLabel;
	
		private GameObject mRobEmbattleMessage;
		private GameObject mLeftEmbattleSelectParent;
		private GameObject mEidolonTeamIconObj;
		private GameObject playerInfoTeamItemNoneBg;
		private GameObject mRightEmbattleUpSelectGrid;
		private GameObject mIcon;
		private UILabel mRobRightEmbattleStartGoBtnLabel;
		private UILabel mRobRightEmbattleMessageDownGoLabel;
		private UILabel mRobRightEmbattleMessageDownGoNumLabel;
		private UILabel mRobRightEmbattleLabel;
		private UILabel mRobRightEmbattleNameLabel;
		private UILabel mRobRightEmbattleNumLabel;
		private UILabel mRobStartEmballeTitleNameLabel;
		private UILabel mRobRightEmbattleUpLabel;
		private UILabel mRobRightEmbattleUpNameLabel;
		private UILabel mRobRightEmbattleUpNumLabel;

		private UILabel mEmbattle_BtnLabel;
		private GameObject mEmbattleBtn;
		private UISprite mNeedStartCoin;
		private GameObject mRobStartRefreshBtn;
		private GameObject mRobStartRefreshGrayBtn;
		private GameObject mRobStartGoBtn;
		private GameObject mRobStartGoGrayBtn;
		private GameObject mRobRightEmbattleStartGoBtn;
		private GameObject mExitBtn;
		/// <summary>
		/// False while the highlight coroutine runs, and set back to true when it ends and the
		/// normal buttons return.
		/// </summary>
		public bool mNoChioseing = true;
		/// <summary>
		/// Read once in Init and not updated here after a start; the remaining count and the start
		/// check are both derived from it.
		/// </summary>
		private int mConvoyedCount;
		/// <summary>
		/// Chosen difficulty, or 0 for none; ChangeSelectType keeps it in step with RobManager.
		/// </summary>
		private int mCurrentType;
	
		/// <summary>
		/// Difficulty items in creation order; ChangeSelectType and the coroutine treat the item at
		/// index i as type i + 1.
		/// </summary>
		private List<RobStartItemController> mRobItemList = new List<RobStartItemController>();
		private bool initRobEmbattle;
		private RobController mRobCtrl;
		private  Camera mCamera;
		private JsonValue mTeamJson;
        private JsonValue mTeamJsonNow;

        public RobStartController(LSharpBehavior behaviour)
		{
			mBehaviour = behaviour;
			mRoot = mBehaviour.GetComponent<UIComponent>();
			mRobStartParent = mBehaviour.GetCtrl("rob_start_select_parent");
			mRobStartItem = mBehaviour.GetCtrl("rob_start_select_item");
		
			mRobStartMessage = mBehaviour.GetCtrl("rob_start_message");
		
			mRobEmbattleMessage = mBehaviour.GetCtrl("rob_embattle_message");
			mEidolonTeamIconObj = mBehaviour.GetCtrl("rob_eidolon_team_icon");
			mLeftEmbattleSelectParent = mBehaviour.GetCtrl("left_embattle_select_parent");
			playerInfoTeamItemNoneBg = mBehaviour.GetCtrl("playerInfoTeamItemNoneBg");
			mRightEmbattleUpSelectGrid = mBehaviour.GetCtrl("right_embattle_up_select_grid");
			mIcon = mBehaviour.GetCtrl("icon");


			mRobStartEidolonLabel = mBehaviour.GetLabel("rob_start_eidolon_label");
			mRobStartMarkLab = mBehaviour.GetLabel("rob_start_mark_label");
			//消耗
			mNeedCoinLabel = mBehaviour.GetLabel("rob_start_need_coin_label");
		
			mRefreshBtnLabel = mBehaviour.GetLabel("rob_start_refresh_btn_label");
			mRefreshBtnGrayLabel = mBehaviour.GetLabel("rob_start_refresh_btn_gray_label");
			mRobStartGoBtnLabel = mBehaviour.GetLabel("rob_start_go_btn_label");
			mRobStartGoBtnGrayLabel = mBehaviour.GetLabel("rob_start_go_btn_gray_label");

			mRobStartTitleNameLabel = mBehaviour.GetLabel("rob_start_message_title_name_label");
			mRobStartNeedStartCoinLabel = mBehaviour.GetLabel("rob_start_need_start_coin_label");
			mRobStartNeedCoinLabel = mBehaviour.GetLabel("rob_start_need_coin_label");
			mRightMessageDownGoLabel = mBehaviour.GetLabel("right_message_down_go_label");
			mRightMessageDownGoNumLabel = mBehaviour.GetLabel("right_message_down_go_num_label");

			mEmbattle_BtnLabel = mBehaviour.GetLabel("left_embattle_btn_label");
			mEmbattleBtn = mBehaviour.GetCtrl("left_embattle_btn");
			UIEventListener.Get(mEmbattleBtn).onClick = OnEmbattle;


			mRobRightEmbattleStartGoBtnLabel = mBehaviour.GetLabel("rob_right_embattle_start_go_btn_label");
			
			mRobRightEmbattleMessageDownGoLabel = mBehaviour.GetLabel("rob_right_embattle_message_down_go_label");
			mRobRightEmbattleMessageDownGoNumLabel = mBehaviour.GetLabel("rob_right_embattle_message_down_go_num_label");
			mRobRightEmbattleLabel = mBehaviour.GetLabel("rob_right_embattle_label");
			mRobRightEmbattleNameLabel = mBehaviour.GetLabel("rob_right_embattle_name_label");
			mRobRightEmbattleNumLabel = mBehaviour.GetLabel("rob_right_embattle_num_label");
			
			mRobStartEmballeTitleNameLabel = mBehaviour.GetLabel("rob_start_emballe_title_name_label");
			mRobRightEmbattleUpLabel = mBehaviour.GetLabel("rob_right_embattle_up_label");
			mRobRightEmbattleUpNameLabel = mBehaviour.GetLabel("rob_right_embattle_up_name_label");
			mRobRightEmbattleUpNumLabel = mBehaviour.GetLabel("rob_right_embattle_up_num_label");

			mNeedStartCoin = mBehaviour.GetSprite("rob_start_need_start_coin");
			//刷新
			mRobStartRefreshBtn = mBehaviour.GetCtrl("rob_start_refresh_btn");
			mRobStartRefreshGrayBtn = mBehaviour.GetCtrl("rob_start_refresh_gray_btn");
			// The gray buttons stand in for the refresh and go buttons only while the highlight
			// runs; both of them route to the same wait tip.
			mRobStartRefreshGrayBtn.SetActive(false);
			//发车
			mRobStartGoBtn = mBehaviour.GetCtrl("rob_start_go_btn");
			mRobStartGoGrayBtn = mBehaviour.GetCtrl("rob_start_go_btn_gray");
			mRobStartGoGrayBtn.SetActive(false);
			//正式发车
			mRobRightEmbattleStartGoBtn = mBehaviour.GetCtrl("rob_right_embattle_start_go_btn");
		
			mExitBtn = mBehaviour.GetCtrl("rob_start_title_close_btn");
		
			UIEventListener.Get(mRobStartRefreshBtn).onClick = OnRobStartRefresh;
			UIEventListener.Get(mRobStartGoBtn).onClick = OnRobStartGo;
			UIEventListener.Get(mRobRightEmbattleStartGoBtn).onClick = OnRobStartGoStart;
			UIEventListener.Get(mExitBtn).onClick = OnExit;
			UIEventListener.Get(mRobStartGoGrayBtn).onClick = OnRobStartGrayGo;
			UIEventListener.Get(mRobStartRefreshGrayBtn).onClick = OnRobStartGrayGo;

			// Keeps the battle value label current; it is paired with the RemoveListener call in
			// OnDestroy.
			EventNotificationCenter.GetInstance().AddListener("battleValChange", SetBattleVal);
		}

		/// <summary>
		/// Opens the team editor for the rob start team; its robDel callback hands the chosen team
		/// and dragon id back to SetTeamJson.
		/// </summary>
		private void OnEmbattle(GameObject go)
		{
			OwnEmbattleUIController ctrl = OwnEmbattleUIController.Create(EmbattleType.robStartTeam, true);
            ctrl.robDel = SetTeamJson;
        }

		/// <summary>
		/// Returns the controller rather than the GameObject. The RobController is kept so that the
		/// map can be reloaded after a successful start.
		/// </summary>
		public static RobStartController Create(JsonValue jsonGo, RobController mRobController)
		{
			var go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			var ctrl = go.GetControllerObj<RobStartController>();
			ctrl.Init(jsonGo,mRobController);
			return ctrl;
		}

		/// <summary>
		/// Both fields are read before the items are built, because ShowRobStarItem needs
		/// mCurrentType to mark the current item.
		/// </summary>
		private void Init(JsonValue jsonGo, RobController mRobController)
		{
			mRobCtrl = mRobController;
			mConvoyedCount = jsonGo.Get("convoyedCount").GetInt();
			mCurrentType = jsonGo.Get("currentType").GetInt();
			ShowRobStarItem();
			RefreshStartText();
			RefreshEmbattleText();
		}
	
		//展示难度
		private void ShowRobStarItem()
		{
			// Configs are walked in the order the map yields them. An item is made only when the
			// type differs from the previous entry, so consecutive rows of one type collapse:
			// types 1,1,2,2,3 give three items. Because the tracker starts at 0, a leading type-0
			// entry makes no item.
			int previousDifficultLevel = 0;
			foreach (RobStartConfig robStartConfig in RobManager.GetInstance().GetRobStartConfig().Values)
			{
				bool isUnlock = false;

				if (robStartConfig.GetType() == mCurrentType) 
				{
					isUnlock = true;
				}
			
				if (previousDifficultLevel != robStartConfig.GetType()) 
				{
					// The item gets the config looked up by type, not the row being iterated.
					RobStartItemController obj = RobStartItemController.Create(mRobStartParent, mRobStartItem, RobManager.GetInstance().GetRobStartConfigByType(robStartConfig.GetType()), isUnlock, this);
					mRobItemList.Add(obj);
					previousDifficultLevel = robStartConfig.GetType();
				}
			}
		}
	
		/// <summary>
		/// With no difficulty chosen, the refresh labels show the free text and the coin sprite is
		/// hidden; otherwise they show the paid text and the sprite. Normal and gray labels get the
		/// same text, so swapping the buttons during the highlight keeps the wording.
		/// </summary>
		private void RefreshStartText()
		{
			if (mCurrentType == CURRENT_TYPE) 
			{
				mRefreshBtnLabel.text = LanguageManager.GetInstance().GetText("rob_start_refresh_free_btn_label");
				mRefreshBtnGrayLabel.text = LanguageManager.GetInstance().GetText("rob_start_refresh_free_btn_label");


				mNeedStartCoin.gameObject.SetActive (false);
			}
			else 
			{
				mRefreshBtnLabel.text = LanguageManager.GetInstance().GetText("rob_start_refresh_btn_label");
				mRefreshBtnGrayLabel.text = LanguageManager.GetInstance().GetText("rob_start_refresh_btn_label");


				mNeedStartCoin.gameObject.SetActive (true);
			}



			mRobStartEidolonLabel.text = LanguageManager.GetInstance().GetText("rob_start_eidolon_label");
			mRobStartMarkLab.text = LanguageManager.GetInstance().GetText("rob_start_mark_label");
			mNeedCoinLabel.text = RobManager.GetInstance().GetRefreshConvoyRewardCoinCost().ToString();
			

			mRobStartGoBtnLabel.text = LanguageManager.GetInstance().GetText("rob_start_go_btn_label");
			mRobStartGoBtnGrayLabel.text = LanguageManager.GetInstance().GetText("rob_start_go_btn_label");
			
			mRobStartTitleNameLabel.text = LanguageManager.GetInstance().GetText("rob_start_message_title_name_label");
			mRobStartNeedStartCoinLabel.text = LanguageManager.GetInstance().GetText("rob_start_need_start_coin_label");
			mRobStartNeedCoinLabel.text = RobManager.GetInstance().GetRefreshConvoyRewardCoinCost().ToString();
			mRightMessageDownGoLabel.text = LanguageManager.GetInstance().GetText("right_message_down_go_label");
			// Remaining starts are max minus convoyed, passed together with max to the format
			// text; e.g. max 3 and convoyed 1 pass 2 and 3.
			mRightMessageDownGoNumLabel.text = String.Format(LanguageManager.GetInstance().GetText("right_message_down_go_num_label"),(RobManager.GetInstance().GetPlayerConvoyMaxCount() - mConvoyedCount), RobManager.GetInstance().GetPlayerConvoyMaxCount());


			mEmbattle_BtnLabel.text = LanguageManager.GetInstance().GetText("promote_embattle_text");
		}
	
		/// <summary>
		/// Fills the second-stage texts. The battle value is read once here and then kept current
		/// by SetBattleVal, and the last line formats the time a single convoy needs.
		/// </summary>
		private void RefreshEmbattleText()
		{
			mRobRightEmbattleStartGoBtnLabel.text = LanguageManager.GetInstance().GetText("rob_right_embattle_start_go_btn_label");
		
			mRobRightEmbattleMessageDownGoLabel.text = LanguageManager.GetInstance().GetText("right_message_down_go_label");
			mRobRightEmbattleMessageDownGoNumLabel.text = String.Format(LanguageManager.GetInstance().GetText("right_message_down_go_num_label"),(RobManager.GetInstance().GetPlayerConvoyMaxCount() - mConvoyedCount), RobManager.GetInstance().GetPlayerConvoyMaxCount());
			mRobRightEmbattleLabel.text = LanguageManager.GetInstance().GetText("rob_right_embattle_label");
			mRobRightEmbattleNameLabel.text = LanguageManager.GetInstance().GetText("rob_right_embattle_name_label");
			mRobStartEmballeTitleNameLabel.text = LanguageManager.GetInstance().GetText("rob_start_message_title_embattle_name_label");
		
			mRobRightEmbattleNumLabel.text = PlayerInfo.GetInstance().GetBattleVal().ToString();
		
			mRobRightEmbattleUpLabel.text = LanguageManager.GetInstance().GetText("rob_right_embattle_up_label");
			mRobRightEmbattleUpNameLabel.text = LanguageManager.GetInstance().GetText("rob_right_embattle_up_name_label");
			mRobRightEmbattleUpNumLabel.text = String.Format(LanguageManager.GetInstance().GetText("rob_right_embattle_up_num_label"), RobManager.GetInstance().GetConvoyOnceNeedTime());
		}
	
		public void SetBattleVal()
		{
			mRobRightEmbattleNumLabel.text = PlayerInfo.GetInstance().GetBattleVal().ToString();
		}

		/// <summary>
		/// Rebuilds the left team grid from RobManager's rob team info, one slot per entry.
		/// repositionNow asks the grid to lay itself out on its next update rather than
		/// immediately.
		/// </summary>
		private void RefreshSprite()
		{

			BJUtility.ClearChild(mLeftEmbattleSelectParent);

			JsonValue embattleTeamInfo = RobManager.GetInstance().GetRobTeamInfo();

			for (int i = 0; i < embattleTeamInfo.GetLength(); i++)
			{
				AddDefendTeamEidolon(mLeftEmbattleSelectParent, embattleTeamInfo.Get(i).GetInt());
			}
			mLeftEmbattleSelectParent.GetComponent<UIGrid>().repositionNow = true;
		}

		/// <summary>
		/// Clears the reward grid, hides the template and clones one icon per reward entry of the
		/// current type's config, passing that entry's type and num. It is reached only through
		/// SaveRobSuccess, after OnRobStartGo has already turned away type 0.
		/// </summary>
		private void InitIcon()
		{
			BJUtility.ClearChild(mRightEmbattleUpSelectGrid);
			mIcon.SetActive(false);
			for (int i = 0; i < RobManager.GetInstance().GetRobStartConfigByType(mCurrentType).GetRewardInfo().GetLength(); i++)
			{
				GameObject icons = NGUITools.AddChild(mRightEmbattleUpSelectGrid, mIcon);
				icons.SetActive(true);
				TrialsIconController trialsIconController = icons.GetControllerObj<TrialsIconController>();
				trialsIconController.Init(RobManager.GetInstance().GetRobStartConfigByType(mCurrentType).GetRewardInfo().Get(i).Get("type").GetInt(), mRightEmbattleUpSelectGrid, RobManager.GetInstance().GetRobStartConfigByType(mCurrentType).GetRewardInfo().Get(i).Get("num").GetInt());
			}
			mRightEmbattleUpSelectGrid.GetComponent<UIGrid>().repositionNow = true;
		}
		/// <summary>
		/// Id 0 adds an empty-slot placeholder. For other ids, one that GlobalConfig does not count
		/// as an eidolon shows the hero's star and level, while an eidolon shows its own info from
		/// EidolonManager.
		/// </summary>
		private void AddDefendTeamEidolon(GameObject parent, int eidolonid)
		{
			GameObject eidolonIconObj = null;

			if (eidolonid == 0) 
			{
				eidolonIconObj = NGUITools.AddChild(parent, playerInfoTeamItemNoneBg);
				eidolonIconObj.SetActive(true);
			} 
			else 
			{
				eidolonIconObj = NGUITools.AddChild(parent, mEidolonTeamIconObj);
				eidolonIconObj.SetActive(true);
				KnapsackIconView view = eidolonIconObj.GetComponent<KnapsackIconView>();
				view.Refresh(eidolonid, false);

				GameObject star = eidolonIconObj.transform.Find("eidolon_list_item_star_parent").gameObject;
				UILabel labelStar = star.GetComponent<UILabel>();
				Transform trsLv = eidolonIconObj.transform.Find("eidolon_list_item_lv_bg_sprite");
				GameObject goLv = trsLv.Find("eidolon_list_item_lv_parent").gameObject;
				UILabel labelLv = goLv.GetComponent<UILabel>();
				if (!GlobalConfig.GetInstance().IsEidolonById(eidolonid))
				{
					labelStar.text = BJUtility.CreateQualityStarMini(HeroManager.GetInstance().GetHeroInfo().GetStar());
					labelLv.text = HeroManager.GetInstance().GetHeroInfo().GetLevel().ToString();
				}
				else
				{
					EidolonInfo info = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonid);
					labelStar.text = BJUtility.CreateQualityStarMini(info.GetStar());
					labelLv.text = info.GetLevel().ToString();
				}
			}
		}

		/// <summary>
		/// Three cases: with no type chosen the refresh is free; with a type chosen the player must
		/// hold at least the coin cost of item COST_TYPE; otherwise only a tip is shown and no
		/// request is sent.
		/// </summary>
		private void OnRobStartRefresh(GameObject go)
		{
			if (mCurrentType == CURRENT_TYPE) 
			{
				SendLoadRobStartRefreshCommand();
			} 
			else if((mCurrentType != CURRENT_TYPE)&&(KnapsackManager.GetInstance().GetItemNum(COST_TYPE) >= RobManager.GetInstance().GetRefreshConvoyRewardCoinCost()))
			{
				SendLoadRobStartRefreshCommand();
			} 
			else 
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_need_cost_not_compelete"));
			}
		}
	
		//第一次防守阵容
		private void InitSendDefaultEmbattle()
		{
			// The team to save is mTeamJsonNow when it is set, otherwise RobManager's team info.
			if(mTeamJsonNow == null)
			{
				mTeamJson  = RobManager.GetInstance().GetTeamInfo();
                mTeamJsonNow = null;
                RobManager.GetInstance().SetRobTeam(mTeamJsonNow);
            }
            else
			{
				mTeamJson = mTeamJsonNow;
			}
			// The dragon id comes from the default attack team's embattle and is left out of the
			// request when it is 0.
			int defaultAttackIndex = EmbattleManager.GetInstance().GetEmbattleInfo().GetDefauleAttackTeam();
			int dragonId = EmbattleManager.GetInstance().GetEmbattleInfo().GetDragonId(defaultAttackIndex);
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_SAVE_ROB_TEAM, SaveRobSuccess);
			cmd.AddField("team", mTeamJson);
			if (dragonId != 0)
			{
				cmd.AddField("dragonId", dragonId);
			}
			SocketManager.GetInstance().Send(cmd);
		}

		/// <summary>
		/// Draws the saved team and the reward icons only after the server has accepted the save.
		/// </summary>
		private void SaveRobSuccess(JsonValue json)
		{
			RefreshSprite();
			InitIcon();
		}

        /// <summary>
        /// The same JSON is stored as both the rob team and the rob team info;
        /// SendLoadRobStartGoCommand and RefreshSprite read it from RobManager.
        /// </summary>
        private void SetTeamJson(JsonValue json, int dragonId)
        {
            RobManager.GetInstance().SetRobTeam(json);
			RobManager.GetInstance().SetRobTeamInfo(json);
			RobManager.GetInstance().SetRobDragonId(dragonId);
			mTeamJson = json;
			RefreshSprite();
        }

		/// <summary>
		/// Sends no fields; the new difficulty comes back in the reply.
		/// </summary>
		private void SendLoadRobStartRefreshCommand()
		{
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ROB_REFRESH_COMMAND, LoadRobRefreshSuccess, LoadRobRefreshFail);
			SocketManager.GetInstance().Send(cmd);
		}
	
		/// <summary>
		/// A null reply is ignored. Currency is processed first so that held counts reflect the
		/// cost. ChangeSelectType is called with the default isTurn, which greys the buttons and
		/// starts the highlight.
		/// </summary>
		private void LoadRobRefreshSuccess(JsonValue jsonData)
		{
			BJDebug.Log(JsonUtility.ToString(jsonData));
			if (jsonData == null)
			{
				return;
			}
			RewardManager.GetInstance().ProcessCurrency(jsonData, false, false);
			mCurrentType = jsonData.Get("currentType").GetInt();
		
			ChangeSelectType(mCurrentType);
		
			// Once a non-zero type arrives, the refresh labels and coin sprite switch to the paid
			// state; a type-0 reply leaves them unchanged.
			if (mCurrentType != CURRENT_TYPE)
			{
				mRefreshBtnLabel.text = LanguageManager.GetInstance().GetText("rob_start_refresh_btn_label");
				mRefreshBtnGrayLabel.text = LanguageManager.GetInstance().GetText("rob_start_refresh_btn_label");
				mNeedStartCoin.gameObject.SetActive (true);
			}
		}
		/// <summary>
		/// Only these three codes show a tip; any other code is just logged.
		/// </summary>
		private void LoadRobRefreshFail(JsonValue jsonData)
		{
			BJDebug.Log(JsonUtility.ToString(jsonData));
			int sc = jsonData.Get("sc").GetInt();
			if (sc == (int)ErrorCode.CONVOYED_COUNT_IS_NULL)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_convoyed_count_is_null"));
			}

			if (sc == (int)ErrorCode.LAST_NOT_COMPELETE)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_last_not_compelete"));
			}

			if (sc == (int)ErrorCode.MAX_TYPE)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_max_type"));
			}
		}

		//发车
		private void OnRobStartGoStart(GameObject go)
		{
			// Client-side check using the count read in Init: with max 3 and count 3 a tip is
			// shown and no request goes out.
			if (mConvoyedCount < RobManager.GetInstance().GetPlayerConvoyMaxCount())
			{
				SendLoadRobStartGoCommand();
			}
			else
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_convoyed_count_is_null"));
			}
		}

		/// <summary>
		/// Shown when either gray button is clicked during the highlight.
		/// </summary>
		private void OnRobStartGrayGo(GameObject go)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_convoyed_count_is_refresh_wait"));
		}

		//防守阵容
		private void OnRobStartGo(GameObject go)
		{
			// With no type chosen it shows a tip and stops. Otherwise the team save is sent and
			// the view switches at once; the embattle contents appear later, when SaveRobSuccess
			// runs.
			if (mCurrentType == CURRENT_TYPE)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_right_embattle_no_select"));
				return;
			}
			InitSendDefaultEmbattle();

			mRobStartMessage.SetActive(false);
			mRobEmbattleMessage.SetActive(true);
			mRobStartEidolonLabel.text = LanguageManager.GetInstance().GetText("rob_start_eidolon_embattle_label");
		}
	
		private void SendLoadRobStartGoCommand()
		{
			// This overload also takes the behaviour, unlike the other commands in this class.
			SocketNetCommand cmd = new SocketNetCommand(mBehaviour, NetProtocol.ROB_START_GO_COMMAND, LoadRobGoSuccess, LoadRobGoFail);
			cmd.AddField("team", RobManager.GetInstance().GetRobTeamInfo());
			cmd.AddField("dragonId", RobManager.GetInstance().GetRobDragonId());
			SocketManager.GetInstance().Send(cmd);
		
		}
	
		/// <summary>
		/// A null reply is ignored. The new convoyed count is stored in RobManager, the panel is
		/// ended, and then the map reload is requested with the RobController's ReFreshMap as
		/// callback.
		/// </summary>
		private void LoadRobGoSuccess(JsonValue jsonData)
		{
			BJDebug.Log(JsonUtility.ToString(jsonData));
			if (jsonData == null)
			{
				return;
			}
			RobManager.GetInstance().SetConvoyedCount(jsonData.Get("convoyedCount").GetInt());
			mRoot.End();
			if (mRobCtrl == null)
			{
				BJDebug.Log("====== null start");
			}
			RobManager.GetInstance().SendLoadRobMapCommand(mRobCtrl.ReFreshMap);
		}
	
		/// <summary>
		/// Same code-to-tip mapping as LoadRobRefreshFail; other codes are only logged.
		/// </summary>
		private void LoadRobGoFail(JsonValue jsonData)
		{
			BJDebug.Log(JsonUtility.ToString(jsonData));
			int sc = jsonData.Get("sc").GetInt();
			if (sc == (int)ErrorCode.CONVOYED_COUNT_IS_NULL)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_convoyed_count_is_null"));
			}

			if (sc == (int)ErrorCode.LAST_NOT_COMPELETE)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_last_not_compelete"));
			}

			if (sc == (int)ErrorCode.MAX_TYPE)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_max_type"));
			}
		}
	
		/// <summary>
		/// With isTurn, the selection is animated: the buttons turn gray and the coroutine lights
		/// items until it lands on type, then restores them. Without it, the item at index type − 1
		/// is lit at once and the others are cleared.
		/// </summary>
		public void ChangeSelectType(int type, bool isTurn = true)
		{
			mCurrentType = type;
			RobManager.GetInstance().SetCurrentType(type);
			if (isTurn) 
			{
				mNoChioseing = false;
				mRobStartGoBtn.SetActive(false);
				mRobStartGoGrayBtn.SetActive(true);
				mRobStartRefreshBtn.SetActive(false);
				mRobStartRefreshGrayBtn.SetActive(true);

				mBehaviour.StartCoroutine(HorceRaceLamp(type));
			} 
			else 
			{
				for (int i = 0; i < mRobItemList.Count; i++) {
					if (type == i + 1) {
						mRobItemList[i].RefreshType(true);
					} else {
						mRobItemList[i].RefreshType(false);
					}
				}
			}
		}
	
		/// <summary>
		/// Runs REFRESH_COUNT + type steps, each lighting one item while typeNow bounces
		/// 1,2,3,4,3,2,1,… with period 6. For type 1 to 4 the last step lands on type: type 2 runs
		/// 20 steps, and step 20 lights item 2. Step k waits 0.02 × (k − 1) seconds, so type 2
		/// spends 0.02 × 190 = 3.8 s before the final pause.
		/// </summary>
		private IEnumerator HorceRaceLamp(int type)
		{
			int allType = REFRESH_COUNT + type;
			int startType = 1;
			int typeNow = 1;
			float fickerTime = 0.0f;
			bool upOrDown = true;
			while (startType <= allType)
			{
			
				for (int i = 0; i < mRobItemList.Count; i++) 
				{
					if (typeNow == i + 1) 
					{
						mRobItemList[i].RefreshType(true);
					} 
					else 
					{
						mRobItemList[i].RefreshType(false);
					}
				}
			
				yield return new WaitForSeconds(fickerTime);
			
				// The direction flips after item 4 or item 1 has been shown, which produces the
				// bounce.
				if(typeNow >= 4)
				{
					upOrDown = false;
				}
				else if (typeNow <= 1)
				{
					upOrDown = true;
				}
			
				if (upOrDown)
				{
					typeNow = typeNow + 1;
				}
				else
				{
					typeNow = typeNow - 1;
				}
				// Each step waits 0.02 s longer than the one before, so the lamp slows down as it
				// nears the result.
				fickerTime = fickerTime + 0.02f;
				startType++;
			}

			// A half-second pause on the final item, then the normal buttons replace the gray
			// ones.
			yield return new WaitForSeconds(0.5f);
		
			mNoChioseing = true;
			mRobStartGoBtn.SetActive(true);
			mRobStartRefreshBtn.SetActive(true);
			mRobStartGoGrayBtn.SetActive(false);
			mRobStartRefreshGrayBtn.SetActive(false);
		
			yield return 0;
		}
	
		private void OnExit(GameObject go)
		{
			// Ends the panel through its UIComponent, the same call used after a successful start.
			mRoot.End();
		}

		public void OnDestroy()
		{
			// Removes the listener added in the constructor so that SetBattleVal is not called
			// after the panel is gone.
			EventNotificationCenter.GetInstance().RemoveListener("battleValChange", SetBattleVal);
		}
	}
}
