/*
 * Drives one team-slot icon: Create clones the item template under a grid parent, activates it and
 * fills it through Refresh, which can be called again to reuse the slot.
 */
using UnityEngine;

namespace Base
{
    public class PlayerInfoEmbattleIconCtrl
    {
        private LSharpBehavior mBehavior;
        private GameObject mIconObj;
        private UILabel mLvLabel;
        private UISprite mNatureSprite;
        private UILabel mStarLabel;

        public PlayerInfoEmbattleIconCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mIconObj = mBehavior.GetCtrl("icon_sprite");
            mLvLabel = mBehavior.GetLabel("level_lab");
            mNatureSprite = mBehavior.GetSprite("nature_sprite");
            mStarLabel = mBehavior.GetLabel("star_lab");
        }

        public static PlayerInfoEmbattleIconCtrl Create(GameObject item, GameObject parent, int modelId, int level, int star, int nature, int runesLevel)
        {
            GameObject obj = NGUITools.AddChild(parent, item);
            obj.SetActive(true);
            PlayerInfoEmbattleIconCtrl ctrl = BaseBehavior.GetControllerObj<PlayerInfoEmbattleIconCtrl>(obj);
            ctrl.Refresh(modelId, level, star, nature, runesLevel);
            return ctrl;
        }

        public void Refresh(int modelId, int level, int star, int nature, int runesLevel)
        {
            // A modelId of 0 marks an empty slot: icon, level, nature and star are all hidden and
            // the method returns before the icon view is touched.
            bool isEmpty = modelId == 0;
            mIconObj.SetActive(!isEmpty);
            mLvLabel.gameObject.SetActive(!isEmpty);
            mNatureSprite.gameObject.SetActive(!isEmpty);
            mStarLabel.gameObject.SetActive(!isEmpty);
            if (isEmpty)
            {
                return;
            }
            mIconObj.GetComponent<KnapsackIconView>().Refresh(modelId, runesLevel, false);
            mLvLabel.text = level.ToString();
            // The sprite name is the nature name with _eidolon appended, so a name N becomes
            // N_eidolon.
            mNatureSprite.spriteName = GuildCommonFunc.GetNatureSpriteNameFromNatureId(nature) + "_eidolon";
            mStarLabel.text = BJUtility.CreateQualityStarMini(star);
        }
    }
}
