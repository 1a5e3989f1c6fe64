/*
 * Runs the fashion detail popup. Create instantiates the panel prefab and fetches its controller.
 * Refresh loads a FashionData for an id and fills the icon, quality, level, name and both property
 * lists. The dress button previews the fashion on the handbook panel's character view, and the
 * close background either ends or destroys the popup. OnDestroy drops the cached data, so the view
 * must not be refreshed afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class FashionDetailInfoView {
		public static string FASHION_DETAIL_INFO_VIEW_PATH = "FashionDetailInfoPanel";
		private FashionData mData = new FashionData();
		/// <summary>
		/// 穿戴按钮
		/// </summary>
		private GameObject mDressBtn;
		private GameObject mPropTable;
		private GameObject mPropBasicGrid;
		private GameObject mPropBasicItem;
		/// <summary>
		/// Basic property rows keyed by property key and reused across refreshes. A row is created
		/// only the first time its key appears.
		/// </summary>
		private Dictionary<string,BattlePropItem> mBasicMap = new Dictionary<string, BattlePropItem>();
		private GameObject mPropExtraGrid;
		private GameObject mPropExtraItem;
		private Dictionary<string,FashionExtraPropItem> mExtraPropMap = new Dictionary<string, FashionExtraPropItem>();
		private GameObject mCloseBg;
		private KnapsackIconView mIconView;
		private UILabel mLvLab;
		private UILabel mQualityLab;
		private UISprite mQualitySprite;
		private UILabel mNameLab;
		private UIComponent mRoot;

		private LSharpBehavior mBehavior;
		public FashionDetailInfoView(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
			ListenerEvent();
		}
		
		private void InitModel ()
		{
			mRoot = mBehavior.GetComponent<UIComponent>();
			mLvLab = mBehavior.GetLabel("fashion_detail_icon_lv_lab");
			mIconView = mBehavior.GetCtrl("fashion_detail_icon_view").GetComponent<KnapsackIconView>();
			mDressBtn = mBehavior.GetCtrl("fashion_detail_dress_btn");
			mPropTable = mBehavior.GetCtrl("fashion_detail_prop_table");
			mPropBasicGrid = mBehavior.GetCtrl("fashion_detail_prop_basic_grid");
			mPropBasicItem = mBehavior.GetCtrl("fashion_detail_basic_prop_item");
			// Hides the template row that the basic and extra refresh methods pass to the item
			// Create calls.
			mPropBasicItem.SetActive(false);
			mPropExtraGrid = mBehavior.GetCtrl("fashion_detail_prop_extra_grid");
			mPropExtraItem = mBehavior.GetCtrl("fashion_detail_extra_prop_item");
			mPropExtraItem.SetActive(false);
			mCloseBg = mBehavior.GetCtrl("fashion_detail_close_bg");
			mQualityLab = mBehavior.GetLabel("fashion_detail_qua_lab");
			mNameLab = mBehavior.GetLabel("fashion_detail_name_lab");
			mQualitySprite = mBehavior.GetSprite("item_quality_sprite");
		}
		
		private void ListenerEvent ()
		{
			UIEventListener.Get(mDressBtn).onClick = OnTryDress;
			UIEventListener.Get(mCloseBg).onClick = OnClose;
		}
		public static FashionDetailInfoView Create()
		{
			GameObject go = AssetBundleLoad.Instance.CreateGameObject(FASHION_DETAIL_INFO_VIEW_PATH);
			FashionDetailInfoView behavior = BaseBehavior.GetControllerObj<FashionDetailInfoView>(go);
			return behavior;
		}

		public void Refresh(int id)
		{
			mData.RefreshData(id);
			RefreshView();
		}
		private void RefreshView()
		{
			mIconView.Refresh(mData.GetFashionId(),false);
			// The sprite name is the EidolonQuality enum name for the quality value followed by
			// "_small". MakePixelPerfect then sizes the sprite to match.
			mQualitySprite.spriteName = ((EidolonQuality)mData.GetFashionQuality()).ToString()+"_"+ "small";
			mQualitySprite.MakePixelPerfect();
			mLvLab.text = mData.GetFashionLv().ToString();
			mQualityLab.text = mData.GetFashionQualityName();
			mNameLab.text = mData.GetName();
			
			WarehouseManager.GetInstance().RefreshItemNameLabColor(mNameLab,mData.GetFashionId());
			RefreshProps();
		}
		/// <summary>
		/// 刷新属性
		/// </summary>
		private void RefreshProps()
		{
			RefreshBasicProps();
			RefreshExtraProps();
			// The table is repositioned last, after both grids have repositioned their rows.
			mPropTable.GetComponent<UITable>().Reposition();
		}
		/// <summary>
		/// 刷新基础属性
		/// </summary>
		private void RefreshBasicProps()
		{
			List<FashionProp> props = mData.GetProps();
			foreach(FashionProp itm in props)
			{
				if(!mBasicMap.ContainsKey(itm.GetPropKey()))
				{
					BattlePropItem behavior = BattlePropItem.Create(mPropBasicItem,mPropBasicGrid);
					mBasicMap[itm.GetPropKey()] = behavior;
				}
				// Rows receive only the key and current value. The next and max values that
				// GetProps also fills are not shown here.
				mBasicMap[itm.GetPropKey()].Refresh(itm.GetPropKey(),itm.GetPropVal());
			}
			mPropBasicGrid.GetComponent<UIGrid>().Reposition();
		}
		/// <summary>
		/// 刷新额外属性
		/// </summary>
		private void RefreshExtraProps()
		{
			List<FashionExtraProp> list = mData.GetExtraProps();
			// Extra rows are not reused: the grid is emptied and rebuilt on every refresh.
			BJUtility.PurgeChildren(mPropExtraGrid, false, false);
			foreach(FashionExtraProp prop in list)
			{
				FashionExtraPropItem item = FashionExtraPropItem.Create(mPropExtraItem,mPropExtraGrid);
				item.Refresh(prop);
			}
			mPropExtraGrid.GetComponent<UIGrid>().Reposition();
		}
		/// <summary>
		/// 试穿
		/// </summary>
		/// <param name="go">Go.</param>
		private void OnTryDress(GameObject go)
		{
			// Looks up the handbook panel by name under the shared panel parent. When the panel or
			// its character view is missing, the click does nothing.
			GameObject handbook = FindObjBJUtility.FindChild(FindObjBJUtility.panelParent.gameObject,"FashionHandBookPanel");
			if(handbook!= null)
			{
				FashionHandBookController hb = BaseBehavior.GetControllerObj<FashionHandBookController>(handbook);
				FashionCharactorView charactorView = hb.GetCharactorView();
				if(charactorView != null)
				{
					charactorView.RefreshTryDressModel(mData.GetFashionId());
				}
			}
		}
		private void OnClose(GameObject go)
		{
			// Closing goes through the UIComponent when one exists; otherwise the whole object is
			// destroyed directly.
			if(mRoot != null)
			{
				mRoot.End();
			}else
			{
				GameObject.Destroy(mBehavior.gameObject);
			}

		}

		public void OnDestroy()
		{
			mBasicMap.Clear();
			mExtraPropMap.Clear();
			mData = null;
		}
	}
}
