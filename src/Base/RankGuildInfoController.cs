/*
 * Opens a guild detail panel from one guild row of the ranking JSON. Create instantiates the panel
 * prefab, gets its controller and passes the row to Init. Init writes the logo, level, name,
 * combat power, member count, leader name and description. The constructor caches the labels and
 * refreshes five fixed captions.
 */
using UnityEngine;

namespace Base
{
    public class RankGuildInfoController
    {
        const string GUI_PATH = "RankGuildInfoPanel";

        LSharpBehavior mBehavior;

        UISprite mLogo;
        UILabel mLvLabel;
        UILabel mNameLabel;
        UILabel mBcNumLabel;
        UILabel mGuildNumLabel;
    	UILabel mSocietyLordNameLabel;
        UILabel mDesLabel;

        BJLanguageTextPair[] mTexts;

        public RankGuildInfoController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;

            mLogo = mBehavior.GetSprite("logo");
            mLvLabel = mBehavior.GetLabel("lv_label");
            mNameLabel = mBehavior.GetLabel("name_label");
            mBcNumLabel = mBehavior.GetLabel("bc_num_label");
            mGuildNumLabel = mBehavior.GetLabel("guild_num_label");
			mSocietyLordNameLabel = mBehavior.GetLabel("societyLordNameLabel");
            mDesLabel = mBehavior.GetLabel("des_label");

            // Five fixed captions, each refreshed once in the loop below.
            mTexts = new BJLanguageTextPair[5];
            mTexts[0] = mBehavior.GetTextPair("des_title_label");
            mTexts[1] = mBehavior.GetTextPair("bc_label");
            mTexts[2] = mBehavior.GetTextPair("societyLordLabel");
            mTexts[3] = mBehavior.GetTextPair("rank_guild_info_title_label");
            
            mTexts[4] = mBehavior.GetTextPair("guild_num_text_label");
            for (int i = 0; i < mTexts.Length; i++)
            {
                mTexts[i].Refresh();
            }
        }

        /// <summary>
        /// Callers only need the JSON row; the panel is loaded by name, filled and returned in one
        /// step.
        /// </summary>
        public static RankGuildInfoController Create(JsonValue json)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            RankGuildInfoController ctr = go.GetControllerObj<RankGuildInfoController>();
            ctr.Init(json);
            return ctr;
        }

        /// <summary>
        /// Most fields become text by concatenating with "", so a member count of 12 out of 30
        /// reads "12/30".
        /// </summary>
        void Init(JsonValue json)
        {
            mLogo.spriteName = json.Get("logo") + "";
            mLvLabel.text = "Lv." + json.Get("level").GetString();
            mNameLabel.text = json.Get("name") + "";
            mBcNumLabel.text = json.Get("battleCombat") + "";
            mGuildNumLabel.text = json.Get("memberNum") + "" + "/" + json.Get("maxMemberNum") + "";
			mSocietyLordNameLabel.text = json.Get("societyLordName") + "";
            // Each literal backslash followed by n in the description becomes a real line break.
            mDesLabel.text = (json.Get("des") + "").Replace("\\n", "\n");
        }

    }
}
