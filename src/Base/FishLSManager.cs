/*
 * Holds the fishing game's play-count rules and rank rewards. Init loads one scene's purchase
 * prices, buy limit and free count, and groups reward entries by type. The server's counts of used
 * and bought games arrive through the fetch_player_info event or RefreshCount. The query methods
 * combine those counts with the limits to give free and paid plays left and the price of the next
 * purchase. One instance is live at a time: constructing another unhooks the previous one's
 * listener.
 */
#region using
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

#endregion

namespace Base{

		
public class FishLSManager : IBaseManager{

		private static FishLSManager instance_;

		private LSharpBehavior mBehavior;

		public const string GAME_CONFIG_FISH_SCENE="GameConfigFishScene";
		public const string GAME_CONFIG_FISH_REWARD="GameConfigFishReward";

		private Dictionary<int,List<int>> buyCountDic=new Dictionary<int, List<int>>();
		private Dictionary<int,List<CatchFishRankRewardInfo>> catchFishRewardList=new Dictionary<int, List<CatchFishRankRewardInfo>>();

        public FishLSManager(LSharpBehavior behavior)
		{
            mBehavior = behavior;
			// Without this, a replaced instance would keep receiving fetch_player_info.
			if (instance_ != null)
			{
				instance_.Destroy();
			}
			instance_ = this;
			EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", RefreshCountInfo);
		}	
		
		public int totalFreeCount
		{get;private set;}
		
		public int maxBuyCount
		{get;private set;}
		
		public int usedFishGameCount
		{get;private set;}
		
		public int boughtFishGameCount
		{get;private set;}

		public static FishLSManager GetInstance()
		{
			return instance_;
		}
		private void Destroy()
		{
			EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", RefreshCountInfo);
		}

		public IEnumerator Init()
        {
			MonitorManager.GetInstance().Add(this);
			JsonValue json = BJUtility.LoadJsonConfig(GAME_CONFIG_FISH_SCENE);
			
			// If the scene config is missing, the reward config is not read either and all values
			// keep their previous state.
			if(JsonUtility.IsNull(json))
			{
				yield break;
			}
			
			// Only the first row of root is read, so only one scene gets a price list.
			json=json.Get("root").Get(0);
			// countCostMoney is a string holding a JSON array; each element is the price of one
			// purchase, in buy order.
			JsonValue costDicJson=JsonUtility.ToObjectFromJS(json.Get("countCostMoney").GetString());
			
			var assistList=new List<int>();
			for(int i=0;i<costDicJson.GetLength();i++)
			{
			assistList.Add(costDicJson.Get(i).GetInt());
			}
			
            buyCountDic[json.Get("sceneId").GetInt()]=assistList;
			maxBuyCount=json.Get("maxBuyCount").GetInt();
			totalFreeCount=json.Get("freeCount").GetInt();
			
			json=BJUtility.LoadJsonConfig(GAME_CONFIG_FISH_REWARD);
			
			if(JsonUtility.IsNull(json))
			{
				yield break;
			}
			
			json=json.Get("root");

			for(int i=0;i<json.GetLength();i++)
			{
				var rankJson=json.Get(i);
				var tempRankInfo=new CatchFishRankRewardInfo();
				tempRankInfo.Init(rankJson);

				if(!catchFishRewardList.ContainsKey(tempRankInfo.type))
				{
					catchFishRewardList[tempRankInfo.type]=new List<CatchFishRankRewardInfo>();
				}

				catchFishRewardList[tempRankInfo.type].Add(tempRankInfo);
			}
			yield return 1;
		}
		
		/// <summary>
		/// catchFishRewardList is cleared here too, so calling Init again rebuilds the rank
		/// entries.
		/// </summary>
		public void Clear()
		{
			MonitorManager.GetInstance().Remove(this);
			buyCountDic.Clear();
			catchFishRewardList.Clear();
			maxBuyCount=0;
			totalFreeCount=0;
			boughtFishGameCount=0;
			usedFishGameCount=0;
		}

		private void RefreshCountInfo(JsonValue json)
		{
			boughtFishGameCount=json.Get("boughtFishGameCount").GetInt();
			usedFishGameCount=json.Get("usedFishGameCount").GetInt();
		}

		public List<CatchFishRankRewardInfo> GetRankRewardList(int type)
		{
			if(catchFishRewardList.ContainsKey(type))
			{
				return catchFishRewardList[type];
			}
			return null;
		}

		public void RefreshCount(JsonValue json)
		{
			boughtFishGameCount=json.Get("boughtFishGameCount").GetInt();
			usedFishGameCount=json.Get("usedFishGameCount").GetInt();
		}

		/// <summary>
		/// Free plays cost 0. After that, the price is indexed by purchases made so far and held at
		/// the last entry. Example: prices [10, 20, 50] give 20 after one purchase and 50 after
		/// five. A sceneId that Init did not load makes the indexer throw KeyNotFoundException.
		/// </summary>
		public int GetCurrentBuyCountCost(int sceneId)
		{
			if(CheckHasFreeCount())
			{
				return 0;
			}
			if(boughtFishGameCount>=buyCountDic[sceneId].Count)
			{
				return buyCountDic[sceneId][buyCountDic[sceneId].Count-1];
			}
			else
			{
				return buyCountDic[sceneId][boughtFishGameCount];
			}
		}

		public bool CheckHasFreeCount()
		{
			return usedFishGameCount<totalFreeCount;
		}

		/// <summary>
		/// Example: 3 free plays with 1 used leaves 2; the result never goes below 0.
		/// </summary>
		public int GetFreeCountRemain()
		{
			if(CheckHasFreeCount())
			{
				return totalFreeCount-usedFishGameCount;
			}
			return 0;
		}

		public bool CheckHasBuyChance()
		{
			return boughtFishGameCount<maxBuyCount;
		}

		public int GetBuyCountRemain()
		{
			if(CheckHasBuyChance())
			{
				return maxBuyCount-boughtFishGameCount;
			}
			return 0;
		}
	}
}
