/*
 * Drives the in-battle HUD panel. The constructor looks up child controls by name through the
 * LSharpBehavior, wires the button clicks, and subscribes to the player model's battle lifecycle
 * delegates and to named notification events. For each wave, OnPreStartBattle can hold the wave
 * behind a continue mask. OnStartBattle then either rebuilds the skill items or reshows the panel
 * and reapplies a stored skill reservation, and OnBattleEnd decides which of these the next start
 * does. InitPanel picks the skill handling mode, which BuildSkillItems hands to every item it
 * creates. The static trusteeship flags outlive panel instances, and Destroy, registered as the
 * exit-scene delegate, removes the notification listeners the constructor added.
 */
using UnityEngine;
using System.Collections;
using BattleUI;
using System.Collections.Generic;
using Holoville.HOTween;

namespace BattleUI
{
    public class BattlePanelController
    {
		/// <summary>
		/// Local x position given to the normal skill grid when no agent with a main skill is a
		/// hero (see BuildSkillItems).
		/// </summary>
		protected const int NO_HERO_POSITION = -1100;
		protected const string NORMALATLAS = "player_icons";
        protected const string GRAYATLAS = "player_icons_gray";
        protected const string CONTAINER = "battle_container_grid";    
        protected const string HEROCONTAINER = "battle_hero_container";     
        protected const string BATTLEPROGRESS = "battle_progress_slider";
        protected const string REWARDCOIN = "battle_rewardcoin_label";        
        protected const string REWARDBOXCOUNT = "battle_boxcount_label";
		protected const string PREBATTLEITEM = "battle_header_ctrl";
		protected const string PREAUTOCOMPLETEBTN = "battle_auto_complete_btn";
		protected const string HEADERCONTAINER = "battle_container_header_obj";
		
        protected const string PREBATTLESUIT = "battle_suit_ctrl";
        protected const string SUIT_CONTAINER = "left";
        protected const string MASK = "battle_mask_btn";
		protected const string PAUSE = "battle_pause_btn";
		protected const string CHAT = "battle_chat_btn";
		protected const string ACCELERATE = "battle_accelerate_btn";
		protected const string AUTO = "battle_auto_btn";
		protected const string NEXT = "battle_next_btn";

		protected const string NORMAL_BORDER = "battle_normalborder_ctrl";
		protected const string HERO_BORDER = "battle_hero_border_ctrl";

		/// <summary>
		/// Bool read from the behavior; only when it is true does the constructor register
		/// OnPreStartBattle, so waves after the first wait for a continue click.
		/// </summary>
		protected const string IS_PAUSE_WHEN_START = "is_pause_when_start";
		protected const string TOP_PANEL_OBJ = "base_battle_top_panel";
		protected const string BASIC_BATTLE_PANEL = "basic_battle_panel";
		protected const string TOP_BAR_OBJ = "top_bar";
		protected const string LEFT_OBJ = "left";
		protected const string HERO_BATTLE_ITEM = "battle_suit_ctrl_btn";
		protected const string SKILL_INFO_RIGHT_OBJ = "skill_info_right_position";
		protected const string SKILL_INFO_LEFT_OBJ = "skill_info_left_position";

		/// <summary>
		/// Source of every control lookup and the host of this controller's coroutines.
		/// </summary>
		protected LSharpBehavior mBeh;
        public GameObject mGameObject;
        protected UIPanel mPanel;				///<主界面
        protected UIGrid mContainer;			///<主控件信息
		protected GameObject headerContainer;
		protected GameObject topBarObj;
		protected GameObject leftObj;
		

        protected UILabel mRewardCoin;			///<奖励经验
        protected UILabel mRewardBoxCount;    	///<奖励宝箱数量    
        protected GameObject mPreSuitItem;
		protected GameObject mPreBattleItem;
        protected GameObject mHeroContiner;

		protected GameObject mMask;
		protected GameObject mAutoCompleteBtn;

		protected GameObject nextBtn;
		protected GameObject heroPreItem;
		protected GameObject normalBorder;

		protected GameObject heroBorder;
        protected GameObject mSuitContainer;
		protected GameObject basicPanel;
		
		/// <summary>
		/// Filled in the constructor with pause, accelerate, auto and auto-complete, in that order.
		/// </summary>
		protected GameObject[] buttons = new GameObject[4];

		//boss自己的ui
		protected GameObject[] bossPosition = new GameObject[4];

		protected GameObject mPause;
		protected GameObject mChat;
		protected GameObject mAccelerate;
		protected GameObject mAuto;
		protected GameObject topObj;
		private GameObject skillRightObj;
		private GameObject skillLeftObj;

