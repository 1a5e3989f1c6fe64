/*
 * Runs a time-limited draw event panel. The constructor finds every widget by name, then Init
 * fills the fixed localized text and the left reward list, starts a timer, binds the buttons and
 * asks the server for panel data. Each server reply goes through RefreshInfo, which updates the
 * player's rank and score, rebuilds the ranking list and updates the score boxes. The free, one
 * and ten draw buttons send the same buy protocol with different "num" and "isFree" fields, and
 * `index` remembers which one was used so OnBuyAgain can repeat it. The score label's text is
 * parsed as the current score, so RefreshPlayerData must run before RefreshBox and OnClickBox read
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Base
{

	public class TimeLimitWarriorController
	{

		/// <summary>
		/// Name of the panel asset that Create instantiates.
		/// </summary>
		private const string ITEM_NAME = "TimeLimitWarriorPanel";


		private LSharpBehavior mBehavior;

		/// <summary>
		/// Colours for rank 1, 2 and 3 rows; every other rank uses whiteColor, which also restores
		/// the refresh button after its cooldown.
		/// </summary>
		private Color32 firstColor = new Color32 (255, 195, 0, 255);
		private Color32 secondColor = new Color32 (58, 213, 255, 255);
		private Color32 thirdColor = new Color32 (30, 255, 125, 255);
		private Color32 whiteColor = new Color32 (255, 255, 255, 255);
		private BJLanguageTextPair tryLabel;
		private BJLanguageTextPair bottomTip;
		private UILabel freeLabel;
		private UILabel freeLabel_1;
		private UILabel buyOneLabel;
		private UILabel buyTenLabel;
		private UILabel leftLabel;
		private UILabel myRankLabel;
		private UILabel myDiamondLabel;
		private UILabel myScoreLabel;
		private UILabel rightLabel;
		private UILabel refreshLabel;

		private UITexture character;
		private UILabel buyOneValue;
		private UILabel buyTenValue;
		private UILabel bigTitle;
		private UILabel bigTitle2;
		private UILabel bigTitle3;
		private UILabel bigTitle3Shadow;
		private UILabel remainLabel;
		private UILabel dayLabel, viewAdditionBtnLabel;
		private UILabel endDays, endTime, freeTime,refreshWaitTime;
		private UILabel myRankValue, myDiamondValue, myScoreValue;
		private GameObject detailBtn, viewAdditionBtn, tryPlayBtn, freeBtn, buyOneBtn, buyTenBtn,rightRefreshBtn;
		private UIGrid leftGrid, rightGrid;
		private GameObject leftPreItem;
		private GameObject leftRewardPreItem;
		private GameObject rightPreItem;
		private GameObject boxParent;
		private GameObject boxItem;

		/// <summary>
		/// Which draw was last sent: 0 free, 1 single, 2 ten; -1 before any draw. RefreshRewardInfo
		/// and OnBuyAgain read it.
		/// </summary>
		private int index = -1;

		/// <summary>
		/// Event end timestamp, compared each tick against GameManager's current time.
		/// </summary>
		private long remainTime;
		/// <summary>
		/// Timestamp of the last free draw from the server; -1 hides the free countdown until a
		/// reply sets it.
		/// </summary>
		private long freeRemainTime;
		/// <summary>
		/// Seconds left on the free-draw cooldown, recomputed by RefreshTime and read by OnBuyAgain
		/// to block a repeated free draw.
		/// </summary>
		private long realRemainTime;

		/// <summary>
		/// Cleared while the ranking refresh cooldown coroutine runs, so extra refresh clicks are
		/// ignored.
		/// </summary>
		private bool canRefresh = true;
		/// <summary>
		/// Rank, score and joined area names are cached from the last reply for the detail popup.
		/// </summary>
		private int	mRank;
		private int mScore;
		private string areas;
		/// <summary>
		/// Guards the box claim request; it is set back to true by both the success and the failure
		/// callback.
		/// </summary>
		private bool isCanClick = true;

		/// <summary>
		/// Every widget is looked up before Init runs, because Init and the methods it calls write
		/// to these fields straight away.
		/// </summary>
		public TimeLimitWarriorController(LSharpBehavior behavior)
		{
			mBehavior = behavior;

			boxItem = mBehavior.GetCtrl ("ObjectBox");
			boxParent = mBehavior.GetCtrl ("boxGrid");

			tryLabel = mBehavior.GetTextPair ("time_limit_try_play");
			bottomTip = mBehavior.GetTextPair ("time_limit_bottom_tip");
			freeLabel = mBehavior.GetLabel ("freeLabel");
			freeLabel_1 = mBehavior.GetLabel ("freeLabel_1");
			buyOneLabel = mBehavior.GetLabel ("buyOneLabel");
			buyTenLabel = mBehavior.GetLabel ("buyTenLabel");
			leftLabel = mBehavior.GetLabel ("LeftLabel");

			myRankLabel = mBehavior.GetLabel ("MyRank");
			myDiamondLabel = mBehavior.GetLabel ("MyDiamond");
			myScoreLabel = mBehavior.GetLabel ("MyScore");
			rightLabel = mBehavior.GetLabel ("RightLabel");
			refreshLabel = mBehavior.GetLabel ("RefreshLabel");

			character = mBehavior.GetTexture ("Character");
			buyOneValue = mBehavior.GetLabel ("buyOneValue");
			buyTenValue = mBehavior.GetLabel ("buyTenValue");
            bigTitle = mBehavior.GetLabel("BigTitle");
            bigTitle2 = mBehavior.GetLabel("BigTitle2");
            bigTitle3 = mBehavior.GetLabel("BigTitle3");
			bigTitle3Shadow = mBehavior.GetLabel ("BigTitle3Shadow");

			remainLabel = mBehavior.GetLabel ("remainLabel");
			dayLabel = mBehavior.GetLabel ("dayLabel");
			viewAdditionBtnLabel = mBehavior.GetLabel ("ViewAdditionBtnLabel");
			endDays = mBehavior.GetLabel ("endDays");
			endTime = mBehavior.GetLabel ("endTime");
			freeTime = mBehavior.GetLabel ("freeTime");

			myRankValue = mBehavior.GetLabel ("MyRankValue");
            myDiamondValue = mBehavior.GetLabel("MyDiamondValue");
			myScoreValue = mBehavior.GetLabel ("MyScoreValue");

			detailBtn = mBehavior.GetCtrl ("DetailBtn");
			viewAdditionBtn = mBehavior.GetCtrl ("ViewAdditionBtn");
			tryPlayBtn = mBehavior.GetCtrl ("TryPlayBtn");
			freeBtn = mBehavior.GetCtrl ("freeBtn");
			buyOneBtn = mBehavior.GetCtrl ("buyOneBtn");
			buyTenBtn = mBehavior.GetCtrl ("buyTenBtn");
			rightRefreshBtn = mBehavior.GetCtrl ("RightRefreshBtn");
			
			leftGrid = mBehavior.GetGrid ("LeftGrid");
			rightGrid = mBehavior.GetGrid ("RightGrid");

			leftPreItem = mBehavior.GetCtrl ("LeftPreItem");
			leftRewardPreItem = mBehavior.GetCtrl ("LeftRewardPreItem");
			rightPreItem = mBehavior.GetCtrl ("RightPreItem");

			refreshWaitTime = mBehavior.GetLabel ("RefreshWaitTime");
			Init ();
		}

		/// <summary>
		/// Instantiates the asset named ITEM_NAME and returns the controller that
		/// BaseBehavior.GetControllerObj gives for it.
		/// </summary>
		public static TimeLimitWarriorController Create ()
		{		
			GameObject itemPanel = AssetBundleLoad.Instance.CreateGameObject (ITEM_NAME);

			return BaseBehavior.GetControllerObj<TimeLimitWarriorController> (itemPanel);
		}

		/// <summary>
		/// InitTimer sets freeRemainTime to -1 before NetInit's reply sets the server value, which
		/// keeps the free countdown hidden until data arrives.
		/// </summary>
		private void Init ()
		{
			InitBaseUI();
			InitTimer();
			BindEvent();
			NetInit ();
		}

		private void NetInit()
		{
			// The reply goes to RefreshInfo; OnRefresh reuses this same request to reload the
			// ranking list.
			SocketNetCommand command = new SocketNetCommand (mBehavior, NetProtocol.TIME_LIMIT_ON_INIT_PANEL_INFO, RefreshInfo);
			SocketManager.GetInstance ().Send (command);
		}

		/// <summary>
		/// Order matters: RefreshPlayerData writes myScoreValue.text, which RefreshBox then parses
		/// as the current score.
		/// </summary>
		private void RefreshInfo(JsonValue json)
		{
			RefreshPlayerData (json);
			RefreshRanks (json);
			RefreshBox();
		}

		private void RefreshPlayerData(JsonValue json)
		{
			// Rank and score are read twice: once as text for the labels and once as ints for the
			// detail popup.
			myRankValue.text = json.Get ("rank").GetString();
			mRank = json.Get ("rank").GetInt ();
			myScoreValue.text = json.Get ("score").GetString();
			mScore = json.Get ("score").GetInt ();
            // This count comes from the local knapsack for item id 1002, not from the reply.
            myDiamondValue.text = KnapsackManager.GetInstance().GetItemNum(1002).ToString();
			// The timer adds the configured cooldown to this timestamp to get the time until the
			// next free draw.
			freeRemainTime = json.Get ("lastFreeTime").GetLong ();
			// Area names are joined with "、": ["A","B","C"] becomes "A、B、C", and an empty array
			// leaves an empty string.
			areas = string.Empty;
			int areaNamesLength = json.Get ("areaNames").GetLength ();
			for (int i = 0; i < areaNamesLength; i++)
			{
				areas = areas + json.Get ("areaNames").Get (i).GetString ();
				if (i != areaNamesLength - 1)
				{
					areas = areas + "、";
				}
			}
		}

		private void RefreshRanks(JsonValue json)
		{
			JsonValue ranks = json.Get ("ranks");
			// Old rows are purged first, so each reply fully replaces the list instead of adding
			// to it.
			BJUtility.PurgeChildren (rightGrid.gameObject, true, true);
			int ranksLength = 0;
			ranksLength = ranks.GetLength ();
			for (int i = 0; i < ranksLength; i++)
			{
				JsonValue rankJson = ranks.Get (i);
				GameObject go = NGUITools.AddChild (rightGrid.gameObject, rightPreItem);
				UILabel rankLabel = go.transform.Find ("Rank").GetComponent<UILabel> ();
				UILabel nameLabel = go.transform.Find ("Name").GetComponent<UILabel> ();
				UILabel scoreLabel = go.transform.Find ("Score").GetComponent<UILabel> ();
				// Only ranks 1 to 3 get special suffixes and colours; any other value gets rank +
				// "th.", for example 11 gives "11th." and 22 gives "22th.".
				int rank = rankJson.Get ("rank").GetInt();
				string rankStr = string.Empty;
				if (rank == 1)
				{
					rankStr = "1st.";
					rankLabel.color = firstColor;
					nameLabel.color = firstColor;
					scoreLabel.color = firstColor;
				}
				else if (rank == 2)
				{
					rankStr = "2nd.";
					rankLabel.color = secondColor;
					nameLabel.color = secondColor;
					scoreLabel.color = secondColor;
				}
				else if (rank == 3)
				{
					rankStr = "3rd.";
					rankLabel.color = thirdColor;
					nameLabel.color = thirdColor;
					scoreLabel.color = thirdColor;
				}
				else
				{
					rankStr = rank + "th.";
					rankLabel.color = whiteColor;
					nameLabel.color = whiteColor;
					scoreLabel.color = whiteColor;
				}
				rankLabel.text = rankStr;
				// The row shows the area name, a space, then the player name.
				nameLabel.text = rankJson.Get ("areaName").GetString () + " " + rankJson.Get ("name").GetString ();
				scoreLabel.text = rankJson.Get ("score").GetString();
				go.SetActive (true);
			}
			// Asks the grid to lay out the newly added rows.
			rightGrid.repositionNow = true;
		}

		private void InitBaseUI ()
		{
			tryLabel.Refresh ();
			bottomTip.Refresh ();
			freeLabel.text = LanguageManager.GetInstance ().GetText ("free_lucky_draw");
			freeLabel_1.text = LanguageManager.GetInstance ().GetText ("free_lucky_draw");
			buyOneLabel.text = LanguageManager.GetInstance ().GetText ("buy_one_time");
			buyTenLabel.text = LanguageManager.GetInstance ().GetText ("buy_ten_time");
			leftLabel.text = LanguageManager.GetInstance ().GetText ("time_limit_left_label");

            myRankLabel.text = LanguageManager.GetInstance().GetText("my_rank_label");
            myDiamondLabel.text = LanguageManager.GetInstance().GetText("current_diamond_label");
            myScoreLabel.text = LanguageManager.GetInstance().GetText("score_label");
			rightLabel.text = LanguageManager.GetInstance ().GetText ("time_limit_right_label");
			refreshLabel.text = LanguageManager.GetInstance ().GetText ("refresh_label");

			bigTitle.text = LanguageManager.GetInstance ().GetText ("time_limit_big_title_1");
			bigTitle2.text = LanguageManager.GetInstance ().GetText ("time_limit_big_title_2");
			bigTitle3.text = LanguageManager.GetInstance ().GetText ("time_limit_big_title_3");
			bigTitle3Shadow.text = bigTitle3.text;

			remainLabel.text = LanguageManager.GetInstance().GetText("time_remain");
			dayLabel.text = LanguageManager.GetInstance ().GetText ("time_day");
			viewAdditionBtnLabel.text = LanguageManager.GetInstance ().GetText ("time_limit_addition_reward");

			// The texture is loaded by name from the reward type, for example "time_limit_" + type
			// + ".png".
			character.mainTexture = AssetBundleLoad.Instance.LoadObject<Texture> ("time_limit_" + TimeLimitWarriorManager.GetInstance().GetRewardType(), ".png");
			// Reward type 70041 gets a fixed layout: animator off, unit scale, fixed parent
			// position and a 988x815 size.
			if (TimeLimitWarriorManager.GetInstance ().GetRewardType () == 70041)
			{
				character.GetComponent<Animator> ().enabled = false;
				character.transform.localScale = Vector3.one;
				mBehavior.GetCtrl ("CharacterParent").transform.localPosition = new Vector3 (344.8f, -135.6f, 0);
				character.height = 815;
				character.width = 988;
			}
			else
			{
				// Other types use their native pixel size, and the height is capped at 912 with
				// the same ratio: 1000x1824 scales by 0.5 to 500x912.
				character.MakePixelPerfect ();
				if (character.height > 912)
				{
					float scale = 912f / character.height;	
					character.height = (int)(character.height * scale);
					character.width = (int)(character.width * scale);
				}
			}

			// These are the same config costs that BuyOne, BuyTen and OnBuyAgain check against.
			buyOneValue.text = GlobalConfig.GetInstance ().newEidolonEvent1CostInfo.ToString ();
			buyTenValue.text = GlobalConfig.GetInstance ().newEidolonEvent10CostInfo.ToString ();

			// The left reward list is built only here, once per panel.
			RefreshLeftReward ();
		}

		/// <summary>
		/// Each box stands for a score threshold from GetBoxData. A box is claimed if its threshold
		/// is in receivedBoxScore, locked if the threshold is above the current score, and
		/// claimable otherwise. For example, with score 150 and unclaimed boxes 100 and 200, box
		/// 100 shows as claimable and box 200 as locked.
		/// </summary>
		private void RefreshBox()
		{
			// Parses the label text that RefreshPlayerData set, so the score must have arrived
			// first.
			int currentScore = int.Parse (myScoreValue.text);
			// The first call creates the boxes; later calls only switch the sprites on the
			// existing children.
			if (boxParent.transform.childCount == 0)
			{
				foreach (KeyValuePair<int, List<KnapsackItem>> current in TimeLimitWarriorManager.GetInstance().GetBoxData())
				{
					GameObject boxCtrl = NGUITools.AddChild (boxParent, boxItem);
					boxCtrl.SetActive (true);

					UILabel valueLabel = boxCtrl.transform.Find ("box_score").GetComponent<UILabel> ();
					valueLabel.text = current.Key.ToString ();
					// The threshold is stored as the object name so the later refresh loop and
					// OnClickBox can parse it back.
					boxCtrl.name = valueLabel.text;
					if (TimeLimitWarriorManager.GetInstance ().receivedBoxScore.IndexOf (current.Key) >= 0)
					{
						boxCtrl.transform.Find ("baoxiang_unachieve").gameObject.SetActive (false);
						boxCtrl.transform.Find ("baoxiang_achieve").gameObject.SetActive (false);
						boxCtrl.transform.Find ("baoxiang_achieved").gameObject.SetActive (true);
					}
					else if (current.Key > currentScore)
					{
						boxCtrl.transform.Find ("baoxiang_unachieve").gameObject.SetActive (true);
						boxCtrl.transform.Find ("baoxiang_achieve").gameObject.SetActive (false);
						boxCtrl.transform.Find ("baoxiang_achieved").gameObject.SetActive (false);
					}
					else
					{
						boxCtrl.transform.Find ("baoxiang_unachieve").gameObject.SetActive (false);
						boxCtrl.transform.Find ("baoxiang_achieve").gameObject.SetActive (true);
						boxCtrl.transform.Find ("baoxiang_achieved").gameObject.SetActive (false);
					}
					UIEventListener.Get (boxCtrl).onClick = OnClickBox;
				}
				boxParent.GetComponent<UIGrid> ().repositionNow = true;
			}
			else
			{
				// The set of boxes is fixed after the first build; only their state sprites change
				// here.
				for (int i = 0; i < boxParent.transform.childCount; i++)
				{
					GameObject boxCtrl = boxParent.transform.GetChild (i).gameObject;
					int boxValue = int.Parse (boxCtrl.name);
					if (TimeLimitWarriorManager.GetInstance ().receivedBoxScore.IndexOf (boxValue) >= 0)
					{
						boxCtrl.transform.Find ("baoxiang_unachieve").gameObject.SetActive (false);
						boxCtrl.transform.Find ("baoxiang_achieve").gameObject.SetActive (false);
						boxCtrl.transform.Find ("baoxiang_achieved").gameObject.SetActive (true);
					}
					else if (boxValue > currentScore)
					{
						boxCtrl.transform.Find ("baoxiang_unachieve").gameObject.SetActive (true);
						boxCtrl.transform.Find ("baoxiang_achieve").gameObject.SetActive (false);
						boxCtrl.transform.Find ("baoxiang_achieved").gameObject.SetActive (false);
					}
					else
					{
						boxCtrl.transform.Find ("baoxiang_unachieve").gameObject.SetActive (false);
						boxCtrl.transform.Find ("baoxiang_achieve").gameObject.SetActive (true);
						boxCtrl.transform.Find ("baoxiang_achieved").gameObject.SetActive (false);
					}
				}
			}
		}

		/// <summary>
		/// Claimed and locked boxes only show their contents; only a claimable box sends a claim
		/// request.
		/// </summary>
		private void OnClickBox(GameObject go)
		{
			int name = int.Parse (go.name);
			if (TimeLimitWarriorManager.GetInstance ().receivedBoxScore.IndexOf(name) >= 0)
			{
				// GetBoxData is keyed by the threshold parsed from the box name.
				ShowItemsController.Create (null, TimeLimitWarriorManager.GetInstance ().GetBoxData () [name], LanguageManager.GetInstance ().GetText ("box_reward_title"));
			}
			else if (name > int.Parse (myScoreValue.text))
			{
				ShowItemsController.Create (null, TimeLimitWarriorManager.GetInstance ().GetBoxData () [name], LanguageManager.GetInstance ().GetText ("box_reward_title"));
			}
			else
			{
				GetBoxReward (name);
			}
		}

		/// <summary>
		/// isCanClick blocks a second claim while one is pending. On success the threshold is added
		/// to receivedBoxScore locally, so RefreshBox marks the box claimed without fetching again.
		/// </summary>
		private void GetBoxReward (int boxScore)
		{
			if (isCanClick)
			{
				isCanClick = false;
				SocketNetCommand command = new SocketNetCommand (NetProtocol.TIME_LIMIT_ON_GET_BOX, delegate(JsonValue json){
                    TimeLimitWarriorManager.GetInstance().receivedBoxScore.Add(boxScore);
					// The reward in the reply is applied through RewardManager before the boxes
					// are redrawn.
					RewardManager.GetInstance().ProcessCurrency(json, true, false);
					isCanClick = true;
					RefreshBox();
				}, OnFailGet);
				command.AddField ("score", boxScore);
				SocketManager.GetInstance().Send (command);
			}
		}

		/// <summary>
		/// A tip is shown only for sc 2804; every failure re-enables claiming.
		/// </summary>
		private void OnFailGet (JsonValue json)
		{
			int sc = json.Get ("sc").GetInt ();
			if (sc == 2804)
			{
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("activity_no_open_yet"), true);
			}
			isCanClick = true;
		}

		/// <summary>
		/// Adds one row per reward entry. The row's position (sortId) picks one of four text keys,
		/// and the fourth key is used for every entry from the fourth on. Type 1 entries also show
		/// a rank text and a score tip.
		/// </summary>
		private void RefreshLeftReward()
		{
			int sortId = 0;
			foreach (TimeLimitWarriorData data in TimeLimitWarriorManager.GetInstance().GetRewardData ())
			{
				GameObject go = NGUITools.AddChild (leftGrid.gameObject, leftPreItem);
				Transform oneTip = go.transform.Find ("OneTip");
				Transform twoTip = go.transform.Find ("TwoTip");
				Transform threeTip = go.transform.Find ("ThreeTip");

				if (data.type == 1)
				{
					oneTip.gameObject.SetActive (true);
					twoTip.gameObject.SetActive (true);

					BJDebug.LogCG ("data.startValue = " + data.startValue);
					BJDebug.LogCG ("data.endValue = " + data.endValue);
					string scoreStr = string.Empty;
					// A socreLimit of 0 gives an empty string in the score tip.
					if (data.socreLimit != 0)
					{
						scoreStr = data.socreLimit.ToString();
					}
                    twoTip.GetComponent<UILabel>().text = string.Format(LanguageManager.GetInstance().GetText("some_score_tip"), scoreStr);
					// A single rank gets a suffix only for 1 to 3, for example 2 gives "2nd" and 5
					// gives "5". A range such as 4 to 10 gives "4-10".
					if (data.startValue == data.endValue)
					{
						string rankStr = string.Empty;
						if (data.startValue == 1)
						{
							rankStr = "1st";
						}
						else if (data.startValue == 2)
						{
							rankStr = "2nd";
						}
						else if (data.startValue == 3)
						{
							rankStr = "3rd";
						}
						else
						{
							rankStr = data.startValue.ToString ();
						}
						oneTip.GetComponent<UILabel> ().text = rankStr;
					}
					else
					{
						oneTip.GetComponent<UILabel> ().text = data.startValue + "-" + data.endValue;
					}
				}

				if (sortId == 0)
				{
                    threeTip.GetComponent<UILabel>().text = string.Format(LanguageManager.GetInstance().GetText("time_limit_eidolon_1_reward"), EidolonManager.GetInstance().GetEidolonConfig(TimeLimitWarriorManager.GetInstance().GetRewardType()).GetEidolonTitle());
				}
                else if (sortId == 1)
				{
                    threeTip.GetComponent<UILabel>().text = string.Format(LanguageManager.GetInstance().GetText("time_limit_eidolon_2_reward"), EidolonManager.GetInstance().GetEidolonConfig(TimeLimitWarriorManager.GetInstance().GetRewardType()).GetEidolonTitle());
				}
                else if (sortId == 2)
				{
                    threeTip.GetComponent<UILabel>().text = string.Format(LanguageManager.GetInstance().GetText("time_limit_eidolon_3_reward"), EidolonManager.GetInstance().GetEidolonConfig(TimeLimitWarriorManager.GetInstance().GetRewardType()).GetEidolonTitle());
				}
				else
				{
                    // The fourth key also takes the first reward item's offset, so these entries
                    // need at least one reward item.
                    threeTip.GetComponent<UILabel>().text = string.Format(LanguageManager.GetInstance().GetText("time_limit_eidolon_4_reward"), EidolonManager.GetInstance().GetEidolonConfig(TimeLimitWarriorManager.GetInstance().GetRewardType()).GetEidolonTitle(), data.reward.GetItems()[0].GetOffset());
				}
				sortId++;
			}
			// The template is hidden after cloning, so only the copies stay in the grid.
			leftPreItem.SetActive (false);
			leftGrid.repositionNow = true;
		}

		private void InitTimer()
		{
			remainTime = TimeLimitWarriorManager.GetInstance().GetEndTime ();
			freeRemainTime = -1;
			// The Timer is attached to the behaviour's GameObject and drives RefreshTime.
			Timer.Create (mBehavior.gameObject, RefreshTime).StartTimer ();
		}

		private void BindEvent()
		{
			UIEventListener.Get (detailBtn).onClick = OnDetail;
			UIEventListener.Get (viewAdditionBtn).onClick = OnViewAddition;
			UIEventListener.Get (tryPlayBtn).onClick = OnTryPlay;
			UIEventListener.Get (freeBtn).onClick = OnFree;
			UIEventListener.Get (buyOneBtn).onClick = BuyOne;
			UIEventListener.Get (buyTenBtn).onClick = BuyTen;
			UIEventListener.Get (rightRefreshBtn).onClick = OnRefresh;
		}

		/// <summary>
		/// Shows the event countdown as days plus HH:MM:SS, so 93784 seconds shows as "1" and
		/// "02:03:04". Once the end time has passed it shows "0" and the ended text.
		/// </summary>
		private void RefreshTime(float noUse)
		{
			if (remainTime - GameManager.GetInstance ().GetCurrentTime () > 0)
			{
				long tempTime = remainTime - GameManager.GetInstance ().GetCurrentTime ();
				TimeSpan sTimeSpan = TimeSpan.FromSeconds (tempTime);
				endDays.text = sTimeSpan.Days.ToString ();
				endTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", sTimeSpan.Hours, sTimeSpan.Minutes, sTimeSpan.Seconds);
			}
			else
			{
				endDays.text = "0";
				endTime.text = LanguageManager.GetInstance ().GetText ("activity_state_2");
			}

			// -1 means no server data yet, so the free countdown stays hidden.
			if (freeRemainTime != -1)
			{
				freeTime.gameObject.SetActive (true);
				// Remaining cooldown = last free time + configured cooldown - now.
				realRemainTime = freeRemainTime + GlobalConfig.GetInstance ().GetNewEidolonEventFreeTimeCd () - GameManager.GetInstance ().GetCurrentTime();
				if (realRemainTime > 0)
				{
					TimeSpan sTimeSpan = TimeSpan.FromSeconds (realRemainTime);
					// Days are folded into the hours here, so 90061 seconds shows as "25:01:01".
					freeTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", sTimeSpan.Hours + 24 * sTimeSpan.Days, sTimeSpan.Minutes, sTimeSpan.Seconds);
					freeBtn.GetComponent<UISprite> ().spriteName = "common_xinhui_1";
					freeLabel.gameObject.SetActive (false);
					freeLabel_1.gameObject.SetActive (true);
					// While the cooldown runs the free button's collider is off, so OnFree cannot
					// be clicked; it is enabled again once realRemainTime reaches 0 or less.
					freeBtn.GetComponent<BoxCollider> ().enabled = false;
				}
				else
				{
					freeTime.text = LanguageManager.GetInstance().GetText("summon_free_tip");
					freeBtn.GetComponent<UISprite> ().spriteName = "common_xinhuang";
					freeLabel.gameObject.SetActive (true);
					freeLabel_1.gameObject.SetActive (false);
					freeBtn.GetComponent<BoxCollider> ().enabled = true;
				}
			}
			else
			{
				freeTime.gameObject.SetActive (false);
			}
		}

		private void OnDetail(GameObject noUse)
		{
			string desc = LanguageManager.GetInstance().GetText("timeLimit_warrio_explain_desc");
			// Opens the explanation popup with the values cached from the last reply.
			TimeLimitExplainCtr.Create (mRank, mScore, areas, desc);
		}

		private void OnViewAddition(GameObject noUse)
		{
			TimeLimitAddedController.Create (TimeLimitWarriorManager.GetInstance ().GetAdditionReward ());
		}

		private void OnTryPlay(GameObject noUse)
		{
            TryBattleSceneHandler.SendBattle(TimeLimitWarriorManager.GetInstance().GetRewardType());
		}

		/// <summary>
		/// Only checks that the event is open; the cooldown is enforced by the disabled collider.
		/// index is set before sending so the reply handlers know this was a free draw.
		/// </summary>
		private void OnFree(GameObject noUse)
		{
			if (TimeLimitWarriorManager.GetInstance ().IsActiveOpen ())
			{
				index = 0;
				SocketNetCommand command = new SocketNetCommand (mBehavior, NetProtocol.TIME_LIMIT_ON_BUY_OPRATION, RefreshRewardInfo, RefreshRewardFail);
				command.AddField ("num", 1);
				command.AddField ("isFree", 1);
				SocketManager.GetInstance().Send (command);
			}
			else
			{
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("activity_no_open_yet"), true);
			}
		}

		/// <summary>
		/// Checks the single-draw cost with IsDiamondEnough before sending num 1 and isFree 0.
		/// </summary>
		private void BuyOne(GameObject noUse)
		{
			if (TimeLimitWarriorManager.GetInstance ().IsActiveOpen ())
			{
			if (KnapsackManager.GetInstance().IsDiamondEnough(GlobalConfig.GetInstance().newEidolonEvent1CostInfo))
				{
					index = 1;
					SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.TIME_LIMIT_ON_BUY_OPRATION, RefreshRewardInfo, RefreshRewardFail);
					command.AddField("num", 1);
					command.AddField("isFree", 0);
					SocketManager.GetInstance().Send (command);
				}
				else
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("knapsack_item_1002_not_enough_tip"), true);
				}
			}
			else
			{
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("activity_no_open_yet"), true);
			}
		}

		/// <summary>
		/// Same as BuyOne, but checks the ten-draw cost and sends num 10.
		/// </summary>
		private void BuyTen(GameObject noUse)
		{
			if (TimeLimitWarriorManager.GetInstance ().IsActiveOpen ())
			{
			if (KnapsackManager.GetInstance().IsDiamondEnough(GlobalConfig.GetInstance().newEidolonEvent10CostInfo))
				{
					index = 2;
					SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.TIME_LIMIT_ON_BUY_OPRATION, RefreshRewardInfo, RefreshRewardFail);
					command.AddField("num", 10);
					command.AddField("isFree", 0);
					SocketManager.GetInstance().Send (command);
				}
				else
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("knapsack_item_1002_not_enough_tip"), true);
				}
			}
			else
			{
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("activity_no_open_yet"), true);
			}
		}

		/// <summary>
		/// Starts the cooldown before calling NetInit, so another refresh click does nothing until
		/// the coroutine clears canRefresh.
		/// </summary>
		private void OnRefresh(GameObject noUse)
		{
			if (TimeLimitWarriorManager.GetInstance ().IsActiveOpen ())
			{
			if (canRefresh)
				{
					canRefresh = false;
					mBehavior.StartCoroutine (OnDelayResetRefresh ());
					NetInit ();
				}
			}
			else
			{
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("activity_no_open_yet"), true);
			}
		}

		/// <summary>
		/// Disables and greys the refresh button, then counts down newEidolonEventRefreshCd seconds
		/// as MM:SS, so 90 shows "01:30" first and "00:01" last. If the value is 0 or less the loop
		/// is skipped and the button is enabled at once.
		/// </summary>
		IEnumerator OnDelayResetRefresh()
		{
			int delayTime = GlobalConfig.GetInstance ().newEidolonEventRefreshCd;
			rightRefreshBtn.GetComponent<BoxCollider> ().enabled = false;
			rightRefreshBtn.GetComponent<UISprite> ().color = new Color32 (128, 128, 128, 255);
			refreshWaitTime.gameObject.SetActive (true);
			for(int i = 0; i < delayTime; i++)
			{
				int time = delayTime - i;
				TimeSpan sTimeSpan = TimeSpan.FromSeconds(time);
				refreshWaitTime.text = string.Format("{0:D2}:{1:D2}", sTimeSpan.Minutes, sTimeSpan.Seconds);
				yield return new WaitForSeconds(1f);
			}
			rightRefreshBtn.GetComponent<BoxCollider> ().enabled = true;
			rightRefreshBtn.GetComponent<UISprite> ().color = whiteColor;
			refreshWaitTime.gameObject.SetActive (false);
			canRefresh = true;
		}

		/// <summary>
		/// For a free draw, sends a "notif_ui" broadcast with 10070 and false. The same reply then
		/// refreshes the panel data and opens the draw result.
		/// </summary>
		private void RefreshRewardInfo(JsonValue json)
		{
			if (index == 0)
			{
				EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10070, false);
			}
			RefreshInfo (json);
			OnRefreshReward (json);
		}

		/// <summary>
		/// Shows a tip only for sc 1047 or 2804; other codes show nothing, and index keeps its
		/// value.
		/// </summary>
		private void RefreshRewardFail(JsonValue json)
		{
			if (json.Get ("sc").GetInt () == 1047)
			{
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("free_count_no_enough"), true);
			}
			if (json.Get ("sc").GetInt () == 2804)
			{
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("activity_no_open_yet"), true);
			}
		}

		/// <summary>
		/// The single result window; it is reused while open and cleared when OnBuyAgain gets
		/// isClose true.
		/// </summary>
		private TimeLimitLotteryController timeLimitCtrl;
		/// <summary>
		/// Builds the summon result from the reply, attaches extraRewardInfo when present, then
		/// either creates the result window or refreshes the open one.
		/// </summary>
		private void OnRefreshReward (JsonValue json)
		{
			SummonReward summon = new SummonReward (json);
			summon.AddSummonReward ();
			JsonValue exist = json.Get ("addExistEidolons");
			if (!json.Get("extraRewardInfo").IsNull ())
			{
				summon.SetBuyReward (RewardInfo.CreateRewardInfo (json.Get ("extraRewardInfo")));
			}
			if (timeLimitCtrl == null)
			{
				timeLimitCtrl = TimeLimitLotteryController.Create (summon, exist, OnBuyAgain);
			}
			else
			{
				timeLimitCtrl.Refresh (summon, exist, OnBuyAgain);
			}
		}

		/// <summary>
		/// Callback from the result window. Closing drops the reference so the next draw creates a
		/// new window; otherwise the last draw type in index is repeated. A repeated free draw is
		/// refused while realRemainTime &gt; 0.
		/// </summary>
		private void OnBuyAgain(bool isClose)
		{
			if (isClose)
			{
				timeLimitCtrl = null;
			}
			else
			{
				int summonTime = 1;
				// This local shadows the freeTime label field inside this method.
				int freeTime = 1;
				int moneyCost = 0;
				if (index == 0)
				{
					if (realRemainTime > 0)
					{
						WeakTipController.Create (LanguageManager.GetInstance ().GetText ("free_count_no_enough"), true);
						return;
					}
					summonTime = 1;
					freeTime = 1;
				}
				else if (index == 1)
				{
					summonTime = 1;
					freeTime = 0;
					moneyCost = GlobalConfig.GetInstance ().newEidolonEvent1CostInfo;
				}
				else if (index == 2)
				{
					summonTime = 10;
					freeTime = 0;
					moneyCost = GlobalConfig.GetInstance().newEidolonEvent10CostInfo;
				}
				// A free repeat keeps moneyCost at 0, so this check is done with a zero cost.
				if (!KnapsackManager.GetInstance ().IsDiamondEnough (moneyCost))
				{
					WeakTipController.Create (LanguageManager.GetInstance ().GetText ("knapsack_item_1002_not_enough_tip"), true);
					return;
				}

				SocketNetCommand command = new SocketNetCommand (mBehavior, NetProtocol.TIME_LIMIT_ON_BUY_OPRATION, RefreshRewardInfo, RefreshRewardFail);
				command.AddField ("num", summonTime);
				command.AddField ("isFree", freeTime);
				SocketManager.GetInstance().Send (command);
			}
		}
	}

	/// <summary>
	/// One reward row from config: a type, a target range, a score limit and a reward. Init reads
	/// rewardInfo as a JSON string, converts it with JsonUtility.ToObjectFromJS and passes the
	/// result to RewardInfo.InitRewardInfo.
	/// </summary>
	public class TimeLimitWarriorData
	{
		public int type;
		public int startValue;
		public int endValue;
		public int socreLimit;
		public RewardInfo reward;

		public TimeLimitWarriorData ()
		{
		}

		public void Init (JsonValue json)
		{
			// RefreshLeftReward only shows the rank range and score tip when type is 1.
			type = json.Get ("type").GetInt ();
			startValue = json.Get ("targetStart").GetInt ();
			endValue = json.Get ("targetEnd").GetInt();
			socreLimit = json.Get ("scoreLimit").GetInt ();
			reward = new RewardInfo();
			reward.InitRewardInfo(JsonUtility.ToObjectFromJS(json.Get("rewardInfo").GetString()));
		}
	}
}
