/*
 * Runs the fishing activity's main panel. It shows remaining free tries, a reward table for the
 * world or guild ranking, and a ranking list fetched from the server, and it starts a fishing run.
 * Init attaches the click handlers, requests the rank list, builds the reward list, picks the
 * start or continue label and loads the model asynchronously. Rank requests choose their command
 * from mRankState and send mRankType as the type; isCanRefresh blocks overlapping requests until a
 * reply arrives. A run either resumes saved data or asks the server to start, saves the run
 * locally and loads the scene after a delay, with isCanCatch blocking repeat starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Base
{
	public class CatchFishMainPanelController
	{
		/// <summary>
		/// Prefab name that Create passes to AssetBundleLoad.
		/// </summary>
		protected const string GUI_PATH = "CatchFishMainPanel";
		private const int EIDOLON_ID = 70010;
		private LSharpBehavior mBehavior;
		private GameObject mStartCatchBtn;
		private GameObject mAddTimesBtn;
		private GameObject mChangeRankBtn;
		private GameObject mRightRefreshBtn;

		private GameObject mWorldRewardTab;
		private GameObject mGuildRewardTab;
		private GameObject mWorldScoreRankTab;
		private GameObject mGuildScoreRankTab;
		private GameObject mRewardPreItem;
		private GameObject mRewardListGrid;
		private UIGrid mRightGrid;
		private GameObject mRightPreItem;

		private GameObject mModelPos;
		
		private UILabel mRemainTimesLab;
		private UILabel mChangeRankLab;
		private UILabel mRankValLab;
		private UILabel mScoreValLab;
		private UILabel mRightLabel;
		private UILabel startLabel;

		private int mRemainTimes;
		/// <summary>
		/// 0 or 1; the labels set in RequestRankDataSuccess show type 0 as today's list and type 1
		/// as yesterday's.
		/// </summary>
		private int mRankType;
		/// <summary>
		/// 1 selects the world ranking command and 2 selects the guild one.
		/// </summary>
		protected int mRankState = 1;
		/// <summary>
		/// 1 shows the world reward grid and 2 shows the guild grid.
		/// </summary>
		protected int mRewardState = 1;
		/// <summary>
		/// Cleared while a rank request is in flight, and set again on success, on failure, or when
		/// the rank list is null.
		/// </summary>
		private bool isCanRefresh = true;
		private bool isCanCatch = true;
		/// <summary>
		/// Saved run data for scene 1; when it is present, the button reads continue and OnFish
		/// resumes the run instead of asking the server.
		/// </summary>
		private JsonValue fishJson;
		/// <summary>
		/// Ranks 1 to 3 use these colours; all other rows are white.
		/// </summary>
		Color32 firstColor = new Color32(255, 195, 0, 255);
		Color32 secondColor = new Color32(58, 213, 255, 255);
		Color32 thirdColor = new Color32(30, 255, 125, 255);
		Color32 whiteColor = new Color32(255, 255, 255, 255);
		public CatchFishMainPanelController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mWorldRewardTab = mBehavior.GetCtrl("world_reward_tab");
			mGuildRewardTab = mBehavior.GetCtrl("guild_reward_tab");
			mWorldScoreRankTab = mBehavior.GetCtrl("world_score_rank");
			mGuildScoreRankTab = mBehavior.GetCtrl("guild_score_rank");
			mStartCatchBtn = mBehavior.GetCtrl("start_catch_fish_btn");
			mRightGrid = mBehavior.GetGrid("RightGrid");
			mRemainTimesLab = mBehavior.GetLabel("catch_fish_remain_times_val");
			mAddTimesBtn = mBehavior.GetCtrl("add_times_btn");
			mRewardListGrid = mBehavior.GetCtrl("reward_grid");
			mRewardPreItem = mBehavior.GetCtrl("reward_item");
			mRightPreItem = mBehavior.GetCtrl("RightPreItem");
			mChangeRankLab = mBehavior.GetLabel("ChangeRankBtnLabel");
			mChangeRankBtn = mBehavior.GetCtrl("ChangeRankBtn");
			mRightRefreshBtn = mBehavior.GetCtrl("RightRefreshBtn");
			mModelPos = mBehavior.GetCtrl("eidolon_model_obj_site");
			mRankValLab = mBehavior.GetLabel("my_rank_val");
			mScoreValLab = mBehavior.GetLabel("my_score_val");
			mRightLabel = mBehavior.GetLabel("RightLabel");
			startLabel = mBehavior.GetLabel("start_catch_fish_btn_lab");			
			Init();
		}

		public static CatchFishMainPanelController Create()
		{
			// Loads the prefab and returns the controller attached to the created object.
			var go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			var controller = BaseBehavior.GetControllerObj<CatchFishMainPanelController>(go);
			return controller;
		}

		void AddEventLisiter()
		{
			UIEventListener.Get(mStartCatchBtn).onClick = OnCatch;
			UIEventListener.Get(mAddTimesBtn).onClick = OnBuyTimes;
			UIEventListener.Get(mChangeRankBtn).onClick = OnShowChangeRank;
			UIEventListener.Get(mRightRefreshBtn).onClick = OnRefreshRank;

			UIEventListener.Get(mWorldRewardTab).onClick = OnRewardTab;
			UIEventListener.Get(mGuildRewardTab).onClick = OnRewardTab;
			UIEventListener.Get(mWorldScoreRankTab).onClick = OnRankTab;
			UIEventListener.Get(mGuildScoreRankTab).onClick = OnRankTab;

		}

		void Init()
		{
			mRemainTimesLab.text = FishLSManager.GetInstance().GetFreeCountRemain().ToString();
			AddEventLisiter();
			// The first request uses type 0, which matches the initial value of mRankType.
			RequestRankData();
			RefreshRewardList();
			
			fishJson = FishRankManager.GetInstance().GetContinueJson(1);
			if(fishJson == null)
			{
				startLabel.text = LanguageManager.GetInstance().GetText("start_catch_fish_btn_lab");
			}else
			{
				startLabel.text = LanguageManager.GetInstance().GetText("continue_catch_fish_btn_lab");
			}
			
			// The model loads in a coroutine on this panel's behaviour and is adapted for UI
			// display once loaded.
			mBehavior.StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(EIDOLON_ID, mModelPos, 
			                                                                               (go)=>CharactorFactory.GetInstance().AdaptToUIShow(go, false)));
		}

		void OnRewardTab(GameObject go)
		{
			// Any object other than the world tab counts as the guild tab.
			mRewardState = go == mWorldRewardTab ? 1:2;
			RefreshRewardList();
		}

		void OnRankTab(GameObject go)
		{
			mRankState = go == mWorldScoreRankTab ? 1:2;
			// Switching ranking tabs re-requests with the current type.
			OnRefreshRank();
		}
		void OnRefreshRank(GameObject go = null)
		{
			if (!isCanRefresh)
			{
				return;
			}
			isCanRefresh = false;
			RequestRankData(mRankType);

		}

		void OnShowChangeRank(GameObject go)
		{
			if (!isCanRefresh)
			{
				return;
			}
			isCanRefresh = false;
			// Flips the type between 0 and 1 before the request; the labels change only when the
			// response arrives.
			mRankType = mRankType == 1 ? 0:1;
			RequestRankData(mRankType);
			
		}

		void RequestRankData(int type = 0)
		{
			// The command id depends on world or guild ranking, while the type field carries the
			// day type.
			short rankApi = 0;
			if(mRankState == 1)
			{
				rankApi = 29112;
			}else
			{
				rankApi = 29113;
			}
			SocketNetCommand cmd = new SocketNetCommand(rankApi, RequestRankDataSuccess, RequestRankDataFail);
			cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
			cmd.AddField("type", type);
			SocketManager.GetInstance().Send(cmd);
		}
		
		void RequestRankDataSuccess(JsonValue json)
		{
			JsonValue rankList = json.Get("rankInfo");
			// With no rank list, the existing rows and labels stay as they are and only the lock
			// is released.
			if(rankList.IsNull())
			{
				isCanRefresh = true;
				return;
			}
			// Old rows are removed only after a valid list has arrived.
			BJUtility.PurgeChildren(mRightGrid.gameObject, true, true);
			int myRank = json.Get("myRank").GetInt();
			long myScore = 0;
			// A missing or empty score string counts as 0.
			if(!json.Get("myScore").IsNull() && json.Get("myScore").GetString() != String.Empty )
			{
				myScore = json.Get("myScore").GetLong();
			}else
			{
				myScore = 0;
			}
			// A rank of -1 shows the no-rank text and a score of 0.
			if(myRank == -1)
			{
				mRankValLab.text = LanguageManager.GetInstance().GetText("world_rank_none");
				mScoreValLab.text = "0";
			}else
			{
				mRankValLab.text = myRank.ToString();
				mScoreValLab.text = myScore.ToString();
			}

			if(mRankType == 0)
			{
				mChangeRankLab.text = LanguageManager.GetInstance().GetText("catch_fish_yesterday_rank");
				mRightLabel.text = LanguageManager.GetInstance().GetText("catch_fish_today_rank_title");
			}else
			{
				mChangeRankLab.text = LanguageManager.GetInstance().GetText("catch_fish_today_rank");
				mRightLabel.text = LanguageManager.GetInstance().GetText("catch_fish_yesterday_rank_title");
			}

			// List position gives the rank shown: position 1 reads 1st. and position 5 reads 5th.
			for (int i = 0; i < rankList.GetLength(); i++)
			{
				JsonValue data = rankList.Get(i);
				GameObject rankItem = NGUITools.AddChild(mRightGrid.gameObject, mRightPreItem);
				UILabel labelRank= rankItem.transform.Find("Rank").GetComponent<UILabel>();
				UILabel labelName = rankItem.transform.Find("Name").GetComponent<UILabel>();
				UILabel labelMaxScore = rankItem.transform.Find("Score").GetComponent<UILabel>();
				
				int index = i + 1;
				string rankStr = string.Empty;
				if (index == 1)
				{
					// Only the top row of the type 0 list is stored on FishManager as the
					// first-place name and score.
					if(mRankType == 0)
					{
						FishManager.firstRankName = data.Get("name").GetString();
						FishManager.firstRankScore = data.Get("score").GetLong();
					}
					rankStr = "1st.";
					labelRank.color = firstColor;
					labelName.color = firstColor;
					labelMaxScore.color = firstColor;
				}
				else if (index == 2)
				{
					
					rankStr = "2nd.";
					labelRank.color = secondColor;
					labelName.color = secondColor;
					labelMaxScore.color = secondColor;
				}
				else if (index == 3)
				{
					
					rankStr = "3rd.";
					labelRank.color = thirdColor;
					labelName.color = thirdColor;
					labelMaxScore.color = thirdColor;
				}
				else
				{
					rankStr = index + "th.";
					labelRank.color = whiteColor;
					labelName.color = whiteColor;
					labelMaxScore.color = whiteColor;
				}				
				labelRank.text = rankStr;
				labelName.text = data.Get("name").GetString();
				labelMaxScore.text = data.Get("score").GetString();
				rankItem.SetActive(true);
			}
			
			mRightGrid.repositionNow = true;
			// The lock is released only after all rows are added and the grid is marked for
			// repositioning.
			isCanRefresh = true;
			
		}
		
		void RequestRankDataFail(JsonValue json)
		{
			isCanRefresh = true;
		}

		

		/// <summary>
		/// The chosen grid is filled only when it has no children yet; otherwise it is just shown.
		/// The item template stays active while rows are created from it and is hidden afterwards.
		/// </summary>
		void RefreshRewardList()
		{
			List<CatchFishRankRewardInfo> rewardList = null;
			GameObject grid = null;
			if (mRewardState == 1)
			{
				rewardList = FishLSManager.GetInstance().GetRankRewardList(1);
				grid = mRewardListGrid;
				grid.SetActive(true);
				mBehavior.GetCtrl("reward_grid_guild").SetActive(false);
			}
			else
			{
				rewardList = FishLSManager.GetInstance().GetRankRewardList(2);
				grid = mBehavior.GetCtrl("reward_grid_guild");
				grid.SetActive(true);
				mRewardListGrid.SetActive(false);
			}
			mRewardPreItem.SetActive(true);
			if (rewardList != null && rewardList.Count != 0 && grid.transform.childCount == 0)
			{
				foreach (CatchFishRankRewardInfo info in rewardList)
				{
					// A single rank reads 1st, 2nd, 3rd or the plain number; a range reads as
					// start-end, for example 4-10.
					if (info.startValue == info.endValue)
					{
						string rankStr = string.Empty;
						if (info.startValue == 1)
						{
							rankStr = "1st";
						}
						else if (info.startValue == 2)
						{
							rankStr = "2nd";
						}
						else if (info.startValue == 3)
						{
							rankStr = "3rd";
						}
						else
						{
							rankStr = info.startValue.ToString();
						}
						// Type 1 entries show one item with id 10000 and the guild wealth amount;
						// other types show their reward items.
						if (info.type == 1)//公会财富
						{
							var item = KnapsackItem.Create(10000, info.guildWealth, info.guildWealth);							
							FishRankItemRewardController.Create(rankStr, grid, mRewardPreItem, new List<KnapsackItem>{item});
						}else
						{
							FishRankItemRewardController.Create(rankStr, grid, mRewardPreItem, info.reward.GetItems());
						}
					}
					else
					{
						string rankStr = info.startValue + "-" + info.endValue;
						if (info.type == 1)//公会财富
						{
							var item = KnapsackItem.Create(10000, info.guildWealth, info.guildWealth);
							FishRankItemRewardController.Create(rankStr, grid, mRewardPreItem, new List<KnapsackItem>{item});
						}else
						{
							FishRankItemRewardController.Create(rankStr, grid, mRewardPreItem, info.reward.GetItems());
						}
					}
				}
			}
			mRewardPreItem.SetActive(false);
		}

		void OnCatch(GameObject go)
		{
			// A purchase is needed only when no free try is left and there is no saved run;
			// otherwise the run starts at once.
			if (!FishLSManager.GetInstance().CheckHasFreeCount() && fishJson == null)
			{
				if (FishLSManager.GetInstance().CheckHasBuyChance())
				{
					string tip = LanguageManager.GetInstance().GetText("catch_fish_need_cost_tip");
					tip = string.Format(tip, FishLSManager.GetInstance().GetBuyCountRemain().ToString());
					// Confirming the cost dialog calls OnBuyTimesToCatch, which starts the run.
					Buytimes(tip, OnBuyTimesToCatch);
				}
				else
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("catch_fish_no_buy_times_tip"), true);
				}
			}
			else
			{
				OnFish();
			}
		}

		void OnBuyTimesToCatch(GameObject go)
		{
			OnFish();
		}

		/// <summary>
		/// Compares the pack count of item 1002 with the cost of the next purchase before showing a
		/// cost dialog that closes itself on confirm.
		/// </summary>
		void Buytimes(string str, UIEventListener.VoidDelegate deleg)
		{
			int itemCost = FishLSManager.GetInstance().GetCurrentBuyCountCost(1);
			KnapsackItem item = KnapsackManager.GetInstance().GetPack().GetItem(1002);
			int knapsackNum = item.GetNum();
			if (knapsackNum < itemCost)
			{
				WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(item.GetItemType(), true), true);
				return;
			}
			CostDialogController.Create(
				str,
				itemCost,
				deleg,
				1002).SetAutoClose(true);
		}

		void OnBuyTimes(GameObject go)
		{
			// Buying is offered only after the free tries are used up, and the confirmed purchase
			// also starts a run.
			if (!FishLSManager.GetInstance().CheckHasFreeCount())
			{
				if (!FishLSManager.GetInstance().CheckHasBuyChance())
				{
					//回复提示
					WeakTipController.Create(LanguageManager.GetInstance().GetText("catch_fish_no_buy_times_tip"), true);
					return;
				}
				string tip = LanguageManager.GetInstance().GetText("catch_fish_need_cost_tip");
				tip = string.Format(tip, FishLSManager.GetInstance().GetBuyCountRemain());
				Buytimes(tip, OnBuyTimesToCatch);
			}
			else
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("catch_fish_times_enough"), true);
			}
		}

		void OnBuyTimesConfirm(GameObject go)
		{
			OnFish();
		}

		public void OnFish()
		{
			if(!isCanCatch)
			{
				return;
			}
			isCanCatch = false;
			// Resuming loads the continue scene directly from the saved data, while a new run
			// sends the start command for scene 1.
			if (fishJson != null)
			{
				FishRankManager.GetInstance().RequireRefreshTime();
				FishScene fishScene = FishScene.CreateContinue(1, fishJson);
				HTSceneManager.GetInstance().LoadScene(fishScene);
			}
			else
			{
				SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_FISH_START, OnStartFish, StartFishFail);
				cmd.AddField("sceneId", 1);
				SocketManager.GetInstance().Send(cmd);
			}
		}

		/// <summary>
		/// On success, the tries count and currency are updated and the run id is saved for scene 1
		/// before the scene loads after a delay.
		/// </summary>
		public void OnStartFish(JsonValue json)
		{
			FishLSManager.GetInstance().RefreshCount(json);
			RewardManager.GetInstance().ProcessCurrency(json, true, false);
			FishRankManager.GetInstance().RequireRefreshTime();
			SaveFish(json.Get("id").GetString(),1);
			FishScene fishScene = FishScene.Create(1, json);
			GameManager.GetInstance().StartCoroutine(DelayStartGame(fishScene));
		}

		/// <summary>
		/// Writes the run record under a root key to the per-player, per-scene log path and
		/// registers that path with ConfigFileManager through AddMd5File.
		/// </summary>
		private void SaveFish(string key, int sceneId)
		{
			JsonValue jsonValue = new JsonValue();
			jsonValue.Add("root", FishInfo.SetupSave(key, sceneId));
			BJUtility.WriteJsonToFile(jsonValue, GlobalConfig.GetFishLogPath(PlayerInfo.GetInstance().GetGpId(), sceneId));
			ConfigFileManager.GetInstance().AddMd5File(GlobalConfig.GetFishLogPath(PlayerInfo.GetInstance().GetGpId(), sceneId));
		}

		public void StartFishFail(JsonValue json)
		{
			FishManager.ErrorCodeOperate(json);
			// A failed start hands the error to FishManager and allows another start.
			isCanCatch = true;
		}
		
		IEnumerator DelayStartGame(FishScene fishScene)
		{
			// Waits half a second, loads the scene, then yields once more before allowing starts
			// again.
			yield return new WaitForSeconds(0.5f);
			HTSceneManager.GetInstance().LoadScene(fishScene);
			yield return 0;
			isCanCatch = true;
		}
		
	}
}
