/*
 * Drives one head-icon cell in the icon picker. The constructor caches the cell's widgets through
 * the LSharpBehavior. Init, which the parent ModifyHeadIconController calls right after cloning
 * the cell, names the cell by ownership and then ShowIcon picks the atlas, the cost display and
 * the preselected state. Ownership and the current selection live in the parent, so every cell
 * reads the same owned list and writes the same selected id. A click selects the icon, and a
 * priced icon whose cost label is showing first opens a confirm dialog; its confirm sends an
 * unlock request, and success adds the icon to the owned list and redraws the cell as free.
 */
using UnityEngine;
using System;

namespace Base
{
    public class HeadIconItemController
    {
        private const string PLAYER_ICON_GRAY = "player_icons_gray_atlas";
        private const string PLAYER_ICON = "player_icons_atlas";

        public GameObject headIcon_;
        public UILabel costNumLabel_;
        public GameObject iconParent_;

        private ModifyHeadIconController modifyIconC;

        private int iconId_;

        public GameObject costIcon_;
        public GameObject selectedIcon_;

        private LSharpBehavior behavior_;

        private int unLockCost;

        public HeadIconItemController()
        { }
        /// <summary>
        /// Only this constructor caches widgets and binds the click handler; the parameterless one
        /// leaves behavior_ and every widget field unset.
        /// </summary>
        public HeadIconItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitItem();
        }

        public void Start()
        { }

        public void Init(GameObject preIconItem, int iconId, ModifyHeadIconController modifyH, int costNum)
        {
            modifyIconC = modifyH;
            // Every cell overwrites the parent's single onNotify delegate, so only the last cell's
            // handler stays attached; each cell shows the same failure tip, so which one wins
            // makes no difference.
            modifyIconC.onNotify = onGetNotify;

            SortItem(preIconItem, iconId);
            iconId_ = iconId;
            ShowIcon(iconId, costNum);
        }

        private void InitItem()
        {
            headIcon_ = behavior_.GetCtrl("modify_head_icon_btn");

            costNumLabel_ = behavior_.GetLabel("head_cost_num_label");

            costIcon_ = behavior_.GetCtrl("head_cost_icon_sprite");
            selectedIcon_ = behavior_.GetCtrl("head_selected_icon_sprite");

            iconParent_ = behavior_.GetCtrl("modify_head_icon_parent");

            UIEventListener.Get(behavior_.gameObject).onClick = OnClickHeadIconSelected;
        }

        private void ShowIcon(int iconId, int cost)
        {
            unLockCost = cost;

            // The cost sprite hides for free icons and for owned icons, e.g. cost 50 with the id
            // already in the owned list hides it; the number label is still written either way.
            if (cost == 0 || modifyIconC.GetHasHeadIcon().Contains(iconId))
            {
                costIcon_.SetActive(false);
            }
            costNumLabel_.text = cost.ToString() ;

            // Marks the toggle to start active so the player's current icon comes up selected.
            if (iconId == PlayerInfo.GetInstance().GetIcon())
            {
                behavior_.gameObject.GetComponent<UIToggle>().startsActive = true;
            }
            // Owned icons get the PLAYER_ICON atlas through GetAtlas(true), and all others get the
            // gray atlas.
            if (modifyIconC.GetHasHeadIcon().Contains(iconId))
                NGUIUtility.SetAtlas(GetAtlas(true), headIcon_.transform, iconId.ToString());
            else
                NGUIUtility.SetAtlas(GetAtlas(false), headIcon_.transform, iconId.ToString());

            KnapsackIconView newView = iconParent_.GetComponent<KnapsackIconView>();
            newView.Refresh(iconId, 1, true);
        }

        /// <summary>
        /// Returns PLAYER_ICON for true and PLAYER_ICON_GRAY for false.
        /// </summary>
        public string GetAtlas(bool isGray)
        {
            return isGray ? PLAYER_ICON : PLAYER_ICON_GRAY;
        }

        public void OnClickHeadIconSelected(GameObject go)
        {
            // The parent's selected id is written before any check, so even a locked icon becomes
            // the selection, and confirmBtn later reads that id back.
            modifyIconC.SetIconId(iconId_);
            // The dialog appears only while unLockCost is nonzero; after a successful unlock
            // ShowIcon(…, 0) resets unLockCost, so later clicks fall through to plain selection.
            if (unLockCost != 0 && costNumLabel_.gameObject.active)
            {
                TalraTo.ConfirmDlg.CreateConfirm(confirmBtn, null, LanguageManager.GetInstance().GetText("confirm_buy_head"));
                return;
            }
            if (PlayerInfo.GetInstance().GetIcon() != iconId_)
            {
                selectedIcon_.SetActive(true);
            }
            // Runs after the previous check, so an icon that isn't owned ends with the mark hidden
            // even if it was just shown.
            if (!modifyIconC.GetHasHeadIcon().Contains(iconId_))
            {
                selectedIcon_.SetActive(false);
            }
        }

        private void onGetNotify()
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("head_modify_fail"), true);
        }

        void confirmBtn(GameObject go)
        {
            // unlockFail does nothing, so a failed request leaves the cell as it was.
            SocketNetCommand macro = new SocketNetCommand(SocketNetCommand.PROTOCAL.REQ_ICON_UNLOCK, unlockSuccess, unlockFail);

            macro.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            macro.AddField("icon", modifyIconC.GetIconId());
            SocketManager.GetInstance().Send(macro);
        }

        void unlockSuccess(JsonValue jsonData)
        {
           RewardInfo Info = new RewardInfo(jsonData);
            RewardManager.GetInstance().ProcessCurrency(Info, false, false);
            WeakTipController.Create(LanguageManager.GetInstance().GetText("buy_head_success"), true);

            // Adding to the shared list makes the parent and the other cells treat this icon as
            // owned from now on.
            modifyIconC.GetHasHeadIcon().Add(modifyIconC.GetIconId());
            ShowIcon(modifyIconC.GetIconId(), 0);
        }

        void unlockFail(JsonValue jsonData)
        { }

        private void SortItem(GameObject item, int id_)
        {
            if (modifyIconC.GetHasHeadIcon().Contains(id_))
            {
                // Owned cells are named "a" and the rest "b", so any ordering by name puts owned
                // icons first.
                behavior_.gameObject.name = "a";
            }
            else 
                behavior_.gameObject.name = "b";
        }
    }
}
