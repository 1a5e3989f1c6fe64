/*
 * Fills and runs the level-up panel shown after the hero gains a level. InitStart looks up every
 * label, hooks the exit click, announces the level-up, fills in the before and after values and
 * starts DelayFinish. Old values come from the current ones minus the gains recorded for the new
 * level, and the list of unlocks comes from that level's config. The panel closes through
 * ExitPanel on a click or, while BattlePanelController.isTrusteeship is set, on its own from
 * DelayFinish. Both paths may open LevelFunctionOpenDlgCtr for a function tied to the current
 * level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BattleUI;
namespace Base {
    public class PlayerUpGradeController
    {
        /// <summary>
        /// Minimum hero level at which ExitPanel may offer the rating dialog.
        /// </summary>
        public  const int EVALUATESTARLV = 10;
        private BJLanguageTextPair playerOldLevelText_;
        private BJLanguageTextPair playerOldPpText_;
        private BJLanguageTextPair eidolonOldlevelText_;
        private BJLanguageTextPair oldMaxPpText_;
        private BJLanguageTextPair modleLevel_;
        private BJLanguageTextPair continueText_;
        private UILabel newLevelLabel_;
        private UILabel newEidolonLevelLabel_;
        private UILabel newPpLabel_;
        private UILabel newMaxPpLabel_;
        private GameObject exitWidget_;
        private UILabel playerOldLevelNum;
        private UILabel playeroldPpNum;
        private UILabel playerOldMaxPpNum;
        private UILabel eidolonMaxLevelOldNum;
        private GameObject[] upGradeItem;
        private GameObject bottomObj;

        private LSharpBehavior behavior_;
        private UIComponent root_;

        private int playerMaxLv = 0;
        private int playerLv = 0;
        private Dictionary<int, int> upgradeAddPp_ = new Dictionary<int, int>();
        private Dictionary<int, int> upgradeAddMaxPp_ = new Dictionary<int, int>();
        public PlayerUpGradeController(LSharpBehavior behavior)
        {
            this.behavior_ = behavior;
            InitStart();


        }
       public void InitStart()
	    {
            this.root_ = behavior_.gameObject.GetComponent<UIComponent>();
            this.playerOldLevelText_ = this.behavior_.GetTextPair("player_old_level_label");		
	        this.playerOldPpText_ = this.behavior_.GetTextPair("player_old_pp_label");
            this.eidolonOldlevelText_ = this.behavior_.GetTextPair("eidolon_old_level_max_label");
            this.oldMaxPpText_= this.behavior_.GetTextPair("player_max_old_pp_label");
            this.modleLevel_ = this.behavior_.GetTextPair("player_level_label");
            this.continueText_ = this.behavior_.GetTextPair("pu_continue_label");

	        this.newLevelLabel_ = this.behavior_.GetLabel("player_new_level_label");            
            this.newEidolonLevelLabel_ = this.behavior_.GetLabel("eidolon_new_level_max_label");
            this.newPpLabel_ = this.behavior_.GetLabel("player_new_pp_label");
            this.newMaxPpLabel_ = this.behavior_.GetLabel("player_max_new_pp_label");
            this.playerOldLevelNum = this.behavior_.GetLabel("player_old_level_num_label");
            this.playeroldPpNum = this.behavior_.GetLabel("player_old_pp_num_label");
            this.playerOldMaxPpNum = this.behavior_.GetLabel("player_old_max_pp_label");
            this.eidolonMaxLevelOldNum = this.behavior_.GetLabel("eidolon_old_level_max_num_label");
            this.exitWidget_ = behavior_.GetCtrl("upgrade_exit_panel");
            this.bottomObj = this.behavior_.GetCtrl("bottom_obj");

            UIEventListener.Get(exitWidget_).onClick = ExitPanel;
            EventNotificationCenter.GetInstance().Broadcast("upgrade_level");
            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/level_up");
            // InitText runs before HeroManager.ResetUpgradeLevel, so it reads the upgrade gains
            // before that reset call.
            InitText();
            HeroManager.GetInstance().ResetUpgradeLevel();
            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/level_up");
            behavior_.StartCoroutine(DelayFinish());
        }


        private IEnumerator DelayFinish()
        {
            // Waits one frame before marking the panel ready for the guide and recording it.
            yield return 1;
            GuidePause.SetReady(behavior_.gameObject, true);
            behavior_.RecordUI(behavior_.transform, true);
            // In this mode the panel closes itself after 0.3 seconds. If new-function data exists
            // for the current level, it clears both flags, ends the TrusteeshipController root and
            // this panel, and opens the function dialog; otherwise the panel closes at once
            // through CloseImmediately(false).
            if(BattlePanelController.isTrusteeship){
                yield return new WaitForSeconds(0.3f);
                NavigationStepData data = NavigationDataManager.instance.GetNewFuncData(
                HeroManager.GetInstance().GetLevel());
                if(data != null){
                    BattlePanelController.isTrusteeship = false;
                    BattlePanelController.isTrusteeshipNext = false; //停止正在自动攻打小怪的逻辑
                    if(TrusteeshipController.mRoot != null){
                            TrusteeshipController.mRoot.End();//停止战场后面的关卡的数据刷新
                    }
                    root_.End();
                    LevelFunctionOpenDlgCtr.Create(data);
                }else{
                    root_.CloseImmediately(false);
                }
            }

        }
	    public void ExitPanel(GameObject go)
	    {
            DailyTaskManager.GetInstance().GetDailyTaskShowMap();
            // When rating prompts are off, the panel simply ends and shows the new-function dialog
            // if one exists.
            if(!GlobalConfig.GetInstance().askRateGame){
                NavigationStepData data = NavigationDataManager.instance.GetNewFuncData(
                HeroManager.GetInstance().GetLevel());
                root_.End ();
                if(data != null){
                    LevelFunctionOpenDlgCtr.Create(data);
                }
                
                return;
            }
            if(HeroManager.GetInstance().GetLevel() >= EVALUATESTARLV 
                && !AchievementManager.GetInstance().GetAppRate())
            {
                // Range(int, int) excludes its upper bound, so at level 10 the roll is 0 to 9 and
                // only 6 to 9 open the dialog, four chances in ten; higher levels raise the odds.
                int value = UnityEngine.Random.Range(0, HeroManager.GetInstance().GetLevel());
                if(value > 5)
                {
                    EvaluateRewardDlgController.Create();
                }
            }
            // In both branches the panel is ended before the new-function dialog is created.
            NavigationStepData newData = NavigationDataManager.instance.GetNewFuncData(
                    HeroManager.GetInstance().GetLevel());
                
                root_.End ();
                if(newData != null){
                    LevelFunctionOpenDlgCtr.Create(newData);
                }
                
	    }

        private void InitText()
	    {            
            playerMaxLv = GlobalConfig.GetInstance().GetHeroMaxLv();
            playerLv = HeroManager.GetInstance().GetHeroInfo().GetLevel();
            this.playerOldLevelText_.Refresh();
            this.eidolonOldlevelText_.Refresh();
            this.continueText_.Refresh();
            newLevelLabel_.text = "LV."+playerLv;
            newEidolonLevelLabel_.text = playerLv.ToString();

            int newPpValue = KnapsackManager.GetInstance().GetPp();
            // oldPpValue actually holds the current maximum; the current pp and the maximum go on
            // the new-value labels.
            int oldPpValue = KnapsackManager.GetInstance().GetMaxPp();
            newPpLabel_.text = newPpValue.ToString();
            newMaxPpLabel_.text = oldPpValue.ToString();

            upgradeAddPp_ = HeroManager.GetInstance().GetUpgradeAddPp();
            upgradeAddMaxPp_ = HeroManager.GetInstance().GetUpgradeAddMaxPp();
            // Both dictionaries are indexed by the new level and must contain an entry for it, or
            // the indexer throws KeyNotFoundException.
            int playerAddPp = upgradeAddPp_[playerLv];
            int playerMaxAddPp = upgradeAddMaxPp_[playerLv];
            playerOldPpText_.Refresh();
            oldMaxPpText_.Refresh();
            playerOldLevelNum.text = "LV."+(playerLv-1);
            // Old values subtract this level's gain, e.g. pp 80 with a gain of 20 shows 60, and a
            // maximum of 120 with a gain of 5 shows 115; the old level is always shown as one
            // below the current one.
            playeroldPpNum.text = (newPpValue-playerAddPp).ToString();
            playerOldMaxPpNum.text = (oldPpValue-playerMaxAddPp).ToString();
            eidolonMaxLevelOldNum.text = (playerLv-1).ToString();
            ShowUnlockInfo();
            
	    }

        private void ShowUnlockInfo()
	    {
		    int charactorId = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
            
		    HeroLevelExpConfig hlec = HeroManager.GetInstance().GetHeroLevelExpMapByKey(charactorId, playerLv);
		    JsonValue unlockKeyJson = hlec.GetUnlockKey();
		    int keyCount = unlockKeyJson.GetLength();
		    if (keyCount > 0)
		    {				
			    // Each unlock key i fills the prefab object named unlock_function_obj_ plus i, so
			    // the panel needs one such object per key, e.g. three keys use _0, _1 and _2.
			    upGradeItem = new GameObject[keyCount];
			    for (int i = 0; i < keyCount; i ++)
			    {
                    upGradeItem[i] = behavior_.GetCtrl("unlock_function_obj_"+i);
                    upGradeItem[i].SetActive(true);
                    PlayerUpgradeItemController obj = BaseBehavior.GetControllerObj<PlayerUpgradeItemController>(upGradeItem[i]);
                    obj.Init(unlockKeyJson.Get(i).Get("key").GetString());
			    }
                // When unlocks are listed, the continue label is hidden; when there are none, it
                // is shown and the bottom area is hidden.
                continueText_.label.gameObject.SetActive(false);
		    }
		    else
		    {
                continueText_.label.gameObject.SetActive(true);
                bottomObj.SetActive(false);
            }
	    }
    }
}
