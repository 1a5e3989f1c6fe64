/*
 * Builds and runs the panel shown before a grapple challenge. Create instantiates the panel and
 * gets this controller from it. The constructor binds controls and listeners through InitModol,
 * then Init fills in the opponent's data from the given JSON and starts a 60-second countdown. The
 * player's three teams live in items: a drag event swaps two of them and ChangeTeam sends the new
 * order to the server, whose reply refreshes the shared GrappleInfo. A challenge starts from the
 * button or when the countdown reaches zero; BattleSuccess stores result and target data in
 * EidolonGrappleManager, hands a battle scene to GrappleRoundsController and closes the panel, and
 * OnDestroy removes the drag listener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class GrappleFightReadyController
    {
        const string DATEFORMATE = "HH:mm:ss";
        /// <summary>
        /// Seconds left until the automatic challenge, recomputed every frame by RefreshTimeShow.
        /// </summary>
        float mTime;
        LSharpBehavior mBehavior;

        /// <summary>
        /// InitModol runs here, so every control and listener is bound before Create calls Init.
        /// </summary>
        public GrappleFightReadyController(LSharpBehavior behavior) 
        {
            mBehavior = behavior;
            InitModol();
        }

        const string PANEL_NAME = "GrappleFightReady";
        GameObject mExitBtn;
        GameObject mAdjustBtn;
        GameObject mChallegeBtn;
        GameObject  mEnerySpriteParent;
        GameObject  mEnerySpriteItem;
        UILabel     mOppentNameLab;
        UILabel     mOppentLevelLab;
        UILabel     mOppentScoreLab;
        UILabel     mOppentScoreValLab;
        UILabel     mOppentGuildLab;
        UILabel     mOppentPowerLab;
        UILabel     mOppentPowerLab1;
        UILabel     myPowerLab;
        UILabel     myPowerLab1;
        UIGrid teamGrid;
        UISprite buffIcon;
        UILabel buffName;

        BJLanguageTextPair dragTitleText;
        BJLanguageTextPair enemyEidolonText;
        UILabel enemyEidolonText1;
        UILabel totleCombat;
        UILabel guildText;
        UILabel titleText;
        UILabel myPowerText;

        /// <summary>
        /// Both arrays have three slots indexed by team number minus one, so OnDragEnd only works
        /// with team numbers 1 to 3.
        /// </summary>
        GameObject[] teamArray = new GameObject[3];
        GrappleReadyTeamController[] items = new GrappleReadyTeamController[3];
        BJLanguageTextPair mAdjustBtnText;
        UILabel vsBtnLab;
        UIComponent mRoot;

        /// <summary>
        /// The panel is created and bound first; Init then needs the opponent JSON, which must hold
        /// name, level, fightingInfo, societyName, battleCombat and enemyKey.
        /// </summary>
        public static GrappleFightReadyController Create(JsonValue json)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            GrappleFightReadyController controller = BaseBehavior.GetControllerObj<GrappleFightReadyController>(obj);
            controller.Init(json);
            return controller;
        }

        /// <summary>
        /// Looks up every control by name, wires the three buttons, and subscribes to the team drag
        /// event and the root's NextFrame event, which re-applies localized text.
        /// </summary>
        void InitModol()
        {
            mExitBtn = mBehavior.GetCtrl("exit_btn");
            mAdjustBtn = mBehavior.GetCtrl("adjust_btn");
            mChallegeBtn = mBehavior.GetCtrl("vs_btn");
            mRoot = mBehavior.GetComponent<UIComponent>();
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mAdjustBtn).onClick = OnAdjust;
            UIEventListener.Get(mChallegeBtn).onClick = OnSendChallege;

            mEnerySpriteParent = mBehavior.GetCtrl("enemySprite_parent");
            mEnerySpriteItem = mBehavior.GetCtrl("enemySprite_item");
            mOppentNameLab = mBehavior.GetLabel("enemyName_lab");
            mOppentLevelLab = mBehavior.GetLabel("enemyLevel_lab");
            mOppentScoreLab = mBehavior.GetLabel("enemyScore_lab");
            mOppentScoreValLab = mBehavior.GetLabel("score_val_lab");
            mOppentGuildLab = mBehavior.GetLabel("guild_val_lab");
            mOppentPowerLab = mBehavior.GetLabel("power_val_lab");
            mOppentPowerLab1 = mBehavior.GetLabel("power_val_lab1");
            myPowerLab = mBehavior.GetLabel("myPower_val_lab");
            myPowerLab1 = mBehavior.GetLabel("myPower_val_lab1");
            teamGrid = mBehavior.GetGrid("team_grid");
            buffIcon = mBehavior.GetSprite("myBuff_icon");
            buffName = mBehavior.GetLabel("myBuff_lab");

            dragTitleText = mBehavior.GetTextPair("adjust_lab");
            enemyEidolonText = mBehavior.GetTextPair("enemySprits_lab");
            enemyEidolonText1 = mBehavior.GetLabel("enemySprits_lab1");
            totleCombat = mBehavior.GetLabel("enemyPower_lab");
            guildText = mBehavior.GetLabel("enemyGuild_lab");
            titleText = mBehavior.GetLabel("title_lab");
            myPowerText = mBehavior.GetLabel("myPower_lab");

            mAdjustBtnText = mBehavior.GetTextPair("adjust_team_btn_label");
            vsBtnLab = mBehavior.GetLabel("vs_btn_lab");

            // The countdown value starts at "60" to match the 60 seconds Init adds to the current
            // time.
            countDownLab = mBehavior.GetLabel("countDownLab");
            countDownValLab = mBehavior.GetLabel("countDownValLab");

            countDownLab.text = LanguageManager.GetInstance().GetText("snap_up_act_time");
            countDownValLab.text = "60";

            // Registered for the life of the panel; OnDestroy removes this same handler.
            EventNotificationCenter.GetInstance().AddListener<int, int>("grapple_team_drag_event", OnDragEnd);
            mRoot.AddEventListener("NextFrame", NextFrame, mBehavior.GetInstanceID().ToString());
        }

        private void NextFrame(GameObject go)
        {
            RefreshText();
        }

        /// <summary>
        /// enemyEidolonText1 copies the label text only after enemyEidolonText.Refresh, so the two
        /// labels show the same string.
        /// </summary>
        void RefreshText()
        {
            dragTitleText.Refresh();
            enemyEidolonText.Refresh();
            enemyEidolonText1.text = enemyEidolonText.label.text;
            totleCombat.text = LanguageManager.GetInstance().GetText("grapple_totle_power_text");
            guildText.text = LanguageManager.GetInstance().GetText("player_societyLordLabel");
            titleText.text = LanguageManager.GetInstance().GetText("eidolon_grapple_title");
            myPowerText.text = LanguageManager.GetInstance().GetText("grapple_my_power_text");
            mAdjustBtnText.Refresh();
            vsBtnLab.text = LanguageManager.GetInstance().GetText("grapple_battle_challege");
        }

        JsonValue targetJson;
        JsonValue rewardJson;

        /// <summary>
        /// dragId and touchId are 1-based team numbers. Example: dropping team 1 on team 3
        /// renumbers slot 0 as 3 and slot 2 as 1, then swaps the two slots, so items[0] now holds
        /// the team labelled 1.
        /// </summary>
        void OnDragEnd(int dragId, int touchId)
        {
            items[dragId - 1].RefreshItem(touchId);
            items[touchId - 1].RefreshItem(dragId);

            GrappleReadyTeamController item = items[dragId - 1];
            items[dragId - 1] = items[touchId - 1];
            items[touchId - 1] = item;
            teamGrid.repositionNow = true;

            // The array follows slot order, so the server receives the teams in their new order 1,
            // 2, 3.
            JsonValue jsonArray = JsonValue.Array();

            for (int i = 0; i < items.Length; ++i)
            {
                jsonArray.Add(items[i].GetAttackTeamJson());
            }

            ChangeTeam(jsonArray);

        }

        /// <summary>
        /// Resends the current buffs and dragon id from GrappleInfo unchanged, so the request
        /// alters only the team order.
        /// </summary>
        void ChangeTeam(JsonValue jsonArray)
        {
            GrappleInfo grappleInfo = EidolonGrappleManager.GetInstance().GetGrappleInfo();
            SocketNetCommand command = new SocketNetCommand(NetProtocol.GRAPPLE_EM_BATTLE, ChangeSucess);
            command.AddField("teams", jsonArray);
            command.AddField("buffIds", GetBuffIdsJson(grappleInfo.GetAttackBuffs()));
            command.AddField("dragonId", grappleInfo.GetAttackDragonId());
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Copies the list into a JSON array in the same order; an empty list gives an empty array.
        /// </summary>
        JsonValue GetBuffIdsJson(List<int> buffs)
        {
            JsonValue json = JsonValue.Array();

            for (int i = 0; i < buffs.Count; ++i)
            {
                json.Add(buffs[i]);
            }

            return json;
        }

        /// <summary>
        /// Replaces the teams, dragon id, buffs and member info in GrappleInfo with the server's
        /// reply, so later readers see the confirmed order.
        /// </summary>
        void ChangeSucess(JsonValue json)
        {
            GrappleInfo grappleInfo = EidolonGrappleManager.GetInstance().GetGrappleInfo();
            grappleInfo.InitFightingInfo(json.Get("eidolonFightingInfo"));
        }

        /// <summary>
        /// Must be called when the panel goes away, or the drag listener keeps pointing at this
        /// instance.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int, int>("grapple_team_drag_event", OnDragEnd);
        }

        /// <summary>
        /// targetJson is kept for the challenge request, ToJson and BattleSuccess. A negative score
        /// is shown as 0, and the opponent's power goes to both power labels.
        /// </summary>
        void Init(JsonValue json)
        {
            targetJson = json;
            mOppentNameLab.text = json.Get("name").GetString();
            mOppentLevelLab.text = json.Get("level").GetInt().ToString();
            mOppentScoreLab.text = LanguageManager.GetInstance().GetText("GrapplePlayerPointLab");
            int score = json.Get("fightingInfo").Get("score").GetInt();
            score = score >= 0 ? score : 0;
            mOppentScoreValLab.text = score.ToString();

            mOppentGuildLab.text = json.Get("societyName").GetString();

            int oppoentPower = json.Get("battleCombat").GetInt();
            mOppentPowerLab.text = mOppentPowerLab1.text = oppoentPower.ToString();
           
            // The same fightingInfo object holds both attackTeams and memberInfoJo, which
            // RefrenceOppentTeam reads.
            JsonValue teamsJson = json.Get("fightingInfo");
            RefrenceOppentTeam(teamsJson);

            RefreshMyTeamInfo(); 

            // The deadline is the current game time plus 60, which RefreshTimeShow treats as
            // seconds.
            mBehavior.StartCoroutine(RefreshTimeShow(GameManager.GetInstance().GetCurrentTime() + 60));
        }

        /// <summary>
        /// Rebuilds all three team controllers from team_1 to team_3 and sums their powers from
        /// zero, so it can run again when the adjust panel calls it back. Example: powers 1200, 900
        /// and 0 show 2100 on both labels.
        /// </summary>
        void RefreshMyTeamInfo()
        {
            int power = 0;

            for (int i = 0; i < teamArray.Length; ++i)
            {
                teamArray[i] = mBehavior.GetCtrl("team_" + (i + 1));
                items[i] = BaseBehavior.GetControllerObj<GrappleReadyTeamController>(teamArray[i]);
                items[i].Init(i + 1);
                power += items[i].GetTeamPower();
            }

            myPowerLab.text = power.ToString();
            myPowerLab1.text = power.ToString();
        }

        /// <summary>
        /// Flattens the opponent's attack teams into one list, skipping ids of 0 and members whose
        /// icon is below 70000. It sorts the list by icon ascending and clones the template once
        /// per member. Example: ids [[5,0],[8]] with icons 70010 and 60000 yield one entry.
        /// </summary>
        private void RefrenceOppentTeam(JsonValue json)
        {
            JsonValue jo = json.Get("attackTeams");
            List<MemberInfo> infoList = new List<MemberInfo>();
            for (int i = 0; i < jo.GetLength(); ++i)
            {
                for (int j = 0; j < jo.Get(i).GetLength(); j++)
                {
                    int itemId = jo.Get(i).Get(j).GetInt();
                    if(itemId == 0)
                    {
                        continue;
                    }
                   
                    // The id is used as a string key into memberInfoJo, so an id missing from that
                    // object would have no icon to read.
                    int icon = json.Get("memberInfoJo").Get(itemId.ToString()).Get("icon").GetInt();

                    if(icon < 70000)
                    {
                        continue;
                    }

                    int star = json.Get("memberInfoJo").Get(itemId.ToString()).Get("star").GetInt();


                    MemberInfo star1 = new MemberInfo(icon, star);
                    infoList.Add(star1);
                }
            }

            infoList.Sort((MemberInfo a, MemberInfo b) =>
            {
                if(a.iconId < b.iconId)
                {
                    return -1;
                }
                else if(a.iconId > b.iconId)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            });

            for (int i = 0; i < infoList.Count; ++i)
            {
                GrappleFightReadyItemController controller = GrappleFightReadyItemController.Create(mEnerySpriteParent
                    , mEnerySpriteItem
                    , infoList[i].iconId
                    , infoList[i].starId);
            }

            // The template stays in the grid's parent, so it is hidden after cloning and the grid
            // then lays out only the clones.
            mEnerySpriteItem.SetActive(false);
            mEnerySpriteParent.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Also called with a null argument when the countdown runs out; the only data sent is the
        /// opponent's enemyKey.
        /// </summary>
        private void OnSendChallege(GameObject go)
        {
            SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.GRAPPLE_BATTLE_START, BattleSuccess);
            command.AddField("enemyKey", targetJson.Get("enemyKey").GetString());
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// An isWin value of 0 broadcasts the lost event before rewards are processed. The result,
        /// target data and battle parameters are stored in EidolonGrappleManager, which
        /// GrappleRoundsController then reads.
        /// </summary>
        private void BattleSuccess(JsonValue json)
        {
            int isWin = json.Get("isWin").GetInt();
            if(isWin == 0)
            {
                EventNotificationCenter.GetInstance().Broadcast("grapple_battle_lost_event");
            }
            RewardInfo info = new RewardInfo(json);
            // rewardJson must be set before ToJson runs inside SetTargetInfo below, so the saved
            // target carries this battle's rewardInfo.
            rewardJson = json.Get("rewardInfo");
            RewardManager.GetInstance().ProcessCurrency(info, false, false);
            JsonValue battleParams = json.Get("battleParams");

            int rank = json.Get("rank").GetInt();
            int battleCount = json.Get("battleTimes").GetInt();
            int addScore = json.Get("winAddScoreByStreaking").GetInt();
            int winAddScore = json.Get("winAddScore").GetInt();
            int loseCostScore = json.Get("loseCostScore").GetInt();

            EidolonGrappleManager controller = EidolonGrappleManager.GetInstance();
            controller.SetResultJson(json.Get("isWinJa"));
            controller.SetTargetInfo(ToJson());
            controller.SetIsRecordMode(false);
            controller.SetIsRever(false);
            controller.SetBattleParams(battleParams);


            // Only the first entry of battleParams is passed on. The player's score comes from
            // GrappleInfo, which clamps it at 0, while the opponent's score is read raw from
            // targetJson.
            GrappleBattleSceneHandler.Wrap(battleParams.Get(0),
                isWin,
                false,
                controller.GetGrappleInfo().GetScore(),
                targetJson.Get("fightingInfo").Get("score").GetInt(),
                addScore,
                winAddScore,
                loseCostScore, targetJson);

            string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.grappleBattle, battleParams.Get(0));
            BattlePlayerScene battleScene = new BattlePlayerScene(battleParams.Get(0), sceneName);
            battleScene.Init(sceneName, true);
            // The current scene is recorded as the one to go back to after the battle.
            battleScene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            battleScene.SetBackUIState(SceneBackUIState.storeContent);

            // Round 1 is shown first; the rounds panel loads this scene itself after its delay.
            GrappleRoundsController.Create(battleScene, 1);

            // The panel closes only after the battle scene has been handed off.
            OnExit(null);
        }

        /// <summary>
        /// Wraps the opponent JSON as defendJson and the player's side as attackJson. The
        /// attackVip, attackName, attackBuffId, attackMemberInfoJ and attackTeam keys are the ones
        /// GrappleRoundsController.RefreshUI reads back.
        /// </summary>
        private JsonValue ToJson()
        {
            JsonValue json = new JsonValue();
            json.Add("attackVip", VipManager.GetInstance().GetVipLevel());
            json.Add("attackName", PlayerInfo.GetInstance().GetName());
            json.Add("attackIcon", PlayerInfo.GetInstance().GetIcon());

            GrappleInfo info = EidolonGrappleManager.GetInstance().GetGrappleInfo();
            json.Add("attackBuffId", info.GetAttackBuffsJson());
            json.Add("attackMemberInfoJ", info.GetMemberInfoJson());
            json.Add("attackTeam", info.GetAttackTeam());

            JsonValue saveJson = new JsonValue();
            saveJson.Add("defendJson", targetJson);
            saveJson.Add("attackJson", json);
            saveJson.Add("rewardInfo", rewardJson);

            return saveJson;
        }

        /// <summary>
        /// Passing RefreshMyTeamInfo as the delegate lets the adjust panel rebuild the three teams
        /// and the power total here.
        /// </summary>
        private void OnAdjust(GameObject go)
        {
            GrappleAdjustController controller = GrappleAdjustController.Create();
            controller.SetDelegate(RefreshMyTeamInfo);
        }


        /// <summary>
        /// Ignores its argument, so code callers pass null.
        /// </summary>
        void OnExit(GameObject go)
        {
            mRoot.End();
        }

        UILabel countDownLab;
        UILabel countDownValLab;
        /// <summary>
        /// Each frame it computes the time left; once that reaches zero or less it waits 0.2
        /// seconds, sends the challenge once and ends. Only the seconds part of a DateTime is
        /// shown: 45 left shows "45", while 75 left would show "15".
        /// </summary>
        private IEnumerator<WaitForSeconds> RefreshTimeShow(long time)
        {

            while (true)
            {
                mTime = float.Parse((time - GameManager.GetInstance().GetCurrentTime()).ToString());
                if (mTime <= 0)
                {
                    yield return new WaitForSeconds(0.2f);
                    OnSendChallege(null);
                    yield break;
                }

                DateTime dateTime = new DateTime(0);
                dateTime = dateTime.AddSeconds(mTime);
                string strTime = String.Empty;
                strTime = dateTime.Second.ToString();
                DateTime dtNow = DateTime.Now;
                countDownValLab.text = strTime;
                GlobalConfig.GetInstance().DecTime(UnityEngine.Time.deltaTime, mTime);
                // Yielding null resumes on the next frame, so the label and DecTime update once
                // per frame.
                yield return null;

            }

        }

        /// <summary>
        /// Pairs an icon id with a star count so the opponent's members can be sorted by icon
        /// before their items are created.
        /// </summary>
        private class MemberInfo
        {
            public int iconId;
            public int starId;

            public MemberInfo(int icon, int star)
            {
                iconId = icon;
                starId = star;
            }
        }
    }
}
