/*
 * Drives one selectable cost entry. It shows an item's icon and amount, and when clicked it forces
 * its toggle on and reports the item type to the delegate set by SetClickDel.
 */
using UnityEngine;

namespace Base
{
	public class FashionCostItem {
		private UIToggle mToggle;
		private LSharpBehavior mBehavior;
		private KnapsackIconView mIconView;
		private UILabel mCostNum;
		private SystemDelegate.IntDelegate mClickDel;
		/// <summary>
		/// Item type from the last Refresh. It stays 0 until Refresh runs, so a click before then
		/// reports 0.
		/// </summary>
		private int mType;
		private KnapsackItem mItem;

		public FashionCostItem(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
			ListenerEvent();
		}
		
		private void InitModel ()
		{
			mToggle = mBehavior.GetComponent<UIToggle>();
			mIconView = mBehavior.GetCtrl("fashion_prop_cost_item").GetComponent<KnapsackIconView>();
			mCostNum = mBehavior.GetLabel("knapsack_item_num_lab");
		}
		
		/// <summary>
		/// Hooks up the toggle's click handler.
		/// </summary>
		private void ListenerEvent ()
		{
			UIEventListener.Get(mToggle.gameObject).onClick = OnCheck;
		}
		
		public static FashionCostItem Create(GameObject obj, GameObject parent)
		{
			GameObject go = NGUITools.AddChild(parent, obj);
			go.SetActive(true);
			FashionCostItem behavior = BaseBehavior.GetControllerObj<FashionCostItem>(go);
			return behavior;
		}
		public void Refresh (KnapsackItem item)
		{
			// The amount shown is the item's offset value.
			mCostNum.text = item.GetOffset().ToString();
			mIconView.Refresh(item.GetItemType(),false);
			mType = item.GetItemType();
			mItem = item;
		}
		public bool IsCheck()
		{
			// Without a toggle component, the entry counts as unchecked.
			if(mToggle == null)
			{
				return false;
			}
			return mToggle.value;
		}
		public int GetCostType()
		{
			return mType;
		}
		public KnapsackItem GetCostItem()
		{
			return mItem;
		}
		public void SetClickDel(SystemDelegate.IntDelegate del)
		{
			mClickDel = del;
		}
		public void OnCheck(GameObject go)
		{
			// The toggle is set on rather than flipped, so clicking an entry that is already
			// checked keeps it checked and still fires the delegate.
			mToggle.value = true;
			if(mClickDel != null)
			{
				mClickDel(mType);
			}
		}
	}
}