		private GameObject autoTipObj;
		private UILabel autoTipText;
		private Animation autoAnim;

		protected const string BOSS_UI_MOUNT = "boss_ui_top_mount";
		protected const string GVG_UI_OBJECT = "gvg_ui_object";
		protected GameObject bossMount;

		protected GameObject mGuideBattleJump;
		protected UILabel guideJumpLabel;

        public GameObject preComboTip;
		public GameObject tipGeneratorObj;

		public GameObject parBattlePkTip;
		public GameObject tipBattlePkObj;

        /// <summary>
        /// Holds the suit item from the last agent with a suit skill that BuildSkillItems
        /// processed.
        /// </summary>
        protected TBDSkillItemController mSuitItem;
        protected List<TBDSkillItemController> mItems = new List<TBDSkillItemController>();
        /// <summary>
        /// Set by InitPanel and passed to each skill item; OnClickAuto may flip the auto setting
        /// only while this is ManualMode.
        /// </summary>
        protected HandlerSkillMode mHandlerMode;
        protected int type;
        /// <summary>
        /// Zero-based speed index cycled by OnClickAccerate; the accelerate sprite name is this
        /// index plus one.
        /// </summary>
        private int mSpeedUpRateIndex;
        /// <summary>
        /// -1 means no reservation; a rebuild clears it, and a non-rebuild start reapplies it to
        /// the player model.
        /// </summary>
        protected int mReserveSkillIndex = -1;
        //小关卡的id
        protected int mStoryId;

        protected bool isQuit_;

		
		/// <summary>
		/// Static, so it survives panel recreation; while true, CreateMask and OnClickBtn open the
		/// trusteeship controller, and BattleFail or a low "pp" win clears it.
		/// </summary>
		public static bool isTrusteeship = false;
		/// <summary>
		/// Set by BattleWin when the result's "pp" is at least 6, cleared otherwise and on failure.
		/// </summary>
		public static bool isTrusteeshipNext = false;

