/*
 * Creates one opponent member icon on the ready panel. Create clones the template under the
 * parent, activates the clone, gets its controller and calls InitModol, which sets the icon
 * through KnapsackIconView. It then fills the star label with one "xx|" per star, so a star count
 * of zero or less leaves the label empty.
 */
using UnityEngine;

namespace Base
{
    public class GrappleFightReadyItemController
    {
        LSharpBehavior mBehavior;
        GameObject mItem;

        public GrappleFightReadyItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        UILabel mStarLab;
        /// <summary>
        /// The template may be inactive, so the clone is activated right after it is added.
        /// </summary>
        public static GrappleFightReadyItemController Create(GameObject parent, GameObject item, int id, int star)
        {
            GameObject obj = NGUITools.AddChild(parent, item);
            obj.SetActive(true);
            GrappleFightReadyItemController controller = BaseBehavior.GetControllerObj<GrappleFightReadyItemController>(obj);
            controller.InitModol(id, star);
            return controller;
        }

        void InitModol(int id, int star)
        {
            mItem = mBehavior.GetCtrl("icon_sprite");
            mItem.GetComponent<KnapsackIconView>().Refresh(id, false);
            mStarLab = mBehavior.GetLabel("star_lab");
            string starText = string.Empty;
            for(int i = 0; i < star; ++i)
            {
                starText += "xx|";
            }
            mStarLab.text = starText;
        }
    }
}
