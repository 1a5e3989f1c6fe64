/*
 * Drives the hub panel that leads to the arena, eidolon grapple, rob and battle-of-honor screens,
 * plus an exit button. The constructor finds every widget by name and binds the click handlers. It
 * then sets three unlock flags from grapple data and navigation step configs, and paints labels,
 * gray states, effects and red-dot icons from those flags. Red dots can change later through the
 * "arena_eidolon_notif" event, which is subscribed in the constructor and removed in OnDestroy.
 * Each click handler opens its sub-panel when unlocked. Otherwise it calls GuideCondition.IsFulfil
 * with true, or shows a level tip.
 */
using UnityEngine;


namespace Base
{
	// 竞技场主界面控制逻辑
	public class ArenaEidolonController
	{
		/// <summary>
		/// Prefab name that Create passes to AssetBundleLoad to build the panel.
		/// </summary>
		private const string GUI_PATH = "ArenaEidolonPanel";

		/// <summary>
		/// Codes carried as the int argument of the "arena_eidolon_notif" event;
		/// SetArenaDidolonNotif maps each code to one red-dot icon and ignores any other value.
		/// </summary>
		private const int ARENA_NOTIF = 1;
		private const int EIDOLON_NOTIF = 2;
		private const int ROB_NOTIF = 3;

		private LSharpBehavior mBehaviour;
		private UIComponent mRoot;

		private BJLanguageTextPair mArenaMainIn;
		private BJLanguageTextPair mEidolonMainIn;
		private BJLanguageTextPair mArenaEidolonMainTitle;
		private BJLanguageTextPair mBattleOfHonorTitle;
		private BJLanguageTextPair mHintLabel;
		private UILabel mRobLabel;
		private GameObject mArenaBtn;
		private GameObject mEidolonBtn;
		private GameObject mRobBtn;
		private GameObject mBattleOfHonorBtn;
		private GameObject mExitBtn;
		private UISprite mEidolonNotifIcon;
		private UISprite mArenaNotifIcon;
		private UISprite mRobNotifIcon;
		private UISprite mBattleOfHonorNotifIcon;
		private Camera mCamera;
		private GameObject mBasePanel;
		private GameObject eidolonNorSprite;
		private GameObject eidolonGraySprite;
		private GameObject mRobGray;
		private GameObject mBattleOfHonorGray;
		private GameObject mRobEffect;
		private GameObject grappleBtnEffect;
		private GameObject mBattleOfHonorEffect;

		/// <summary>
		/// Starts false and is only ever set to true, by SetCanGoGrapple; RefreshSprite and
		/// OnEidolon read it.
		/// </summary>
		private bool isCanGo = false;
		private bool isCanRob = false;
		private bool isOpenBattleOfHonor = false;

