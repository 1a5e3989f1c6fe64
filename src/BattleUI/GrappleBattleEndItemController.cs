/*
 * Builds one round entry in the battle-end lists. It clones the template under the given parent
 * and sets a win or lose background. It then adds an icon for each team entry, passing the member
 * info on to every icon.
 */
using UnityEngine;

namespace BattleUI
{
    public class GrappleBattleEndItemController
    {

        private LSharpBehavior behavior_;
        private UISprite mItemResultBg;
        private GameObject mItemGridList;
        private GameObject mItemIconItem;
        
        public GrappleBattleEndItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
        }

        public static GrappleBattleEndItemController Create(GameObject preObj, GameObject parent, bool isWin, JsonValue team, JsonValue list)
        {
            // The clone is activated explicitly before the controller is fetched and initialised.
            GameObject go = NGUITools.AddChild(parent, preObj);
            go.SetActive(true);
            GrappleBattleEndItemController controller = BaseBehavior.GetControllerObj<GrappleBattleEndItemController>(go);
            controller.Init(isWin, team, list);
            return controller;
        }

        private void Init(bool isWin, JsonValue team, JsonValue list)
        {
            mItemResultBg = behavior_.GetSprite("item_result_bg");
            mItemGridList = behavior_.GetCtrl("item_grid_list");
            mItemIconItem = behavior_.GetCtrl("item_icon_item");

            if (isWin)
            {
                mItemResultBg.spriteName = "icon_win";
            }
            else
            {
                mItemResultBg.spriteName = "icon_lose";
            }
            // Resizes the background to the size of whichever sprite was just chosen.
            mItemResultBg.MakePixelPerfect();

            for (int i = 0; i < team.GetLength(); i++)
            {
                // Entries equal to "0" get no icon; every other entry is passed on as an item id
                // string.
                if (team.Get(i).GetString() != "0")
                {
                    GrappleBattleEndItemItemController.Create(mItemIconItem, mItemGridList, team.Get(i).GetString(), list);
                }
            }
        }
    }
}
