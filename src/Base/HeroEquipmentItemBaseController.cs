/*
 * 用于装备里面装备图片相关的显示
 */ 

using System;
using UnityEngine;

namespace Base
{
	/// <summary>
	/// Shows the icon, star text and "+n" level for one equipment or medal. It uses widget fields
	/// that a subclass assigns, such as HeroEquipmentBaseProp.InitModel, and keeps a single
	/// KnapsackIconView in iconView_.
	/// </summary>
	public class HeroEquipmentItemBaseController
	{
		public UILabel intensifyLv;
		public UISprite iconMountChildWidget;
		public UILabel starLabel;
		public UILabel openLevelLabel;
		protected HeroInfoController mInfoController;
		protected string mInfoId;
		protected KnapsackIconView iconView_;
		protected LSharpBehavior behavior_;

		public HeroEquipmentItemBaseController():base()
		{
		}

		public HeroEquipmentItemBaseController(LSharpBehavior behavior)
		{
			behavior_ = behavior;
		}

		/// <summary>
		/// An empty or null id hides every widget and keeps iconView_ for reuse. Otherwise info is
		/// used when given, or else the equipment is looked up by id. The icon view is created once
		/// under the parent of iconMountChildWidget, copying its depth and size, and is refreshed
		/// on later calls. A step above 0 shows as "+step", so step 2 gives "+2".
		/// </summary>
		public virtual void ShowInfo(string infoId, HeroEquipmentInfo info = null)
		{
			// The parent is read before the id check, so iconMountChildWidget must be set even for
			// an empty id.
			GameObject iconMount = iconMountChildWidget.transform.parent.gameObject;
			mInfoId = infoId;
			if (mInfoId == null || mInfoId == string.Empty)
			{
				iconMountChildWidget.gameObject.SetActive(false);
				starLabel.gameObject.SetActive(false);
				if (iconView_ != null)
				{
					iconView_.gameObject.SetActive(false);
				}
				intensifyLv.gameObject.SetActive(false);
				return;
			}
			starLabel.gameObject.SetActive(true);
			HeroEquipmentInfo heroInfo;

			if (info != null)
			{
				heroInfo = info;
			}
			else
			{
				heroInfo = HeroManager.GetInstance().GetHeroInfoById(mInfoId);
			}
			if (iconView_ != null)
			{
				iconView_.gameObject.SetActive(true);
				iconView_.Refresh(heroInfo.GetEquipmentId(),false);
			}
			else
			{
				BJDebug.LogCG("iconMount---------------------------------" + (iconMount == null));
				iconView_ = KnapsackManager.GetInstance().CreateIconBgView(heroInfo.GetEquipmentId(), iconMount, false, false);
				iconView_.SetDepth(iconMountChildWidget.depth);
				iconView_.RefreshSize(iconMountChildWidget.width, iconMountChildWidget.height);
			}
			iconMountChildWidget.gameObject.SetActive(false);
			int loveLevel = heroInfo.GetStar();
			starLabel.text = BJUtility.CreateStar(loveLevel, "xx|");
			if (intensifyLv != null && heroInfo.GetStep() > 0)
			{
				intensifyLv.gameObject.SetActive(true);
				intensifyLv.text = "+" + heroInfo.GetStep().ToString();
			}
			else if (intensifyLv != null)
			{
				intensifyLv.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Unlike ShowInfo, this destroys any existing icon view and creates a new one on each
		/// call. It also clears the star text and shows the medal level as "+level" when it is
		/// above 0.
		/// </summary>
		public virtual void ShowMedalInfo(string infoId)
		{
			GameObject iconMount = iconMountChildWidget.transform.parent.gameObject;
			mInfoId = infoId;
			if (mInfoId == null || mInfoId == string.Empty)
			{
				iconMountChildWidget.gameObject.SetActive(false);
				starLabel.gameObject.SetActive(false);
				if (iconView_ != null)
				{
					UnityEngine.Object.Destroy(iconView_.gameObject);
					iconView_ = null;
				}
				intensifyLv.gameObject.SetActive(false);
				return;
			}

			starLabel.gameObject.SetActive(true);

			MedalInfo medalInfo = MedalManager.GetInstance().GetMedalInfoById(infoId);

			if (iconView_ != null)
			{
				UnityEngine.Object.Destroy(iconView_.gameObject);
				iconView_ = null;
			}
			iconView_ = KnapsackManager.GetInstance().CreateIconBgView(medalInfo.GetMedalId(), iconMount, false, false);
			iconView_.SetDepth(iconMountChildWidget.depth);
			iconView_.RefreshSize(iconMountChildWidget.width, iconMountChildWidget.height);
			iconMountChildWidget.gameObject.SetActive(false);
			int loveLevel = medalInfo.GetStar();
			starLabel.text = string.Empty;
			if (intensifyLv != null && medalInfo.GetLevel() > 0)
			{
				intensifyLv.gameObject.SetActive(true);
				intensifyLv.text = "+" + medalInfo.GetLevel().ToString();
			}
			else if (intensifyLv != null)
			{
				intensifyLv.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Only logs and returns when no id has been shown; with an id it does nothing.
		/// </summary>
		public virtual void OnTipDetail(GameObject go)
		{
			if (mInfoId == null)
			{
				Debug.Log("suitInfo is null");
				return;
			}
		}
	}
}