		public BattlePanelController(LSharpBehavior behavior)
		{			
			mBeh = behavior;			

			mGuideBattleJump = mBeh.GetCtrl("guide_jump_btn");
			guideJumpLabel = mBeh.GetLabel("guide_jump_btn_label");
			// Label text comes from the language table, so the jump button is localized before
			// anything else is set up.
			guideJumpLabel.text = LanguageManager.GetInstance().GetText("guideJumpLabel");

			headerContainer = mBeh.GetCtrl(HEADERCONTAINER);          
			mGameObject = mBeh.gameObject;
			// Marked not ready here; BuildSkillItems marks it ready only after the skill items
			// exist.
			GuidePause.SetReady(mGameObject, false);
			mPanel = mGameObject.GetComponent<UIPanel>();
			mContainer = mBeh.GetGrid(CONTAINER);
			mRewardCoin = mBeh.GetLabel(REWARDCOIN);
			mRewardBoxCount = mBeh.GetLabel(REWARDBOXCOUNT);
			mPreBattleItem = mBeh.GetCtrl(PREBATTLEITEM);
			heroPreItem = mBeh.GetCtrl(HERO_BATTLE_ITEM);
			mMask = mBeh.GetCtrl(MASK).gameObject;   
			nextBtn = mBeh.GetCtrl(NEXT);
			mPause = mBeh.GetCtrl(PAUSE);
			mChat = mBeh.GetCtrl(CHAT);
				mAccelerate = mBeh.GetCtrl(ACCELERATE);
				mAuto = mBeh.GetCtrl(AUTO);
				mHeroContiner = mBeh.GetCtrl(HEROCONTAINER);
				topObj = mBeh.GetCtrl(TOP_PANEL_OBJ);
				mAutoCompleteBtn = mBeh.GetCtrl(PREAUTOCOMPLETEBTN);
				// Hidden from the start; only SetEnabeleAutoComplete and EnableAutoComplete show
				// it again.
				mAutoCompleteBtn.SetActive(false);
				mPreSuitItem = mBeh.GetCtrl(PREBATTLESUIT);
				mSuitContainer = mBeh.GetCtrl(SUIT_CONTAINER);
				basicPanel = mBeh.GetCtrl(BASIC_BATTLE_PANEL);
				normalBorder = mBeh.GetCtrl(NORMAL_BORDER);
				heroBorder = mBeh.GetCtrl(HERO_BORDER);
				skillRightObj = mBeh.GetCtrl(SKILL_INFO_RIGHT_OBJ);
				skillLeftObj = mBeh.GetCtrl(SKILL_INFO_LEFT_OBJ);
				topBarObj = mBeh.GetCtrl(TOP_BAR_OBJ);
				leftObj = mBeh.GetCtrl(LEFT_OBJ);
				bossMount = mBeh.GetCtrl(BOSS_UI_MOUNT);
				autoTipObj = mBeh.GetCtrl("auto_tip_obj");
				autoTipText = mBeh.GetLabel("auto_battle_tip");

                //伤害相关的东西
                tipGeneratorObj = mBeh.GetCtrl("TotalHurt");
                preComboTip = mBeh.GetCtrl("tip");

				parBattlePkTip = mBeh.GetCtrl("PK_Speed_View");
				tipBattlePkObj = mBeh.GetCtrl("battle_pk_obj");

				autoAnim = autoTipObj.GetComponent<Animation>();


				buttons[0] = mPause;
				buttons[1] = mAccelerate;
				buttons[2] = mAuto;
				buttons[3] = mAutoCompleteBtn;


				//创建boss ui的(先用默认的东西)
				for (int i = 0; i < 4; i++)
				{
					// Looks up boss_button_0 through boss_button_3 to fill the four slots.
					string boss_node_name_ = string.Format("boss_button_{0}",i);		
					bossPosition[i] = mBeh.GetCtrl(boss_node_name_);
				}

				//给全局按钮添加事件
				UIEventListener.Get(mPause).onClick = OnClickPause;
				UIEventListener.Get(mChat).onClick = OnClickChat;
				UIEventListener.Get(mAccelerate).onClick = OnClickAccerate;
				UIEventListener.Get(mAuto).onClick = OnClickAuto;
				UIEventListener.Get(nextBtn).onClick = OnClickContinue;
				UIEventListener.Get(mMask).onClick = OnClickContinue;
				UIEventListener.Get(mAutoCompleteBtn).onClick = OnAutoComplete;
                UIEventListener.Get(mGuideBattleJump).onClick = OnClickJumpGuideBattle;
				
				// Must be read before the delegate registration below, because it decides whether
				// the pre-start delegate is added at all.
				mIsPauseWhenStart = mBeh.GetBool(IS_PAUSE_WHEN_START);
				// The auto icon and text start "on" for auto battles and for replays.
				SetAutoEffectActive(TBBattleContext.GetInstance().IsAuto() || TBBattleContext.GetInstance().IsVideo());

				if (mIsPauseWhenStart)
				{
					TBViewBattleData.GetInstance().playerModel.AddPreStartBattleDel(new TBDDelegate.StartGameDelegate(OnPreStartBattle));
				}

				
				TBViewBattleData.GetInstance().playerModel.AddStartBattleDel(new TBDDelegate.StartGameDelegate(OnStartBattle), true);
				TBViewBattleData.GetInstance().playerModel.AddEndBattleDel(new TBDDelegate.EndBattleDelegate(OnBattleEnd));
				TBViewBattleData.GetInstance().playerModel.AddFinishGameDel(new TBDDelegate.FinishGameDelegate(OnAllBattleEnd), true, 1);

				// Leaving the battle scene calls Destroy, which removes the listeners added
				// further down.
				TBViewBattleData.GetInstance().playerModel.AddExitBattleSceneDel(new TBDDelegate.ExitBattleSceneDelegate(Destroy));
				// At construction the list is empty and no suit item exists, so this destroys
				// nothing.
				ResetAgentItems();

				JsonValue json = TBBattleContext.GetInstance().GetJsonData();
				//设置顶部属性
				if (null != json)
				{
					JsonValue data_json = TBBattleContext.GetInstance().GetJsonData().Get("battleInfo");
					// The top panel is refreshed only when the context carries JSON data.
					BattleTopPanelController ctrl = BattleTopPanelController.RefreshTop(json, topObj ,this);
				}
				
				// These stay hidden until BuildSkillItems decides what to show.
				topBarObj.SetActive(false);
				heroPreItem.SetActive(false);
				leftObj.SetActive(false);

				EventNotificationCenter.GetInstance().AddListener("battle_break_set_active", SetPanelActiveFalse);
				TBDPlayerModel.GetInstance().battlePanelGo = mGameObject;
                EventNotificationCenter.GetInstance().AddListener<int>("TOTAL_HURT_UI_EVENT", GenTip);
				EventNotificationCenter.GetInstance().AddListener<string, string>("BATTLE_PK_SPEED_UI_EVENT", GenBattlePKTip);
				EventNotificationCenter.GetInstance().AddListener<JsonValue>("battle_gvg_ui_object", CreateGvgUiObject);
				//同步游戏/暂停游戏
				EventNotificationCenter.GetInstance().AddListener("battle_pause_or_continue", OnPauseOrContinue);

				// Win and fail handlers are attached only when the handle manager instance exists.
				if(null != BattleHandleManager.GetInstance())
				{
					BattleHandleManager.GetInstance().AddWinDele(BattleWin);
					BattleHandleManager.GetInstance().AddFailDele(BattleFail);
				}

				// Trusteeship is opened after a short delay rather than directly in the
				// constructor.
				mBeh.StartCoroutine(CreateMask());
		}
		
