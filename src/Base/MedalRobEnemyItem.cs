/*
 * Controls one row in a medal-piece pillage target list, filled by Init from a server JSON entry.
 * A gpId containing "ornament_pillage_pc_" marks an NPC target, which gets the multi-rob button
 * and the NPC rate; other targets get the player rate and no multi-rob button. A single rob sends
 * pillageNum 1, and its reply updates MedalManager's counters and loads a battle scene; a
 * multi-rob sends the same command with up to 5 and opens QuickBattleController. Each single rob
 * registers a "rob_once_more" listener that "battle_finish_enter" removes, and the owner must call
 * RemoveEventListener to drop the latter.
 */
namespace Base {
    using System;
    using UnityEngine;

    public class MedalRobEnemyItem {
        private string targetGpId;
        private UISprite icon;
        private LSharpBehavior mBehavior;
        private UILabel vipLevelLab;
        private UILabel name;
        private UILabel battleCombatValue;
        private UILabel level;
        private GameObject robBtnObj;
        private GameObject robManyTimeBtnObj;
        private GameObject getRate;
        private UILabel veryHighRate;
        private UILabel highRate;
        private UILabel normalRate;
        private UILabel lowRate;
        private UILabel battleCombatTxt;
        private UILabel robBtnLabel;
        private UILabel robManyTimeBtnLabel;
        /// <summary>
        /// Called after every successful rob reply, before any scene or result panel opens; it may
        /// be null.
        /// </summary>
        private SystemDelegate.VoidDelegate CallBack_;
        /// <summary>
        /// Invoked with null by ExitPanel, which the quick-battle result panel uses as its exit
        /// handler.
        /// </summary>
        private SystemDelegate.GoDelegate CloseCallBack_;

        public MedalRobEnemyItem(LSharpBehavior behavior) {
            this.mBehavior = behavior;
            this.vipLevelLab = this.mBehavior.GetLabel("vip_level");
            this.name = this.mBehavior.GetLabel("name");
            this.battleCombatTxt = this.mBehavior.GetLabel("battle_combat_txt");
            this.battleCombatValue = this.mBehavior.GetLabel("battle_combat_value");
            this.level = this.mBehavior.GetLabel("Lv");
            this.veryHighRate = this.mBehavior.GetLabel("veryHigh");
            this.highRate = this.mBehavior.GetLabel("high");
            this.normalRate = this.mBehavior.GetLabel("normal");
            this.lowRate = this.mBehavior.GetLabel("low");
            this.robBtnObj = this.mBehavior.GetCtrl("RobBtn");
            this.robManyTimeBtnObj = this.mBehavior.GetCtrl("RobManyTimeBtn");
            this.robBtnLabel = this.mBehavior.GetLabel("RobBtnLabel");
            this.robManyTimeBtnLabel = this.mBehavior.GetLabel("RobManyTimeBtnLabel");
            this.icon = this.mBehavior.GetSprite("icon_Spr");
            this.getRate = this.mBehavior.GetCtrl("GetRate");
            UIEventListener.Get(this.robBtnObj).onClick = new UIEventListener.VoidDelegate(this.OnRob);
            UIEventListener.Get(this.robManyTimeBtnObj).onClick = new UIEventListener.VoidDelegate(this.OnRobManyTimes);
            // Registered for the object's lifetime; only RemoveEventListener takes it off again.
            EventNotificationCenter.GetInstance().AddListener("battle_finish_enter", new EventNotificationCenter.Callback(this.RemoveListener));
        }

        private void ExitPanel(GameObject go) {
            if (this.CloseCallBack_ != null) {
                this.CloseCallBack_(null);
            }
        }

        public static MedalRobEnemyItem Create(GameObject prefab, GameObject parent, JsonValue json, SystemDelegate.VoidDelegate CallBack, int index, SystemDelegate.GoDelegate CloseCallBack) {
            GameObject itemObj = UnityEngine.Object.Instantiate(prefab);
            itemObj.SetActive(true);
            NGUIUtility.SetParent(itemObj, parent);
            MedalRobEnemyItem controllerObj = BaseBehavior.GetControllerObj<MedalRobEnemyItem>(itemObj);
            // The GameObject is named by its list index, e.g. index 3 gives "3".
            itemObj.name = index + string.Empty;
            controllerObj.Init(json, CallBack, CloseCallBack);
            return controllerObj;
        }

