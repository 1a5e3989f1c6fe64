/*
 * Shows a floating tip for one gained or spent item. Create loads the KnapsackTipPanel prefab.
 * Init then hides the panel at alpha 0 and clones the addItem or costItem template into the panel
 * root through KnapsackItemController.Create. Finally it either queues the tip with TipManager
 * using PlayAnimation or starts it at once through StartTip.
 */
using UnityEngine;
namespace Base
{
	public class KnapsackTipController : WeakTipController
	{
		const string GUI_PATH = "KnapsackTipPanel";
		private GameObject container_;
		private GameObject preKnapsack_;
		private GameObject preCostKnapsack_;
	
		public KnapsackTipController (LSharpBehavior behavior) : base (behavior)
		{
			container_ = behavior_.gameObject;
			preKnapsack_ = behavior_.GetCtrl ("addItem"); 
			preCostKnapsack_ = behavior_.GetCtrl ("costItem");
		}
		
		public static GameObject Create(KnapsackItem knapsackItem, bool isCost = false, bool isShowImmediately = false)
		{
			GameObject gameObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			KnapsackTipController controller = gameObj.GetControllerObj<KnapsackTipController>();	
			controller.Init(knapsackItem, isCost, isShowImmediately);
			return gameObj;
		}

		private void Init(KnapsackItem knapsackItem, bool isCost, bool isShowImmediately)
		{
			callback_ = null;
			isShowImmediately_ = isShowImmediately;	
			if(labelSprite != null) {
				labelSprite.gameObject.SetActive(false);
			}
			panel_ = behavior_.gameObject.GetComponent<UIPanel>();
			panel_.alpha = 0;
			// isCost picks the costItem template; otherwise the addItem template is cloned.
			KnapsackItemController.Create(isCost? preCostKnapsack_: preKnapsack_, container_, knapsackItem);
			if(isShowImmediately_ == false) {
				TipManager.GetInstance().OnTip(behavior_.gameObject, PlayAnimation);
			}
			else {
				StartTip();
			}
		}
	}	
}
