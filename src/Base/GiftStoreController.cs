/*
 * Runs the gift store window. The constructor binds the close controls, builds the tabs from the
 * children of the tab grid and defers showing content until the open animation finishes, then
 * Refresh updates the tabs and shows the mall. A tab click is parsed back into a GStoreType and
 * swaps the content panel, which is destroyed and rebuilt on every change. Closing from the
 * te_quan tab first asks the content to hide its row effects and ends the window from a coroutine
 * once that is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
	public class GiftStoreController
	{
		private LSharpBehavior mBehavior;

		private UIComponent mRoot;		
		private GameObject mCloseBtn;
		private UIGrid mStoreTabsGrid;
		private GameObject mContentParent;

		/// <summary>
		/// Keyed by each tab prefab's own id cast to GStoreType, compared through
		/// FastEnumIntEqualityComparer.
		/// </summary>
		private Dictionary<GStoreType, CommonTabControl> mStoreTabsContr;

		private GameObject mCloseZone;

		private const string GIFT_STORE_TABS_NAME_PREFIX = "gift_store_tab_";

		private GStoreType mCurStoreType;
		private const GStoreType DEFAULT_TYPE = GStoreType.mall;

		private GStoreBaseContentController mCurContent;


		public GiftStoreController(LSharpBehavior behavior)
		{
			mBehavior = behavior;

			mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
			mCloseBtn = mBehavior.GetCtrl("store_close_btn");
			mStoreTabsGrid = mBehavior.GetGrid("store_tabs_Grid");
			mContentParent = mBehavior.GetCtrl("content_pos");
			mCloseZone = mBehavior.GetCtrl("close_zone");

			UIEventListener.Get(mCloseBtn).onClick = OnCloseClick;
			UIEventListener.Get(mCloseZone).onClick = OnCloseClick;

			Init();
			// Refresh waits for the open animation's finish callback, so content is created after
			// the window has opened.
			mRoot.openAction.onFinish.Add(new EventDelegate(Refresh));
		}

		private void Init ()
		{
			mCurStoreType = GStoreType.mall;
			InitTabs();
		}

		// =================================
		// tab init
		private void InitTabs ()
		{
			EidolonGrappleManager.GetInstance().ShowShopBug(true);
			mStoreTabsContr =  new Dictionary<GStoreType, CommonTabControl>(new FastEnumIntEqualityComparer<GStoreType>());
			for (int i = 0; i < mStoreTabsGrid.transform.childCount; i++)
			{
				GameObject tabObj = mStoreTabsGrid.transform.GetChild(i).gameObject;
				CommonTabControl contr = BaseBehavior.GetControllerObj<CommonTabControl>(tabObj);
				// A later child with the same prefab id replaces the earlier one in the
				// dictionary.
				mStoreTabsContr[(GStoreType)contr.GetPrefabTabId()] = contr;
				// IsStoreOpen returns true, so every tab is shown.
				contr.GetGameObject().SetActive(IsStoreOpen((GStoreType)contr.GetPrefabTabId()));
			}

			foreach(KeyValuePair<GStoreType, CommonTabControl> pair in mStoreTabsContr)
			{
				//ctrl实例name前缀
				string item_name = GIFT_STORE_TABS_NAME_PREFIX + pair.Key;
				// The name is the prefix plus the enum name (for mall, "gift_store_tab_mall"); the
				// id is the enum's integer as a string, which TabOnClick parses back.
				CommonTabControlInfo info = new CommonTabControlInfo(
					item_name,
					"" + ((int)pair.Key),
					IsStoreNotif(pair.Key)
				);
				pair.Value.Init(info, TabOnClick);
			}
			// Needs a tab whose prefab id is the mall value, otherwise the dictionary lookup
			// throws.
			mStoreTabsContr[mCurStoreType].GetToggle().Start();
			mStoreTabsContr[mCurStoreType].GetToggle().Set(true);
		}

		private void Refresh ()
		{
			RefreshTabs();
			ShowStoreByType(GStoreType.mall);
		}

		private void RefreshTabs ()
		{
			foreach(KeyValuePair<GStoreType, CommonTabControl> pair in mStoreTabsContr)
			{
				pair.Value.SetNotif(IsStoreNotif(pair.Key));
			}
		}

		private void TabOnClick (string tabId)
		{
			// The tab id was written as an integer string in InitTabs, so Parse gets a number.
			GStoreType tabType = (GStoreType) System.Int32.Parse(tabId);

			// Clicking the already selected tab does nothing, so its content is not rebuilt.
			if(mCurStoreType == tabType)
			{
				return;
			}
			mCurStoreType = tabType;
			ShowStoreByType(tabType);
		}

		private StoreGiftBagContentController mGiftBagContent;
		private bool mIsWaitCloseEffect;

		/// <summary>
		/// Closes and purges the previous content before creating the new one. The data comes from
		/// mCurStoreType rather than the argument, so callers set mCurStoreType first.
		/// </summary>
		private void ShowStoreByType (GStoreType type)
		{
			if(mCurContent != null)
			{
				mCurContent.OnClose();
			}

			BJUtility.PurgeChildren(mContentParent, false, false);
			switch(type)
			{
			case GStoreType.te_quan:
			case GStoreType.mei_ri:
			case GStoreType.mall:
				mGiftBagContent = StoreGiftBagContentController.Create(mContentParent, GetStoreData(mCurStoreType), mCurStoreType, this);
				// Puts the new content's panels relative to the window root panel's depth.
				NGUIUtility.AdjustPanelDepth(mGiftBagContent.GetGameObject(), mRoot.GetPanel().depth, true);
				mCurContent = mGiftBagContent;

				break;

			}
		}

		//引导回来后调用
		public void SetGuidePauseTrue()
		{
			// Called from the content's Refresh each time content is rebuilt.
			GuidePause.SetReady(mBehavior.gameObject, true);
			EventNotificationCenter.GetInstance().Broadcast("eidolon_info_click_created_prefab");
		}

		/// <summary>
		/// Builds a new data object on each call; a type not listed returns null.
		/// </summary>
		private GiftBasicStore GetStoreData (GStoreType type)
		{
			GiftBasicStore datas = null;
			switch(type)
			{
			case GStoreType.te_quan:
				datas = new SpeGiftStore();
				break;
			case GStoreType.mei_ri:
				datas = new DailyGiftStore();
				break;
			case GStoreType.mall:
				datas = new DailyMallGiftStore();
				break;
			}
			return datas;
		}


		/// <summary>
		/// 判断有没有界面要显示红点提示占位符
		/// </summary>
		private bool IsStoreNotif (GStoreType type)
		{
			return false;
		}
		
		private bool IsStoreOpen (GStoreType type)
		{
			return true;
		}

		/// <summary>
		/// For te_quan the wait flag is raised and the coroutine starts, then cleared once
		/// CloseItemEffect returns true; the coroutine sees the cleared flag on its next frame and
		/// ends the window. Other tabs end it at once.
		/// </summary>
		private void OnCloseClick(GameObject go)
		{
			if(mCurStoreType == GStoreType.te_quan)
			{
				mIsWaitCloseEffect = true;
				mBehavior.StartCoroutine(DelayInit());
				if(mGiftBagContent.CloseItemEffect())
				{
					mIsWaitCloseEffect = false;
				}
			}
			else
			{
				mRoot.End();
			}
		}

		/// <summary>
		/// Polls the flag each frame so the window ends only after the effects were closed.
		/// </summary>
		private IEnumerator DelayInit ()
		{
			while(mIsWaitCloseEffect)
			{
				yield return 0;
			}
			mRoot.End();
		}
		
		public void OnDestroy()
		{
		}
	}
}
