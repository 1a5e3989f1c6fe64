/*
 * Instantiates the "GuildHeadIcon" prefab under a parent, gets its controller object through
 * BaseBehavior and initializes it with an icon id through Init and Refresh. Create returns null
 * when the prefab cannot be created, so callers must check the result.
 */
using UnityEngine;

namespace Base 
{
    public class GuildHeadIconController
    {
        private const string GUI_PATH = "GuildHeadIcon";
        public GuildHeadIconController(LSharpBehavior behavior)
        { 
        }

        public static GuildHeadIconController Create(GameObject parent, int iconId)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            if (obj == null)
            {
                return null;
            }
            NGUIUtility.SetParentToIdentity(obj, parent);
            GuildHeadIconController controller = BaseBehavior.GetControllerObj<GuildHeadIconController>(obj);
            controller.Init(iconId);

            return controller;
        }

        private void Init(int iconId)
        {
            Refresh(iconId);
        }

        public void Refresh(int iconId)
        { 
        }
    }
}
