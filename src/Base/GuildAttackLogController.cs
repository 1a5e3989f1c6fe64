/*
 * Shows a city's guild battle log in a scrolling list. Create instantiates the panel and passes
 * the city id to Init, which sends one socket request. The success callback keeps the returned
 * "logs" array and sizes the endless list from its length. The list then calls OnInitItem for each
 * row, which reads the string at that row's index. Closing ends the panel's UIComponent.
 */
using UnityEngine;

namespace Base
{
    public class GuildAttackLogController
    {
        private const string GUI_PATH = "GuildAttackLogPanel";

        private LSharpBehavior mBehavior;
        private UIComponent mRoot;

        private BaseStandWindowUiController mUiController;

        private GameObject mPreItem;
        private GuildStandEndlessListController mEndlessList;

        /// <summary>
        /// Holds the "logs" array from the last successful response. OnInitItem indexes into it, so
        /// it has to be set before the endless list is initialized.
        /// </summary>
        private JsonValue mLogs;

        public GuildAttackLogController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            mUiController = new BaseStandWindowUiController(
                mBehavior, GuildLanguageString.GetInstance().guild_title_attacklog, null);
            mUiController.actOnClose = OnClose;

            mPreItem = mBehavior.GetCtrl("guild_attacklogitem_go");
            // The row template stays hidden; it is passed to the endless list as the object its
            // rows are built from.
            mPreItem.SetActive(false);
            mEndlessList = new GuildStandEndlessListController(mBehavior);
        }

        public static GuildAttackLogController Create(string cityId)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GuildAttackLogController p = BaseBehavior.GetControllerObj<GuildAttackLogController>(obj);

            p.Init(cityId);
            return p;
        }

        private void Init(string cityId)
        {
            SendGetCityBattleLogCommand(cityId);
        }

        private void OnInitItem(GameObject go, int realInex)
        {
            GuildLogItemController p = BaseBehavior.GetControllerObj<GuildLogItemController>(go);
            // Log rows show only text: the time label is hidden and the line is drawn in green.
            p.lastTimeLabel.gameObject.SetActive(false);
            p.logInfoLabel.color = Color.green;
            p.logInfoLabel.text = mLogs.Get(realInex).GetString();
        }

        private void SendGetCityBattleLogCommand(string cityId)
        {
            SocketNetCommand command = new SocketNetCommand(
                mBehavior, NetProtocol.ON_GUILD_FIGHT_GET_CITY_BATTLE_INFO, SendGetCityBattleLog, SendGetCityBattleLogFail);

            command.AddField("cityId", cityId);

            SocketManager.GetInstance().Send(command);
        }

        private void SendGetCityBattleLog(JsonValue jsonValue)
        {
            mLogs = jsonValue.Get("logs");
            int count = mLogs.GetLength();
            // The list is initialized only once data has arrived, with one row per log entry.
            mEndlessList.endlessList.Init(OnInitItem, count, mPreItem);
        }

        private void SendGetCityBattleLogFail(JsonValue jsonValue)
        {
            // On failure only a localized weak tip appears; nothing here closes the panel.
            GuildCommonFunc.CreateWeakTipFromKey(
                GuildLanguageString.GetInstance().guild_tip_get_city_battle_log_fail);
        }

        private void OnClose()
        {
            mRoot.End();
        }
    }
}