        private void Init(JsonValue json, SystemDelegate.VoidDelegate CallBack, SystemDelegate.GoDelegate CloseCallBack) {
            this.CallBack_ = CallBack;
            this.CloseCallBack_ = CloseCallBack;
            this.targetGpId = json.Get("gpId").GetString();
            this.vipLevelLab.text = string.Format(LanguageManager.GetInstance().GetText("base_vip_hui_yuan_label"), json.Get("vipLevel").GetInt());
            this.name.text = json.Get("name").GetString();
            this.battleCombatTxt.text = LanguageManager.GetInstance().GetText("arena_rightcombatpower_text");
            this.battleCombatValue.text = json.Get("battleCombat").GetInt().ToString();
            this.level.text = json.Get("level").GetString();
            int ornamentPillagerRate = -1;
            // The gpId substring decides NPC versus player for the whole row: it picks the rate
            // config here, and in OnRob it skips the avoid-war confirmation.
            if (this.targetGpId.Contains("ornament_pillage_pc_")) {
                this.robManyTimeBtnObj.SetActive(true);
                ornamentPillagerRate = GlobalConfig.GetInstance().GetOrnamentPillagerRate(MedalManager.GetInstance().GetMedalConfig().GetNpcPillageRate());
            } else {
                this.robManyTimeBtnObj.SetActive(false);
                ornamentPillagerRate = GlobalConfig.GetInstance().GetOrnamentPillagerRate(MedalManager.GetInstance().GetMedalConfig().GetPlayerPillageRate());
            }
            // Exactly one child of getRate is shown, the one whose index equals the rate value,
            // and a value outside 0..childCount-1 hides them all. For example, with four children
            // and a rate of 2, only the third child stays active.
            for (int i = 0; i < this.getRate.transform.childCount; i++) {
                if (i == ornamentPillagerRate) {
                    this.getRate.transform.GetChild(i).gameObject.SetActive(true);
                } else {
                    this.getRate.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            NGUIUtility.SetAtlas("player_icons_atlas", this.icon.transform, json.Get("icon").GetString());
            this.robBtnLabel.text = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_rob_btn.ToString());
            this.robManyTimeBtnLabel.text = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_rob_many_time_btn.ToString());
            this.veryHighRate.text = LanguageManager.GetInstance().GetText("ornament_pillage_very_high_rate");
            this.highRate.text = LanguageManager.GetInstance().GetText("ornament_pillage_high_rate");
            this.normalRate.text = LanguageManager.GetInstance().GetText("ornament_pillage_normal_rate");
            this.lowRate.text = LanguageManager.GetInstance().GetText("ornament_pillage_low_rate");
        }

        private void OnCallRob() {
            // Added again on every call, including repeats from OnceMoreRob; it is removed when
            // "battle_finish_enter" fires.
            EventNotificationCenter.GetInstance().AddListener("rob_once_more", new EventNotificationCenter.Callback(this.OnceMoreRob));
            SocketNetCommand command = new SocketNetCommand(0x746e, new SystemDelegate.NetDelegate(this.RobOver), MedalErrorCode.OnFail);
            command.AddField("targetGpId", this.targetGpId);
            command.AddField("ornamentId", MedalManager.GetInstance().GetMedalConfig().GetId());
            command.AddField("pieceId", MedalManager.GetInstance().GetCurPieceId());
            // Same command as OnRobManyTimes; only the pillageNum and the reply handler differ.
            command.AddField("pillageNum", 1);
            SocketManager.GetInstance().Send(command);
        }

        private void OnceMoreRob() {
            // The broadcast reports whether a pillage is still available before the check, so the
            // listener learns the outcome whether or not a new request is sent.
            EventNotificationCenter.GetInstance().Broadcast<bool>("rob_once_more_callback", MedalManager.GetInstance().HasPillageTime());
            if (!MedalManager.GetInstance().HasPillageTime()) {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("ornament_piece_pillage_count_no_enough"), true);
            } else {
                this.OnCallRob();
            }
        }

