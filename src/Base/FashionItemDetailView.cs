/*
 * Shows one fashion's details and lets the player wear or remove it. Refresh loads FashionData for
 * an id, then fills the icon, quality, coloured name, basic and extra property lists and the
 * button label. Pressing the button first edits the hero's worn-fashion list in place, then sends
 * that whole list to the server. When the reply carries a hero, the view updates the hero,
 * broadcasts a model refresh, re-checks notifications and calls the callback set through
 * SetCallBack; every success reply redraws the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SystemDelegate;
using SDS = SystemDelegate;
using Base;

namespace Base
{
	public class FashionItemDetailView
	{
		/// <summary>
		/// Asset name the parameterless Create uses to instantiate a new panel.
		/// </summary>
		public const string FASHION_ITEM_DETAIL_PATH = "FashionItemDetailPanel";
		private UILabel mLv;
		private GameObject mDressSign;
		private KnapsackIconView mIconView;
		private GameObject mPropTable;
		private GameObject mPropBasicGrid;
		private GameObject mPropBasicItem;
		private GameObject mPropExtraGrid;
		private GameObject mPropExtraItem;
		private GameObject mDressBtn;
		private UILabel mDressBtnLab;
		private UILabel mQualityLab;
		private UILabel mNameLab;
		private LSharpBehavior mBehavior;
		private SDS.IntDelegate mItemCallBack;

		private FashionData mData = new FashionData();

		public FashionItemDetailView(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
			ListenerEvent();
		}

		private void InitModel()
		{
			mDressBtn = mBehavior.GetCtrl("fashion_item_dress_btn_sprite");
			mPropTable = mBehavior.GetCtrl("fashion_prop_table");
			mPropBasicGrid = mBehavior.GetCtrl("fashion_basic_prop_grid");
			mPropBasicItem = mBehavior.GetCtrl("fashion_basic_prop_item");
			// Basic and extra row templates are hidden; the visible rows are clones made under the
			// grids.
			mPropBasicItem.SetActive(false);
			mPropExtraGrid = mBehavior.GetCtrl("fashion_extra_prop_grid");
			mPropExtraItem = mBehavior.GetCtrl("fashion_extra_prop_item");
			mPropExtraItem.SetActive(false);
			mIconView = mBehavior.GetCtrl("fashion_item_icon_view_obj").GetComponent<KnapsackIconView>();
			mDressBtnLab = mBehavior.GetLabel("fashion_item_dress_btn_lab");
			mQualityLab = mBehavior.GetLabel("fashion_item_quality_lab");
			mNameLab = mBehavior.GetLabel("fashion_item_title_lab");
		}

		private void ListenerEvent()
		{
			UIEventListener.Get(mDressBtn).onClick = OnDress;
		}

		public static FashionItemDetailView Create()
		{
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject(FASHION_ITEM_DETAIL_PATH);
			FashionItemDetailView controller = BaseBehavior.GetControllerObj<FashionItemDetailView>(obj);
			return controller;
		}

		public static FashionItemDetailView Create(GameObject go)
		{
			go.SetActive(true);
			FashionItemDetailView controller = BaseBehavior.GetControllerObj<FashionItemDetailView>(go);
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
			mQualityLab.text = mData.GetFashionQualityName();
			mNameLab.text = mData.GetName();
			WarehouseManager.GetInstance().RefreshItemNameLabColor(mNameLab,mData.GetFashionId());
			RefreshPropView();
			RefreshExtraPropView();
			RefreshDressBtnVal();
			// The outer table is laid out again after both property lists have been rebuilt with
			// their new row counts.
			mPropTable.GetComponent<UITable>().repositionNow = true;
		}

		/// <summary>
		/// The label has three cases: if this fashion is worn, it shows the remove text; if nothing
		/// of the same type is worn, it shows the wear text; if another fashion of the type is
		/// worn, it shows a third text, because pressing will swap that fashion out.
		/// </summary>
		private void RefreshDressBtnVal()
		{
			if (mData.IsDressed())
			{
				mDressBtnLab.text = LanguageManager.GetInstance().GetText("hero_equipment_tip_offBtn");
			}
			else
			{
				int dressType =  FashionManager.GetInstance().GetDressId(mData.GetFashionType());
				if (dressType <= 0)
				{
					mDressBtnLab.text = LanguageManager.GetInstance().GetText("hero_equipment_tip_putBtn");
				}
				else
				{
					mDressBtnLab.text = LanguageManager.GetInstance().GetText("EquipmentTip_desss_btn_lab");
				}
			}
		}

		private void RefreshPropView()
		{
			// Old rows are purged before one row is cloned per property, so repeated refreshes do
			// not stack rows.
			BJUtility.PurgeChildren(mPropBasicGrid,false,false);
			List<FashionProp> freshGradeProps = mData.GetProps();
			foreach (FashionProp prop in freshGradeProps)
			{
				FashionBasicPropItem item = FashionBasicPropItem.Create(mPropBasicItem,mPropBasicGrid);
				item.RefreshOnlyVal(prop);
			}
			mPropBasicGrid.GetComponent<UIGrid>().Reposition();
		}

		private void RefreshExtraPropView()
		{
			List<FashionExtraProp> props = mData.GetExtraProps();
			BJUtility.PurgeChildren(mPropExtraGrid,false,false);
			foreach (FashionExtraProp prop in props)
			{
				FashionExtraPropItem item = FashionExtraPropItem.Create(mPropExtraItem,mPropExtraGrid);
				item.Refresh(prop);
			}
			mPropExtraGrid.GetComponent<UITable>().repositionNow = true;
			// Besides the immediate reposition, a coroutine on the behaviour asks the table to lay
			// out once more after 0.1 seconds.
			mBehavior.StartCoroutine(Wait(mPropExtraGrid.GetComponent<UITable>()));
		}

		private IEnumerator Wait(UITable table)
		{
			yield return new WaitForSeconds(0.1f);
			table.repositionNow = true;
		}

		private void OnDress(GameObject go)
		{
			// The hero's list is changed before sending because ConvertJson serialises that same
			// list, so the server receives the full set of worn ids rather than a single toggle.
			ChangeDressStatus();
			SocketNetCommand cmd = new SocketNetCommand(mBehavior,NetProtocol.ON_FASHION_DRESS,SuccessOnDress,FailOnDress);
			cmd.AddField("fashionIds",ConvertJson());
			SocketManager.GetInstance().Send(cmd);			
		}
		
		/// <summary>
		/// Edits the list in place. A worn fashion is removed; otherwise the worn fashion
		/// GetDressId finds for this type is removed and this one is added. Example: with [7, 12]
		/// worn and this id 9 sharing a type with 12, the list becomes [7, 9].
		/// </summary>
		private void ChangeDressStatus()
		{
			List<int> fas = HeroManager.GetInstance().GetHeroInfo().GetFashions();
			if(mData.IsDressed())
			{
				if (fas.Contains(mData.GetFashionId()))
				{
					fas.Remove(mData.GetFashionId());
				}
			}
			else
			{
				int id = FashionManager.GetInstance().GetDressId(mData.GetFashionType());
				if (id > 0)
				{
					if (fas.Contains(id))
					{
						fas.Remove(id);
					}
				}
				fas.Add(mData.GetFashionId());
			}
		}

		private JsonValue ConvertJson()
		{
			List<int> fas = HeroManager.GetInstance().GetHeroInfo().GetFashions();
			JsonValue val = JsonValue.Array();
			for (int i = 0;i < fas.Count;++i)
			{
				val.Add(fas[i]);	
			}
			return val;
		}

		private void SuccessOnDress(JsonValue json)
		{
			// Hero state, the model broadcast, notifications and the callback run only when the
			// reply has a hero object; the detail is redrawn either way.
			if (json.Get("hero").IsNull() == false)
			{
				HeroInfo info = new HeroInfo(json);
				HeroManager.GetInstance().HeroInfoPropChange(info);
				EventNotificationCenter.GetInstance().Broadcast("refresh_hero_fashion_model");
				FashionManager.GetInstance().RefreshNotify();
				if (mItemCallBack != null)
				{
					mItemCallBack(mData.GetFashionId());
				}
			}
			Refresh(mData.GetFashionId());
		}

		private void FailOnDress(JsonValue json)
		{
			BasicWidgetFactory.GetInstance().CreateWeakTip("fail dress!!", true);
		}

		public void SetCallBack(SDS.IntDelegate callback)
		{
			mItemCallBack = callback;
		}
	}
}
