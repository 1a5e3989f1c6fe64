/*
 * Shows the possible rob targets for the piece currently selected in MedalManager, and lets the
 * player refresh that list or add rob attempts. Create builds the panel, then Init fills the
 * labels and sends the first target request. The server reply rebuilds one MedalRobEnemyItem per
 * entry. Each item gets Refresh and OnClose, so it can update the remaining-count label or close
 * the panel itself. Closing runs the caller's callback first, then detaches each item's listeners
 * and ends the panel.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Base
{
    public class MedalChooseEnemyController
    {
        UILabel title;
        private const string GUI_PATH="MedalChooseEnemyPanel";
        /// <summary>
        /// Item id looked up in the knapsack to choose between the get-path panel and the use
        /// dialog; the same id is passed to both.
        /// </summary>
        private const int ADD_PILLAGE_COUNT_ITEM_ID = 3034;
        private LSharpBehavior mBehavior;


        private GameObject medalRobEnemyItemPrefab;

        private GameObject refreshBtnObj;

        private GameObject addTimeBtnObj;

        private GameObject closeBtnObj;


        private UIGrid grid;

        /// <summary>
        /// Items built from the last server reply, kept so OnClose can remove each one's event
        /// listeners.
        /// </summary>
        private List<MedalRobEnemyItem> enemys = new List<MedalRobEnemyItem>();

        private UILabel robTimeLabel;

        private UILabel robTimeValue;

        private UILabel refreshBtnLabel;

        /// <summary>
        /// Invoked from OnClose; MedalController passes its own Refresh here.
        /// </summary>
        private SystemDelegate.VoidDelegate CallBack_;

        /// <summary>
        /// Looks up every widget by its name in the panel prefab and hooks the three buttons;
        /// nothing is requested until Init.
        /// </summary>
        public MedalChooseEnemyController(LSharpBehavior behavior)
        {
            mBehavior=behavior;

            refreshBtnObj= mBehavior.GetCtrl("RefreshBtn");
            addTimeBtnObj=mBehavior.GetCtrl("AddRobTimeBtn");
            closeBtnObj = mBehavior.GetCtrl("close_btn");
            medalRobEnemyItemPrefab = mBehavior.GetCtrl("MedalRobEnemyItem");

            grid=mBehavior.GetGrid("Grid");

            title = mBehavior.GetLabel("top_title_lab");
            robTimeLabel = mBehavior.GetLabel("RobTimeLabel");
            robTimeValue = mBehavior.GetLabel("RobTimeValue");
            refreshBtnLabel = mBehavior.GetLabel("RefreshBtnLabel");

            UIEventListener.Get(refreshBtnObj).onClick = OnRefresh;

            UIEventListener.Get(addTimeBtnObj).onClick = OnAddTime;

            UIEventListener.Get(closeBtnObj).onClick = OnClose;
        }

        /// <summary>
        /// Init reads the labels found by the constructor and starts the first target request, so
        /// it runs right after the controller is obtained.
        /// </summary>
        public static MedalChooseEnemyController Create(SystemDelegate.VoidDelegate CallBack)
        {
            GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            MedalChooseEnemyController controller = BaseBehavior.GetControllerObj<MedalChooseEnemyController>(gameObject);
            controller.Init(CallBack);
            return controller;
        }

        private void Init(SystemDelegate.VoidDelegate CallBack)
        {
            CallBack_ = CallBack;
            title.text = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_select_enemy_title.ToString());
            robTimeLabel.text = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_rest_time.ToString());
            // Shown as available/max, so 3 left of 5 gives "3/5"; AddOver and Refresh rebuild the
            // same format.
            robTimeValue.text = MedalManager.GetInstance().GetOrnamentPillageAvailableCount() + "/" + GlobalConfig.GetInstance().ornamentPillageMaxCount;
            refreshBtnLabel.text = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_refresh_enemy_btn.ToString());
            LoadRobEnemy();
        }

        private void LoadRobEnemy()
        {
            // Both ids come from MedalManager, so the opener must store the current piece before
            // Create; failures go to the shared error-code tip.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_LOAD_CAN_ROB_ENEMY, LoadOver, MedalErrorCode.OnFail);
            command.AddField("ornamentId",MedalManager.GetInstance().GetMedalConfig().GetId());
            command.AddField("pieceId", MedalManager.GetInstance().GetCurPieceId());
            SocketManager.GetInstance().Send(command);
        }

        private void LoadOver(JsonValue json)
        {
            JsonValue jsonValue = json.Get("targetInfo");
            // Old children and the list are cleared first, so a refresh replaces the targets
            // instead of appending to them.
            BJUtility.ClearChild(grid.gameObject);
            enemys.Clear();
            for (int i = 0; i < jsonValue.GetLength(); ++i)
            {
                // Each item receives its index in the reply, plus Refresh and OnClose as
                // callbacks.
                enemys.Add(MedalRobEnemyItem.Create(medalRobEnemyItemPrefab, grid.gameObject, jsonValue.Get(i),Refresh,i,OnClose));
            }
            // Asks the grid to lay out the new children on its next update.
            grid.repositionNow = true;
        }

        private void OnRefresh(GameObject go)
        {
            LoadRobEnemy();
        }

        private void OnAddTime(GameObject go)
        {
            // With none of the item held, the player is sent to where it can be obtained;
            // otherwise the dialog asks how many to use and hands that count to CallAddTime.
            if (KnapsackManager.GetInstance().GetItemNum(ADD_PILLAGE_COUNT_ITEM_ID) <= 0)
            {
                //举起弹窗
                GetPathPanelController.Create(ADD_PILLAGE_COUNT_ITEM_ID);
            }
            else
            {
				BuyDialogPanel.Create(ADD_PILLAGE_COUNT_ITEM_ID, CallAddTime,LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_buy_time_tips.ToString()),LanguageManager.GetInstance().GetText("warehouse_title_use"),true,null);
            }
        }

        private void CallAddTime(int count)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_BUY_ROB_TIME, AddOver, MedalErrorCode.OnFail);
            command.AddField("num",count);
            SocketManager.GetInstance().Send(command);
        }

        private void AddOver(JsonValue json)
        {
            // Currency in the reply is applied first; the new pillage count and recover time are
            // then stored in MedalManager, which the label reads back.
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            MedalManager.GetInstance().SetOrnamentPillageAvailableCount(json.Get("ornamentPillageAvailableCount").GetInt());
            MedalManager.GetInstance().SetOrnamentPillageRecoverTime(json.Get("ornamentPillageRecoverTime").GetLong());
            robTimeValue.text = MedalManager.GetInstance().GetOrnamentPillageAvailableCount() + "/" + GlobalConfig.GetInstance().ornamentPillageMaxCount;
        }

        private void Refresh()
        {
            // Guards against an item calling back after the label is gone.
            if (robTimeValue!=null)
            {
                robTimeValue.text = MedalManager.GetInstance().GetOrnamentPillageAvailableCount() + "/" + GlobalConfig.GetInstance().ornamentPillageMaxCount;
            }
        }

        public void OnClose(GameObject go)
        {
            // The callback runs before the panel ends, so the opener reloads while this panel
            // still exists.
            if (CallBack_ != null)
            {
                CallBack_();
            }

            foreach (MedalRobEnemyItem item in enemys)
            {
                item.RemoveEventListener();
            }
            if (mBehavior != null)
            {
                // Ends the panel through its UIComponent.
                mBehavior.gameObject.GetComponent<UIComponent>().End();
            }
        }
    }
}
