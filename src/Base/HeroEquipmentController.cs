/*
 * Drives the equipment side of the hero info screen: the category tab column and the equipment
 * list beside it. Init loads the knapsack data through the given HeroInfoController, builds the
 * list for category 6, builds the category tabs once, and slides the tab column in. Later calls
 * from the tabs or the info screen go through RefreshEquipList, which reloads the data and redraws
 * the list for one category while remembering it, so RefreshEquipmentList can redraw the same
 * category after equipment changes. Init must run before any refresh or animation, because it sets
 * the data object, the list controller and the tween endpoints.
 */
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System.Collections.Generic;
using SystemDelegate;

namespace Base
{
	public class HeroEquipmentController
	{
		//装备类型按钮
		public GameObject heroEquipmentCategoryItem;
		public UIGrid categroyTable;

		//右边装备列表容器
		public GameObject equipListContain;

		public GameObject tweenSite;

        public UILabel mHeroInfoEquipmentTitleLabel;

		//装备背包数据控制器
		private HeroKnapsackEquipBLL mKnapsackEquipBLL;
		//装备控制器
		private HeroEquipmentListController mEquipListController;
		private HeroInfoController mInfoController;

		/// <summary>
		/// Starts at the same category that Init first passes to the list, so a refresh before any
		/// tab click redraws the same list.
		/// </summary>
		private int mCurActiveCategory = 6;
		private bool mIsInitCategoryItem = false;

		private HeroEquipmentTabController mAllTab;

		private LSharpBehavior mBehavior;


		private Vector3 mTweenFrom;
		private Vector3 mTweenTo;
		/// <summary>
		/// Offset added to the tab column's starting position: the column slides 176 units to the
		/// left when entering.
		/// </summary>
		private Vector3 tweenVal = new Vector3(-176, 0,0 );


		public HeroEquipmentController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
		}

		public void InitModel()
		{
			this.heroEquipmentCategoryItem = mBehavior.GetCtrl("HeroInfo_EquipmentCategoryItem_Obj");
			this.categroyTable = mBehavior.GetGrid("HeroInfo_EquipmentCategory_Table");
			this.equipListContain = mBehavior.GetCtrl("HeroInfo_Equipment_Obj");
			this.tweenSite = mBehavior.GetCtrl("HeroInfo_EquipmentCategory_Obj");
            this.mHeroInfoEquipmentTitleLabel = mBehavior.GetLabel("HeroInfo_EquipmentTitle_Label");
            this.mHeroInfoEquipmentTitleLabel.text = LanguageManager.GetInstance().GetText("HeroInfo_EquipmentTitle_Label");

		}

		public static HeroEquipmentController Create(GameObject preObj)
		{
			HeroEquipmentController c = BaseBehavior.GetControllerObj<HeroEquipmentController>(preObj);
			return c;
		}

		public void Init(HeroInfoController infoController)
		{
			this.mKnapsackEquipBLL = new HeroKnapsackEquipBLL();
			this.mKnapsackEquipBLL.RefreshData(infoController);

			this.mInfoController = infoController;

			mEquipListController = HeroEquipmentListController.Create(equipListContain);
			mEquipListController.Refresh(mKnapsackEquipBLL, 6);
			RefreshCategoryItem();

			// Both endpoints are captured once, from the position at Init, so later forward and
			// reverse plays always move between the same two points.
			this.mTweenFrom = tweenSite.transform.localPosition;
			this.mTweenTo = tweenSite.transform.localPosition + tweenVal;
			mBehavior.StartCoroutine(PlayTabAnim(true));
		}

		public bool ShowState()
		{
			return mBehavior.gameObject.activeInHierarchy;
		}

		public void RefreshEquipmentList()
		{
			RefreshEquipList(mCurActiveCategory);
			RefreshCategoryItem();
		}
		
		public IEnumerator PlayTabAnim(bool isEnter, EventDelegate.Callback callback = null)
		{
			// Waits one frame before touching the tween.
			yield return 1;
			TweenPosition tween = BJUtility.AddComponentIfNull<TweenPosition>(tweenSite);
			tween.from = this.mTweenFrom;
			tween.to = this.mTweenTo;
			tween.duration = 0.2f;
			// Clearing first keeps callbacks from earlier plays from firing again, since the same
			// TweenPosition component is reused on every call.
			tween.onFinished.Clear();
			if (callback != null)
			{
				tween.AddOnFinished(callback);
			}
			if (isEnter)
			{
				categroyTable.gameObject.SetActive(true);
				tween.PlayForward();
			}
			else
			{
				tween.PlayReverse();
				// Added after the caller's callback, so on exit both run when the reverse play
				// ends and the tab column is hidden only after it has slid back.
				tween.AddOnFinished(() =>
                {
                    categroyTable.gameObject.SetActive(false);
					
				});
			}

		}

		private void RefreshCategoryItem()
		{
			// Tabs are built only once; RefreshEquipmentList calls this every time, and later
			// calls return here.
			if (mIsInitCategoryItem)
			{
				return;
			}
			// The item is only a template for cloning, so it stays hidden.
			this.heroEquipmentCategoryItem.SetActive(false);
			mAllTab = HeroEquipmentTabController.Create(heroEquipmentCategoryItem, categroyTable.gameObject);
			mAllTab.Init(HeroEquipmentEnum.all, this);
			// The "all" tab is created first and toggled on, matching the list shown at Init.
			mAllTab.StartToggle();
			foreach(HeroEquipmentEnum e in Enum.GetValues(typeof(HeroEquipmentEnum)))
			{
				if (e == HeroEquipmentEnum.all)
				{
                    continue;
				}
				HeroEquipmentTabController c = HeroEquipmentTabController.Create(heroEquipmentCategoryItem, categroyTable.gameObject);
				c.Init(e, this);
			}
			categroyTable.repositionNow = true;
			mIsInitCategoryItem = true;
		}

		public void RefreshEquipList(int category)
		{
			// Data is reloaded before every redraw, so equipment that was put on, taken off or
			// sold is reflected.
			mKnapsackEquipBLL.RefreshData(mInfoController);
			mEquipListController.Refresh(mKnapsackEquipBLL, category);
			mCurActiveCategory = category;
		}

	}
}
