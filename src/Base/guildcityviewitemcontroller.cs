/*
 * Fills one row of the city panel with a defending player's name, level, icon and hero list, or
 * with empty markers when given no data. Create clones the hidden template under the given parent,
 * activates the clone and passes the team JSON to Init. Init either lays out the heroes in a
 * nested scroll grid or switches to the empty layout.
 */
using UnityEngine;

namespace Base
{
    public class GuildCityViewItemController
    {
        LSharpBehavior mBehavior;
        GameObject mPreItem;
        GuildStandScrollViewController mScrollView;
        UISprite mRoleIcon;
        UILabel mRoleName;
        UILabel mRoleLv;
        UILabel mLeftNoDataLabel;
        UILabel mRightNoDataLabel;

        public GuildCityViewItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // Hero template inside the row; kept hidden and cloned once per hero.
            mPreItem = mBehavior.GetCtrl("baseEmbattle_unititem_go");
            mPreItem.SetActive(false);
            mScrollView = new GuildStandScrollViewController(mBehavior, string.Empty);
            mRoleIcon = mBehavior.GetSprite("guild_roleicon_sprite");
            mRoleName = mBehavior.GetLabel("guild_rolename_label");
            mRoleLv = mBehavior.GetLabel("guild_rolelv_label");
            mLeftNoDataLabel = mBehavior.GetLabel("guild_rolenodataflag_label");
            mLeftNoDataLabel.gameObject.SetActive(false);
            mRightNoDataLabel = mBehavior.GetLabel("guild_rolelistnodataflag_label");
            mRightNoDataLabel.gameObject.SetActive(false);
        }

        public static GuildCityViewItemController Create(GameObject parent, GameObject preItem, JsonValue teamData)
        {
            GameObject itemObj = NGUITools.AddChild(parent, preItem);
            itemObj.SetActive(true);
            GuildCityViewItemController c = BaseBehavior.GetControllerObj<GuildCityViewItemController>(itemObj);
            c.Init(teamData);
            return c;
        }

        private void Init(JsonValue teamData)
        {
            // Null or JSON-null data is the placeholder-row case.
            if (teamData == null || teamData.IsNull())
            {
                OnDataNull();
                return;
            }
            RefreshPlayerInfo(teamData.Get("targetInfo"));
            JsonValue jsonHeroList = teamData.Get("enemyInfo");

            // Two passes put the leading role first. The first adds only the first entry with
            // charactorId 1; the second adds every entry except ids 0 and 1. Example: ids 5, 1, 0,
            // 7 give rows 1, 5, 7.
            int len = jsonHeroList.GetLength();
            //主角
            for (int i = 0; i < len; ++i)
            {
                int id = jsonHeroList.Get(i).Get("charactorId").GetInt();

                if(id == 1)
                {
                    EmbattleBaseRoleItemController.Create(mPreItem, mScrollView.grid.gameObject, jsonHeroList.Get(i));
                    break;
                }
            }
            //其它
            for (int i = 0; i < len; ++i)
            {
                int id = jsonHeroList.Get(i).Get("charactorId").GetInt();

                if (id == 0 || id == 1)
                {
                    continue;
                }
                EmbattleBaseRoleItemController.Create(mPreItem, mScrollView.grid.gameObject, jsonHeroList.Get(i));
            }
            // Repositions once, after all hero rows are added.
            mScrollView.Reposition();
        }

        private void OnDataNull()
        {
            // Both labels get the localized none text, and name, level and icon are hidden, so
            // only the markers remain.
            mRightNoDataLabel.gameObject.SetActive(true);
            mLeftNoDataLabel.text = GuildCommonFunc.GetLanguageString( GuildLanguageString.GetInstance().guild_title_none);
            mRightNoDataLabel.text = GuildCommonFunc.GetLanguageString( GuildLanguageString.GetInstance().guild_title_none);
            mRoleName.gameObject.SetActive(false);
            mRoleLv.gameObject.SetActive(false);
            mRoleIcon.gameObject.SetActive(false);
        }

        private void RefreshPlayerInfo(JsonValue playerInfo)
        {
            mRoleName.text = playerInfo.Get("name").GetString();
            // Level is read as a string and shown as is.
            mRoleLv.text = playerInfo.Get("level").GetString();
            mRoleIcon.spriteName = playerInfo.Get("icon").GetString();
        }
    }
}
