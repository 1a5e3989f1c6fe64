/*
 * Shows one star-reward box for a chapter: how many stars the box needs, how many the player has,
 * the reward items, and a claim button or a status placeholder. StoryStarRewardController creates
 * one per reward entry through Create, which sets the parent controller and calls Init. Claiming
 * sends a network command, and the success callback marks the box as claimed and refreshes the
 * parent. While the request is pending, the parent's exit and close buttons are disabled.
 */
using UnityEngine;
using System.Collections;
using Base;
using System.Collections.Generic;

namespace Base
{
    public class StoryStarItemController
    {
        protected LSharpBehavior mBehaviour;
        private int mChatperId;
        private int mType;
        private int mStarNum;
        /// <summary>
        /// Holds the "rewardInfo" array of the entry; each element has a "type" and a "num" field.
        /// </summary>
        private JsonValue mRewardJson;
        private UILabel mAwardTitle;
        private GameObject mFetchBtn;                 //背景按钮
        private UILabel mFetchBtnLabel;

        private GameObject mPreItem;
        private GameObject mItemParent;

        private bool mIsCanOpen;                    //记录是否可以打开宝箱
        private bool mIsAlreadyFetch;               //记录是否是已经领取
        private StoryStarRewardController parentC_;//记录父类星星奖励宝箱控制器
        private GameObject canNotGetBtn;            //不可领取的tip
        private UILabel canNotGetBtnLabel;
        private UILabel starAwardFormatLabel;
        public StoryStarItemController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
            mAwardTitle = mBehaviour.GetLabel("story_award_title");
            mFetchBtn = mBehaviour.GetCtrl("award_panel_confirm_btn");
            mFetchBtnLabel = mBehaviour.GetLabel("award_confirm_btn_text");
            mPreItem = mBehaviour.GetCtrl("story_star_award_item");
          
            // The item template is hidden and used only as the source that RefreshReward clones.
            mPreItem.SetActive(false);
            mItemParent = mBehaviour.GetCtrl("story_star_award_item_parent");
            canNotGetBtn = mBehaviour.GetCtrl("award_panel_can_not_btn");
            canNotGetBtnLabel = mBehaviour.GetLabel("award_panel_can_not_label");
            starAwardFormatLabel = mBehaviour.GetLabel("story_award_star_num_format");
        }

        public static StoryStarItemController Create(GameObject parent, GameObject mPreItem, JsonValue rewardJson, int chapterId, int storyType, StoryStarRewardController parentC)
        {
            GameObject mGameObject = NGUITools.AddChild(parent, mPreItem);
            mGameObject.SetActive(true);

            StoryStarItemController controller = BaseBehavior.GetControllerObj<StoryStarItemController>(mGameObject);
            controller.parentC_ = parentC;
            controller.Init(rewardJson, chapterId, storyType);
            return controller;
        }

