/*
 * Lists the fashions of one type that the player owns and shows the selected one's detail. Refresh
 * builds or updates one row per owned id, then opens the first id's detail as if it had been
 * clicked. Rows are kept in mItemMap by id and reused on later refreshes. Selecting a row marks
 * it, loads the detail panel and registers a callback that redraws the list after a dress change.
 */
using System.Collections.Generic;
using UnityEngine;
using Base;

namespace Base
{
	public class FashionListView
	{
		public const string FASHION_LIST_PATH = "FashionListPanel";
		/// <summary>
		/// Rows keyed by fashion id; entries are added during refreshes and removed only by
		/// Destroy.
		/// </summary>
		private Dictionary<int,FashionItemView> mItemMap = new Dictionary<int, FashionItemView>();
		private GameObject mItemObj;
		private GameObject mListGrid;
		private GameObject mDetailObj;
		private LSharpBehavior mBehavior;
		private UILabel mFashionListTitleLab;
		private int mType;
		private FashionItemDetailView mDetailView;

		private int mCurId;

		public FashionListView(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
		}

		private void InitModel()
		{
			mItemObj = mBehavior.GetCtrl("fashion_item");
			mFashionListTitleLab = mBehavior.GetLabel("fashion_list_title_lab");
			mFashionListTitleLab.text = LanguageManager.GetInstance().GetText("fashion_title_lab");
			mItemObj.SetActive(false);
			mListGrid = mBehavior.GetCtrl("fashion_list_grid");
			mDetailObj = mBehavior.GetCtrl("fashion_item_detail_objs");
			mDetailObj.SetActive(false);
		}

		public static FashionListView Create()
		{
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject(FASHION_LIST_PATH);
			FashionListView controller = BaseBehavior.GetControllerObj<FashionListView>(obj);
			return controller;
		}

		public void Refresh(int type)
		{
			mType = type;
			RefreshView(type);
			List<int> ids = FashionManager.GetInstance().GetPackIds(type);
			// When no fashion of this type is owned, nothing is selected and the detail object
			// stays as it was.
			if (ids.Count > 0 && mItemMap.ContainsKey(ids[0]))
			{
				mItemMap[ids[0]].OnShowDetail(null);;
			}
		}

		private void RefreshView(int type)
		{
			List<int> ids = FashionManager.GetInstance().GetPackIds(type);
			for (int i = 0;i < ids.Count;++i)
			{
				int id = ids[i];
				if (!mItemMap.ContainsKey(id))
				{
					FashionItemView controller = FashionItemView.Create(mItemObj,mListGrid);
					controller.Refresh(id);
					controller.SetClickDel(RefreshDetailView);
					mItemMap[id] = controller;
				}
				else
				{
					mItemMap[id].Refresh(id);
				}
			}
			mListGrid.GetComponent<UIGrid>().Reposition();
		}

		private void HideAllItemCheckSign()
		{
			foreach (FashionItemView item in mItemMap.Values)
			{
				item.HandleCheckSign(false);
			}
		}

		private void RefreshDetailView(int id)
		{
			HideAllItemCheckSign();
			if (mItemMap.ContainsKey(id))
			{
				mItemMap[id].HandleCheckSign(true);
			}
			// The detail object is reactivated and its controller fetched again on each selection.
			// The callback ignores its id and rebuilds the rows for mType so the worn markers
			// update.
			mDetailView = FashionItemDetailView.Create(mDetailObj);
			mDetailView.Refresh(id);
			mDetailView.SetCallBack((int val) => {
				RefreshView(mType);
			});
		}

		public void Destroy()
		{
			mItemMap.Clear();
			mBehavior = null;
		}
	}
}
