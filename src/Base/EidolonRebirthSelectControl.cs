/*
 * Lists owned eidolons that can be used for rebirth and lets the player filter them by nature.
 * Create sets the rebirth controller and then calls Init, which builds the list from
 * GetEidolonList and binds each visible row through OnitE. The six nature buttons call SelectType,
 * which refills eidolonArray_ and refreshes the endless list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	/// <summary>
	/// 炼化精灵选择.
	/// </summary>
	public class EidolonRebirthSelectControl
	{
		//界面路径.
		private const string GUI_PATH = "EidolonRebirthSelectPanel";
		//标题.
		private UILabel mTitleName;
		private BJLanguageTextPair mDesc;
		//界面
		private LSharpBehavior mBehavior;
		//玩家拥有的精灵列表.
		private List<EidolonConfig> eidolonArray_;
		//预制物体
		private GameObject mPreItem;
		//物体父类
		private GameObject mParentGrid;
		//各按钮
		private GameObject[] mState = new GameObject[6];
		public List<EidolonRebirthItemController> mItemCtrs = new List<EidolonRebirthItemController>();
		//大控制器
		public EidolonRebirthController mControl;
		private UIMultiEndlessList mTempMultiEndless;
		public EidolonRebirthSelectControl(LSharpBehavior behavior)
		{
			mBehavior = behavior;

			//标题
			mTitleName = mBehavior.GetLabel("arena_explain_name_label");
			mTitleName.text = LanguageManager.GetInstance().GetText("eidolon_rebirth_select_title");

			mPreItem = mBehavior.GetCtrl("eidolon_list_item_obj");
			mParentGrid = mBehavior.GetCtrl("eidolon_grid");

			//按钮
			for(int i = 0; i < mState.Length ; i++)
			{
				// Button objects are named after NatureType values 0 to 5, and button i passes
				// nature i to SelectType.
				mState[i] = mBehavior.GetCtrl(((NatureType)i).ToString());
			}

			mTempMultiEndless = new UIMultiEndlessList(this.mBehavior, 3, "all");
			mTempMultiEndless.subItemGrid.cellWidth = 480f;

			UIEventListener.Get(mState[0]).onClick = OnAll;
			UIEventListener.Get(mState[1]).onClick = OnWater;
			UIEventListener.Get(mState[4]).onClick = OnDark;
			UIEventListener.Get(mState[2]).onClick = OnFire;
			UIEventListener.Get(mState[5]).onClick = OnBare;
			UIEventListener.Get(mState[3]).onClick = OnWood;
		}

		public static EidolonRebirthSelectControl Create(EidolonRebirthController cont)
		{
			GameObject gameObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			EidolonRebirthSelectControl ctrl = BaseBehavior.GetControllerObj<EidolonRebirthSelectControl>(gameObj);
			// Set before Init because rows bound during Init read mControl.
			ctrl.mControl = cont;
			ctrl.Init();
			return ctrl;
		}

		private List<EidolonConfig> GetEidolonList()
		{
			// Keeps only eidolons that IsFeedEidolon accepts and that are not placed in an attack
			// team.
			List<EidolonConfig> configList = EidolonManager.GetInstance().GetEidolonArray(0, 0);
			List<EidolonConfig> retConfigList = new List<EidolonConfig>();

			foreach(var tempConfig in configList)
			{
				//经验道具
				if(IsFeedEidolon(tempConfig.GetId()) == false) continue;
				//布阵精灵
				if(EmbattleManager.GetInstance().GetEmbattleInfo().GetAttackTeamsByAttackId(tempConfig.GetId())) continue;
				retConfigList.Add(tempConfig);
			}
			return retConfigList;
		}

		/// <summary>
		/// Returns true only for an owned eidolon that has been raised in some way: level above 1,
		/// star above 1, any of the four awake attribute levels above 0, or any gift talent level
		/// above 0. An unowned id returns false, and so does a level-1, 1-star eidolon with no
		/// awake or talent levels.
		/// </summary>
		public bool IsFeedEidolon (int eidolonId)
		{
			EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId);
			if(eidolonInfo == null)
			{
				return false;
			}

			if(eidolonInfo.GetLevel() > 1)
			{
				return true;
			}
			EidolonConfig mConfig_ = EidolonManager.GetInstance().GetEidolonMap()[eidolonId];
			int star = 1;
			int curStar = eidolonInfo.GetStar();
			int curStep = eidolonInfo.GetStep();

			if(curStar > star)
			{
				return true;
			}

			AwakeInfo itemStatus = AwakeManager.GetInstance().GetCurItemDic(eidolonId);
			int[] AttributeLvs = new int[] { 
				itemStatus.GetAttackLevel(),
				itemStatus.GetArmoLevel(),
				itemStatus.GetHPLevel(),
				itemStatus.GetMagicAttackLevel(),
				0,
			};

			// The fifth slot is always 0, so only the four awake levels can pass this test.
			for (int i = 0; i < 5; i ++) 
			{
				if(AttributeLvs[i] > 0)
				{
					return true;
				}
			}

			foreach(var gift in eidolonInfo.GetGiftInfo().Values)
			{
				int mLvGift = gift.GetCurTalentLv();
				
				if(mLvGift > 0)
				{
					return true;
				}
			}
			return false;
		}

		//按钮1.
		void OnAll(GameObject go)
		{
			SelectType(0);
		}

		void OnWater(GameObject go)
		{
			SelectType(1);
		}

		void OnDark(GameObject go)
		{
			SelectType(4);
		}

		void OnFire(GameObject go)
		{
			SelectType(2);
		}

		void OnBare(GameObject go)
		{
			SelectType(5);
		}
		
		void OnWood(GameObject go)
		{
			SelectType(3);
		}
		/// <summary>
		/// 刷新精灵列表
		/// </summary>
		void RefreshEidolonList()
		{
			if(eidolonArray_ != null)
			{
				// The endless list gets the row count and the template, and OnitE binds each row
				// as it is shown.
				mTempMultiEndless.Init(OnitE, eidolonArray_.Count, this.mPreItem);
			}
			// The template is hidden so only the list's copies are visible.
			mPreItem.SetActive(false);
		}

		void OnitE(GameObject itemObj, int realIndex)
		{
			// realIndex indexes eidolonArray_, so any change in that list's size has to go through
			// RefreshTotalCount.
			EidolonRebirthItemController mEidolonCtr = BaseBehavior.GetControllerObj<EidolonRebirthItemController>(itemObj);
			mEidolonCtr.RefreshE(eidolonArray_[realIndex], this);
		}

		public void SelectType(int nature)
		{
			// Nature 0 means all: the list is rebuilt as a fresh list.
			if(0 == nature)
			{
				eidolonArray_ = GetEidolonList();
				mTempMultiEndless.RefreshTotalCount(eidolonArray_.Count);
				mTempMultiEndless.Refresh();
				return;
			}
			
			// Other natures clear the current list in place and refill it with matching configs;
			// e.g. nature 2 keeps only configs whose GetNature is 2.
			eidolonArray_.Clear();
			List<EidolonConfig> list = GetEidolonList();
			for(int i = 0;i<list.Count;i++)
			{
				if(list[i].GetNature() != nature)continue;
				eidolonArray_.Add(list[i]);
			}
			
			mTempMultiEndless.RefreshTotalCount(eidolonArray_.Count);
			mTempMultiEndless.Refresh();
		}
		/// <summary>
		/// 初始
		/// </summary>
		public void Init()
		{
			//图鉴精灵列表
			eidolonArray_ = GetEidolonList();
			RefreshEidolonList();
			// An empty list shows a tip on this panel instead of rows.
			if(eidolonArray_.Count == 0)
			{
				ListIsNullTipControl.Create(LanguageManager.GetInstance().GetText("no_eidolon_can_reborn"), mBehavior.gameObject, true);
			}
		}
		//退出
		public void Exit()
		{
			mBehavior.gameObject.GetComponent<UIComponent>().End();
		}
	}
}
