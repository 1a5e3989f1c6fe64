/*
 * Runs the main medal panel: the list of owned medals, the fragments of the selected medal,
 * composing, buying rob attempts and buying protection from attack. The selected medal lives in
 * MedalManager. Clicking a medal or finishing a compose reloads fragments from the server, and
 * that reply also stores the pillage count and recover time. Clicking a fragment opens the enemy
 * picker with Refresh as its close callback. A one-second timer drives the protection and recovery
 * countdowns, while isCompose blocks most buttons during a compose request and its effects.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

namespace Base
{
    public class MedalController
    {
        UILabel titleLabel;
        private const string GUI_PATH = "MedalPanel";
        /// <summary>
        /// Item id checked in the knapsack before the add-attempts dialog is offered.
        /// </summary>
        private const int ADD_PILLAGE_COUNT_ITEM_ID = 3034;
        /// <summary>
        /// Item whose held count is compared with the protection cost and shown in the currency
        /// bar.
        /// </summary>
        private const int GOLD_ITEM_ID = 1002;
        private StoreType storeType_ = StoreType.MaxCount;

        private GameObject medalItemPrefab;

        private GameObject medalItemParent;

        private GameObject medalMaterialItemPrefab;

        private GameObject medalRobEnemyItemPrefab;

        private GameObject medalRobEnemyItemParent;

        private GameObject helpBtnObj;

        private GameObject composeBtnObj;

        private GameObject avoidWarBtnObj;

        private GameObject addTimeBtnObj;

        private Transform materialTrans;

        /// <summary>
        /// Set when a compose request is sent, and cleared on failure or after the result appears.
        /// While it is set, help, protection, add-attempts and medal clicks do nothing; fragment
        /// clicks are not blocked.
        /// </summary>
        private bool isCompose = false;

        private Timer mTimer;

        /// <summary>
        /// Deadline reread from MedalManager on every tick and compared with the game's current
        /// time.
        /// </summary>
        private long avoidWarTime;

        /// <summary>
        /// Recovery deadline, likewise reread from MedalManager on every tick.
        /// </summary>
        private long recoveryPillageCountTime;

        private LSharpBehavior mBehavior;

        private List<MedalConfig> allMedalList_ = new List<MedalConfig>();

        /// <summary>
        /// One entry per piece of the current medal from the last fragment reply, including pieces
        /// with a zero count; the number of entries picks the layout group in InitMaterial.
        /// </summary>
        private List<KnapsackItem> pieces = new List<KnapsackItem>();

        /// <summary>
        /// Items built by InitMaterial; ComposeOver plays the compose effect on each one.
        /// </summary>
        private List<MedalMaterialItem> materials = new List<MedalMaterialItem>();

        /// <summary>
        /// Filled from the first owned medal only while it is still null; the selection the panel
        /// actually uses is the one held in MedalManager.
        /// </summary>
        private MedalConfig CurConfig;

        private UILabel composeLabel;

        private GameObject effect_bao;

        private GameObject effect_fazhen;

        private UILabel restTimeTxt; //剩余掠夺次数

        private UILabel restTimeValue;

        private UILabel robTimeAddExplain;

        private UILabel medalRobTimeExplain;

        private UILabel protectFromBattleCost;

        private UILabel protectFromBattleCostValue;

        private UILabel protectFromBattleBtnLabel;

        private UILabel protectFromBattleTime;

        private UILabel protectFromBattleValue;

        private UISprite targetMedalIcon;

        private CurrencyShowController mCurrencyShowController;
        private GameObject mCurrencyPos;

        /// <summary>
        /// Order matters: the currency bar is built first, then Init loads medals and fragments,
        /// then the panel is marked ready for the guide.
        /// </summary>
        public MedalController(LSharpBehavior behavior)
        {
            mBehavior=behavior;
            titleLabel = mBehavior.GetLabel("TitleLab");
            composeLabel = mBehavior.GetLabel("compose_btn_label");
            medalItemPrefab = mBehavior.GetCtrl("medal_item");
            medalItemParent = mBehavior.GetCtrl("MedalItemGrid");
            helpBtnObj = mBehavior.GetCtrl("HelpBtn");
            composeBtnObj = mBehavior.GetCtrl("compose_btn");
            materialTrans = mBehavior.GetCtrl("material_trans").transform;
            medalMaterialItemPrefab = mBehavior.GetCtrl("medal_material_item");

            restTimeTxt = mBehavior.GetLabel("rest_time_label");
            restTimeValue = mBehavior.GetLabel("rest_time_value");
            robTimeAddExplain = mBehavior.GetLabel("rob_time_add_explain");
            medalRobTimeExplain = mBehavior.GetLabel("medal_rob_time_explain");
            protectFromBattleCost = mBehavior.GetLabel("protect_from_battle_cost");
            protectFromBattleCostValue = mBehavior.GetLabel("protect_from_battle_cost_value");
            protectFromBattleBtnLabel = mBehavior.GetLabel("protect_from_battle_btn_label");
            protectFromBattleTime = mBehavior.GetLabel("protect_from_battle_time");
            protectFromBattleValue = mBehavior.GetLabel("protect_from_battle_value");
            avoidWarBtnObj = mBehavior.GetCtrl("protect_from_battle_btn");
            addTimeBtnObj = mBehavior.GetCtrl("add_time_btn");
            effect_bao = mBehavior.GetCtrl("material_trans_effect_bao");
            effect_fazhen = mBehavior.GetCtrl("material_trans_effect_1");
            targetMedalIcon = mBehavior.GetSprite("targetMedalIcon");
            mCurrencyPos = mBehavior.GetCtrl("MoneyObj");
            UIEventListener.Get(helpBtnObj).onClick = OnHelp;
            UIEventListener.Get(composeBtnObj).onClick = OnCompose;

            UIEventListener.Get(avoidWarBtnObj).onClick = OnOpenAvoidWar; //开启免争功能
            UIEventListener.Get(addTimeBtnObj).onClick = OnAddTime;   //增加次数
            RefreshCurrencyUI();
            Init();
            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        /// <summary>
        /// Only instantiates the panel; all setup runs in the constructor.
        /// </summary>
        public static MedalController Create()
        {
            GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            MedalController controller = BaseBehavior.GetControllerObj<MedalController>(gameObject);

            return controller;
        }

        private void Init()
        {
            // InitMedals must run first, because it stores the current config in MedalManager that
            // LoadMedalMaterial reads.
            InitMedals();

            LoadMedalMaterial();

            InitTimeTick();

            titleLabel.text = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_rob_title.ToString());
            composeLabel.text = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_compose_btn.ToString());
            // The placeholders get the end time first, then the begin time, each as two-digit hour
            // and minute, so hour 9 and minute 5 give 09:05.
            medalRobTimeExplain.text = string.Format(LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_rob_time_explain.ToString()), GlobalConfig.GetInstance().ornamentPillageEndHour.ToString("D2") + ":" + GlobalConfig.GetInstance().ornamentPillageEndMin.ToString("D2"), GlobalConfig.GetInstance().ornamentPillageBeginHour.ToString("D2") + ":" + GlobalConfig.GetInstance().ornamentPillageBeginMin.ToString("D2"));
            protectFromBattleCost.text = LanguageManager.GetInstance().GetText("rebirth_cost_lab");
            // Shows only the number part of the configured protection cost.
            protectFromBattleCostValue.text = GlobalConfig.GetInstance().GetOrnamentPillageAvoidWarCost().GetNum().ToString();
            protectFromBattleBtnLabel.text = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_open_avoid_war_btn.ToString());
            protectFromBattleTime.text = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_avoid_war_rest_time.ToString());
            restTimeTxt.text = LanguageManager.GetInstance().GetText("rob_down_fight_label");
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_click_created_prefab");
        }

        //初始化券章列表
        private void InitMedals()
        {
            // The list must not be empty, since its first entry is read directly.
            allMedalList_ = MedalManager.GetInstance().GetOwnMedalConfig();
            if (CurConfig == null)
            {
                CurConfig = allMedalList_[0];
            }
            BJUtility.ClearChild(medalItemParent);
            // Each rebuild makes the first owned medal current again, so after a compose that uses
            // up the pieces the selection returns to the top of the list.
            bool isFirst = true;
            foreach (MedalConfig medalConfig in allMedalList_)
            {
                if (isFirst)
                {
                    MedalManager.GetInstance().SetMedalConfig(medalConfig);
                    isFirst = false;
                }
                MedalItem.Create(medalItemPrefab, medalItemParent, medalConfig, OnClickMedalItem);
            }
            // Asks the grid to lay out the rebuilt items.
            medalItemParent.GetComponent<UIGrid>().repositionNow = true;
        }

        //加载选中的券章碎片
        private void LoadMedalMaterial()
        {
            // The target icon is set at once from the current config; the fragments arrive later
            // in OnLoadMaterialOver.
            NGUIUtility.SetSprite(MedalManager.GetInstance().GetMedalConfig().GetId().ToString(), targetMedalIcon.transform);
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_LOAD_ORNAMENT_FRAGMENT, OnLoadMaterialOver, MedalErrorCode.OnFail);
            command.AddField("ornamentId", MedalManager.GetInstance().GetMedalConfig().GetId());
            SocketManager.GetInstance().Send(command);
        }

        private void OnLoadMaterialOver(JsonValue json)
        {
            JsonValue jsonValue = json.Get("pieceInfo");
            // The local list and MedalManager's piece list are both rebuilt from scratch on every
            // reply.
            pieces.Clear();

            MedalManager.GetInstance().ClearPieceList();
            for (int i = 0; i < jsonValue.GetLength(); ++i)
            {
                int num = jsonValue.Get(i).Get("num").GetInt();
                int id = jsonValue.Get(i).Get("id").GetInt();
                // Only pieces actually held are registered in MedalManager, but every piece, even
                // one with a zero count, still gets a slot on screen.
                if (num > 0)
                {
                    MedalManager.GetInstance().AddPiece(id, num);
                }
                pieces.Add(KnapsackItem.Create(id, 1, num));
            }
            // The reply also carries the pillage count and recover time, so every fragment reload
            // refreshes the remaining-attempts label.
            MedalManager.GetInstance().SetOrnamentPillageAvailableCount(json.Get("ornamentPillageAvailableCount").GetInt());
            MedalManager.GetInstance().SetOrnamentPillageRecoverTime(json.Get("ornamentPillageRecoverTime").GetLong());
            restTimeValue.text = MedalManager.GetInstance().GetOrnamentPillageAvailableCount() + "/" + GlobalConfig.GetInstance().ornamentPillageMaxCount;
            InitMaterial();
        }

        private void InitMaterial()
        {
            // Empties every slot under every layout group before the new items are placed.
            for (int i = 0; i < materialTrans.childCount; ++i)
            {
                for (int j = 0; j < materialTrans.GetChild(i).childCount; ++j)
                {
                    foreach (Transform child in materialTrans.GetChild(i).GetChild(j))
                    {
                        GameObject.DestroyImmediate(child.gameObject);
                    }
                }
            }
            materials.Clear();
            for (int i = 0; i < pieces.Count; ++i)
            {
                // The layout group is picked by piece count: with 4 pieces the group at index 2 is
                // used, and piece i goes into its child i. Groups therefore start at a count of
                // two, and each group needs at least as many slots as pieces.
                materialTrans.GetChild(pieces.Count - 2).GetChild(i).gameObject.SetActive(true);
                materials.Add(MedalMaterialItem.Create(medalMaterialItemPrefab, materialTrans.GetChild(pieces.Count-2).GetChild(i).gameObject, pieces[i],OnClickPiece));
            }
        }

        /// <summary>
        /// Stores the clicked piece so the enemy picker can send it. Refresh is passed so that
        /// fragments, timers and currency reload when the picker closes.
        /// </summary>
        private void OnClickPiece(int pieceId)
        {
            MedalManager.GetInstance().SetCurPieceId(pieceId);
            MedalChooseEnemyController.Create(Refresh);
        }

        private void Refresh()
        {
            LoadMedalMaterial();
            InitTimeTick();
            RefreshCurrencyUI();
        }

        //合成
        private void Compose()
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_COMPOSE_ORNAMENT, ComposeOver, ComposeFail);
            command.AddField("ornamentId", MedalManager.GetInstance().GetMedalConfig().GetId());
            SocketManager.GetInstance().Send(command);
        }

        private void ComposeOver(JsonValue json)
        {
            // Applies currency changes, then adds the first returned ornament to the bag and
            // removes the used pieces in MedalManager.
            RewardManager.GetInstance().ProcessCurrency(json, false, false);
            JsonValue jsonValue = json.Get("addOrnaments").Get(0);
            MedalInfo medalInfo = new MedalInfo();
            medalInfo .Init(jsonValue);
            MedalManager.GetInstance().CostPieces();
            MedalManager.GetInstance().AddMedalInBag(medalInfo);

            // Both effects are switched on here; the circle effect goes off after the first wait,
            // and the burst effect goes off when the result appears.
            effect_fazhen.SetActive(true);
            foreach (MedalMaterialItem item in materials)
            {
                item.ComposeEffect();
            }
            PlayBaoEffect();
            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/runeeffect");
            // The tween moves the panel to where it already is, so it only waits two seconds
            // before ComposeAnimEnd; a further half-second wait follows before ShowResult.
            HOTween.To(mBehavior.transform, 2, new TweenParms().Prop("localPosition", mBehavior.transform.localPosition).OnComplete(ComposeAnimEnd));
        }

        private void ComposeFail(JsonValue json)
        {
            // Clearing the flag here lets the buttons work again after a failed request.
            isCompose = false;
            MedalErrorCode.OnFail(json);
        }

        private void PlayBaoEffect()
        {
            effect_bao.SetActive(true);
        }

        private void ComposeAnimEnd()
        {
            effect_fazhen.SetActive(false);
            HOTween.To(mBehavior.transform, 0.5f, new TweenParms().Prop("localPosition", mBehavior.transform.localPosition).OnComplete(ShowResult));
        }

        private void ShowResult()
        {
            // The flag is cleared only now, after both waits, so the buttons stay blocked while
            // the effects play.
            isCompose = false;
            effect_bao.SetActive(false);
            MedalComposeResultController.Create(MedalManager.GetInstance().GetMedalConfig().GetId());
            // When the pieces no longer suffice, the medal list is rebuilt as well and the first
            // medal becomes current; otherwise only the fragments reload.
            if (!MedalManager.GetInstance().isPiecesEnough())
            {
                InitMedals();
                LoadMedalMaterial();
            }
            else
            {
                LoadMedalMaterial();
            }
        }

        private void OnHelp(GameObject go)
        {
            if (!isCompose)
            {
                string title = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_help_title.ToString());
                string value = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_help_content.ToString());
                ArenaExplainController.Create(title, value);
            }
        }

        private void OnCompose(GameObject go)
        {
            if (!isCompose)
            {
                if (!MedalManager.GetInstance().isPiecesEnough())
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("ornament_piece_no_exist"), true);
                    return;
                }
                isCompose = true;
                Compose();
            }
        }

        //打开免被攻击
        private void OnOpenAvoidWar(GameObject go)
        {
            if (!isCompose)
            {
                // The protection time is divided by 3600 with integer division, so 28800 shows 8
                // and 5400 shows 1.
                CostDialogController costController = CostDialogController.Create(string.Format(LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_avoid_war_cost_tip.ToString()), GlobalConfig.GetInstance().ornamentPillageAvoidWarTime / 3600), GlobalConfig.GetInstance().GetOrnamentPillageAvoidWarCost().GetNum(), CallOpenAvoidWar,GlobalConfig.GetInstance().GetOrnamentPillageAvoidWarCost().GetItemType());
                costController.SetAutoClose(true);
            }
        }

        private void CallOpenAvoidWar(GameObject go)
        {
            // Checked locally before sending: if the cost exceeds the held count, a shortage tip
            // appears and no request goes out.
            if (GlobalConfig.GetInstance().GetOrnamentPillageAvoidWarCost().GetNum() > KnapsackManager.GetInstance().GetItemNum(GOLD_ITEM_ID))
            {
                Currency.CreateNoEnoughCurrencyTip(GOLD_ITEM_ID);
                return;
            }
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_PROTECT_FOR_BATTLE, OpenOver,MedalErrorCode.OnFail);
            SocketManager.GetInstance().Send(command);
        }

        private void OpenOver(JsonValue json)
        {
            // Currency from the reply is applied first, so the bar shows the spent cost.
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            RefreshCurrencyUI();
            // The new deadline is stored in MedalManager and the timer is restarted, because
            // TimeTick reads the deadline from there and may already have stopped.
            avoidWarTime = json.Get("avoidWarTime").GetLong();
            MedalManager.GetInstance().SetOrnamentPillageAvoidWarTime(avoidWarTime);
            InitTimeTick();
        }

        //增加掠夺次数
        private void OnAddTime(GameObject go)
        {
            if (!isCompose)
            {
                // Same flow as the enemy picker: with no item held the get-path panel opens;
                // otherwise the use dialog passes its count to CallAddTime.
                if (KnapsackManager.GetInstance().GetItemNum(ADD_PILLAGE_COUNT_ITEM_ID) <= 0)
                {
                    GetPathPanelController.Create(ADD_PILLAGE_COUNT_ITEM_ID);
                }
                else
                {
                    BuyDialogPanel.Create(ADD_PILLAGE_COUNT_ITEM_ID, CallAddTime, LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_buy_time_tips.ToString()), LanguageManager.GetInstance().GetText("warehouse_title_use"), true, null);
                }
            }
        }

        /// <summary>
        /// Sends the count chosen in the dialog; AddOver handles the reply.
        /// </summary>
        private void CallAddTime(int count)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_BUY_ROB_TIME, AddOver,MedalErrorCode.OnFail);
            command.AddField("num", count);
            SocketManager.GetInstance().Send(command);
        }

		/// <summary>
		/// Besides updating the label, this refreshes the currency bar and restarts the timer so
		/// the new recover time is shown.
		/// </summary>
		void AddOver(JsonValue json)
		{
			RewardManager.GetInstance().ProcessCurrency(json, true, false);
			RefreshCurrencyUI();
			MedalManager.GetInstance().SetOrnamentPillageAvailableCount(json.Get("ornamentPillageAvailableCount").GetInt());
			MedalManager.GetInstance().SetOrnamentPillageRecoverTime(json.Get("ornamentPillageRecoverTime").GetLong());
			restTimeValue.text = MedalManager.GetInstance().GetOrnamentPillageAvailableCount() + "/" + GlobalConfig.GetInstance().ornamentPillageMaxCount;
			InitTimeTick();
		}

        private void OnClickMedalItem(GameObject go)
        {
            if (!isCompose)
            {
                // The clicked object's own controller supplies the config that becomes current.
                MedalItem medalItem = BaseBehavior.GetControllerObj<MedalItem>(go);
                MedalManager.GetInstance().SetMedalConfig(medalItem.GetConfig());
                LoadMedalMaterial();
            }
        }

        private void InitTimeTick()
        {
            // Ticks once per second; the Timer is created on the panel object once and restarted on each call.
            if (mTimer == null)
            {
                mTimer = Timer.Create(mBehavior.gameObject, TimeTick, 0, 1);
            }
            mTimer.StartTimer();
        }

        private void TimeTick(float time)
        {
            // Both deadlines are reread on every tick, so changes made from other panels show up
            // without a restart.
            avoidWarTime = MedalManager.GetInstance().GetOrnamentPillageAvoidWarTime();
            recoveryPillageCountTime = MedalManager.GetInstance().GetOrnamentPillageRecoverTime();
            // Negative remainders are clamped to zero, so a passed deadline displays as zero time.
            long restTimes1 = avoidWarTime - GameManager.GetInstance().GetCurrentTime();
            long restTimes2 = recoveryPillageCountTime - GameManager.GetInstance().GetCurrentTime();
            if (restTimes1 <= 0)
            {
                restTimes1 = 0;
            }
            if (restTimes2 <= 0)
            {
                restTimes2 = 0;
            }
            protectFromBattleValue.text=Timer.GetFormatTime(restTimes1, false);

            // A recover time 90 ahead of the current time passes 90 to the formatter and shows the
            // recovery countdown text.
            if (restTimes2 > 0)
            {
                robTimeAddExplain.text = string.Format(LanguageManager.GetInstance().GetText("medal_recovery_pillage_time"), Timer.GetFormatTime(restTimes2, false));
            }
            else if (restTimes2 < 0)
            {
                robTimeAddExplain.text = LanguageManager.GetInstance().GetText("medal_pillage_time_explain");
            }
            else if (restTimes2 == 0)
            {
                //刷新一下数据
                if (MedalManager.GetInstance().GetOrnamentPillageAvailableCount() < GlobalConfig.GetInstance().ornamentPillageMaxCount)
                {
                    // Recovery has just reached zero with attempts below the maximum. Ticking
                    // stops and Refresh reloads from the server, which stores a new recover time
                    // and restarts the timer.
                    mTimer.StopTimer();
                    Refresh();
                    return;
                }
                else
                {
                    // Attempts are already at the maximum, so only the explanation text is shown.
                    robTimeAddExplain.text = LanguageManager.GetInstance().GetText("medal_pillage_time_explain");
                }
            }
            // Once both countdowns are at zero nothing changes further, so the timer stops until
            // InitTimeTick runs again.
            if (restTimes1 <= 0 && restTimes2 <= 0)
            {
                mTimer.StopTimer();
            }
        }

        private void RefreshCurrencyUI()
        {
            // Only this one item appears in the bar; the bar controller is created once and
            // refreshed on later calls.
            List<int> currencyType = new List<int>() { GOLD_ITEM_ID };
            if (mCurrencyShowController == null)
            {
                mCurrencyShowController = CurrencyShowController.Create(mCurrencyPos, true, currencyType);
            }
            else 
            {
                mCurrencyShowController.Refresh(true, currencyType);
            }
        }
    }
}
