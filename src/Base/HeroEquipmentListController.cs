/*
 * Shows the equipment of one category as a horizontally scrolling endless list with a page-turn
 * button. Refresh takes the data object and category, rebuilds the rows through UIEndlessList,
 * resets the scroll parameters used for paging, and, when the object is active, marks the list
 * ready for the guide one frame later. Rows are built on demand through CreateItemObj, which keeps
 * one row controller per list index until the next Refresh. Refresh must run before the page-turn
 * button is used, since paging reads the data, category and move component it sets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using JsonObject = System.Collections.Generic.Dictionary<string, object>;

namespace Base
{
	public class HeroEquipmentListController
	{
		//gameobject
		public GameObject equipRowObj;
		public GameObject turnPage;
		public UIScrollView scrollView;

		//显示的行数
		private const int pageItemCount = 4;
		private const int pageItemOffest = 1;

		private HeroKnapsackEquipBLL mEquipBLL;
		private int mCategory = 0;
		private UIEndlessList mEndliss;

		private LSharpBehavior mBehavior;
		private Dictionary<int, HeroEquipmentRowController> itemMap = new Dictionary<int, HeroEquipmentRowController>();

		int curIndex = 0;

		private UIMoveToItemAction mMoveTo;
		
		private float initOffest = 0;

		public HeroEquipmentListController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
		}

		private void InitModel()
		{
			this.equipRowObj = mBehavior.GetCtrl("HeroInfo_AllKnapsackEquipmentGridItem_Obj");
			this.turnPage = mBehavior.GetCtrl("HeroInfo_RightTurnSign_Sprite");
			this.scrollView = mBehavior.GetCtrl("HeroInfo_AllEquipmentTab_Panel").GetComponent<UIScrollView>();

			UIEventListener.Get(turnPage).onClick = OnTurnPage;
			// GuidePause is added here so DelayReady can later mark this object ready.
			mBehavior.gameObject.AddComponent<GuidePause>();
		}

		public static HeroEquipmentListController Create(GameObject go)
		{
			HeroEquipmentListController intensiController = BaseBehavior.GetControllerObj<HeroEquipmentListController>(go);
			return intensiController;
		}

		public void Refresh(HeroKnapsackEquipBLL equipBLL, int category)
		{
			this.mEquipBLL = equipBLL;
			this.mCategory = category;
			mEndliss = mBehavior.GetComponent<UIEndlessList>();
			RefreshEquipRow();
			RefreshMoveParam();
			// A coroutine can only be started on an active object, so an inactive list skips the
			// guide step.
			if (mBehavior.gameObject != null && mBehavior.gameObject.activeInHierarchy)
				mBehavior.StartCoroutine(DelayReady());
		}

		private IEnumerator DelayReady()
		{
			// Waits one frame, then checks again, since the object may have been deactivated or
			// destroyed meanwhile.
			yield return 0;
			if (mBehavior.gameObject != null && mBehavior.gameObject.activeInHierarchy)
			{
				mBehavior.RecordUI(mEndliss.transform);
				GuidePause.SetReady(mBehavior.gameObject, true);
			}
		}

	    private void RefreshMoveParam()
	    {
	        mMoveTo = scrollView.GetComponent<UIMoveToItemAction>();
            // Column width used to convert scroll distance into a column index in OnTurnPage.
            mMoveTo.itemSize = NGUIUtility.GetItemSize(mMoveTo.container);

            var count = mEquipBLL.GetEquipCategoryColCount(mCategory);
	        mMoveTo.listCount_ = count;

			// The scroll view's x at the last Refresh is the baseline that OnTurnPage measures
			// scrolling from.
			initOffest = scrollView.transform.localPosition.x;
			mMoveTo.SetInitOffest(initOffest);
	    }

		private void OnTurnPage(GameObject go)
		{
			// Columns already scrolled past, rounded down. For example, with a width of 100 and
			// the view moved 300 from the baseline, curCol is 3.
			int curCol = (int) (Mathf.Abs(scrollView.transform.localPosition.x - initOffest)/mMoveTo.itemSize);
			int nextCol = curCol + 1;
			int maxCol = mEquipBLL.GetEquipCategoryColCount(mCategory) - pageItemCount;
			int realCol = nextCol + pageItemCount;
			// Near the end the target is clamped. With 10 columns, maxCol is 6: from curCol 0 the
			// target is 1 + 4 = 5, but from curCol 3, 3 + 4 >= 6, so the target becomes 7.
			if (curCol + pageItemCount >= maxCol)
			{
				realCol = maxCol + 1;
			}

	        mMoveTo.MoveToIndex(realCol);
		}

		private void RefreshEquipRow()
		{
			// The map is emptied on every Refresh, so each index gets a new row controller on its
			// first callback afterwards.
			itemMap.Clear();
			mEndliss.Init(CreateItemObj, mEquipBLL.GetEquipCategoryColCount(mCategory), equipRowObj);
		}

		/// <summary>
		/// Called by UIEndlessList for each row object it shows; an index already in the map reuses
		/// its controller and only refreshes it with the current data and category.
		/// </summary>
		private void CreateItemObj(GameObject itemObj, int realIndex)
		{
			curIndex = realIndex;
			if (itemMap.ContainsKey(realIndex))
			{
				itemMap[realIndex].Refresh(realIndex, mEquipBLL, mCategory);
			}
			else
			{
				HeroEquipmentRowController c = HeroEquipmentRowController.Create(itemObj);
				c.Init(realIndex, mEquipBLL, mCategory);
				itemMap[realIndex] = c;
			}
		}
	}
}
