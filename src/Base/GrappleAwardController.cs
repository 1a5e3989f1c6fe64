/*
 * Builds the grapple reward panel. The constructor binds the panel's labels and templates and
 * refreshes the localized text pairs. It then defers filling the content until the panel's open
 * animation finishes. Init adds one grid row for each entry in the "root" array of the reward
 * config. Each row shows a level description, that level's score range and award items parsed from
 * the entry's rewardInfo string. The row whose description matches the level derived from the
 * player's current score is also copied into the current-rank area, together with the player's
 * score.
 */
using UnityEngine;
using System.Text;

namespace Base
{
    public class GrappleAwardController
    {
        private const string GUI_PATH = "EidolonAwardPanel";
        /// <summary>
        /// Appended to whatever GetFightingRewardTime returns; if that were "21", the end-time
        /// label would read "21:00".
        /// </summary>
        private const string END_TIME_FORMAT = ":00";

        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        /// <summary>
        /// Captured once in the constructor; Init reads the score from this object when it picks
        /// the level for the current-rank text.
        /// </summary>
        private GrappleInfo grappleInfo_;

        private BJLanguageTextPair grappleRewardTitle;
        private BJLanguageTextPair grappleRewardRanknow;
        private BJLanguageTextPair grappleRewardKeeprank;
        private BJLanguageTextPair grappleRewardRankrule;
        private BJLanguageTextPair grappleEndTimeText;
        private UILabel rankNow;

        private GameObject awardItemObj;
        private UILabel rankLabelTemp;
        private GameObject rankNowAwardTable;
        private UIGrid awardRule;
        private GameObject firstSprite;
        private GameObject secondSprite;
        private GameObject thirdSprite;
        private UILabel endTimeLabel;
        private GameObject awardBgSprite;
        private GameObject rankNowBG;
        private GameObject fillSprite;

        private GameObject mExitBtn;
        private UILabel arenaLevelLab;
        private UILabel arenaScoreLab;
        private UILabel arenaRewardLab;

        /// <summary>
        /// Config whose "root" array supplies the level, step and rewardInfo of every reward row
        /// that Init builds.
        /// </summary>
        private string EIDOLON_AWARD_CONFIG_FILE_NAME = "GameConfigFightingReward";
        /// <summary>
        /// Every control is looked up by name on the behaviour, so each name must exist in the
        /// prefab. Language keys are assigned before LanguageTextPairInit refreshes the text pairs.
        /// grappleEndTimeText gets no key here, so its refresh uses whatever key it already holds.
        /// </summary>
        public GrappleAwardController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
            mRoot = this.mBehavior.gameObject.GetComponent<UIComponent>();

            grappleInfo_ = EidolonGrappleManager.GetInstance().GetGrappleInfo();

            grappleRewardTitle = this.mBehavior.GetTextPair("arena_standardtitle_label");
            // The key must be set before LanguageTextPairInit runs at the end of the constructor,
            // or Refresh would show the old text.
            grappleRewardTitle.key = ArenaLanguageString.GetInstance().arena_reward_title;

            grappleRewardRanknow = this.mBehavior.GetTextPair("arena_ranknow_label");
            grappleRewardRanknow.key = ArenaLanguageString.GetInstance().arena_reward_ranknow;

            grappleRewardKeeprank = this.mBehavior.GetTextPair("arena_rewardkeeprank_label");
            grappleRewardKeeprank.key = ArenaLanguageString.GetInstance().arena_reward_keeprank;

            grappleRewardRankrule = this.mBehavior.GetTextPair("arena_awardruletitle_label");
            grappleRewardRankrule.key = ArenaLanguageString.GetInstance().arena_reward_rankrule;

            grappleEndTimeText = this.mBehavior.GetTextPair("arena_end_time_text");

            rankNow = this.mBehavior.GetLabel("arena_ranknowvalue_label");