		/// <summary>
		/// Instantiates the "battle_panel" object, parents it under the UI anchor and returns its
		/// controller; it returns null when the object cannot be created.
		/// </summary>
		public static BattlePanelController Create()
		{
			BattlePanelController ctrl = null;	
			GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject("battle_panel");

			if (null != panelObj)
			{
				NGUIUtility.SetParent(panelObj, UIManager.GetInstance().GetUIAnchor());
				ctrl = BaseBehavior.GetControllerObj<BattlePanelController>(panelObj);
			}
			return ctrl;
		}

		public static bool IsGVG = true;

		/// <summary>
		/// Toggle: if time is running it behaves like pressing pause, and if Time.timeScale is 0 it
		/// broadcasts "battle_continue" instead.
		/// </summary>
		private void OnPauseOrContinue()
		{
			if(Time.timeScale != 0)
			{
				OnClickPause(null);
			}
			else
			{
				EventNotificationCenter.GetInstance().Broadcast("battle_continue");
			}
		}

		/// <summary>
		/// WaitForSeconds uses scaled time, so while Time.timeScale is 0 this delay does not
		/// elapse.
		/// </summary>
		private IEnumerator CreateMask()
		{
			yield return new WaitForSeconds(0.1f);

			if(isTrusteeship)
			{
				Base.TrusteeshipController.Create();
			}

		}

		/// <summary>
		/// Same trusteeship check as CreateMask, without the delay.
		/// </summary>
		private void OnClickBtn(GameObject go)
		{
			if(isTrusteeship)
			{
				Base.TrusteeshipController.Create();
			}
		}


		/// <summary>
		/// A loss ends trusteeship outright: both flags are cleared and any running trusteeship
		/// root is ended.
		/// </summary>
		private void BattleFail(JsonValue json)
		{
			isTrusteeship = false;
			isTrusteeshipNext = false;

			if(null != Base.TrusteeshipController.mRoot)
			{
				Base.TrusteeshipController.mRoot.End();
			}
		}

		/// <summary>
		/// A null result is ignored. With trusteeship on, "pp" 8 keeps it running for the next
		/// battle; "pp" 5 clears both flags, shows a tip and ends the root.
		/// </summary>
		private void BattleWin(JsonValue json)
		{
			if(null == json)
			{
				return;
			}

			int pp = json.Get("pp").GetInt();

			if(isTrusteeship)
			{
				if(pp >= 6)
				{
					isTrusteeshipNext = true;
				}
				else
				{
					isTrusteeshipNext = false;
					isTrusteeship = false;
					Base.WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_physical_power"), true);

					if(null != Base.TrusteeshipController.mRoot)
					{
						Base.TrusteeshipController.mRoot.End();
					}
				}
			}
		}

		public void SetReserveSkill(int skillIndex)
		{
			mReserveSkillIndex = skillIndex;
		}

		// gvg ui_top
		private void CreateGvgUiObject(JsonValue json)
		{
			if(TBBattleContext.GetInstance().GetBattleType() == TBBattleType.gvgBattle)
			{
				GameObject gvgUiObject_ = AssetBundleLoad.Instance.LoadObject<GameObject>(GVG_UI_OBJECT, ".prefab");
				GameObject topUiAnchor_ = UIManager.GetInstance().GetUIAnchor();

				GameObject battlePanel_ = FindObjBJUtility.FindChild(topUiAnchor_, "battle_panel");
				topObj.transform.localPosition = new Vector3(-775f, -675f, 0f);

				if(null != battlePanel_)
				{
					battlePanel_ = FindObjBJUtility.FindChild(battlePanel_, BOSS_UI_MOUNT);
				}

				topUiAnchor_ = (null != battlePanel_) ? battlePanel_ : topUiAnchor_;
				Base.GvgBattleUIObjectCreator.Create(topUiAnchor_, gvgUiObject_, json);
			}
		}

		public int GetReserveSkill()
		{
			return mReserveSkillIndex;
		}

