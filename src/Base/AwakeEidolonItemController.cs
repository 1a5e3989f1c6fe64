/*
 * Shows one eidolon's level, mini quality stars and icon in a row cloned from a prefab, and
 * toggles the row's tip icon when the awake_tip_change event names its eidolon. Clicks pass the
 * row's eidolon info to the owning AwakeController, and ReplaceEidolonInfo lets that controller
 * swap in fresh data after an awake.
 */
using UnityEngine;

namespace Base
{
	public class AwakeEidolonItemController
	{
		public UILabel eidolonLevel_;
		public UILabel starItem_;
		public GameObject eidolonIconParent_;
		LSharpBehavior behavior_;
		KnapsackIconView iconView_;
		EidolonInfo info_;
		AwakeController awakeC_;
		GameObject tipIcon;
		public GameObject gameObject
	    {
	        get
	        {
	            return behavior_.gameObject;
	        }
	    }
		public AwakeEidolonItemController(LSharpBehavior behavior)
		{
			behavior_ = behavior;
		}
		/// <summary>
		/// Clones preItem under parent and activates the copy before binding its controller and
		/// filling it.
		/// </summary>
		public static AwakeEidolonItemController Create(GameObject parent, GameObject preItem, EidolonInfo info, AwakeController awakeC)
		{
			var go = NGUITools.AddChild(parent, preItem);
            go.SetActive(true);
	        var c = BaseBehavior.GetControllerObj<AwakeEidolonItemController>(go);
	        c.Init(info, awakeC);
	        return c;
		}
		public void Init(EidolonInfo info, AwakeController awakeC)
		{
			info_ = info;
			awakeC_ = awakeC;
			eidolonIconParent_ = behavior_.GetCtrl("awake_Icon_parent");
			eidolonLevel_ = behavior_.GetLabel("awake_eidolon_item_level");
			starItem_ = behavior_.GetLabel("awake_eidolon_star_item");
			tipIcon = behavior_.GetCtrl("awake_tip_icon");
			tipIcon.SetActive(false);
			// This assignment replaces any earlier onClick on the object; the event listener
			// receives every eidolon's id, and SetTip filters it.
			UIEventListener.Get(behavior_.gameObject).onClick = OnThisItem;
			EventNotificationCenter.GetInstance().AddListener<int>("awake_tip_change", SetTip);
			SetTip(info.GetEidolonID());
			InitItem();
		}
		void OnThisItem(GameObject go)
		{
			awakeC_.RefreshEidolonModleText(info_);
		}
		void InitItem()
		{
			starItem_.text = string.Empty;
			eidolonLevel_.text = info_.GetLevel().ToString();
			// The config must exist for this id, since its nature is read below without a null
			// check.
			EidolonConfig config = EidolonManager.GetInstance().GetEidolonConfig(info_.GetEidolonID());
			starItem_.text = BJUtility.CreateQualityStarMini(info_.GetStar ());

			KnapsackIconView icon = eidolonIconParent_.GetComponent<KnapsackIconView>();
			icon.Refresh(info_.GetEidolonID (), false);
			NatureType natur = (NatureType)config.GetNature();
		}
		public void ReplaceEidolonInfo(EidolonInfo newInfo)
		{
			// Only swaps the data: the labels set by InitItem keep their old text, while clicks,
			// SetTip and GetNature use the new info.
			info_ = newInfo;
		}
		public void SetItemObjActive(bool val)
		{
			behavior_.gameObject.SetActive(val);
		}
		public int GetNature()
		{
			return info_.GetNature();
		}
		public GameObject GetGameObject()
		{
			return behavior_.gameObject;
		}
		/// <summary>
		/// Ignores ids of other eidolons; when no tip handler exists for this id, the icon is
		/// hidden.
		/// </summary>
		void SetTip(int id)
		{
			if(info_.GetEidolonID() == id)
			{
				AwakeTipHandler tip = AwakeManager.GetInstance().GetTipHandler(id);
				if(tip != null)
				{
					if(tipIcon != null)
					{
						tipIcon.SetActive(tip.IsTip());
					}
				}
				else
				{	
					if(tipIcon != null)
					{
						tipIcon.SetActive(false);
					}
				}
			}
		}
	}
}