		public ArenaEidolonController(LSharpBehavior behaviour)
		{
			this.mBehaviour = behaviour;
			this.mRoot = mBehaviour.GetComponent<UIComponent>();
			// The guide is held not-ready for the whole setup and released on the constructor's
			// last line, after every widget is bound and refreshed.
			GuidePause.SetReady(mBehaviour.gameObject, false);
			
			// Each text pair gets its key from ArenaLanguageString here; RefreshText later redraws
			// them using these keys.
			mArenaMainIn = mBehaviour.GetTextPair("arena_label");
			mArenaMainIn.key = ArenaLanguageString.GetInstance().arena_label;
			mEidolonMainIn = mBehaviour.GetTextPair("eidolon_label");
			mEidolonMainIn.key = ArenaLanguageString.GetInstance().eidolon_main_in_label;
			mArenaEidolonMainTitle = mBehaviour.GetTextPair("arena_eidolon_title_label");
			mArenaEidolonMainTitle.key = ArenaLanguageString.GetInstance().arena_main_title;
			mBattleOfHonorTitle = mBehaviour.GetTextPair("battle_of_honor_label");
			mBattleOfHonorTitle.key = ArenaLanguageString.GetInstance().battle_of_honor;
			mHintLabel = mBehaviour.GetTextPair("hint_label");
			mHintLabel.key = ArenaLanguageString.GetInstance().arena_main_hint_label;
			mRobLabel = mBehaviour.GetLabel("rob_label");
			mRobLabel.text = LanguageManager.GetInstance().GetText("rob_label");
			mArenaBtn = mBehaviour.GetCtrl("arena_btn");
			mEidolonBtn = mBehaviour.GetCtrl("eidolon_btn");
			mRobBtn = mBehaviour.GetCtrl("rob_btn");
			mBattleOfHonorBtn = mBehaviour.GetCtrl("battle_of_honor_btn");
			mExitBtn = mBehaviour.GetCtrl("close_btn");
			mEidolonNotifIcon = mBehaviour.GetSprite("eidolon_notif_icon");
			mArenaNotifIcon = mBehaviour.GetSprite("arena_notif_icon");
			mRobNotifIcon = mBehaviour.GetSprite("rob_notif_icon");
			mBattleOfHonorNotifIcon = mBehaviour.GetSprite("battle_of_honor_notif_icon");
			eidolonNorSprite = mBehaviour.GetCtrl("sprite_normal");
			eidolonGraySprite = mBehaviour.GetCtrl("sprite_gray");
			mRobGray = mBehaviour.GetCtrl("rob_gray");
			mBattleOfHonorGray = mBehaviour.GetCtrl("battle_of_honor_gray");
			mRobEffect = mBehaviour.GetCtrl("rob_btn_effect");
			grappleBtnEffect = mBehaviour.GetCtrl("eidolon_btn_effect_2");
			mBattleOfHonorEffect = mBehaviour.GetCtrl("battle_of_honor_effect");
			mCamera = UIManager.GetInstance().camera3D;
			
			UIEventListener.Get(mArenaBtn).onClick = OnArena;
			UIEventListener.Get(mEidolonBtn).onClick = OnEidolon;
			UIEventListener.Get(mRobBtn).onClick = OnRob;
			UIEventListener.Get(mBattleOfHonorBtn).onClick = OnBattleOfHonor;
			UIEventListener.Get(mExitBtn).onClick = OnExit;
			// 精灵是否能去探险
			SetCanGoGrapple();
			// The three flag setters must run before RefreshSprite, which reads isCanGo, isCanRob
			// and isOpenBattleOfHonor to choose between gray and normal visuals.
			SetCanRob();
			IsBattleOfHonorOpen();
			RefreshText();
			RefreshSprite();
			// Lets other code toggle red dots after the first paint; OnDestroy removes this same
			// delegate under the same key.
			EventNotificationCenter.GetInstance().AddListener<int, bool>("arena_eidolon_notif", SetArenaDidolonNotif);
			GuidePause.SetReady(mBehaviour.gameObject, true);
		}

		// 探险是否开启
		private void SetCanRob()
		{
			// Rob counts as open only if navigation step 10094 exists and its condition passes
			// with false as the second argument; OnRob reuses the same step with true when locked.
			NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10094);

			if (data != null
				&& GuideCondition.IsFulfil(data.conditionConfig, false))
			{
				isCanRob = true;
			}
			else
			{
				isCanRob = false;
			}
		}

		private void IsBattleOfHonorOpen()
		{
			NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10130);

