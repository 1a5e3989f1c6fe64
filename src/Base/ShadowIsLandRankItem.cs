/*
 * Fills one row of the rank list from a player's JSON entry. Create copies the row template under
 * the list parent and passes the entry to Init. Init shows a medal for ranks 1 to 3 or the rank
 * number otherwise, the name and score, a sex icon and, for world ranks only, the area name.
 */
using UnityEngine;

namespace Base
{
    public class ShadowIsLandRankItem
    {
        private LSharpBehavior mBehavior;
        /// <summary>
        /// Medal objects for ranks 1, 2 and 3, indexed by rank - 1.
        /// </summary>
        private GameObject[] mRankIconThree;

        private UILabel mRankValLab;
        private UILabel mRankValLab1;
        private UILabel mNameValLab;
        private UILabel mScoreValLab;
        private UILabel mScoreLab;
        private UILabel mAreaName;
        private GameObject mSexBoyIcon;
        private GameObject mSexGirlIcon;

        public ShadowIsLandRankItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            InitModol();
        }

        public static ShadowIsLandRankItem Create(GameObject parent, GameObject item,JsonValue json,bool isWorldRank=false)
        {
            GameObject go = NGUITools.AddChild(parent, item);
            go.SetActive(true);
            ShadowIsLandRankItem script = BaseBehavior.GetControllerObj<ShadowIsLandRankItem>(go);

            script.Init(json, isWorldRank);
            return script;
        }

        private void InitModol()
        {
            mRankIconThree = new GameObject[3];
            mRankIconThree[0] = mBehavior.GetCtrl("message_item_rank_one");
            mRankIconThree[1] = mBehavior.GetCtrl("message_item_rank_two");
            mRankIconThree[2] = mBehavior.GetCtrl("message_item_rank_three");
            mRankValLab = mBehavior.GetLabel("message_item_rank_label");
            mRankValLab1 = mBehavior.GetLabel("message_item_rank_label1");
            mNameValLab = mBehavior.GetLabel("message_item_name_label");
            mScoreValLab = mBehavior.GetLabel("message_item_score_val_label");
            mScoreLab = mBehavior.GetLabel("message_item_score_label");
            mScoreLab.text = LanguageManager.GetInstance().GetText("grapple_my_score_label");
            mSexBoyIcon = mBehavior.GetCtrl("message_item_sex_boy");
            mSexGirlIcon = mBehavior.GetCtrl("message_item_sex_girl");
            mAreaName = mBehavior.GetLabel("message_item_area");
        }

        /// <summary>
        /// Apart from the area label, this only turns widgets on, relying on each row being a fresh
        /// copy made by Create.
        /// </summary>
        private void Init(JsonValue json,bool isWorldRank)
        {
            JsonValue fightInfoJo = json.Get("fightingInfo");
            int rank = fightInfoJo.Get("rank").GetInt();
            SetRankIcon(rank);

            mNameValLab.text = json.Get("name").GetString();
            mScoreValLab.text = fightInfoJo.Get("score").GetString();

            // A heroId of 1 shows the boy icon; any other value shows the girl icon.
            if (json.Get("heroId").GetInt() == 1)
            {
                mSexBoyIcon.SetActive(true);
            }
            else
            {
                mSexGirlIcon.SetActive(true);
            }

            if (isWorldRank)
            {
                mAreaName.gameObject.SetActive(true);
                mAreaName.text = json.Get("areaName").GetString();
            }
            else
            {
                mAreaName.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Ranks below 1 show neither a medal nor a number. Rank 2 activates mRankIconThree[1], and
        /// rank 7 shows "7" in both labels.
        /// </summary>
        private void SetRankIcon(int rank)
        {
            if (rank < 1)
            {
                return;
            }
            if (rank <= 3)
            {
                mRankIconThree[rank - 1].SetActive(true);
            }
            else if (rank > 3)
            {
                mRankValLab.gameObject.SetActive(true);
                mRankValLab1.gameObject.SetActive(true);
                mRankValLab.text = rank.ToString();
                mRankValLab1.text = rank.ToString();
            }
        }

    }
}
