/*
 * Drives the guild land occupation team panel. Create loads the panel and calls Init, which
 * requests the node's occupation state from the server. Each reply, success or failure, goes
 * through SetInfoState. SetInfoState sets the shared flags, builds two five-slot columns (left
 * keys 0-4 for lord members, right keys 5-9 for occupying members), picks one of four status
 * panels and schedules the next poll through a coroutine. Drag-end events swap slots within one
 * column and send the new order. Button handlers and countdowns read the flags that SetInfoState
 * left, so widgets must be resolved in the constructor before any reply arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
	public class GuildLandOccupyTeamController
	{

		/// <summary>
		/// Local positions for the five slots, top to bottom, spaced about 150 units apart (326.9
		/// to 173.9 is 153). Left key i and right key 5+i both use Pos[i], so the two columns share
		/// one vertical layout.
		/// </summary>
		Vector3[] Pos = new Vector3[]{new Vector3(0,326.9f,0),new Vector3(0,173.9f,0),new Vector3(0,23.9f,0),new Vector3(0,-127.9f,0),new Vector3(0,-277.9f,0)};
		/// <summary>
		/// Resolves every widget before Init or any server reply can touch them. mRoot is the
		/// component whose End closes the panel. The drag listener is removed again only in
		/// ChangeFail and OnClickExitBtn.
		/// </summary>
		public GuildLandOccupyTeamController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mRoot = mBehavior.GetComponent<UIComponent>();
			InitModel();
			EventNotificationCenter.GetInstance().AddListener<int, int>("drag_guild_land_occupy_end", OnDragEnd);
		}
		
		/// <summary>
		/// Instantiates the panel prefab, gets its controller and then calls Init, so the
		/// constructor's widget lookups have already run when Init reads mTitleLabel and the reward
		/// grid.
		/// </summary>
		public static GuildLandOccupyTeamController Create(int chapterId)
		{
			GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			GuildLandOccupyTeamController ctrl = BaseBehavior.GetControllerObj<GuildLandOccupyTeamController>(panelObj);
			ctrl.Init(chapterId);
			return ctrl;
		}

		/// <summary>
		/// -1 until the player's gpId is found in a member list. 0 when the player is among the
		/// lord members (left column), 1 when among the occupying members (right column). It
		/// decides which column is draggable and whose order is sent. Only the member scans set it,
		/// and no shown code resets it to -1.
		/// </summary>
		private int IsAttack = -1;//是否是进攻方

		/// <summary>
		/// Receives the dragged slot key and the slot key it was dropped on, where -1 means no
		/// slot. A swap happens only when both keys lie in the same column and both items allow
		/// dragging. For example, dragging key 1 onto key 3 re-indexes both items, swaps them in
		/// both dictionaries and then moves each object to its new Pos.
		/// </summary>
		private void OnDragEnd(int dragId, int touchId)
		{
			BJDebug.Log("-----------------------dragId:" + dragId + "------------touchId:" + touchId);
			// A drop outside any slot just snaps every item back to its slot position and sends
			// nothing.
			if(touchId == -1){
				Reposition();
				return;
			}

			if(dragId>=0&&dragId<5&&touchId>=0&&touchId<5)
			{
				// If either item refuses drag, the column is restored and no order is sent.
				if(!mGuildShadowLeftItemList[dragId].IsCanDrag || !mGuildShadowLeftItemList[touchId].IsCanDrag)
				{
					Reposition();
					return;
				}
				Debug.Log("  mGuildShadowLeftList[dragId]:" + (mGuildShadowLeftList[dragId] == null));
				// Each item is told its new key before the dictionaries are swapped, so item
				// index, dictionary key and GameObject stay paired.
				mGuildShadowLeftItemList[dragId].ResetItemIndex(touchId);
				mGuildShadowLeftItemList[touchId].ResetItemIndex(dragId);
				// temp and tempObj are shared scratch fields used only for these swaps.
				temp = mGuildShadowLeftItemList[dragId];
				mGuildShadowLeftItemList[dragId] = mGuildShadowLeftItemList[touchId];
				mGuildShadowLeftItemList[touchId] = temp;
				
				tempObj = mGuildShadowLeftList[dragId];
				mGuildShadowLeftList[dragId] = mGuildShadowLeftList[touchId];
				mGuildShadowLeftList[touchId] = tempObj;
			}
			else if(dragId>=5&&dragId<10&&touchId<10&&touchId>=5)
			{
				if(!mGuildShadowRightItemList[dragId].IsCanDrag || !mGuildShadowRightItemList[touchId].IsCanDrag)
				{
					Reposition();
					return;
				}
				mGuildShadowRightItemList[dragId].ResetItemIndex(touchId);
				mGuildShadowRightItemList[touchId].ResetItemIndex(dragId);
				temp = mGuildShadowRightItemList[dragId];
				mGuildShadowRightItemList[dragId] = mGuildShadowRightItemList[touchId];
				mGuildShadowRightItemList[touchId] = temp;
				
				tempObj = mGuildShadowRightList[dragId];
				mGuildShadowRightList[dragId] = mGuildShadowRightList[touchId];
				mGuildShadowRightList[touchId] = tempObj;
			}
			// Also reached when the two keys fall in different columns. Then nothing is swapped,
			// but positions are reset and the current order is still sent.
			Reposition();
			//发协议
			ChangeTeamArray();
		}
		
		/// <summary>
		/// Places each object at the Pos of the key it now sits under. It needs both item
		/// dictionaries filled by SetInfoState, because the indexer throws KeyNotFoundException on
		/// a missing key.
		/// </summary>
		private void Reposition()
		{
			for(int i = 0;i<5;i++)
			{
				if(mGuildShadowLeftItemList[i].GetGameObject() != null)
				{
					mGuildShadowLeftItemList[i].GetGameObject().transform.localPosition = Pos[i];
				}
				if(mGuildShadowRightItemList[5+i].GetGameObject() != null)
				{
					mGuildShadowRightItemList[5+i].GetGameObject().transform.localPosition = Pos[i];
				}
			}
		}

		/// <summary>
		/// 换队伍列表
		/// </summary>
		private void ChangeTeamArray()
		{
			// A player who appears in neither team has no order to submit.
			if(IsAttack == -1)
			return;
			SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_CHANGE_TEAM_LIST, ChangeOver, ChangeFail);
			netCommand.AddField ("roomId", mRoomId);
			netCommand.AddField ("chapterId", mChapterId);
			netCommand.AddField ("teamGpIds", GetTeamGpIds());
			SocketManager.GetInstance().Send(netCommand);
		}

		/// <summary>
		/// Builds the gpId array for the player's own column in dictionary enumeration order. Slots
		/// with no member data are skipped, so three members produce a three-element array.
		/// </summary>
		private JsonValue GetTeamGpIds()
		{
			JsonValue gipIds = JsonValue.Array();
			if(IsAttack == 1)
			{
				foreach(KeyValuePair<int, GuildLandOccupyTeamItemController> item in mGuildShadowRightItemList)
				{
					if(item.Value.GetJson() != null)
					{
						gipIds.Add(item.Value.GetJson().Get("gpId").GetString());
					}
				}
			}
			else if(IsAttack == 0)
			{
				foreach(KeyValuePair<int, GuildLandOccupyTeamItemController> item in mGuildShadowLeftItemList)
				{
					if(item.Value.GetJson() != null)
					{
						gipIds.Add(item.Value.GetJson().Get("gpId").GetString());
					}
				}
			}
			else{
				return null;
			}
			return gipIds;
		}
		
		private void ChangeOver(JsonValue json)
		{
		}
		
		/// <summary>
		/// Only the status code 3052 is handled. It shows a tip, stops listening for drags and
		/// closes the panel. Other failures are ignored.
		/// </summary>
		private void ChangeFail(JsonValue json){
			if(json.Get("sc").GetInt() == 3052)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_land_has_been_occupy"), true);
				EventNotificationCenter.GetInstance().RemoveListener<int, int>("drag_guild_land_occupy_end", OnDragEnd);
				mRoot.End();
			}
		}
		
		private LSharpBehavior mBehavior = null;
		private UIComponent mRoot = null;
		
		private const string GUI_PATH = "GuildLandOccupyTeamPanel";
		/// <summary>
		/// Placeholder that Init replaces with the real chapter before any request is sent.
		/// </summary>
		private int mChapterId = 100;
		/// <summary>
		/// Stays empty until a reply carries roomId. Polling and the exit request do nothing while
		/// it is empty.
		/// </summary>
		private string mRoomId = string.Empty;
		private JsonValue mBattleParamJson = new JsonValue();
		private string mLordSocietyId = string.Empty;
		/// <summary>
		/// The end countdown shows minutes and seconds only, while the other countdowns use
		/// HH:mm:ss.
		/// </summary>
		private const string DATEFORMATE = "mm:ss";
		private const string HHDATEFORMATE = "HH:mm:ss";
		/// <summary>
		/// Number of slots per column. Member lists are padded with nulls up to this count, and
		/// extra members beyond it are ignored.
		/// </summary>
		private const int TEAM_MAX_COUNT = 5;
		
		private float mTime;
		private float mProgressTime;
		private float mFEndTime;
		private float mPollTime;
		private float mOffensePollTime;
		/// <summary>
		/// Server timestamps compared against GameManager's current time. The countdowns treat the
		/// difference as seconds.
		/// </summary>
		private long mOccupyOpenTime;
		private long mOccupyTime;
		private long mEndTime;
		
		//是否占领已满
		private bool mOccupyMax = false;
		//是否可占领
		private bool mCanOccupy = false;
		//军团是否完全占领
		private bool mIsFullyOccupy = false;
		//公会地图节点主队是否是该军团
		private bool mIsOffense = false;
		//公会地图节点主队是否在占领中
		private bool mIsTheFreezing = false;
		//公会是否为被其为占领
		private bool mIsOccupyOther = false;
		//主队是否是自己军团队长
		private bool mIsCaptain = false;
		//战斗成功
		private bool mIsSuccessfulBattle = false;
		
		/// <summary>
		/// Each tip flag makes its tip show at most once per panel. mIsTip5 is shared by tip_5 in
		/// GuildLandOccupyFail and tip_18 in SetTeamOccupationProgress, so whichever fires first
		/// suppresses the other.
		/// </summary>
		private bool mIsTip = false;
		private bool mIsTip5 = false;
		private bool mIsTip13 = false;
		private bool mIsTip17 = false;
		/// <summary>
		/// Set once the watch-battle dialog exists, so later replies carrying battleParam do not
		/// open another one.
		/// </summary>
		private GameObject mWatchDlg = null;
		/// <summary>
		/// Generation counter for RefreshEndTime. Each start bumps it, and older loops stop when
		/// they see a newer value.
		/// </summary>
		private int mEndTimeGen = 0;
		
		/// <summary>
		/// Updated only when a reply carries hostGpId. Otherwise it keeps its previous value.
		/// </summary>
		private bool IsRoomHost = false;
		
		private GameObject mFullyOccupied = null;
		private GameObject mTheFreezing = null;
		private GameObject mOccupationProgress = null;
		private GameObject mNoOccupyTime = null;
		private GameObject mExitBtn = null;//退出按钮
		private GameObject mGuildGiveBattleBtn = null;
		private GameObject mGuildCoolingBattleBtn = null;
		private GameObject mGuildGiveRetreatBtn = null;
		private GameObject mGuildJoinBtn = null;
		private GameObject guild_log_obj = null;
		private GameObject mRewardInfoGrid;
		private GameObject mRewardInfoKnapsackItem;
		private GameObject mGuildLandOccupyExplainBtn;
		private GameObject mTalkIcon;
		private UISprite mFullyOccupiedSprite;
		private UILabel mTheFreezingTimingLabel;
		private UILabel mOccupationProgressTimingLabel;
		private UILabel mGuildShadowNameLeftLabel;
		private UILabel mGuildShadowNameRightLabel;
		private UILabel mTitleLabel;
		private UILabel mTheEndTimeLabel;
		private UISlider OccupationProgressSlider;
		private BJLanguageTextPair[] mGuildLandOccupyLabs;
		
		/// <summary>
		/// Slot GameObjects keyed 0-4 (left) and 5-9 (right), filled once in InitModel and
		/// reordered only by drag swaps.
		/// </summary>
		private Dictionary<int, GameObject> mGuildShadowLeftList = new Dictionary<int, GameObject>();
		private Dictionary<int, GameObject> mGuildShadowRightList = new Dictionary<int, GameObject>();
		/// <summary>
		/// Item controllers for the same keys. SetInfoState clears and rebuilds them on every
		/// reply.
		/// </summary>
		private Dictionary<int, GuildLandOccupyTeamItemController> mGuildShadowLeftItemList = new Dictionary<int, GuildLandOccupyTeamItemController>();
		private Dictionary<int, GuildLandOccupyTeamItemController> mGuildShadowRightItemList = new Dictionary<int, GuildLandOccupyTeamItemController>();
		private List<JsonValue> mLordMembers = new List<JsonValue>();
		private List<JsonValue> mOccupySocietyMembers = new List<JsonValue>();
		private GuildLandOccupyTeamItemController temp = null;
		private GameObject tempObj;
		private List<KnapsackItem> mItemIconDatas = new List<KnapsackItem>();
		
		/// <summary>
		/// Created once by InitTimeTick and never recreated, even after it stops.
		/// </summary>
		private Timer mTimer;
		private long leftTime;
		private float sliderVal;

		/// <summary>
		/// Runs after the constructor. It sets the chapter, shows the configured title, builds the
		/// reward icons, sends the first state request and attaches the log controller to
		/// guild_log_obj.
		/// </summary>
		private void Init(int chapterId)
		{
			mChapterId = chapterId;
			mTitleLabel.text = string.Format(LanguageManager.GetInstance().GetText(GuildManager.GetInstance().GetGuildLandOccupyConfig(mChapterId).GetTitle()));
			LoadItemIconData();
			GetGuildLandOccupyInfo();
			GuildLandOccupyLogController.Create(guild_log_obj, mChapterId);
		}

		/// <summary>
		/// Hides the template, then clones one visible icon per configured reward item under the
		/// grid. Existing children are not removed, so a second call would add duplicates.
		/// </summary>
		private void LoadItemIconData()
		{
			mRewardInfoKnapsackItem.SetActive(false);
			mItemIconDatas = GuildManager.GetInstance().GetGuildLandOccupyConfig(mChapterId).GetRewardInfo().GetItems();
			for (int i = 0; i < mItemIconDatas.Count; i++)
			{
				GameObject itemIconModel = NGUITools.AddChild(mRewardInfoGrid, mRewardInfoKnapsackItem);
				itemIconModel.SetActive(true);
				GuildLandOccupyItemIconController mItemIconController = BaseBehavior.GetControllerObj<GuildLandOccupyItemIconController>(itemIconModel);
				mItemIconController.Init(itemIconModel, mItemIconDatas[i]);
			}
			// Asks the UIGrid to lay out the new children.
			mRewardInfoGrid.GetComponent<UIGrid>().repositionNow = true;
		}

		/// <summary>
		/// 获取公会地图信息
		/// </summary>
		public void GetGuildLandOccupyInfo(int isJoinIn = 0)
		{
			// isJoinIn is 0 for a normal refresh and 1 when GuildJoin asks to join the lord team.
			// The same reply handlers serve both.
			SocketNetCommand netCommand = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_OCCUPY_PART, OnGetGuildLandOccupyInfoSuccess, OnGetGuildLandOccupyInfoFail);
			netCommand.AddField ("chapterId", mChapterId);
			netCommand.AddField ("isJoinIn", isJoinIn);
			SocketManager.GetInstance().Send(netCommand);
		}
		
		/// <summary>
		/// Works out host status before SetInfoState, because the drag rules and the battle button
		/// there depend on IsRoomHost.
		/// </summary>
		private void OnGetGuildLandOccupyInfoSuccess(JsonValue json)
		{
			BJDebug.LogCG("LandOccupyInfoSuccess = " + JsonUtility.ToString(json));
			if(!json.Get("hostGpId").IsNull())
			{
				IsRoomHost = json.Get("hostGpId").GetString().Equals(PlayerInfo.GetInstance().GetGpId());
			}
			SetInfoState(json);
		}
		
		private void OnGetGuildLandOccupyInfoFail(JsonValue json)
		{
			GuildLandOccupyFail(json);
		}
		
		/// <summary>
		/// Shared by the initial request and the poll. Each of three status codes triggers its tip
		/// once, and none of them does so after a battle has started. SetInfoState still runs on
		/// the failure reply, so whatever fields it carries refresh the panel.
		/// </summary>
		private void GuildLandOccupyFail(JsonValue json)
		{
			BJDebug.LogCG("LandOccupyInfoFail = " + JsonUtility.ToString(json));
			// Also marks the node as occupied by others, which later hides the give-battle button.
			if(!mIsTip5 && json.Get("sc").GetString() == "3054" && !mIsSuccessfulBattle)
			{
				mIsOccupyOther = true;
				mIsTip5 = true;
				
				if(!json.Get("lordMembers").IsNull()){
					// Pads to five entries. With three lord members the list is m0, m1, m2, null,
					// null. Finding the player here sets IsAttack to 0.
					for(int i = 0;i < TEAM_MAX_COUNT;i++){
				    	if(i < json.Get("lordMembers").GetLength()){
					    	if(json.Get("lordMembers").Get(i).Get("gpId").GetString().Equals(PlayerInfo.GetInstance().GetGpId()))
					    	{
					    		IsAttack = 0;
					    	}
				    		mLordMembers.Add(json.Get("lordMembers").Get(i));
					    }
					    else{
					    	mLordMembers.Add(null);
					    }
					}
				}
				else{
					for(int i = 0;i < TEAM_MAX_COUNT;i++){
				    	mLordMembers.Add(null);
					}
				}
				
				// This list only chooses between tip_12 and tip_5. SetInfoState clears and
				// rebuilds it right after.
				if(IsLordMembers(mLordMembers))
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_12"), true);
				}
				else
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_5"), true);
				}
			}

			// This status code shows a tip and closes the panel.
			if (!mIsTip13 && json.Get("sc").GetString() == "3051" && !mIsSuccessfulBattle)
			{
				mIsTip13 = true;
				WeakTipController.Create(LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_13"), true);
				mRoot.End();
			}
			
			// Setting mOccupyMax also stops SetInfoState from scheduling further polls.
			if (!mIsTip17 && json.Get("sc").GetString() == "3057" && !mIsSuccessfulBattle)
			{
				mIsTip17 = true;
				mOccupyMax = true;
				WeakTipController.Create(LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_17"), true);
			}
			// Runs on every failure, including the codes handled above.
			SetInfoState(json);							
		}
		
		/// <summary>
		/// The lighter poll request, which needs an existing room. Without mRoomId the polling
		/// chain simply ends here.
		/// </summary>
		public void GetPollGuildLandOccupyInfo()
		{
			if(mRoomId == string.Empty)
			{
				return;
			}
			SocketNetCommand netCommand = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_OCCUPY_PART_POOL, OnGetPollGuildLandOccupyInfoSuccess, OnGetPollGuildLandOccupyInfoFail);
			netCommand.AddField ("chapterId", mChapterId);
			netCommand.AddField("roomId", mRoomId);
			SocketManager.GetInstance().Send(netCommand);
		}
		
		private void OnGetPollGuildLandOccupyInfoSuccess(JsonValue json)
		{
			if(!json.Get("hostGpId").IsNull())
			{
				IsRoomHost = json.Get("hostGpId").GetString().Equals(PlayerInfo.GetInstance().GetGpId());
			}
			
			SetInfoState(json);
		}
		
		private void OnGetPollGuildLandOccupyInfoFail(JsonValue json)
		{
			GuildLandOccupyFail(json);
		}
		
		/// <summary>
		/// Rebuilds the whole panel from one server reply. It clears both member lists and slot
		/// controllers, hides the four action buttons and re-shows only those the reply allows. It
		/// fills the padded member lists, derives offense, captain and side, picks the status
		/// panel, fills the slots with drag rules and schedules the next poll.
		/// </summary>
		private void SetInfoState(JsonValue json)
		{
			mGuildShadowLeftItemList.Clear();
			mGuildShadowRightItemList.Clear();
			mLordMembers.Clear();
			mOccupySocietyMembers.Clear();
			
			// Buttons are hidden first so a button shown by an earlier reply does not linger into
			// a new state.
			mGuildGiveBattleBtn.SetActive(false);
			mGuildCoolingBattleBtn.SetActive(false);
			mGuildGiveRetreatBtn.SetActive(false);
			mGuildJoinBtn.SetActive(false);
			
			JsonValue _lordSociety = new JsonValue();
			JsonValue lordMembersJson = new JsonValue();
			JsonValue _occupySociety = new JsonValue();
			JsonValue occupySocietyMembersJson = new JsonValue();
			if(!json.Get("lordSociety").IsNull())
			{
				 _lordSociety = json.Get("lordSociety");
			}

			if(!json.Get("lordMembers").IsNull())
			{
				lordMembersJson = json.Get("lordMembers");
			}
			
			if(!json.Get("occupySociety").IsNull())
			{
				_occupySociety = json.Get("occupySociety");
			}
			
			if(!json.Get("occupyMembers").IsNull())
			{
				occupySocietyMembersJson = json.Get("occupyMembers");
			}
			
			// Keeps the previous room id when a reply omits it.
			if(!json.Get("roomId").IsNull())
			{
				mRoomId = json.Get("roomId").GetString();
			}
			
			mIsFullyOccupy = json.Get("isFullyOccupy").GetInt() == 1 ? true : false;
			
			BJDebug.LogCR("mIsFullyOccupy = " + mIsFullyOccupy);

			// Always leaves mLordMembers with exactly five entries, real members first and nulls
			// after, so the slot loop below can index 0-4.
			if(!lordMembersJson.IsNull()){
				for(int i = 0;i < TEAM_MAX_COUNT;i++){
			    	if(i < lordMembersJson.GetLength()){
			    		if(lordMembersJson.Get(i).Get("gpId").GetString().Equals(PlayerInfo.GetInstance().GetGpId()))
				    	{
				    		IsAttack = 0;
				    	}
			    		mLordMembers.Add(lordMembersJson.Get(i));
				    }
				    else{
				    	mLordMembers.Add(null);
				    }
				}
			}
			else{
				for(int i = 0;i < TEAM_MAX_COUNT;i++){
			    	mLordMembers.Add(null);
				}
			}
			
			// index counts only non-null entries. Because the nulls come last, it equals the slot
			// position plus one. Player at slot 0 makes them captain, and any position makes them
			// offense. Neither flag is reset to false anywhere in this code.
			int index = 1;
			foreach(JsonValue j in mLordMembers)
			{
				if(j == null) 
				continue;
				
				if(j.Get("gpId").GetString() == PlayerInfo.GetInstance().GetGpId())
				{
					if(index==1)
					{
						mIsCaptain = true;
					}
					mIsOffense = true;
					break;
				}
				index++;
			}
			
			BJDebug.LogCG("mIsOffense = " + mIsOffense);
			
			BJDebug.LogCR("occupySocietyMembersJson.IsNull() = " + occupySocietyMembersJson.IsNull());
			

			// The right column is filled only for a non-offense player while the node is not fully
			// occupied and the reply lists occupiers. Otherwise five nulls leave it empty. Finding
			// the player here sets IsAttack to 1.
			if(!mIsOffense && ((!occupySocietyMembersJson.IsNull()) && (!mIsFullyOccupy)))
			{
				for(int i = 0;i < TEAM_MAX_COUNT;i++){
			    	if(i < occupySocietyMembersJson.GetLength()){
						BJDebug.LogCR("have = " + i);
					    if(occupySocietyMembersJson.Get(i).Get("gpId").GetString().Equals(PlayerInfo.GetInstance().GetGpId()))
					    {
							IsAttack = 1;
					    }
				    	mOccupySocietyMembers.Add(occupySocietyMembersJson.Get(i));
				    }
				    else{
				    	BJDebug.LogCR("no = " + i);
				    	mOccupySocietyMembers.Add(null);
				    }
				}
			}
			else
			{
				BJDebug.LogCR("null");
				for(int i = 0;i < TEAM_MAX_COUNT;i++){
			    	mOccupySocietyMembers.Add(null);
				}
			}

			BJDebug.LogCR("mOccupySocietyMembers.Count = " + mOccupySocietyMembers.Count);

			
			// Same position scan as for the lord team, but here it can only grant captain, never
			// offense.
			int memberOrder = 1;
			foreach(JsonValue j in mOccupySocietyMembers)
			{
				if(j == null) 
				continue;
				
				if(j.Get("gpId").GetString() == PlayerInfo.GetInstance().GetGpId())
				{
					if(memberOrder == 1)
					{
						mIsCaptain = true;
					}
					break;
				}
				memberOrder++;
			}
			
			// The join button needs all of these: occupation allowed, a lord captain who is not
			// the player, the player outside the lord team, and the lord society's id equal to the
			// player's own guild id. Tip_7 accompanies the first showing.
			mCanOccupy = json.Get("canOccupy").GetInt() == 1 ? true : false;
			
			//显示申请加入公会按钮
			if(mCanOccupy && mLordMembers[0] != null && mLordMembers[0].Get("gpId").GetString() != PlayerInfo.GetInstance().GetGpId() && !IsLordMembers(mLordMembers) && !_lordSociety.IsNull() && GuildManager.GetInstance().GetGuildId() == _lordSociety.Get("id").GetString()){
				mGuildJoinBtn.SetActive(true);
				if(!mIsTip)
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_7"), true);
					mIsTip = true;
				}
			}
			
			//区分几种类型
			if (!mCanOccupy)
			{
				// The four states are exclusive and checked in priority order: no occupy time,
				// then fully occupied, then freezing (occupyOpenTime present), then progress
				// (occupyTime present). If the last field is also missing, no status panel is
				// switched.
				BJDebug.LogCG("!mCanOccupy");
				SetState(LandOccupyTeamState.TeamNoOccupyTime);
			}
			else if (mIsFullyOccupy)
			{
				SetState(LandOccupyTeamState.TeamFullyOccupied);
				mFullyOccupiedSprite.spriteName = _lordSociety.Get("logo").GetInt().ToString();
			}
			else if (!json.Get("occupyOpenTime").IsNull())
			{
				mOccupyOpenTime = json.Get("occupyOpenTime").GetLong();
				SetState(LandOccupyTeamState.TeamTheFreezing);
				mIsTheFreezing = true;
			}
			else
			{
				mIsTheFreezing = false;
				if(!json.Get("occupyTime").IsNull())
				{
					mOccupyTime = json.Get("occupyTime").GetLong();
					SetState(LandOccupyTeamState.TeamOccupationProgress);
				}		
			}

			// Offense players can always retreat, whatever the state.
			if(mIsOffense)
			{
				mGuildGiveRetreatBtn.SetActive(true);
			}

			// Each qualifying reply restarts the end countdown. The generation counter in
			// RefreshEndTime makes the previous loop quit, so only one updates the label.
			if(!mIsFullyOccupy && !mIsOffense && !json.Get("endTime").IsNull())
			{
				mEndTime = json.Get("endTime").GetLong();
				BJDebug.LogCG("mEndTime = " + mEndTime);
				mTheEndTimeLabel.gameObject.SetActive(true);
				mBehavior.StartCoroutine(RefreshEndTime(mEndTime));
			}
			
			// The lord society id is kept for the give-battle request.
			if(!_lordSociety.IsNull())
			{
				mGuildShadowNameLeftLabel.gameObject.SetActive(true);
				mGuildShadowNameLeftLabel.text = _lordSociety.Get("name").GetString();
				mLordSocietyId = _lordSociety.Get("id").GetString();
			}
			
			if(!mIsOffense && !_occupySociety.IsNull() && !mIsFullyOccupy)
			{
				mGuildShadowNameRightLabel.gameObject.SetActive(true);
				mGuildShadowNameRightLabel.text = _occupySociety.Get("name").GetString();
			}
			
			// Slot controllers are rebuilt in dictionary order. lordIndex is assumed to follow keys
			// 0-4 so that member i lands in slot i.
			int lordIndex = 0;
			// Slot controllers are fetched from the fixed slot objects and given member i.
			foreach (KeyValuePair<int, GameObject> item in mGuildShadowLeftList)
			{
				mGuildShadowLeftItemList.Add(item.Key,BaseBehavior.GetControllerObj<GuildLandOccupyTeamItemController>(item.Value));
				mGuildShadowLeftItemList[item.Key].SetInfo(mLordMembers[lordIndex]);
				// Left slots stay draggable only for lord members (IsAttack 0).
				if(IsAttack == 1){
					mGuildShadowLeftItemList[item.Key].DisableDrag();
				}else if(IsAttack == -1){
					mGuildShadowLeftItemList[item.Key].DisableDrag();
				}
				lordIndex++;
			}

			int occupyIndex = 0;
			foreach (KeyValuePair<int, GameObject> item in mGuildShadowRightList)
			{
				mGuildShadowRightItemList.Add(item.Key,BaseBehavior.GetControllerObj<GuildLandOccupyTeamItemController>(item.Value));
				mGuildShadowRightItemList[item.Key].SetInfo(mOccupySocietyMembers[occupyIndex]);
				// Right slots stay draggable only for occupiers who are room host. For example, an
				// occupier who is not host sees both columns locked.
				if(IsAttack == 1){
					if(!IsRoomHost)
					{
						mGuildShadowRightItemList[item.Key].DisableDrag();
					}
				}
				else if(IsAttack == -1)
				{
					mGuildShadowRightItemList[item.Key].DisableDrag();
				}
				occupyIndex++;
			}

			// Non-offense viewers poll with the room request after 5 seconds. Each reply comes
			// back through SetInfoState and schedules the next poll, so the chain continues until
			// freezing, full occupation, max occupancy or a started battle breaks it.
			if(!mIsOffense && !mOccupyMax && !mIsTheFreezing && !mIsFullyOccupy)
			{
				long pollTime = GameManager.GetInstance().GetCurrentTime() + 5;
				BJDebug.LogCG("pollTime = " + pollTime);
				mBehavior.StartCoroutine(RefreshPoll(pollTime));
			}
			
			// Offense players instead re-send the full info request every 10 seconds.
			if(mIsOffense && !mIsTheFreezing && !mIsFullyOccupy)
			{
				long ofPollTime = GameManager.GetInstance().GetCurrentTime() + 10;
				BJDebug.LogCG("ofPollTime = " + ofPollTime);
				mBehavior.StartCoroutine(RefreshOffensePoll(ofPollTime));
			}
			
			// Saves the whole reply so WatchBattle can later replay the battle it describes. The
			// room host never gets this prompt.
			if(!json.Get("battleParam").IsNull() && !IsRoomHost && mWatchDlg == null)
			{
				mBattleParamJson = json;
				mWatchDlg = TalraTo.ConfirmDlg.CreateInfo(WatchBattle, LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_6"));
			}
		}
		
		/// <summary>
		/// Stops drag handling first. A non-offense player whose end time has not passed must
		/// confirm and send an exit request. Otherwise the panel closes at once, which is also the
		/// path RefreshEndTime takes at zero, since mEndTime is then no longer in the future.
		/// </summary>
		private void OnClickExitBtn(GameObject go)
		{
			EventNotificationCenter.GetInstance().RemoveListener<int, int>("drag_guild_land_occupy_end", OnDragEnd);

			if(!mIsOffense && mEndTime > GameManager.GetInstance().GetCurrentTime())
			{
				TalraTo.ConfirmDlg.CreateConfirm(OnClickExit, null,LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_1"));
			}
			else
			{
				mRoot.End();
			}
		}
		
		private void OnClickExit(GameObject go)
		{
			GetGuildLandOccupyExit();
		}
		
		/// <summary>
		/// Only the success reply closes the panel. A failure is just logged and the panel stays
		/// open.
		/// </summary>
		public void GetGuildLandOccupyExit()
		{
			if(mRoomId == string.Empty)
			{
				return;
			}

			SocketNetCommand netCommand = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_OCCUPY_EXIT, OnGetGuildLandOccupyExitSuccess, OnGetGuildLandOccupyExitFail);
			netCommand.AddField("roomId", mRoomId);
			SocketManager.GetInstance().Send(netCommand);
		}
		
		private void OnGetGuildLandOccupyExitSuccess(JsonValue json)
		{
			BJDebug.LogCG("OnGetGuildLandOccupyExitSuccess = " + JsonUtility.ToString(json));
			mRoot.End();
		}
		
		private void OnGetGuildLandOccupyExitFail(JsonValue json)
		{
			BJDebug.LogCG("OnGetGuildLandOccupyExitFail = " + JsonUtility.ToString(json));
		}

		protected void OnTalk(GameObject go)
		{
		}
		
		private void OnClickGuildLandOccupyExplainBtn(GameObject go)
		{
			BJDebug.LogCG("OnClickGuildLandOccupyExplainBtn");
			GuildPointMessagePanelController chat = GuildPointMessagePanelController.Create(ExplainType.GuildOccupyExilain);
		}
		
		/// <summary>
		/// Freezing countdown. Every frame it stores the remaining seconds in mTime, which the
		/// cooling button uses for its cost. At zero it waits 0.2 s and re-requests the state so
		/// the panel can move on.
		/// </summary>
		private IEnumerator RefreshTime(long time)
		{
			while (true)
			{
				mTime = float.Parse((time - GameManager.GetInstance().GetCurrentTime()).ToString());
				if (mTime <= 0)
				{
					yield return new WaitForSeconds(0.2f);
					GetGuildLandOccupyInfo();
					yield break;
				}
				
				// Formats seconds through a DateTime from tick 0. For example, 3725 seconds shows
				// 01:02:05. HH is the hour of the day, so 90000 seconds shows 01:00:00.
				System.DateTime date = new System.DateTime(0);
				date = date.AddSeconds(mTime);
				string strTime = string.Empty;
				strTime = string.Format(date.ToString(HHDATEFORMATE));
				mTheFreezingTimingLabel.text = strTime;
				GlobalConfig.GetInstance().DecTime(Time.deltaTime, mTime);			
				yield return null;
			}
		}
		
		private IEnumerator RefreshProgressTime(long time)
		{
			while (true)
			{
				mProgressTime = float.Parse((time - GameManager.GetInstance().GetCurrentTime()).ToString());
				if (mProgressTime <= 0)
				{
					yield return new WaitForSeconds(0.2f);
					GetGuildLandOccupyInfo();
					yield break;
				}
				
				System.DateTime date = new System.DateTime(0);
				date = date.AddSeconds(mProgressTime);
				string strTime = string.Empty;
				strTime = string.Format(date.ToString(HHDATEFORMATE));
				mOccupationProgressTimingLabel.text = strTime;
				float progressRatio = mProgressTime / float.Parse(( GlobalConfig.GetInstance().GetGameIntByKey("fullyOccupyTimeMinSpan", 0) * 60 ).ToString());
				OccupationProgressSlider.value = progressRatio;
				GlobalConfig.GetInstance().DecTime(Time.deltaTime, mProgressTime);			
				yield return null;
			}
		}
		
		
		/// <summary>
		/// Switches the visible status panel. The freezing case also hides the join button that
		/// SetInfoState may have just shown.
		/// </summary>
		public void SetState(LandOccupyTeamState state)
		{
			switch (state)
			{
				case LandOccupyTeamState.TeamFullyOccupied:
				{
					SetTeamFullyOccupied();
					break;
				}
				
				case LandOccupyTeamState.TeamTheFreezing:
				{
					mGuildJoinBtn.SetActive(false);
					SetTeamTheFreezing();
					break;
				}
				
				case LandOccupyTeamState.TeamOccupationProgress:
				{
					SetTeamOccupationProgress();
					break;
				}
				
				case LandOccupyTeamState.TeamNoOccupyTime:
				{
					SetTeamNoOccupyTime();
					break;
				}
				
				default:
				break;
			}
		}

		/// <summary>
		/// Non-offense players get tip_2 every time this state is applied, which can happen on each
		/// refresh.
		/// </summary>
		public void SetTeamFullyOccupied()
		{
			mNoOccupyTime.SetActive(false);
			mFullyOccupied.SetActive(true);
			mTheFreezing.SetActive(false);
			mOccupationProgress.SetActive(false);
			
			if(!mIsOffense)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_2"), true);
			}
			
			if(mIsOffense)
			{
				mGuildGiveRetreatBtn.SetActive(true);
			}
		}
		
		/// <summary>
		/// Shows the freezing panel and starts the countdown toward mOccupyOpenTime, along with the
		/// paid button that clears the cooldown.
		/// </summary>
		public void SetTeamTheFreezing()
		{
			mNoOccupyTime.SetActive(false);
			mFullyOccupied.SetActive(false);
			mTheFreezing.SetActive(true);
			mOccupationProgress.SetActive(false);
			long tTime = mOccupyOpenTime;
			BJDebug.LogCG("tTime = " + tTime);
			mBehavior.StartCoroutine(RefreshTime(tTime));
			mGuildCoolingBattleBtn.SetActive(true);
		}
		
		/// <summary>
		/// Starts the once-only timer that drives the progress label and slider. It also decides
		/// who may start a battle and who gets tip_18.
		/// </summary>
		public void SetTeamOccupationProgress()
		{
			mNoOccupyTime.SetActive(false);
			mFullyOccupied.SetActive(false);
			mTheFreezing.SetActive(false);
			mOccupationProgress.SetActive(true);
			long surplusTime = long.Parse(( GlobalConfig.GetInstance().GetGameIntByKey("fullyOccupyTimeMinSpan", 0) * 60 ).ToString());
			long tTime = mOccupyTime + surplusTime;
			
			BJDebug.LogCG("tTime = " + tTime);
			InitTimeTick();
			BJDebug.LogCG("mIsOffense = " + mIsOffense);
			BJDebug.LogCG("mIsOccupyOther = " + mIsOccupyOther);
			BJDebug.LogCG("mIsCaptain = " + mIsCaptain);

			// Only a room host who is not on offense, and whose node has not been reported
			// occupied by others, may start the battle.
			if(!mIsOffense && !mIsOccupyOther && IsRoomHost)
			{
				BJDebug.LogCG("XXXXX");
				mGuildGiveBattleBtn.SetActive(true);
			}
			
			// tip_18 goes only to an offense host, and it shares its once-only flag with tip_5.
			if(mIsOffense && !mIsTip5 && IsRoomHost)
			{
				mIsTip5 = true;
				WeakTipController.Create(LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_18"), true);
			}
		}

		/// <summary>
		/// End-of-session countdown. gen captures this run's generation. For example, the first
		/// start sees gen 1, a later refresh makes it 2, and the first loop then ends on its next
		/// frame.
		/// </summary>
		private IEnumerator RefreshEndTime(long time)
		{
			int gen = ++mEndTimeGen;
			while (true)
			{
				// A newer countdown replaces this one.
				if (gen != mEndTimeGen)
				{
					yield break;
				}
				// Remaining seconds shown as mm:ss, so 125 gives 02:05. The hour is dropped, so
				// 3725 also shows 02:05. At zero it waits 0.2 s and runs the exit logic with no
				// button.
				mFEndTime = float.Parse((time - GameManager.GetInstance().GetCurrentTime()).ToString());
				if (mFEndTime <= 0)
				{
					yield return new WaitForSeconds(0.2f);
					OnClickExitBtn(null);
					yield break;
				}
				
				System.DateTime date = new System.DateTime(0);
				date = date.AddSeconds(mFEndTime);
				string strTime = string.Empty;
				strTime = string.Format(date.ToString(DATEFORMATE));
				mTheEndTimeLabel.text = LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_3") + strTime;
				GlobalConfig.GetInstance().DecTime(Time.deltaTime, mFEndTime);			
				yield return null;
			}
		}
		
		public void SetTeamNoOccupyTime()
		{
			mNoOccupyTime.SetActive(true);
			mFullyOccupied.SetActive(false);
			mTheFreezing.SetActive(false);
			mOccupationProgress.SetActive(false);
			WeakTipController.Create(LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_4"), true);

		}
		
		/// <summary>
		/// 观看战斗
		/// </summary>
		/// <param name="go">Go.</param>
		void WatchBattle(GameObject go)
		{
			// Replays from the reply saved in SetInfoState, which carries battleParam and isWin
			// just like a battle reply.
			OnGuildGiveBattleSuccess(mBattleParamJson);
		}
		/// <summary>
		/// 判断是不是主队
		/// </summary>
		/// <param name="lordMembers">Lord members.</param>
		private bool IsLordMembers(List<JsonValue> lordMembers)
		{
			// True when the player's gpId matches any non-null entry.
			foreach(JsonValue j in lordMembers)
			{
				if(j == null) 
				continue;
				
				if(j.Get("gpId").GetString() == PlayerInfo.GetInstance().GetGpId())
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Non-offense poll timer. It ends without a request once a battle has started, and after
		/// its delay it sends the room poll, whose reply schedules the next one.
		/// </summary>
		private IEnumerator RefreshPoll(long time)
		{
			while (true)
			{
				mPollTime = float.Parse((time - GameManager.GetInstance().GetCurrentTime()).ToString());
				if (mIsSuccessfulBattle)
				{
					break;
				}
				if (mPollTime <= 0)
				{
					yield return new WaitForSeconds(0.2f);
					GetPollGuildLandOccupyInfo();
					yield break;
				}
				
				System.DateTime date = new System.DateTime(0);
				date = date.AddSeconds(mPollTime);
				string strTime = string.Empty;
				strTime = string.Format(date.ToString(HHDATEFORMATE));
				GlobalConfig.GetInstance().DecTime(Time.deltaTime, mPollTime);			
				yield return null;
			}
		}
		
		/// <summary>
		/// Offense poll timer. It works like RefreshPoll but sends the full info request, and it
		/// also stops once a battle has started.
		/// </summary>
		private IEnumerator RefreshOffensePoll(long time)
		{
			while (true)
			{
				mOffensePollTime = float.Parse((time - GameManager.GetInstance().GetCurrentTime()).ToString());
				if (mIsSuccessfulBattle)
				{
					break;
				}
				if (mOffensePollTime <= 0)
				{
					yield return new WaitForSeconds(0.2f);
					GetGuildLandOccupyInfo();
					yield break;
				}
				
				System.DateTime date = new System.DateTime(0);
				date = date.AddSeconds(mOffensePollTime);
				string strTime = string.Empty;
				strTime = string.Format(date.ToString(HHDATEFORMATE));
				GlobalConfig.GetInstance().DecTime(Time.deltaTime, mOffensePollTime);			
				yield return null;
			}
		}
		
		private void OnClickGuildGiveBattleBtn(GameObject go)
		{
			BJDebug.LogCG("OnClickGuildGiveBattleBtn");
			GuildGiveBattle(null);
		}
		
		/// <summary>
		/// Sends the room, the chapter and the lord society id captured by SetInfoState.
		/// </summary>
		public void GuildGiveBattle(GameObject go)
		{
			SocketNetCommand netCommand = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_OCCUPY_BATTLE, OnGuildGiveBattleSuccess, OnGuildGiveBattleFail);
			netCommand.AddField ("roomId", mRoomId);
			netCommand.AddField ("chapterId", mChapterId);
			netCommand.AddField ("societyId", mLordSocietyId);
			
			SocketManager.GetInstance().Send(netCommand);
		}

		
		/// <summary>
		/// A reply without battleParam changes nothing. Otherwise mIsSuccessfulBattle stops both
		/// poll loops and suppresses the failure tips. Then the battle scene is built and loaded
		/// with the current scene as its back target.
		/// </summary>
		private void OnGuildGiveBattleSuccess(JsonValue json)
		{
			if(json.Get("battleParam").IsNull())
			{
				return;
			}
			
			mIsSuccessfulBattle = true;
			
			BJDebug.LogCG("OnGuildGiveBattleSuccess = " + JsonUtility.ToString(json));
			JsonValue battleParam = json.Get("battleParam");
			BJDebug.LogCG("battleParam = " + JsonUtility.ToString(json.Get("battleParam")));
			int isWin = json.Get("isWin").GetInt();
			if(battleParam.IsNull() || battleParam == null)
			{
				return;
			}

			GvgBattleSceneHandler.Wrap(battleParam, isWin, false);
			string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.gvgBattle, battleParam);
			BattlePlayerScene scene = new BattlePlayerScene(battleParam, sceneName);
			scene.Init ();
			scene.SetLastScene (HTSceneManager.GetInstance ().GetCurrentScene ());
			scene.SetBackUIState (SceneBackUIState.storeContent);
			
			HTSceneManager.GetInstance().LoadScene(scene);
		}
		
		/// <summary>
		/// Each of three status codes shows its own tip and refreshes the state through the room
		/// poll.
		/// </summary>
		private void OnGuildGiveBattleFail(JsonValue json)
		{
			BJDebug.LogCG("OnGuildGiveBattleFail = " + JsonUtility.ToString(json));
			if(json.Get("sc").GetString() == "3050")
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_14"), true);
				GetPollGuildLandOccupyInfo();
			}
			
			if(json.Get("sc").GetString() == "3053")
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_15"), true);
				GetPollGuildLandOccupyInfo();
			}
			
			if(json.Get("sc").GetString() == "3055")
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_16"), true);
				GetPollGuildLandOccupyInfo();
			}
		}
		
		/// <summary>
		/// Opens the cost dialog for skipping the freezing cooldown. It shows tip_8 when 5 or fewer
		/// seconds remain, yet the dialog still opens.
		/// </summary>
		private void OnClickGuildCoolingBattleBtn(GameObject go)
		{
			BJDebug.LogCG("OnClickGuildCoolingBattleBtn");		
			if(mTime <= 5)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_8"), true);
			}
			
			// Rounds mTime up to whole 60-second blocks. For example, 125 gives 2 + 1 = 3 and 120
			// gives 2. The cost is blocks times speedUpOccupyRecoverTimeCost.
			int hours = (int)mTime / 60 + ((int)mTime % 60 == 0 ? 0 : 1);
			CostDialogController.Create(LanguageManager.GetInstance().GetText("arena_remove_cd_time"), GlobalConfig.GetInstance().GetGameIntByKey("speedUpOccupyRecoverTimeCost", 0) * hours, SendRemoveCDTime, 1002).SetAutoClose(true);
		}
		
		protected void SendRemoveCDTime(GameObject go)
		{
			// The cost is computed again from the current mTime, so it can be lower than the
			// amount shown in the dialog if the countdown moved on meanwhile.
			int hours = (int)mTime / 60 + ((int)mTime % 60 == 0 ? 0 : 1);
			if (!KnapsackManager.GetInstance().IsDiamondEnough(hours * GlobalConfig.GetInstance().GetGameIntByKey("speedUpOccupyRecoverTimeCost", 0)))
			{
				BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackNotEnoughTip(1002, true)), true);
				return;
			}
			// Sent without any fields. The server is left to work out which cooldown to clear.
			SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_GUILD_OCCUPY_REMOVE_CD_TIME, RemoveCDTimeSuccess, RemoveCDTimeFail);
			SocketManager.GetInstance().Send(netCommand);
		}
		
		/// <summary>
		/// Applies the currency change from the reply, then refreshes the state so the panel leaves
		/// freezing.
		/// </summary>
		protected void RemoveCDTimeSuccess(JsonValue json)
		{
			RewardInfo rewardInfo = new RewardInfo(json);
			RewardManager.GetInstance().ProcessCurrency(json, true, false);
			GetGuildLandOccupyInfo();
		}
		
		protected void RemoveCDTimeFail(JsonValue json)
		{
			BJDebug.LogCG("RemoveCDTimeFail = " + JsonUtility.ToString(json));
			if(json.Get("sc").GetString() == "3058")
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_8"), true);
			}
		}

		/// <summary>
		/// Both branches confirm the same retreat. Only the warning text differs with mCanOccupy.
		/// </summary>
		private void OnClickGuildGiveRetreatBtn(GameObject go)
		{
			BJDebug.LogCG("OnClickGuildGiveRetreatBtn");
			if(mCanOccupy)
			{
				TalraTo.ConfirmDlg.CreateConfirm(GuildGiveRetreat, null, LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_9"));
			}
			else
			{
				TalraTo.ConfirmDlg.CreateConfirm(GuildGiveRetreat, null, LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_10"));
			}
		}
		
		private void OnClickGuildJoinBtn(GameObject go)
		{
			BJDebug.LogCG("OnClickGuildJoinBtn");
			TalraTo.ConfirmDlg.CreateConfirm(GuildJoin, null, LanguageManager.GetInstance().GetText("GuildLandOccupyTeam_tip_11"));
		}
		
		/// <summary>
		/// Re-sends the info request with isJoinIn set to 1. The reply then redraws the panel like
		/// any refresh.
		/// </summary>
		private void GuildJoin(GameObject go)
		{
			GetGuildLandOccupyInfo(1);
		}
		
		/// <summary>
		/// Sent without any fields. Success closes the panel, and failure is only logged.
		/// </summary>
		public void GuildGiveRetreat(GameObject go)
		{
			SocketNetCommand netCommand = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_OCCUPY_RETREAT, OnGuildGiveRetreatSuccess, OnGuildGiveRetreatFail);
            SocketManager.GetInstance().Send(netCommand);	
		}

		private void OnGuildGiveRetreatSuccess(JsonValue json)
		{
			BJDebug.LogCG("OnGuildGiveRetreatSuccess = " + JsonUtility.ToString(json));
			mRoot.End();
		}
		
		private void OnGuildGiveRetreatFail(JsonValue json)
		{
			BJDebug.LogCG("OnGuildGiveRetreatFail = " + JsonUtility.ToString(json));
		}
		/// <summary>
		/// 初始化主界面
		/// </summary>
		private void InitModel()
		{
			// Looks widgets up by their names in the panel, wires the click handlers and hides
			// every action button until a reply decides which ones to show.
			mRewardInfoGrid = mBehavior.GetCtrl("RewardInfoGrid");
			mRewardInfoKnapsackItem = mBehavior.GetCtrl("RewardInfoKnapsackItem");
			guild_log_obj = mBehavior.GetCtrl("guild_log_obj");
			mFullyOccupied = mBehavior.GetCtrl("FullyOccupied");
			mTheFreezing = mBehavior.GetCtrl("TheFreezing");
			mOccupationProgress = mBehavior.GetCtrl("OccupationProgress");
			mNoOccupyTime = mBehavior.GetCtrl("NoOccupyTime");
			OccupationProgressSlider = mBehavior.GetSlider("OccupationProgress_slider");
			mFullyOccupiedSprite = mBehavior.GetSprite("FullyOccupied_Sprite");
			
			mExitBtn = mBehavior.GetCtrl("guild_close_panel_btn");
			UIEventListener.Get(mExitBtn).onClick = OnClickExitBtn;
			
			mGuildLandOccupyExplainBtn = mBehavior.GetCtrl("rule_btn");
			UIEventListener.Get(mGuildLandOccupyExplainBtn).onClick = OnClickGuildLandOccupyExplainBtn;
			
			mTalkIcon = mBehavior.GetCtrl("guild_talk_btn");
			UIEventListener.Get(mTalkIcon).onClick = OnTalk;
			
			mGuildJoinBtn = mBehavior.GetCtrl("guild_join_btn");
			UIEventListener.Get(mGuildJoinBtn).onClick = OnClickGuildJoinBtn;

			mGuildGiveBattleBtn = mBehavior.GetCtrl("guild_give_battle_btn");
			UIEventListener.Get(mGuildGiveBattleBtn).onClick = OnClickGuildGiveBattleBtn;
			
			mGuildCoolingBattleBtn = mBehavior.GetCtrl("guild_ cooling_battle_btn");
			UIEventListener.Get(mGuildCoolingBattleBtn).onClick = OnClickGuildCoolingBattleBtn;
			
			mGuildGiveRetreatBtn = mBehavior.GetCtrl("guild_give_retreat_btn");
			UIEventListener.Get(mGuildGiveRetreatBtn).onClick = OnClickGuildGiveRetreatBtn;

			mGuildJoinBtn.SetActive(false);
			mGuildGiveBattleBtn.SetActive(false);
			mGuildCoolingBattleBtn.SetActive(false);
			mGuildGiveRetreatBtn.SetActive(false);	
			
			// Slot objects are named by their key, "0" to "4" for the left column and "5" to "9"
			// for the right column, which gives both dictionaries their key ranges.
			for (int i = 0; i < TEAM_MAX_COUNT; ++i)
			{
				string name = i.ToString();
				mGuildShadowLeftList.Add(i, mBehavior.GetCtrl(name));
				string rightName = (5+i).ToString();
				mGuildShadowRightList.Add(5+i, mBehavior.GetCtrl(rightName));
			}
			
			mOccupationProgressTimingLabel = mBehavior.GetLabel("OccupationProgress_timing_label");
			mTheEndTimeLabel = mBehavior.GetLabel("the_end_time_label");
			mTheFreezingTimingLabel = mBehavior.GetLabel("TheFreezing_timing_label");
			mTitleLabel = mBehavior.GetLabel("title_label");
			
			mGuildShadowNameLeftLabel = mBehavior.GetLabel("guild_shadow_name_left_label");
			mGuildShadowNameRightLabel = mBehavior.GetLabel("guild_shadow_name_right_label");
			mGuildShadowNameLeftLabel.gameObject.SetActive(false);
			mGuildShadowNameRightLabel.gameObject.SetActive(false);
			
			// Sixteen localized labels, each refreshed once at load.
			mGuildLandOccupyLabs = new BJLanguageTextPair[16];
			mGuildLandOccupyLabs[0] = mBehavior.GetTextPair("guild_shadow_title_name_label");
			mGuildLandOccupyLabs[1] = mBehavior.GetTextPair("wait_state_label");
			mGuildLandOccupyLabs[2] = mBehavior.GetTextPair("FullyOccupied_guild_name_label");
			mGuildLandOccupyLabs[3] = mBehavior.GetTextPair("FullyOccupied_label");
			mGuildLandOccupyLabs[4] = mBehavior.GetTextPair("TheFreezing_label");
			mGuildLandOccupyLabs[5] = mBehavior.GetTextPair("OccupationProgress_label");
			mGuildLandOccupyLabs[6] = mBehavior.GetTextPair("NoOccupyTime_label");
			mGuildLandOccupyLabs[7] = mBehavior.GetTextPair("occupy_output_label");
			mGuildLandOccupyLabs[8] = mBehavior.GetTextPair("guild_give_battle_btn_label");
			mGuildLandOccupyLabs[9] = mBehavior.GetTextPair("guild_ cooling_battle_btn_label");
			mGuildLandOccupyLabs[10] = mBehavior.GetTextPair("guild_give_retreat_btn_label");
			mGuildLandOccupyLabs[11] = mBehavior.GetTextPair("guild_join_btn_label");
			mGuildLandOccupyLabs[12] = mBehavior.GetTextPair("guild_shadow_tab_label");
			mGuildLandOccupyLabs[13] = mBehavior.GetTextPair("guild_shadow_tab_label_select");
			mGuildLandOccupyLabs[14] = mBehavior.GetTextPair("guild_shadow_log_tab_label");
			mGuildLandOccupyLabs[15] = mBehavior.GetTextPair("guild_shadow_log_tab_label_select");
			
			foreach (BJLanguageTextPair key in mGuildLandOccupyLabs)
			{
				key.Refresh();
			}
			CreateMiniChat();
		}
		
		void CreateMiniChat()
		{
			// Loads the mini chat prefab under the talk icon and sets its depth to one above this
			// panel, so it draws on top, on the society channel.
			GameObject miniChatobj = AssetBundleLoad.Instance.LoadObject<GameObject>("miniPanelobj", ".prefab");
			GameObject mMiniChat = NGUITools.AddChild(mTalkIcon, miniChatobj);
			NGUIUtility.AdjustPanelDepth(mMiniChat, mBehavior.GetComponent<UIPanel>().depth + 1, false);
			MiniChatController mctrl = BaseBehavior.GetControllerObj<MiniChatController>(mMiniChat);
			mctrl.SetChannel(ChatType.Society, true);
		}
		
		/// <summary>
		/// Only the first call creates and starts the timer. Later calls, even after it has
		/// stopped, do nothing.
		/// </summary>
		private void InitTimeTick()
		{
			if (mTimer == null)
			{
				mTimer = Timer.Create (mBehavior.gameObject, TimeTick, 0, 1);
				mTimer.StartTimer ();
			}
		}

		private void TimeTick(float time)
		{
			// Seconds left until mOccupyTime plus one hour, clamped at 0. The slider divides by
			// fullyOccupyTimeMinSpan minutes in seconds. For example, occupyTime 1000, now 2800
			// and span 60 give 1800 left and a slider value of 0.5.
			leftTime = mOccupyTime + (1 * 60 * 60) - GameManager.GetInstance().GetCurrentTime();
			
			if (leftTime < 0)
			{
				leftTime = 0;
			}
			mOccupationProgressTimingLabel.text = Timer.GetFormatTime(leftTime, false);
			sliderVal = leftTime / float.Parse(( GlobalConfig.GetInstance().GetGameIntByKey("fullyOccupyTimeMinSpan", 0) * 60 ).ToString());
			OccupationProgressSlider.value = sliderVal;
			
			
			// The timer stops once nothing is left, and InitTimeTick will not restart it.
			if (leftTime < 1)
			{
				mTimer.StopTimer();
			}
		}
	}
}
