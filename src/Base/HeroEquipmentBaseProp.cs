/*
 * Fills an equipment tip with icon, name, stars, description, base-property rows and additive
 * rows. GetEquipmentValue drives the process: GetEquipInfo loads the equipment into mBLL, ShowInfo
 * from the base class draws the icon, and RefreshAllProp rebuilds both tables from mBLL. Base rows
 * are kept in propList_, so CompareEquipment can mark each row against another tip's rows that
 * have the same name, and HideCompareEquipment can reset them. Before GetEquipmentValue runs, the
 * caller must set the widget fields and either mEquipInfo or mEquipId.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The hero equipment base info.
/// 英雄装备名称,星级,icon等信息
/// </summary>

namespace Base
{
	public class HeroEquipmentBaseProp : HeroEquipmentItemBaseController
	{
		public UISprite equipmentIcon;
		public UILabel equimentName;
		public UILabel equipmentStarParent;
		public UILabel equipmentIntensifyLv;
		public UILabel alreadyDressLab;
		public UILabel equipmentDesc;

		public GameObject basePropTable;
		public GameObject basePropItem;
		public GameObject intensifyTable;
		public GameObject intensifyPropItem;
		/// <summary>
		/// Holds the base rows from the latest RefreshBaseProp; CompareEquipment reads this list on
		/// both tips.
		/// </summary>
		public List<HeroBasePropItemController> propList_ = new List<HeroBasePropItemController>();
		protected string mEquipId;
		protected bool isPuted_;
		protected string mStep = string.Empty;
		protected HeroEquipmentInfo mEquipInfo;
		/// <summary>
		/// Passed through to each base row's Create call; propAdditive_ does the same for additive
		/// rows.
		/// </summary>
		protected string propBaseKey_;
		protected string propAdditive_;
		private KnapsackIconView iconView_;
		protected LSharpBehavior mBehavior;
		private EquipmentBLL mBLL;

		public HeroEquipmentBaseProp() : base()
		{
		}

		public HeroEquipmentBaseProp(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			if (mBLL == null)
			{
				mBLL = new EquipmentBLL();
			}
			if (mEquipId != null && mEquipId != string.Empty)
			{
				mBLL.RefreshData(mEquipId);
			}
		}

		/// <summary>
		/// Maps this tip's widgets onto the base-class fields that ShowInfo uses, so it must run
		/// before ShowInfo.
		/// </summary>
		protected void InitModel()
		{
			intensifyLv = equipmentIntensifyLv;
			iconMountChildWidget = equipmentIcon;
			starLabel = equipmentStarParent;
		}

		/// <summary>
		/// Prefers mEquipInfo when set, copying its id into mEquipId and loading mBLL from the
		/// object; otherwise it refreshes mBLL by id and returns mBLL's info. Every call reloads
		/// mBLL.
		/// </summary>
		protected HeroEquipmentInfo GetEquipInfo()
		{
			if (mBLL == null)
			{
				mBLL = new EquipmentBLL();
			}

			if (mEquipInfo != null)
			{
				mEquipId = mEquipInfo.GetId();
				mBLL.RefreshData(mEquipInfo);
				return mEquipInfo;
			}

			if (mEquipId != null || mEquipId != string.Empty)
			{
				mBLL.RefreshData(mEquipId);
			}

			return mBLL.GetEquipInfo();
		}

		/// <summary>
		/// Builds a name-to-value map from the other tip, then marks each own row whose name
		/// matches. If own attack is 120 and the other is 100, the row gets Exceed(20); reversed,
		/// it gets Under(20); equal values get Equal. Rows with no match are left as they are, and
		/// for duplicate names in the other tip the last one wins.
		/// </summary>
		public void CompareEquipment(HeroEquipmentBaseProp compareTip)
		{
			if (compareTip == null)
			{
				return;
			}
			Dictionary<string,float> tempValues = new Dictionary<string, float>();
			foreach (var item in compareTip.propList_)
			{
				tempValues[item.GetPropName()] = item.GetPropVal();
			}

			foreach (var item in this.propList_)
			{
				if (tempValues.ContainsKey(item.GetPropName()))
				{
					float val = tempValues[item.GetPropName()];
					if (val > item.GetPropVal())
					{
						float tempValue = val - item.GetPropVal();
						item.Under(tempValue);
					}
					else if (val < item.GetPropVal())
					{
						float tempValue = item.GetPropVal() - val;
						item.Exceed(tempValue);
					}
					else if (val == item.GetPropVal())
					{
						item.Equal();
					}
				}
			}
		}

		public void HideCompareEquipment()
		{
			foreach (var item in this.propList_)
			{
				item.Equal();
			}
		}

		/// <summary>
		/// The star text is filled stars for the star count plus empty ones up to the suit's max.
		/// Star 3 with max 5 gives three "csx|" and two "kxx|".
		/// </summary>
		public virtual void GetEquipmentValue()
		{
			HeroEquipmentInfo tempInfo = GetEquipInfo();
			if (equipmentDesc != null)
			{
				equipmentDesc.text = KnapsackManager.GetInstance().GetItemDescTwo(tempInfo.GetEquipmentId());
			}
			equimentName.text = LanguageManager.GetInstance().GetText(tempInfo.GetName());
			InitModel();
			ShowInfo(tempInfo.GetId(), tempInfo);
			HeroSuitConfig tempSuit = HeroManager.GetInstance().GetHeroSuitById(tempInfo.GetSuitId());
			int maxstar = tempSuit.GetMaxStar();
			string showstar = BJUtility.CreateStar(tempInfo.GetStar(), "csx|");
			string emptystar = BJUtility.CreateStar(maxstar - tempInfo.GetStar(), "kxx|");
			equipmentStarParent.text = showstar + emptystar;

			RefreshAllProp();
		}


		public void RefreshAllProp()
		{
			HeroEquipmentInfo equip = GetEquipInfo();

			RefreshBaseProp(basePropItem, basePropTable);
			RefreshAdditiveProp(intensifyPropItem, intensifyTable);
		}

		protected void RefreshBaseProp(GameObject itemPre, GameObject list)
		{
			ClearChildTransform(list);
			propList_.Clear();
			HeroEquipmentInfo equip = GetEquipInfo();

			Dictionary<string, string> basics = mBLL.GetBasicProp();
			foreach (var item in basics)
			{
				// propList_ is cleared above, so it holds only the rows from this refresh and a
				// later compare marks only those rows.
				propList_.Add(HeroBasePropItemController.Create(itemPre, list, item.Key, item.Value, propBaseKey_));
			}
			list.GetComponent<UIGrid>().Reposition();
		}

		protected void RefreshAdditiveProp(GameObject itemPre, GameObject list)
		{
			ClearChildTransform(list);
			
			// i starts at 1, so each additive row gets ShowStar with its 1-based position in the
			// order GetAdditiveProp enumerates.
			int i = 1;
			foreach (var item in mBLL.GetAdditiveProp())
			{
				HeroIntensifyItemController controller = HeroIntensifyItemController.Create(itemPre, list, item.Key, item.Value, propAdditive_);
				controller.ShowStar(i);
				i ++;
			}
			list.GetComponent<UIGrid>().Reposition();
		}

		/// <summary>
		/// Old rows are deactivated, not destroyed, so they stay as inactive children of parent.
		/// </summary>
		protected void ClearChildTransform(GameObject parent)
		{
			foreach (Transform child in parent.transform) 
			{
				child.gameObject.SetActive(false);
			}
		}
	}
}
