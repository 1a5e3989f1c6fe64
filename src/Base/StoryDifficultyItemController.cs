/*
 * Drives one selectable story entry in a story list: it shows the entry's name, greys its button
 * when the entry is locked, and loads a monster model that acts as the click target. Create
 * instantiates the prefab, fetches this controller through BaseBehavior and calls Init, which
 * stores the config, info, open flag and owning StoryUIController. Init must run before anything
 * else because every later method reads mItemUIConfig. A click on the loaded model runs Show. Show
 * either asks the player to finish a main-line task, reports that the entry is locked, or passes
 * the CheckCanClick gate and hands this item to StoryUIController.OnClickModelItem.
 */
using UnityEngine;
using Base;
using SystemDelegate;

namespace Base
{
    public class StoryDifficultyItemController
    {

        private LSharpBehavior mBehaviour;
        private UISprite mGdsn; 
        private UISprite rankIcon;
        private UILabel vipLabel;
        private UILabel playerName;
        private UILabel rankLevelLabel;
        private BJLanguageTextPair pointText;
        private BJLanguageTextPair powerText;
        private GameObject modleSize;
        private GameObject mStoryModelBottonGray;
        private GameObject mStoryModelBottonNormal;
        private GameObject mStoryModelSign;
        private GameObject mStoryModelSignTwo;
        private GameObject mGameObject;
        private UILabel mStoryModelBottonLabel;
        private int mHighBattleCom;
        /// <summary>
        /// Tip text keys picked by ShowTip: index 0 is the hero-level tip, which gets formatted
        /// with mLimitHeroLevel, and index 1 is the plain "pass ordinary" tip.
        /// </summary>
        private string[] mTipKey = new string[]{"hero_promote_notEnough", "please_pass_ordinary"};
        private bool mOpen;
        private int mPlayerId =1;
        private StoryUIConfig mItemUIConfig;
        private StoryUIInfo mStoryInfo;
        private StoryUIController mController;
        private int mLimitHeroLevel;
        public StoryDifficultyItemController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
            mGameObject = mBehaviour.gameObject;
            // Every control is looked up by its name in the prefab, so renaming a child object in
            // the prefab breaks the lookup.
            modleSize = mBehaviour.GetCtrl("player_modle_size");
            mStoryModelBottonGray = mBehaviour.GetCtrl("story_model_botton_gray");
            mStoryModelBottonNormal = mBehaviour.GetCtrl("story_model_botton_normal");
            mStoryModelSign = mBehaviour.GetCtrl("story_model_sign");
            mStoryModelSignTwo = mBehaviour.GetCtrl("story_model_sign_two");
            mStoryModelBottonLabel = mBehaviour.GetLabel("story_model_botton_label");
        }

        public static StoryDifficultyItemController Create(GameObject parent, GameObject prefab, StoryUIConfig config, StoryUIInfo info, bool open,StoryUIController ctr)
        {
            GameObject gObject = NGUITools.AddChild(parent, prefab);
            gObject.SetActive(true);
            // The new child object is named with its story id as a string, for example "151".
            gObject.name = config.GetStoryId()+string.Empty;
            StoryDifficultyItemController controller = BaseBehavior.GetControllerObj<StoryDifficultyItemController>(gObject);
            controller.Init(config,info,open,ctr);

            return controller;
        }

        public StoryUIConfig GetConfig()
        {
            return mItemUIConfig;
        }

        public StoryUIInfo GetInfo()
        {
            return mStoryInfo;
        }

