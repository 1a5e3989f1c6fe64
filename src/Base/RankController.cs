/*
 * Fills the ranking panel for one RankId. The header texts and the viewer's own rank and value
 * come from the top-level JSON, and the scrolling list of rows comes from its "ranks" array. Init
 * stores the data, calls SetLabel, then hands the row count and the template to UIEndlessList. Its
 * callback, OnInitItem, builds each RankItemController and records it, so CloseEffect can later
 * turn off every row's effect. Guild rankings also ask GuildManager whether the player has a
 * guild, which decides between the guild block and the no-guild block.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class RankController
    {
        public UIEndlessList mEndlessList;
        public GameObject mRankTabItemParent;
        public GameObject mRankTabItem;
        GameObject mNoGuildObj;
        GameObject mCanGuildObj;
        GameObject mDesc;
        /// <summary>
        /// Looked up only in Init when the rank id is story_star_lv, and used by SetLabel only in
        /// that case.
        /// </summary>
        GameObject mStoryStarLvSpObj;
        UILabel mStoryStarLvLabel;
        public UILabel mDescRankLabel;
        public UILabel mDescLvLabel;
        UILabel mLvLabel;
        UILabel mRankLabel;
        UILabel mRankLabel1;
        BJLanguageTextPair mNoGuildLabel;

        LSharpBehavior mBehavior;
        /// <summary>
        /// The "ranks" array from the last Init; OnInitItem reads row realIndex from it.
        /// </summary>
        JsonValue mRankList;
        /// <summary>
        /// Top-level JSON from the last Init, holding the viewer's own rank and value fields that
        /// SetLabel reads.
        /// </summary>
        JsonValue mJson;
        /// <summary>
        /// Controllers of the rows built so far. The list is cleared on each Init, so CloseEffect
        /// reaches only rows of the current list.
        /// </summary>
        List<RankItemController> mRankItemCtrList = new List<RankItemController>();
        RankId mRankId;
        int mRankCount;
        
        public RankController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;

            mEndlessList = mBehavior.GetCtrl("level_rank_tab").GetComponent<UIEndlessList>(); 
            mDescRankLabel = mBehavior.GetLabel("level_rank_desc_rank_label");
            mLvLabel = mBehavior.GetLabel("item_lv_label");
            mDescLvLabel = mBehavior.GetLabel("level_rank_desc_lv_label");
            mDesc = mBehavior.GetCtrl("level_rank_desc");
            mRankLabel = mBehavior.GetLabel("item_rankx_label");
            mRankLabel1 = mBehavior.GetLabel("item_rankx_label1");
            mRankTabItemParent = mBehavior.GetCtrl("level_rank_tab_grid");
            mRankTabItem = mBehavior.GetCtrl("level_rank_tab_item");

            mNoGuildObj = mBehavior.GetCtrl("item_no_guild");
            mCanGuildObj = mBehavior.GetCtrl("item_can_guild");

            mNoGuildLabel = mBehavior.GetTextPair("item_no_guild_label");
            // Refreshed once here, since the no-guild text does not depend on the data passed to
            // Init.
            mNoGuildLabel.Refresh();
        }

        public void Init(JsonValue json, RankId rankId)
        {
            mRankId = rankId;

            // These controls must be fetched before SetLabel runs, because its story_star_lv
            // branch uses them.
            if (mRankId == RankId.story_star_lv)
            {
                mStoryStarLvSpObj = mBehavior.GetCtrl("item_story_star_lv_sprite");
                mStoryStarLvLabel = mBehavior.GetLabel("item_story_star_lv_num_label");
            }

            mJson = json;
            mRankList = json.Get("ranks");
            mRankCount = mRankList.GetLength();
            SetLabel();

            mRankItemCtrList.Clear();
            // UIEndlessList receives OnInitItem as the per-row callback, together with the row
            // count and the template item. UpdateItem and the grid Reposition follow, so the rows
            // are laid out for the new data.
            mEndlessList.Init(OnInitItem, mRankCount, mRankTabItem);
            mEndlessList.UpdateItem();
            mRankTabItemParent.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// realIndex is the zero-based position in the "ranks" array; RankItemController adds 1 to
        /// get the rank it shows.
        /// </summary>
        public void OnInitItem(GameObject go, int realIndex)
        {
            var ctr = go.GetControllerObj<RankItemController>();
            ctr.Init(realIndex, mRankList.Get(realIndex), mRankId);
            mRankItemCtrList.Add(ctr);
        }

        public void CloseEffect()
        {
            foreach (RankItemController item in mRankItemCtrList)
            {
                item.CloseItemEffect();
            }
        }

        /// <summary>
        /// Writes the header caption and the viewer's own value for the current rank id, then the
        /// viewer's rank. Level, combat power, arena and eidolon show a caption plus a number.
        /// Popularity leaves the caption label untouched. Story star level hides the value labels
        /// and shows the star sprite and count instead.
        /// </summary>
        private void SetLabel()
        {

            switch (mRankId)
            {
                case RankId.level:
                    mDescRankLabel.text = LanguageManager.GetInstance().GetText("rank_role_level");
                    mDescLvLabel.text = LanguageManager.GetInstance().GetText("level_tab_label") + ":";
                    mLvLabel.text = "LV." + mJson.Get("level").GetInt().ToString();
                    break;
                case RankId.popularity:
                    mDescRankLabel.text = LanguageManager.GetInstance().GetText("rank_role_popularity");
                    mLvLabel.text = mJson.Get("value").GetString();
                    break;
                case RankId.combatPower:
                    mDescRankLabel.text = LanguageManager.GetInstance().GetText("rank_role_combatPower");
                    mDescLvLabel.text = LanguageManager.GetInstance().GetText("combatPower_tab_label_select") + ":";
                    mLvLabel.text = mJson.Get("battleCombat").GetInt().ToString();
                    break;
                case RankId.arena:
                    mDescRankLabel.text = LanguageManager.GetInstance().GetText("rank_role_arena");
                    mDescLvLabel.text = LanguageManager.GetInstance().GetText("combatPower_tab_label_select") + ":";
                    mLvLabel.text = mJson.Get("battleCombat").GetInt().ToString();
                    break;
                case RankId.eidolon:
                    mDescRankLabel.text = LanguageManager.GetInstance().GetText("rank_role_eidolon");
                    mDescLvLabel.text = LanguageManager.GetInstance().GetText("combatPower_tab_label_select") + ":";
                    mLvLabel.text = mJson.Get("battleCombat").GetInt().ToString();
                    break;
                case RankId.story_star_lv:
                    mDescRankLabel.text = LanguageManager.GetInstance().GetText("rank_role_story_star_lv");

                    mDescLvLabel.gameObject.SetActive(false);
                    mLvLabel.gameObject.SetActive(false);

                    mStoryStarLvSpObj.SetActive(true);
                    mStoryStarLvLabel.gameObject.SetActive(true);
                    mStoryStarLvLabel.text = mJson.Get("value").GetInt().ToString();
                    break;
                case RankId.guild:
                    // If "societyLevel" is present, the guild block is shown with the guild level;
                    // without it the no-guild block is shown.
                    if (mJson.Get("societyLevel") != null)
                    {
                        mNoGuildObj.SetActive(false);
                        mCanGuildObj.SetActive(true);
                        mLvLabel.text = mJson.Get("societyLevel").GetInt().ToString();
                        mDescRankLabel.text = LanguageManager.GetInstance().GetText("rank_role_guild");
                        mDescLvLabel.text = LanguageManager.GetInstance().GetText("level_tab_label") + ":";
                    }
                    else
                    {
                        mNoGuildObj.SetActive(true);
                        mCanGuildObj.SetActive(false);
                    }

                    // Runs after the societyLevel check, so when GuildManager has no guild info
                    // the no-guild block wins whatever the JSON holds, and the level labels are
                    // hidden too.
                    if (!IsHaveGuide())
                    {
                        mNoGuildObj.SetActive(true);
                        mCanGuildObj.SetActive(false);
                        mDescLvLabel.gameObject.SetActive(false);
                        mLvLabel.gameObject.SetActive(false);
                    }

                    break;
                default:
                    break;
            }
            // Ranks above 9999 are capped and given a plus sign: 12345 shows "9999+". Ranks of
            // 9999 and below show as they are, so 42 shows "42".
            int rankNumber = mJson.Get("rank").GetInt();
            if (rankNumber > 9999)
            {
                rankNumber = 9999;
                this.mRankLabel.text = rankNumber.ToString() + "+";
                this.mRankLabel1.text = rankNumber.ToString() + "+";
            }
            else
            {
                this.mRankLabel.text = rankNumber.ToString();
                this.mRankLabel1.text = rankNumber.ToString();
            }
            
        }

        /// <summary>
        /// Returns true exactly when GuildManager returns guild info.
        /// </summary>
        bool IsHaveGuide()
        {
            GuildInfo tmpGInfo = GuildManager.GetInstance().GetGuildInfo();

            if (tmpGInfo != null)
            {
                return true;
            }

            return false;
        }
    }
}
