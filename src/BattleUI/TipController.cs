/*
 * Controls one floating battle tip. Create copies the template under the UI anchor, not under the
 * given parent, and places it over the parent's world position by projecting through the 3D camera
 * and then the 2D UI camera. After setting the text, it starts a coroutine that destroys the tip
 * once its animation stops and it is not paused. PAUSE_EFFECT_EVENT freezes and resumes the
 * animation, and OnDestroy must remove that listener. SetLabStyleIndex picks the gradient colors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace BattleUI
{
	public class TipController
	{
		private Animation anim_;
        public UILabel lab_;
        public UILabel refrainLabel_ = null;
        public String tipAnimationName = "tip_anim";
		public delegate void TipDelegate ();
		private bool isPause_ = false;
		
		private GameObject mParent;
		private LSharpBehavior mBehaviour;
		public TipController(LSharpBehavior behaviour)
		{
			mBehaviour = behaviour;
			lab_=mBehaviour.GetLabel("tip_label");
            this.refrainLabel_ = mBehaviour.GetLabel("refrain_label");
            EventNotificationCenter.GetInstance().AddListener<bool>("PAUSE_EFFECT_EVENT", PauseEffects);
            BJUtility.ChangeLayer(mBehaviour.gameObject, "MapUI", true);
		}
		
		public void OnDestroy()
		{
			EventNotificationCenter.GetInstance().RemoveListener<bool>("PAUSE_EFFECT_EVENT", PauseEffects);
		}
		
		public static TipController Create(GameObject parent, GameObject tipObj, string content, bool isfrain =false)
		{
			GameObject upperParent = parent;
			// The parent argument is replaced here, so it is used only for positioning, in Init.
			upperParent = UIManager.GetInstance().GetUIAnchor ();
			GameObject tipGo = NGUITools.AddChild(upperParent, tipObj);
			tipGo.SetActive(true);
			TipController comp = BaseBehavior.GetControllerObj<TipController>(tipGo);
			comp.Init(parent, content, isfrain);
			return comp;
		}

		private void Init(GameObject parent, string content, bool isfrain )
		{
			GameObject tip = mBehaviour.GetCtrl("Panel");
			anim_ = tip.GetComponent<Animation>();
			mParent = parent;
            if (isfrain)
            {
                // The refrain label is shown only for refrain tips; otherwise it stays as the
                // template left it.
                this.refrainLabel_.gameObject.SetActive(true);
                this.refrainLabel_.text = LanguageManager.GetInstance().GetText("battle_refrain_tip");
            }
			this.mBehaviour.transform.position = WorldToUI (this.mParent.transform.position);
			lab_.text=content;
			mBehaviour.StartCoroutine(DestoryTip());
		}
		
		private Vector3 WorldToUI(Vector3 point)
		{
			// 把点point从世界坐标系转到屏幕坐标系，再从屏幕坐标系到到NGUI的世界坐标系
			Camera mCamera = CameraManager.GetInstance().GetCurCamera3D();
			Camera UICamera = CameraManager.GetInstance().camera2D;
			Vector3 screenPos = mCamera.WorldToScreenPoint(point);
			Vector3 v = UICamera.ScreenToWorldPoint(screenPos);
			// Zeroes depth so the tip lies on the UI plane whatever depth the screen-to-world
			// conversion returned.
			v.z = 0;
			return v;
		}
		
		public void SetLabColor(Color color)
		{
			lab_.color = color;
		}
		
		public void SetLabStyleIndex(int index)
		{
			InitColor(index);
		}

		private void InitColor(int index)
		{
			// Indexes 0 to 4 set a gradient; any other index leaves the gradient unchanged but
			// still applies the outline, offset and size below. Case 3 also moves the label 40
			// units up.
			switch(index) {
			case 0:
				lab_.gradientTop = new Color(255.0f / 255, 18.0f / 255, 18.0f / 255);
				lab_.gradientBottom = new Color(255.0f / 255, 93.0f / 255, 76.0f / 255);
				break;
			case 1:
				lab_.gradientTop = new Color(42.0f / 255, 196.0f / 255, 0.0f / 255);
				lab_.gradientBottom = new Color(128.0f / 255, 230.0f / 255, 21.0f / 255);
				break;
			case 2:
                    lab_.gradientTop = new Color(255.0f / 255, 108.0f / 255, 0.0f / 255);
                    lab_.gradientBottom =  new Color(255.0f / 255, 214.0f / 255, 0.0f / 255);
				break;
			case 3:
				lab_.gradientTop = new Color(255.0f / 255, 246.0f / 255, 0.0f / 255);               
                lab_.gradientBottom = new Color(255.0f / 255, 0.0f / 255, 0.0f / 255);
                lab_.transform.localPosition = new Vector3(0f, 40f, 0f);
				break;
			case 4:
				lab_.gradientTop = new Color(7.0f / 255, 228.0f / 255, 231.0f / 255);
				lab_.gradientBottom = new Color(0.0f / 255, 162.0f / 255, 255.0f / 255);
				break;
			}
            lab_.effectColor = new Color(0.0f, 0.0f, 0.0f, 1f);
            lab_.effectDistance = new Vector2(2f, 2f);
            lab_.fontSize = 75;
		}
		
		private IEnumerator DestoryTip()
		{
			// Checks once per frame. While paused, the tip stays alive even if its animation has
			// stopped.
			while(isPause_ || anim_.isPlaying) {
				yield return 1;
			}
			UnityEngine.Object.Destroy(mBehaviour.gameObject);
		}
		
		private void PauseEffects(bool isPause)
		{
			isPause_ = isPause;
			if (isPause_) {
				// Speed 0 freezes the named clip in place rather than stopping it, so it resumes
				// from the same point at speed 1.
				anim_[tipAnimationName].speed = 0.0f;
			} else {
				anim_[tipAnimationName].speed = 1.0f;
			}
		}
	}
}
