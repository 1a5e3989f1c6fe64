/*
 * Holds the robbing and convoy state as a single instance, replaced whenever a new manager is
 * constructed. Init loads the reward-convoy config table and registers listeners.
 * SendLoadRobMapCommand asks the server for the map. LoadRobMapSuccess rebuilds every RobInfo,
 * works out each convoy's track slot in the range 0–29, starts the player's own countdown and then
 * calls the stored callback. The counters it fills are combined with GlobalConfig limits in the
 * getters that work out remaining attempts, purchase cost and whether to show a notification. The
 * battle record is saved per player, and the file keeps the newest 20 entries.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace Base
{
	public class RobManager : IBaseManager
	{
		private const string GAME_CONFIG_REWARD_CONVOY_PATH = "GameConfigRewardConvoy"; //配置

		private const string ROB_RECORD_LOG = "RobRecordLog";
		const string LOG_ROOT = "Log";

		const int POSITON_DOWN = 0;
		const int POSITON_UP = 29;

        private Dictionary<int, RobStartConfig> mRobStartConfig = new Dictionary<int, RobStartConfig>(); //劫貨配置

        private Dictionary<string, RobInfo> mRobInfo = new Dictionary<string, RobInfo>();//劫貨信息

        private int mConvoyedCount; //被劫镖数量
        private int mPillagedCount; //被打劫次数

        private int mCurrentType; //當前劫貨的類型，可打劫的類型，若有押鏢，則為押鏢類型，無則0

		private int mBoughtPillageCount; //購買的打劫次數

		private bool mIsRobGo; //是否劫货中
		private int mMyRobTime; //劫货时间

		/// <summary>
		/// -1 means no dragon has been chosen, so GetRobDragonId falls back to the default attack
		/// team.
		/// </summary>
		private int mDragId = -1;

		private System.Collections.Generic.List<int> mTeamList;
		//设置劫镖车队以及神灵ID
		public void SetRobTeam(JsonValue teamJson)
		{
			// A null argument clears the team, and TryGetRobTeam then reports false until a new
			// array is set.
			if (teamJson == null)
			{
				mTeamList = null;
				return;
			}
			mTeamList = new System.Collections.Generic.List<int>();

			for (int i = 0; i < teamJson.GetLength(); ++i)
				mTeamList.Add(teamJson.Get(i).GetInt());
		}

		public bool TryGetRobTeam(out System.Collections.Generic.List<int> robTeam)
		{
			robTeam = mTeamList;
			if (robTeam == null)
				return false;
			return true;
		}

		public void SetRobDragonId(int val) { mDragId = val; }

		/// <summary>
		/// While no id has been set, the dragon comes from the embattle default attack team on each
		/// call, and nothing is cached.
		/// </summary>
		public int GetRobDragonId() {
			if (mDragId == -1) {
				int defaultTeam = EmbattleManager.GetInstance().GetEmbattleInfo().GetDefauleAttackTeam();
				int dragonId = EmbattleManager.GetInstance().GetEmbattleInfo().GetDragonId(defaultTeam);
				return dragonId;
			}
			return mDragId;
		}

		private LSharpBehavior mBehavior;
		private Timer mTimer;

		private int mMyPosition = -1;
		private int mPositionTwoForwardHas = 1;
		private int mPositionTwoBackHas = 1;
		/// <summary>
		/// Constructing a manager replaces the static instance, and the previous one is sent
		/// through Destroy first.
		/// </summary>
		public RobManager(LSharpBehavior behaviour)
		{
			if (instance_ != null)
			{
				instance_.Destroy();
			}

			instance_ = this;

			mBehavior = behaviour;
		}

		public static RobManager GetInstance()
		{
			return instance_;
		}
		
		void Destroy()
		{
		}

		JsonValue teamInfo;
		JsonValue robTeam;
		int mPointTime;
		private bool mRobIsShowTip;
		private bool mRobIsShowRewardTip;

		/// <summary>
		/// Yields once, after the config is loaded and the "fetch_player_info" listener is
		/// registered.
		/// </summary>
		public IEnumerator Init()
		{
			MonitorManager.GetInstance().Add(this);
			EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
			LoadRobStartConfig();

			yield return 1;
		}
		
		public void Clear()
		{
			MonitorManager.GetInstance().Remove(this);
		}
		
		public void NetLoadInfo(JsonValue userJson)
		{
			teamInfo = userJson.Get("teamInfo").Get("attackTeams").Get(0);
		}

		/// <summary>
		/// A null, JSON-null or empty array is ignored, so the last non-empty team is kept.
		/// </summary>
		public void SetRobTeamInfo(JsonValue teamInfo)
		{
			if (teamInfo != null && !JsonUtility.IsNull(teamInfo) && teamInfo.GetLength() != 0)
				robTeam = teamInfo;
		}

		/// <summary>
		/// Falls back to the current attack team when no rob team has been stored.
		/// </summary>
		public JsonValue GetRobTeamInfo()
		{
			if (robTeam != null && !JsonUtility.IsNull(robTeam) && robTeam.GetLength() != 0)
				return robTeam;
			return GetTeamInfo();
		}

		/// <summary>
		/// Rebuilds the array from PlayerInfo's current attack team and also overwrites the
		/// teamInfo field set by NetLoadInfo.
		/// </summary>
		public JsonValue GetTeamInfo()
		{
			JsonValue teamInfo = JsonValue.Array();
				for(int i=0;i<PlayerInfo.GetInstance().GetAttackInfo().GetCurAttackTeam().Length;i++)
				{
					teamInfo.Add(PlayerInfo.GetInstance().GetAttackInfo().GetCurAttackTeam()[i]);	
				}

			return this.teamInfo = teamInfo;
		}

		System.Collections.Generic.List<int> dragonIds = new System.Collections.Generic.List<int>();

		/// <summary>
		/// Returns 0 for any index while the list is empty. Otherwise the index must be within the
		/// list.
		/// </summary>
		public int GetDragonId(int index)
		{
			if(dragonIds.Count>0)
			{
				return dragonIds[index];
			}
			return 0;
		}

		/// <summary>
		/// The callback is kept in mFun and called at the end of LoadRobMapSuccess. A later send
		/// replaces a callback that has not run yet.
		/// </summary>
		public void SendLoadRobMapCommand(SystemDelegate.VoidDelegate fun = null)
		{
			mFun = fun;
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ROB_MAP_INFO, LoadRobMapSuccess, LoadRobMapFail);
			SocketManager.GetInstance().Send(cmd);
		}

		private int mPositionTwoForward;
		private int mPositionTwoBack;
		private bool isPositionTwo = false;
		private SystemDelegate.VoidDelegate mFun;

		/// <summary>
		/// All map state is reset first, so every response rebuilds the positions and slot budgets
		/// from scratch.
		/// </summary>
		private void LoadRobMapSuccess(JsonValue json)
		{
			if (mRobInfo != null)
			{
				mRobInfo.Clear();
			}
			
			if (mRobPosition != null)
			{
				mRobPosition.Clear();
			}
			isPositionTwo = false;
			mMyPosition = -1;
			mPositionTwoForward = 0;
			mPositionTwoBack = 0;
			mPositionTwoForwardHas = 1;
			mPositionTwoBackHas = 1;
			mConvoyedCount = json.Get("convoyedCount").GetInt();
			mPillagedCount = json.Get("pillagedCount").GetInt();
			mBoughtPillageCount = json.Get("boughtPillageCount").GetInt();
			JsonValue arr = json.Get("convoyInfo");

			// The convoy tip shows only while fewer convoys have been done than
			// playerConvoyMaxCount.
			mRobIsShowTip = mConvoyedCount < GetPlayerConvoyMaxCount();
			//每个劫镖配置
			mPointTime = GetConvoyOnceNeedTime() / 30;


			// mPointTime is the number of elapsed-time units per track step, with
			// convoyOnceNeedTime split over 30 steps and a floor of 1. Example: 60 gives 2, and 20
			// gives 0, which is raised to 1.
			if(mPointTime<=0)
			{
				mPointTime = 1;
			}

			for (int i = 0; i < arr.GetLength(); ++i)
			{
				RobInfo info = new RobInfo();
				// The second argument is tc minus beginTime, divided by 60 with integer division.
				info.InitRob(arr.Get(i), (json.Get("tc").GetInt() - arr.Get(i).Get("beginTime").GetInt()) / 60);

				// Only the player's own convoy that has already started drives the countdown.
				// Entries up to the player's own reset it to 0; the ones after it leave it, so with
				// no own convoy it is 0.
				if (info.GetGpId() == PlayerInfo.GetInstance().GetGpId() && json.Get("tc").GetInt() >= arr.Get(i).Get("beginTime").GetInt())
				{
					mIsRobGo = true;
				
					// The remaining time is the full duration, scaled by 60 to match the
					// tc−beginTime difference, minus the time elapsed, with a floor of 0. Example:
					// a need time of 60 and an elapsed 1000 give 3600−1000 = 2600. InitTimer only
					// starts a countdown when this is above 0.
					int robTime = GetConvoyOnceNeedTime() *60 - (json.Get("tc").GetInt() - arr.Get(i).Get("beginTime").GetInt()) < 0 ? 0 : GetConvoyOnceNeedTime() *60 - (json.Get("tc").GetInt() - arr.Get(i).Get("beginTime").GetInt());

					SettMyRobTime(robTime);
					
					InitTimer();
				}
				else if (!mRobPosition.ContainsKey(PlayerInfo.GetInstance().GetGpId()))
				{
					SettMyRobTime(0);
				}

				// The raw slot is (timeGo+1)/mPointTime, clamped to 0–29. Example: timeGo 9 with
				// mPointTime 2 gives 5, and timeGo 100 gives 50, which becomes 29.
				if (((info.GetTimeGo()+1) / mPointTime) > POSITON_UP)
				{
					info.SetPositionNow(POSITON_UP);
					mRobPosition[info.GetGpId()] = POSITON_UP;
				}else if (((info.GetTimeGo()+1) / mPointTime) <= 0)
				{
					info.SetPositionNow(0);
					mRobPosition[info.GetGpId()] = 0;
				}else 
				{
					info.SetPositionNow((info.GetTimeGo()+1) / mPointTime);
					mRobPosition[info.GetGpId()] = (info.GetTimeGo()+1) / mPointTime;
				}
				mRobInfo[info.GetGpId()] = info;
			}

			mRobPositionList.Clear();
			mRobPositionListTwo.Clear();
			if (mRobPosition.Count > 0)
			{
				// With your own convoy at slot 12, there are (29−12)/4 = 4 spaces four apart ahead
				// of you and 12/4 = 3 behind you. With no own convoy you count as slot 0, with 7
				// spaces ahead and none behind.
				if (mRobPosition.ContainsKey(PlayerInfo.GetInstance().GetGpId()))
				{
					mPositionTwoForward = (POSITON_UP - mRobPosition[PlayerInfo.GetInstance().GetGpId()]) /4;
					mPositionTwoBack = mRobPosition[PlayerInfo.GetInstance().GetGpId()] /4;
					mMyPosition = mRobPosition[PlayerInfo.GetInstance().GetGpId()];
				}else
				{
					mPositionTwoForward = 7;
					mPositionTwoBack = 0;
					mMyPosition = 0;
				}
				Dictionary<string, int>.KeyCollection keys = mRobPosition.Keys;
				// Only the other convoys are moved into the four-apart slots. Your own RobInfo
				// keeps its raw slot, and the others take the free spaces in dictionary
				// enumeration order.
				foreach (string id in keys)
				{
					if(id != PlayerInfo.GetInstance().GetGpId())
					{
						GetRobInfoByGpid(id).SetPositionNow(SortTwo(mRobPosition[id]));
					}
				}
			}

			// Runs after every position has been settled, so the callback sees the finished map.
			if (mFun != null)
			{
				mFun();
			}

			EidolonGrappleManager.GetInstance().CheckHasNotif();
		}

		/// <summary>
		/// With mMyPosition at 12, successive positions at or above 12 become 16, 20, 24 and 28,
		/// and positions at or below it become 8, 4 and 0. Once a side's budget is used up, the
		/// position stays unchanged. A position equal to your own goes ahead first.
		/// </summary>
		private int SortTwo(int position)
		{
			if (position >= mMyPosition && mPositionTwoForward > 0)
			{
				position = mMyPosition + 4 * mPositionTwoForwardHas;
				mPositionTwoForward --;
				mPositionTwoForwardHas ++;
				
			}else if (position <= mMyPosition && mPositionTwoBack > 0)
			{
				position = mMyPosition - 4 * mPositionTwoBackHas;
				mPositionTwoBack --;
				mPositionTwoBackHas ++;
			}
			mRobPositionListTwo.Add(position);
			mRobPositionListTwo.Sort();
			return position;
		}

		/// <summary>
		/// Moves a position so that it sits four away from each entry already in the list. Each
		/// later entry is compared with the position as already moved, and the result is added to
		/// the list.
		/// </summary>
		private int Sort(int position)
		{
			int pos = 0;
			int mr = 0;
			for (int i = 0; i < mRobPositionList.Count; i++)
			{
				//正算
				if ((position - mRobPositionList[i]) <= 3 && (position - mRobPositionList[i]) >=0)
				{
					mr = 4 - (position - mRobPositionList[i]);
					pos = 1;
					// Example: 28 is 1 above an entry at 27, so mr is 3 and 28+3 = 31 is past 29.
					// mr then becomes 7, and the position moves down to 21.
					if (position + mr > POSITON_UP)
					{
						mr += 4;
						pos = -1;
					}
					if (pos == 1)
					{
						position += mr;
					}else if (pos == -1)
					{
						position -= mr;
					}
					
				}else if ((position - mRobPositionList[i]) <= 0 && (position - mRobPositionList[i]) >=-3)
				{
					//倒算
					mr = 4 + (position - mRobPositionList[i]);
					pos = -1;
					// Example: 1 is 2 below an entry at 3, so mr is 2 and 1−2 is negative. mr then
					// becomes 6, and the position moves up to 7.
					if (position - mr < 0)
					{
						mr = 4 + mr;
						pos = 1;
					}
					if (pos == 1)
					{
						position += mr;
					}else if (pos == -1)
					{
						position -= mr;
					}
					
				}
			}
			mRobPositionList.Add(position);

			mRobPositionList.Sort();
			return position;
		}


		private void LoadRobMapFail(JsonValue json)
		{

		}

		public Dictionary<string,RobInfo> GetRobInfo()
		{
			return mRobInfo;
		}

		public RobInfo GetRobInfoByGpid(string gpid)
		{
			if (mRobInfo != null)
			{
				return mRobInfo.ContainsKey(gpid) ? mRobInfo[gpid] : null;
			}

			return null;
		}

		private void LoadRobStartConfig()
		{
			if (mRobStartConfig != null)
			{
				mRobStartConfig.Clear();
			}

			JsonValue json = BJUtility.LoadJsonConfig(GAME_CONFIG_REWARD_CONVOY_PATH).Get("root");
			for (int i = 0; i < json.GetLength(); i++)
			{
				RobStartConfig item = new RobStartConfig(json.Get(i));
				// The key packs the type and the end level together. Example: type 2 with end
				// level 45 gives 245.
				mRobStartConfig[item.GetType() * 100 + item.GetEndLevel()] = item;
			}
		}

		public Dictionary<int,RobStartConfig> GetRobStartConfig()
		{
			return mRobStartConfig;
		}

		/// <summary>
		/// Returns the first config, in dictionary enumeration order, whose type-and-level is at
		/// least the hero level plus type×100, or null when none is.
		/// </summary>
		public RobStartConfig GetRobStartConfigByType(int type)
		{
			foreach (var value in mRobStartConfig.Values)
			{
				if (HeroManager.GetInstance().GetHeroInfo().GetLevel() + type * 100<= value.GetTypeAndLevel())
				{
					return mRobStartConfig[value.GetTypeAndLevel()];
				}

			}
			return null;
		}

		public int GetConvoyedCount()
		{
			return mConvoyedCount;
		}

		public void SetConvoyedCount(int counts)
		{
			mConvoyedCount = counts;
		}

		/// <summary>
		/// Remaining attempts are the maximum minus the attempts used plus the attempts bought.
		/// Example: 5 − 3 + 1 = 3.
		/// </summary>
		public int GetPillagedCountLast()
		{
            return GetPlayerPillageMaxCount() - mPillagedCount + GetBoughtPillageCount();
		}

		public int GetPillagedCount ()
		{
			return mPillagedCount;
		}

		public void SetPillagedCount(int counts)
		{
			mPillagedCount = counts;
		}

		public bool GetIsRobGo()
		{
			return mIsRobGo;
		}

		public void SetIsRobGo(bool robGo)
		{
			mIsRobGo = robGo;
		}

		public int GetCurrentType()
		{
			return mCurrentType;
		}

		public void SetCurrentType(int type)
		{
			mCurrentType = type;
		}

		public int GetMyRobTime()
		{
			return mMyRobTime;
		}

		public void SettMyRobTime(int time)
		{
			mMyRobTime = time;
		}

		/// <summary>
		/// A timer is created only when none exists, so reloading the map while a countdown is
		/// running does not start a second one.
		/// </summary>
		private void InitTimer()
		{
			if (mMyRobTime > 0)
			{
				if (mTimer == null)
				{
					mTimer = Timer.Create(mBehavior.gameObject, RefreshFullTime);
					mTimer.StartTimer();
				}
			}
			else
			{
				if (mTimer)
				{
					mTimer.StopTimer();
				}
				mTimer = null;
			}
		}

		/// <summary>
		/// Each tick takes one from mMyRobTime, and the timer stops and is released when the count
		/// reaches 0.
		/// </summary>
		private void RefreshFullTime(float time)
		{
			mMyRobTime--;
			if (mMyRobTime <= 0)
			{
				mTimer.StopTimer();
				mTimer = null;
				mMyRobTime = 0;
				return;
			}
		}

		public void SetBoughtPillageCount(int count)
		{
			mBoughtPillageCount = count;
		}

		public int GetBoughtPillageCount()
		{
			return mBoughtPillageCount;
		}

		public int GetPlayerConvoyMaxCount()
		{
			return GlobalConfig.GetInstance().GetGameIntByKey("playerConvoyMaxCount", 0);
		}

		public int GetPlayerPillageMaxCount()
		{
			return GlobalConfig.GetInstance().GetGameIntByKey("playerPillageMaxCount", 0);
		}

		public int GetRefreshConvoyRewardCoinCost()
		{
			return GlobalConfig.GetInstance().GetGameIntByKey("refreshConvoyRewardMoneyCost", 0);
		}

		public int GetBuyConvoyRewardMoneyCost()
		{
			return GlobalConfig.GetInstance().GetGameIntByKey("buyConvoyRewardMoneyCost", 0);
		}

		public int GetConvoyOnceNeedTime()
		{
			return GlobalConfig.GetInstance().GetGameIntByKey("convoyOnceNeedTime", 0);
		}

		public int GetPillageConvoyRewardPercent()
		{
			return GlobalConfig.GetInstance().GetGameIntByKey("pillageConvoyRewardPercent", 0);
		}

		public int GetSpeedUpRevConvoyRewardTimeMoneyCost()
		{
			return GlobalConfig.GetInstance().GetGameIntByKey("speedUpRevConvoyRewardTimeMoneyCost", 0);
		}

		public int GetBuyPillageCountMoneyCost()
		{
			int[] cost;
			int buyCount = mBoughtPillageCount;
			cost = GlobalConfig.GetInstance().GetGameIntArrayByKey("buyPillageCountMoneyCost");

			// The price is indexed by the number bought so far and stays at the last price once
			// that number runs past the end. Example: prices [10,20,50] with 5 bought cost 50.
			if (buyCount >= cost.Length)
			{
				return cost[cost.Length - 1];
			}
			else
			{
				return cost[buyCount];
			}
		}

		public int GetSpeedUpRevConvoyRewardTimeUnit()
		{
			return GlobalConfig.GetInstance().GetGameIntByKey("speedUpRevConvoyRewardTimeUnit", 0);
		}

		public JsonValue LoadRobRecord()
		{
			string fileName = ROB_RECORD_LOG + PlayerInfo.GetInstance().GetGpId();
			
			JsonValue json = BJUtility.LoadBattleLog(fileName);
			
			if (json != null)
			{
				// Returns the "Log" root: its "logInfo" array and its "lastLogTime".
				json = json.Get(LOG_ROOT);
			}
			
			return json;
		}
		
		/// <summary>
		/// The old file is read before it is removed, so the old entries can be merged into the new
		/// file.
		/// </summary>
		public void SaveRobRecord(JsonValue jsonData)
		{
			string fileName = ROB_RECORD_LOG + PlayerInfo.GetInstance().GetGpId();
			
			JsonValue oldJson = LoadRobRecord();
			
			BJUtility.RemoveBattleLog(fileName);
			
			JsonValue oldValue = null;
			
			JsonValue json = new JsonValue();
			JsonValue log = new JsonValue();
			JsonValue newValue;
			
			JsonValue jsonValues = JsonValue.Array();
			
			if (oldJson != null)
			{
				oldValue = oldJson.Get("logInfo");
			}
			
			long tc = jsonData.Get("tc").GetLong();
			
			newValue = jsonData.Get("logInfo");
			
			// With no old log, the server's array is saved as it is.
			if (oldValue == null)
			{
				jsonValues = newValue;
			}
			else
			{
				int oldLength = oldValue.GetLength();
				int newLength = newValue.GetLength();
				for (int i = 0; i < newLength; i++)
				{
					jsonValues.Add(newValue.Get(i));
				}
				
				// New entries come first, and old ones are appended until there are 20 in total.
				// Example: 5 new and 30 old keep 5 + 15. With 20 or more new entries no old ones
				// are kept, and the new ones are not trimmed.
				for (int i = 0; i < 20 - newLength; i++)
				{
					if (oldLength <= i)
					{
						break;
					}
					jsonValues.Add(oldValue.Get(i));
				}
			}
			
			log.Add("logInfo", jsonValues);
			log.Add("lastLogTime", tc);
			
			json.Add(LOG_ROOT, log);
			
			BJUtility.SaveBattleLog(fileName, json);
		}

		public void SetRobIsShowTip(bool isShow)
		{
			mRobIsShowTip = isShow;
		}

		public bool GetRobIsShowTip()
		{
			return mRobIsShowTip;
		}

		public void SetRobIsShowRewardTip(bool isShow)
		{
			mRobIsShowRewardTip = isShow;
		}

		public bool GetRobIsShowRewardTip()
		{
			return mRobIsShowRewardTip;
		}

		/// <summary>
		/// A navigation step that exists but whose condition is not yet met suppresses the tip
		/// entirely.
		/// </summary>
		public bool GetRobIsTip() {
			NavigationStepData guideData = NavigationDataManager.instance.GetNavPathConfig(10094);
			if(guideData != null && GuideCondition.IsFulfil(guideData.conditionConfig, false) == false){
				return false;
			}
			// While your own countdown is running, only the reward tip counts. Otherwise either
			// tip is enough.
			if (mMyRobTime > 0)
			{
				return mRobIsShowRewardTip;
			}
			else
			{
				return mRobIsShowRewardTip|| mRobIsShowTip;
			}
		}

		public void CheckRobNotif(int rob)
		{
			EventNotificationCenter.GetInstance().Broadcast<int, bool>("arena_eidolon_notif", rob, GetRobIsTip());
		}

		private System.Collections.Generic.Dictionary<string, int> mRobPosition = new System.Collections.Generic.Dictionary<string, int>();
		private System.Collections.Generic.List<int> mRobPositionList = new System.Collections.Generic.List<int>();
		private System.Collections.Generic.List<int> mRobPositionListTwo = new System.Collections.Generic.List<int>();

		private static RobManager instance_;


	}
}
