/*
 * Shows one fashion icon inside a handbook group. Refresh loads the fashion's data and picks the
 * normal icon if the fashion is owned, or the grey atlas if it is not. Clicking the icon opens a
 * detail info view for that fashion. HideAndSign hides the joining sign shown after the icon.
 */
using UnityEngine;

namespace Base
{
    public class FashionGropIconItem
    {
        private LSharpBehavior mBehavior;
        private GameObject mAndSign;
        private KnapsackIconView mIconView;
        private GameObject mIconBtn;
        private FashionData mData = new FashionData();

        public FashionGropIconItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        private void InitModel()
        {
            mAndSign = mBehavior.GetCtrl("fashion_handbook_item_and_sign");
            mIconView = mBehavior.GetCtrl("fashion_handbook_item_iconview").GetComponent<KnapsackIconView>();
            mIconBtn = mBehavior.GetCtrl("fashion_handbook_item_icon");
        }

        private void ListenerEvent()
        {
            UIEventListener.Get(mIconBtn).onClick = OnShowDetail;
        }

        /// <summary>
        /// Clones the template under the parent and activates it before attaching the controller.
        /// </summary>
        public static FashionGropIconItem Create(GameObject obj, GameObject parent)
        {
            var go = NGUITools.AddChild(parent, obj);
            go.SetActive(true);
            var item = BaseBehavior.GetControllerObj<FashionGropIconItem>(go);
            return item;
        }

        public void Refresh(int id)
        {
            mData.RefreshData(id);
            RefreshView();
        }

        /// <summary>
        /// An owned fashion uses the normal icon; any other fashion uses the same id in the
        /// "fashion_icons_gray_atls" atlas.
        /// </summary>
        private void RefreshView()
        {
            if(mData.IsOwn())
            {
                mIconView.Refresh(mData.GetFashionId(), false);
            }
            else
            {
                mIconView.RefreshAtlas(mData.GetFashionId(), "fashion_icons_gray_atls");
            }
        }

        public void HideAndSign()
        {
            mAndSign.SetActive(false);
        }

        /// <summary>
        /// Each click creates a new detail info view and fills it with this icon's fashion id.
        /// </summary>
        private void OnShowDetail(GameObject go)
        {
            var view = FashionDetailInfoView.Create();
            view.Refresh(mData.GetFashionId());
        }
    }
}
