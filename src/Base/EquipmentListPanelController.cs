/*
 * Shows the popup list of equipment or medals that can be put on one role. Create instantiates the
 * panel prefab and then Init fills Equip or Madel for the requested type. The count goes to a
 * UIMultiEndlessList, which calls OnInitItem with each row object and its index. Types up to 4 are
 * equipment categories, and larger types are medals whose category is the type minus 4. A click on
 * the background, or a completed put-on from a row, runs the closing tween that ends the UI
 * component; a put-on also fires the panel's own callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

namespace Base
{
	/// <summary>
	/// 装备列表皮脂匡 逻辑
	/// </summary>
	public class EquipmentListPanelController
	{
		const string PANEL_NAME = "EidolonEquipListPanel";
		
		LSharpBehavior mBehavior;
		GameObject mExitBg;
		
		UILabel mTitle;
		UILabel mTipLab;
		GameObject mEquipItem;
		
		int mRoleId;
		int mEquipType;
		
		SystemDelegate.VoidDelegate mCallBack;

        private UIMultiEndlessList uIMultiEndlessList;
		/// <summary>
		/// Makes the closing tween run only once, even if the exit click and a row callback both
		/// fire.
		/// </summary>
		private bool isFirstEnd = true;
		/// <summary>
		/// Rows for equipment types, in display order; OnInitItem's realIndex indexes this list, or
		/// Madel for medal types.
		/// </summary>
		List<HeroEquipmentInfo> Equip = new List<HeroEquipmentInfo>();
		List<MedalInfo> Madel = new List<MedalInfo>();

		/// <summary>
		/// 初始化行为脚本，并中屏蔽按钮
		/// </summary>
		/// <param name="behavior">行为脚本对象</param>
		public EquipmentListPanelController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			// The guide is marked not ready while the panel builds. InitModel sets it ready again,
			// and so does the completion of the opening tween.
			GuidePause.SetReady(mBehavior.gameObject, false);
			InitModel();
		}	
		
		public static EquipmentListPanelController Create(int equipType, int roldId)
		{
			GameObject mObj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
			EquipmentListPanelController controller = BaseBehavior.GetControllerObj<EquipmentListPanelController>(mObj);
			controller.Init(equipType, roldId);
			return controller;
		}

		/// <summary>
		/// 初始化相关数据，关联动作
		/// </summary>
		private void InitModel()
		{
			mExitBg = mBehavior.GetCtrl("exit_bg");
			UIEventListener.Get(mExitBg).onClick = OnExit;
			
			mTitle = mBehavior.GetLabel("title_lab");
			mTipLab = mBehavior.GetLabel("tip_lab");
			mEquipItem = mBehavior.GetCtrl("equipment_item_go");
			
			mTipLab.text = LanguageManager.GetInstance().GetText("change_equip_tip");

            EnterPanel(true);   
			GuidePause.SetReady(mBehavior.gameObject, true);
		}
		private void SetGuildPause()
		{
			GuidePause.SetReady(mBehavior.gameObject, true);
		}
        /// <summary>
        /// 页面改变
        /// </summary>
        /// <param name="isEnter">是否是打开</param>
        private void EnterPanel(bool isEnter)
        {
            GameObject _tmpObj = mBehavior.gameObject;
            if (isEnter)
            {
                // Opening starts at a y-scale of 0 and grows it to 1 over 0.1 s, which unfolds the
                // panel vertically; on completion the guide is set ready.
                _tmpObj.transform.localScale = new Vector3(1, 0, 1);
                TweenParms _tmpParms = new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).OnComplete(SetGuildPause);
                HOTween.To(_tmpObj.transform, 0.1f, _tmpParms);
            }
            else
            {
                // Closing collapses the y-scale to 0 over 0.15 s and then calls UIComponent.End.
                // Later calls do nothing because isFirstEnd has been cleared.
                if (isFirstEnd)
                {
                    isFirstEnd = false;
                    _tmpObj.transform.localScale = new Vector3(1, 1, 1);
                    TweenParms _tmpParms = new TweenParms().Prop("localScale", new Vector3(1, 0, 1)).OnComplete(mBehavior.GetComponent<UIComponent>().End);
                    HOTween.To(_tmpObj.transform, 0.15f, _tmpParms);
                }
            }
        }
        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="equipType">装备类型</param>
        /// <param name="roldId">角色id</param>
        private void Init(int equipType, int roldId)
		{
			GridItem (equipType, roldId);
		}

        /// <summary>
        /// 列表信息
        /// </summary>
        /// <param name="equipType">装备类型</param>
        /// <param name="roldId">角色id</param>
		private void GridItem(int equipType, int roldId)
		{
			mRoleId = roldId;
			mEquipType = equipType;

			uIMultiEndlessList = new UIMultiEndlessList (this.mBehavior, 2, "equipment");
			// The same threshold is used in GetBagEquips and OnInitItem, so a type of 6 gets the
			// medal title, the medal list and medal rows.
			if (mEquipType > 4)
			{
				mTitle.text = LanguageManager.GetInstance().GetText("change_medal_til");
			}		
			else
			{
				mTitle.text = LanguageManager.GetInstance().GetText("change_equip_til");
			}
			if (mEquipType <= 4)
			{
				// The equipment list holds matching bag items first and then items worn by other
				// roles; medals come from the bag only.
				GetBagEquips();
				
				GetRoleEquips();

				uIMultiEndlessList.Init (new SystemDelegate.InitItemDelegate (this.OnInitItem), this.Equip.Count, mEquipItem);
			}
			else
			{
				GetBagEquips();
				uIMultiEndlessList.Init (new SystemDelegate.InitItemDelegate (this.OnInitItem), this.Madel.Count, mEquipItem);
			}
			
		}
		
		public void GetBagEquips()
		{
			if (mEquipType <= 4)
			{
				Dictionary<string, HeroEquipmentInfo> dict = HeroManager.GetInstance().GetHeroEquipmentData();
				// The order from SortHeroEquipmentData is kept, and only items whose category
				// equals mEquipType are added.
				foreach (HeroEquipmentInfo info in HeroManager.GetInstance().SortHeroEquipmentData(dict))
				{
					if (info.GetEquipmentCategroyInt() == mEquipType)
					{
						Equip.Add(info);	
					}
				}
				
				// Drops the local reference only; the manager's dictionary is unchanged.
				dict = null;
			}
			else
			{
                foreach (MedalInfo info in MedalManager.GetInstance().GetMedalInBag())
                {
                    BJDebug.Log("===================================== is null ? " + (info.GetConfig() == null) + "  ============== id is : " + info.GetMedalId());
                    // Experience medals are skipped. The rest must match category mEquipType - 4,
                    // so type 5 selects category 1.
                    if (info.GetConfig().GetIsExp()) continue;
                    if (info.GetCategroyInt() == mEquipType - 4)
                    {
                        Madel.Add(info);
                    }
                }
            }
		}
		
		public void GetRoleEquips()
		{
			// Keyed by equipment id, so an item that appears in more than one role's slot map is
			// listed once.
			Dictionary<string, HeroEquipmentInfo> dict	= new Dictionary<string, HeroEquipmentInfo>();

			foreach (Dictionary<int, HeroEquipmentInfo> role in HeroManager.GetInstance().GetRoleEquipMap().Values)
			{
				foreach (KeyValuePair<int, HeroEquipmentInfo> pair in role)
				{
					// Empty slots hold null and are skipped.
					if (pair.Value != null)
					{
						dict[pair.Value.GetId()] = pair.Value;
					}
				}
			}
			
			foreach (HeroEquipmentInfo info in HeroManager.GetInstance().SortHeroEquipmentData(dict))
			{
				// Items already worn by the target role are left out, since putting them on again
				// would change nothing.
				if (info.GetEquipmentCategroyInt() == mEquipType && HeroManager.GetInstance().FindRoleByEquip(info.GetId()) != mRoleId)
				{
					Equip.Add(info);
				}
			}
			
			dict.Clear();
		}
		
		public void OnInitItem(GameObject itemObj, int realIndex)
		{
			// Each call re-initialises the row with the id at realIndex in the list that matches
			// the panel type.
			bool isMedal = (mEquipType > 4);
			EquipmentListItemController controller = BaseBehavior.GetControllerObj<EquipmentListItemController>(itemObj);
			
			controller.Init(isMedal ? this.Madel[realIndex].GetId() : this.Equip[realIndex].GetId(), isMedal);
			// A completed put-on closes the panel first and then forwards to the panel callback,
			// which is skipped if SetCallBack was never called.
			controller.SetCallBack(delegate()
			{
				EnterPanel(false);
				if (mCallBack != null)
				{
					mCallBack();
				}
			});
			controller.SetTargetRoleId(mRoleId);
			// The row object is named after its index, so index 3 gives "3".
			controller.mBehavior.gameObject.name = realIndex + string.Empty;
		}

        /// <summary>
        /// 退出页面
        /// </summary>
        /// <param name="go"></param>
		void OnExit(GameObject go)
		{
			EnterPanel(false);
            BJDebug.Log("xxxxxx");
		}
		
		public void SetCallBack(SystemDelegate.VoidDelegate callBack)
		{
			mCallBack = callBack;
		}
	}	
}
