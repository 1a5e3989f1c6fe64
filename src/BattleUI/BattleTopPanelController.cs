/*
 * Drives the top bar of the battle screen. The constructor finds its labels and icon holders,
 * refreshes the time text and registers UpdateFrame and OnStartBattle on the battle player model.
 * RefreshTop gets the controller from an object, stores the battle panel and fills the battle name
 * and turn counter from the defense JSON and battle type. It also hides the bar in guide battles.
 * On each update the turn counter is redrawn, turning red in the last ten turns. At each battle
 * start the wave label shows the current battle number.
 */
using System.Collections;
using System.Collections.Generic;
using Base;
using UnityEngine;

namespace BattleUI
{
    public class BattleTopPanelController
    {
        protected UILabel attackFight_;
        protected UILabel defenseFight_;
        protected UILabel mBattleTime;
        protected UILabel battleCountLabel_;   //层数
        protected UILabel battleName_;
        protected UILabel pveCount_;    //波次

        protected GameObject pveObj_;

        protected GameObject attackIconObj;
        protected GameObject defenseIconObj;
        protected BJLanguageTextPair timeText;

        protected BattlePanelController bPC_;

        protected const string TIMEFORMAT = "HH:mm:ss";
        /// <summary>
        /// Compared against the number of remaining turns in RefreshBattleTime.
        /// </summary>
        private const int TIME_COUNT_DOWN = 10; //战斗倒计时时间

        protected LSharpBehavior mBehavior;
        protected GameObject panelObject;

        protected bool isShow = true;


        public BattleTopPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            attackFight_ = mBehavior.GetLabel("battle_attack_fight_label");
            defenseFight_ = mBehavior.GetLabel("battle_defense_fight_label");
            mBattleTime = mBehavior.GetLabel("battle_time_label");
            battleCountLabel_ = mBehavior.GetLabel("battle_count_label");
            battleName_ = mBehavior.GetLabel("base_battle_pve_name");
            // Same control name as battleCountLabel_, so both fields refer to one label.
            pveCount_ = mBehavior.GetLabel("battle_count_label");

            attackIconObj = mBehavior.GetCtrl("battle_attack_head_icon_bg");
            defenseIconObj = mBehavior.GetCtrl("battle_defense_head_icon_bg");

            //pveObj 包含着关卡名字和层数
            pveObj_ = mBehavior.GetCtrl("base_battle_pve_obj");
            timeText = mBehavior.GetTextPair("battle_time_text");

            panelObject = mBehavior.GetCtrl("base_battle_name_and_count_obj");

            timeText.Refresh();

            TBViewBattleData.GetInstance().playerModel.AddUpdateDel(UpdateFrame);
            TBViewBattleData.GetInstance().playerModel.AddStartBattleDel(OnStartBattle, true);
        }

        public static BattleTopPanelController RefreshTop(JsonValue defenseJson, GameObject obj, BattlePanelController bPC)
        {
            BattleTopPanelController topContentComp = BaseBehavior.GetControllerObj<BattleTopPanelController>(obj);
            // The panel must be stored before RefreshBattleInfo, because InitPveBattleInfo uses it
            // to set the pause button.
            topContentComp.bPC_ = bPC;

            topContentComp.RefreshBattleInfo(defenseJson);

            if (TBBattleContext.GetInstance().GetBattleType() == TBBattleType.guideBattle)
            {
                topContentComp.SetHide();
            }
             
            return topContentComp;
        }

        public void RefreshBattleInfo(JsonValue defenseJson)
        {
            string battleName;
            // Guild battles take their title from the land-occupy config for the story id. When
            // there is no config, they fall back to the generic "<battle type>_battle" key.
            if (TBBattleContext.GetInstance().GetBattleType() == TBBattleType.gvgBattle)
            {
                int battleId = defenseJson.Get("battleInfo").Get("storyId").GetInt();
                GuildLandOccupyConfig guildBattleConfig = Base.GuildManager.GetInstance().GetGuildLandOccupyConfig(battleId);

                if (guildBattleConfig != null)
                {
                    battleName = LanguageManager.GetInstance().GetText(guildBattleConfig.GetTitle());
                }
                else
                {
                    // Concatenating the enum gives its name, so gvgBattle looks up
                    // "gvgBattle_battle".
                    battleName = LanguageManager.GetInstance().GetText(TBBattleContext.GetInstance().GetBattleType() + "_battle");
                }
            }
            else if (TBBattleContext.GetInstance().GetBattleType() == TBBattleType.nightmareBattle)
            {
                // For example, storyType 2 and storyLevel 5 give "nightmare_story_name_2" + "·" +
                // "floor_name_5".
                int type = TBBattleContext.GetInstance().GetBattleExtendData().Get("storyType").GetInt();
                int level = TBBattleContext.GetInstance().GetBattleExtendData().Get("storyLevel").GetInt();

                battleName = LanguageManager.GetInstance().GetText(string.Format("nightmare_story_name_{0}", type))
                    + "·"
                    + LanguageManager.GetInstance().GetText(string.Format("floor_name_{0}", level));
            }
            else
            {
                battleName = LanguageManager.GetInstance().GetText(TBBattleContext.GetInstance().GetBattleType() + "_battle");
            }

            //根据类型显示不同战斗的名字
            battleName_.text = battleName;

            TBBattleType battleType = TBBattleContext.GetInstance().GetBattleType();
            // PvP and pillage battles skip InitPveBattleInfo, so the pause button and the name set
            // above stay as they are.
            if (battleType == TBBattleType.pvpBattle || battleType == TBBattleType.pillageBattle)
            {
            }
            else
            {
                InitPveBattleInfo(defenseJson);
            }

            //初始化战斗进程
            mBattleTime.text = string.Format(LanguageManager.GetInstance().GetText("battle_turn_lab"),
                1,
                TBBattleContext.GetInstance().GetBattleMaxTurn()
            );

        }