        private void OnRob(GameObject go) {
            if (!MedalManager.GetInstance().HasPillageTime()) {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("ornament_piece_pillage_count_no_enough"), true);
            } else if ((MedalManager.GetInstance().GetOrnamentPillageAvoidWarTime() > 0L) && !this.targetGpId.Contains("ornament_pillage_pc_")) {
                TalraTo.ConfirmDlg.CreateConfirm(new UIEventListener.VoidDelegate(this.OnCallRob), null, LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_pillage_remove_avoid_war.ToString()));
            } else {
                this.OnCallRob();
            }
        }

        /// <summary>
        /// Overload matching the confirm dialog's click delegate; it ignores the GameObject.
        /// </summary>
        private void OnCallRob(GameObject go) {
            this.OnCallRob();
        }

        private void OnRobManyTimes(GameObject go) {
            // Caps the batch at 5: an available count of 3 sends 3, 8 sends 5, and 0 or less shows
            // a tip without sending a request.
            int ornamentPillageAvailableCount = 5;
            if (MedalManager.GetInstance().GetOrnamentPillageAvailableCount() < 5) {
                ornamentPillageAvailableCount = MedalManager.GetInstance().GetOrnamentPillageAvailableCount();
            }
            if (ornamentPillageAvailableCount <= 0) {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("pillage_medal_count_no_enough"), true);
            } else {
                SocketNetCommand command = new SocketNetCommand(0x746e, new SystemDelegate.NetDelegate(this.RobManyTimesOver), MedalErrorCode.OnFail);
                command.AddField("targetGpId", this.targetGpId);
                command.AddField("ornamentId", MedalManager.GetInstance().GetMedalConfig().GetId());
                command.AddField("pieceId", MedalManager.GetInstance().GetCurPieceId());
                command.AddField("pillageNum", ornamentPillageAvailableCount);
                SocketManager.GetInstance().Send(command);
            }
        }

        private void RemoveListener() {
            EventNotificationCenter.GetInstance().RemoveListener("rob_once_more", new EventNotificationCenter.Callback(this.OnceMoreRob));
        }

        /// <summary>
        /// Must be called by the owner when the row is discarded, since nothing else in this class
        /// removes the constructor's listener.
        /// </summary>
        public void RemoveEventListener() {
            EventNotificationCenter.GetInstance().RemoveListener("battle_finish_enter", new EventNotificationCenter.Callback(this.RemoveListener));
        }

        private void RobManyTimesOver(JsonValue json) {
            // The server reports how many robs actually ran, and that count, not the requested
            // one, is added to the local pillage count and passed to the result panel.
            int realPillageNum = json.Get("realPillageNum").GetInt();
            MedalManager.GetInstance().SetOrnamentPillageAvailableCount(json.Get("ornamentPillageAvailableCount").GetInt());
            MedalManager.GetInstance().SetOrnamentPillageRecoverTime(json.Get("ornamentPillageRecoverTime").GetLong());
            MedalManager.GetInstance().AddOrnamentPillageCount(realPillageNum);
            if (this.CallBack_ != null) {
                this.CallBack_();
            }
            QuickBattleController controller = QuickBattleController.Create(json, 0, realPillageNum, 5, false);
            // The result panel's again button re-enters OnRobManyTimes, which recomputes the cap
            // from the counters just updated. Its exit button reaches CloseCallBack_ through
            // ExitPanel.
            controller.SetDelegate(new SystemDelegate.GoDelegate(this.OnRobManyTimes), new UIEventListener.VoidDelegate(this.ExitPanel));
        }

        private void RobOver(JsonValue json) {
            RewardManager.GetInstance().ProcessCurrency(json, false, false);
            MedalManager.GetInstance().SetOrnamentPillageAvailableCount(json.Get("ornamentPillageAvailableCount").GetInt());
            MedalManager.GetInstance().SetOrnamentPillageRecoverTime(json.Get("ornamentPillageRecoverTime").GetLong());
            // All counters are updated from the reply before the callback and the scene change, so
            // the list sees current values.
            MedalManager.GetInstance().SetOrnamentPillageAvoidWarTime(json.Get("avoidWarTime").GetLong());
            // Any value above 0 counts as a first pillage.
            GlobalConfig.GetInstance().isFirstPillage = json.Get("isFirstPillage").GetInt() > 0;
            JsonValue jv = json.Get("battleParam");
            int win = json.Get("isWin").GetInt();
            JsonValue rewardInfo = json.Get("rewardInfo");
            MedalManager.GetInstance().AddOrnamentPillageCount(1);
            if (this.CallBack_ != null) {
                this.CallBack_();
            }
            JsonValue addOrnamentPieces = json.Get("addOrnamentPieces");
            // Only a non-empty addOrnamentPieces array advances MedalManager's current piece via
            // AddCurPiece.
            if (addOrnamentPieces.GetLength() > 0) {
                MedalManager.GetInstance().AddCurPiece();
            }
            // The battle data is wrapped with the outcome and rewards before the scene is built
            // from it. The scene records the current scene as its return target and storeContent
            // as the UI state to restore.
            MedalBattleSceneHandler.Wrap(jv, win, rewardInfo, addOrnamentPieces);
            BattlePlayerScene scene = new BattlePlayerScene(jv, BattleSceneFactory.GetSceneName(TBBattleType.medalPillageBattle, jv));
            scene.Init();
            scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            scene.SetBackUIState(SceneBackUIState.storeContent);
            HTSceneManager.GetInstance().LoadScene(scene);
        }
    }
}
