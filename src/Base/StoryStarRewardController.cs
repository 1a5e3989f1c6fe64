/*
 * Builds the star-reward box panel for one chapter and one story type. Create instantiates the
 * prefab, stores an optional callback and calls Init, which reads the reward list and creates one
 * StoryStarItemController per entry in the shared grid. Each item receives this controller, so
 * that it can lock the exit buttons while a claim is pending and report success through
 * RefreshBoxState.
 */
using UnityEngine;
using Base;
using SystemDelegate;

namespace Base
{
	/// <summary>
	/// 讲剧情选择地图-》奖励箱的功能抽取到此
	/// </summary>
    public class StoryStarRewardController
    {
        protected const string GUI_PATH = "StoryRewardBoxPanel";
        private GameObject mRewardContainer;
        private GameObject mPreRewardItem;
        private int mChapterId;
        private int mStoryType;

        private LSharpBehavior mBeh;
        private GameObject mExitBtn;
        private GameObject mCloseBtn;    /* 不知道为什么还有一个  close按钮(64) ， 这个是带的预制体有关联 */
        /// <summary>
        /// Called through RefreshBoxState after an item has been claimed successfully; it may be
        /// null.
        /// </summary>
        private VoidDelegate callBack_;
        
        public StoryStarRewardController(LSharpBehavior behavior)
        {
            mBeh = behavior;
            mPreRewardItem = mBeh.GetCtrl("StoryStarRewardItem");
            mRewardContainer = mBeh.GetCtrl("awards_Grid");
            // The template is hidden and serves only as the clone source for each reward item.
            mPreRewardItem.SetActive(false);
            mExitBtn = mBeh.GetCtrl("eidolon_story_exit_btn");
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            // Only the collider of this button is toggled here; no click handler is attached to it
            // in this class.
            mCloseBtn = mBeh.GetCtrl("close_btn");
        }

        public static StoryStarRewardController Create(int chapterId,int storyType,VoidDelegate callBack)
		{
			GameObject gObject = AssetBundleLoad.Instance.CreateGameObject(StoryStarRewardController.GUI_PATH);
			StoryStarRewardController controller = BaseBehavior.GetControllerObj<StoryStarRewardController>(gObject);
            // The callback is stored before Init, so it is already set if an item's claim
            // succeeds.
            controller.callBack_ = callBack;
            controller.Init(chapterId,storyType);
			return controller;
		}

        /// <summary>
        /// 和Create拆开 便于再次创建
        /// </summary>
        public void Init(int chapterId,int storyType)
        {
            mChapterId = chapterId;
            mStoryType = storyType;
            StoryStarsInfo starInfo = StoryUIManager.GetInstance().GetStoryStarsInfo(chapterId,storyType);
            JsonValue jsonReward = null;
            // Type 1 rewards come from the chapter config. Type 2 rewards come from the
            // "starRewardInfo" field returned by GetSpeedUpRevConvoyRewardTimeMoneyCost.
            if (mStoryType == 1)
            {
                jsonReward = StoryUIManager.GetInstance().GetStoryChapterConfig(chapterId).GetStarRewardJson(mStoryType);
            }
            else if(mStoryType == 2)
            {
                jsonReward = StoryUIManager.GetInstance().GetSpeedUpRevConvoyRewardTimeMoneyCost().Get("starRewardInfo");
            }

            for (int i = 0; i < jsonReward.GetLength(); ++i)
            {
                StoryStarItemController controller = StoryStarItemController.Create(mRewardContainer, mPreRewardItem,jsonReward.Get(i),mChapterId,mStoryType,this);
                // Items are named by their index, for example "StoryStarRewardItem0".
                controller.GetGameObject().name = "StoryStarRewardItem"+i;
            }
            // repositionNow makes the NGUI grid lay out its children on its next update.
            mRewardContainer.GetComponent<UIGrid>().repositionNow = true;
            mBeh.RecordUI(mRewardContainer.transform, true);
        }

        public void RefreshBoxState()
        {
            if (callBack_ != null)
            {
                callBack_();
            }
        }

        private void OnExit(GameObject go)
        {
            mBeh.GetComponent<UIComponent>().End();
        }

        /// <summary>
        /// 用于控制按钮的开启 配合防止快速点击使用
        /// </summary>
        /// <param name="isOpen"></param>
        public void SwitchButtonOpen(bool isOpen)
        {
            // Both buttons need a BoxCollider. Turning the colliders off blocks clicks on the
            // buttons without hiding them.
            mExitBtn.GetComponent<BoxCollider>().enabled = isOpen;
            mCloseBtn.GetComponent<BoxCollider>().enabled = isOpen;
        }
        
    }
}