        //Boss战斗时
        public void AjustBossUI()
        {
            // Boss battles hide the name-and-count group and the time label.
            if (panelObject != null)
            {
                panelObject.SetActive(false);
            }


            if (timeText.label!=null)
            {
                timeText.label.gameObject.SetActive(false);
            }
        }

        protected  void InitPveBattleInfo(JsonValue defenseJson)
        {
            // The pause button is hidden during the first pillage and shown otherwise.
            if (GlobalConfig.GetInstance().isFirstPillage)
            {
               bPC_.SetPauseBtnActive(false);
                
            }
            else
            {
                bPC_.SetPauseBtnActive(true);
            }

            // Normal dungeons may override the name. In StoryUIManager mode 1 the name comes from
            // the story's config, and in mode 3 from a fixed key. Other modes keep the name
            // already set.
            if (TBBattleContext.GetInstance().GetBattleType() == TBBattleType.normalDungeonBattle)
            {
                int storyId = defenseJson.Get("battleInfo").Get("storyId").GetInt();
                if (Base.StoryUIManager.GetInstance() != null)
                {
                    if (Base.StoryUIManager.GetInstance().GetIsSmallOrBig() == 1)
                    {
                        StoryUIConfig storyUIConfig = Base.StoryUIManager.GetInstance().GetConfig(storyId, true);
                        if (storyUIConfig != null)
                        {
                            string name = storyUIConfig.GetStoryCompleteName(false);
                            battleName_.text = LanguageManager.GetInstance().GetText(name);
                        }
                    }
                    else if (Base.StoryUIManager.GetInstance().GetIsSmallOrBig() == 3)
                    {
                        battleName_.text = LanguageManager.GetInstance().GetText("story_20199_name");
                    }
                }
            }
        }

        protected void InitPvpBattleInfo(JsonValue jsonData)
        {

            //show repeat label
            bPC_.SetAutoEffectActive(true);
            JsonValue battleInfo = jsonData.Get("battleInfo");

            if (defenseFight_ != null)
            {
                defenseFight_.text = battleInfo.Get("defendBattleCombat").Get(0).GetString();
            }

            if (attackFight_ != null)
            {
                attackFight_.text = battleInfo.Get("attackBattleCombat").Get(0).GetString();
            }

            // The attacker icon always shows the local player. The defender icon is set only when
            // targetInfo exists.
            KnapsackIconView attackIconView = attackIconObj.GetComponent<KnapsackIconView>();
            attackIconView.Refresh(PlayerInfo.GetInstance().GetIcon(), false);

            if (!battleInfo.Get("targetInfo").IsNull())
            {
                KnapsackIconView defenseIconView = defenseIconObj.GetComponent<KnapsackIconView>();
                defenseIconView.Refresh(battleInfo.Get("targetInfo").Get("icon").GetInt(), false);
            }

            // Pause is allowed only in record mode, flagged either at the top level or inside
            // battleInfo.
            if (jsonData.Get("recordMode").GetInt() == 1
                || battleInfo.Get("recordMode").GetInt() == 1
                )
            {
                bPC_.SetPauseBtnActive(true);

            }
            else
            {
                bPC_.SetPauseBtnActive(false);
            }
        }

        protected void RefreshBattleTime()
        {
            // For example, with 30 max turns, turn 21 leaves 9 and shows red, while turn 19 leaves
            // 11 and shows white.
            int t = TBBattleContext.GetInstance().GetBattleMaxTurn() - TBBattleContext.GetInstance().GetBattleCurTurn();
            if (t <= TIME_COUNT_DOWN)
            {
                mBattleTime.color = new Color(210f / 255, 4f / 255, 4f / 255);
            }
            else
            {
                mBattleTime.color = new Color(255f / 255, 255f / 255, 255f / 255);
            }

            mBattleTime.text = string.Format(LanguageManager.GetInstance().GetText("battle_turn_lab"),
                TBBattleContext.GetInstance().GetBattleCurTurn(),
                TBBattleContext.GetInstance().GetBattleMaxTurn()
            );
        }

        protected void UpdateFrame()
        {
            // After SetHide the counter stops updating.
            if (!isShow)
            {
                return;
            }

            RefreshBattleTime();
        }

        private IEnumerator OnStartBattle(int battleIndex)
        {
            // battleIndex is zero-based, so index 0 of 3 battles shows "1/3".
            int curBattleCount = battleIndex + 1;

            pveCount_.text = curBattleCount + "/" + TBBattleContext.GetInstance().GetBattleCount();

            yield return 0;


        }

        protected void SetHide()
        {
            isShow = false;
            // Hides the bar's children but keeps the root active.
            NGUITools.SetActiveChildren(mBehavior.gameObject, false);
        }
    }
}