        /// <summary>
        /// In auto mode it hides the next button, shows the auto effect and returns after one
        /// frame, never reaching the final effect reset. With a count of 0 (the first wave) it
        /// falls straight through; a count of 1 or more waits for a continue click.
        /// </summary>
        IEnumerator OnPreStartBattle(int curBattleCount)
        {
            if (TBBattleContext.GetInstance().IsAuto())
            {
				nextBtn.SetActive(false);
				SetAutoEffectActive(true);
                yield return 0;
                yield break;
            }

            if (curBattleCount > 0)
            {
                //显示
                mMask.SetActive(true);
                nextBtn.SetActive(true);
                // Cleared before the loop so that a click from an earlier wave cannot skip this
                // wait.
                mIsClickContinue = false;

                // Polls once per frame; OnClickContinue, bound to both the mask and the next
                // button, ends the loop.
                while (!mIsClickContinue)
                {
                    yield return 0;

                }

                //隐藏
				mMask.SetActive(false);
				nextBtn.SetActive(false);
            }

			SetAutoEffectActive(false);

        }

		public void SetPauseBtnActive(bool val)
		{
			mPause.SetActive(val);
		}

		/// <summary>
		/// 自动战斗特效开关
		/// </summary>
		public void SetAutoEffectActive(bool val)
		{
			if (val)
			{
				autoTipText.text = LanguageManager.GetInstance().GetText("battle_auto_open_tip");
				mAuto.GetComponent<UISprite>().spriteName = "btn_tuoguan_on";
			}
			else
			{
				autoTipText.text = LanguageManager.GetInstance().GetText("battle_auto_close_tip");
				mAuto.GetComponent<UISprite>().spriteName = "btn_tuoguan";
			}
		}

		/// <summary>
		/// Freezes the game by setting Time.timeScale to 0 and opens the pause panel, passing this
		/// controller to it.
		/// </summary>
		private void OnClickPause(GameObject go)
		{
			SetPauseBtnState(true);
			Time.timeScale = 0;
			BattlePausePanelController.Create(this);
		}

		/// <summary>
		/// 暂停按钮开关
		/// </summary>
		public void SetPauseBtnState(bool val)
		{
			if (val)
			{
				mPause.GetComponent<UISprite>().spriteName = "btn_stop_on";
			}
			else
			{
				mPause.GetComponent<UISprite>().spriteName = "stop";
			}
		}
		
        /// <summary>
        /// Hides the jump button, sets the global shader int and disables the camera node. The
        /// second broadcast also reaches SetPanelActiveFalse, which the constructor subscribed, so
        /// the panel hides as well.
        /// </summary>
        private void OnClickJumpGuideBattle(GameObject go)
        {
            mGuideBattleJump.SetActive(false);
            Shader.SetGlobalInt("_IsPositiveRimLight", -1);
            CameraManager.GetInstance().cameraNode.SetActive(false);
            EventNotificationCenter.GetInstance().Broadcast("battle_break_event");
            EventNotificationCenter.GetInstance().Broadcast("battle_break_set_active");
        }

		private void OnClickChat(GameObject go)
		{
            
		}
		
		private void OnClickAccerate(GameObject go)
		{
			// Cycles with wraparound: with a count of 3, index 2 becomes 0 and the sprite becomes
			// "1".
			mSpeedUpRateIndex = (mSpeedUpRateIndex + 1) % TBBattleContext.GetInstance().GetSpeedUpRateCount();
			TBBattleContext.GetInstance().SetSpeedup(mSpeedUpRateIndex);
			// While paused only the context's speed changes; time stays frozen.
			if(Time.timeScale != 0)
			{
				Time.timeScale = TBBattleContext.GetInstance().GetSpeedRate();
			}

			mAccelerate.GetComponent<UISprite>().spriteName = (mSpeedUpRateIndex + 1).ToString();

			// The tip appears only when the cycle wraps back to 0 and CanTripSpeed is false.
			if(mSpeedUpRateIndex == 0 && TBBattleContext.GetInstance().CanTripSpeed() == false)
			{
				string showText= LanguageManager.GetInstance().GetText("trip_speed_need_tip");
				BasicWidgetFactory.GetInstance().CreateWeakTip(showText, true);
			}
		}

		/// <summary>
		/// Replays ignore the click. Outside ManualMode the auto state is not changed; the icon is
		/// only refreshed to match the current state and the animation plays.
		/// </summary>
		private void OnClickAuto(GameObject go)
		{
			//如果是影像，不执行点击
			if (TBBattleContext.GetInstance().IsVideo())
			{
				return;
			}

			//如果是手动模式，那么可以改变战斗模式
			if (mHandlerMode == HandlerSkillMode.ManualMode)
			{
				TBBattleContext.GetInstance().SetIsAuto(!TBBattleContext.GetInstance().IsAuto());
			}

			if (TBBattleContext.GetInstance().IsAuto())
			{
				SetAutoEffectActive(true);
			}
			else
			{
				SetAutoEffectActive(false);
			}

			autoAnim.Play();

		}

		private void OnContinue(bool isbool)
		{
			mIsClickContinue = isbool;
		}

