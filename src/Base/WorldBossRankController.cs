/*
 * Builds the world boss ranking panel: Create loads the panel prefab, attaches the controller,
 * loads the boss's reward table and requests the rank list from the server. The reply is parsed
 * into BossRankInfo, with one RankInfo per row. NetRefresh fills the header for whichever of the
 * guild or personal tabs is selected, and two coroutines add one row per frame to each tab's grid
 * through WorldBossRankItemController, which picks the reward whose rank range covers that row.
 * mPersonHide and mGuildHide, set by those coroutines, decide whether a tab shows its list or the
 * empty tip.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
	public class WorldBossInfo
	{
		public int bossId;
		public int remainHp;
		public int totalHp;
		public int level;
		public string killName;
		public int beKilled;
		public int rebornTime;

		/// <summary>
		/// Reads every field from the nested "bossInfo" object, not from the top level of the
		/// reply.
		/// </summary>
		public WorldBossInfo (JsonValue json)
		{
			JsonValue bossInfoJson = json.Get("bossInfo");
			this.bossId = bossInfoJson.Get("bossId").GetInt();
			this.remainHp = bossInfoJson.Get("remainHp").GetInt();
			this.totalHp = bossInfoJson.Get("totalHp").GetInt();
			this.level = bossInfoJson.Get("level").GetInt();
			this.killName = bossInfoJson.Get("killName").GetString();
			this.beKilled = bossInfoJson.Get("beKilled").GetInt();
			this.rebornTime = bossInfoJson.Get("rebornTime").GetInt();
		}
	}

	public class WorldBossRankController
	{
		private const string GUI_PATH = "WorldBossRankPanel";
		private enum RankType
		{
			Guild_Rank = 0,
			Person_Rank = 1,
		}

		private LSharpBehavior mBehavior;
		private UIComponent mUIComponent;
		private BossPVEConfig mEInfo;
		/// <summary>
		/// Null until the first rank reply; NetRefresh returns early while it is null.
		/// </summary>
		private BossRankInfo mBossRankInfo;
		private List<BossPVERewardConfig> mRewardConfig;
		/// <summary>
		/// True when that tab's list is empty, so HideAll shows the empty tip instead of the list;
		/// both start false and are set by the row coroutines.
		/// </summary>
		private bool mPersonHide = false;
		private bool mGuildHide = false;

		private UILabel rank_title_label;
		private UILabel my_rank_label;
		private UILabel my_rank_value_label;
		private UILabel my_total_hurt_label;
		private UILabel my_total_hurt_value_label;
		private UILabel my_get_desc_label;
		private UILabel menu_rank_title;
		private UILabel menu_name_title;
		private UILabel menu_hurt_title;
		private UILabel menu_reward_title;
		private UILabel toggle_guild_label;
		private UILabel toggle_person_label;
		private UILabel none_tip;

		private GameObject mPersonRankParent;
		private GameObject mGuildRankParent;
		private GameObject mRankItem;
		private GameObject mMainUI;

		private RankType rankType;

		/// <summary>
		/// Only caches the panel's labels and controls and sets their fixed texts; boss data comes
		/// later through Create. The personal tab is selected first, matching the personal titles
		/// set below.
		/// </summary>
		public WorldBossRankController (LSharpBehavior behavior)
		{
			this.mBehavior = behavior;
			this.mUIComponent = this.mBehavior.gameObject.GetComponent<UIComponent> ();

			rankType = RankType.Person_Rank;

			rank_title_label = mBehavior.GetLabel ("rank_title_label");
			my_rank_label = mBehavior.GetLabel ("my_rank_label");
			my_rank_value_label = mBehavior.GetLabel ("my_rank_value_label");
			my_total_hurt_label = mBehavior.GetLabel ("my_total_hurt_label");
            my_total_hurt_value_label = mBehavior.GetLabel("my_total_hurt_value_label");
			my_get_desc_label = mBehavior.GetLabel ("my_get_desc_label");
			menu_rank_title = mBehavior.GetLabel ("menu_rank_title");
			menu_name_title = mBehavior.GetLabel ("menu_name_title");
			menu_hurt_title = mBehavior.GetLabel ("menu_hurt_title");
			menu_reward_title = mBehavior.GetLabel ("menu_reward_title");
			toggle_guild_label = this.mBehavior.GetLabel ("toggle_guild_label");
			toggle_person_label = this.mBehavior.GetLabel ("toggle_person_label");
			none_tip = mBehavior.GetLabel ("none_tip");

			none_tip.text = LanguageManager.GetInstance().GetText ("world_rank_none");

			my_total_hurt_label.text = LanguageManager.GetInstance().GetText ("world_total_hurt_lab");
			my_get_desc_label.text = LanguageManager.GetInstance().GetText ("world_get_desc");
			menu_rank_title.text = LanguageManager.GetInstance().GetText ("world_boss_rank_paiming_label");
			menu_hurt_title.text = LanguageManager.GetInstance().GetText ("world_boss_rank_shanghai_label");
			menu_reward_title.text = LanguageManager.GetInstance().GetText ("battle_ui_reward");
			toggle_guild_label.text = LanguageManager.GetInstance().GetText ("world_guild_tog");
			toggle_person_label.text = LanguageManager.GetInstance().GetText ("world_person_tog");

			rank_title_label.text = LanguageManager.GetInstance().GetText ("world_person_title");
			my_rank_label.text = LanguageManager.GetInstance().GetText ("boss_award_now_rank_label");
			menu_name_title.text = LanguageManager.GetInstance().GetText ("world_person_name_lab");

			mPersonRankParent = this.mBehavior.GetCtrl ("message_person_parent");
			mGuildRankParent = mBehavior.GetCtrl ("message_guild_parent");
			mRankItem = mBehavior.GetCtrl ("message_item");
			mMainUI = mBehavior.GetCtrl ("PersonRank");
            // Toggle 00 switches to the guild tab and toggle 01 to the personal tab.
            UIEventListener.Get(mBehavior.GetCtrl("rank_toggle_00")).onClick = OnGuild;
            UIEventListener.Get(mBehavior.GetCtrl("rank_toggle_01")).onClick = OnPerson;

			// Hides the list and shows the empty tip until a reply arrives.
			this.HideAll (true);
		}

		public static WorldBossRankController Create (BossPVEConfig eInfo)
		{
			GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject (WorldBossRankController.GUI_PATH);
			WorldBossRankController controller = BaseBehavior.GetControllerObj<WorldBossRankController> (panelObj);
			// mEInfo must be set before SendGetRankList, which reads its id as the request index.
			controller.mEInfo = eInfo;
			controller.mRewardConfig = new List<BossPVERewardConfig>();
			// The reward rows for this boss id replace the empty list made just above; each rank
			// row later picks its reward from them.
			controller.mRewardConfig = BossPVEManager.GetInstance().GetBossPVERewardConfigListByBossId(eInfo.GetId());

			controller.SendGetRankList();

			return controller;
		}

		/// <summary>
		/// true shows only the empty tip, false shows only the rank list.
		/// </summary>
		private void HideAll (bool hideUI)
		{
			mMainUI.SetActive(!hideUI);
			none_tip.gameObject.SetActive(hideUI);
		}

		private void OnGuild (GameObject go)
		{
			// Clicking the tab that is already selected does nothing, so the header is not
			// redrawn.
			if (rankType == RankType.Guild_Rank) {
				return;
			}

			rankType = RankType.Guild_Rank;

			NetRefresh ();
		}

		private void OnPerson (GameObject go)
		{
			if (rankType == RankType.Person_Rank) {
				return;
			}

			rankType = RankType.Person_Rank;

			NetRefresh ();
		}

		/// <summary>
		/// Reads mBossRankInfo; until the first reply has arrived it does nothing, and SetRankList
		/// redraws the selected tab later.
		/// </summary>
		private void NetRefresh(){	
			if (mBossRankInfo == null) {
				return;
			}
			switch (rankType) {
				case RankType.Guild_Rank:
					rank_title_label.text = LanguageManager.GetInstance().GetText ("world_guild_title");
					my_rank_label.text = LanguageManager.GetInstance().GetText ("world_guild_rank_lab");
					menu_name_title.text = LanguageManager.GetInstance().GetText ("guild_name_title");

					my_rank_value_label.text = mBossRankInfo.mySoceityRank + "";
					my_total_hurt_value_label.text = mBossRankInfo.mySocietyDemage + "";

					// Shows the guild list or its empty tip, depending on whether the guild list
					// came back empty.
					HideAll (mGuildHide);
					break;
				case RankType.Person_Rank:
					rank_title_label.text = LanguageManager.GetInstance().GetText ("world_person_title");
					my_rank_label.text = LanguageManager.GetInstance().GetText ("world_person_rank_lab");
					menu_name_title.text = LanguageManager.GetInstance().GetText ("world_person_name_lab");

					my_rank_value_label.text = mBossRankInfo.myRank + "";
					my_total_hurt_value_label.text = mBossRankInfo.myDemage + "";

					HideAll (mPersonHide);
					break;
			}
		}

		public void SendGetRankList ()
		{
			// Asks the server for this boss's rank lists; the reply goes to SetRankList, which
			// redraws both tabs.
			SocketNetCommand BossRankCmd = new SocketNetCommand (this.mBehavior, NetProtocol.ON_WORLD_BOSS_PVE_RANKLIST, new SystemDelegate.NetDelegate (this.SetRankList));
			BossRankCmd.AddField ("gpId", PlayerInfo.GetInstance ().GetGpId ());
			BossRankCmd.AddField ("index", this.mEInfo.GetId ());
			SocketManager.GetInstance ().Send (BossRankCmd);
		}

		private void SetRankList (JsonValue json)
		{
			// Each reply replaces the previous data; NetRefresh here draws the header with the old
			// empty flags, and the coroutines started next set the flags and redraw it.
			mBossRankInfo = new BossRankInfo(json);

			NetRefresh ();
			ShowRankMessage ();
		}

		private void ShowRankMessage ()
		{
			// Each coroutine runs its code up to the first yield at once, so both empty flags are
			// set before this method returns.
			mBehavior.StartCoroutine (ShowPersonRankMessage ());
			mBehavior.StartCoroutine (ShowGuildRankMessage ());
		}

		private IEnumerator ShowPersonRankMessage(){
			int itemNum = mBossRankInfo.rankInfos.Count;
			// An empty list flags this tab for the empty tip; NetRefresh then redraws whichever
			// tab is selected.
			mPersonHide = itemNum == 0;

			NetRefresh ();

			for (int i = 0; i < mBossRankInfo.rankInfos.Count; i++) {
				// Reward type 1 picks personal reward rows from the config; guild rows use 2.
				int rewardType = 1;
				// A row is highlighted when its rank equals the player's own rank, e.g. myRank 4
				// marks the row with worldBossRank 4.
				bool isPlayer = mBossRankInfo.rankInfos [i].worldBossRank == mBossRankInfo.myRank;
				WorldBossRankItemController item = WorldBossRankItemController.Create (mPersonRankParent,
					mRankItem, mRewardConfig, mBossRankInfo.rankInfos [i], rewardType, isPlayer);
				// The grid is enabled again after each added row so it arranges the new child.
				mPersonRankParent.GetComponent<UIGrid> ().enabled = true;
				// Waits one frame per row, so long lists are built over several frames.
				yield return 1;
			}
		}

		private IEnumerator ShowGuildRankMessage(){
			int itemNum = mBossRankInfo.societyRankInfos.Count;
			mGuildHide = itemNum == 0;

			NetRefresh ();

			for (int i = 0; i < mBossRankInfo.societyRankInfos.Count; i++) {
				int rewardType = 2;
				// The guild row whose rank matches the player's guild rank is highlighted.
				bool isPlayer = mBossRankInfo.societyRankInfos [i].worldBossRank == mBossRankInfo.mySoceityRank;
				WorldBossRankItemController item = WorldBossRankItemController.Create (mGuildRankParent,
					mRankItem, mRewardConfig, mBossRankInfo.societyRankInfos [i], rewardType, isPlayer);
				mGuildRankParent.GetComponent<UIGrid> ().enabled = true;
				yield return 1;
			}
		}
	}

	public class BossRankInfo
	{
		public int myDemage;
		public int myRank;
		public int mySocietyDemage;
		public int mySoceityRank;
		public List<RankInfo> rankInfos;  
		public List<RankInfo> societyRankInfos;
		public List<int> demageIds;
		public List<int> bossIds;

		public BossRankInfo(JsonValue json)
		{
			// The locals rankInfos and societyRankInfos are the JSON arrays and hide the
			// same-named fields; the lists are reached through this., as in the loops below.
			JsonValue rankInfos = json.Get("rankInfo");
			JsonValue societyRankInfos = json.Get("societyRankInfo");
			myDemage = json.Get("myDemage").GetInt();
			myRank = json.Get("myRank").GetInt();
			mySocietyDemage = json.Get("mySocietyDemage").GetInt();
			mySoceityRank = json.Get("mySoceityRank").GetInt();
			// targetDemageRecvInfo and targetLevelRecvInfo are copied as plain int lists into
			// demageIds and bossIds.
			JsonValue targetDemageRecvInfo = json.Get("targetDemageRecvInfo");
			demageIds = new List<int>();
			for (int i = 0; i < targetDemageRecvInfo.GetLength(); i++) {
				demageIds.Add(targetDemageRecvInfo.Get(i).GetInt());
			}
			JsonValue targetLevelRecvInfo = json.Get("targetLevelRecvInfo");
			bossIds = new List<int>();
			for (int i = 0; i < targetLevelRecvInfo.GetLength(); i++) {
				bossIds.Add(targetLevelRecvInfo.Get(i).GetInt());
			}
			BJDebug.Log("demageIds Count:" + demageIds.Count);
			BJDebug.Log("bossLvIds Count:" + bossIds.Count);
			this.rankInfos = new List<RankInfo>();
			for (int i = 0; i < rankInfos.GetLength(); i++) {
				RankInfo rankInfo = new RankInfo(rankInfos.Get(i));
				this.rankInfos.Add(rankInfo);
			}
			this.societyRankInfos = new List<RankInfo>();
			for (int i = 0; i < societyRankInfos.GetLength(); i++) {
				RankInfo rankInfo = new RankInfo(societyRankInfos.Get(i));
				this.societyRankInfos.Add(rankInfo);
			}
		}
	}

	public class RankInfo
	{
		public string name;
		public int icon;
		public int level;
		public int heroId;
		public long battleCombat;
		public long bossDemage;    
		public int worldBossRank;

		/// <summary>
		/// Reads one row of either rank list; worldBossRank is the row's place, and heroId picks
		/// the gender icon in the row view.
		/// </summary>
		public RankInfo(JsonValue json){
			JsonValue teamInfoJson = json.Get ("teamInfo");
			this.name = json.Get ("name").GetString();
			this.icon = json.Get ("icon").GetInt();
			this.level = json.Get ("level").GetInt();
			this.heroId = json.Get ("heroId").GetInt();
			this.battleCombat = json.Get ("battleCombat").GetLong();
			this.bossDemage = json.Get ("bossDemage").GetLong();
			this.worldBossRank = json.Get ("worldBossRank").GetInt();
		}
	}

	public class WorldBossRankItemController{
		private LSharpBehavior mBehavior;

		private GameObject[] mRankIconThree;
		private UILabel mRankValLab;
		private UILabel mRankValLab1;
		private UILabel mNameValLab;
		private UILabel mScoreValLab;
		private GameObject mSexBoyIcon;
		private GameObject mSexGirlIcon;
		private GameObject mKnapItem;
		private GameObject mKnapItemParent;
		private UIGrid mKnapItemParentGrid;
		private GameObject mBg;
		private GameObject mPlayerBg;

		/// <summary>
		/// Caches the row prefab's controls by name; mRankIconThree holds the first, second and
		/// third place icons in that order, indexed by rank minus one.
		/// </summary>
		public WorldBossRankItemController(LSharpBehavior behavior){
			this.mBehavior = behavior;

			this.mKnapItem = this.mBehavior.GetCtrl ("message_item_knap");
			this.mKnapItemParent = this.mBehavior.GetCtrl ("message_item_knap_parent");
			this.mKnapItemParentGrid = this.mKnapItemParent.GetComponent<UIGrid> ();
			this.mRankIconThree = new GameObject[3];
			this.mRankIconThree[0] = this.mBehavior.GetCtrl ("message_item_rank_one");
			this.mRankIconThree[1] = this.mBehavior.GetCtrl ("message_item_rank_two");
			this.mRankIconThree[2] = this.mBehavior.GetCtrl ("message_item_rank_three");
			this.mRankValLab = this.mBehavior.GetLabel ("message_item_rank_label");
			this.mRankValLab1 = this.mBehavior.GetLabel ("message_item_rank_label1");
			this.mNameValLab = this.mBehavior.GetLabel ("message_item_name_label");
			this.mScoreValLab = this.mBehavior.GetLabel ("message_item_hurt_value_label");
			this.mSexBoyIcon = this.mBehavior.GetCtrl ("message_item_sex_boy");
			this.mSexGirlIcon = this.mBehavior.GetCtrl ("message_item_sex_girl");
			this.mBg = this.mBehavior.GetCtrl ("message_item_bg");
			this.mPlayerBg = this.mBehavior.GetCtrl ("message_item_selef_bg");
		}

		public static WorldBossRankItemController Create (GameObject parent, GameObject preItem, 
			List<BossPVERewardConfig> rewardConfig, RankInfo info, int rewardType, bool isPlayer)
		{
			// Clones preItem under parent and activates the clone before Init fills it.
			GameObject item = NGUITools.AddChild (parent, preItem);
			item.SetActive (true);
			WorldBossRankItemController controller = BaseBehavior.GetControllerObj<WorldBossRankItemController> (item);
			controller.Init (info, rewardConfig, rewardType, isPlayer);

			return controller;
		}

		public void InitKnaps(RewardInfo reward){
			for (int i = 0; i < reward.GetItems ().Count; i++)
			{
				KnapsackItem itemData = reward.GetItems () [i];
				// Creates one item view per reward item, drawn with the small atlas; the grid is
				// enabled once after all are added.
				GameObject itemObj = KnapsackItemController.Create (mKnapItem, mKnapItemParent, itemData, false, false);
				itemObj.GetComponent<LSharpBehavior> ().CallMethod ("RefreshSmallAtlas", true);
			}

			mKnapItemParentGrid.enabled = true;
		}

		public void Init(RankInfo info, List<BossPVERewardConfig> rewardConfig, int rewardType, bool isPlayer){

			// Points the row's drag handler at the UIScrollView two levels up (row, grid, scroll
			// view) so dragging a row scrolls the list.
			mBehavior.gameObject.GetComponent<UIDragScrollView> ().scrollView = mBehavior.transform.parent.parent.GetComponent<UIScrollView>();

			// Uses the first config row whose reward type matches and whose inclusive rank range
			// holds this rank, e.g. rank 5 matches a range of 4 to 10; ranks with no match show no
			// reward items.
			for (int i = 0; i < rewardConfig.Count; i++) {
				if (rewardType != rewardConfig [i].GetRewardType ()) {
					continue;
				}
				if (info.worldBossRank < rewardConfig [i].GetRankStart () || info.worldBossRank > rewardConfig [i].GetRankEnd ()) {
					continue;
				}

				UISprite reward_coin = mBehavior.GetSprite ("message_item_reward_coin");
				UISprite reward_pp = mBehavior.GetSprite ("message_item_reward_pp");

				JsonValue reward = rewardConfig [i].GetRewardInfo ();

				RewardInfo r = RewardInfo.CreateRewardInfo (reward);

				InitKnaps (r);

				// Stops at the first match, so overlapping ranges never add a second set of
				// rewards.
				break;
			}

			// Exactly one of the two backgrounds is shown: the player background on the player's
			// own row, the plain one elsewhere.
			mBg.SetActive (!isPlayer);
			mPlayerBg.SetActive (isPlayer);
			
			int rank = info.worldBossRank;
			SetRankIcon (rank);
			this.mNameValLab.text = info.name;
			this.mScoreValLab.text = info.bossDemage + "";
			// heroId 1 shows the boy icon, 2 the girl icon, and any other value shows neither.
			this.mSexBoyIcon.SetActive (info.heroId == 1);
			this.mSexGirlIcon.SetActive (info.heroId == 2);
		}
			
		/// <summary>
		/// 排名图标
		/// </summary>
		/// <param name="rank">名次</param>
		private void SetRankIcon (int rank)
		{
			// Ranks below 1 show neither icon nor number; 1 to 3 show a medal, e.g. rank 2 turns
			// on mRankIconThree[1]; above 3, both rank labels show the number.
			if (rank < 1) {
				return;
			}
			if (rank <= 3) {
				this.mRankIconThree [rank - 1].SetActive (true);
			} else if (rank > 3) {
				this.mRankValLab.gameObject.SetActive (true);
				this.mRankValLab1.gameObject.SetActive (true);
				this.mRankValLab.text = rank.ToString ();
				this.mRankValLab1.text = rank.ToString ();
			}
		}
	}
		
	/// <summary>
	/// Controls a tip panel and a looping animation on the object it is attached to; while the
	/// navigation condition is met, a timer keeps the panel's visibility in step with a red-state
	/// flag from TrialsManager.
	/// </summary>
	public class WorldBossTipBtnController{
		private LSharpBehavior mBehaviour;
		private UILabel mTipLabel;
		private bool mShow;
		private Timer timer;
		private GameObject mTipPanel;

		public WorldBossTipBtnController(LSharpBehavior behaviour){
			this.mBehaviour = behaviour;

			this.mTipPanel = mBehaviour.GetCtrl ("offset");
			this.mTipLabel = this.mBehaviour.GetLabel ("TipLabel");
			this.mTipLabel.text = LanguageManager.GetInstance ().GetText ("world_boss_tip_btn_mes");

			Init ();
		}

		private void Init(){
			// When this condition is not met the tip panel is hidden and no timer is made, but the
			// animation still loops.
			bool storyMax = IsStoryEnough (10055, false);

			if (storyMax) {
				timer = Timer.Create (mBehaviour.gameObject, RefreshTimeShow, 0, 5);
				timer.StopTimer ();
				timer.StartTimer ();
			} else {
				this.mTipPanel.gameObject.SetActive (false);
			}

			this.mBehaviour.StartCoroutine (InfoContentAnim ());
		}

		public void OnEnable(){
			// Starts another animation loop when the object is enabled again.
			mBehaviour.StartCoroutine (InfoContentAnim ());
		}

		public bool IsStoryEnough (int id, bool isTip = false)
		{
			NavigationStepData mNavStepData = NavigationDataManager.instance.GetNavPathConfig (id);

			// With no navigation config for the id, the condition counts as met and the method
			// returns true.
			if (mNavStepData != null) {
				return GuideCondition.IsFulfil (mNavStepData.conditionConfig, isTip);
			}

			return true;
		}

		private void RefreshTimeShow(float time){
			// Shown while TrialsManager reports the red state for the same id used in Init, and
			// hidden otherwise.
			mTipPanel.gameObject.SetActive (
				TrialsManager.GetInstance().GetRedState(10055));
		}

		private IEnumerator InfoContentAnim(){
			// Plays the Animation on the object every 6 seconds for as long as the coroutine runs.
			while (true) {
				Animation anim = mBehaviour.GetComponent<Animation> ();
				anim.Play ();
				yield return new WaitForSeconds (6f);
			}
		}
	}
}
