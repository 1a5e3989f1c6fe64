/*
 * Shows the dungeon victory panel, extending the shared win-end controller. RefreshInfo fills six
 * reward slots and the coin amount, lights stars from "unlockStory.stn" and refreshes member info.
 * Filling the rewards also starts a five-second countdown that moves to the next level when both
 * trusteeship flags are on. OnConfirm is guarded by the animation flag and a one-click flag.
 * Without an unlock set through SetIsUnlockNow it continues at once. Otherwise a coroutine records
 * the story, may open eidolon grapple, plays any chapter unlock and shows any function-open dialog
 * before continuing. SetIsUnlockNow therefore has to be called before the player confirms.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Base;

namespace BattleUI
{
    public class DungeonBattleWinEndController : BaseBattleWinEndController
    {
        protected bool mIsUnlockNow;
        protected bool mIsUnlockChapter;
        protected bool mIsClicked;
        protected const string PATH = "battle_win_panel";
        protected const int STORYCHAPTERGUICOUNT = 5;//剧情章节开启剧情个数

        public DungeonBattleWinEndController(LSharpBehavior behavior)
            : base(behavior)
        {
        }
        public static DungeonBattleWinEndController Create()
        {
            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(PATH);
            NGUIUtility.SetParent(panelObj, UIManager.GetInstance().GetUIAnchor());
            DungeonBattleWinEndController controller = panelObj.GetControllerObj<DungeonBattleWinEndController>();
            controller.Init(panelObj);
            return controller;
        }

        public void SetIsUnlockNow(bool isUnlockNow, bool isUnlockChapter)
        {
            mIsUnlockNow = isUnlockNow;
            mIsUnlockChapter = isUnlockChapter;
        }
        public void RefreshInfo(JsonValue json, StoryUIConfig storyConfig = null)
        {
            RewardInfo rewardInfo = new RewardInfo(json);
            if (rewardInfo != null)
            {
                RefreshRewards(rewardInfo.GetItems());
            
            }
            JsonValue unlockStory = json.Get("unlockStory");
            if (unlockStory != null && !unlockStory.IsNull())
            {
                int starNum = unlockStory.Get("stn").GetInt();
                RefreshStar(starNum);
            }
            RefreshBattleMemberInfo(json);
            BJDebug.LogCG("Run to this ---");
        }

        /// <summary>
        /// Each frame subtracts Time.deltaTime, which follows Time.timeScale, so a paused game also
        /// stops the countdown. The loop ends once the timer drops below zero, slightly after 5
        /// seconds of scaled time.
        /// </summary>
        public IEnumerator Countdown()
        {

            float timer = 5f;
            while (timer >= 0)
            {
                yield return 0;
                timer -= Time.deltaTime;
            }
            TrusteeshipNextLevel();
        }
        public override void OnConfirm(GameObject o)
        {
            if (!isAniFinish)
            {
                return;
            }
            if (mIsClicked)
            {
                return;
            }
            // The flag is set before branching, so further clicks are ignored even while the
            // coroutine is still showing panels. Nothing in this class clears it.
            mIsClicked = true;

            if (!mIsUnlockNow)
            {
                OnContinue();
                return;
            }
            mBehaviour.StartCoroutine(ShowScriptPanels());
         
        }

        IEnumerator ShowScriptPanels()
        {
            // The story id comes from the battle context's extend data, not from RefreshInfo's
            // JSON.
            int storyId = TBBattleContext.GetInstance().GetBattleExtendData().Get("storyId").GetInt();

            StoryUIManager.GetInstance().AddUnlockStoryId(storyId);

            NavigationStepData stepData = NavigationDataManager.instance.GetNavPathConfig(10053);
            // Grapple is opened only when this story id equals the condition story id of that
            // navigation path config.
            int storyIdShowScript = stepData.conditionConfig.storyId;
            if (storyIdShowScript == storyId)
            {
                EidolonGrappleManager.GetInstance().OpenGrappleEidolon();
            }

			// Integer division gives the chapter; for example, story 10305 with an interval of 100
			// gives chapter 103.
			int chapterId = storyId / GlobalConfig.GetInstance().GetStoryInterval();
            StoryUIChapterConfig storyChapter = StoryUIManager.GetInstance().GetStoryChapterConfig(chapterId);

            // A chapter end of 0 means no unlock panel. Otherwise the coroutine yields a frame at
            // a time until the unlock controller reports it has finished.
            if (mIsUnlockChapter && mIsUnlockNow && storyChapter.GetChapterEnd() != 0)//解锁了章节
            {
                StoryChapterUnlockController chapterUnlockCtrl = StoryChapterUnlockController.Create(storyChapter.GetChapterEnd());
                while (!chapterUnlockCtrl.IsFinish())
				{ 
					yield return 1;
				}
            }
            FunctionOpenConfig funOpenConfig = FunOpenManager.GetInstance().GetFunOpenConfig(storyId);

            // Without a function-open config the panel continues at once. Otherwise the dialog
            // receives OnContinue as its callback, so continuing waits for the dialog.
            if (funOpenConfig == null)
			{ 
                OnContinue();
				yield break;
			}
			FunctionOpenDlg.Create(funOpenConfig, OnContinue);
            
        }

        void OnContinue()
        {
            // The base confirm is called directly, so the animation and one-click guards above are
            // not checked again.
            base.OnConfirm(null);

        }

        protected void RefreshRewards(List<KnapsackItem> items)
        {
            // Slots reward_item_0 to reward_item_5 are bound into the base controller's array on
            // every call.
            for (int i = 0; i < 6; i++)
            {
                GameObject rewardObj = mBehaviour.GetCtrl(string.Format("reward_item_{0}", i));
                mRewardCtrls[i] = rewardObj.GetControllerObj<KnapsackItemController>();
            }
            int rewardIndex = 0;
            bool isCoinRefresh = false;
            foreach (KnapsackItem item in items)
            {
                // Types 1001 and 1002 go to the coin display, not a slot, and RefreshCoin runs
                // once per such item. Every other item fills the next slot in order.
                if (item.GetItemType() == 1001 || item.GetItemType() == 1002)
                {
                    RefreshCoin(item.GetOffset());
                    isCoinRefresh = true;
                    continue;
                }
                mRewardCtrls[rewardIndex].Refresh(item);
                rewardIndex++;
            }
            // With no coin item the coin display is explicitly set to 0.
            if (!isCoinRefresh)
            {
                RefreshCoin(0);
            }
			// The countdown is started from here, so each RefreshRewards call starts another one.
			mBehaviour.StartCoroutine(Countdown());
        }

        protected void RefreshStar(int starNum)
        {
            for (int i = 0; i < starNum; i++)
            {
                // Stars are lit from index 0 upward; for example, starNum 2 activates stars 0 and
                // 1.
                mStars[i].spriteName =  STAR_NAME;
                mStars[i].gameObject.SetActive(true);
            }
        }

        protected void TrusteeshipNextLevel()
        {

            BJDebug.LogCG("Run to this ---");
            // Both are static flags on BattlePanelController. The next level opens only when both
            // are set at the moment the countdown ends.
            if ((BattlePanelController.isTrusteeship && BattlePanelController.isTrusteeshipNext)) OnNext(null);
        }
     
    }
}