		private void OnClickContinue(GameObject go)
		{
			mIsClickContinue = true;
		}

		/// <summary>
		/// Starts true so the first wave builds items. OnBattleEnd sets it false only for result 2,
		/// and BuildSkillItems clears it after building.
		/// </summary>
		private bool mIsRebuild = true;
		private bool mIsClickContinue = false;
		private bool mIsPauseWhenStart = false;

		/// <summary>
		/// The auto animation is disabled during setup and re-enabled one frame later.
		/// </summary>
		IEnumerator OnStartBattle(int battleIndex)
		{
			autoAnim.enabled = false;
			if (mIsRebuild)
			{
				mReserveSkillIndex = -1;
				// InitPanel must run first, because BuildSkillItems hands every item the mode that
				// InitPanel sets.
				InitPanel();
				BuildSkillItems();
				
				if (mPanel != null)
				{
					mPanel.alpha = 0;
					// Fades the panel from alpha 0 to 1 over 0.5 seconds with HOTween.
					HOTween.To(mPanel, 0.5f, (new TweenParms()).Prop("alpha", 1)).Play();
				}
			}
			else
			{
				SetPanelShow(true);
				if (mReserveSkillIndex != -1)
				{
					// On a reused panel the stored reservation is reapplied with cd status.
					TBViewBattleData.GetInstance().playerModel.ReserveSkill(mReserveSkillIndex, TBSkillStatue.cd);
				}
			}

			yield return 0;
			autoAnim.enabled = true;
		}

		IEnumerator OnBattleEnd(int battleResult)
		{
			// Result 2 keeps the current items and hides the panel until the next start; any other
			// result forces a rebuild.
			mIsRebuild = (battleResult != 2);

			if(!mIsRebuild)
			{
				SetPanelShow(false);
			}


			yield return 0;
		}

		/// <summary>
		/// Broadcasts the end event first, then deactivates the whole panel object.
		/// </summary>
		IEnumerator OnAllBattleEnd()
		{
			EventNotificationCenter.GetInstance().Broadcast("battle_end_set_active");
			SetPanelActiveFalse();
			yield return null;
		}

		private void SetPanelActiveFalse()
		{
            mGameObject.SetActive(false);			
		}

		/// <summary>
		/// Shows or hides the basic panel and the boss mount. On show, skipping is allowed when the
		/// context permits it or when any VIP skip level above 0 is configured; for example,
		/// CanSkip false with level 3 still passes true.
		/// </summary>
		private void SetPanelShow(bool flag)
		{
			basicPanel.SetActive(flag);
			if (null != bossMount)
			{
				bossMount.SetActive(flag);


				if(flag && bossMount.transform.GetChildCount() > 0)
				{
					AjustBossUI();
				}
			}

			if (flag)
			{
				bool canSkip = TBBattleContext.GetInstance().CanSkip();
				if (canSkip == false)
				{
					if (TBBattleContext.GetInstance().GetCanSkipVipLevel() > 0)
					{
						canSkip = true;
					}
				}
				SetEnabeleAutoComplete(canSkip);
			}
			else
			{
				// Hiding the panel still goes through SetEnabeleAutoComplete(false), which can
				// leave the button visible.
				SetEnabeleAutoComplete(false);
			}
		}

		protected void AjustBossUI()
		{
		}

