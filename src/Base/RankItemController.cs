/*
 * Fills one row of a ranking list from its JSON entry and handles clicks on it. Init chooses
 * between a player or eidolon icon and a guild logo, between three medal graphics and a numbered
 * badge, and between the layout for ranks 1 to 3 and the layout for the rest. It then writes the
 * value field that matches the RankId. Clicking a player or eidolon row requests the target's
 * attack team and opens a RankPlayerInfoController with the reply. Clicking a guild row opens
 * RankGuildInfoController from the row data alone.
 */
using UnityEngine;

namespace Base
{
    public class RankItemController
    {
        // 排行榜1-3名
        GameObject mItemRankObj1;
        GameObject mItemRankObj2;
        GameObject mItemRankObj3;
        GameObject mItemRankObjOther;
        GameObject mItemHeroObj1;
        GameObject mItemHeroObj2;
        GameObject mItemRoleObj1_3;
        GameObject mItemRoleObjOther;
        GameObject mIconParent;
        /// <summary>
        /// Highlight effect, shown for ranks 1 to 3 and hidden for lower ranks; CloseItemEffect
        /// also hides it.
        /// </summary>
        GameObject mPaihangBangEffectBlue;
        UISprite mGuildIcon;

        // 故事星级
        GameObject mStoryStarLvSpObj;
        UILabel mStoryStarLvLabel;
        // 故事星级
        GameObject mStoryStarLvSpObj11;
        UILabel mStoryStarLvLabel11;

        UILabel mRankLabel;
        UILabel mRankLabel1;
        UILabel mRoleLabel1_3;
        UILabel mRoleGuildNameLabel1_3;
        UILabel mRoleLabelOther;
        UILabel mRoleGuildNameLabelOther;
        UILabel mDescLvLabel1_3;
        UILabel mDescLvLabelOther;
        UILabel mLvLabel1_3;
        UILabel mLvLabelOther;

        LSharpBehavior mBehavior;

        const string SINGULAR_NAME = "tanch01_title";
        const string EVEN_NAME = "chendi";
        /// <summary>
        /// One-based rank, computed in Init from the list index.
        /// </summary>
        int mRankNum;
        RankId mRankId;
        /// <summary>
        /// Row entry kept for OnClickItem: its gpId goes into the info request, and for guilds the
        /// whole entry feeds the guild panel.
        /// </summary>
        JsonValue mJson;
        KnapsackIconView mView;
        /// <summary>
        /// Set in Init for non-guild rows: 2 when gpId starts with 'a', otherwise 1. It is passed
        /// on to RankPlayerInfoController.
        /// </summary>
        int mPlayerType;

        // 多语言
        BJLanguageTextPair[] mTexts;
        UILabel mItemRoleGuildLabel_1_3;
        UILabel mItemRoleGuildLabelOther;

        public RankItemController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;

            mItemRankObj1 = mBehavior.GetCtrl("item_rank_1");
            mItemRankObj2 = mBehavior.GetCtrl("item_rank_2");
            mItemRankObj3 = mBehavior.GetCtrl("item_rank_3");
            mItemRankObjOther = mBehavior.GetCtrl("item_rank_other");
            mItemHeroObj1 = mBehavior.GetCtrl("item_hero_1");
            mItemHeroObj2 = mBehavior.GetCtrl("item_hero_2");
            mItemRoleObj1_3 = mBehavior.GetCtrl("item_role_1_3");
            mItemRoleObjOther = mBehavior.GetCtrl("item_role_other");