            awardItemObj = this.mBehavior.GetCtrl("arena_rankawarditem_go");
            rankLabelTemp = this.mBehavior.GetLabel("arena_rank_label");
            rankNowAwardTable = this.mBehavior.GetCtrl("arena_ranknowaward_table");
            awardRule = this.mBehavior.GetGrid("arena_awardrule_grid");
            firstSprite = this.mBehavior.GetCtrl("arena_rank_level_first_sprite");
            secondSprite = this.mBehavior.GetCtrl("arena_rank_level_second_sprite");
            thirdSprite = this.mBehavior.GetCtrl("arena_rank_level_third_sprite");
            endTimeLabel = this.mBehavior.GetLabel("arena_end_time_label");
            awardBgSprite = this.mBehavior.GetCtrl("arena_rankaward_bg");
            fillSprite = this.mBehavior.GetCtrl("Sprite_fill");
            rankNowBG = this.mBehavior.GetCtrl("arena_ranknowaward_bg");

            mExitBtn = mBehavior.GetCtrl("exit_btn");

            arenaLevelLab = mBehavior.GetLabel("arena_level_lab");
            arenaScoreLab = mBehavior.GetLabel("arena_score_lab");
            arenaRewardLab = mBehavior.GetLabel("arena_reward_lab");

            arenaLevelLab.text = LanguageManager.GetInstance().GetText("grapple_level_text");
            arenaScoreLab.text = LanguageManager.GetInstance().GetText("grapple_fight_oppent_gain_score");
            arenaRewardLab.text = LanguageManager.GetInstance().GetText("battle_ui_reward");

            UIEventListener.Get(mExitBtn).onClick = OnExit;

            LanguageTextPairInit();

            // Init is not called from the constructor. It runs from OpenAniFinish once the
            // UIComponent's open animation completes, so rows are built only after the panel has
            // opened.
            this.mBehavior.GetComponent<UIComponent>().openAction.onFinish.Add(new EventDelegate(OpenAniFinish));
        }

        public static GrappleAwardController Create()
        {
            // Instantiates the panel prefab from the asset bundle and returns the controller that
            // GetControllerObj yields for the new object.
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GrappleAwardController awardController = BaseBehavior.GetControllerObj<GrappleAwardController>(go);
            return awardController;
        }

        public void OpenAniFinish()
        {
            Init();
        }

        void LanguageTextPairInit()
        {
            grappleRewardTitle.Refresh();
            grappleRewardRanknow.Refresh();
            grappleRewardKeeprank.Refresh();
            grappleRewardRankrule.Refresh();
            grappleEndTimeText.Refresh();
        }