        /// <summary>
        /// Builds one item per agent that has a main skill: heroes go into the header container
        /// with the hero template, all others into the grid with the normal template. A suit item
        /// is created for each agent that has a suit skill.
        /// </summary>
        private void BuildSkillItems()
		{
			//如果是以玩家视角，则左侧为主控方，反之右侧
			bool forward = !TBBattleContext.GetInstance().IsRevert();
			List<TBDViewAgent> agents = TBViewBattleData.GetInstance().playerModel.GetAllViewAgent(forward);
			GameObject container = null;

			//标记
			bool heroSuit = false;
			bool heroSkill = false;
			GameObject preitem = null;

			foreach (TBDViewAgent agent in agents)
			{
				AgentProxy agentProxy = agent.GetAgentProxy();
				MainSkillProxy mainSkill = agentProxy.GetMainSkill();
				if (mainSkill != null)
				{
					if(agent.GetAgentInfo().IsHero())
                    {
						heroSkill = true;
						preitem = heroPreItem;
						leftObj.SetActive(true);
					}
					else
					{					
						preitem = mPreBattleItem;
					}

					container = agent.GetAgentInfo().IsHero() ? headerContainer : mContainer.gameObject;
					TBDSkillItemController skillCtrl = TBDSkillItemController.Create(container, preitem, this, agentProxy);
					mItems.Add(skillCtrl);
					skillCtrl.SetHandleMode(mHandlerMode);
					
				}

				MainSkillProxy suitSkill = agentProxy.GetSuitSkill();
				if (suitSkill != null)
				{
					mSuitItem = TBDSuitSkillItemController.Create(mPreSuitItem, this, agentProxy);
					mSuitItem.SetHandleMode(mHandlerMode);
					// Set by any agent with a suit skill, hero or not.
					heroSuit = true;
				}
			}


			// With no hero skill the grid shifts to NO_HERO_POSITION; with a hero skill but no
			// suit skill, the hero template is hidden and the suit button is disabled.
			if(!heroSkill)
			{
				mContainer.gameObject.transform.localPosition = new Vector3(NO_HERO_POSITION, 0, 0);
				heroPreItem.SetActive(false);
			}
			else if(!heroSuit)
			{
				heroPreItem.SetActive(false);
				mPreSuitItem.GetComponent<UIButton>().isEnabled = false;
			}

			// Reposition lays out the grid after all items are added.
			mContainer.Reposition();
			mIsRebuild = false;
			leftObj.SetActive(true);
			//非引导時
			if(TBBattleContext.GetInstance().GetBattleType() != TBBattleType.guideBattle)
			{
				topBarObj.SetActive(true);
				mGuideBattleJump.SetActive(false);
			}

			mBeh.RecordUI(mGameObject.transform, true);
			// Marks the panel ready for GuidePause only after all items exist and the UI has been
			// recorded.
			GuidePause.SetReady(mGameObject,true);
		}

        /// <summary>
        /// Destroys the suit item and every skill item, then empties the list.
        /// </summary>
        private void ResetAgentItems()
        {
            if (mSuitItem != null)
            {
                mSuitItem.Destroy();
            }
            foreach (TBDSkillItemController item in mItems)
            {
                item.Destroy();
            }
            mItems.Clear();
        }

		/// <summary>
		/// Destroys the items and removes all five notification listeners the constructor added.
		/// </summary>
		public void Destroy()
		{
			ResetAgentItems();
            EventNotificationCenter.GetInstance().RemoveListener("battle_break_set_active", SetPanelActiveFalse);
            EventNotificationCenter.GetInstance().RemoveListener<int>("TOTAL_HURT_UI_EVENT", GenTip);
			EventNotificationCenter.GetInstance().RemoveListener<string, string>("BATTLE_PK_SPEED_UI_EVENT", GenBattlePKTip);
			EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("battle_gvg_ui_object", CreateGvgUiObject);
			//同步游戏/暂停游戏
			EventNotificationCenter.GetInstance().RemoveListener("battle_pause_or_continue", OnPauseOrContinue);
		}

        //生成tip
        public void GenTip(int totalHurt_)
        {
            TipTotalHurtController ctrl = TipTotalHurtController.Create(tipGeneratorObj, preComboTip, totalHurt_.ToString());
        }


		/// <summary>
		/// Passes the defend speed first and the attack speed second when the view is reverted, and
		/// the reverse otherwise.
		/// </summary>
		public void GenBattlePKTip(string attackSpeed, string defendSpeed)
		{
             
			//根据视角决定位置
			if (TBBattleContext.GetInstance().IsRevert())
			{
				TipBattlePkController ctrl = TipBattlePkController.Create(parBattlePkTip, tipBattlePkObj, defendSpeed, attackSpeed);
			}
			else
			{
				TipBattlePkController ctrl = TipBattlePkController.Create(parBattlePkTip, tipBattlePkObj, attackSpeed, defendSpeed);
			}
		}

        /// <summary>
        /// Resets the speed icon from the context and clears old items. It defaults to ManualMode;
        /// for the listed PvP-like types, extend data with recordMode 1 gives VideoMode and any
        /// other value AutoMode, while missing data leaves ManualMode. For other types a replay
        /// gives VideoMode.
        /// </summary>
        protected void InitPanel()
        {
            mSpeedUpRateIndex = TBBattleContext.GetInstance().GetSpeedUpIndex();


			mAccelerate.GetComponent<UISprite>().spriteName = (mSpeedUpRateIndex + 1).ToString();

            ResetAgentItems();
            mHandlerMode = HandlerSkillMode.ManualMode;
            TBBattleType battleType_ = TBBattleContext.GetInstance().GetBattleType();

			if (battleType_ == TBBattleType.pvpBattle
                || battleType_ == TBBattleType.pillageBattle
                || battleType_ == TBBattleType.friendsPlayBattle
				|| battleType_ == TBBattleType.worldBossBattle          // 增加世界boss类型
				|| battleType_ == TBBattleType.robBattle)
			{
				JsonValue extendData = TBBattleContext.GetInstance().GetBattleExtendData();
				if (extendData != null && !extendData.IsNull())
				{
					mHandlerMode = JsonUtility.GetInt(extendData, "recordMode", 0) == 1 ? HandlerSkillMode.VideoMode : HandlerSkillMode.AutoMode;
				}
			}
			else if (TBBattleContext.GetInstance().IsVideo())
			{
				mHandlerMode = HandlerSkillMode.VideoMode;
			}
			
			// The guide battle mode takes precedence over whatever was chosen above.
			if(battleType_ == TBBattleType.guideBattle)
			{
				mHandlerMode = HandlerSkillMode.GuildMode;
			}

			// Trial battles hide the speed and auto buttons.
			if(battleType_ == TBBattleType.tryBattle)
			{
				mAccelerate.SetActive(false);
				mAuto.SetActive(false);
			}
			//设置跳过
			bool canSkip = TBBattleContext.GetInstance().CanSkip();
			SetEnabeleAutoComplete(canSkip);
		}

