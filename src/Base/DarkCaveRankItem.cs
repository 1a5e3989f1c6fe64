/*
 * Binds one row of the dark cave ranking list. The constructor finds the row's labels and medal
 * sprites, refreshes two text pairs, and wires the detail button to InitRankInfoDetail while
 * hiding it. Init takes the row's JSON entry, the owning controller and a zero-based index.
 * Indices 0 to 2 show a medal sprite in place of the number label, and every row then fills in
 * level, name and best floor. A detail click hands the stored JSON back to the controller.
 */
using UnityEngine;

namespace Base
{
    public class DarkCaveRankItem
    {
        LSharpBehavior mBehavior;
        /// <summary>
        /// Text of the entry's "gpId" node, taken with ToString.
        /// </summary>
        string gpId_;

        UILabel rank;
        UILabel rank1;
        UILabel level;
        UILabel heroName;

        UISprite firstLab_;
        UISprite secondLab_;
        UISprite thirdLab_;

        BJLanguageTextPair mPassLabel_;
        BJLanguageTextPair mDetailMenuLabel_;
        UILabel passValueLabel_;

        GameObject detailMenuBtn_;

        int praiseCount_;
        GameObject arenaRankMenu_;            
        JsonValue mJson;

        DarkCaveRankController ctrl_;
        //================================
        // 构造函数
        //================================
        public DarkCaveRankItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            firstLab_ = mBehavior.GetSprite("darkCave_rank_level_first_label");
            secondLab_ = mBehavior.GetSprite("darkCave_rank_level_second_label");
            thirdLab_ = mBehavior.GetSprite("darkCave_rank_level_third_label");

            rank = mBehavior.GetLabel("darkCave_rankvalue_label");
            rank1 = mBehavior.GetLabel("darkCave_rankvalue_label1");
            level = mBehavior.GetLabel("darkCave_ranklevelvalue_label");
            heroName = mBehavior.GetLabel("darkCave_rankname_label");

            mPassLabel_ = mBehavior.GetTextPair("dark_cave_pass_record_label");
            mDetailMenuLabel_ = mBehavior.GetTextPair("darkCave_detail_menu_label");
            mPassLabel_.Refresh();
            mDetailMenuLabel_.Refresh();
            passValueLabel_ = mBehavior.GetLabel("darkCave_rank_passvalue_label");
            detailMenuBtn_ = mBehavior.GetCtrl("darkCave_detail_menu_btn");
            UIEventListener.Get(detailMenuBtn_).onClick = InitRankInfoDetail;
            // Starts hidden after its click handler is set.
            detailMenuBtn_.SetActive(false);
        }

        //================================
        // 创建排行版Item控制器
        //================================
        public static DarkCaveRankItem Create(GameObject preItem, GameObject parent)
        {
            // Clones the template under the parent and activates the clone, because the ranking
            // controller keeps the template inactive.
            GameObject obj = NGUITools.AddChild(parent, preItem);
            obj.SetActive(true);
            DarkCaveRankItem ctrl = BaseBehavior.GetControllerObj<DarkCaveRankItem>(obj);
            return ctrl;
        }

        public void Start()
        {

        }

        public void Init(JsonValue json, DarkCaveRankController ctrl, int index)
        {
            ctrl_ = ctrl;
            mJson = json;
            gpId_ = json.Get("gpId").ToString();

            // All medals are cleared first, so a row that showed a medal does not keep it when it
            // is bound to another index.
            firstLab_.gameObject.SetActive(false);
            secondLab_.gameObject.SetActive(false);
            thirdLab_.gameObject.SetActive(false);
            // rank1 always gets the one-based number, including for the top three; for example,
            // index 0 shows "1".
            rank1.text = (index + 1).ToString();
            // Indices 0, 1 and 2 hide the number label and show the first, second or third medal.
            // Any later index writes index + 1; for example, index 4 shows "5".
            if (index == 0)
            {
                rank.gameObject.SetActive(false);
                firstLab_.gameObject.SetActive(true);
            }
            else if (index == 1)
            {
                rank.gameObject.SetActive(false);
                secondLab_.gameObject.SetActive(true);
            }
            else if (index == 2)
            {
                rank.gameObject.SetActive(false);
                thirdLab_.gameObject.SetActive(true);
            }
            else
            {
                rank.text = (index + 1).ToString();
                rank1.text = rank.text;
            }
            // Re-enables the number label and clears the medals for rows past the top three,
            // undoing a top-three binding the row may have had.
            if (index > 2)
            {
                rank.gameObject.SetActive(true);
                firstLab_.gameObject.SetActive(false);
                secondLab_.gameObject.SetActive(false);
                thirdLab_.gameObject.SetActive(false);
            }
            // Level is taken as the node's text, while name is read as a string value.
            level.text = json.Get("level").ToString();
            heroName.text = json.Get("name").GetString();
            // The "maxCaveId" best floor, shown as an integer.
            passValueLabel_.text = json.Get("maxCaveId").GetInt().ToString();
        }

        void InitRankInfoDetail(GameObject go)
        {
            // Passes the detail button as the menu's parent object.
            ctrl_.LoadArenaRankMenu(mJson, detailMenuBtn_);
        }
    }
}