            mIconParent = mBehavior.GetCtrl("arena_recordiconbg_sprite");
            mGuildIcon = mBehavior.GetSprite("guildSprite");
            mPaihangBangEffectBlue = mBehavior.GetCtrl("paihangbang_effect_blue");
            mRankLabel = mBehavior.GetLabel("item_rank_label");
            mRankLabel1 = mBehavior.GetLabel("item_rank_label1");
            mRoleLabel1_3 = mBehavior.GetLabel("item_role_label_1_3");
            mRoleGuildNameLabel1_3 = mBehavior.GetLabel("item_role_guild_name_label_1_3");
            mRoleLabelOther = mBehavior.GetLabel("item_role_label_other");
            mRoleGuildNameLabelOther = mBehavior.GetLabel("item_role_guild_name_label_other");
            mDescLvLabel1_3 = mBehavior.GetLabel("level_rank_desc_lv_label_1_3");
            mDescLvLabelOther = mBehavior.GetLabel("level_rank_desc_lv_label_other");
            mLvLabel1_3 = mBehavior.GetLabel("item_lv_label_1_3");
            mLvLabelOther = mBehavior.GetLabel("item_lv_label_other");
            // Clicks on the row's root object go to OnClickItem.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClickItem;

            mItemRoleGuildLabel_1_3 = mBehavior.GetLabel("item_role_guild_label_1_3");
            mItemRoleGuildLabelOther = mBehavior.GetLabel("item_role_guild_label_other");
        }

