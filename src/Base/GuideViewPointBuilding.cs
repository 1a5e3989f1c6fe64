/*
 * A 2D guide point for buildings. Before the base setup it returns the camera to its normal state.
 * Afterwards it drops the mask and takes over the focus collider's click, which plays the button
 * sound and asks GuideView to advance with a network step for the target object.
 */
using UnityEngine;
namespace Base
{
	public class GuideViewPointBuilding : GuideViewPoint2D
	{
		private bool mIsTriggerGoEvent;
		private SocketNetCommand mCommand;
        public GuideViewPointBuilding(LSharpBehavior beh) :  base(beh)
        {
            
        }
		
		public static GuideViewPointBuilding Create()
		{
			GameObject container = AssetBundleLoad.Instance.CreateGameObject(RES_PATH);
			NGUIUtility.SetParent(container, GuideView.Instance.GetGameObject());
			BaseBehavior.Create(container,"Base.GuideViewPointBuilding");
			GuideViewPointBuilding temp = BaseBehavior.GetControllerObj<GuideViewPointBuilding>(container);
            return temp;
		}
		
		
		public override void StartGuide(GuideStepData data)
		{
			UnitViewManager.GetInstance().GetCamerMove().BackToNormalState();
			base.StartGuide(data);
			this.ChangeToNoMask();
            // Plain assignment replaces any click handler already on the collider, including one
            // set during base setup.
            UIEventListener.Get(mFocusCollider.gameObject).onClick = BuildingStep;
        }
		
		private void BuildingStep(GameObject obj)
		{
            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/button1");
            GuideView.Instance.OnClickStepWithNet(mTargetObj); 
		}
	}
	
}
