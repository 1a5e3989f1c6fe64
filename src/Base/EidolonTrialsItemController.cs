/*
 * Controls one trials card: it shows the name, drop text and remaining count, builds one level
 * button per difficulty, and sends battle or sweep requests for its mode. RefreshData picks the
 * mode from the type number. It then sets the battle and sweep command codes, the battle type, the
 * unlock key, the discount mark and the per-run sweep cost from the matching manager, checks the
 * unlock state and fills the locked text. Tapping the card re-checks the unlock and, if the mode
 * is open, asks the parent to select it, which flips the card through SetBottomActive. A level
 * button calls OnBattle with its difficulty, and a successful reply loads the battle scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class EidolonTrialsItemController
    {
        /// <summary>
        /// These keys drive the unlock check in CanGoToStory and the navigation config lookup in
        /// InitCanGoDifficulty.
        /// </summary>
        private const int RUINS_UNLOCK_KEY = 10044;

        private const int ENERGY_UNLOCK_KEY = 10045;

        private const int EIDOLON_UNLOCK_KEY = 10046;

        /// <summary>
        /// Same numbering as the parent: 1 is ruins, 2 is energy and 3 is eidolon. Any other type
        /// falls into the eidolon branch in RefreshData and RefreshItemCount.
        /// </summary>
        enum TrialsType
        {
            ruinsStory = 1,

            eneryStory,

            eidolonStory,
        }

        private UILabel nameLabel;

        private UILabel nameLabel1;

        private UILabel dropLabel;

        private UILabel lockedLabel;

        private GameObject battleBtn;

        private BJLanguageTextPair battleText;

        private UILabel battleCount;

        private GameObject levelBtn;

        private GameObject bottomBtnParent;

        private GameObject discountSiteFront;

        private GameObject discountSiteBehind;

        private GameObject mShilianEWffect;

        /// <summary>
        /// Remaining tries shown on the card; OnBattle and OnSweep both refuse when it is zero or
        /// below.
        /// </summary>
        private int mCount;

        LSharpBehavior mBehaviour;

        /// <summary>
        /// Battle-start command chosen in RefreshData; sweepCode below is chosen the same way.
        /// </summary>
        private short commandCode;

        private short sweepCode;

        private int type_;

        /// <summary>
        /// Difficulty from the last OnBattle call, kept so BattleSuccess can use it.
        /// </summary>
        private int difficul_;

        private TBBattleType battleType;

        private EidolonTrialsController parentC_;

        private int maxCount_;

        private int unlockKey;

        /// <summary>
        /// Set only by SetIsLocked, the callback passed with the unlock broadcast; if no listener
        /// answers, it keeps its previous value, which is false at first.
        /// </summary>
        protected bool mEnough;

        private int sweepCost;

        private GameObject itemObj;

        private GameObject frontObj;

        private GameObject behindObj;

        public EidolonTrialsItemController(LSharpBehavior behaviour)
        {
            this.mBehaviour = behaviour;
            this.nameLabel = mBehaviour.GetLabel("item_name_label");
            this.nameLabel1 = mBehaviour.GetLabel("item_name_label1");
            this.dropLabel = mBehaviour.GetLabel("story_drop_label");
            this.battleBtn = mBehaviour.GetCtrl("story_sweep_battle_btn");
            this.battleText = mBehaviour.GetTextPair("trials_battle_sweep_text");
            this.battleCount = mBehaviour.GetLabel("challenge_count_label");
            this.lockedLabel = mBehaviour.GetLabel("challenge_locked_label");
            this.discountSiteFront = mBehaviour.GetCtrl("discountCorner_site_front");
            this.levelBtn = mBehaviour.GetCtrl("story_difficul_battle");
            this.bottomBtnParent = mBehaviour.GetCtrl("bottom_btn");
            this.itemObj = mBehaviour.GetCtrl("item_obj");
            this.frontObj = mBehaviour.GetCtrl("item_front_obj");
            this.behindObj = mBehaviour.GetCtrl("item_behind_obj");
            this.mShilianEWffect = mBehaviour.GetCtrl("shilian_effect");

            // The whole card is the click target for selection, while the sweep button has its own
            // handler.
            UIEventListener.Get(mBehaviour.gameObject).onClick = this.OnBattleType;
            UIEventListener.Get(battleBtn).onClick = this.OnSweep;
        }

        public void RefreshData(int maxCount, string name, string drop, int remainCount, 
            int type, EidolonTrialsController parentC)
        {
            this.maxCount_ = maxCount;
            // The localized text takes the remaining count, then the maximum, for example 2 and 5
            // when two of five tries are left.
            string battleCountStr = string.Format(LanguageManager.GetInstance().GetText("challenge_count_label"),
                remainCount, maxCount);
            battleCount.text = battleCountStr;
            nameLabel.text = name;
            nameLabel1.text = name;
            dropLabel.text = drop;
            battleText.Refresh();

            this.mCount = remainCount;
            this.type_ = type;
            this.parentC_ = parentC;

            if (type == (int)TrialsType.ruinsStory)
            {
                commandCode = NetProtocol.ON_RUINS_BOX_BATTLE_START;
                int count = RuinsBoxManager.GetInstance().GetRuinsBoxMap().Count;
                int levellimit = 0;
                // Button index i uses config i + 1, so the ruins configs are expected to be
                // numbered 1 through count; the other two branches follow the same pattern.
                for (int i = 0; i < count; i++)
                {
                    levellimit = RuinsBoxManager.GetInstance().GetRuinsBoxConfig(i + 1).GetLevelLimit();
                    CreateLevelBtn(levellimit, i);
                }
                battleType = TBBattleType.relicStoryBattle;
                unlockKey = RUINS_UNLOCK_KEY;
                DisCountActivityFactory.GetInstance().CreateBannerMark(discountSiteFront,
                    (int)DisCountActivityConfig.DiscountActivityId.ruins);
                sweepCost = RuinsBoxManager.GetInstance().GetRuinsBoxSweepCost();
                sweepCode = NetProtocol.ON_RUINS_BOX_SWEEP;
            }
            else if (type == (int)TrialsType.eneryStory)
            {
                commandCode = NetProtocol.ON_ENERGY_STORY_BATTLE_START;

                int count = EnergyStoryManager.GetInstance().GetEnergyMap().Count;

                int levellimit = 0;

                for (int i = 0; i < count; i++)
                {
                    levellimit = EnergyStoryManager.GetInstance().GetEnergyConfig(i + 1).GetLevelLimit();
                    CreateLevelBtn(levellimit, i);
                }
                battleType = TBBattleType.energyStoryBattle;
                unlockKey = ENERGY_UNLOCK_KEY;
                DisCountActivityFactory.GetInstance().CreateBannerMark(discountSiteFront,
                    (int)DisCountActivityConfig.DiscountActivityId.energy);
                sweepCost = EnergyStoryManager.GetInstance().GetEneryStoryCost();
                sweepCode = NetProtocol.ON_ENERGY_STORY_SWEEP;
            }
            else
            {
                commandCode = NetProtocol.ON_EIDOLON_STORY_BATTLE;

                int count = EidolonStoryManager.GetInstance().GetDetailInfoMap().Count;

                int levellimit = 0;

                for (int i = 0; i < count; i++)
                {
                    // GetDetailInfo returns null for a missing difficulty, so this loop expects
                    // the eidolon map to hold the keys 1 through count.
                    levellimit = EidolonStoryManager.GetInstance().GetDetailInfo(i + 1).GetLevelLimit();
                    CreateLevelBtn(levellimit, i);
                }
                battleType = TBBattleType.eidolonStoryBattle;
                unlockKey = EIDOLON_UNLOCK_KEY;
                DisCountActivityFactory.GetInstance().CreateBannerMark(discountSiteFront,
                    (int)DisCountActivityConfig.DiscountActivityId.eidolon);
                sweepCost = EidolonStoryManager.GetInstance().GetEidolonStoryCost();
                sweepCode = NetProtocol.ON_EIDOLON_STORY_SWEEP;
            }

            // CanGoToStory must run first, because InitCanGoDifficulty reads mEnough, which the
            // broadcast callback sets.
            CanGoToStory();
            InitCanGoDifficulty();

            // The card effect turns on 0.6 seconds after the data is filled.
            mBehaviour.StartCoroutine(ShowEffect());
        }

        private IEnumerator ShowEffect()
        {
            yield return new WaitForSeconds(0.6f);

            this.mShilianEWffect.SetActive(true);
        }

        private void CreateLevelBtn(int levelLimit, int index)
        {
            EidolonTrialsLevelBtnController levelBtn_ = EidolonTrialsLevelBtnController.Create(bottomBtnParent, 
                this.levelBtn, levelLimit, index);
            // Each level button reports its difficulty to OnBattle, and the server receives
            // whatever value that button passes.
            levelBtn_.SetCallBackDele(OnBattle);
        }

        private void InitCanGoDifficulty()
        {
            // When unlocked, only the locked label is hidden. When locked, the count label is
            // hidden and the locked label explains why.
            if (mEnough)
            {
                lockedLabel.gameObject.SetActive(false);
            }
            else
            {
                battleCount.gameObject.SetActive(false);

                NavigationStepData navData = NavigationDataManager.instance.GetNavPathConfig(unlockKey);

                if (navData != null)
                {
                    // The story requirement is checked before the level requirement, so only one
                    // reason is shown; if both are met, the label keeps its existing text.
                    if (!GuideCondition.IsStoryId(navData.conditionConfig.storyId, false))
                    {
                        int storyId = navData.conditionConfig.storyId;
                        StoryUIConfig config = StoryUIManager.GetInstance().GetConfig(storyId, true);
                        string difficultyLabel = string.Empty;
                        // Picks normal or hard wording from the required story's config, then
                        // formats it with that story's chapter and stage ids.
                        if (config.IsOrdinaryStory())
                        {
                            difficultyLabel = LanguageManager.GetInstance().GetText("storyUI_normal_btn_label");
                        }
                        else
                        {
                            difficultyLabel = LanguageManager.GetInstance().GetText("storyUI_difficulty_btn_label");
                        }

                        string guideText = string.Format(
                            LanguageManager.GetInstance().GetText("trials_can_not_go_to_story_tip"), 
                            difficultyLabel, 
                            config.GetChapterId(),
                            config.GetLittleLevelId());
                        lockedLabel.text = guideText;
                    }
                    else if (!GuideCondition.IsLevel(navData.conditionConfig.level, false))
                    {
                        lockedLabel.text = string.Format(LanguageManager.GetInstance().GetText("no_level"), 
                            navData.conditionConfig.level);
                    }
                }
            }
        }

        /// <summary>
        /// With isZero false, each call lowers the count by one, so 3 becomes 2. The new value is
        /// written back to the mode's manager so later reads see it.
        /// </summary>
        public void RefreshItemCount(bool isZero = false)
        {
            if (isZero)
            {
                mCount = 0;
            }
            else
            {
                mCount--;
            }

            string battleCountStr = string.Format(LanguageManager.GetInstance().GetText("challenge_count_label"),
                mCount, maxCount_);
            battleCount.text = battleCountStr;

            // For the eidolon mode, writing back through SetRemainCount also refreshes the
            // "trials_tip" broadcast.
            if (type_ == (int)TrialsType.ruinsStory)
            {
                RuinsBoxManager.GetInstance().GetBoxInfo().SetRemainCount(mCount);
            }
            else if (type_ == (int)TrialsType.eneryStory)
            {
                EnergyStoryManager.GetInstance().GetEnergyInfo().SetRemainCount(mCount);
            }
            else
            {
                EidolonStoryManager.GetInstance().SetRemainCount(mCount);
            }
        }

        private void OnBattleType(GameObject go)
        {
            // Passes isTip true so the unlock check can show a tip when the mode is locked;
            // selection happens only when the callback reports the requirement met.
            CanGoToStory(true);
            if (!mEnough)
            {
                return;
            }
            parentC_.SetCurItem(this);
        }

        private void OnSweep(GameObject go)
        {
            if (mCount <= 0)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(
                    LanguageManager.GetInstance().GetText("challenge_count_not_enough"), true);
                return;
            }

            string sweepStr = LanguageManager.GetInstance().GetText("cost_sweeping_tip");
            // A sweep uses all remaining tries at once: with 3 tries and a sweep cost of 20, the
            // dialog asks for 60.
            sweepStr = string.Format(sweepStr, mCount);
            CostDialogController.Create(sweepStr, sweepCost * mCount, OnSweepCommand, 
                (int)ESweepCost.EidolonTrials).SetAutoClose(true);
        }

        private void OnSweepCommand(GameObject go)
        {
            // The sweep request carries no fields and is sent only after the cost dialog is
            // confirmed.
            SocketNetCommand command = new SocketNetCommand(sweepCode, SweepSuccess);
            SocketManager.GetInstance().Send(command);
        }

        private void SweepSuccess(JsonValue json)
        {
            RewardInfo info = new RewardInfo(json);
            RewardManager.GetInstance().ProcessCurrency(info, false, false);

            // A sweep uses every try, so the count is set to zero instead of lowered by one.
            RefreshItemCount(true);
            List<KnapsackItem> itemList = KnapsackItem.GetKnapsackItems(json.Get("rewardInfo"));
            EidolonTrialsSweepController.Create(itemList);
        }

        public void SetBottomActive(bool show1)
        {
            if (show1)
            {
                // Playing the rotation forward shows the back face with the sweep button, and
                // playing it in reverse returns to the front and hides the button.
                this.itemObj.GetComponent<TweenRotation>().PlayForward();
                mBehaviour.StartCoroutine(WaitShow(false));
            }
            else
            {
                this.itemObj.GetComponent<TweenRotation>().PlayReverse();
                mBehaviour.StartCoroutine(WaitShow(true));
            }
        }

        private IEnumerator WaitShow(bool isShowFront)
        {
            if (!isShowFront)
            {
                // The 0.1-second wait lets the rotation progress before the faces swap.
                yield return new WaitForSeconds(0.1f);
                behindObj.SetActive(true);
                frontObj.SetActive(false);
                this.battleBtn.SetActive(true);
                this.battleBtn.GetComponent<TweenAlpha>().PlayForward();
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
                behindObj.SetActive(false);
                frontObj.SetActive(true);
                this.battleBtn.GetComponent<TweenAlpha>().PlayReverse();
                // Waits for the fade-out before deactivating the button so the reverse alpha tween
                // can play.
                yield return new WaitForSeconds(0.2f);
                this.battleBtn.SetActive(false);
            }
        }

        public void OnBattle(int difficultLevel)
        {
            this.difficul_ = difficultLevel;

            // difficul_ is already stored even when the request is refused here.
            if (mCount <= 0)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(
                    LanguageManager.GetInstance().GetText("challenge_count_not_enough"), true);
                return;
            }
            SocketNetCommand command = new SocketNetCommand(commandCode, BattleSuccess);
            // The eidolon command takes "difficultyLevel", while ruins and energy take "id" with
            // the same button value.
            if(type_ == (int)TrialsType.eidolonStory)
            {
                command.AddField("difficultyLevel", difficultLevel);
            }
            else
            {
                command.AddField("id", difficultLevel);
            }
            
            SocketManager.GetInstance().Send(command);
        }

        private void BattleSuccess(JsonValue json)
        {
            JsonValue rewardInfo = json.Get("battleParam");
            // Hands the battle parameters and the difficulty saved by OnBattle to
            // EidolonStoryBattleSceneHandler before the scene name is derived from them.
            EidolonStoryBattleSceneHandler.Wrap(rewardInfo, difficul_);
            string preLoadScene = BattleSceneFactory.GetSceneName(battleType, rewardInfo);
            BattlePlayerScene scene = new BattlePlayerScene(rewardInfo, preLoadScene);
            scene.Init();
            // The current scene is recorded as the scene to return to after the battle.
            scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            scene.SetBackUIState(SceneBackUIState.storeContent);
            HTSceneManager.GetInstance().LoadScene(scene);
        }

        private void CanGoToStory(bool isTip = false)
        {
            // Asks listeners of "NavigationDataStoryEnoughEvent" whether unlockKey's condition is
            // met, and the answer arrives through SetIsLocked.
            EventNotificationCenter.GetInstance().Broadcast<int, bool, SystemDelegate.BoolDelegate>(
                "NavigationDataStoryEnoughEvent", unlockKey, isTip, SetIsLocked);
        }

        private void SetIsLocked(bool isEnough)
        {
            this.mEnough = isEnough;
        }
    }
}