        /// <summary>
        /// rankNum is the zero-based list index. The story star controls are fetched only for
        /// story_star_lv, before the switch at the end uses them.
        /// </summary>
        public void Init(int rankNum, JsonValue json, RankId rankId)
        {
            mRankId = rankId; 
            if (mRankId == RankId.story_star_lv)
            {
                mStoryStarLvSpObj = mBehavior.GetCtrl("item_story_star_lv_sprite1");
                mStoryStarLvLabel = mBehavior.GetLabel("item_story_star_lv_num_label1");
                mStoryStarLvSpObj11 = mBehavior.GetCtrl("item_story_star_lv_sprite11");
                mStoryStarLvLabel11 = mBehavior.GetLabel("item_story_star_lv_num_label11");
            }

            mJson = json;

            // Reads the first character of gpId, so non-guild rows need a non-empty "gpId". That
            // character decides mPlayerType.
            if(mRankId != RankId.guild)
            {
                string gpId = mJson.Get("gpId").GetString();
                char[] ch = gpId.ToCharArray(0, gpId.Length);
                if (ch[0] == 'a')
                {
                    mPlayerType = 2;    // 机器人
                }
                else
                {
                    mPlayerType = 1;    // 其它
                }
            }

            if(mRankId != RankId.guild)
            {
                // A heroId of 1 shows the first hero marker; any other value shows the second.
                if(json.Get("heroId").GetInt() == 1)
                {
                    mItemHeroObj1.SetActive(true);
                    mItemHeroObj2.SetActive(false);
                }
                else
                {
                    mItemHeroObj2.SetActive(true);
                    mItemHeroObj1.SetActive(false);
                }

                mGuildIcon.gameObject.SetActive(false);
                mIconParent.SetActive(true);
                mView = mIconParent.GetComponent<KnapsackIconView>();

                // Eidolon rankings show the ranked eidolon's icon from "eidolonId"; other player
                // rankings use "icon".
                if (mRankId != RankId.eidolon)
                {
                    mView.Refresh(json.Get("icon").GetInt(), 1, true);
                }
                else
                {
                    mView.Refresh(json.Get("eidolonId").GetInt(), 1, true);
                }
            }
            else
            {
                mItemHeroObj1.SetActive(false);
                mItemHeroObj2.SetActive(false);

                mIconParent.SetActive(false);
                mGuildIcon.gameObject.SetActive(true);

                // Guild rows use the logo number as the sprite name, so logo 7 selects sprite "7".
                mGuildIcon.spriteName = json.Get("logo").GetInt().ToString();
            }


            // Example: realIndex 0 gives rank 1, with the first medal and the effect on. realIndex
            // 5 gives rank 6, with the numbered badge reading "6" and the effect off.
            mRankNum = rankNum + 1;
            if (mRankNum == 1)
            {
                mItemRankObj1.SetActive(true);
                mItemRankObj2.SetActive(false);
                mItemRankObj3.SetActive(false);
                mItemRankObjOther.SetActive(false);

                mPaihangBangEffectBlue.SetActive(true);
            }
            else if (mRankNum == 2)
            {
                mItemRankObj1.SetActive(false);
                mItemRankObj2.SetActive(true);
                mItemRankObj3.SetActive(false);
                mItemRankObjOther.SetActive(false);
                mPaihangBangEffectBlue.SetActive(true);
            }
            else if (mRankNum == 3)
            {
                mItemRankObj1.SetActive(false);
                mItemRankObj2.SetActive(false);
                mItemRankObj3.SetActive(true);
                mItemRankObjOther.SetActive(false);
                mPaihangBangEffectBlue.SetActive(true);
            }
            else
            {
                mItemRankObj1.SetActive(false);
                mItemRankObj2.SetActive(false);
                mItemRankObj3.SetActive(false);
                mItemRankObjOther.SetActive(true);
                mRankLabel.text = mRankNum.ToString();
                mRankLabel1.text = mRankNum.ToString();

                mPaihangBangEffectBlue.SetActive(false);
            }

            // Ranks 1 to 3 use the larger layout. The same three branches are repeated below for
            // the other layout.
            if (mRankNum <= 3)
            {
                mItemRoleObj1_3.SetActive(true);
                mItemRoleObjOther.SetActive(false);
                // Guild rows show the guild name, with the leader's name as subtitle. Eidolon rows
                // show the eidolon's nickname, looked up through its config, with the owner's name
                // as subtitle. All other rows show the player name with the guild name.
                if (mRankId == RankId.guild)
                {
                    mItemRoleGuildLabel_1_3.text = LanguageManager.GetInstance().GetText("item_role_guild_label_other");
                    mRoleGuildNameLabel1_3.text = json.Get("societyLordName").GetString() + "";
                    mRoleLabel1_3.text = json.Get("name") + "";
                }
                else if (mRankId == RankId.eidolon)
                {
                    mItemRoleGuildLabel_1_3.text = LanguageManager.GetInstance().GetText("item_role_guild_label_other1");
                    mRoleGuildNameLabel1_3.text = json.Get("name").GetString() + "";
                    mRoleLabel1_3.text = LanguageManager.GetInstance().GetText(EidolonManager.GetInstance().GetEidolonConfig(json.Get("eidolonId").GetInt()).GetNickName());
                }
                else
                {
                    mItemRoleGuildLabel_1_3.text = LanguageManager.GetInstance().GetText("item_role_guild_label_1_3");
                    mRoleGuildNameLabel1_3.text = json.Get("societyName").GetString() + "";
                    mRoleLabel1_3.text = json.Get("name") + "";
                }
            }
            else
            {
                mItemRoleObj1_3.SetActive(false);
                mItemRoleObjOther.SetActive(true);
                if (mRankId == RankId.guild)
                {
                    mItemRoleGuildLabelOther.text = LanguageManager.GetInstance().GetText("item_role_guild_label_other");
                    mRoleGuildNameLabelOther.text = json.Get("societyLordName").GetString() + "";
                    mRoleLabelOther.text = json.Get("name") + "";
                }
                else if (mRankId == RankId.eidolon)
                {
                    mItemRoleGuildLabelOther.text = LanguageManager.GetInstance().GetText("item_role_guild_label_other1");
                    mRoleGuildNameLabelOther.text = json.Get("name").GetString() + "";
                    mRoleLabelOther.text = LanguageManager.GetInstance().GetText(EidolonManager.GetInstance().GetEidolonConfig(json.Get("eidolonId").GetInt()).GetNickName());
                }
                else
                {
                    mItemRoleGuildLabelOther.text = LanguageManager.GetInstance().GetText("item_role_guild_label_1_3");
                    mRoleGuildNameLabelOther.text = json.Get("societyName").GetString() + "";
                    mRoleLabelOther.text = json.Get("name") + "";
                }
            }

            // Each case writes into both layouts, so the value shows whichever layout is active.
            switch (mRankId)
            {
                case RankId.level:
                    mDescLvLabel1_3.text = LanguageManager.GetInstance().GetText("level_tab_label") + ":";
                    mDescLvLabelOther.text = LanguageManager.GetInstance().GetText("level_tab_label") + ":";
                    mLvLabel1_3.text = "LV." + json.Get("level") + "";
                    mLvLabelOther.text = "LV." + json.Get("level") + "";
                    break;
                // Popularity sets only the value; the caption labels keep their prefab text.
                case RankId.popularity:
                    mLvLabel1_3.text = json.Get("popularity") + "";
                    mLvLabelOther.text = json.Get("popularity") + "";
                    break;
                case RankId.combatPower:
                    mDescLvLabel1_3.text = LanguageManager.GetInstance().GetText("combatPower_tab_label_select") + ":";
                    mDescLvLabelOther.text = LanguageManager.GetInstance().GetText("combatPower_tab_label_select") + ":";

                    mLvLabel1_3.text = json.Get("battleCombat") + "";
                    mLvLabelOther.text = json.Get("battleCombat") + "";

                    // The level label is optional in the prefab and is written only when GetLabel
                    // finds it.
                    if (mBehavior.GetLabel("item_role_label_level"))
                    {
                        mBehavior.GetLabel("item_role_label_level").text = "LV." + json.Get("level") + "";
                    }
                    break;
                case RankId.arena:
                    mDescLvLabel1_3.text = LanguageManager.GetInstance().GetText("combatPower_tab_label_select") + ":";
                    mDescLvLabelOther.text = LanguageManager.GetInstance().GetText("combatPower_tab_label_select") + ":";

                    mLvLabel1_3.text = json.Get("battleCombat") + "";
                    mLvLabelOther.text = json.Get("battleCombat") + "";
                    break;
                case RankId.eidolon:
                    mDescLvLabel1_3.text = LanguageManager.GetInstance().GetText("combatPower_tab_label_select") + ":";
                    mDescLvLabelOther.text = LanguageManager.GetInstance().GetText("combatPower_tab_label_select") + ":";

                    mLvLabel1_3.text = json.Get("eidolonCombat") + "";
                    mLvLabelOther.text = json.Get("eidolonCombat") + "";
                    break;
                // Hides the value labels in both layouts and shows the star sprite and star count
                // in each instead.
                case RankId.story_star_lv:
                    mDescLvLabel1_3.gameObject.SetActive(false);
                    mDescLvLabelOther.gameObject.SetActive(false);

                    mLvLabel1_3.gameObject.SetActive(false);
                    mLvLabelOther.gameObject.SetActive(false);

                    mStoryStarLvSpObj.SetActive(true);
                    mStoryStarLvLabel.gameObject.SetActive(true);
                    mStoryStarLvLabel.text = mJson.Get("value").GetInt().ToString();

                    mStoryStarLvSpObj11.SetActive(true);
                    mStoryStarLvLabel11.gameObject.SetActive(true);
                    mStoryStarLvLabel11.text = mJson.Get("value").GetInt().ToString();
                    break;
                case RankId.guild:
                    mDescLvLabel1_3.text = LanguageManager.GetInstance().GetText("level_tab_label") + ":";
                    mDescLvLabelOther.text = LanguageManager.GetInstance().GetText("level_tab_label") + ":";
                    mLvLabel1_3.text = json.Get("level").GetString();
                    mLvLabelOther.text = json.Get("level").GetString();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Guild rows open the guild panel at once, while other rows first fetch the target's data
        /// from the server.
        /// </summary>
        public void OnClickItem(GameObject go)
        {
            if (mRankId != RankId.guild)
            {
                GetInfo();
            }
            else
            {
                RankGuildInfoController.Create(mJson);
            }
        }

        void GetInfo()
        {
            // The reply arrives later at OnGetInfoSuccess; the request asks for the target's
            // "attackTeam".
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_GET_TARGET_EMBATTLEINFO_REQUEST, OnGetInfoSuccess);
            cmd.AddField("targetGpId", mJson.Get("gpId").GetString());
            cmd.AddField("teamKey", "attackTeam");
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// 获取信息成功
        /// </summary>
        /// <param name="jsonData">Json data.</param>
        void OnGetInfoSuccess(JsonValue jsonData)
        {
            // Passes the row entry, the server reply and the mPlayerType set in Init.
            RankPlayerInfoController.Create(mJson, jsonData, mPlayerType);
        }

        public void CloseItemEffect()
        {
            mPaihangBangEffectBlue.SetActive(false);
        }
    }
}
