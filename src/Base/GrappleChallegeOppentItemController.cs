/*
 * Builds one member icon in the opponent panel: Create clones a template under a parent, takes the
 * clone's controller, fills the icon from id and rune level and the star label from the star
 * count.
 */
using UnityEngine;

namespace Base
{
    public class GrappleChallegeOppentItemController
    {
        private LSharpBehavior mBehavior;

        private GameObject mItem;
        private UILabel mStarLab;

        public GrappleChallegeOppentItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        public static GrappleChallegeOppentItemController Create(GameObject parent, GameObject item, int id, int star, int runesLevel)
        {
            GameObject obj = NGUITools.AddChild(parent, item);
            // Activated because the opponent panel deactivates the template after building its
            // list.
            obj.SetActive(true);
            GrappleChallegeOppentItemController mObj = BaseBehavior.GetControllerObj<GrappleChallegeOppentItemController>(obj);
            mObj.InitModol(id, star, runesLevel);
            return mObj;
        }

        private void InitModol(int id, int star, int runesLevel)
        {
            mItem = mBehavior.GetCtrl("icon_sprite");
            mItem.GetComponent<KnapsackIconView>().Refresh(id, runesLevel,false);
            mStarLab = mBehavior.GetLabel("star_lab");
            mStarLab.text = BJUtility.CreateQualityStarMini(star);
        }
    }
}
