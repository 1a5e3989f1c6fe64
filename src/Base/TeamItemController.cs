/*
 * Manages one slot in a team grid that can hold an eidolon id and be dragged. Create instantiates
 * the slot, names its object after the index and calls Init. Init stores the id, index and owning
 * controller and wires the drag callbacks so a drag carries this slot's id and index. RefreshIcon
 * replaces the slot's id, can broadcast the old and new ids on "grapple_refresh_state", and shows
 * the icon and enables dragging only when the new id is above zero.
 */
using UnityEngine;

namespace Base
{
    public class TeamItemController
    {
        private LSharpBehavior mBehaviour;

        private GameObject iconObj;

        private KnapsackIconView iconView;

        private GrappleAdjustTeamController ctrl_;

        private bool isHaveEidolon;

        private UISprite indexSprite;

        private int mPanelDepth;

        private GameObject iconParent;

        private DragDropItemController dragItem;

        /// <summary>
        /// Stays -1 until Init sets it.
        /// </summary>
        private int index_ = -1;

        /// <summary>
        /// A value of zero or below means the slot is empty.
        /// </summary>
        private int eidolonId = -1;

        public TeamItemController(LSharpBehavior behaviour)
        {
            this.mBehaviour  = behaviour;
            this.iconObj     = mBehaviour.GetCtrl("icon_sprite");
            this.iconParent  = mBehaviour.GetCtrl("icon");
            this.indexSprite = mBehaviour.GetSprite("team_item_index_sprite");
            this.iconView    = iconObj.GetComponent<KnapsackIconView>();
            this.dragItem    = this.mBehaviour.GetComponent<DragDropItemController>();
        }

        public static TeamItemController Create(GameObject parent, GameObject prefab, int eidolonId, 
            int index, GrappleAdjustTeamController ctrl)
        {
            GameObject childObj = NGUITools.AddChild(parent, prefab);
            childObj.SetActive(true);
            TeamItemController itemCtrl = BaseBehavior.GetControllerObj<TeamItemController>(childObj);
            // The object name is the slot index, for example "4".
            childObj.name = index.ToString();
            itemCtrl.Init(eidolonId, index, ctrl);
            return itemCtrl;
        }

        public void Init(int id, int index, GrappleAdjustTeamController ctrl)
        {
            this.ctrl_ = ctrl;
            this.eidolonId = id;
            iconView.Refresh(eidolonId, false);

            index_ = index;
            // The index wraps every six: index 0 gives suffix 1, and index 7 gives suffix 2.
            indexSprite.spriteName = "gds_suzi_" + ((index_ % 6) + 1);

            // Empty slots hide the icon and cannot be dragged; isHaveEidolon is set true here and
            // left unchanged otherwise.
            if (eidolonId > 0)
            {
                isHaveEidolon = true;
                dragItem.enabled = true;
            }
            else
            {
                iconParent.SetActive(false);
                dragItem.enabled = false;
            }

            // Callbacks are wired even for empty slots, so a later RefreshIcon with an id can
            // enable dragging without rewiring.
            dragItem.SetStartCallBack(SetItemId);
            dragItem.SetEndCallBack(BackItemId);
            dragItem.SetDragIndexCallBack(SetDragIndex);
        }

        private void SetItemId()
        {
            dragItem.SetDragItemId(eidolonId);
        }

        private void BackItemId()
        {

        }

        private void SetDragIndex()
        {
            dragItem.SetDragIndex(index_);
        }

        public void RefreshIcon(int newId, bool isFreshGrid)
        {
            // Refuses to fill an empty slot when the owner reports no room for more. Replacing or
            // clearing an occupied slot passes this check.
            if (!ctrl_.IsCanEmBattle() && eidolonId <= 0)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(
                     LanguageManager.GetInstance().GetText("grapple_team_max_eidolon_tip"), true);
                return;
            }

            if (isFreshGrid)
            {
                // The broadcast sends the old id because eidolonId is only overwritten at the end.
                EventNotificationCenter.GetInstance().Broadcast<int, int>("grapple_refresh_state", eidolonId, 
                    newId);
            }

            if (newId > 0)
            {
                iconParent.SetActive(true);
                isHaveEidolon = true;
                dragItem.enabled = true;
                iconView.Refresh(newId, false);
                bool isHuman = false;
                // Ids 1 through 100 hide the first child of the icon's "Sprite" object, and other
                // ids show it.
                if (newId >= 1 && newId <= 100)
                {
                    isHuman = true;
                }
                Transform trans = iconParent.transform.Find("Sprite");
                if (trans.childCount > 0)
                {
                    trans.GetChild(0).gameObject.SetActive(!isHuman);
                }
            }
            else
            {
                isHaveEidolon = false;
                dragItem.enabled = false;
                iconParent.SetActive(false);
            }
            // Assigned last so the check and the broadcast above still see the previous id.
            eidolonId = newId;
        }

        public int GetEidolonId()
        {
            return eidolonId;
        }

        public bool IsHaveEidolonInBattle()
        {
            return isHaveEidolon;
        }

        public int GetIndex()
        {
            return index_;
        }
    }
}