			// Only the level part of step 10130's condition is checked; a missing config keeps the
			// battle of honor locked.
			if(data != null 
			   && GuideCondition.IsLevel(data.conditionConfig.level, false))
			{
				isOpenBattleOfHonor = true;
			}else{
				isOpenBattleOfHonor = false;
			}
		}

		public static ArenaEidolonController Create()
		{
			// Instantiates the panel prefab, then fetches the controller attached to it through
			// GetControllerObj.
			GameObject box = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			ArenaEidolonController controller = BaseBehavior.GetControllerObj<ArenaEidolonController>(box);
			return controller;
		}

		private void RefreshText()
		{
			mArenaMainIn.Refresh();
			mEidolonMainIn.Refresh();
			mArenaEidolonMainTitle.Refresh();
			mBattleOfHonorTitle.Refresh();
			mHintLabel.Refresh();
		}
		
		private void RefreshSprite()
		{
			GrappleInfo grappleInfo= EidolonGrappleManager.GetInstance().GetGrappleInfo();
			// The eidolon red dot is only touched when grapple info exists; otherwise it keeps
			// whatever state the prefab gave it.
			if (grappleInfo != null)
			{
				if (EidolonGrappleManager.GetInstance().ShowNotifEidolonFull())
				{
					mEidolonNotifIcon.gameObject.SetActive(true);
				}
				else
				{
					mEidolonNotifIcon.gameObject.SetActive(false);
				}
			}
			
			mArenaNotifIcon.gameObject.SetActive(ArenaManager.GetInstance().IsTip);
			// Set here unconditionally, then overwritten below: kept when rob is open, forced off
			// when it is locked.
			mRobNotifIcon.gameObject.SetActive(RobManager.GetInstance().GetRobIsTip());

			// Each branch hides only one side: when open, the gray sprite is hidden and the normal
			// one is left as is; when locked, the normal sprite and its effect are hidden.
			if (isCanGo)
			{
				eidolonGraySprite.SetActive(false);
			}
			else
			{
				eidolonNorSprite.SetActive(false);
				grappleBtnEffect.SetActive(false);
			}
			
			if (isCanRob)
			{
				mRobGray.SetActive(false);
				mRobNotifIcon.gameObject.SetActive(RobManager.GetInstance().GetRobIsTip());
				mRobEffect.SetActive(true);
			}
			else
			{
				mRobGray.SetActive(true);
				//探险icon小红点消失
				mRobNotifIcon.gameObject.SetActive(false);
				//特效消失
				mRobEffect.SetActive(false);
			}

			if (isOpenBattleOfHonor) 
			{
				mBattleOfHonorGray.SetActive(false);
				//决战光效
				mBattleOfHonorEffect.SetActive(true);
			}
			else
			{
				mBattleOfHonorGray.SetActive(true);
				mBattleOfHonorEffect.SetActive(false);
			}
		}

		/// <summary>
		/// 竞技或精灵的红点通知
		/// </summary>
		/// <param name="arenaOrGrapple">Arena or grapple.</param>
		/// <param name="isShow">If set to <c>true</c> is show.</param>
		private void SetArenaDidolonNotif(int arenaOrGrapple,  bool isShow)
		{
			// Example: an event with (3, true) shows the rob red dot; any code other than 1, 2 or
			// 3 changes nothing.
			if (arenaOrGrapple == ARENA_NOTIF)
			{
				mArenaNotifIcon.gameObject.SetActive(isShow);
			}
			else if (arenaOrGrapple == EIDOLON_NOTIF)
			{
				mEidolonNotifIcon.gameObject.SetActive(isShow);
			}
			else if (arenaOrGrapple == ROB_NOTIF)
			{
				mRobNotifIcon.gameObject.SetActive(isShow);
			}
		}
		
		private void CreateTopItem()
		{
		}
		
		private void OnArena(GameObject go)
		{
			ArenaController.Create();
		}
		
		private void OnEidolon(GameObject go)
		{
			if (isCanGo)
			{
				EidolonGrappleController.Create();
			}
			else
			{
				// Locked path uses step 10053 and discards IsFulfil's result; it is called with
				// true, unlike the false used by the flag checks.
				NavigationStepData normalData = NavigationDataManager.instance.GetNavPathConfig(10053);
				if (normalData != null)
				{
					GuideCondition.IsFulfil(normalData.conditionConfig, true);
				}
			}
		}
		
		private void OnRob(GameObject go)
		{
			if (isCanRob)
			{
				OnRobCreate();
			}
			else
			{
				// Same step 10094 that SetCanRob tested, now passed true; the return value is
				// ignored.
				NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10094);
				if (data != null)
				{
					GuideCondition.IsFulfil(data.conditionConfig, true);
				}
			}
		}

		private void OnRobCreate()
		{
			RobController.Create();
		}

		private void OnBattleOfHonor(GameObject go)
		{
			if(isOpenBattleOfHonor)
			{
				BattleOfHonorController.Create();
			}else{
				// The tip formats the localized text with GlobalConfig.worldPvpSignUpLevelLimit,
				// while the unlock test itself reads the level in step 10130's config.
				WeakTipController.Create(
                string.Format(LanguageManager.GetInstance().GetText("battle_of_honor_open_level"), 
				              GlobalConfig.GetInstance().worldPvpSignUpLevelLimit)
				, true);
				return;
			}
		}
		
		// 是否能去探险
		private void SetCanGoGrapple()
		{
			// OpenGrappleEidolon is called before GetGrappleInfo; a non-null result is the only
			// thing that unlocks the grapple entry.
			EidolonGrappleManager.GetInstance().OpenGrappleEidolon();
			GrappleInfo grappleInfo = EidolonGrappleManager.GetInstance().GetGrappleInfo();
			if (grappleInfo != null)
			{
				isCanGo = true;
			}
		}

		public void OnDestroy()
		{
			// Must run when the panel is destroyed, or the notification center keeps a delegate
			// that points at this controller.
			EventNotificationCenter.GetInstance().RemoveListener<int, bool>("arena_eidolon_notif", SetArenaDidolonNotif);
		}
		
		// 退出竞技场
		private void OnExit(GameObject go)
		{
			// Ends the panel through its UIComponent.
			mRoot.End();
		}
	}
}
