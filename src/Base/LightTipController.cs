/*
 * Shows a text tip that fades in and closes on click. Create loads the LightTipPanel prefab, and
 * Init gathers its controls, sets text and font size, starts the panel at alpha 0, moves it to the
 * top UI layer and calls NextFrame. NextFrame places the offset object at the requested point and
 * starts the fade-in unless NoStartAnim was set. A click on the exit control fades the panel out,
 * and End destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace Base
{
	public class LightTipController  
	{
		private const string LIGHT_TIP_NAME = "LightTipPanel";
		public GameObject lightTipExit_ = null;
		public GameObject targetTrans_ = null;
		public UILabel descLabel_ = null;
		public UISprite backgroundSprite_ = null;
		
		private Vector3 point_;
		private bool isClose_ = false;
		private UIPanel panel_ = null;
		private Camera camera_ = null;
		private LSharpBehavior behavior_;
		/// <summary>
		/// NoStartAnim clears this, but Create already runs NextFrame inside Init, so the flag only
		/// affects later NextFrame calls.
		/// </summary>
		private bool isStartAnim_ = true;
		
		public LightTipController(LSharpBehavior behavior)
		{
			behavior_ = behavior;
		}
		
		public static GameObject Create(string content , Vector3 point, int fontSize = 35)
		{
			// 这里容易发错,UI预设的根节点最好最设置成UIPanel
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject(LIGHT_TIP_NAME);
			LightTipController controller = obj.GetControllerObj<LightTipController>();	
			controller.Init(content, point, fontSize);
			return obj;
		}
	
		public static GameObject Create(string content)
		{
			return Create(content, new Vector3(0, 0, 0));
		}
		
		public void Init(string content, Vector3 point, int fontSize)
		{
			lightTipExit_ = behavior_.GetCtrl("lightTip_click_exit");
			targetTrans_ = behavior_.GetCtrl("lightTip_offset_obj");
			descLabel_ = behavior_.GetLabel("lightTip_desc_Label");
			backgroundSprite_ = behavior_.GetSprite("lightTip_backGround_sprite");
			UIEventListener.Get(lightTipExit_).onClick = OnClick;
			point_ = point;
			panel_ = behavior_.gameObject.GetComponent<UIPanel>();		
			isClose_ = false;
			descLabel_.fontSize = fontSize;	
			descLabel_.text = content;	
			panel_.alpha = 0;
			camera_ = UIManager.GetInstance().GetUICamera().GetComponent<Camera>();
			UIManager.GetInstance().CreateTopLayer(behavior_.transform);		
			NextFrame();
		}
		
		public void NextFrame()
		{
			Vector3 offsetPos = targetTrans_.transform.position;
			// Only x and y come from the point, applied as local coordinates; z is taken from the
			// object's current world position.
			targetTrans_.transform.localPosition = new Vector3(point_.x, point_.y, offsetPos.z);
			if(isStartAnim_) {
				behavior_.StartCoroutine(PlayAnimation());
			}
			else {
				descLabel_.alpha = 1;
				backgroundSprite_.alpha = 1;
			}
		}
		
		public void SetManualClose()
		{
			lightTipExit_.SetActive(false); 
		}
		
		public void NoStartAnim()
		{
			isStartAnim_ = false;
		}
		
		public IEnumerator PlayAnimation()
		{
			// In a Unity coroutine a plain value such as 2 waits one frame; then alpha is reset to
			// 0 and tweened to 1 over 0.3 seconds.
			yield return 2;
			panel_.alpha = 0;
			HOTween.To (panel_, 0.3f, new TweenParms ().Prop ("alpha", 1)).Play();
		}

		public void OnClick(GameObject go)
		{
			if(isClose_)
				return;
			// The flag stops repeated clicks from starting a second fade-out while the 0.3 second
			// tween runs.
			isClose_ = true;
			panel_.alpha = 1;
			HOTween.To (panel_, 0.3f, new TweenParms ().Prop ("alpha", 0).OnComplete (End)).Play();
		}
			
		public void End()
		{
			// Destroy takes effect at the end of the frame, so unparenting first removes the tip
			// from its parent's children right away.
			behavior_.transform.parent = null;
			GameObject.Destroy(behavior_.gameObject); 
		}	
	}
}
