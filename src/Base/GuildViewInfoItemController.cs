/*
 * Builds one entry of a guild's function list: the function's name and icon, plus a level label
 * and mask when the function is locked. Create clones a template under a parent, and Init decides
 * locked or unlocked by looking for the function id in the array of opened ids.
 */
using UnityEngine;

namespace Base
{
    public class GuildViewInfoItemController
    {

        private const string GUILD_ICON_GRAY = "player_icons_gray_atlas";

        private const string GUILD_ICON = "player_icons_atlas";

        protected LSharpBehavior mBehavior;
        protected UILabel functionNameLabel;
        protected UISprite functionIcon;
        protected UILabel limitLevelLabel;
        protected GameObject mask;

        /// <summary>
        /// Offset added to a function id to form its icon sprite name.
        /// </summary>
        protected const int SPRITE_COUNT = 200;
        public GuildViewInfoItemController(LSharpBehavior behaviour)
        {
            mBehavior = behaviour;
            functionNameLabel = mBehavior.GetLabel("guild_function_name_label");
            functionIcon = mBehavior.GetSprite("guild_function_item_icon");
            limitLevelLabel = mBehavior.GetLabel("guild_function_level_label");
            mask = mBehavior.GetCtrl("mask");
        }

        /// <summary>
        /// 创造
        /// </summary>
        /// <param name="parentObj"></param>
        /// <param name="preItem"></param>
        /// <param name="id"></param>
        /// <param name="level"></param>
        /// <param name="oppenArray"></param>
        /// <returns></returns>
        public static GuildViewInfoItemController Create(GameObject parentObj, GameObject preItem, int id, int level, int[] oppenArray)
        {
            // The template is activated only for cloning, so the clone starts active while the
            // template stays hidden.
            preItem.SetActive(true);
            GameObject itemObject = NGUITools.AddChild(parentObj, preItem);
            preItem.SetActive(false);
            GuildViewInfoItemController cs = itemObject.GetControllerObj<GuildViewInfoItemController>();
            cs.Init(id, level, oppenArray);
            return cs;
        }

        private void Init(int id, int level, int[] oppenArray)
        {
            bool enable = false;
            // With no opened-id array the entry keeps its prefab texts and icon.
            if (oppenArray == null)
            {
                return;
            }
            for (int i = 0; i < oppenArray.Length; i++)
            {
                if (oppenArray[i] == id)
                {
                    enable = true;
                }
            }

            // An id found in the array means unlocked, and the level label is hidden. Otherwise
            // the label shows the unlock level, for example level 5 gives "LV5", and the mask is
            // shown.
            if (enable == true)
            {
                if (limitLevelLabel != null)
                {
                    limitLevelLabel.gameObject.SetActive(false);
                }
            }
            else
            {
                if (limitLevelLabel != null)
                {
                    limitLevelLabel.gameObject.SetActive(true);
                    limitLevelLabel.text = "LV" + level;
                    mask.SetActive(true);
                }
            }

            string functionKey = string.Format("guild_function_{0}_text", id);

            functionNameLabel.text = LanguageManager.GetInstance().GetText(functionKey);
            // Sprite name example: id 3 gives "203"; the name key for the same id is
            // "guild_function_3_text".
            functionIcon.spriteName = (SPRITE_COUNT + id).ToString();
        }

    }
}
