/*
 * Shows one official evaluation entry. The constructor caches the table, the level sprite and the
 * title text pair, and refreshes the title. RefreshInfo sets the level sprite from the JSON
 * "levelImg" field and asks the table to lay itself out again.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 英雄评测官方评测Item
    /// </summary>
    public class ForumOfficialEvaluateItemController : EidolonForumEvaluateItemBaseController
    {
        public GameObject table;
        public UISprite levelSprite;
        public UILabel levelLabel;
        public BJLanguageTextPair evaluationTitleText;

        public ForumOfficialEvaluateItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }
        void InitStart()
        {
            InitInfo();

        }
        public void InitInfo()
        {
            table = behavior_.GetCtrl("ef_table");
            levelSprite = behavior_.GetSprite("ef_evaluation_level");
            evaluationTitleText = behavior_.GetTextPair("ef_evaluation_title_label1");
            evaluationTitleText.Refresh();
        }

        public void RefreshInfo(JsonValue json)
        {
            string levelImg = json.Get("levelImg").ToString();
            levelSprite.spriteName = levelImg;
            // Flags the NGUI table to reposition its children on its next update, after the sprite
            // change.
            table.GetComponent<UITable>().repositionNow = true;

        }


    }
}