        private void Init(StoryUIConfig item, StoryUIInfo info, bool open, StoryUIController ctr)
        {
            mController = ctr;
            mItemUIConfig = item;
            mStoryInfo = info;
            mOpen = open;
            // The button text is a language key taken from the config and resolved through
            // LanguageManager.
            mStoryModelBottonLabel.text = LanguageManager.GetInstance().GetText(mItemUIConfig.GetName());
            
            // The open flag decides which of the two button variants is visible, and Show reads it
            // again to decide whether a click can go through.
            if (mOpen)
            {
                mStoryModelBottonGray.SetActive(false);
                mStoryModelBottonNormal.SetActive(true);
            }
            else
            {
                mStoryModelBottonGray.SetActive(true);
                mStoryModelBottonNormal.SetActive(false);
            }

            // The hero-level requirement is read once here and cached; CheckCanClick and the
            // index-0 tip both use this cached value.
            mLimitHeroLevel = StoryUIManager.GetInstance().GetChapterLimitLevel(mItemUIConfig.GetChapterId());

            // Monster ids above 71001 get a model scale of 185; all other ids get 240.
            if (mItemUIConfig.GetMonsterId() > 71001)
            {
                modleSize.transform.localScale = new Vector3(185f,185f,185f);
            }
            else
            {
                modleSize.transform.localScale = new Vector3(240f, 240f, 240f);
            }

            // Loading runs as a coroutine on GameManager rather than on this item's behaviour. The
            // click handler is attached to the loaded model itself, so nothing can be clicked
            // until the load finishes.
            GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(mItemUIConfig.GetMonsterId(), modleSize, (GameObject chGo) =>
            {
                CharactorFactory.GetInstance().AdaptStoryToUIShow(chGo, false);
                UIEventListener.Get(chGo).onClick = Show;
            }));

        }

        public void SetSelect(bool flag)
        {
            // Only the first marker is null-checked, and both markers are always switched
            // together.
            if (mStoryModelSign != null)
            {
                mStoryModelSign.SetActive(flag);
                mStoryModelSignTwo.SetActive(flag);
            }
        }

        public int GetStoryId()
        {
            return mItemUIConfig.GetStoryId();
        }

        public GameObject GetGameObject()
        {
            return mGameObject;
        }

        public void Destroy()
        {
            // DestroyImmediate removes the object at once, so any stored reference to it is gone
            // after this call.
            Object.DestroyImmediate(mGameObject);
        }

        public void Show(GameObject obj)
        {
            // Fetches the last opened story of type 2, which is compared with this entry to decide
            // whether main-line progress blocks it.
            StoryUIConfig config = StoryUIManager.GetInstance().GetLastOpenStoryConfig(2);
           
            // 没有完成这章内容便不可选择
            if (config.GetStoryId() == mItemUIConfig.GetStoryId() && mItemUIConfig.GetMainLineId() != 0 && MainTaskManager.GetInstance().GetCurrentTaskId() != mItemUIConfig.GetMainLineId())
            {
                // Reached only when this entry is that last opened story, it has a nonzero
                // main-line id, and the current main task is a different id. In that case the
                // player gets a confirm dialog instead of a selection.
                string str = LanguageManager.GetInstance().GetText("NeedToMainLineTaskString");
                TalraTo.ConfirmDlg.CreateConfirm(yesB,null, str);
            }
            else
            {
                if (mOpen)
                {
                    // The owning controller is told only when the entry is open and also passes
                    // the level or chapter gate.
                    if (CheckCanClick() && mController != null)
                    {
                        mController.OnClickModelItem(this);
                    }
                }
                else
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("please_pass_laststory"));
                }
            }
        }

        /// <summary>
        /// The confirm callback sets MainTaskTipController.isShowPoint and then closes every UI.
        /// </summary>
        void yesB(GameObject go)
        {
            MainTaskTipController.isShowPoint = true;
            UIManager.GetInstance().CloseAllUI();
        }
        protected bool CheckCanClick()
        {
            // The default rule is that the hero level must be at least the chapter limit. Example:
            // limit 30 and hero 25 gives false, so tip 0 is shown with 30.
            bool result = mLimitHeroLevel <= HeroManager.GetInstance().GetLevel();
            int index = 0;
            // For story type 2 the level result is thrown away and replaced by a chapter-unlock
            // check. Story 151 skips every check and returns true without showing a tip.
            if(mItemUIConfig.GetStoryType() == 2)
            {
                if(mItemUIConfig.GetStoryId() == 151)
                {
                    return true;
                }
                result = StoryUIManager.GetInstance().HasUnlockChapter(mItemUIConfig.GetChapterId(), 1, true);
                // When the unlock check fails, index switches to 1 so the "please pass ordinary"
                // tip is shown instead of the level tip.
                index = result ? index : 1;
            }
            if(!result)
            {
                ShowTip(index);
            }
            return result;
        }

        protected void ShowTip(int index)
        {
            if(index == 0)
            {
                // Tip 0 is a format string with the cached hero-level limit filled in.
                BasicWidgetFactory.GetInstance().CreateWeakTip(string.Format(LanguageManager.GetInstance().GetText(mTipKey[index]), mLimitHeroLevel));
            }
            else
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(mTipKey[index]));
            }
        }

    }
}