        /// <summary>
        /// Heroes use the left skill-info anchor, all other agents the right one.
        /// </summary>
        public GameObject GetSkillPosition(bool isHero)
        {
            return isHero ? skillLeftObj : skillRightObj;
        }

        public GameObject GetAutoCompleteBtn()
        {
            return mAutoCompleteBtn;
        }

        /// <summary>
        /// Ignored during a guide. When skipping is not allowed, a normal dungeon story with at
        /// least one star still completes through the callback; any other case shows a tip
        /// formatted with the required VIP level, using its own key for dark cave battles.
        /// </summary>
        void OnAutoComplete(GameObject go)
		{
            if(GuideManager.Instance.IsGuiding())
            {
                return;
            }

			if (TBBattleContext.GetInstance().CanSkip() == false)
			{
				string skipTips = "battle_can_skip_vip_tip";

				if (TBBattleContext.GetInstance().GetBattleType() == TBBattleType.normalDungeonBattle)
				{
					int storyId = TBBattleContext.GetInstance().GetBattleExtendData().Get("storyId").GetInt();

					StoryUIInfo currentStoryUiInfo = Base.StoryUIManager.GetInstance().GetStoryInfo(storyId);
					if (currentStoryUiInfo != null && currentStoryUiInfo.GetStoryStarNum() >= 1)
					{
						if (TBDPlayerModel.GetInstance().onAutoCompleteCallback != null)
						{
							TBDPlayerModel.GetInstance().onAutoCompleteCallback();
						}

						return;
					}
				}
				else if (TBBattleContext.GetInstance().GetBattleType() == TBBattleType.darkCaveBattle)
				{
					skipTips = "battle_dark_cave_can_skip_vip_tip";
				}


				
				int needVip = TBBattleContext.GetInstance().GetCanSkipVipLevel();

				string showText = string.Format(LanguageManager.GetInstance().GetText(skipTips), needVip);
				BasicWidgetFactory.GetInstance().CreateWeakTip(showText, true);
				return;
			}

			
			if (TBDPlayerModel.GetInstance().onAutoCompleteCallback != null)
			{
				TBDPlayerModel.GetInstance().onAutoCompleteCallback();
			}
        }

		/// <summary>
		/// With false it hides the button only when no VIP skip level above 0 exists and CanSkip is
		/// false; for example, level 3 keeps it visible so a tap can show the VIP tip. With true it
		/// waits for the game loop before showing the button.
		/// </summary>
		protected void SetEnabeleAutoComplete(bool flag)
		{
			if (flag == false)
			{
				if (isWait)
				{
					mBeh.StopCoroutine(EnableAutoComplete());
				}

				bool isHide = TBBattleContext.GetInstance().GetCanSkipVipLevel() <= 0;

				if (isHide)
				{
					isHide = TBBattleContext.GetInstance().CanSkip() == false;
				}
				mAutoCompleteBtn.SetActive(!isHide);
			}
			else
			{
				mBeh.StartCoroutine(EnableAutoComplete());
			}

		}

		/// <summary>
		/// True while EnableAutoComplete is polling for the game loop state.
		/// </summary>
		protected bool isWait = false;
		/// <summary>
		/// Checks once per frame until the player model reaches gameUpdateLoop, then shows the
		/// auto-complete button.
		/// </summary>
		protected IEnumerator EnableAutoComplete()
		{
			isWait = true;
			while (TBDPlayerModel.GetInstance().ctrlState != BattleCtrlState.gameUpdateLoop)
			{
				yield return null;
			}
			mAutoCompleteBtn.SetActive(true);
			
			isWait = false;
			yield return null;
		}



    }

	
}
