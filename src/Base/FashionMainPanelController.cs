/*
 * Controls the main fashion panel: one tab per fashion type, the detail area for the selected
 * type, the character model and a handbook button. Construction finds the controls, wires the
 * buttons, then builds the tabs and selects the first type. The OnResume event redraws the detail
 * and the model again, and the close button ends the root UIComponent.
 */
using System.Collections.Generic;
using UnityEngine;
using Base;
using SystemDelegate;

namespace Base
{
	public class FashionMainPanelController
	{
		private GameObject mTabs;
		private GameObject mTabItem;
		private GameObject mCharactorParent;
		private GameObject mDetailObj;
		private GameObject mCloseBtn;
		private GameObject mHandbookBtn;
		private UIComponent mRoot;
		/// <summary>
		/// -1 means no type is chosen yet; InitTabs replaces it with the first key of the type map,
		/// and it stays -1 if that map is empty.
		/// </summary>
		private int mCurType = -1;
		private LSharpBehavior mBehavior;
		private UILabel mFashionDetailTitleLab;

		private FashionCharactorView mCharactorView;
		private FashionDetailView mDetailView;
		private FashionHandBookController mHandBook;

		private Dictionary<int,FashionTypeSwitch> mSwitchMap = new Dictionary<int, FashionTypeSwitch>();

		public FashionMainPanelController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
			ListenerEvent();
			Init();
		}

		private void InitModel()
		{
			mRoot = mBehavior.GetComponent<UIComponent>();
			mTabs = mBehavior.GetCtrl("fashion_tabs");
			mTabItem = mBehavior.GetCtrl("fashion_type_item");
			mTabItem.SetActive(false);
			mCharactorParent = mBehavior.GetCtrl("fashion_model_site");
			mDetailObj = mBehavior.GetCtrl("fashion_detail_site");
			mCloseBtn = mBehavior.GetCtrl("fashion_close_btn");
			mHandbookBtn = mBehavior.GetCtrl("fashion_handbook_btn");
			mFashionDetailTitleLab = mBehavior.GetLabel("fashion_detail_title_lab");
			// The resume listener is registered under this object's instance id.
			mRoot.AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());
		}

		private void ListenerEvent()
		{
			UIEventListener.Get(mCloseBtn).onClick = OnClose;
			UIEventListener.Get(mHandbookBtn).onClick = OnShowHandBook;
		}

		public void Init()
		{
			InitTabs();
			RefrshTypeDetail(mCurType);
			RefreshCharactor();
		}

		public void OnResume(GameObject go)
		{
			RefrshTypeDetail(mCurType);
			RefreshCharactor();
		}

		public void InitTabs()
		{
			Dictionary<int,FashionLvQualityMap> map = FashionManager.GetInstance().GetTypeLvQualityMap();
			// Tabs are reused by type, so calling this again refreshes existing tabs instead of
			// duplicating them.
			foreach (int type in map.Keys)
			{
				if (!mSwitchMap.ContainsKey(type))
				{
					FashionTypeSwitch ftswitch = FashionTypeSwitch.Create(mTabItem,mTabs);
					ftswitch.Refresh(type,RefrshTypeDetail);
					mSwitchMap[type] = ftswitch;
				}
				else
				{
					mSwitchMap[type].Refresh(type,RefrshTypeDetail);
				}
				if (mCurType == -1)
				{
					mCurType = type;
				}
			}
		}

		public void RefreshCharactor()
		{
			mCharactorView = FashionCharactorView.Create(mCharactorParent);
			mCharactorView.Refresh(mFashionDetailTitleLab);
		}

		public void RefrshTypeDetail(int type)	
		{
			mCurType = type;
			// The detail view is created once and reused; only tabs other than the chosen type
			// have their check sign hidden.
			if (mDetailView == null)
			{
				mDetailView = FashionDetailView.Create(mDetailObj);				
			}
			mDetailView.Refresh(mCurType);
			foreach (var item in mSwitchMap)
			{
				if (item.Key != mCurType)
				{
					item.Value.HideCheckSign();
				}
			}
		}

		private void OnShowHandBook(GameObject go)
		{
			GameObject panel = GameObject.Find("FashionHandBookPanel");
			// A new handbook is created when none exists or when no object named
			// FashionHandBookPanel is found in the scene.
			if (mHandBook == null || panel == null)
			{
				mHandBook = FashionHandBookController.Create();
			}
			mHandBook.Refresh();
		}

		private void OnClose(GameObject go)
		{
			if (mRoot != null)
			{
				mRoot.End();
			}
		}
	}
}
