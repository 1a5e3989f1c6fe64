/*
 * Wraps the EquipmentModel prefab: Create instantiates it from the asset bundle, parents it under
 * the given object and returns the view controller attached through BaseBehavior.
 */
using UnityEngine;

namespace Base
{
	public class EquipmentsView
	{
		public const string EQUIPMENTS_VIEW = "EquipmentModel";
		private LSharpBehavior mBehavior;
		public EquipmentsView(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
		}
		private void InitModel()
		{
			
		}
		public static EquipmentsView Create(GameObject parent)
		{
			GameObject go = AssetBundleLoad.Instance.CreateGameObject(EQUIPMENTS_VIEW);
			NGUIUtility.SetParent(go, parent);
			EquipmentsView EquipmentsController = BaseBehavior.GetControllerObj<EquipmentsView>(go);
			return EquipmentsController;
		}
	}
}
