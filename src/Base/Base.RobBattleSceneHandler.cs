/*
 * Handles the end of a rob battle replay. Wrap prepares the battle params beforehand and writes
 * teamJson and rewardInfo into the extend data. The constructor reads those same keys back from
 * the battle context and registers finish, quit, win and fail callbacks with BattleHandleManager.
 * On a win, a result panel shows the reward and team data. Confirming that panel asks RobManager
 * to load the rob map and then opens RobController. A loss opens the lose panel, whose confirm
 * button takes the same route.
 */
namespace Base
{
    public class RobBattleSceneHandler
    {
        private LSharpBehavior mBehaviour;
        protected JsonValue mRewardJson;
        protected JsonValue mteamJson;
        protected JsonValue mteamInfoJson;

        public RobBattleSceneHandler(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
            // Read once at construction, so the battle context must already hold the extend data
            // produced by Wrap before this handler is built.
            mRewardJson = TBBattleContext.GetInstance().GetBattleExtendData().Get("rewardInfo");
            mteamJson = TBBattleContext.GetInstance().GetBattleExtendData().Get("teamJson");
            BattleHandleManager.GetInstance().AddFinishDele(OnFinish);
            BattleHandleManager.GetInstance().AddPauseQuitDele(OnPauseQuit);

            BattleHandleManager.GetInstance().AddWinDele(BattleWin);
            BattleHandleManager.GetInstance().AddFailDele(BattleFail);
        }

        /// <summary>
        /// Marks the params as a replay with isVideo 1. It writes result under both isWin and
        /// result, so result 1 gives isWin 1 and result 1. It returns the extend data object, not
        /// baseJson.
        /// </summary>
        public static JsonValue Wrap(JsonValue baseJson, int result, JsonValue teamJson, JsonValue rewardJson = null)
        {
            BaseBattleSceneHandler.Wrap(baseJson);
            baseJson.Add("isVideo", 1);
            JsonValue battleExtendData = BaseBattleSceneHandler.GetBattleExtendData(baseJson);
            battleExtendData.Add("teamJson", teamJson);
            battleExtendData.Add("rewardInfo", rewardJson);
            battleExtendData.Add("isWin", result);
            battleExtendData.Add("result", result);
            return battleExtendData;
        }

        #region 具体逻辑

        /// <summary>
        /// 战斗结束时调用的处理逻辑
        /// </summary>
        protected void OnFinish()
        {
            BattleHandleManager.GetInstance().SendFinishCommad("result");
        }

        protected void OnPauseQuit()
        {
            // The battle view is stopped before returning to the previous scene.
            TBViewBattleData.GetInstance().StopBattle();
            BaseBattleSceneHandler.BackPreScene();
        }

        protected void BattleWin(JsonValue json)
        {
            BattleUI.RobBattleWinEndController rc = BattleUI.RobBattleWinEndController.Create();
            rc.RefreshInfo(mRewardJson, mteamJson);
            rc.AddConfirmDele(BattleWinGo);
        }

        #region 服务器消息处理

        private void BattleWinGo()
        {
            // RobController is created only in the callback handed to RobManager, not at the
            // moment the confirm button is pressed.
            RobManager.GetInstance().SendLoadRobMapCommand(BattleGo);
        }

        private void BattleGo()
        {
            RobController.Create();
        }
        #endregion
        protected void BattleFail(JsonValue json)
        {
            BattleUI.DungeonBattleLoseEndController cc = BattleUI.DungeonBattleLoseEndController.Create();
            cc.AddConfirmDele(() => { 
                RobManager.GetInstance().SendLoadRobMapCommand(BattleGo);
            });
        }
        #endregion
    }
}
