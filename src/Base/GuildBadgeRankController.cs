/*
 * Shows the guild fight badge ranking in a scrolling list. The constructor wires the window and
 * the row template and then sends the rank request itself, so Create needs no extra initialization
 * call. The success callback turns each entry of the "ranks" array into a GuildFightBadgeRankInfo
 * and initializes the endless list with that count. OnInitItem hands the entry at each row's index
 * to the row controller's Refresh. A failed request shows a weak tip, and closing ends the panel's
 * UIComponent.
 */
using UnityEngine;

namespace Base
{
    public class GuildBadgeRankController
    {
        private const string GUI_PATH = "GuildBadgeRankPanel";

        private LSharpBehavior mBehavior;
        private UIComponent mRoot;

        private BaseStandWindowUiController mUiController;
        private GuildStandEndlessListController mEndlessList;

        private GameObject mPreItem;

        /// <summary>
        /// Parsed ranks, one per list row, in the order the response listed them.
        /// </summary>
        private GuildFightBadgeRankInfo[] mGuildFightBadgeRankInfo;

        public GuildBadgeRankController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            mUiController = new BaseStandWindowUiController(
                mBehavior, GuildLanguageString.GetInstance().guild_title_badge_rank, null);
            mUiController.actOnClose = OnClose;

            mEndlessList = new GuildStandEndlessListController(mBehavior);

            mPreItem = mBehavior.GetCtrl("guild_badgerankitem_go");
            mPreItem.SetActive(false);

            // Runs last in the constructor, so the list controller and the hidden template exist
            // before the request goes out and its callback needs them.
            Init();
        }

        public static GuildBadgeRankController Create()
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GuildBadgeRankController p = BaseBehavior.GetControllerObj<GuildBadgeRankController>(obj);

            return p;
        }

        private void Init()
        {
            SendGetGuildFightBadgeRankInfo();
        }

        private void SendGetGuildFightBadgeRankInfo()
        {
            SocketNetCommand command = new SocketNetCommand(
                mBehavior, NetProtocol.ON_GUILD_FIGHT_GET_BADGE_RANK_INFO, GetGuildFightBadgeRankInfo, GetGuildFightBadgeRankInfoFail);

            SocketManager.GetInstance().Send(command);
        }

        private void GetGuildFightBadgeRankInfo(JsonValue jsonValue)
        {
            JsonValue ranks = jsonValue.Get("ranks");
            int count = ranks.GetLength();

            // Rebuilt on each response; its length is the row count given to the endless list.
            mGuildFightBadgeRankInfo = new GuildFightBadgeRankInfo[count];
            for (int i = 0; i < count; ++i)
            {
                mGuildFightBadgeRankInfo[i] = new GuildFightBadgeRankInfo(ranks.Get(i));
            }

            mEndlessList.endlessList.Init(OnInitItem, count, mPreItem);
        }

        private void GetGuildFightBadgeRankInfoFail(JsonValue jsonValue)
        {
            GuildCommonFunc.CreateWeakTipFromKey(
                GuildLanguageString.GetInstance().guild_tip_get_badge_info_fail);
        }

        private void OnInitItem(GameObject go, int realIndex)
        {
            GuildBadgeRankItemController p = BaseBehavior.GetControllerObj<GuildBadgeRankItemController>(go);
            p.Refresh(mGuildFightBadgeRankInfo[realIndex]);
        }

        private void OnClose()
        {
            mRoot.End();
        }
    }
}
