/*
 * Runs the story-map selection panel, which has an arena entry, an eidolon entry, a nightmare
 * entry and an exit. The constructor fetches and labels the controls, wires the click handlers,
 * and works out which entries can be entered from navigation-path conditions before it sets the
 * sprites. It also subscribes to the "story_eidolon_notif" event, and OnDestroy must remove that
 * listener again. The arena and eidolon entries open a StoryUIController of type 1 or 2, while the
 * nightmare entry starts a navigation path.
 */
using UnityEngine;

namespace Base
{
    public class StoryMapSelectController
    {
        private const string GUI_PATH = "StoryMapSelectPanel";
        private LSharpBehavior mBehaviour;
        private UIComponent mRoot;
        private UILabel mArenaMainIn;
        private UILabel mEidolonMainIn;
		
		private UILabel mArenaEidolonMainTitle;
        private UILabel mHintLabel;
        private GameObject mArenaBtn;
        private GameObject mEidolonBtn;
        private GameObject mExitBtn;
        private UISprite mEidolonNotifIcon;
        private UISprite mArenaNotifIcon;
        private Camera mCamera;
        private GameObject mBasePanel;
		private GameObject eidolonNorSprite;		/* 精灵正常时的精灵 */
		private GameObject eidolonGraySprite;       /* 精灵不可进入时的精灵 */
        private GameObject grappleBtnEffect;        /* 按钮的效果 */

        #region  梦魇按钮相关
        private GameObject mNightmareBtn;           /* 梦魇按钮 */
        private UILabel mNightmareLabel;             /* 梦魇文本 */
        private GameObject nightmareNorSprite;      /* 梦魇可进入时的精灵 */
        private GameObject nightmareGraySprite;     /* 梦魇不可进入时的精灵 */
        private GameObject mNightmareEffect;        /* 梦魇的按钮效果 */
        #endregion
        /// <summary>
        /// Set by SetCanGoGrapple from the condition of navigation path 10098; it decides both the
        /// eidolon sprites and what an eidolon click does.
        /// </summary>
        private bool isCanGo;                       /* 记录是否可以进入精灵 */
        /// <summary>
        /// Set by SetCanGoNightmare from the condition of navigation path 10101; it changes only
        /// the nightmare sprites and effect, not the click handling.
        /// </summary>
        private bool isNightmare;                   /* 记录梦魇按钮是否可进入 */
        const int ARENA_NOTIF = 1;
        const int EIDOLON_NOTIF = 2;
        
        public StoryMapSelectController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
            mRoot = mBehaviour.GetComponent<UIComponent>();
            // Guide readiness is turned off while the panel is being set up and turned back on at
            // the end of the constructor.
            GuidePause.SetReady(mBehaviour.gameObject, false);
            mArenaMainIn = this.mBehaviour.GetLabel("arena_label");
            mArenaMainIn.text = LanguageManager.GetInstance().GetText("story_map_left_label");
            mEidolonMainIn = this.mBehaviour.GetLabel("eidolon_label");
            mEidolonMainIn.text = LanguageManager.GetInstance().GetText("many_man_map_label");
            mArenaEidolonMainTitle = this.mBehaviour.GetLabel("arena_eidolon_title_label");
            mArenaEidolonMainTitle.text = LanguageManager.GetInstance().GetText("story_map_select_title_label");
            mHintLabel = this.mBehaviour.GetLabel("hint_label");
            mHintLabel.text = LanguageManager.GetInstance().GetText("arena_main_hint_label");
			
			
			mArenaBtn = this.mBehaviour.GetCtrl("arena_btn");
		    mEidolonBtn = this.mBehaviour.GetCtrl("eidolon_btn");
			mExitBtn = this.mBehaviour.GetCtrl("close_btn");
            mEidolonNotifIcon = this.mBehaviour.GetSprite("eidolon_notif_icon");
            mArenaNotifIcon = this.mBehaviour.GetSprite("arena_notif_icon");
			
			eidolonNorSprite = this.mBehaviour.GetCtrl("eidolon_sprite_normal");
            eidolonGraySprite = this.mBehaviour.GetCtrl("eidolon_sprite_gray");
            grappleBtnEffect = mBehaviour.GetCtrl("eidolon_btn_effect_obj");

            mNightmareLabel = mBehaviour.GetLabel("nightmare_label");
            mNightmareLabel.text = LanguageManager.GetInstance().GetText("nightmare_name");
            mNightmareBtn   = mBehaviour.GetCtrl("nightmare_btn");
            nightmareNorSprite = mBehaviour.GetCtrl("nightmare_sprite_normal");
            nightmareGraySprite = mBehaviour.GetCtrl("nightmare_sprite_gray");
            mNightmareEffect    = mBehaviour.GetCtrl("nightmare_btn_effect_obj");
            mCamera = UIManager.GetInstance().camera3D;

