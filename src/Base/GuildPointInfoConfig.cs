/*
 * Holds one guild stronghold. The constructor reads the static definition (levels, predecessor,
 * resource production, boss and three reward sets) and works out whether it is a VIP stronghold
 * and what its lock level is. RefreshPointConfig and RefreshPointSingle then lay server state over
 * it: owner info, unlock flag, boss presence and fight count, invasion status, protection start
 * and stored resources. The time-based getters combine that state with GameManager's current time
 * and GuildManager's protection length. They compute remaining protection, accumulated resources
 * and time to fill, while IsUnClocked walks the predecessor chain through GuildManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Base
{
	//================= 军团据点信息config =================
	public class GuildPointInfoConfig
	{
		//静态config
		private int mId;//静态id
		/// <summary>
		/// Default lock level. The constructor replaces it with the VIP or guild level, so it stays
		/// 10 only when the object is built from null JSON.
		/// </summary>
		private int mLevel = 10;//据点控制等级
		private int mGuildLevel;//公会等级
		private int mVipLevel;//vip等级
		private int mPreId;//前置据点
		private int mPosId;//roadmapping位置
		private string mName;//据点名称
		private int mResourceType;//据点资源类型
		private int mResourceRate;//据点资源产出速率
		private int mResourceUnitTime;//据点资源挤产收速率单位时间
		private int mResourceGainLimitNum;//据点资源可统一收取最少数量
		private int mResourceGainMaxNum;//据点资源收取上限数量
		private int mMonsterId;//据点首领id
		/// <summary>
		/// Starts true. VIP strongholds clear it in the constructor, and the refresh method sets it
		/// from server data.
		/// </summary>
		private bool mIsMonster = true;//据点首领是否存活
		private int mBattleTimeOut;//据点战斗时间
		private int mMonsterFightCountMax;//据点首领挑战上限
		private RewardInfo mMonsterFightReward; //挑战战奖励
		private RewardInfo mMonsterKillReward; //击杀奖励
		private int mMonsterKillGuildExp;//据点首领经验
		private int mMonsterKillGuildWealth;//据点财富
		private RewardInfo mHelpReward; //偷取奖励
		private string mMonsterName;	//据点首领名称
		
		private bool mIsVipPoint;//是否是vip军团据点
		
		//动态config		
		private bool mUnClocked;//动态解锁状态 是否解锁
		private bool mIsSameGuild;//是否同公会据点
		private bool mIsMine = true;//是否自己的据点
		private bool mIsInvade;//是否被侵略
		/// <summary>
		/// Per-instance flag: the first RefreshPointConfig call on this object rebuilds
		/// GuildManager's garrison list, and later calls skip it until ClearPointInfo sets the flag
		/// again.
		/// </summary>
		private bool mIsFirstLoad = true;//是否第一次赋值
		private int mMonsterFightCount;//据点首领挑战已用次数
		private int mLastRecoverTime;//上次收取时间
		private int mProduct;//据点最近结算时保存在据点上的资源数量
		private int mProductBeginTime;//据点资源产出起始时间
		private JsonValue mJsonPlayerPoint;//玩家据点信息
		private JsonValue mJsonPlayerInfo;//玩家信息

		public GuildPointInfoConfig (JsonValue json)
		{
			// Null JSON leaves every field at its default, including null reward objects.
			if (JsonUtility.IsNull(json))
			{
				return;
			}

			mId = json.Get("id").GetInt();
			mGuildLevel = json.Get("societyLevel").GetInt();
			mVipLevel = json.Get("vipLevel").GetInt();
			mPreId = json.Get("preId").GetInt();
			mPosId = json.Get("pos").GetInt();
			mName = json.Get("name").GetString();
			mResourceType = json.Get("productType").GetInt();
			mResourceRate = json.Get("productRate").GetInt();
			mResourceUnitTime = json.Get("productUnitTime").GetInt();
			mResourceGainLimitNum = json.Get("productRecvNum").GetInt();
			mResourceGainMaxNum = json.Get("productMaxNum").GetInt();
			//据点首领
			mMonsterId = json.Get("monsterId").GetInt();
			mBattleTimeOut = json.Get("battleTimeOut").GetInt();
			mMonsterFightCountMax = json.Get("dailyBattleCount").GetInt();
			mMonsterName = json.Get("bossName").GetString ();
			mMonsterKillGuildExp = json.Get("societyExp").GetInt();
			mMonsterKillGuildWealth = json.Get("societyWealth").GetInt();
			// Each reward field holds JSON text, which is parsed into a JsonValue before the
			// RewardInfo is filled from it.
			JsonValue jsonTemp = JsonUtility.ToObjectFromJS(json.Get("battleRewardInfo").GetString());
			mMonsterFightReward = new RewardInfo();
			mMonsterFightReward.InitRewardInfo(jsonTemp);
			jsonTemp = JsonUtility.ToObjectFromJS(json.Get("killRewardInfo").GetString());
			mMonsterKillReward = new RewardInfo();
			mMonsterKillReward.InitRewardInfo(jsonTemp);
			jsonTemp = JsonUtility.ToObjectFromJS(json.Get("recoverRewardInfo").GetString());
			mHelpReward = new RewardInfo();
			mHelpReward.InitRewardInfo(jsonTemp);
			// A positive VIP level makes this a VIP stronghold with no boss, unlocked by VIP
			// level; otherwise the guild level is the lock level. For example, vipLevel 0 and
			// societyLevel 4 give mLevel 4.
			if (mVipLevel > 0)
			{
				mIsVipPoint = true;
				mIsMonster = false;
				mLevel = mVipLevel;//vip据点
			}
			else
			{
				mIsVipPoint = false;
				mLevel = mGuildLevel;//普通据点
			}
		}

		//把动态属性初始化放在person csv 这里
		public void RefreshPointConfig (JsonValue json)
		{
			if(JsonUtility.IsNull(json))return;
			// Nothing changes unless the response carries a player stronghold object.
			if(json.Get("playerStrongholdJo").IsNull() || json.Get("playerStrongholdJo") == null)return;
			// Both stronghold objects are keyed by this stronghold's id as a string, such as "3"
			// for id 3; either lookup may come back null or JSON null.
			mJsonPlayerPoint = json.Get("playerStrongholdJo").Get(mId.ToString());
			JsonValue tempJsonSocietyPoint = json.Get("societyStrongholdJo").Get(mId.ToString());

			//清除驻守列表 初始化
			if(mIsFirstLoad)
			{
				GuildManager.GetInstance().ClearPointGarrisonList();
				JsonValue playerStrongholdJo = json.Get("playerStrongholdJo");
				// Walks the keys "1" up to the number of configured strongholds and adds every
				// team member id it finds to the garrison list. The list therefore covers all
				// strongholds, not just this one.
				for(int i = 1; i <= GuildManager.GetInstance().GetGuildPointInfoMap().Count; i++)
				{
					JsonValue tempPlayerStrongholdJo = playerStrongholdJo.Get(i.ToString());
					if(tempPlayerStrongholdJo.Get("team") != null)
					{
						for(int k = 0; k < tempPlayerStrongholdJo.Get("team").GetLength(); k++)
						{
							GuildManager.GetInstance().AddGarrisonId(tempPlayerStrongholdJo.Get("team").Get(k).GetInt());
						}
					}

				}
				mIsFirstLoad = false;
			}
			//是否公会信息
			JsonValue tempPlayerInfo = json.Get("targetPlayerInfo");
			// With no target player, the data belongs to the local player. Ownership and
			// same-guild are set, and a player-info object is built from the local name, icon,
			// level, VIP level and guild name.
			if(tempPlayerInfo == null || tempPlayerInfo.IsNull())
			{
				//自己的据点 t没有目标玩家信息
				tempPlayerInfo = new JsonValue();
				mIsMine = true;
				mIsSameGuild = true;
				tempPlayerInfo.Add("name", PlayerInfo.GetInstance().GetName());
				tempPlayerInfo.Add("icon", PlayerInfo.GetInstance().GetIcon());
				tempPlayerInfo.Add("level", HeroManager.GetInstance().GetLevel().ToString());
				tempPlayerInfo.Add("vipLevel", PlayerInfo.GetInstance().GetVipLevel().ToString());
				tempPlayerInfo.Add("societyName", GuildManager.GetInstance().GetGuildInfo().
				                   GetGuildName());
			}
			else
			{
				mIsMine = false;
				//目标玩家信息存在判断
				if(tempPlayerInfo.Get("societyName").GetString() == GuildManager.GetInstance()
				   .GetGuildInfo().GetGuildName())
				{
					mIsSameGuild = true;
				}
				else
				{
					mIsSameGuild = false;
				}
			}
			mJsonPlayerInfo = tempPlayerInfo;
			//解锁状态判断
			int vipLevel = 0;
			int guildLevel = 0;
			// Your own strongholds are checked against the local VIP and guild levels; other
			// players' strongholds are checked against the target player's levels.
			if(mIsMine)
			{
				vipLevel = PlayerInfo.GetInstance().GetVipLevel();
				guildLevel = GuildManager.GetInstance().GetGuildInfo().GetGuildLevel();
			}
			else
			{
				vipLevel = tempPlayerInfo.Get("vipLevel").GetInt();
				guildLevel = tempPlayerInfo.Get("societyLevel").GetInt();
			}
			// Both thresholds must be met. For a stronghold needing VIP 0 and guild level 3, a VIP
			// 2 player in a level 5 guild unlocks it, but a guild of level 2 does not.
			if(mVipLevel <= vipLevel && mGuildLevel <= guildLevel)
			{
				mUnClocked = true;
			}
			else
			{
				mUnClocked = false;
			}

			//判断是否是首领 首领战斗次数判大小
			if(tempJsonSocietyPoint == null || tempJsonSocietyPoint.IsNull())
			{
				//用mJsonPlayerPoint数据判断
				if(mJsonPlayerPoint == null || mJsonPlayerPoint.IsNull())
				{
					//没有占领的都是怪物
					if(mIsVipPoint)
					{
						mIsMonster = false;
						if(mIsMine)
						{
							mMonsterFightCount = 0;
						}
					}
					else
					{
						mIsMonster = true;
						if(mIsMine)
						{
							mMonsterFightCount = 0;
						}
					}
					return;
				}
			}
			//boss hp > 0 / 占领 判断
			if(!tempJsonSocietyPoint.IsNull() && tempJsonSocietyPoint.Get("monsterRemainHp").GetInt()
			   > 0)
			{
				mIsMonster = true;
				if(mIsMine)
				{
					mMonsterFightCount = tempJsonSocietyPoint.Get("bossBattleCount").GetInt();
				}
			}
			else
			{
				mIsMonster = false;
				if(mIsMine)
				{
					mMonsterFightCount = 0;
				}
			} 

			//相关过时间的判断
			if(mJsonPlayerPoint.IsNull() || mJsonPlayerPoint == null)return;
			//被侵略状态 status 1 占领 2 被侵略  
			if(mJsonPlayerPoint.Get("status").GetInt() == 1)
			{
				mIsInvade = false;
			}
			else
			{
				mIsInvade = true;
			}
			//保护过时间 变小为0
			mLastRecoverTime = mJsonPlayerPoint.Get("recoverTime").GetInt();
			//产出资源数量
			mProduct = mJsonPlayerPoint.Get("product").GetInt();
			//产出资源开始时间
			mProductBeginTime = mJsonPlayerPoint.Get("productBeginTime").GetInt();
		}

		/// <summary>
		/// 退出公会会清除信息
		/// </summary>
		public void ClearPointInfo()
		{
			// Restores the field initializer values and sets mIsFirstLoad, so the next
			// RefreshPointConfig call rebuilds the garrison list; the static config is kept.
			mUnClocked = false;
			mIsMonster = true;
			mIsSameGuild = false;
			mIsMine = true;
			mIsInvade = false;
			mIsFirstLoad = true;
			mMonsterFightCount = 0;
			mLastRecoverTime = 0;
			mProduct = 0;
			mProductBeginTime = 0;
			mJsonPlayerPoint = null;
			mJsonPlayerInfo = null;
		}

		//刷新单独 already 已占领的军团据点动态config信息
		public void RefreshPointSingle (JsonValue json)
		{
			if(JsonUtility.IsNull(json))return;
			// Reads the same status and resource fields as RefreshPointConfig, but from a single
			// "strongholdJo" and without touching ownership, unlock or boss state.
			if(json.Get("strongholdJo").IsNull() || json.Get("strongholdJo") == null)return;
			mJsonPlayerPoint = json.Get("strongholdJo");

			//被侵略状态 status 1 占领 2 被侵略  
			if(mJsonPlayerPoint.Get("status").GetInt() == 1)
			{
				mIsInvade = false;
			}
			else
			{
				mIsInvade = true;
			}
			//保护过时间 变小为0
			mLastRecoverTime = mJsonPlayerPoint.Get("recoverTime").GetInt();
			//产出资源数量
			mProduct = mJsonPlayerPoint.Get("product").GetInt();
			//产出资源开始时间
			mProductBeginTime = mJsonPlayerPoint.Get("productBeginTime").GetInt();
		}


		//============= 内部函数 =================
		//保护时间过时计算
		private int ProtectTimeNow()
		{
			int protectTime = 0;
			// Remaining protection is the recovery time plus the protection length minus now,
			// floored at zero. For example, 1000 + 3600 - 2000 gives 2600, and it returns 0 once
			// now passes 4600.
			protectTime = mLastRecoverTime + GuildManager.GetInstance().GetGuildPointProtectTime() 
					- (int)GameManager.GetInstance().GetCurrentTime();
			if(protectTime < 0)
			{
				protectTime = 0;
			}
			return protectTime;
		}
		//产出资源数量计算
		private int ProductResource()
		{
			// Invaded strongholds, and those with no production start, return the stored amount
			// unchanged.
			if(mIsInvade || mProductBeginTime <= 0)return mProduct;

			// Compares elapsed time with the time needed to produce the full cap from zero. For
			// example, cap 100 at rate 5 per unit time 60 gives 100 / 5 * 60 = 1200. This check
			// ignores the stored amount; the clamp below covers that.
			if((int)GameManager.GetInstance().GetCurrentTime()  - mProductBeginTime > (mResourceGainMaxNum / mResourceRate) * mResourceUnitTime)return mResourceGainMaxNum;

			// Only whole unit periods count. With 10 stored and 130 elapsed at rate 5 per 60, the
			// result is 10 + (130 / 60) * 5 = 20. A long holds the sum before it is clamped.
			long product = mProduct + ((int)GameManager.GetInstance().GetCurrentTime()  - mProductBeginTime) 
					/ (long)mResourceUnitTime * mResourceRate;
			// Results above the cap, or below zero, are replaced by the cap.
			if(product >mResourceGainMaxNum || product < 0)
			{
				product = mResourceGainMaxNum;
				return (int)product;
			}
			return (int)product;
		}
		//============= 外部调用函数 =================
		//据点ID
		public int GetId()
		{
			return mId;
		}
		//据点等级
		public int GetGuildLevel()
		{
			return mGuildLevel;
		}
		//vip据点等级
		public int GetVipLevel()
		{
			return mVipLevel;
		}
		//前置据点 roadmap
		public int GetPreId()
		{
			return mPreId;
		}
		//UI位置 roadmap
		public int GetPosId()
		{
			return mPosId;
		}
		//据点名称
		public string GetName()
		{
			return mName;
		}
		//据点资源类型
		public int GetResourceType()
		{
			return mResourceType;
		}
		//据点资源产出速率
		public int GetResourceRate()
		{
			return mResourceRate;
		}
		//据点资源挤产收速率单位时间
		public int GetResourceUnitTime()
		{
			return mResourceUnitTime;
		}
		//据点资源可统一收取最少数量
		public int GetResourceGainLimitNum()
		{
			return mResourceGainLimitNum;
		}
		//据点资源收取上限数量
		public int GetResourceGainMaxNum()
		{
			return mResourceGainMaxNum;
		}
		//据点首领id
		public int GetMonsterId()
		{
			// Returns the connected id from the monster map entry, not the configured mMonsterId;
			// GetMonsterLevel reads the same entry.
			return MonsterManager.GetInstance().GetMonsterMapById(mMonsterId).GetConnectId();
		}
		//根据当前据点主怪物id 获取据点主怪物等级 
		public int GetMonsterLevel()
		{
			return MonsterManager.GetInstance().GetMonsterMapById(mMonsterId).GetLevel();
		}
		//据点战斗时间	
		public int GetBattleOutTime ()
		{
			return mBattleTimeOut;
		}
		//据点首领挑战上限
		public int GetMonsterFightCountMax()
		{
			return mMonsterFightCountMax;
		}
		//挑战奖励
		public RewardInfo GetMonsterFightReward()
		{
			return mMonsterFightReward;
		}
		//击杀奖励
		public RewardInfo GetMonsterKillReward()
		{
			return mMonsterKillReward;
		}
		//据点首领经验
		public int GetMonsterKillGuildExp()
		{
			return mMonsterKillGuildExp;
		}
		//据点财富
		public int GetMonsterKillGuildWealth()
		{
			return mMonsterKillGuildWealth;
		}
		//偷取奖励
		public RewardInfo GetHelpReward()
		{
			return mHelpReward;
		}
		//是否是vip军团据点
		public bool IsVipPoint()
		{
			return mIsVipPoint;
		}
		//解锁等级
		public int GetLockLevel()
		{
			return mLevel;
		}
		//首领名称
		public string GetMonsterName()
		{
			return mMonsterName;
		}
		
		//添加战斗首领数量
		public void AddHasMonsterFightCount()
		{
			// Counts one more boss fight; the check afterwards keeps the count from going
			// negative.
			mMonsterFightCount++;
			if(mMonsterFightCount < 0)
			{
				mMonsterFightCount = 0;
			}
		}
		
		//设置阵容及战斗力
		public void SetTeamAndBattleCount(int battleCount, int[] teamList)
		{
			// Does nothing when no player stronghold data is loaded.
			if(mJsonPlayerPoint == null || mJsonPlayerPoint.IsNull())return;
			mJsonPlayerPoint.Remove("team");
			JsonValue jsonTeamList = JsonValue.Array();
			// The same array object is stored under "team" and under teamInfoDetail's "team", with
			// each id added as a string.
			mJsonPlayerPoint.Add("team", jsonTeamList);
			foreach(int tempId in teamList)
			{
				jsonTeamList.Add(tempId.ToString());
			}
			// A JSON-null teamInfoDetail is replaced by an empty object so that the team and
			// battleCombat keys can be written into it.
			if(mJsonPlayerPoint.Get("teamInfoDetail").IsNull())
			{
				mJsonPlayerPoint.Remove("teamInfoDetail");
				mJsonPlayerPoint.Add("teamInfoDetail", JsonValue.Object());
			}
			mJsonPlayerPoint.Get("teamInfoDetail").Remove("team");
			mJsonPlayerPoint.Get("teamInfoDetail").Add("team", jsonTeamList);
			mJsonPlayerPoint.Get("teamInfoDetail").Remove("battleCombat");
			mJsonPlayerPoint.Get("teamInfoDetail").Add("battleCombat", battleCount);
			BJDebug.LogCG("dwijfw ==" + JsonUtility.ToString(mJsonPlayerPoint));
		}

		//false 没有攻破上个据点 据点保护  守卫阵容
		//true 占领
		public bool IsUnClocked()
		{
			// Stronghold 1 depends only on its own flag. Every other stronghold also needs its
			// predecessor, found by mPreId, to be unlocked and free of its boss. For example, take
			// a chain 1, 2, 3 where 1 is unlocked and 2 is unlocked but still holds its boss: 3 is
			// then locked whatever its own flag says.
			if(mId == 1)//第一个据点解锁条件，vip据点 和 客户端判断的军团等级
			{
				return mUnClocked;
			}
			else
			{
				//首据点之前据点解锁判断 并是否是monster据点  单独判断返回false
				GuildPointInfoConfig tempPoint = GuildManager.GetInstance().GetGuildPointInfo(mPreId);
				// This recursion walks back along the predecessor chain until it reaches
				// stronghold 1.
				if(!tempPoint.IsUnClocked() || tempPoint.IsMonster())
				{
					return false;
				}
				else
				{
					return mUnClocked;
				}
			}
		}

		//是否是首领据点
		public bool IsMonster()
		{
			return mIsMonster;
		}
		//同军团
		public bool IsSameGuild()
		{
			return mIsSameGuild;
		}
		//判断是否是自己
		public bool IsMine()
		{
			return mIsMine;
		}
		//是否被侵略 true 被侵略
		public bool IsInvade()
		{
			return mIsInvade;
		}
		//是否保护cd状态 true 保护状态
		public bool IsProtect()
		{
			if(ProtectTimeNow() > 0)
			{
				return true;
			}
			return false;
		}
		//是否可收取 和 被侵略 公用方法
		public bool IsGainStatus()
		{
			// Collection needs at least the minimum collectible amount and no invasion. For
			// example, a minimum of 30 with 20 produced returns false.
			if(ProductResource() < mResourceGainLimitNum || mIsInvade)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		//首领挑战剩余数量判断
		public int GetMonsterFightRemainCount()
		{
			// For example, a maximum of 5 with 2 used leaves 3.
			return mMonsterFightCountMax - mMonsterFightCount;
		}
		//获取资源进度条
		public float GetResourseProgress()
		{
			// Float division gives a fraction of the cap, so 20 of 100 gives 0.2.
			return ProductResource() / (float)mResourceGainMaxNum;
		}
		//获取保护时间剩余
		public int GetProtectTime()
		{
			return ProtectTimeNow();
		}

		//获取player strongholdjo
		public JsonValue GetPlayerStrongholdJo()
		{
			if(mJsonPlayerPoint == null || mJsonPlayerPoint.IsNull())return null;
			return mJsonPlayerPoint;
		}
		//获取player info jo
		public JsonValue GetPlayerInfoJo()
		{
			if(mJsonPlayerInfo == null || mJsonPlayerInfo.IsNull())return null;
			return mJsonPlayerInfo;
		}

		public int [] GetEidolonTeam()
		{
			int [] teamList = null;
			JsonValue tempJsonArray = null;
			// A held stronghold returns its own "team". An invaded one returns the invader's team
			// from invadeInfo.teamInfoDetail, or null when invadeInfo is JSON null.
			if(!mIsInvade)
			{
				tempJsonArray = mJsonPlayerPoint.Get("team");
			}
			else
			{
				tempJsonArray = mJsonPlayerPoint.Get("invadeInfo");
				if(!tempJsonArray.IsNull())
				{
					tempJsonArray = tempJsonArray.Get("teamInfoDetail").Get("team");
				}
				else
				{
					tempJsonArray = null;
				}
			}
			if(tempJsonArray == null)return null;
			//初始化数组
			teamList = new int [tempJsonArray.GetLength()];
			for(int j = 0; j < tempJsonArray.GetLength(); j++)
			{
				teamList[j] = tempJsonArray.Get(j).GetInt();
			}
			return teamList;
		}

		//侵略据点 阵容信息
		public JsonValue GetInvadeTeamInfoDetail()
		{
			// Returns the stronghold's own teamInfoDetail, while GetRecoverTeamInfoDetail below
			// returns the one under invadeInfo.
			if(mJsonPlayerPoint.Get("teamInfoDetail") != null)
			{
				return mJsonPlayerPoint.Get("teamInfoDetail");
			}
			return null;
		}
		
		//侵略据点 阵容信息
		public JsonValue GetRecoverTeamInfoDetail()
		{
			if(mJsonPlayerPoint.Get("invadeInfo") != null)
			{
				return mJsonPlayerPoint.Get("invadeInfo").Get("teamInfoDetail");
			}
			
			return null;
		}

		//获取驻防战斗力
		public int GetBattleCount()
		{
			int battleCount = 0;
			// Mirrors GetEidolonTeam. battleCombat comes from the stronghold's own teamInfoDetail
			// when it is held, and from invadeInfo.teamInfoDetail when it is invaded. It is 0 when
			// that source object is JSON null.
			if(!mIsInvade)
			{
				if(!mJsonPlayerPoint.Get("teamInfoDetail").IsNull() && mJsonPlayerPoint.Get("teamInfoDetail") != null)
				{
					battleCount = mJsonPlayerPoint.Get("teamInfoDetail").Get("battleCombat").GetInt();
				}
				else{
					battleCount = 0;
				}
			}
			else
			{
				if(mJsonPlayerPoint.Get("invadeInfo").IsNull())
				{
					battleCount = 0;
				}
				else
				{
					battleCount = mJsonPlayerPoint.Get("invadeInfo").Get("teamInfoDetail").Get("battleCombat").GetInt();
				}
			}
			
			return battleCount;
		}

		//获取 据点玩家 信息
		public JsonValue GetPlayerJsonValue()
		{
			JsonValue playerJson = null;
			// Held strongholds report the stored owner info; invaded ones report the invader's
			// playerInfo.
			if(!mIsInvade)
			{
				playerJson = mJsonPlayerInfo;
			}
			else
			{
				playerJson = mJsonPlayerPoint.Get("invadeInfo").Get("playerInfo");
			}
			return playerJson;
		}

		//获取据点 据点资源产出
		public int GetResourceProduct()
		{
			return ProductResource();
		}
		//满资源时间
		public int GetResourceFullTime()
		{
			// Total time to fill from zero; for example, cap 100, rate 5 and unit 60 give 1200.
			int resourceFullSumTime = mResourceGainMaxNum / mResourceRate * mResourceUnitTime;
			// Covered time is the part of the current unit period already elapsed plus the time
			// worth of the current amount. With 130 elapsed and 20 produced, 130 % 60 = 10 plus 20
			// / 5 * 60 = 240 gives 250, leaving 1200 - 250 = 950.
			int fullTime = ((int)GameManager.GetInstance().GetCurrentTime() - mProductBeginTime)
					% mResourceUnitTime +
					(ProductResource() / mResourceRate * mResourceUnitTime);
			int resultTime = 0;
			// When covered time exceeds the total, the result is 0 rather than a negative value.
			if(fullTime > resourceFullSumTime)
			{
				resultTime = 0;
			}
			else
			{
				resultTime = resourceFullSumTime - fullTime;
			}
			return resultTime;
		}
	}
}
