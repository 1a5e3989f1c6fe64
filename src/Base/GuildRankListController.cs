/*
 * Shows the guild rank list. Show requests the ranks, and the reply replaces mGuildSimpleList and
 * re-inits the endless list with that count and the hidden template row. The endless list calls
 * OnInitItem for each row it fills: the first three ranks show a medal sprite and later ranks a
 * number label.
 */
namespace Base
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 帮会排行榜列表
    /// </summary>
    public class GuildRankListController
    {
        public GuildRankListController(LSharpBehavior behavior) 
        {
            mBehavior = behavior;
            mGameObject = mBehavior.GetCtrl("guild_ranklist_obj");

            endlessList = mBehavior.GetCtrl("guild_ranklist_endlesslist").GetComponent<UIEndlessList>();
            preGuildItem = mBehavior.GetCtrl("guild_rank_item_go");
            // The template is hidden; the endless list clones it for rows, and OnInitItem
            // activates each clone.
            preGuildItem.SetActive(false);
        }

        public void Show() 
        {
            SendGetApplyGuildListCommand();
        }

        protected void Refresh() 
        {
            int cnt = mGuildSimpleList.Count;
            endlessList.Init(OnInitItem, cnt, preGuildItem);
        }

        protected void OnInitItem(GameObject go, int realIndex)
        {
            go.SetActive(true);
            GuildSimpleInfo simpleInfo = mGuildSimpleList[realIndex];
            GuildItemController guildController = BaseBehavior.GetControllerObj<GuildItemController>(go);
            guildController.Init(simpleInfo, null);
            UISprite rankLogo = guildController.GetRankLogo();
            UILabel rankLab = guildController.GetRankLab();

            // realIndex is zero-based, so indexes 0, 1 and 2 are ranks 1 to 3.
            bool isTop3 = realIndex <= 2;

            // 刷新Logo
            if (rankLogo != null)
            {
                rankLogo.enabled = isTop3;
                // The sprite name is set for every row, e.g. "paixing_08" at index 7, but it is
                // visible only when the logo was enabled for a top-three row.
                if (rankLogo)
                {
                    rankLogo.spriteName = string.Format("paixing_0{0}", realIndex + 1);
                }
            }

            //刷新排名
            if (rankLab != null)
            {
                rankLab.enabled = !isTop3;
                if (!isTop3)
                {
                    // Shows the one-based rank, e.g. index 5 shows "6".
                    rankLab.text = (realIndex + 1).ToString();
                }
            }
        }

        protected void SendGetApplyGuildListCommand()
        {
            GuildNetCommand cmd = new GuildNetCommand(mBehavior, NetProtocol.ON_GET_GUILD_RANK_LIST, OnGetApplyGuildList);
            cmd.SendCommand();
        }

        protected void OnGetApplyGuildList(JsonValue json)
        {
            JsonValue ranksJson = json.Get("ranks");
            // The list is replaced, not appended, on each reply.
            mGuildSimpleList = GuildManager.ParseGuildSimpleInfoList(ranksJson);
            Refresh();
        }

        protected LSharpBehavior mBehavior;

        protected GameObject mGameObject;
        protected UIEndlessList endlessList;
        protected GameObject preGuildItem;
        protected List<GuildSimpleInfo> mGuildSimpleList = new List<GuildSimpleInfo>();
    }
}
