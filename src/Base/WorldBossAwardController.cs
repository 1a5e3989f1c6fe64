/*
 * Shows the world-boss target rewards in two tabs: the personal damage tab (type 2) and the server
 * kill-level tab (type 1). Create stores the boss data and sends a rank-list request; the reply
 * builds BossRankInfo, sorts each tab's config indices and starts the personal list, since that
 * tab is the default. The server list starts on the first switch to its tab. Each list item
 * compares the player's damage or the kill level with the row's target and checks the received id
 * lists. One-key claiming asks the server for the active tab, then marks every reached row as
 * received locally and redraws that list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class WorldBossAwardController {
		private enum RewardType{
			Server_Kill = 0,
			Preson_Hurt = 1,
		}
		private const string GUI_PATH = "WorldAwardPanel";
		private BossPVEConfig mEInfo;
		private LSharpBehavior mBehavior;
		/// <summary>
		/// Read here but not used elsewhere in this class.
		/// </summary>
		private UIComponent mUIComponent;
		private UILabel rank_title_label;					//奖励类型
		private UILabel my_rank_label;
		private UILabel my_rank_value_label;				//值
		private UILabel toggle_server_label;				
		private UILabel toggle_person_label;
		private UILabel none_tip;							// 提示

		private GameObject mPersonRankParent; 				// 个人排名物体

		private GameObject mGuildRankParent;				// 公会排名物体
		private GameObject mRankItem;
		private GameObject mMainUI;

		private UIEndlessList listPer;					//个人
		private UIEndlessList listBos;					//公会

		private GameObject mOneKeyBtn;
		private UILabel mOneKeyLab;
		/// <summary>
		/// Indices into mRewardConfig for the personal tab: unreceived rows first, then received
		/// rows.
		/// </summary>
		private List<int> mSortPerSonConfigIndex;
		/// <summary>
		/// Indices into mRewardConfig for the server kill tab, ordered the same way as the personal
		/// tab.
		/// </summary>
		private List<int> mSortBossConfigIndex;
		private int mBossLv;												//记录boss层数
		private int mBossId;												//boss的id ,例如要记录是哪类boss的bossid 
		private RewardType rankType;										//累加类型
		private List<BossRewardTargetConfig> mRewardConfig;					//该类型的奖励psconfig
		private BossRankInfo mBossRankInfo;									//累加数据
		/// <summary>
		/// Kill level the server tab compares with targets; example: level 5 gives 5 when the boss
		/// is dead and 4 when alive.
		/// </summary>
		private int beKillBossLv;											//服务器击杀boss层数
		private bool mBossDead;												//当前boss是否死了
		private bool mBossHide;												//公会boss奖励影藏
		private bool mPersonHide;											//个人奖励影藏
		/// <summary>
		/// These two flags make each endless list initialise only once; later changes go through
		/// UpdateItem.
		/// </summary>
		private bool isGuildFirst = true;
		private bool isPerFirst = true;

		public WorldBossAwardController (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mUIComponent = mBehavior.gameObject.GetComponent<UIComponent>();
			// The personal damage tab is the default, matching the labels set below and the list
			// that starts first.
			rankType = RewardType.Preson_Hurt;
			rank_title_label = mBehavior.GetLabel("rank_title_label");
			my_rank_label = mBehavior.GetLabel("my_rank_label");
			my_rank_value_label = mBehavior.GetLabel("my_rank_value_label");
			toggle_server_label = mBehavior.GetLabel("world_server_kill_title");
			toggle_person_label = mBehavior.GetLabel("world_person_hurt_title");
			none_tip = mBehavior.GetLabel("none_tip");

			mOneKeyBtn = mBehavior.GetCtrl("OneKeyBtn");
			mOneKeyLab = mBehavior.GetLabel("OneKeyLab");
			mOneKeyLab.text = LanguageManager.GetInstance().GetText("get_all_vitality");

			toggle_server_label.text = LanguageManager.GetInstance().GetText("world_server_kill_title");
			toggle_person_label.text = LanguageManager.GetInstance().GetText("world_person_hurt_title");
			none_tip.text = LanguageManager.GetInstance().GetText("world_reward_none");

			listPer = mBehavior.GetCtrl("rank_person_message_panel").GetComponent<UIEndlessList>();
			listBos = mBehavior.GetCtrl("rank_guild_message_panel").GetComponent<UIEndlessList>();

			rank_title_label.text = LanguageManager.GetInstance().GetText("world_person_hurt_title");
			my_rank_label.text = LanguageManager.GetInstance().GetText("world_total_hurt_lab");

			mPersonRankParent = mBehavior.GetCtrl("message_person_parent");
			mGuildRankParent = mBehavior.GetCtrl("message_guild_parent");
			mRankItem = mBehavior.GetCtrl("message_item");
			mMainUI = mBehavior.GetCtrl("PersonRank");

			UIEventListener.Get(mBehavior.GetCtrl("rank_toggle_00")).onClick = OnServer;
			UIEventListener.Get(mBehavior.GetCtrl("rank_toggle_01")).onClick = OnPerson;

			UIEventListener.Get(mOneKeyBtn).onClick = OnOneKeyGet;
		}

		public static WorldBossAwardController Create(BossPVEConfig eInfo,int bossLv,int bossId, bool bossDead)
		{
			GameObject mGo = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			WorldBossAwardController mControler = BaseBehavior.GetControllerObj<WorldBossAwardController>(mGo);
			mControler.mBossLv = bossLv;
			mControler.mBossDead = bossDead;
			mControler.mEInfo = eInfo;
			mControler.mBossId = bossId;
			mControler.mRewardConfig = new List<BossRewardTargetConfig>();
			mControler.mRewardConfig = BossPVEManager.GetInstance().GetTargetConfig(eInfo.GetId());
			mControler.mSortPerSonConfigIndex = new List<int>();
			mControler.mSortBossConfigIndex = new List<int>();
			// The rank info stays null until SetRankList runs; NetRefresh skips the damage value
			// until then.
			mControler.SendGetRankList();
			return mControler;
		}

		private void OnOneKeyGet(GameObject go)
		{
			var netCommand = new SocketNetCommand(NetProtocol.ON_ONE_KEY_RECEIVE_REWARD, GetSuccess);
			// The server gets 2 for the personal tab and 1 for the server kill tab.
			netCommand.AddField("type",rankType==RewardType.Preson_Hurt?2:1);
			SocketManager.GetInstance().Send(netCommand);
		}

		private void GetSuccess(JsonValue json)
		{
			// After the rewards are applied, rows whose targets are reached are added to the
			// received ids so the list redraws them as claimed without a new request.
			RewardManager.GetInstance().ProcessCurrency(json, true, false);
			if(rankType == RewardType.Preson_Hurt)
			{
				for(int i =0;i<mSortPerSonConfigIndex.Count;i++)
				{
					int index = mSortPerSonConfigIndex[i];
					if(mBossRankInfo.myDemage >= mRewardConfig[index].target && !mBossRankInfo.demageIds.Contains(mRewardConfig[index].id))
					{
						mBossRankInfo.demageIds.Add(mRewardConfig[index].id);
					}
				}
				listPer.UpdateItem();
			}

			if(rankType == RewardType.Server_Kill)
			{
				for(int i =0;i<mSortBossConfigIndex.Count;i++)
				{
					int index = mSortBossConfigIndex[i];
					// Uses the kill level last stored in beKillBossLv by NetRefresh, the sort or a
					// list item.
					if(beKillBossLv >= mRewardConfig[index].target && !mBossRankInfo.bossIds.Contains(mRewardConfig[index].id))
					{
						mBossRankInfo.bossIds.Add(mRewardConfig[index].id);
					}
				}
				listBos.UpdateItem();
			}
		}

		private void OnServer(GameObject go)
		{
			// Clicking the tab that is already active does nothing.
			if(rankType == RewardType.Server_Kill)
			{
				return ;
			}
			rankType = RewardType.Server_Kill;
			NetRefresh();
			if(isGuildFirst && mSortBossConfigIndex.Count > 0)
			{
				isGuildFirst = false;
				// The list is built from sorted indices, so it can only start after the rank reply
				// has filled them.
				listBos.Init(OnSerItem,mSortBossConfigIndex.Count,mRankItem);
			}
		}

		private void OnSerItem(GameObject itemObj, int realIndex)
		{
			int rewardType = 1;
			// realIndex is the list position; the sorted table maps it to a row of mRewardConfig.
			int dealRealIndex = mSortBossConfigIndex[realIndex];
			if (mBossDead)
			{
				beKillBossLv = mBossLv;
			}
			else
			{
				// While the boss is alive only the levels below it count as killed, with a floor
				// of 1: level 1 gives 1 and level 5 gives 4.
				beKillBossLv = mBossLv - 1  <1 ? 1 : mBossLv - 1;
			}
			// Reached rows are the only ones checked for having been received; unreached rows keep
			// mBeReceived false.
			bool isReachCondition = beKillBossLv >= mRewardConfig[dealRealIndex].target;
			WorldBossAwardItemController mC = BaseBehavior.GetControllerObj<WorldBossAwardItemController>(itemObj);
			mC.mIsPerson = (rewardType == 2);
			mC.mBeReceived = false;
			mC.netInfo_ = mBossRankInfo;
			if (isReachCondition)
			{
				if(mC.mIsPerson)
				{
					mC.mBeReceived = mBossRankInfo.demageIds.Contains(mRewardConfig[dealRealIndex].id);
				}
				else
				{
					mC.mBeReceived = mBossRankInfo.bossIds.Contains(mRewardConfig[dealRealIndex].id);
				}
				
			}
			mC.Init(mRewardConfig[dealRealIndex], isReachCondition);
		}

		private void OnPerson(GameObject go)
		{
			if(rankType == RewardType.Preson_Hurt)
			{
				return ;
			}
			rankType = RewardType.Preson_Hurt;
			NetRefresh();
			if(isPerFirst && mSortPerSonConfigIndex.Count > 0)
			{
				isPerFirst = false;
				listPer.Init(OnPreItem,mSortPerSonConfigIndex.Count,mRankItem);
			}
		}

		private void OnPreItem(GameObject itemObj, int realIndex)
		{
			int rewardType = 2;
			int dealRealIndex = mSortPerSonConfigIndex[realIndex];
			// The target is compared with the player's total damage from the rank reply.
			bool isReachCondition = mBossRankInfo.myDemage >= mRewardConfig[dealRealIndex].target;
			WorldBossAwardItemController mC = BaseBehavior.GetControllerObj<WorldBossAwardItemController>(itemObj);
			mC.mIsPerson = (rewardType == 2);
			mC.mBeReceived = false;
			mC.netInfo_ = mBossRankInfo;
			if (isReachCondition)
			{
				if(mC.mIsPerson)
				{
					mC.mBeReceived = mBossRankInfo.demageIds.Contains(mRewardConfig[dealRealIndex].id);
				}
				else
				{
					mC.mBeReceived = mBossRankInfo.bossIds.Contains(mRewardConfig[dealRealIndex].id);
				}

			}
			mC.Init(mRewardConfig[dealRealIndex], isReachCondition);
		}

		private void NetRefresh()
		{
			switch(rankType)
			{
			case RewardType.Server_Kill:
				rank_title_label.text = LanguageManager.GetInstance().GetText("world_server_kill_title");
				my_rank_label.text = LanguageManager.GetInstance().GetText("world_server_kill_lab");
				// The header shows the level below the current one with a floor of 1, whether or
				// not the boss is dead.
				beKillBossLv = mBossLv - 1  <1 ? 1 : mBossLv - 1;
				my_rank_value_label.text = string.Format(LanguageManager.GetInstance().GetText("world_server_kill_format"),beKillBossLv);
				HideAll(mBossHide);
				break;
			case RewardType.Preson_Hurt:
				rank_title_label.text = LanguageManager.GetInstance().GetText("world_person_hurt_title");
				my_rank_label.text = LanguageManager.GetInstance().GetText("world_total_hurt_lab");
				// Before the rank reply arrives the damage value is left unchanged.
				if(mBossRankInfo != null)
				{
					my_rank_value_label.text = mBossRankInfo.myDemage + string.Empty;
				}
				HideAll(mPersonHide);
				break;
			}
		}
		
		/// <summary>
		/// With no rows for the tab, the lists are hidden and the empty tip is shown in their
		/// place.
		/// </summary>
		private void HideAll(bool hideUI)
		{
			mMainUI.SetActive(!hideUI);
			none_tip.gameObject.SetActive(hideUI);
		}

		public void SendGetRankList()
		{
			// Both the player's group id and the boss config id are sent, and the reply goes to
			// SetRankList.
			SocketNetCommand netCommand = new SocketNetCommand(mBehavior, NetProtocol.ON_WORLD_BOSS_PVE_RANKLIST, SetRankList);
			netCommand.AddField("gpId",PlayerInfo.GetInstance().GetGpId());
			netCommand.AddField("index",mEInfo.GetId());
			SocketManager.GetInstance().Send(netCommand);
		}
		
		private void SetRankList(JsonValue json)
		{
			mBossRankInfo = new BossRankInfo(json);
			NetRefresh();
			// NetRefresh runs before sorting, so the hide flags are still at their defaults until
			// the sort methods refresh again.
			ShowRankMessage();
		}

		private void ShowRankMessage()
		{
			SortPersonConfig();
			SortServerConfig();
			if(isPerFirst && mSortPerSonConfigIndex.Count > 0)
			{
				isPerFirst = false;
				listPer.Init(OnPreItem,mSortPerSonConfigIndex.Count,mRankItem);
			}
		}

		/// <summary>
		/// Keeps only type 2 rows for this boss id; unreceived rows come first in config order,
		/// received rows follow. Example: matching rows 0, 2 and 5 with only 2 received give 0, 5,
		/// 2.
		/// </summary>
		private void SortPersonConfig()
		{
			int hide = 0;
			int mType = 2;
			mPersonHide = true;
			List<int> hiddleIndex = new List<int>();
			for (int i = 0;i < mRewardConfig.Count;i++)
			{
				if (mRewardConfig[i].rewardType != mType){continue;}
				if (mRewardConfig[i].bossId != mBossId){continue;}
				// hide becomes 1 at the first matching row, so the tab is hidden only when no row
				// matches.
				if (hide == 0)
				{
					hide++;
					mPersonHide = false;
				}
				bool isReachCondition = mBossRankInfo.myDemage >= mRewardConfig[i].target;
				bool alreadyGet = mBossRankInfo.demageIds.Contains(mRewardConfig[i].id);
				if(alreadyGet)
				{
					hiddleIndex.Add(i);
				}
				else
				{
					mSortPerSonConfigIndex.Add(i);
				}
			}

			for(int i =0 ;i <hiddleIndex.Count;i++)
			{
				mSortPerSonConfigIndex.Add(hiddleIndex[i]);
			}
			mPersonHide = hide <= 0;
			NetRefresh();
		}

		/// <summary>
		/// Same ordering as the personal tab, using type 1 rows and the server's received boss ids.
		/// </summary>
		private void SortServerConfig()
		{
			int hide = 0;
			int mType = 1;
			mBossHide = true;
			List<int> hiddleIndex = new List<int>();
			for (int i = 0;i < mRewardConfig.Count;i++)
			{
				if (mRewardConfig[i].rewardType != mType){continue;}
				if (mRewardConfig[i].bossId != mBossId){continue;}
				if (hide == 0)
				{
					hide++;
					mBossHide = false;
				}

				if (mBossDead)
				{
					beKillBossLv = mBossLv;
				}
				else
				{
					beKillBossLv = mBossLv - 1  <1 ? 1 : mBossLv - 1;
				}
				bool isReachCondition = beKillBossLv >= mRewardConfig[i].target;
				bool alreadyGet = mBossRankInfo.bossIds.Contains(mRewardConfig[i].id);
				if(alreadyGet)
				{
					hiddleIndex.Add(i);
				}
				else
				{
					mSortBossConfigIndex.Add(i);
				}

			}
			for(int i =0 ;i <hiddleIndex.Count;i++)
			{
				mSortBossConfigIndex.Add(hiddleIndex[i]);
			}
			mBossHide = hide <= 0;
			NetRefresh();
		}
	}
}