            UIEventListener.Get(this.mArenaBtn).onClick = OnArena;
            UIEventListener.Get(this.mEidolonBtn).onClick = OnEidolon;
            UIEventListener.Get(mNightmareBtn).onClick = OnNightmare;
            UIEventListener.Get(this.mExitBtn).onClick = OnExit;
            // These two calls must come before RefreshSprite, because RefreshSprite reads the
            // isCanGo and isNightmare flags they set.
            SetCanGoGrapple();
            SetCanGoNightmare();
            RefreshSprite();
            // The handler receives an int that selects the icon and a bool for its visibility. The
            // listener stays registered until OnDestroy removes it.
            EventNotificationCenter.GetInstance().AddListener<int, bool>("story_eidolon_notif", SetArenaDidolonNotif);

            GuidePause.SetReady(mBehaviour.gameObject, true);
        }

        public static StoryMapSelectController Create()
        {
            GameObject gObject = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            StoryMapSelectController controller = BaseBehavior.GetControllerObj<StoryMapSelectController>(gObject);

            return controller;
        }

        private void RefreshSprite()
        {
            // The eidolon notification icon always starts hidden and is shown only through the
            // event. The arena icon starts from StoryUIManager's isNormalTipTrue.
            mEidolonNotifIcon.gameObject.SetActive(false);
            mArenaNotifIcon.gameObject.SetActive(StoryUIManager.GetInstance().isNormalTipTrue);
            // The eidolon branch only hides objects: when entry is allowed it hides the grey
            // sprite, and otherwise it hides the normal sprite and the button effect. Anything it
            // does not hide keeps the visibility it has in the prefab.
            if (isCanGo)
            {
                eidolonGraySprite.SetActive(false);
            }
            else
            {
                eidolonNorSprite.SetActive(false);
                grappleBtnEffect.SetActive(false);
            }

            // The nightmare branch, unlike the eidolon one, sets both sprites and the effect
            // explicitly in each case.
            if (isNightmare)
            {
                nightmareNorSprite.SetActive(true);
                nightmareGraySprite.SetActive(false);
                mNightmareEffect.SetActive(true);
            }
            else
            {
                nightmareNorSprite.SetActive(false);
                nightmareGraySprite.SetActive(true);
                mNightmareEffect.SetActive(false);
            }
        }

        void SetArenaDidolonNotif(int arenaOrGrapple, bool isShow)
        {
            // 1 selects the arena icon and 2 selects the eidolon icon; any other value is ignored.
            if (arenaOrGrapple == ARENA_NOTIF)
            {
                mArenaNotifIcon.gameObject.SetActive(isShow);
            }
            else if (arenaOrGrapple == EIDOLON_NOTIF)
            {
                mEidolonNotifIcon.gameObject.SetActive(isShow);
            }
        }
		

        private void OnArena(GameObject go)
        {
            BJDebug.Log("GetStoryChapterDataCount: "+ StoryUIManager.GetInstance().GetLastShowChapterId(true));
            // Opens the story UI in type 1 at the last shown chapter, fetched with the argument
            // true.
            StoryUIController.Create(1, StoryUIManager.GetInstance().GetLastShowChapterId(true));
        }
        
        private void OnEidolon(GameObject go)
        {
            if(isCanGo)
            {
                // Type 2 opens at the chapter returned for the argument false.
                StoryUIController.Create(2, StoryUIManager.GetInstance().GetLastShowChapterId(false));
            }
            else 
            {
                NavigationStepData navigationStepDate = NavigationDataManager.instance.GetNavPathConfig(10098);
                if (navigationStepDate != null)
                {
                    // When eidolon entry is not allowed, the path 10098 condition is evaluated
                    // again, this time with true as the second argument, instead of opening the
                    // story UI.
                    GuideCondition.IsFulfil(navigationStepDate.conditionConfig, true);
                }
            }
        }

        private void OnNightmare(GameObject go)
        {
            // Path 10101 is started whatever isNightmare holds.
            NavigationStepData nav = NavigationDataManager.instance.GetNavPathConfig(10101);
            NavigationDataManager.instance.StartNav(nav);
        }
        /// <summary>
        /// 设置精灵的强制引导
        /// </summary>
        private void SetCanGoGrapple()
        {
            NavigationStepData nav = NavigationDataManager.instance.GetNavPathConfig(10098);
            // A missing path config counts the same as an unmet condition.
            if (nav != null && GuideCondition.IsFulfil(nav.conditionConfig,false))
            {
                isCanGo = true;
            }
            else
            {
                isCanGo = false;
            }
        }

        /// <summary>
        /// 设置梦魇按钮是否可以进入
        /// </summary>
        private void SetCanGoNightmare()
        {
            NavigationStepData nav = NavigationDataManager.instance.GetNavPathConfig(10101);
            if (nav != null && GuideCondition.IsFulfil(nav.conditionConfig, false))
            {
                isNightmare = true;
            }
            else
            {
                isNightmare = false;
            }
        }

        public void OnDestroy()
        {
            // Must be paired with the AddListener call in the constructor; otherwise the event
            // keeps a reference to this destroyed panel.
            EventNotificationCenter.GetInstance().RemoveListener<int, bool>("story_eidolon_notif", SetArenaDidolonNotif);
        }

        public void OnExit(GameObject go)
        {
            mRoot.End();
        }
    }
}
