/*
 * Drives one chapter entry in a hero story list. The constructor finds the entry's labels, sprites
 * and tween on the behaviour by name. Create clones a prefab under a parent and fills it from a
 * HeroStoryInfo, and Refresh reuses the same entry for new data. Each fill looks up the chapter's
 * HeroStoryConfig through HeroStoryManager and checks the level and prerequisite-story unlock
 * rules. It then switches between an open and a locked layout, moving the icon and background
 * between a normal and a gray atlas. Clicks go to actClick, and Select moves the entry in or out
 * of its selected position.
 */
using System;
using UnityEngine;

namespace Base
{
    public class HeroStoryItemController
    {
        private LSharpBehavior mBehavior;

        private UILabel mStoryName;
        private GameObject mOpenFlagObj;
       

        private UILabel mChallengeCount;  //挑战次数 
        private UILabel mOpenLvLimit;   //开启等级限制

        private GameObject mSelectFlag;
        private HeroStoryInfo mHeroStoryInfo;

        private HeroStoryConfig mHeroStoryConfig;

        public Action<HeroStoryItemController> actClick = null;

        private UILabel mPropertyRefreshTimeLabel;

        private GameObject mOpenUIParent;
        private GameObject mLockUIParent;
        private UISprite hero_story_item_bg;
        private UISprite hero_story_item_boss_cion;
        private UIAtlas hero_story_item_gray_atlas;
        private UIAtlas hero_story_item_atlas;
        /// <summary>
        /// SetSprite falls back to this name whenever the requested sprite is missing from the
        /// sprite's current atlas.
        /// </summary>
        private const string DEFAULT_ITEM_ICON = "icon_ygyj_dragon_71001";
        private const string ITEM_ICON_BG = "_bg";
        private GameObject mContent;
        /// <summary>
        /// 副本是否开启。
        /// </summary>
        public Boolean mIsOpen;
        private TweenPosition tween;
        /// <summary>
        /// Remembers the previous Select call, so a deselect only plays the tween backwards when
        /// the entry was actually moved forward.
        /// </summary>
        private bool mLastIsSelect = false;

        public HeroStoryItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mContent = mBehavior.GetCtrl("hero_story_pre_item_content");
            mStoryName = mBehavior.GetLabel("hero_story_item_name_label");
            mOpenFlagObj = mBehavior.GetCtrl("herostory_openflag_sprite");
            
            mChallengeCount = mBehavior.GetLabel("herostory_fightcounts_label");
            mOpenLvLimit = mBehavior.GetLabel("herostory_openlv_label");

    
            mSelectFlag = mBehavior.GetCtrl("hero_story_item_selected_obj");

            mPropertyRefreshTimeLabel = mBehavior.GetLabel("hero_story_item_time_label");

            mOpenUIParent = mBehavior.GetCtrl("hero_story_item_open_state");
            mLockUIParent = mBehavior.GetCtrl("hero_story_item_lock_state");
            hero_story_item_bg = mBehavior.GetSprite("hero_story_item_bg");
            hero_story_item_boss_cion = mBehavior.GetSprite("hero_story_item_boss_cion");
            // The normal atlas is read from the background sprite as it comes from the prefab, and
            // the gray atlas is borrowed from a separate lock sprite. Both must be captured before
            // either state handler reassigns the background's atlas.
            hero_story_item_atlas = hero_story_item_bg.atlas;
            hero_story_item_gray_atlas = mBehavior.GetSprite("hero_story_item_lock_bg").atlas;
            // The refresh time label starts hidden, and nothing in this class shows it again.
            mPropertyRefreshTimeLabel.gameObject.SetActive(false);
            tween = mBehavior.GetCtrl("hero_story_pre_item_content").GetComponent<TweenPosition>();

            mSelectFlag.SetActive(false);
        }

        public static HeroStoryItemController Create(GameObject preItem, GameObject parent, HeroStoryInfo heroStoryInfo)
        {
            // AddChild instantiates the prefab under parent, and the clone is activated so it
            // shows even when the template object is inactive.
            GameObject obj = NGUITools.AddChild(parent, preItem);
            obj.SetActive(true);
            HeroStoryItemController controller = BaseBehavior.GetControllerObj<HeroStoryItemController>(obj);
            controller.Init(heroStoryInfo);
            return controller;
        }

        private void Init(HeroStoryInfo heroStoryInfo)
        {
            mHeroStoryInfo = heroStoryInfo;
            OnHeroStoryInfoUpdate();

            // The listener sits on the whole entry object, and assigning onClick replaces any
            // handler that was set before rather than adding to it.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClick;
        }

        /// <summary>
        /// 显示信息。
        /// </summary>
        private void ShowInfo()
        {
            mStoryName.text = LanguageManager.GetInstance().GetText(mHeroStoryConfig.GetName());
        }

        //挑战次数
        private void RefreshChallengeCount()
        {
            // A negative count hides the counter. Otherwise it reads remaining/daily, so 2 left of
            // a daily limit of 5 shows "2/5".
            if (mHeroStoryInfo.availableCount < 0)
            {
                mChallengeCount.gameObject.SetActive(false);
            }
            else
            {
                mChallengeCount.text = mHeroStoryInfo.availableCount.ToString() + "/" + mHeroStoryConfig.GetDailyCount();
                mChallengeCount.gameObject.SetActive(true);
            }
        }

