/*
 * Fills one battle-log row. Init stores the log, computes the time since createdAt and renames the
 * row object to its index. It then binds the labels and the replay button and fills five defender
 * and five attacker slots, the chapter title, the elapsed time and the win or lose text. The
 * replay button requests the battle detail by log id. OnReplay converts isWin to the player's
 * guild viewpoint and opens a battle player scene that returns to the current scene.
 */
namespace Base
{
    using System;
    using UnityEngine;
    public class GuildLandOccupyLogItemController
    {
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private GuildLandOccupyLogController mControl;
        private UILabel Guild_Occupy;
        private UILabel Guild_L_Name;
        private UILabel Guild_Lord;
        private UILabel Guild_R_Name;
        private UILabel Title;
        private UILabel Time;
        private UILabel Result;
        private UILabel Play_btn_label;
        private OccupyLog mlog;
        private long mCostTime;

        public GuildLandOccupyLogItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.GetComponent<UIComponent>();
        }

        /// <summary>
        /// Half alpha, used to dim head sprites of empty member slots.
        /// </summary>
        private Color none_Color
        {
            get
            {
                return new Color(1.0f, 1.0f, 1.0f, 0.5f);
            }
        }

        private Color normal_Color
        {
            get
            {
                return new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
        }

        private void InitModel()
        {
            Guild_L_Name = mBehavior.GetLabel("Guild_L_Name");
            Guild_Occupy = mBehavior.GetLabel("Guild_Occupy");
            Guild_R_Name = mBehavior.GetLabel("Guild_R_Name");
            Guild_Lord = mBehavior.GetLabel("Guild_Lord");
            Title = mBehavior.GetLabel("Title");
            Time = mBehavior.GetLabel("Time");
            Result = mBehavior.GetLabel("Result");
            Play_btn_label = mBehavior.GetLabel("Play_btn_label");

            Play_btn_label.text = LanguageManager.GetInstance().GetText("play_label");
            Guild_Occupy.text = LanguageManager.GetInstance().GetText("occupy_atk");
            Guild_Lord.text = LanguageManager.GetInstance().GetText("occupy_def");
            GameObject playsBtn = mBehavior.GetCtrl("Play_btn");
            UIEventListener.Get(playsBtn).onClick = OnPlay;
        }

        private void OnPlay(GameObject go)
        {
            SocketNetCommand cmd = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_OCCUPY_LOG_DETAIL, OnReplay);
            cmd.AddField("id", mlog.id);
            SocketManager.GetInstance().Send(cmd);
        }

        private void OnReplay(JsonValue json)
        {
            JsonValue battleInfo = json.Get("battleParam");
            bool showSecondRound = false;
            int isWin = mlog.isWin;
            int newWinFlag = 0;
            // If the player's guild attacked, the flag is 1 only when isWin is 1. If it defended,
            // the second round is shown and the flag is 1 when isWin is 0. For any other guild the
            // raw isWin is used. For example, a defence with isWin 0 becomes flag 1.
            if (mlog.occupySociety.id == GuildManager.GetInstance().GetGuildId())//1,进攻对方胜利；2,进攻对方失败
            {
                if (isWin == 1)
                {
                    newWinFlag = 1;
                }
            }
            else if (mlog.lordSociety.id == GuildManager.GetInstance().GetGuildId())//0,守护胜利；1,守护失败
            {
                showSecondRound = true;
                if (isWin == 0)
                {
                    newWinFlag = 1;
                }
            }
            else
            {
                newWinFlag = isWin;
            }
            // The viewpoint flag is computed before this check, but a missing "battleParam"
            // returns without changing scene.
            if (battleInfo == null)
            {
                return;
            }
            // Wrap runs before the scene name is resolved and the scene is built from the same
            // battleInfo.
            GvgBattleSceneHandler.Wrap(battleInfo, newWinFlag, showSecondRound);
            string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.gvgBattle, battleInfo);
            BattlePlayerScene scene = new BattlePlayerScene(battleInfo, sceneName);
            scene.Init();
            // The current scene is recorded so leaving the replay returns to it.
            scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            scene.SetBackUIState(SceneBackUIState.storeContent);
            HTSceneManager.GetInstance().LoadScene(scene);

        }

        public void Init(GuildLandOccupyLogController control, OccupyLog log, long tc, int Index)
        {
            mControl = control;
            mlog = log;
            // Elapsed time is now minus createdAt, e.g. 10000 - 9400 = 600, which
            // Timer.GetFormatMinus formats later.
            mCostTime = GameManager.GetInstance().GetCurrentTime() - mlog.createdAt;
            mBehavior.gameObject.name = Index + "";

            // InitModel must run first because InitComponent writes to the labels it fetches.
            InitModel();
            InitComponent();
        }
        private void InitComponent()
        {
            // 防守的名字
            Guild_R_Name.text = mlog.lordSociety.name;
            // 防守帮会成员
            for (int i = 0; i < 5; i++)
            {
                UILabel objName = mBehavior.GetLabel("Guild_R_" + i + "_Name");
                UILabel objLv = mBehavior.GetLabel("Guild_R_" + i + "_LV");
                UISprite objHead = mBehavior.GetSprite("Guild_R_" + i);
                if (i < mlog.lordMembers.Count)
                {
                    objName.text = mlog.lordMembers[i].name;
                    objLv.text = string.Format(LanguageManager.GetInstance().GetText("player_level_label"), mlog.lordMembers[i].level);
                    objHead.color = normal_Color;
                }
                else
                {
                    objName.text = string.Empty;
                    objLv.text = string.Empty;
                    objHead.color = none_Color;
                }
            }

            // 进攻的名字
            Guild_L_Name.text = mlog.occupySociety.name;
            // 进攻帮会成员
            for (int i = 0; i < 5; i++)
            {
                UILabel objName = mBehavior.GetLabel("Guild_L_" + i + "_Name");
                UILabel objLv = mBehavior.GetLabel("Guild_L_" + i + "_LV");
                UISprite objHead = mBehavior.GetSprite("Guild_L_" + i);

                if (i < mlog.occupyMembers.Count)
                {
                    objName.text = mlog.occupyMembers[i].name;
                    objLv.text = string.Format(LanguageManager.GetInstance().GetText("player_level_label"), mlog.occupyMembers[i].level);
                    objHead.color = normal_Color;
                }
                else
                {
                    objName.text = string.Empty;
                    objLv.text = string.Empty;
                    objHead.color = none_Color;
                }
            }

            // The chapter config's title is used as a language key, and the text is formatted with
            // no arguments.
            Title.text = string.Format(LanguageManager.GetInstance().GetText(GuildManager.GetInstance().GetGuildLandOccupyConfig(mlog.chapterId).GetTitle()), new object[0]);
            Time.text = Timer.GetFormatMinus(mCostTime);
            // Only isWin 1 shows the win text. This uses the raw flag, not the viewpoint flag from
            // OnReplay.
            if (mlog.isWin == 1)
            {
                Result.text = LanguageManager.GetInstance().GetText("occupy_win");
            }
            else
            {
                Result.text = LanguageManager.GetInstance().GetText("occupy_lose");
            }
        }
    }
}