        public void Init(JsonValue rewardJson,int chapterId,int storyType)
        {
            mChatperId = chapterId;
            mType = storyType;
            int mHavedStarNum = 0;
            StoryStarsInfo starInfo = StoryUIManager.GetInstance().GetStoryStarsInfo(chapterId, storyType);
            // The entry's "num" is the number of stars the box needs.
            int starNum = rewardJson.Get("num").GetInt();

            // Type 1 reads the star count and claimed state from this chapter's stars info. Type 2
            // counts difficulty stars for the last shown chapter and checks the claimed state by
            // star number alone. For any other type the count stays 0 and the box is neither
            // openable nor claimed.
            if (mType == 1)
            {
                mHavedStarNum = starInfo.GetStarCount();
                mIsAlreadyFetch =  starInfo.IsFetchedStarBoxByNum(starNum);
            }
            else if (mType == 2)
            {
                mHavedStarNum = StoryUIManager.GetInstance().GetStoryDifficulityStarsCount(StoryUIManager.GetInstance().GetLastShowChapterId(false), mType);
                mIsAlreadyFetch = StoryUIManager.GetInstance().GetStoryDifficulityIsFetched(starNum);
            }

            


            string starAwardNum = string.Format(LanguageManager.GetInstance().GetText("story_star_award_title"), starNum);

            /* 最终数量为两者最小值*/
            int finalStarNum = mHavedStarNum < starNum ? mHavedStarNum : starNum;
            starAwardFormatLabel.text = finalStarNum + "/" + starNum;
            mAwardTitle.text = starAwardNum;
            mRewardJson = rewardJson.Get("rewardInfo");
            mStarNum = starNum;
            mIsCanOpen = mHavedStarNum >= starNum;

            
            // The claim button is shown only when enough stars are collected and the box is
            // unclaimed. In every other case a disabled placeholder appears, labelled either as
            // already claimed or as not yet claimable.
            mFetchBtn.SetActive(mIsCanOpen && !mIsAlreadyFetch);
            if (!mFetchBtn.activeSelf)
            {
                canNotGetBtn.SetActive(true);
                if (mIsAlreadyFetch)
                {
                    /* 已经被领取了*/
                    canNotGetBtnLabel.text = LanguageManager.GetInstance().GetText("story_star_box_already_fetch");
                }
                else
                {
                     /* 不可被领取 */
                    canNotGetBtnLabel.text = LanguageManager.GetInstance().GetText("story_star_box_can_not_fetch");
                }
            }
            // The handler is attached even when the button is hidden; a hidden button cannot be
            // clicked.
            UIEventListener.Get(mFetchBtn).onClick = SendFetchCommand;
            mFetchBtnLabel.text = LanguageManager.GetInstance().GetText("box_award_get_btn_label");
            
            // Reward items are built in a coroutine so that their creation is spread across
            // frames.
            mBehaviour.StartCoroutine(RefreshReward());
        }


        private IEnumerator RefreshReward()
        {

            int rewardCount = mRewardJson.GetLength();
            int type = 0;
            int num = 0;
            
            for (int i = 0; i < rewardCount; ++i)
            {
                type = mRewardJson.Get(i).Get("type").GetInt();
                num = mRewardJson.Get(i).Get("num").GetInt();
                // Waits one frame before each reward item is created.
                yield return 0;
                KnapsackItem item = KnapsackItem.Create(type, num);
                BattleUI.EidolonStoryAwardItemController.Create(mItemParent, mPreItem, item);
            }

            yield return 0;
            // The grid is repositioned only after all items exist and one more frame has passed.
            mItemParent.GetComponent<UIGrid>().Reposition();
        }

        public GameObject GetGameObject()
        {
            return mBehaviour.gameObject;
        }

        private void SendFetchCommand(GameObject go)
        {
            //领取星星配置表之前, 应该将按钮关闭
            if(parentC_ != null)
            {
                // The parent's exit and close colliders are disabled before the request is sent,
                // so the panel cannot be closed while the claim is pending.
                parentC_.SwitchButtonOpen(false);
            }
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_GET_STORY_STAR_AWARD, GetStarBoxSuccess);
            cmd.AddField("chapterId", mChatperId);
            cmd.AddField("storyType", mType);
            cmd.AddField("starNum", mStarNum);
            SocketManager.GetInstance().Send(cmd);
        }

        private void GetStarBoxSuccess(JsonValue json)
        {
            
            RewardManager.GetInstance().ProcessCurrency(json);

            StoryStarsInfo starInfo = StoryUIManager.GetInstance().GetStoryStarsInfo(mChatperId, mType);
            // The claimed list is replaced with the server's "recieveStarNums" array before the
            // local state and buttons are updated.
            starInfo.RefreshFetchedStarBox(json.Get("recieveStarNums"));
            mIsAlreadyFetch = true;
            mFetchBtn.SetActive(false);
            canNotGetBtn.SetActive(true);
            canNotGetBtnLabel.text = LanguageManager.GetInstance().GetText("story_star_box_already_fetch");

            if (parentC_ != null)
            {
                // The parent's callback runs first, and then the parent's buttons are enabled
                // again.
                parentC_.RefreshBoxState();
                //领取成功之后 将btn开放
                parentC_.SwitchButtonOpen(true);
            }
        }
		
    }
}
