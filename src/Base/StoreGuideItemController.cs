/*
 * Drives one store tab button. On Init it reads the tab's store type from an integer on the
 * behavior, sets the tab's three labels to that store's localized name, and decides whether the
 * tab is locked. Most store types stay locked until their navigation step's condition is
 * fulfilled. The guild store uses the guild's sub-module opening instead, and the E-stone store is
 * always open. Clicking the tab body asks the parent StoreController to refresh to this store
 * type, and clicking the lock overlay shows the unlock hint as a weak tip. Init must run before
 * any click, because OnOpenStore uses the parent set there.
 */
using UnityEngine;
using System;

namespace Base
{
    class StoreGuideItemController
    {
        private UILabel mLockLab = null;
        private UILabel mActivityBaseTabLabel = null;
        private UILabel mActivityBaseTabUnLabel = null;
        private UILabel mActivityBaseTabUnLabel1 = null;
        private LSharpBehavior mBehavior = null;
        public GameObject mToggleObj = null;
        public UIToggle mToggle = null;
        private GameObject mTabLockObj = null;
        private GameObject mUnSlectObj = null;
        private GameObject mUnSlectObjGray = null;
        private StoreController mParentCtr = null;
        /// <summary>
        /// MaxCount marks a tab with no store; RefreshLab hides the whole tab for it.
        /// </summary>
        public StoreType mStoreType = StoreType.MaxCount;
        /// <summary>
        /// Written by RefreshLab: true once the tab is unlocked, false while it is locked.
        /// </summary>
        public bool isOpen = false;
        /// <summary>
        /// Looks up every child widget by name from the behavior and wires two clicks. The lock
        /// overlay's click shows the hint, and the root object's click switches the store.
        /// </summary>
        public StoreGuideItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mTabLockObj = mBehavior.GetCtrl("common_tab_lock");
            mUnSlectObj = mBehavior.GetCtrl("activityBase_tab_unSelect");
            mUnSlectObjGray = mBehavior.GetCtrl("activityBase_tab_unSelect_g");
            mToggle = mBehavior.GetCtrl("activityBase_tab").GetComponent<UIToggle>();
            mLockLab = mBehavior.GetLabel("unlock_label");
            mActivityBaseTabLabel = mBehavior.GetLabel("activityBase_tabLabel");
            mActivityBaseTabUnLabel = mBehavior.GetLabel("activityBase_tabUnLabel");
            mActivityBaseTabUnLabel1 = mBehavior.GetLabel("activityBase_tabUnLabel1");
            UIEventListener.Get(mTabLockObj).onClick = OnClick;
            UIEventListener.Get(mBehavior.gameObject).onClick = OnOpenStore;
        }
        public void Init(StoreController parentCtr)
        {
            mParentCtr = parentCtr;
            // A configured value equal to MaxCount hides the tab instead of filling it.
            mStoreType = (StoreType)mBehavior.GetInt("storeType");
            RefreshLab(mStoreType);
        }
        public void Select(bool select)
        {
            // Selection is handed to the ActivityTab controller attached to the toggle's object.
            ActivityTab activityTab = BaseBehavior.GetControllerObj<ActivityTab>(mToggle.gameObject);
            activityTab.Select(select);
        }
        private void OnOpenStore(GameObject go)
        {
            mParentCtr.Refresh(mStoreType);
        }
        private void OnClick(GameObject go)
        {
            WeakTipController.Create(mLockLab.text, true);
        }
        private void RefreshLab(StoreType type)
        {
            if (type == StoreType.MaxCount)
            {
                mBehavior.gameObject.SetActive(false);
                return;
            }
            // navStep stays null for the E-stone case and for any type with no case below. A null
            // step makes the tab open in the final branch.
            NavigationStepData navStep = null;
            switch (type)
            {
                case StoreType.NormalStore:
                    navStep = NavigationDataManager.instance.GetNavPathConfig(NavigationId.NormalStore);
                    mActivityBaseTabLabel.text = mActivityBaseTabUnLabel1.text = mActivityBaseTabUnLabel.text = LanguageManager.GetInstance().GetText("store_title_magicStore_label");
                    break;
                case StoreType.GuildStore:
                    // The guild store skips the navigation check and returns early. Its lock
                    // follows the guild sub-module state, and its hint formats the minimum open
                    // level into guild_function_open_level.
                    this.isOpen = GuildManager.GetInstance().HasOpenSubModule(GuildSubModule.GuildShop);
                    mActivityBaseTabLabel.text = mActivityBaseTabUnLabel1.text = mActivityBaseTabUnLabel.text = LanguageManager.GetInstance().GetText("guild_function_3_text");
                    if (!this.isOpen)
                    {
                        this.SetLock(true);
                        string str = LanguageManager.GetInstance().GetText("guild_function_open_level");
                        mLockLab.text = string.Format(str, GuildManager.GetInstance().GetMinOpenLevel(GuildSubModule.GuildShop));
                    }
                    else
                    {
                        this.SetLock(false);
                    }
                    return;
                case StoreType.ArenaStore:
                    navStep = NavigationDataManager.instance.GetNavPathConfig(NavigationId.ArenaStore);
                    mActivityBaseTabLabel.text = mActivityBaseTabUnLabel1.text = mActivityBaseTabUnLabel.text = LanguageManager.GetInstance().GetText("store_title_arena_shop");
                    break;
                case StoreType.HStoryStore:
                    navStep = NavigationDataManager.instance.GetNavPathConfig(NavigationId.HeroStoryStore);
                    mActivityBaseTabLabel.text = mActivityBaseTabUnLabel1.text = mActivityBaseTabUnLabel.text = LanguageManager.GetInstance().GetText("store_title_hspoint_shop_shop");
                    break;
                case StoreType.ShadowStore:
                    navStep = NavigationDataManager.instance.GetNavPathConfig(NavigationId.Shadow);
                    mActivityBaseTabLabel.text = mActivityBaseTabUnLabel1.text = mActivityBaseTabUnLabel.text = LanguageManager.GetInstance().GetText("store_title_shadow_shop");
                    break;
                case StoreType.EquipStore:
                    navStep = NavigationDataManager.instance.GetNavPathConfig(NavigationId.DarkCavePanel);
                    mActivityBaseTabLabel.text = mActivityBaseTabUnLabel1.text = mActivityBaseTabUnLabel.text = LanguageManager.GetInstance().GetText("ShopEquipTabTitle");
                    break;
                case StoreType.EStoneStore:
                    //这个意味着不能使用配置表的功能开放
                    navStep = null;
                    // isOpen is also set to true in the null-step branch below, so this is the
                    // same result reached earlier.
                    this.isOpen = true;
                    mActivityBaseTabLabel.text = mActivityBaseTabUnLabel1.text = mActivityBaseTabUnLabel.text = LanguageManager.GetInstance().GetText("E_S_store_name");
                    break;
                case StoreType.ArtifactStore:
                    navStep = NavigationDataManager.instance.GetNavPathConfig(NavigationId.EidolonGrapple);
                    mActivityBaseTabLabel.text = mActivityBaseTabUnLabel1.text = mActivityBaseTabUnLabel.text = LanguageManager.GetInstance().GetText("artifact_store_name");
                    break;
                    
            }
            // The lock hint reports an unmet story requirement first. The level message appears
            // only when the story check passes and the level check fails. If neither check reports
            // a failure, the label keeps its previous text, but the tab is still locked.
            if (navStep != null)
            {
                if (!GuideCondition.IsFulfil(navStep.conditionConfig))
                {
                    if (!GuideCondition.IsStoryId(navStep.conditionConfig.storyId, false))
                    {
                        // The hint text depends on whether the required story is ordinary or a
                        // difficulty stage.
                        StoryUIConfig storyUIConfig = StoryUIManager.GetInstance().GetConfig(navStep.conditionConfig.storyId, true);
                        string name = LanguageManager.GetInstance().GetText(storyUIConfig.GetName());
                        string pattern = String.Empty;
                        if (storyUIConfig.IsOrdinaryStory())
                        {
                            pattern = LanguageManager.GetInstance().GetText("storyUI_normal_btn_label");
                        }
                        else
                        {
                            pattern = LanguageManager.GetInstance().GetText("storyUI_difficulty_btn_label");
                        }
                        // trials_not_story receives the story kind as {0}, the chapter id as {1}
                        // and the little level id as {2}.
                        mLockLab.text = string.Format(LanguageManager.GetInstance().GetText("trials_not_story"), pattern, storyUIConfig.GetChapterId(), storyUIConfig.GetLittleLevelId());
                    }
                    else if (!GuideCondition.IsLevel(navStep.conditionConfig.level, false))
                    {
                        mLockLab.text = string.Format(LanguageManager.GetInstance().GetText("no_level"), navStep.conditionConfig.level);
                    }
                    SetLock(true);
                    isOpen = false;
                }
                else
                {
                    SetLock(false);
                    isOpen = true;
                }
            }
            else
            {
                SetLock(false);
                isOpen = true;
            }
        }
        /// <summary>
        /// The lock overlay and the grey unselected sprite follow isLock directly. The normal
        /// unselected sprite changes only while the toggle is off, so a selected tab leaves that
        /// sprite as it is.
        /// </summary>
        private void SetLock(bool isLock)
        {
            mTabLockObj.SetActive(isLock);
            mUnSlectObjGray.SetActive(isLock);
            if (!mToggle.value)
            {
                mUnSlectObj.SetActive(isLock);
            }
        }
    }
}
