/*
 * Runs a hero-story panel with three difficulty tiers. The constructor finds widgets by name
 * through the LSharpBehavior, sets their language keys and wires the click handlers. Refresh(info,
 * index) is the main entry point: it works out which tiers are unlocked, picks the current tier,
 * loads that tier's detail config and parses and sorts its drop list, then redraws the boss, logo,
 * sweep toggle, cost and drop grid. The battle and sweep handlers run the shared checks and send
 * socket commands, and their responses load a battle scene or open the sweep result panel. Refresh
 * must run before any click, because the handlers read the state it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using SystemDelegate;

namespace Base
{
	public class HeroStoryInfoPanelController
	{
		/// <summary>
		/// Sort order for the drop list. Null comes first. Types below 800000 come before types at
		/// or above 800000. Next comes the last decimal digit of the type, then the whole type.
		/// </summary>
		public class EquiComparison
		{
			/// <summary>
			/// Worked examples: x=800013 and y=500021 gives 1, so x sorts after y by the threshold
			/// alone. x=100013 and y=100021 gives 1 because digit 3 is greater than 1. x=100013 and
			/// y=200013 gives -1 because the digits tie and x is the smaller type. The result is 0
			/// only for equal types or two nulls.
			/// </summary>
			public int Compare (KnapsackItem x, KnapsackItem y)
			{
				//null check
				if (x == null) {
					if (y == null) {
						
						return 0;
					} else {
						
						return -1;
					}
				} else {
					
					if (y == null) {
						return 1;
					}
				}
				
				int xitem = x.GetItemType ();
				int yitem = y.GetItemType ();
				if (yitem < 800000 && xitem >= 800000) {
					return 1;
				} else if (xitem < 800000 && yitem >= 800000) {
					return -1;
				}
				//---按照稀有度排序
				else if (xitem % 10 > yitem % 10) {
					return 1;
				} else if (xitem % 10 < yitem % 10) {
					return -1;
				} else if (xitem % 10 == yitem % 10) {
					
					// The tie-break on the whole type number keeps the order fixed for items whose
					// last digits match.
					if (xitem > yitem) {
						return 1;
					} else if (xitem < yitem) {
						return -1;
					}
				}
				
				return 0;
					
			}
		}
		private LSharpBehavior mBehavior;
		
		/// <summary>
		/// Drop items for the current tier, rebuilt from its show-drop JSON and sorted on every
		/// Refresh. GetDropList and the item callbacks index it alongside mDropItemControllers.
		/// </summary>
		private List<KnapsackItem> mDropKnaList = new List<KnapsackItem> ();

		/// <summary>
		/// Sweep price as a knapsack item: type SWEEP_COST_TYPE, count from the tier's
		/// GetSweepCostDiamon. It is recreated on every Refresh, checked before each sweep and
		/// handed to the result panel.
		/// </summary>
		private KnapsackItem mCostItem;
		private UIToggle mSweepBtn;

		private UILabel mSweepLockLabel;

		private UILabel mSweepUnLockLabel;

		/// <summary>
		/// Tier toggles 0, 1 and 2. The same index selects heroStoryInfo.storyIdInfo and the
		/// entries of the per-tier lists.
		/// </summary>
		private UIToggle[] mLevelBtnList = new UIToggle[3];

		/// <summary>
		/// Held so that later sweep responses refresh the open result panel instead of creating
		/// another. OnExitSweepPanel clears it.
		/// </summary>
		private HerostoryQuickBattleController mSweepResultPanelContro;
		/// <summary>
		/// Formatted once in the constructor with the free-sweep level from GlobalConfig.
		/// </summary>
		private string ASK_COST_DIAMON;

		#region LetfTop

		private GameObject dropTable;
		private GameObject preDropItem;
		private UILabel difficulityName;
		private UILabel costPP;
		private GameObject timeRemaining;
		private UILabel timeVal;
		private GameObject battleBtn;


		private UISprite mDiffLogo;

		private UISprite mDiffBg;

		private UILabel mBossLv;

		private GameObject mUnknowBossTip;


		private BJLanguageTextPair mStoryDropTitle;
		private BJLanguageTextPair mChallengeBtnTitle;
		private GameObject hero_story_info_bottom;

		/// <summary>
		/// Used both as the item type of mCostItem and as the currency type passed to the cost
		/// dialog.
		/// </summary>
		private int SWEEP_COST_TYPE = 1002;

		#endregion

		#region RightPanel

		private HeroStoryDetailConfig mStoryDetailconfig;

		/// <summary>
		/// Starts at -1 so the first boss shown always loads its model. Later refreshes reload the
		/// model only when the connect id changes.
		/// </summary>
		private int mLastBossConnectId = -1;

		private HeroStoryConfig mStoryConfig;

		private HeroStoryInfo mHeroStoryInfo;

		/// <summary>
		/// Selected tier, 0 to 2. Every Refresh copies it into HeroStoryManager.curChooseIndex.
		/// </summary>
		private int mIndex;

		private bool mIsOpen;

		private List<HeroStoryDropItemController> mDropItemControllers;

		private JsonValue mDropInfoJson;

		#endregion

		#region 奖励信息

		private UILabel rewLab;

		private UISprite rewIcon;

		private UISprite mHeroStoryInfoDropInfoBg;

		#endregion

		private GameObject pointStoreBtn;

		private UILabel mNotOpenTip;

		private UISprite mHeroStoryGraySprite;

		private UIAtlas mGrayAtlas;

		private UIAtlas mColorAtlas;

		private GameObject mStoryDropTipObj;

		private UILabel mHscost;

		private GameObject mEidolonInfoObj;

		private UIButton mBossInfoBtn;

		#region Prpperenty

		private GameObject mPropertyStoryInfoGo;

		private BJLanguageTextPair mPropertyDecLabel;

		private UILabel mPropertyStoryNameLabel;

		#endregion


		private BJLanguageTextPair hero_story_info_normal_label;

		private BJLanguageTextPair hero_story_info_hard_label;

		private BJLanguageTextPair hero_story_info_hell_label;

		private BJLanguageTextPair hero_story_info_normal_uns_label;

		private BJLanguageTextPair hero_story_info_hard_uns_label;

		private BJLanguageTextPair hero_story_info_hell_uns_label;
		private BJLanguageTextPair herostory_story_drop_dec_label;
		private UILabel herostory_story_drop_dec_label_2;
		private BJLanguageTextPair herostory_radom_refresh_time_dec_label;

		private BJLanguageTextPair hero_story_info_level_title_label;

		private BJLanguageTextPair hero_story_info_cost_title_label;

		private BJLanguageTextPair herostory_proterty_dec_label;

		private UILabel mStoreTitle;

		private GameObject mActSkilRandTip;

		private GameObject mPas1SkilRandTip;

		private GameObject mPas2SkilRandTip;


		/// <summary>
		/// These three lists run in parallel, one entry per tier. Refresh clears and refills them
		/// together. IsOpenBtn and CheckCondition index them by tier, so they are empty until the
		/// first Refresh.
		/// </summary>
		List<bool> btnStateList = new List<bool>();
		List<bool> mIsLeveEnoughList = new List<bool>();
		List<HeroStoryDetailConfig> storyConfigs = new List<HeroStoryDetailConfig>();

		private GameObject mLevelNaturObj;

		private bool mIsClear;

		private UIWidget mRefrenceObj;

		private TweenAlpha mDropObjTween;

		/// <summary>
		/// Model id used when the tier's monster id is not in the monster map.
		/// </summary>
		private readonly int defaulBossId = 70024;

		/// <summary>
		/// Blocks repeat battle requests. A click clears it, and a failed check or either server
		/// response sets it again.
		/// </summary>
		private bool isClickOne = true;

		private Color mUnKnowModelColor = new Color (0f, 0.0006536f, 0.086275f);

		private int UNKNOWN_ID = 71005;


		/// <summary>
		/// Order matters here: mColorAtlas is read from mDiffBg before any atlas swap, and
		/// RefreshLanguageKey runs last, once every text pair has its key.
		/// </summary>
		public HeroStoryInfoPanelController (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			// The guide is held as not ready until Refresh finishes drawing the panel.
			GuidePause.SetReady (mBehavior.gameObject, false);

			mLevelNaturObj = mBehavior.GetCtrl ("level_nature_obj");

			dropTable = mBehavior.GetCtrl ("hero_story_diff_drop_table_obj");
			mDropObjTween = dropTable.gameObject.GetComponent<TweenAlpha> ();

			preDropItem = mBehavior.GetCtrl ("hero_story_diff_pre_drop_item_obj");
			preDropItem.SetActive (false);

			mSweepBtn = mBehavior.GetCtrl ("hero_story_quick_battle_btn").GetComponent<UIToggle> ();
			mSweepUnLockLabel = mBehavior.GetLabel ("qucik_battle_unlock_label");
			mSweepLockLabel = mBehavior.GetLabel ("qucik_battle_lock_label");
			mSweepUnLockLabel.text = LanguageManager.GetInstance ().GetText ("hstory_sweep_btn_label");
			mSweepLockLabel.text = LanguageManager.GetInstance ().GetText ("hstory_sweep_btn_label");

			hero_story_info_bottom = mBehavior.GetCtrl ("hero_story_info_bottom");

			costPP = mBehavior.GetLabel ("hero_story_info_cost_value_label");
			mHscost = mBehavior.GetLabel ("hero_story_info_cost2_value_label");

			battleBtn = mBehavior.GetCtrl ("hero_story_diff_battle_btn");

			mUnknowBossTip = mBehavior.GetCtrl ("herostory_bosstip_label");
			mUnknowBossTip.SetActive (false);




			mStoryDropTipObj = mBehavior.GetCtrl ("herostory_droptitlebg_sprite");
			mStoryDropTitle = mBehavior.GetTextPair ("herostory_storydroptip_label");
			mStoryDropTitle.key = HeroStoryLanguage.GetInstance ().herostory_title_storydrop;


			mChallengeBtnTitle = mBehavior.GetTextPair ("herostory_challenge_title");
			mChallengeBtnTitle.key = HeroStoryLanguage.GetInstance ().herostory_title_challenge;


			mLevelBtnList [0] = mBehavior.GetCtrl ("hero_story_info_normal_btn").GetComponent<UIToggle> ();
			mLevelBtnList [1] = mBehavior.GetCtrl ("hero_story_info_hard_btn").GetComponent<UIToggle> ();
			mLevelBtnList [2] = mBehavior.GetCtrl ("hero_story_info_hell_btn").GetComponent<UIToggle> ();

			mEidolonInfoObj = mBehavior.GetCtrl ("eidolon_info_panel");

			mRefrenceObj = mBehavior.GetWidget ("refrenceObj");

			mBossInfoBtn = mBehavior.GetButton ("eidolon_info_collider");

			mPropertyStoryInfoGo = mBehavior.GetCtrl ("herostory_proterty_go");
			mPropertyDecLabel = mBehavior.GetTextPair ("herostory_proterty_dec_label");
			mPropertyDecLabel.key = "hero_story_property_refresh";

			mPropertyStoryNameLabel = mBehavior.GetLabel ("herostory_proterty_story_name_label");

			pointStoreBtn = mBehavior.GetCtrl ("store_btn");

			mStoreTitle = mBehavior.GetLabel ("store_title");

			#region  小语言绑定代码
			hero_story_info_normal_label = mBehavior.GetTextPair ("hero_story_info_normal_label");
			hero_story_info_hard_label = mBehavior.GetTextPair ("hero_story_info_hard_lable");
			hero_story_info_hell_label = mBehavior.GetTextPair ("hero_story_info_hell_label");
			hero_story_info_normal_uns_label = mBehavior.GetTextPair ("hero_story_info_normal_uns_label");
			hero_story_info_hard_uns_label = mBehavior.GetTextPair ("hero_story_info_hard_uns_lable");
			hero_story_info_hell_uns_label = mBehavior.GetTextPair ("hero_story_info_hell_uns_label");
			herostory_story_drop_dec_label = mBehavior.GetTextPair ("herostory_story_drop_dec_label");
			herostory_story_drop_dec_label_2 = mBehavior.GetLabel ("herostory_story_drop_dec_label_2");
			herostory_radom_refresh_time_dec_label = mBehavior.GetTextPair ("herostory_radom_refresh_time_dec_label");
			hero_story_info_level_title_label = mBehavior.GetTextPair ("hero_story_info_level_title_label");
			hero_story_info_cost_title_label = mBehavior.GetTextPair ("hero_story_info_cost_title_label");
			herostory_proterty_dec_label = mBehavior.GetTextPair ("herostory_proterty_dec_label");

			// Each tier's selected and unselected labels get the same key, so a tier reads the
			// same in both toggle states.
			hero_story_info_normal_uns_label.key = "heroStory_difficulity_1";
			hero_story_info_hard_label.key = "heroStory_difficulity_2";
			hero_story_info_hell_uns_label.key = "heroStory_difficulity_3";

			hero_story_info_normal_label.key = "heroStory_difficulity_1";
			hero_story_info_hard_uns_label.key = "heroStory_difficulity_2";
			hero_story_info_hell_label.key = "heroStory_difficulity_3";


			herostory_story_drop_dec_label.key = "herostory_story_drop_dec_label";
			herostory_story_drop_dec_label_2.text = LanguageManager.GetInstance ().GetText ("herostory_story_drop_dec_label_2");





			hero_story_info_level_title_label.key = "hero_story_info_level_title_label";

			hero_story_info_cost_title_label.key = "hero_story_info_cost_title_label";

			herostory_proterty_dec_label.key = "herostory_proterty_dec_label";

			herostory_radom_refresh_time_dec_label.key = "herostory_radom_refresh_time_dec_label";
			#endregion
			mActSkilRandTip = mBehavior.GetCtrl ("herostory_act_skil_randtip_label");
			mPas1SkilRandTip = mBehavior.GetCtrl ("herostory_pas1_skil_randtip_label");
			mPas2SkilRandTip = mBehavior.GetCtrl ("herostory_pas2_skil_randtip_label");


			rewLab = mBehavior.GetLabel ("herostory_reward_num_lab");
			rewIcon = mBehavior.GetSprite ("herostory_reward_icon_sprite");
			mHeroStoryInfoDropInfoBg = mBehavior.GetSprite ("hero_story_info_drop_info_bg");

			// The localized template receives the free-sweep level as its first format argument.
			ASK_COST_DIAMON = string.Format (LanguageManager.GetInstance ().GetText ("ask_cost_diamon_for_sweep_hero_story"),
				GlobalConfig.GetInstance ().GetGameIntByKey ("heroStoryFreeSweepLimit", 0));
			mDropItemControllers = new List<HeroStoryDropItemController> ();
			UIEventListener.Get (battleBtn).onClick = OnClickBattleBtn;
			UIEventListener.Get (mSweepBtn.gameObject).onClick = OnClickQuickBattle;

			UIEventListener.Get (mBossInfoBtn.gameObject).onClick = OnClickBossInfoBtn;

			UIEventListener.Get (mLevelBtnList [0].gameObject).onClick = OnClickNormalBtn;
			UIEventListener.Get (mLevelBtnList [1].gameObject).onClick = OnClickHardBtn;
			UIEventListener.Get (mLevelBtnList [2].gameObject).onClick = OnClicHellBtn;

			UIEventListener.Get (pointStoreBtn).onClick = OnOpenStore;


			difficulityName = mBehavior.GetLabel ("hero_story_diff_name_label");

			timeRemaining = mBehavior.GetCtrl ("hero_story_diff_time_remain_obj");
			timeRemaining.SetActive (false);
			timeVal = mBehavior.GetLabel ("hero_story_diff_time_val_label");


			mDiffLogo = mBehavior.GetSprite ("herostory_difflogobg_sprite");
			mDiffBg = mBehavior.GetSprite ("herostory_diffmainbg_sprite");

			mBossLv = mBehavior.GetLabel ("herostory_bosslv_label");


			// The atlas the scene authored for mDiffBg is kept as the colour atlas so
			// RefreshBgLoggoAtlas can swap back to it from the gray one.
			mColorAtlas = mDiffBg.atlas;

			mNotOpenTip = mBehavior.GetLabel ("herostory_notopentip_label");
			mNotOpenTip.gameObject.SetActive (false);

			mHeroStoryGraySprite = mBehavior.GetSprite ("herostory_garyatlas_sprite");
			mHeroStoryGraySprite.gameObject.SetActive (false);
			mGrayAtlas = mHeroStoryGraySprite.atlas;

			RefreshLanguageKey ();
		}

		void OnOpenStore (GameObject go)
		{
			StoreManager.GetInstance ().curStoreType = StoreType.HStoryStore;
			StoreController.Create ();
		}


		/// <summary>
		/// A locked tier shows a tip and stops here. Clicking the tier already shown skips a
		/// redundant Refresh. The hard and hell handlers follow the same pattern.
		/// </summary>
		void OnClickNormalBtn (GameObject go)
		{	
			if (!IsOpenBtn (0)) {
				return;
			}
			if (mIndex == 0) {

				return;
			}
			mIndex = 0;
			Refresh (mHeroStoryInfo, mIndex);
		}


		

		/// <summary>
		/// For a locked tier the level shortfall is reported first, formatted with that tier's
		/// level limit. Otherwise the not-cleared tip is shown. Depends on the lists Refresh fills.
		/// </summary>
		bool IsOpenBtn (int index)
		{
			if (!btnStateList [index]) {
				if (!mIsLeveEnoughList [index]) {
					WeakTipController.Create (string.Format (LanguageManager.GetInstance ().GetText ("hero_story_detail_level_limit"),
						storyConfigs [index].GetLevelLimit ()), true);
				} else {
					WeakTipController.Create (LanguageManager.GetInstance ().GetText ("heroStory_difficulity_no_clear"), true);
				}
				return false;
			}
			return true;
		}

		void OnClickHardBtn (GameObject go)
		{
			if (!IsOpenBtn (1)) {
				return;
			}
			if (mIndex == 1) {

				return;
			}
			mIndex = 1;
			Refresh (mHeroStoryInfo, mIndex);
		}

		void OnClicHellBtn (GameObject go)
		{
			if (!IsOpenBtn (2)) {
				return;
			}
			if (mIndex == 2) {
				return;
			}
			mIndex = 2;
			Refresh (mHeroStoryInfo, mIndex);
		}

		void OnClickBossInfoBtn (GameObject go)
		{
		}


		/// <summary>
		/// Sweeping needs the current tier cleared. At or above the free-sweep level the sweep goes
		/// straight through. Below it, a cost dialog shows the tier's diamond price and calls
		/// OnSweepCallBack on confirm. Example: free level 30 and player level 25 opens the dialog;
		/// player level 30 skips it.
		/// </summary>
		void OnClickQuickBattle (GameObject go)
		{
			if (!mIsClear) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("hstory_sweep_cant_play_tip"), true);
				return;
			}
			if (GlobalConfig.GetInstance ().GetGameIntByKey ("heroStoryFreeSweepLimit", 0) <= HeroManager.GetInstance ().GetLevel ()) {
				OnSweepCallBack (go);
			} else {
				var costDialog = CostDialogController.Create (ASK_COST_DIAMON, mStoryDetailconfig.GetSweepCostDiamon (),
					                 OnSweepCallBack, SWEEP_COST_TYPE);
				costDialog.SetAutoClose (true);
			}
		}

		/// <summary>
		/// Also given to the sweep result panel as its repeat callback, so every sweep passes the
		/// cost-item check and then CheckCondition before the request is sent.
		/// </summary>
		void OnSweepCallBack (GameObject go)
		{

			if (!KnapsackManager.GetInstance ().IsItemEnough (mCostItem)) {
				WeakTipController.Create (GlobalConfig.GetKnapsackNotEnoughTip (mCostItem.GetItemType (), true), true);
				return;
			}
			if (!CheckCondition ()) {
				return;
			}
			SendQuickBattleCommand (null);

		}



		/// <summary>
		/// One handler serves both success and failure. The request carries the menu id, the detail
		/// config id and the tier index.
		/// </summary>
		void SendQuickBattleCommand (GameObject btn)
		{
			SocketNetCommand cmd = new SocketNetCommand (NetProtocol.ON_HEROSTORY_SWEEP, 
				                       QuickBattleDone, QuickBattleDone);
			cmd.AddField ("id", mHeroStoryInfo.menuId);
			cmd.AddField ("storyId", mStoryDetailconfig.GetId ());
			cmd.AddField ("storyIndex", mIndex);
			SocketManager.GetInstance ().Send (cmd);
		}

		/// <summary>
		/// On success the currency in the response is applied first. The panel is then created once
		/// and refreshed with the same json, and later sweeps only refresh it. Status 1413 shows
		/// the cannot-sweep tip; other status codes get no message here.
		/// </summary>
		void QuickBattleDone (JsonValue json)
		{
			if (json.Get ("sc").GetInt () == NetStatusCode.SUCCESS) {
				RewardManager.GetInstance ().ProcessCurrency (json, false, false);

				if (mSweepResultPanelContro == null) {
					mSweepResultPanelContro = HerostoryQuickBattleController.Create (json, mCostItem,
						OnExitSweepPanel, OnSweepCallBack);


					mSweepResultPanelContro.Refresh (json, mCostItem);



				} else {
					mSweepResultPanelContro.Refresh (json, mCostItem);
				}
			} else if (json.Get ("sc").GetInt () == 1413) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("hstory_sweep_cant_play_tip"), true);
			}
		}

		public void OnExitSweepPanel (GameObject go)
		{
			mSweepResultPanelContro = null;
		}

		/// <summary>
		/// Runs in two passes. The first uses the caller's index to load configs and rebuild the
		/// per-tier lock state. The second reloads for mIndex, which init may have changed, then
		/// parses the drops and redraws the panel.
		/// </summary>
		public void Refresh (HeroStoryInfo heroStoryInfo, int index, bool init = false)
		{
			
			GuidePause.SetReady (mBehavior.gameObject, false);
			mIndex = index;
			HeroStoryManager.GetInstance ().curChooseIndex = mIndex;

			mHeroStoryInfo = heroStoryInfo;
			mIsClear = HeroStoryManager.GetInstance ().IsStoryClear (mHeroStoryInfo.menuId, mIndex);
			mStoryConfig = HeroStoryManager.GetInstance ().GetHeroStoryConfigById (heroStoryInfo.menuId);
			mStoryDetailconfig = HeroStoryManager.GetInstance ().GetHeroStoryDetailById (heroStoryInfo.storyIdInfo [mIndex]);
			mCostItem = KnapsackItem.Create (SWEEP_COST_TYPE, mStoryDetailconfig.GetSweepCostDiamon (), 0);
			btnStateList.Clear ();
			mIsLeveEnoughList.Clear ();
			storyConfigs.Clear ();
			{
				for (int i = 0; i < mLevelBtnList.Length; i++) {
					HeroStoryDetailConfig storyconfig = HeroStoryManager.GetInstance ().GetHeroStoryDetailById (
						                                    heroStoryInfo.storyIdInfo [i]);
					storyConfigs.Add (storyconfig);
					int level = HeroManager.GetInstance ().GetLevel ();
					bool beforeCleared = true;
					// A tier opens when the player's level reaches its limit and the previous tier
					// is cleared; tier 0 needs only the level. Example: level 40, limits 10/30/50,
					// tier 0 cleared and tier 1 not gives true, false, false.
					if (i > 0) {
						beforeCleared = HeroStoryManager.GetInstance ().IsStoryClear (mHeroStoryInfo.menuId, i - 1);
					}

					var isLevelEnouhg = level >= storyconfig.GetLevelLimit ();
					mIsLeveEnoughList.Add (isLevelEnouhg);
					btnStateList.Add (isLevelEnouhg && beforeCleared);
					

					// Locked tiers show their lock icon, and the toggle component is disabled.
					mLevelBtnList [i].transform.Find ("hero_story_info_btn_lock_icon").gameObject.SetActive (!btnStateList [i]);

					mLevelBtnList [i].enabled = btnStateList [i];


				}
			}

			//need to determin the  init state
			if (init) {
				// On init the scan runs from the hardest tier down. It selects the first unlocked
				// tier and turns off each toggle above it. Example: states true, true, false turns
				// off toggle 2, turns on toggle 1 and sets mIndex to 1. If no tier is open, mIndex
				// keeps the caller's value and every toggle is turned off.
				for (int i = mLevelBtnList.Length - 1; i >= 0; i--) {
					if (btnStateList [i]) {
						mIndex = i;
						mLevelBtnList [i].Set (true);
						break;	
					} else {
						mLevelBtnList [i].Set (false);
					}

				}
			}
			HeroStoryManager.GetInstance ().curChooseIndex = mIndex;


			// Recomputed because the init scan may have moved mIndex away from the index used
			// above.
			mHeroStoryInfo = heroStoryInfo;
			mIsClear = HeroStoryManager.GetInstance ().IsStoryClear (mHeroStoryInfo.menuId, mIndex);
			mStoryConfig = HeroStoryManager.GetInstance ().GetHeroStoryConfigById (heroStoryInfo.menuId);
			mStoryDetailconfig = HeroStoryManager.GetInstance ().GetHeroStoryDetailById (heroStoryInfo.storyIdInfo [mIndex]);

			mCostItem = KnapsackItem.Create (SWEEP_COST_TYPE, mStoryDetailconfig.GetSweepCostDiamon (), 0);
			// The show-drop value is parsed as a JSON array of objects; each object's "type" and
			// "num" become one knapsack item.
			mDropInfoJson = JsonUtility.ToObjectFromJS (mStoryDetailconfig.GetShowDropInfo ().GetString ());


			mDropKnaList.Clear ();
			for (int i = 0; i < mDropInfoJson.GetLength (); i++) {
				KnapsackItem item = new KnapsackItem ();



				item.SetItemType (mDropInfoJson.Get (i).Get ("type").GetInt ());
				item.SetNum (mDropInfoJson.Get (i).Get ("num").GetInt ());

				mDropKnaList.Add (item);


			}

			mDropKnaList.Sort (new EquiComparison ().Compare);



			// Compares the story's own level limit with the player's level, separate from the
			// per-tier limits.
			mIsOpen = mStoryConfig.GetLevelLimit () <= HeroManager.GetInstance ().GetLevel ();
			RefreshInfo ();
			RefreshRewardInfo ();
			// The guide is marked ready only after the panel has been fully redrawn.
			GuidePause.SetReady (mBehavior.gameObject, true);
		}


		public void RefreshBtnState ()
		{
		}

		/// <summary>
		/// Shows the first item of the tier's reward info: its GetOffset value as the count and its
		/// type number as the icon sprite name. Expects at least one item.
		/// </summary>
		public void RefreshRewardInfo ()
		{
			if (mStoryDetailconfig == null) {
				return;
			}

			RewardInfo rewardInfo = mStoryDetailconfig.GetRewardInfo ();
			KnapsackItem item = rewardInfo.GetItems () [0];
			rewLab.text = item.GetOffset ().ToString ();
			rewIcon.spriteName = item.GetItemType ().ToString ();
		}

		public GameObject gameObject {
			get {
				return mBehavior.gameObject;
			}
		}

		#region API for Language

		/// <summary>
		/// Re-applies the keys assigned in the constructor. The store title is set as plain text.
		/// </summary>
		void RefreshLanguageKey ()
		{
			mStoryDropTitle.Refresh ();
			mChallengeBtnTitle.Refresh ();
			mPropertyDecLabel.Refresh ();


			hero_story_info_normal_label.Refresh ();

			hero_story_info_hard_label.Refresh ();

			hero_story_info_hell_label.Refresh ();

			hero_story_info_normal_uns_label.Refresh ();

			hero_story_info_hard_uns_label.Refresh ();

			hero_story_info_hell_uns_label.Refresh ();


			herostory_story_drop_dec_label.Refresh ();


			hero_story_info_level_title_label.Refresh ();

			hero_story_info_cost_title_label.Refresh ();

			herostory_proterty_dec_label.Refresh ();


			herostory_radom_refresh_time_dec_label.Refresh ();

			mStoreTitle.text = LanguageManager.GetInstance ().GetText ("store_title_hspoint_shop_shop");


		}

		#endregion

		/// <summary>
		/// After the boss and logo are redrawn, the sweep toggle is set to the tier's cleared state
		/// and is disabled while the tier is not cleared. Then the HSc cost is shown and the drop
		/// grid is rebuilt.
		/// </summary>
		void RefreshInfo ()
		{
			RefreshPropertyUI ();
			RefreshBossInfo ();
			RefreshDifficulityLogo ();
			mSweepBtn.Set (mIsClear);
			if (!mIsClear) {
				mSweepBtn.enabled = false;
					
			}
			mHscost.text = mStoryDetailconfig.GetCostHSc().ToString ();
			GetDropList ();
		}

		#region  属性加成UI更新

		void RefreshPropertyUI ()
		{
			mPropertyStoryInfoGo.SetActive (false);
		}

		#endregion
		/// <summary>
		/// Fills the boss panel from the tier's monster id: level text, nature, initial star and
		/// tier name. The model loads through the eidolon controller only when the connect id
		/// differs from the last one. A missing monster shows "null" and loads the default model
		/// without a callback.
		/// </summary>
		void RefreshBossInfo ()
		{
		
			EidolonInfoController mEidolonInfoCrtl = BaseBehavior.GetControllerObj<EidolonInfoController> (mEidolonInfoObj);

			string diffName = string.Empty;

			diffName = mStoryDetailconfig.GetName ();

			mUnknowBossTip.SetActive (false);
			mLevelNaturObj.SetActive (true);
			hero_story_info_bottom.SetActive (true);


			MonsterConfig mMonsterConfig = null;
			// Checking the key before indexing avoids a KeyNotFoundException for monster ids not
			// in the map.
			if (MonsterManager.GetInstance ().GetMonsterMap ().ContainsKey (mStoryDetailconfig.monsterId)) {
				mMonsterConfig = MonsterManager.GetInstance ().GetMonsterMap () [mStoryDetailconfig.monsterId];
			}
			if (mMonsterConfig != null) {
				mBossLv.text = "LV." + MonsterManager.GetInstance ().GetMonsterMapById (mStoryDetailconfig.monsterId)
					.GetLevel ().ToString ();
				mEidolonInfoCrtl.SetMonsterInfo (mMonsterConfig.GetNature (), mStoryDetailconfig.GetInitStar (), diffName);
	
				if (mLastBossConnectId != mMonsterConfig.GetConnectId ()) {
					int eidolonId = mMonsterConfig.GetConnectId ();
					mEidolonInfoCrtl.RefreshEidolonInfoNow (eidolonId, false, FinishLoadingDragon);
					mLastBossConnectId = eidolonId;
				}
			} else {
				mBossLv.text = "null";
				mEidolonInfoCrtl.RefreshEidolonInfoNow (defaulBossId, false, null);

			}



		}

		/// <summary>
		/// Load callback for the boss model. It attaches a render-queue modifier to the model
		/// relative to the drop-info background widget, with offset -10.
		/// </summary>
		private void FinishLoadingDragon (GameObject go)
		{
			Shader sourceShader = Shader.Find ("player/player in battle");

			Material mMaterial = AssetBundleLoad.Instance.LoadObject<Material> ("hero_story_" + go.name, ".mat");

			WidgetRenderQueueModifierChange.AddIfNull (go, mHeroStoryInfoDropInfoBg, -10, false);
		}

		/// <summary>
		/// Switches the panel between open and not-open: atlas colours, the not-open tip with the
		/// story's level limit, boss level visibility, and the battle button's state and collider.
		/// It then rebuilds the drop grid.
		/// </summary>
		void RefreshHeroStoryOpenInfo (bool isOpen)
		{
			RefreshBgLoggoAtlas (isOpen);

			mNotOpenTip.gameObject.SetActive (!isOpen);
			mNotOpenTip.text = GuildCommonFunc.GetTextFromKeyArgs (GuildLanguageString.GetInstance ().guild_function_condition,
				mStoryConfig.GetLevelLimit ().ToString ());

			mBossLv.gameObject.SetActive (isOpen);
			mBossLv.transform.parent.gameObject.SetActive (isOpen);
			if (isOpen) {
				battleBtn.GetComponent<UIButton> ().SetState (UIButtonColor.State.Normal, true);
				battleBtn.GetComponent<BoxCollider> ().enabled = true;
			} else {
				battleBtn.GetComponent<UIButton> ().SetState (UIButtonColor.State.Disabled, true);
				battleBtn.GetComponent<BoxCollider> ().enabled = false;
			}
			GetDropList ();

		}

		/// <summary>
		/// Swaps between the colour atlas captured in the constructor and the gray sprite's atlas,
		/// so the sprite names set elsewhere must exist in both.
		/// </summary>
		void RefreshBgLoggoAtlas (bool isOpen)
		{
			if (isOpen) {
				mDiffBg.atlas = mColorAtlas;
				mDiffLogo.atlas = mColorAtlas;
				mDiffBg.atlas = mColorAtlas;
			} else {
				mDiffBg.atlas = mGrayAtlas;
				mDiffLogo.atlas = mGrayAtlas;
				mDiffBg.atlas = mGrayAtlas;
			}

		}

		void RefreshDifficulityLogo ()
		{
			int diffLv = mStoryDetailconfig.GetDifficulityLv ();
			mDiffLogo.spriteName = GetDiffSpriteNameFromDiffLv (diffLv);
			mDiffBg.spriteName = GetDiffSpriteNameFromDiffLv (diffLv, true);
		}

		/// <summary>
		/// Levels 1, 2 and 3 map to their own base names, and any other value falls back to the
		/// level-1 name. The background variant appends "tu". Example: diffLv 2 with isBg gives
		/// "putongditu".
		/// </summary>
		private string GetDiffSpriteNameFromDiffLv (int  diffLv, bool isBg = false)
		{
			var mResult = "jiandandi";
			if (diffLv == 1) {
				mResult = "jiandandi";
			} else if (diffLv == 2) {
				mResult = "putongdi";
			} else if (diffLv == 3) {
				mResult = "kunnandi";
			}
			if (isBg) {
				mResult = mResult + "tu";
			}
			return mResult;
		}



		/// <summary>
		/// Destroys the grid's children and restarts the fade tween from its beginning. It then
		/// creates one item from the preDropItem template for each sorted drop and asks the grid to
		/// reposition. mDropItemControllers ends up index-aligned with mDropKnaList.
		/// </summary>
		void GetDropList ()
		{

			BJUtility.PurgeChildren (dropTable.gameObject, true, true);
			mDropObjTween.ResetToBeginning ();
			mDropObjTween.PlayForward ();
			mDropItemControllers.Clear ();
			for (int i = 0; i < mDropKnaList.Count; i++) {

				OnItemReuseAdd (i);

			}
			dropTable.GetComponent<UIGrid> ().repositionNow = true;

		}

		#region Drop

		void OnItemReuseAdd (int index)
		{

			int knaType = mDropKnaList [index].GetItemType ();
			int knaNum = mDropKnaList [index].GetNum ();
			mDropItemControllers.Add (HeroStoryDropItemController.Create (preDropItem, dropTable, knaType, knaNum));
		}

		/// <summary>
		/// Reuses an existing controller at the same index, so the index must lie within the items
		/// made by the last GetDropList.
		/// </summary>
		void OnItemReuseRefresh (int index)
		{
			bool isHide = mUnknowBossTip.activeSelf;


			int knaType = mDropKnaList [index].GetItemType ();
			int knaNum = mDropKnaList [index].GetNum ();
			mDropItemControllers [index].gameObject.SetActive (true);
			mDropItemControllers [index].Refresh (knaType, knaNum);
		}

		void OnItemReuseUnused (int index)
		{
			mDropItemControllers [index].gameObject.SetActive (false);
		}

		#endregion

		/// <summary>
		/// Only the first click goes through until isClickOne is set again by a failed check or a
		/// server response.
		/// </summary>
		public void OnClickBattleBtn (GameObject go)
		{
			if (isClickOne) {
				isClickOne = false;
				OnBattle ();
			}
		}

		/// <summary>
		/// CheckCondition failing re-arms the button at once. Otherwise the request sends the menu
		/// id, detail id, tier index and difficulty level.
		/// </summary>
		void OnBattle ()
		{
			if (!CheckCondition ()) {
				isClickOne = true;
				return;
			}

			SocketNetCommand cmd = new SocketNetCommand (NetProtocol.ON_CHALLENGE_BATTLA,
				                       BattleSuccess, BattleFail);
			cmd.AddField ("id", mHeroStoryInfo.menuId);
			cmd.AddField ("storyId", mStoryDetailconfig.GetId ());
			cmd.AddField ("storyIndex", mIndex);
			cmd.AddField ("difficultyLevel", mStoryDetailconfig.GetDifficulityLv ());
			SocketManager.GetInstance ().Send (cmd);
		}

		/// <summary>
		/// Wraps the battle parameters with the tier and menu id, builds the battle scene with the
		/// current scene as its return target, and loads it.
		/// </summary>
		void BattleSuccess (JsonValue jsonData)
		{
			JsonValue battleParm = jsonData.Get ("battleParam");
			HeroDungeonBattleSceneHandler.Wrap (battleParm, mIndex, mHeroStoryInfo.menuId);
			string sceneName = BattleSceneFactory.GetSceneName (TBBattleType.heroDungeonBattle, battleParm);
			isClickOne = true;
			BattlePlayerScene scene = new BattlePlayerScene (battleParm, sceneName);
			scene.Init ();
			scene.SetLastScene (HTSceneManager.GetInstance ().GetCurrentScene ());
			scene.SetBackUIState (SceneBackUIState.removeContent);
			HTSceneManager.GetInstance ().LoadScene (scene);
		}

		/// <summary>
		/// isClickOne is reset here, so after a failed battle response the battle button accepts
		/// clicks again.
		/// </summary>
		void BattleFail (JsonValue jsonData)
		{
			isClickOne = true;
			int errorCode = GuildCommonFunc.GetIntFromJson ("sc", jsonData);

			// Status 1404 triggers a fresh story-info request; other codes only re-arm the button.
			if (errorCode == 1404) {
				HeroStoryManager.GetInstance ().SendGetSingleStoryInfoCommand (0, false, false);
			}
		}

		/// <summary>
		/// Shared by battle and sweep. Checks run in order: story level limit, current tier
		/// unlocked, HSc balance against the tier's cost. The first failure shows its tip and
		/// returns false.
		/// </summary>
		bool CheckCondition ()
		{
			if (HeroManager.GetInstance ().GetLevel () < mStoryConfig.GetLevelLimit ()) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageHeroStoryKeys.heroStory_difficulity_limitLv.ToString ()), true);
				return false;
			}


			if (!btnStateList [mIndex]) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("heroStory_difficulity_no_clear"), true);
				return false;
			}


			if (!KnapsackManager.GetInstance ().IsHScEnough (mStoryDetailconfig.GetCostHSc ())) {
				WeakTipController.Create (GlobalConfig.GetKnapsackNotEnoughTip (1006, true), true);
				return false;
			}

			return true;
		}


	}
}
