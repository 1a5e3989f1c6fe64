/*
 * Drives one clickable UI node that is tied to a chapter. The constructor looks up the title label
 * and the occupier widgets, and hooks the click. SetNodeInfo then stores the chapter, fills the
 * title from its config, and shows or hides the occupier name and logo from JSON. A click opens
 * the team view for the stored chapter.
 */
using UnityEngine;

namespace Base
{
    public class GuildLandOccupyNodeItemController
    {
        private LSharpBehavior mBehavior = null;

        private UILabel mNodeLabel;

        /// <summary>
        /// Chapter used if the node is clicked before SetNodeInfo runs.
        /// </summary>
        private int mChapterId = 100;

        private GuildLandOccupyConfig mConfig;

        private GameObject mOccupyInfoObj;
        private UISprite mOccupyInfoLogo;
        private UILabel mOccupyInfoNameLabel;

        public GuildLandOccupyNodeItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mNodeLabel = mBehavior.GetLabel("nodeLabel1");
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClickNodeItem;

            mOccupyInfoObj = mBehavior.GetCtrl("occupy_info");
            mOccupyInfoLogo = mBehavior.GetSprite("occupy_info_logo");
            mOccupyInfoNameLabel = mBehavior.GetLabel("occupy_info_name_label");
        }

        // 设置节点数据
        public void SetNodeInfo(int chapterId, JsonValue json)
        {
            mChapterId = chapterId;
            
            mConfig = GuildManager.GetInstance().GetGuildLandOccupyConfig(mChapterId);

            mNodeLabel.text = string.Format(LanguageManager.GetInstance().GetText(mConfig.GetTitle()));

            // The occupier panel hides only when both name and logo are null, so if either is
            // present both are read.
            if (json.Get("name").IsNull() && json.Get("logo").IsNull())
            {
                mOccupyInfoObj.SetActive(false);
            }
            else
            {
                mOccupyInfoObj.SetActive(true);

                // The integer logo becomes the sprite name, so logo 3 selects sprite "3".
                mOccupyInfoLogo.spriteName = json.Get("logo").GetInt().ToString();
                mOccupyInfoNameLabel.text = json.Get("name").GetString();
            }
        }

        public void OnClickNodeItem(GameObject go)
        {
            BJDebug.LogCG("OnClickNodeItem");
            // Uses the chapter from the last SetNodeInfo call, or 100 if it was never called.
            GuildLandOccupyTeamController.Create(mChapterId);
        }
    }
}
