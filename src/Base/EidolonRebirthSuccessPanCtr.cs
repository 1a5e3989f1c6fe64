/*
 * Shows the rebirth-success panel as a short pop: it opens by growing its height from zero, stays
 * about 1.1 seconds, then shrinks back to zero height. The constructor starts the enter coroutine,
 * and the end of its tween starts the exit one. InitStart moves the panel to the top layer and far
 * forward on z.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

namespace Base
{
	public class EidolonRebirthSuccessPanCtr
	{
		private const string GUI_PATH = "EidolonRebirthSuccessPanel";
		LSharpBehavior mBehavior;
		GameObject mExitBtn;

		public EidolonRebirthSuccessPanCtr(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mExitBtn = mBehavior.GetCtrl("exit_bg");
			mBehavior.StartCoroutine(EnterPanel(true));

			InitStart();
		}

		public static EidolonRebirthSuccessPanCtr Creat()
		{
			GameObject gameObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);			
			EidolonRebirthSuccessPanCtr contr = BaseBehavior.GetControllerObj<EidolonRebirthSuccessPanCtr>(gameObj);					
			return contr;
		}

		/// <summary>
		/// 初始化
		/// </summary>
		protected void InitStart ()
		{
			// Clears any x rotation before the panel is moved to the top layer.
			Vector3 euler = mBehavior.transform.localEulerAngles;
			euler.x = 0;
			mBehavior.transform.localEulerAngles = euler;

			UIManager.GetInstance().CreateTopLayer(mBehavior.transform);

			Vector3 pos = this.mBehavior.transform.localPosition;
			pos.z = -10000f;

			mBehavior.transform.localPosition = pos;
		}

		/// <summary>
		/// 退出
		/// </summary>
		private void OnExit()
		{
			mBehavior.StartCoroutine(EnterPanel(false));
		}

		private IEnumerator EnterPanel(bool isEnter)
		{
			GameObject panelObj = this.mBehavior.gameObject;
			// The original scale is read before it is flattened, so the enter tween returns to it.
			Vector3 sca = mBehavior.gameObject.transform.localScale;

			TweenParms parms;
			if(isEnter)
			{
				panelObj.transform.localScale = new Vector3(1,0,1);
				// When the enter tween finishes, it calls OnExit, which starts the closing
				// sequence.
				parms = new TweenParms().Prop("localScale", sca).OnComplete(OnExit);
			}
			else
			{
				yield return new WaitForSeconds(1.1f);
				panelObj.transform.localScale = new Vector3(1,1,1);
				parms = new TweenParms().Prop("localScale", new Vector3(1,0,1));
			}
			
			// Both directions tween localScale over 0.15 seconds.
			HOTween.To(panelObj.transform, .15f, parms);
		}
	}
}
