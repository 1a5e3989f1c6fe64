/*
 * Draws one merchant level in the merchant list. Init looks up that level's config for the hero's
 * current level. SetIcon then shows the icon in colour with a selection marker when this level is
 * the current one, and greyed without the marker otherwise. The knapsack icon view is refreshed
 * with the same icon id.
 */
using UnityEngine;
using System;

namespace Base
{
    public class MerchantItemController
    {
        public GameObject iconParent;
        public UISprite icon;
        public GameObject merchantSelectObj;

        private string mIconId;
        private const string PLAYER_ICON_GRAY = "player_icons_gray_atlas";
        private const string PLAYER_ICON = "player_icons_atlas";
        private LSharpBehavior mBehavior;

        public MerchantItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            iconParent = mBehavior.GetCtrl("ml_item_icon_parent");
            icon = mBehavior.GetSprite("ml_item_icon");
            merchantSelectObj = mBehavior.GetCtrl("ml_item_select_obj");
        }

        public void Init(int curMerchantLv, int lv)
        {
            // mIconId must be set before SetIcon, which reads it; GetMerchantConfig returns null
            // when no entry fits the hero level.
            mIconId = ConsortiumManager.GetInstance().GetMerchantConfig(lv).Icon;
            SetIcon(curMerchantLv, lv);
            KnapsackIconView iconView = iconParent.GetComponent<KnapsackIconView>();
            // The config icon is stored as text and must parse as an integer here.
            iconView.Refresh(Int32.Parse(mIconId));
        }

        public void SetIcon(int curMerchantLv, int lv)
        {
            if (curMerchantLv == lv)
            {
                NGUIUtility.SetAtlas(PLAYER_ICON, icon.transform, mIconId.ToString());
                merchantSelectObj.SetActive(true);
            }
            else
            {
                NGUIUtility.SetAtlas(PLAYER_ICON_GRAY, icon.transform, mIconId.ToString());
                merchantSelectObj.SetActive(false);
            }
        }
    }
}
