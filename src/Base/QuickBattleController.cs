/*
 * Drives the quick-battle (sweep) result panel for both story stages and medal pillage. `Create`
 * picks a prefab and calls `Refresh`, which resets old rows and builds one
 * `QuickBattleTimesItemController` row per entry of `rewardIndexList`. It also adds an optional
 * extra-reward block and the medal piece result. A single run shows the finish effect at once.
 * Several runs are revealed one by one in the `ShowItems` coroutine, which starts a chain of
 * HOTween scroll tweens that ends in the same finish effect. The continue, confirm, once-more and
 * exit buttons forward to delegates set through `SetCallback` or `SetDelegate`. `mCanClick` lets
 * only one continue or confirm press through until `SetCanClick(true)` or the next `Refresh`.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

namespace Base
{
    public class QuickBattleController
    {
        /// <summary>
        /// One row controller per run. The array holds null until the creation loop in `Refresh`
        /// fills it.
        /// </summary>
        protected QuickBattleTimesItemController[] mRewardTimeItemData;
        protected UIEventListener.VoidDelegate mContinueFun;
        protected UIEventListener.VoidDelegate mConfirmFun;
        protected UIEventListener.VoidDelegate mExitFun;
        protected SystemDelegate.GoDelegate CallBack_;
        protected UnityEngine.GameObject mContinueBtn;
        protected UnityEngine.GameObject mConfirmBtn;
        protected BJLanguageTextPair mContinueBtnText;
        protected BJLanguageTextPair mConfirmBtnText;
        protected BJLanguageTextPair titleText;
        protected UILabel title;

        protected UIComponent mRoot;
        protected LSharpBehavior mBehavior;
        protected GameObject mGameObject;

        protected GameObject exitBtn;

        protected UIScrollView mScrollView;
        protected UITable mRewardTimeContainer;

        protected UnityEngine.GameObject mPreRewardTimeItemObj;
        protected UnityEngine.GameObject mPreExtraRewardItemObj;
        protected UnityEngine.GameObject mExtraRewardItemObj;

        protected UnityEngine.GameObject mPreRewardItemMountObj;

        protected UnityEngine.GameObject scrollBoxCollider;

        protected UnityEngine.GameObject extraItem;
        /// <summary>
        /// Finish effect holder. It is shown when the last tween ends, or at once for a single run.
        /// `AnimFinishFun` then drives it.
        /// </summary>
        GameObject endEffectObj;
        GameObject finishSprite;

        GameObject getPieceObj;
        GameObject notGetPieceObj;
        GameObject onceMoreBtn;

        UILabel getPieceTxt;
        UILabel getPieceValue;
        UILabel notGetPieceTip;
        UILabel onceMoreBtnLabel;
        UILabel quickPillageOver;

        /// <summary>
        /// Gate for continue and confirm. The first accepted press clears it, so a second press is
        /// ignored until `Refresh` or `SetCanClick` sets it again.
        /// </summary>
        protected bool mCanClick;

        /// <summary>
        /// Set to the run count minus 2 in `Refresh`. `MoveEnd` chains further tweens while
        /// `mIndex` is at most `mCount - 1`.
        /// </summary>
        protected int mCount;
        private int mIndex;
        #region addition
        private int sweepTimes;
        private int battleCount;
        private bool isStory_;
        private KnapsackIconView needIcon_;
        private UILabel needLab_;
        private GameObject needObj_;
        private string needString_;
        private string enoughString_;
        protected UIScrollViewMoveHelper mMoveHelper;
        #endregion

        #region modify
        /// <summary>
        /// Extra scroll distance added after each tween, indexed by `mIndex`. `mLastOffset`
        /// replaces this for the final step.
        /// </summary>
        protected float[] mOffset = new float[] { 210f, 224f, 220f };
        protected float mLastOffset = 90f;
        protected float mMoveDistance = 180f;
        protected float mMoveDistanceOrign = 230f;
        protected float mOrignY = 10f;
        /// <summary>
        /// Set by continue or confirm and cleared by `SetAutoClose`. When false, `OnExitPanel` also
        /// broadcasts close_rune_panels.
        /// </summary>
        private bool isOneMore = false;

        #endregion
        public QuickBattleController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mGameObject = mBehavior.gameObject;
            mRoot = mGameObject.GetComponent<UIComponent>();

            mContinueBtn = mBehavior.GetCtrl("quickBattle_continue_Btn");
            mConfirmBtn = mBehavior.GetCtrl("quickBattle_confirm_Btn");
            mContinueBtnText = mBehavior.GetTextPair("storyUI_sweeping5_btn_label");
            mConfirmBtnText = mBehavior.GetTextPair("quickbattle_btn");

            mRewardTimeContainer = mBehavior.GetTabel("item_vertical_table");
            mPreRewardTimeItemObj = mBehavior.GetCtrl("reward_info_item_obj");
            mPreExtraRewardItemObj = mBehavior.GetCtrl("extra_reward_info");
            scrollBoxCollider = mBehavior.GetCtrl("quick_battle_container");
            extraItem = mBehavior.GetCtrl("extra_reward_item_mount_obj");
            titleText = mBehavior.GetTextPair("quick_panel_title");

            title = mBehavior.GetLabel("quick_panel_title");

            exitBtn = mBehavior.GetCtrl("exit_btn");

            endEffectObj = mBehavior.GetCtrl("quick_finish_obj");
            finishSprite = mBehavior.GetCtrl("quick_finish_label_sprite");

            getPieceObj = mBehavior.GetCtrl("get_piece");
            notGetPieceObj = mBehavior.GetCtrl("not_get_piece");
            onceMoreBtn = mBehavior.GetCtrl("once_more_btn");

            getPieceTxt = mBehavior.GetLabel("get_piece_txt");
            getPieceValue = mBehavior.GetLabel("get_piece_value");
            notGetPieceTip = mBehavior.GetLabel("not_get_piece_tip");
            onceMoreBtnLabel = mBehavior.GetLabel("once_more_btn_label");
            quickPillageOver = mBehavior.GetLabel("quick_pillage_over");

            // Piece and once-more controls are set up only when the prefab has a `get_piece`
            // object, as the medal panel does.
            if (getPieceObj != null)
            {
                notGetPieceTip.text = LanguageManager.GetInstance().GetText("medal_not_get_piece");
                onceMoreBtnLabel.text = LanguageManager.GetInstance().GetText("medal_pillage_once_more");
                quickPillageOver.text = LanguageManager.GetInstance().GetText("medal_quick_pillage_over");

                UIEventListener.Get(onceMoreBtn).onClick = OnOnceMore;
            }

            UIEventListener.Get(mContinueBtn).onClick = OnClickContinueBtn;
            UIEventListener.Get(mConfirmBtn).onClick = OnConfirm;
            UIEventListener.Get(exitBtn).onClick = OnExitPanel;

        }

        /// <summary>
        /// Story sweeps of more than one run use StoryQuickBattlePanel, story single runs use
        /// StoryQuickBattlePanel1, and medal pillage uses MedalQuickBattlePanel. The controller
        /// comes from the spawned object and is filled right away.
        /// </summary>
        public static QuickBattleController Create(JsonValue jsonData, int storyId, int times, int remain, bool isStory = true)
        {
            GameObject gameObj = null;
            if (isStory)
            {
                if (times > 1) gameObj = AssetBundleLoad.Instance.CreateGameObject("StoryQuickBattlePanel");
                else
                    gameObj = AssetBundleLoad.Instance.CreateGameObject("StoryQuickBattlePanel1");
            }
            else
            {
                gameObj = AssetBundleLoad.Instance.CreateGameObject("MedalQuickBattlePanel");
            }


            QuickBattleController controller = BaseBehavior.GetControllerObj<QuickBattleController>(gameObj);
            controller.Refresh(jsonData, storyId, times, remain, isStory);
            return controller;
        }

        /// <summary>
        /// The first delegate is run by the continue button and the second by the confirm button.
        /// Each is called with null.
        /// </summary>
        public void SetCallback(UIEventListener.VoidDelegate sweep5, UIEventListener.VoidDelegate sweep1, UIEventListener.VoidDelegate exitPanel)
        {
            mContinueFun = sweep5;
            mConfirmFun = sweep1;
            mExitFun = exitPanel;
        }

        /// <summary>
        /// Used by the medal panel. `CallBack` runs from the once-more button before the panel
        /// ends.
        /// </summary>
        public void SetDelegate(SystemDelegate.GoDelegate CallBack, UIEventListener.VoidDelegate exitPanel)
        {
            CallBack_ = CallBack;
            mExitFun = exitPanel;
        }

        /// <summary>
        /// Shows how many more of the tracked item are still needed. The owned count is reduced by
        /// the amount this reward carries. The shortfall is then the required amount minus that
        /// count, or 0 when the count is larger. Example: 10 required, 12 owned, 5 in the reward
        /// gives 7, so `needNum_` is 3. The label's gained count starts at 0, and the later steps
        /// in `Refresh` or `ShowItems` add each run's share.
        /// </summary>
        private void DoRuneNeed(RewardInfo rewardInfo)
        {
            needObj_.SetActive(true);
            needIcon_ = mBehavior.GetCtrl("rune_need_icon").GetComponent<KnapsackIconView>();
            needLab_ = mBehavior.GetLabel("rune_need_lab");

            KnapsackItem needItem_ = StoryUIManager.GetInstance().GetNeenKnapsackItem();

            needIcon_.Refresh(needItem_.GetItemType(), false);
            needString_ = LanguageManager.GetInstance().GetText("rune_need_lab");
            enoughString_ = LanguageManager.GetInstance().GetText("rune_enough_lab");

            KnapsackItem itemD = rewardInfo.GetItem(needItem_.GetItemType());
            int myNum_ = KnapsackManager.GetInstance().GetItemNum(needItem_.GetItemType());

            if (itemD != null)
            {
                myNum_ -= itemD.GetOffset();
            }
            // When the adjusted count exactly equals the requirement, the shortfall also comes out
            // as 0.
            needNum_ = (myNum_ > needItem_.GetOffset()) ? 0 : (needItem_.GetOffset() - myNum_);

            if (needNum_ != 0)
            {
                needLab_.text = string.Format(needString_, KnapsackManager.GetInstance().GetItemName(needItem_.GetItemType()),0, needNum_);

            }
            else
            {
                needLab_.text = string.Format(enoughString_, KnapsackManager.GetInstance().GetItemName(needItem_.GetItemType()));
            }
        }

        private int needNum_;
        private int getNum_;
        /// <summary>
        /// `times` chooses whether the scroll view is fetched, but it is then overwritten with the
        /// length of `rewardIndexList`. From that point, the row count decides between the animated
        /// and the single-run path.
        /// </summary>
        public void Refresh(JsonValue jsonData, int storyId, int times, int remain, bool isStory)
        {
            isStory_ = isStory;
            sweepTimes = times;
            battleCount = remain;

            if (isStory_)
            {
                titleText.Refresh();
            }
            else
            {
                title.text = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_quick_piilage_over.ToString());
            }

            if (times > 1)
            {
                mScrollView = mBehavior.GetCtrl("quick_battle_scrollView").GetComponent<UIScrollView>();
                mMoveHelper = mScrollView.gameObject.GetComponent<UIScrollViewMoveHelper>();
            }
            // Destroys rows and the extra block left from an earlier call. This lets a panel
            // reused for another sweep start empty.
            ClearRewardTimeItems();

            RewardInfo rewardInfo = new RewardInfo(jsonData);

            RewardManager.GetInstance().ProcessCurrency(rewardInfo, false, false);

            // The need tracker is set up only in auto-close mode, when a needed item exists and
            // the prefab has a `rune_need_obj`. A null `needObj_` turns off all the later need
            // updates.
            if (StoryUIManager.GetInstance().GetIsAutoClose())
            {
                if (StoryUIManager.GetInstance().GetNeenKnapsackItem() != null)
                {
                    needObj_ = mBehavior.GetCtrl("rune_need_obj");
                    if (needObj_)
                    {
                        DoRuneNeed(rewardInfo);
                    }
                }
            }

            // The array is sized by the server's list length, which the loop below runs over.
            mRewardTimeItemData = new QuickBattleTimesItemController[jsonData.Get("rewardIndexList").GetLength()];
            bool isOnlyOne = (times == 1);

            var rewardIndexList = jsonData.Get("rewardIndexList");
            // The row template is enabled only while it is cloned, so the copies start active
            // while the template stays hidden.
            mPreRewardTimeItemObj.SetActive(true);
            times = rewardIndexList.GetLength();
            // Example: 5 runs give `mCount` 3, so `MoveEnd` plays four tweens in all.
            mCount = times - 2;
            for (int i = 0; i < times; i++)
            {
                mRewardTimeItemData[i] = QuickBattleTimesItemController.Create(mRewardTimeContainer.gameObject, mPreRewardTimeItemObj, rewardIndexList.Get(i), i, isOnlyOne, isStory_);
            }
            mPreRewardTimeItemObj.SetActive(false);

            RefreshExtraReward(jsonData);

            mRewardTimeContainer.Reposition();

            mCanClick = true;

            // Several runs hide the rows, turn off the scroll collider during the reveal, and
            // reset the helper to the start position. `ShowItems` then animates them.
            if (times > 1)
            {
                mMoveHelper.MoveTo = mOrignY;
                scrollBoxCollider.GetComponent<BoxCollider>().enabled = false;

                mBehavior.StartCoroutine(ShowItems());
            }
            else
            {
                endEffectObj.SetActive(true);
                mBehavior.StartCoroutine(AnimFinishFun());
                // A single run applies its whole reward to the need counters at once. Several runs
                // do this row by row in `ShowItems`.
                if (needObj_)
                {
                    KnapsackItem needItem_ = StoryUIManager.GetInstance().GetNeenKnapsackItem();
                    KnapsackItem itemD = rewardInfo.GetItem(needItem_.GetItemType());

                    if (itemD != null)
                    {
                        needNum_ -= itemD.GetOffset();
                        getNum_ += itemD.GetOffset();
                    }

                    if (needNum_ > 0)
                    {
                        needLab_.text = string.Format(needString_, KnapsackManager.GetInstance().GetItemName(needItem_.GetItemType()),getNum_, needNum_);
                    }
                    else
                    {
                        needLab_.text = string.Format(enoughString_, KnapsackManager.GetInstance().GetItemName(needItem_.GetItemType()));
                    }
                }
            }

            if (!isStory_)
            {
                // A missing `addOrnamentPieces` means no piece dropped. Otherwise the piece count
                // is raised, the run count is shown, and the name comes from the first piece's id.
                if (jsonData.Get("addOrnamentPieces").IsNull())
                {
                    notGetPieceObj.SetActive(true);
                    getPieceObj.SetActive(false);
                }
                else
                {
                    MedalManager.GetInstance().AddCurPiece();
                    notGetPieceObj.SetActive(false);
                    getPieceObj.SetActive(true);
                    getPieceTxt.text = string.Format(LanguageManager.GetInstance().GetText("medal_pillage_get_ornament_pieces"), times);

                    int pieceId = jsonData.Get("addOrnamentPieces").Get(0).Get("id").GetInt();
                    getPieceValue.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackName(pieceId));
                }
            }

            // Updates the button labels after the data is in place.
            Refresh();
        }

        /// <summary>
        /// Waits one frame so the rows exist. It then hides every row and shows them again one by
        /// one every 0.3 seconds. The first scroll tween starts at the fourth row, or at the last
        /// row when there are at most three. Each shown row takes its amount of the needed item off
        /// `needNum_` and adds it to `getNum_`. Example: need 3 with 2 per run gives "got 2, need
        /// 1", then the "enough" text.
        /// </summary>
        private IEnumerator ShowItems()
        {
            yield return 0;
            for (int i = 0; i < mRewardTimeItemData.Length; i++)
            {
                if (mRewardTimeItemData[i].gameObject)
                {
                    mRewardTimeItemData[i].gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < mRewardTimeItemData.Length; i++)
            {
                if (i == 3 || (mRewardTimeItemData.Length <= 3 && i == mRewardTimeItemData.Length - 1))
                {
                    RunAnimation();
                }
                if (mRewardTimeItemData[i].gameObject)
                {
                    mRewardTimeItemData[i].gameObject.SetActive(true);
                }
                KnapsackItem item = StoryUIManager.GetInstance().GetNeenKnapsackItem();

                if (needObj_)
                {
                    needNum_ -= mRewardTimeItemData[i].GetItemNum(item.GetItemType());
                    getNum_ += mRewardTimeItemData[i].GetItemNum(item.GetItemType());

                    if (needNum_ > 0)
                    {
                        needLab_.text = string.Format(needString_, KnapsackManager.GetInstance().GetItemName(item.GetItemType()),getNum_, needNum_);
                    }
                    else
                    {
                        needLab_.text = string.Format(enoughString_, KnapsackManager.GetInstance().GetItemName(item.GetItemType()));
                    }
                }

                yield return new WaitForSeconds(0.3f);

            }
        }


        public void SetCanClick(bool flag)
        {
            mCanClick = flag;
        }

        /// <summary>
        /// The continue label shows the remaining count, and any value below 0 or above 5 is shown
        /// as 5. Example: 8 shows 5, -1 shows 5, and 3 stays 3.
        /// </summary>
        protected void Refresh()
        {
            if (battleCount < 0 || battleCount > 5)
            {
                battleCount = 5;
            }
            mContinueBtnText.Refresh(battleCount.ToString());
            mConfirmBtnText.Refresh();
        }

        /// <summary>
        /// `isOneMore` is set even when the press is blocked by `mCanClick` or a missing delegate.
        /// </summary>
        protected void OnConfirm(GameObject go)
        {
            isOneMore = true;
            if (mCanClick && mConfirmFun != null)
            {
                mCanClick = false;
                mConfirmFun(null);
            }
        }

        /// <summary>
        /// Runs the exit delegate, broadcasts close_rune_panels unless continue or confirm was
        /// pressed after the last `SetAutoClose`, then ends the panel.
        /// </summary>
        public void OnExitPanel(GameObject go)
        {
            if (mExitFun != null)
            {
                mExitFun(null);
            }

            if (!isOneMore)
            {
                EventNotificationCenter.GetInstance().Broadcast("close_rune_panels");
            }
            mRoot.End();
        }

        protected void OnClickContinueBtn(GameObject go)
        {
            isOneMore = true;
            if (mCanClick && mContinueFun != null)
            {
                mCanClick = false;
                mContinueFun(null);
            }
        }

        /// <summary>
        /// Stops at the first null entry, because the array fills from the start. The array is set
        /// to null afterwards, so a second call only handles the extra block.
        /// </summary>
        public void ClearRewardTimeItems()
        {
            if (mRewardTimeItemData != null && mRewardTimeItemData.Length > 0)
            {
                foreach (var item in mRewardTimeItemData)
                {
                    if (item != null)
                    {
                        item.Destroy();
                    }
                    else
                    {
                        break;
                    }
                }
            }
            mRewardTimeItemData = null;

            if (mExtraRewardItemObj != null)
            {
                GameObject.DestroyImmediate(mExtraRewardItemObj);
            }
        }

        /// <summary>
        /// Does nothing when `extendRewardInfo` is missing. Otherwise it adds a block under the row
        /// table, taking its title text from the label object's own name. It also fills the
        /// horizontal grid with one icon per extra item. The block is kept in `mExtraRewardItemObj`
        /// so that `ClearRewardTimeItems` can remove it.
        /// </summary>
        protected void RefreshExtraReward(JsonValue jsonData)
        {
            if (jsonData.Get("extendRewardInfo").IsNull())
            {
                return;
            }

            var extraData = jsonData.Get("extendRewardInfo");

            mExtraRewardItemObj = NGUITools.AddChild(mRewardTimeContainer.gameObject, mPreExtraRewardItemObj);
            mExtraRewardItemObj.SetActive(true);

            var titleLabel = BaseUI.FindChild(mExtraRewardItemObj, "sweeping_extrareward_label").GetComponent<UILabel>();

            titleLabel.text = LanguageManager.GetInstance().GetText(titleLabel.gameObject.name);

            var grid = BaseUI.FindChild(mExtraRewardItemObj, "item_horizontal_grid").GetComponent<UIGrid>();

            var rewardItems = GetExtraRewardItems(extraData);

            for (int i = 0; i < rewardItems.Count; i++)
            {
                GameObject itemObj = NGUITools.AddChild(grid.gameObject, extraItem);
                itemObj.SetActive(true);

                var itemController = BaseBehavior.GetControllerObj<KnapsackItemController>(itemObj);
                itemController.Refresh(rewardItems[i], false, false);
            }

            grid.repositionNow = true;
        }

        /// <summary>
        /// Each element of the JSON array becomes one `KnapsackItem`, in the same order.
        /// </summary>
        protected List<KnapsackItem> GetExtraRewardItems(JsonValue extraData)
        {
            List<KnapsackItem> items = new List<KnapsackItem>();

            for (int i = 0; i < extraData.GetLength(); i++)
            {
                var item = new KnapsackItem();
                item.Init(extraData.Get(i));

                items.Add(item);
            }

            return items;
        }
        #region modify
        /// <summary>
        /// Tweens the helper's `MoveTo` to `mMoveDistance` over `time` seconds after a 0.3 second
        /// delay. When done, `MoveEnd` runs to chain the next step.
        /// </summary>
        protected void RunAnimation()
        {
            HOTween.To(mMoveHelper, time, new TweenParms().Prop("MoveTo", mMoveDistance).Delay(0.3f).OnComplete(MoveEnd)).Play();
        }

        float time = 0.5f;
        /// <summary>
        /// Grows the target and chains another tween until `mIndex` passes `mCount - 1`. Traced for
        /// 5 runs: 180, then 390 (+210), 614 (+224), 704 (+90 last). The step after that resets
        /// `mIndex` and sets the distance to `mMoveDistanceOrign`, 230. It also turns the scroll
        /// collider back on and starts the finish effect.
        /// </summary>
        public void MoveEnd()
        {
            if (mIndex <= mCount - 1)
            {
                if (mIndex == mCount - 1)
                {
                    mMoveDistance += mLastOffset;
                }
                else
                {
                    mMoveDistance += mOffset[mIndex];
                }
                mIndex += 1;
                RunAnimation();
            }
            else
            {
                mIndex = 0;
                mMoveDistance = mMoveDistanceOrign;

                scrollBoxCollider.GetComponent<BoxCollider>().enabled = true;

                endEffectObj.SetActive(true);

                mBehavior.StartCoroutine(AnimFinishFun());
            }

        }

        /// <summary>
        /// After one second it removes the child story_quick_battle_effect and turns on the scale
        /// and alpha tweens of the finish sprite.
        /// </summary>
        IEnumerator AnimFinishFun()
        {
            yield return new WaitForSeconds(1f);
            var effect = endEffectObj.transform.Find("story_quick_battle_effect").gameObject;
            GameObject.Destroy(effect);

            finishSprite.GetComponent<TweenScale>().enabled = true;
            finishSprite.GetComponent<TweenAlpha>().enabled = true;
        }

        #endregion

        private void OnOnceMore(GameObject go)
        {
            if (null != CallBack_)
            {
                CallBack_(go);
            }
            mRoot.End();
        }

        /// <summary>
        /// Clears the flag so that a later exit broadcasts close_rune_panels again.
        /// </summary>
        public void SetAutoClose()
        {
            isOneMore = false;
        }
    }
}
