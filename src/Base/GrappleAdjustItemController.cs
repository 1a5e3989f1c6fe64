/*
 * Controls one entry of the left companion list. It shows stars, level and icon, reports clicks to
 * the panel's place or remove delegates, and hands over its id when a drag starts. The up state
 * (placed in a team) switches the click handler, dims the icon, disables dragging and prefixes the
 * object name, which orders the entries in the parent grid. It also listens to
 * "grapple_refresh_state" to change state when its id is taken down or put up.
 */
using UnityEngine;

namespace Base
{
    public class GrappleAdjustItemController
    {

        private LSharpBehavior mBehaviour;

        private UILabel starLabel;
        private GameObject iconObj;
        private UILabel levelLabel;
        private GameObject upObj;

        private SystemDelegate.IntDelegate callBack_;
        private int eidolonId;

        private DragDropItemController dragItem;

        private UIGrid parentObj;

        private SystemDelegate.IntDelegate OnUpDele_;
        private SystemDelegate.IntDelegate OnDownDele_;

        private int mPanelDepth;

        public GrappleAdjustItemController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
            starLabel = mBehaviour.GetLabel("star_label");
            iconObj = mBehaviour.GetCtrl("icon_sprite");
            levelLabel = mBehaviour.GetLabel("level_label");
            upObj = mBehaviour.GetCtrl("up_obj");
            dragItem = mBehaviour.GetComponent<DragDropItemController>();

            // The entry starts in the unplaced state, so a click asks to place it.
            UIEventListener.Get(mBehaviour.gameObject).onClick = OnUpObjClick;
            EventNotificationCenter.GetInstance().AddListener<int, int>("grapple_refresh_state", RefreshIconState);
        }

        /// <summary>
        /// 创建一个出战伙伴按钮
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="prefab"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static GrappleAdjustItemController Create(GameObject parent, GameObject prefab, EidolonInfo info)
        {
            GameObject obj = NGUITools.AddChild(parent, prefab);
            obj.SetActive(true);
            GrappleAdjustItemController eidolonItemController = BaseBehavior.GetControllerObj<GrappleAdjustItemController>(obj);
            eidolonItemController.Init(info, parent);
            return eidolonItemController;
        }

        public void SetCallBackFun(SystemDelegate.IntDelegate OnUpDele, SystemDelegate.IntDelegate OnDownDele)
        {
            OnUpDele_ = OnUpDele;
            OnDownDele_ = OnDownDele;
        }

        /// <summary>
        /// 根据伙伴信息设置按钮各属性
        /// </summary>
        /// <param name="info"></param>
        /// <param name="parent"></param>
        private void Init(EidolonInfo info, GameObject parent)
        {
            parentObj = parent.GetComponent<UIGrid>();
            starLabel.text = BJUtility.CreateQualityStarMini(info.GetStar());
            eidolonId = info.GetEidolonID();
            // The name encodes combat so that name order puts the strongest first. Combat 12345
            // gives 10000000 - 12345 = 9987655, formatted to at least seven digits.
            mBehaviour.gameObject.name = string.Format("{0:0000000}", 10000000 - info.GetBattleCombat());
            iconObj.GetComponent<KnapsackIconView>().Refresh(eidolonId, false);
            levelLabel.text = info.GetLevel().ToString();
            // When a drag starts, the drag component is given this companion's id.
            dragItem.SetStartCallBack(SetItemId);
            dragItem.SetEndCallBack(BackItemId);
        }

        private void SetItemId()
        {
            dragItem.SetDragItemId(eidolonId);
        }

        private void BackItemId()
        {
        }

        /// <summary>
        /// One broadcast names the id leaving and the id joining. If both match this item, it ends
        /// up placed, because the up check runs second.
        /// </summary>
        private void RefreshIconState(int downId, int upId)
        {
            if (eidolonId == downId)
            {
                IconState(false);
            }
            if (eidolonId == upId)
            {
                IconState(true);
            }
        }

        public bool IsUpState()
        {
            // The placed state is read from whether upObj is active.
            return upObj.active;
        }

        /// <summary>
        /// up状态
        /// </summary>
        /// <param name="isUp">true 上阵</param>
        public void IconState(bool isUp)
        {
            // Dragging is disabled while the entry is placed.
            upObj.SetActive(isUp);
            dragItem.enabled = !isUp;
            UISprite icon = iconObj.GetComponent<UISprite>();

            if (isUp)
            {
                // Prefixing 0 moves the entry toward the front in name order. The else branch
                // strips the first character unconditionally, so each false call must follow a
                // true one, or a digit of the combat key is lost.
                mBehaviour.gameObject.name = 0 + mBehaviour.gameObject.name;
                icon.alpha = 0.53f;
                UIEventListener.Get(mBehaviour.gameObject).onClick = OnDownObjClick;
            }
            else
            {
                mBehaviour.gameObject.name = mBehaviour.gameObject.name.Substring(1);
                icon.alpha = 1;
                UIEventListener.Get(mBehaviour.gameObject).onClick = OnUpObjClick;
            }

            // Re-lays out the grid so the renamed entry moves to its new place.
            parentObj.Reposition(); 
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int, int>("grapple_refresh_state", RefreshIconState);
           
        }

        private void OnUpObjClick(GameObject go)
        {
            if (OnUpDele_ != null)
            {
                OnUpDele_(eidolonId);
            }
        }

        private void OnDownObjClick(GameObject go)
        {
            if (OnDownDele_ != null)
            {
                OnDownDele_(eidolonId);
            }
        }
    }
}