        /// <summary>
        /// Init panel content.
        /// </summary>
        public void Init()
        {
            endTimeLabel.text = EidolonGrappleManager.GetInstance().GetFightingRewardTime() + END_TIME_FORMAT;

            // temp holds an entry's level and temp2 its step; together they select the level
            // config for a row.
            int temp, temp2;
            temp = temp2 = 0;
            
            JsonValue tempJson;
           
            JsonValue json = BJUtility.LoadJsonConfig(EIDOLON_AWARD_CONFIG_FILE_NAME).Get("root");
            for (int i = 0; i < json.GetLength(); i++)
            {
                tempJson = json.Get(i);
                temp = tempJson.Get("level").GetInt();
                temp2 = tempJson.Get("step").GetInt();
                // The level config supplies both the row's description text and its score-range
                // text.
                var levelInfo = EidolonGrappleManager.GetInstance().GetFightLevelConfigById(temp, temp2);
                var desc = levelInfo.GetDesc();
                int score = grappleInfo_.GetScore();
                // This gives the same level on every pass, because the score does not change
                // inside the loop. Its description is both shown as the current rank and compared
                // with each row's description below.
                GrappleFightLevel tl = EidolonGrappleManager.GetInstance().GetFightLevelByScore(score);
                rankNow.text = tl.GetDesc();

                // rewardInfo is stored as a JSON string inside the config entry, so it is parsed
                // again here into an array of rewards.
                JsonValue rewardItemList = JsonUtility.ToObjectFromJS(tempJson.Get("rewardInfo").GetString());

                // Each row gets its own parent under the grid, named with the row index, such as
                // "RewardRuleItemParent0".
                GameObject eachItemParent = NGUITools.AddChild(awardRule.gameObject);
                eachItemParent.name = "RewardRuleItemParent" + i;
                
                GameObject awardBG = NGUITools.AddChild(eachItemParent, awardBgSprite);
                awardBG.SetActive(true);

                // The UITable sits on the row parent and is repositioned at the end of the pass,
                // after all of the row's children exist.
                UITable table = eachItemParent.AddComponent<UITable>();

                // Cloned from the hidden rank label template; it has to be activated explicitly
                // below.
                UILabel rankUILabel = NGUITools.AddChild(awardBG, rankLabelTemp.gameObject).GetComponent<UILabel>();
                rankUILabel.text = desc;
                GameObject rankFilluiSprite = NGUITools.AddChild(awardBG, fillSprite);
                // The fill sprite sits at the same local position in every row; the grid offsets
                // the rows themselves.
                rankFilluiSprite.transform.localPosition = new Vector3(-369f, 7.05f, 0f);
                rankFilluiSprite.SetActive(true);
                rankUILabel.transform.localPosition = new Vector3(-600.13f, -0.2f, 0f);
                rankUILabel.gameObject.SetActive(true);

                UILabel rankScoreUILabel = NGUITools.AddChild(awardBG, rankLabelTemp.gameObject).GetComponent<UILabel>();
                // The score-range label is forced to white, whatever colour the cloned template
                // has.
                rankScoreUILabel.color = Color.white;
                rankScoreUILabel.text = levelInfo.GetScoreRange();
                rankScoreUILabel.transform.localPosition = new Vector3(-335f, -0.2f, 0f);
                rankScoreUILabel.gameObject.SetActive(true);

                // One award item is created per reward. The first three get fixed x positions of
                // -15, 185 and 445.
                for (int j = 0; j < rewardItemList.GetLength(); j++)
                {
                    var item = ArenaAwardItem.Create(awardItemObj, awardBG);
                    item.AnalyseAwardInfo(rewardItemList.Get(j));

                    // Appends the reward index to the clone's name so that sibling items have
                    // distinct names.
                    item.gameObject.name += j;

                    if (j == 0) item.gameObject.transform.localPosition = new Vector3(-15f, -4.6f, 0f);
                    if (j == 1) item.gameObject.transform.localPosition = new Vector3(185f, -4.6f, 0f);
                    if (j == 2) item.gameObject.transform.localPosition = new Vector3(445f, -4.6f, 0f);
                }

                table.Reposition();


                // The current-rank area is matched by comparing description strings, not by level
                // and step. Any row whose text equals the current level's text is mirrored.
                if (desc == tl.GetDesc())
                {
                    // Rewards are taken in reverse order, so the last reward lands at x=445. With
                    // three rewards, each reward keeps the same x as in its row. With two rewards,
                    // reward 1 goes to 445 and reward 0 to 185, so the set is right-aligned rather
                    // than left-aligned.
                    for (int k = 0; k < rewardItemList.GetLength(); k++)
                    {
                        var item = ArenaAwardItem.Create(awardItemObj, rankNowBG);
                        item.gameObject.name += k;
                        item.AnalyseAwardInfo(rewardItemList.Get(rewardItemList.GetLength()-k-1));


                        if (k == 0) item.gameObject.transform.localPosition = new Vector3(445f, -4.6f, 0f);
                        if (k == 1) item.gameObject.transform.localPosition = new Vector3(185f, -4.6f, 0f);
                        if (k == 2) item.gameObject.transform.localPosition = new Vector3(-15f, -4.6f, 0f);
                    }

                    UILabel rankScoreUILabel2 = NGUITools.AddChild(rankNowBG, rankLabelTemp.gameObject).GetComponent<UILabel>();
                    rankScoreUILabel2.color = Color.white;
                    // Reads the score from the manager again instead of using grappleInfo_; the
                    // result is shown at the same x as the row's score-range label.
                    rankScoreUILabel2.text = EidolonGrappleManager.GetInstance().GetGrappleInfo().GetScore().ToString();
                    rankScoreUILabel2.transform.localPosition = new Vector3(-335f, -0.2f, 0f);
                    rankScoreUILabel2.gameObject.SetActive(true);
                    
                }

            }
        }
        /// <summary>
        /// Ends the root UIComponent, which handles closing the panel.
        /// </summary>
        void OnExit(GameObject go)
        {
            mRoot.End();
        }
    }
}
