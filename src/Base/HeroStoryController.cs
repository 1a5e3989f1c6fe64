/*
 * Drives the hero-story menu screen. The constructor wires the buttons, registers two callbacks on
 * the HeroStoryManager singleton and requests the story list; when the list arrives, ShowInfo
 * creates one item per configured story on the first pass and refreshes those items afterwards. An
 * item gets selected by a click, by matching the manager's remembered menu id, by a guide link, or
 * by a fallback coroutine. Each selection records the item in the manager and requests that
 * story's details, and the reply refreshes the info panel. Selection state lives in the manager,
 * so OnClose clears it together with the callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using SystemDelegate;
using Base;

namespace Base{
	public class HeroStoryController{

		private LSharpBehavior mBehavior;

        private UIComponent mRoot;
        private GameObject mEmbattleBtn;
        private GameObject mRuleBtn;
	    private GameObject mCloseBtn;

        private GameObject mHeroStoryItemTable;
        private GameObject mHeroStoryPreItem;

        private GameObject mHeroStoryDetailDetailTable;
        private GameObject mPreDetailItem;

        private GameObject mHeroStoryRightTable;

        private UIScrollView mHeroStoryItemScrollView;

        private GameObject nextNatureStoryTime;
        private UILabel countDown;
        private UILabel nextNatureStoryName;


        private UILabel mBottomStoryName;

        //语言
        private BJLanguageTextPair mSoonToOpenTitle;
        private BJLanguageTextPair mTitleName;
        private BJLanguageTextPair mEmbattleTitle;
        private BJLanguageTextPair mRuleTitle;

        private List<HeroStoryDifficulityController> mDifficulControllers;
        private Timer mNatureTimer;

        private HeroStoryInfoPanelController mHeroStoryInfoPanleController;

        private List<HeroStoryItemController> mItemCtrlList;

        /// <summary>
        /// True until the first ShowInfo finishes. It decides whether items are created or looked
        /// up by menuId.
        /// </summary>
        private bool isFirstRrfresh = true;

        /// <summary>
        /// A value of -1 means no guide-chosen difficulty is pending. A non-negative value is
        /// consumed, and reset, by the next OnHeroStoryItemClick.
        /// </summary>
        private int mGuideIndex = -1;
        private UIButton mGuideBtn;

        public HeroStoryController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mGuideBtn = mBehavior.GetBtn("guideObj");
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mEmbattleBtn = mBehavior.GetCtrl("hero_stry_trials_embattle_button");

            mHeroStoryItemTable = mBehavior.GetCtrl("hero_story_table");
            mHeroStoryPreItem = mBehavior.GetCtrl("hero_story_pre_item");
            mCloseBtn = mBehavior.GetCtrl("close");

            mHeroStoryPreItem.SetActive(false);

            nextNatureStoryTime = mBehavior.GetCtrl("hero_story_next_nature_time");
            nextNatureStoryTime.SetActive(false);
            countDown = mBehavior.GetLabel("hero_story_count_down_label");
            nextNatureStoryName = mBehavior.GetLabel("hero_story_next_nature_name_label");

            mBottomStoryName = mBehavior.GetLabel("hero_story_next_nature_name_label1");

            mRuleBtn = mBehavior.GetCtrl("hero_story_rule_btn_obj");

            mTitleName = mBehavior.GetTextPair("herostory_title_label");
            mTitleName.key = HeroStoryLanguage.GetInstance().herostory_title_name;
            mEmbattleTitle = mBehavior.GetTextPair("herostory_embattletitle_label");
            mEmbattleTitle.key = HeroStoryLanguage.GetInstance().herostory_title_embattle;
            mRuleTitle = mBehavior.GetTextPair("herostory_ruletitle_label");
            mRuleTitle.key = HeroStoryLanguage.GetInstance().herostory_title_rule;
            mSoonToOpenTitle = mBehavior.GetTextPair("herostory_opentip_label");
            mSoonToOpenTitle.key = HeroStoryLanguage.GetInstance().herostory_title_soontoopen;

            mHeroStoryItemScrollView = mBehavior.GetCtrl("herostory_left_scrollview").GetComponent<UIScrollView>();

            mHeroStoryInfoPanleController = BaseBehavior.GetControllerObj<HeroStoryInfoPanelController>(mBehavior.GetCtrl("HeroStoryInfoPanel"));


            RefreshLanguageKey();
	
			UIEventListener.Get(mEmbattleBtn).onClick = OnEmBattle;
	        UIEventListener.Get(mRuleBtn).onClick = OnRule;
            UIEventListener.Get(mCloseBtn).onClick = OnClose;

            UIEventListener.Get(mGuideBtn.gameObject).onClick = GuideOpen;

            // Clearing this before any selection means the first OnHeroStoryItemClick is not
            // compared against an item left over from an earlier screen.
            HeroStoryManager.GetInstance().curChoseStoryItem = null;

            mDifficulControllers = new List<HeroStoryDifficulityController>();

            // Both callbacks are set before the request goes out, so the reply to
            // SendGetHeroStoryInfoCommand reaches ShowInfo.
            HeroStoryManager.GetInstance().actGetSingleStoryInfoSuccess = OnGetSingleStoryInfoSuccess;
            HeroStoryManager.GetInstance().actGetHeroStoryInfoSuccess = ShowInfo;

            HeroStoryManager.GetInstance().SendGetHeroStoryInfoCommand();

            if (!HTSceneManager.GetInstance().IsScene("MainScene"))
            {
                AudioManager.GetInstance().ChangeToMainScenceMusic();
            }
        }

        private void GuideOpen(GameObject go)
        {
            // GuideData is read as "menuId,index". For example, "3,1" gives menuid 3 and index 1.
            // int.Parse throws on a non-numeric part, and a string without a comma has no str[1].
            if (!string.IsNullOrEmpty(mGuideBtn.GuideData))
            {
                string[] str = mGuideBtn.GuideData.Split(',');
                int menuid = int.Parse(str[0]);
                int index = int.Parse(str[1]);
                mBehavior.StartCoroutine(WaitInit(menuid, index));
            }
        }

        /// <summary>
        /// Polls once per frame until ShowInfo has created mItemCtrlList, because a guide link can
        /// arrive before the story list does. If no item has the requested menuId, or index is
        /// negative, nothing happens. Otherwise mGuideIndex is set before the click so that the
        /// click skips the same-item early return and applies that difficulty index.
        /// </summary>
        IEnumerator WaitInit(int menuid, int index)
        {
            while (mItemCtrlList == null)
            {
                yield return 0;
            }
            HeroStoryItemController item = mItemCtrlList.Find(delegate(HeroStoryItemController obj) {
                if (obj.heroStoryInfo.menuId == menuid)
                {
                    return true;
                }
                return false;
            });

            if (item != null && index >= 0)
            {
                mGuideIndex = index;
                OnHeroStoryItemClick(item);
            }
        }

        private void RefreshLanguageKey()
        {
            mTitleName.Refresh();
            mEmbattleTitle.Refresh();
            mRuleTitle.Refresh();
            mSoonToOpenTitle.Refresh();
        }

        /// <summary>
        /// hasChosed records whether an item matched the manager's curChoseMenuId. If none did,
        /// ShowFinallyTab picks a default.
        /// </summary>
        private void ShowInfo()
        {
            bool hasChosed = false;
            List<HeroStoryInfo> heroStoryInfos = HeroStoryManager.GetInstance().heroStoryInfos;

            if (isFirstRrfresh)
            {
                mItemCtrlList = new List<HeroStoryItemController>();
            }

            // On later refreshes, the item built on the first pass is looked up by its menuId.
            for (int i = 0; i < heroStoryInfos.Count; i++)
            {
                int storyId = heroStoryInfos[i].menuId;
                int availableCount = heroStoryInfos[i].availableCount;

                HeroStoryConfig heroStoryConfig = HeroStoryManager.GetInstance().GetHeroStoryConfigById(storyId);
                // Stories without a config are skipped on every pass. On the first pass they get
                // no item, so mItemCtrlList can be shorter than heroStoryInfos.
                if (heroStoryConfig == null)
                {
                    continue;
                }

                HeroStoryItemController item = null;
                if (isFirstRrfresh)
                {
                    item = HeroStoryItemController.Create(mHeroStoryPreItem, mHeroStoryItemTable, heroStoryInfos[i]);

                    // Each clone is named after its menu id; menuId 5, for example, gives
                    // "hero_story_pre_item5".
                    item.gameObject.name = "hero_story_pre_item" + heroStoryInfos[i].menuId;

                    item.Select(false);
                    item.actClick = OnHeroStoryItemClick;

                    mItemCtrlList.Add(item);
                }
                else
                {
                    item = mItemCtrlList.Find(delegate(HeroStoryItemController obj) {
                        return obj.heroStoryInfo.menuId == storyId;
                    });
                    if (item == null)
                    {
                        continue;
                    }
                    item.Refresh(heroStoryInfos[i]);
                }

                if (HeroStoryManager.GetInstance().curChoseMenuId == item.heroStoryInfo.menuId)
                {
                    hasChosed = true;
                    OnHeroStoryItemClick(item);
                }

            }

            // The grid is laid out once, after all items exist. GuidePause.IsDone is set at the
            // same point, which is also the moment WaitInit stops waiting.
            if (isFirstRrfresh)
            {
                mHeroStoryItemTable.GetComponent<UIGrid>().Reposition();
                this.mBehavior.gameObject.GetComponent<GuidePause>().IsDone = true;
            }
            isFirstRrfresh = false;

            if (!hasChosed)
            {
                mBehavior.StartCoroutine(ShowFinallyTab());
            }
        }

        /// <summary>
        /// Waits one frame, then scans backwards from the second-to-last item and selects the first
        /// open one. The last item is never chosen this way, and with fewer than two items nothing
        /// is selected. Example: four items with mIsOpen true, true, false, false start at index 2
        /// (closed) and select index 1.
        /// </summary>
        private IEnumerator ShowFinallyTab()
        {
            yield return 1;
            if (mItemCtrlList.Count >= 2)
            {
                for (int i = mItemCtrlList.Count - 2; i >= 0; i--)
                {
                    if (mItemCtrlList[i].mIsOpen)
                    {
                        OnHeroStoryItemClick(mItemCtrlList[i]);
                        break;
                    }
                }
            }
        }

        private void OnHeroStoryItemClick(HeroStoryItemController heroStoryItemController)
        {
            // Clicking the item that is already selected does nothing, unless a guide index is
            // pending.
            if (mGuideIndex < 0 && heroStoryItemController.Equals(HeroStoryManager.GetInstance().curChoseStoryItem))
            {
                return;
            }
            if (HeroStoryManager.GetInstance().curChoseStoryItem != null)
            {
                HeroStoryManager.GetInstance().curChoseStoryItem.Select(false);
            }
            HeroStoryManager.GetInstance().curChoseStoryItem = heroStoryItemController;
            HeroStoryManager.GetInstance().curChoseMenuId = heroStoryItemController.heroStoryInfo.menuId;

//独立試練默认选择最低难度
            if (mGuideIndex >= 0) {
                HeroStoryManager.GetInstance().curChooseIndex = mGuideIndex;
                mGuideIndex = -1;
            } else {
                HeroStoryManager.GetInstance().curChooseIndex = 0;
            }


            heroStoryItemController.Select(true);
            //发送英雄试炼单个信息消息
            HeroStoryManager.GetInstance().SendGetSingleStoryInfoCommand(0, false,false);
        }

        /// <summary>
        /// Relies on curChoseStoryItem being non-null. OnHeroStoryItemClick sets it before it sends
        /// the request that leads here.
        /// </summary>
        private void OnGetSingleStoryInfoSuccess()
        {
            HeroStoryItemController currChosedItem = HeroStoryManager.GetInstance().curChoseStoryItem;
            currChosedItem.OnHeroStoryInfoUpdate();
			mHeroStoryInfoPanleController.Refresh(HeroStoryManager.GetInstance().curChoseStoryItem.heroStoryInfo, HeroStoryManager.GetInstance().curChooseIndex,true);
        }

        /// <summary>
        /// index points into the current story's storyIdInfo. When that story id has no detail
        /// config, the method logs a warning and adds no controller for the index.
        /// </summary>
        private void OnItemReuseAdd(int index)
        {
            HeroStoryInfo heroStoryInfo = HeroStoryManager.GetInstance().curChoseStoryItem.heroStoryInfo;
            int storyId = heroStoryInfo.storyIdInfo[index];
            HeroStoryDetailConfig heroStoryDetailConfig = HeroStoryManager.GetInstance().GetHeroStoryDetailById(storyId);

            if(heroStoryDetailConfig == null)
            {
				BJDebug.LogWarning("storyId:" + storyId.ToString()+ "no exits in table:GameConfigHeroStoryDetail");
                return;
            }

            mDifficulControllers.Add(HeroStoryDifficulityController.Create(mPreDetailItem,mHeroStoryDetailDetailTable,heroStoryInfo,index));
        }

        /// <summary>
        /// Turning the object off and on again runs its disable and enable handlers before Refresh
        /// rebinds it to the current story at that index.
        /// </summary>
        private void OnItemReuseRefresh(int index)
        {
            mDifficulControllers[index].gameObject.SetActive(false);
            mDifficulControllers[index].gameObject.SetActive(true);
            mDifficulControllers[index].Refresh(HeroStoryManager.GetInstance().curChoseStoryItem.heroStoryInfo,index);
        }

        private void OnItemReuseUnused(int index)
        {
            mDifficulControllers[index].gameObject.SetActive(false);
        }

        /// <summary>
        /// Opens the team editor for attack teams.
        /// </summary>
        private void OnEmBattle(GameObject go)
        {
            OwnEmbattleUIController.Create(EmbattleType.attackTeams, true);
        }

        /// <summary>
        /// Needs a selected item. The selected config's rule text is looked up as a language key
        /// before the rule popup opens.
        /// </summary>
        private void OnRule(GameObject go)
        {
            if (HeroStoryManager.GetInstance().curChoseStoryItem == null)
            {
                return;
            }
            HeroStoryRuleController.Create(GuildCommonFunc.GetLanguageString(HeroStoryManager.GetInstance().curChoseStoryItem.GetStoryConfig().GetRule()));
        }

        /// <summary>
        /// Uses the position of the manager's current item, not the argument. Example: y = -700
        /// gives |y| &gt; 550, so the view moves by -(-700 + 550 + scrollY), which is 150 when the
        /// scroll view sits at y 0. Scroll(0) then applies the new position.
        /// </summary>
        private void MoveToItem(HeroStoryItemController itemController)
        {
            float localPosctiony = HeroStoryManager.GetInstance().curChoseStoryItem.gameObject.transform.localPosition.y;
            if (Mathf.Abs(localPosctiony) > 550)
            {
                mHeroStoryItemScrollView.MoveRelative(new Vector3(0, -(localPosctiony + 550 + mHeroStoryItemScrollView.transform.localPosition.y), 0));
                mHeroStoryItemScrollView.Scroll(0);
            }

        }

        /// <summary>
        /// Clearing the callbacks stops replies that arrive after closing from reaching this
        /// instance. Resetting the menu id, item and index means the next opening starts with no
        /// selection. mRoot.End closes the panel last.
        /// </summary>
        private void OnClose(GameObject go)
        {
            HeroStoryManager.GetInstance().actGetSingleStoryInfoSuccess = null;
            HeroStoryManager.GetInstance().actGetHeroStoryInfoSuccess = null;
            HeroStoryLanguage.GetInstance().Discard();

            HeroStoryManager.GetInstance().curChoseStoryItem = null;
            HeroStoryManager.GetInstance().curChoseMenuId = 0;
            HeroStoryManager.GetInstance().curChooseIndex = 0;

            mRoot.End();
        }
	}
}
