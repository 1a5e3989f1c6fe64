/*
 * One selectable row in a fashion list. It shows the icon, a worn marker and the level from
 * FashionData, and a click anywhere on the row passes the fashion id to the delegate set by
 * SetClickDel. HandleCheckSign toggles the selection mark, which starts hidden.
 */
using UnityEngine;

using SystemDelegate;

using Base;

namespace Base
{
	public class FashionItemView
	{
		private UILabel mLv;
		private GameObject mDressSign;
		private KnapsackIconView mIconView;
		private LSharpBehavior mBehavior;
		private IntDelegate mClickDel;

		private GameObject mCheckSign;

		private FashionData mData = new FashionData();

		public FashionItemView(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
			ListenerEvent();
		}

		private void InitModel()
		{
			mIconView = mBehavior.GetCtrl("fashion_icon_obj").GetComponent<KnapsackIconView>();
			mDressSign = mBehavior.GetCtrl("fashion_dress_sign");
			mLv = mBehavior.GetLabel("fashion_lv_lab");
			mCheckSign = mBehavior.GetCtrl("fashion_check_bg");
			mCheckSign.SetActive(false);
		}

		private void ListenerEvent()
		{
			UIEventListener.Get(mBehavior.gameObject).onClick = OnShowDetail;
		}

		public static FashionItemView Create(GameObject obj,GameObject parent)
		{
			// Clones the template under the parent and activates the clone, since the template
			// itself is kept inactive.
			GameObject item = NGUITools.AddChild(parent,obj);
			item.SetActive(true);
			FashionItemView controller = BaseBehavior.GetControllerObj<FashionItemView>(item);
			return controller;
		}

		public void Refresh(int id)
		{
			mData.RefreshData(id);
			RefreshView();
		}

		private void RefreshView()
		{
			mIconView.Refresh(mData.GetFashionId(),false);
			mDressSign.SetActive(mData.IsDressed());
			mLv.text = mData.GetFashionLv().ToString();
		}

		public void SetClickDel(SystemDelegate.IntDelegate del)
		{
			mClickDel = del;
		}

		/// <summary>
		/// Public so the list can open an item's detail by calling it directly; the GameObject
		/// argument is not read, so null works.
		/// </summary>
		public void OnShowDetail(GameObject go)
		{
			if (mClickDel != null)
			{
				mClickDel(mData.GetFashionId());
			}
		}

		public void HandleCheckSign(bool val)
		{
			mCheckSign.SetActive(val);
		}
	}
}
