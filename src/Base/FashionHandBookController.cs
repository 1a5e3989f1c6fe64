/*
 * Controls the fashion handbook panel loaded from the "FashionHandBookPanel" asset. Refresh builds
 * a new group data source and starts a coroutine that creates or refreshes one FashionGroupItem
 * per group of the current hero. It also builds the character model view and a hidden
 * total-property box. The list panel stays transparent while it is built and then fades in. The
 * close button ends the UI component, and the total-property button toggles the box.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class FashionHandBookController
    {
        public const string FASHION_HANDBOOK_PATH = "FashionHandBookPanel";

        private LSharpBehavior mBehavior;
        private GameObject mCloseBtn;
        private GameObject mTotalPropBtn;
        private GameObject mListTable;
        private GameObject mListGrid;
        private GameObject mGroupItemObj;
        private UIComponent mRoot;
        private GameObject mCharactorParent;
        private FashionCharactorView mCharactorView;
        private GameObject mTotalPropObj;
        private UIPanel panel_;
 
        private FashionGruopInfoData mData;
        private FashionGropTotalProp mTotalProp;
        /// <summary>
        /// Group items keyed by group id, reused when Refresh runs again.
        /// </summary>
        private Dictionary<int, FashionGroupItem> mItemMap = new Dictionary<int, FashionGroupItem>();

        public FashionHandBookController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        private void InitModel()
        {
            mRoot = mBehavior.GetComponent<UIComponent>();
            panel_ = mBehavior.GetPanel("fashion_handbook_list_scrollview");
            mGroupItemObj = mBehavior.GetCtrl("fashion_handbook_item_obj");
            mGroupItemObj.SetActive(false);
            mListTable = mBehavior.GetCtrl("fashion_handbook_list_table");
            mListGrid = mBehavior.GetCtrl("fashion_handbook_list_grid");
            mCloseBtn = mBehavior.GetCtrl("fashion_close_btn");
            mTotalPropBtn = mBehavior.GetCtrl("fashion_handbook_total_prop_btn");
            mCharactorParent = mBehavior.GetCtrl("fashion_model_site");
            mTotalPropObj = mBehavior.GetCtrl("fashion_handbook_total_prop_box");
        }

        private void ListenerEvent()
        {
            UIEventListener.Get(mCloseBtn).onClick = OnClose;
            UIEventListener.Get(mTotalPropBtn).onClick = OnShowTotalProp;
        }

        /// <summary>
        /// Creates the panel object from the asset bundle and attaches this controller to it.
        /// </summary>
        public static FashionHandBookController Create()
        {
            var go = AssetBundleLoad.Instance.CreateGameObject(FASHION_HANDBOOK_PATH);
            return BaseBehavior.GetControllerObj<FashionHandBookController>(go);
        }

        /// <summary>
        /// The coroutine is started first, but it only builds its items on later frames. The
        /// character view and the total-property box are created in this same call, and a new
        /// total-property controller is created on every Refresh.
        /// </summary>
        public void Refresh()
        {
            mData = new FashionGruopInfoData();
            mBehavior.StartCoroutine(RefreshView());
            RefreshCharactor();
            mTotalProp = FashionGropTotalProp.Create(mTotalPropObj);
            mTotalProp.Refresh();
        }

        /// <summary>
        /// Builds the list over several frames. The panel alpha is set to 0 first, so items are not
        /// seen in mid-layout. The coroutine waits one frame before creating each new item and
        /// another before refreshing it; known items wait one frame and are refreshed in place.
        /// After the loop it repositions the grid, waits a frame, repositions the table, then fades
        /// the panel from 0 to 1 over 0.8 seconds.
        /// </summary>
        private System.Collections.IEnumerator RefreshView()
        {
            panel_.alpha = 0f;
            var groups = mData.GetGroupInfo();
            for(int i=0; i<groups.Count; i++)
            {
                if(!mItemMap.ContainsKey(groups[i]))
                {
                    yield return 0;
                    var item = FashionGroupItem.Create(mGroupItemObj, mListGrid);
                    yield return 0;
                    item.Refresh(groups[i]);
                    mItemMap[groups[i]] = item;
                }
                else
                {
                    yield return 0;
                    mItemMap[groups[i]].Refresh(groups[i]);
                }
            }
            mListGrid.GetComponent<UIGrid>().Reposition();
            yield return 0;
            mListTable.GetComponent<UITable>().Reposition();
            // Adds a TweenAlpha only when the panel has none, so repeated refreshes reuse the same
            // tween.
            var ta = BJUtility.AddComponentIfNull<TweenAlpha>(panel_.gameObject);
            ta.duration = 0.8f;
            ta.from = 0f;
            ta.to = 1f;
            ta.PlayForward();
        }

        /// <summary>
        /// Creates a new character view under the model site on every call and refreshes it with
        /// null.
        /// </summary>
        public void RefreshCharactor()
        {
            mCharactorView = FashionCharactorView.Create(mCharactorParent);
            mCharactorView.Refresh(null);
        }

        public FashionCharactorView GetCharactorView()
        {
            return mCharactorView;
        }

        public void OnClose(GameObject go)
        {
            mRoot.End();
        }

        /// <summary>
        /// Does nothing before Refresh has created the total-property box; after that, each click
        /// flips its visibility.
        /// </summary>
        public void OnShowTotalProp(GameObject go)
        {
            if(mTotalProp == null)
            {
                return;
            }
            mTotalProp.HandView(!mTotalProp.IsActive());
        }
    }
}
