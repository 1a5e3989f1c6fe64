/*
 * Shows one stone type and its needed-versus-owned count in the one-key enchant cost list. Create
 * builds it from a prefab under a parent. Refresh sets the icon sprite named after the type and a
 * label such as "3/10" from the knapsack count.
 */
using UnityEngine;
using SystemDelegate;

namespace Base {
	public class EquipEnchantOneKeyCostItem {
		public const string ENCHANT_ONEKEY_COST_ITEM = "Equip_Enchant_OneKeyCost_Item";
		private UISprite mIcon;
		private UILabel mNumLab;
		private LSharpBehavior mBehavior;
		private NetDelegate mEnchantOnNetDel;
		private int mType;
		private int mNum;
		public EquipEnchantOneKeyCostItem(LSharpBehavior behavior) {
			mBehavior = behavior;
			InitModel();
		}

		private void InitModel() {
			mIcon = mBehavior.GetSprite("Equip_Enchant_Cost_Icon");
			mNumLab = mBehavior.GetLabel("Equip_Enchant_num_lab");
		}

		public static EquipEnchantOneKeyCostItem Create(GameObject parent) {
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject(ENCHANT_ONEKEY_COST_ITEM);
			NGUIUtility.SetParent(obj, parent);
			EquipEnchantOneKeyCostItem ctrl = BaseBehavior.GetControllerObj<EquipEnchantOneKeyCostItem>(obj);
			return ctrl;
		}

		public void Refresh(int costType, int costNum) {
			mIcon.spriteName = costType.ToString();
			mNumLab.text = costNum.ToString()+"/"+ KnapsackManager.GetInstance().GetItemNum(costType).ToString();
		}


		public void SetEnchantNetCallBack(NetDelegate callback) {
			mEnchantOnNetDel = callback;
		}

		/// <summary>
		/// Clears the stored callback and behaviour references; the game object is not destroyed
		/// here.
		/// </summary>
		public void OnDestory() {
			mEnchantOnNetDel = null;
			mBehavior = null;
		}
	}
}
