/*
 * Creates one row of a lineup list from JSON, showing level, star rating, icon and a name. Create
 * adds a copy of the prefab under the parent, activates it, gets its controller and calls Init.
 * The name comes from the eidolon config when the icon id falls in a set range, from targetName
 * when one is given, and otherwise from the local player's name.
 */
using System;
using UnityEngine;

namespace Base
{
    public class GrappleRoundsItemController
    {
        private LSharpBehavior mBehaviour;

        private UILabel itemName;

        private UILabel starLabel;

        private GameObject iconObj;

        private UILabel levelLabel;

        public GrappleRoundsItemController(LSharpBehavior behaviour)
        {
            this.mBehaviour = behaviour;
            this.itemName   = mBehaviour.GetLabel("item_name");
            this.starLabel  = mBehaviour.GetLabel("star_label");
            this.iconObj    = mBehaviour.GetCtrl("icon_sprite");
            this.levelLabel = mBehaviour.GetLabel("level_label");
        }

        public static GrappleRoundsItemController Create(GameObject parent, GameObject prefab, JsonValue json, string targetName = "")
        {
            GameObject childObj = NGUITools.AddChild(parent, prefab);
            childObj.SetActive(true);

            GrappleRoundsItemController itemCtrl = BaseBehavior.GetControllerObj<GrappleRoundsItemController>(childObj);
            itemCtrl.Init(json, targetName);
            return itemCtrl;
        }

        /// <summary>
        /// The JSON must carry "icon", "star" and "level" as integers.
        /// </summary>
        private void Init(JsonValue json, string targetName)
        {
            KnapsackIconView iconView = iconObj.GetComponent<KnapsackIconView>();
            int icon  = json.Get("icon").GetInt();
            int star  = json.Get("star").GetInt();
            int level = json.Get("level").GetInt();
            this.levelLabel.text = level.ToString();
            this.starLabel.text  = BJUtility.CreateQualityStarMini(star);
            iconView.Refresh(icon, false);
            // The name label is optional on the prefab; without it, only the level, stars and icon
            // are filled.
            if (itemName != null)
            {
                // Icons 70001 through 70999 are named from the eidolon config; 70000 itself falls
                // through to the player or target name.
                if (icon > 70000 && icon <= 70999)
                {
                    EidolonConfig eidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(icon);
                    itemName.text = eidolonConfig.GetName();
                }
                else
                {

                    // An empty targetName, the default, makes the row show the local player's
                    // name.
                    if (targetName.Equals(string.Empty))
                    {
                        itemName.text = PlayerInfo.GetInstance().GetName();
                    }
                    else
                    {
                        itemName.text = targetName;
                    }
                }
            }
        }
    }
}