        //不创建新的控件进行复写。
        public void Refresh(HeroStoryInfo info)
        {
            mHeroStoryInfo = info;
            OnHeroStoryInfoUpdate();
        }


        /// <summary>
        /// Must run after mHeroStoryInfo is set. It reads the chapter id through the heroStoryInfo
        /// property and caches the matching config for every later lookup in this class. It also
        /// stores the unlock result in the public mIsOpen before choosing a layout.
        /// </summary>
        public void OnHeroStoryInfoUpdate()
        {
            mHeroStoryConfig = HeroStoryManager.GetInstance().GetHeroStoryConfigById(heroStoryInfo.menuId);
            //判断解锁条件。
            mIsOpen = IsOpen();    //副本是否开启。
            if (mIsOpen == false)
            {
                LockStateHandler();
            }
            else
            {
                OpenStateHandler();
            }
        }
        //判断是否解锁的条件
        bool IsOpen()
        {
            // Both checks must pass. The player's level must be at least the config's limit, so a
            // limit of 30 at level 30 passes. If a prerequisite story id above zero is set, that
            // story must exist in StoryUIManager with at least one star; a prerequisite with 0
            // stars or no record keeps the chapter locked.
            bool levelLmt = mHeroStoryConfig.GetLevelLimit() <= HeroManager.GetInstance().GetLevel();
            bool storyLmt = false;
            if (mHeroStoryConfig.GetStoryIdLimit() <= 0)
            {
                storyLmt = true;

            }
            else
            {
                StoryUIInfo info = StoryUIManager.GetInstance().GetStoryInfo(mHeroStoryConfig.GetStoryIdLimit());
                if (info == null)
                {
                    storyLmt = false;
                }
                else
                {
                    storyLmt = info.GetStoryStarNum() > 0;

                }
            }
            return levelLmt && storyLmt;
        }

        void OpenStateHandler()
        {
            ShowInfo();
            // The normal atlas is restored before any sprite name is chosen, because SetSprite
            // checks names against whichever atlas is current. With icon 71001, the boss sprite is
            // "71001" and the background is "icon_ygyj_dragon_71001".
            hero_story_item_boss_cion.atlas = hero_story_item_atlas;
            hero_story_item_bg.atlas = hero_story_item_atlas;
            SetSprite(hero_story_item_boss_cion, mHeroStoryConfig.GetIcon().ToString(), DEFAULT_ITEM_ICON);
            SetSprite(hero_story_item_bg, "icon_ygyj_dragon_" + mHeroStoryConfig.GetIcon().ToString(), DEFAULT_ITEM_ICON);
            mLockUIParent.SetActive(false);
            mOpenUIParent.SetActive(true);
           
        }

        void SetSprite(UISprite sprite, string name, string defaultName)
        {
            // Only the requested name is checked against the atlas; the fallback name is assigned
            // without a check.
            sprite.spriteName = sprite.atlas.GetSprite(name) != null ? name : defaultName;
        }

        void LockStateHandler()
        {
            // The lock text shows only the level requirement, even when the lock comes from the
            // prerequisite story. The text is built from a guild language key.
            mOpenLvLimit.text = GuildCommonFunc.GetTextFromKeyArgs(GuildLanguageString.GetInstance().guild_function_condition, mHeroStoryConfig.GetLevelLimit().ToString());
            // In the locked layout, both sprites switch to the gray atlas and both use the
            // prefixed icon name.
            hero_story_item_boss_cion.atlas = hero_story_item_gray_atlas;
            hero_story_item_bg.atlas = hero_story_item_gray_atlas;
            SetSprite(hero_story_item_boss_cion, "icon_ygyj_dragon_" + mHeroStoryConfig.GetIcon().ToString(), DEFAULT_ITEM_ICON);
            SetSprite(hero_story_item_bg, "icon_ygyj_dragon_" + mHeroStoryConfig.GetIcon().ToString(), DEFAULT_ITEM_ICON);
            mLockUIParent.SetActive(true);
            mOpenUIParent.SetActive(false);
           
        }

        public void Select(bool select)
        {
            // The selected entry's background is fully opaque, and any other entry is drawn at
            // half alpha.
            hero_story_item_bg.alpha = select ? 1 : 0.5f;
            tween.enabled = false;
            // Deselecting an entry that was not selected last time skips the animation. It snaps
            // the content straight to x = 0 and keeps its y and z.
            if (select)
                tween.PlayForward();
            else if (mLastIsSelect)
                tween.PlayReverse();
            else
                mContent.transform.localPosition = new Vector3(select ? 65 : 0, mContent.transform.localPosition.y, mContent.transform.localPosition.z);
            mLastIsSelect = select;
        }

        public HeroStoryConfig GetStoryConfig() { return mHeroStoryConfig; }

        public HeroStoryInfo heroStoryInfo
        {
            get
            {
                return mHeroStoryInfo;
            }
        }

        /// <summary>
        /// Passes this entry to actClick so the listener knows which chapter was tapped. Nothing
        /// happens when no handler is set.
        /// </summary>
        private void OnClick(GameObject go)
        {
            if (actClick != null)
            {
                actClick(this);
            }
        }


        /// <summary>
        /// 获取游戏物体。
        /// </summary>
        public GameObject gameObject
        {
            get
            {
                return mBehavior.gameObject;
            }
        }
  
    }
}
