/*
 * Shows an empty-list message under a given parent. Create loads the list_is_null_tip_obj prefab,
 * stores it as tipObj, sets the text and shown state, then reparents it. ShowTip either grows the
 * tip's height from 0 after a half-second delay or shows it at full scale at once. HintTip
 * collapses and hides it, so one control can be toggled on each list refresh.
 */
using UnityEngine;
using System.Collections;
namespace Base
{
	public class ListIsNullTipControl
	{
		public const string OBJ_LIST_NAME="list_is_null_tip_obj";
		public UILabel tipLab;
		public GameObject tipObj;
		public LSharpBehavior mBehavior;
		public ListIsNullTipControl (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			tipLab= mBehavior.GetLabel ("tip_lab");
		}
		
		public static ListIsNullTipControl Create (string tipString,
                                                   GameObject parent,
                                                   bool isShow)
		{
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject (OBJ_LIST_NAME);
			ListIsNullTipControl controller = obj.GetControllerObj<ListIsNullTipControl> ();
			controller.tipObj = obj;
			// Init runs before SetParent, so ShowTip's active check sees the object before it is
			// placed under the parent.
			controller.Init(tipString,isShow);
			NGUIUtility.SetParent(obj,parent);
			return controller;
		}
		public GameObject gameObject
		{
			get{
				return mBehavior.gameObject;
			}
		}
		public void Init(string tipString,bool isShow)
		{
			tipLab.text = tipString;
			if(isShow)
				ShowTip ();
			else
				HintTip ();
		}
		public void SetFontStyle(FontStyle fontStyle)
		{
			tipLab.fontStyle = fontStyle ;
		}
		private IEnumerator Show()
		{
			// The tip is squashed to zero height before the 0.5 second wait, then tweened to full
			// height over 0.3 seconds.
			tipObj.transform.localScale = new Vector3 (1, 0, 1);
			yield return new WaitForSeconds (0.5f);
			tipObj.SetActive (true);
			Vector3 scale = tipObj.transform.localScale;
			Holoville.HOTween.HOTween.To (tipObj.transform, 0.3f, new Holoville.HOTween.TweenParms ().Prop ("localScale", new Vector3(scale.x, 1, scale.z))).Play ();
		}
		// 本来背包内有物品,但是刷新后可能就全不是了,那么为了不生成ListIsNullTip新控件,需要重新刷新显示
		// gameObject.active 为物品
		public void ShowTip()
		{
			// Unity coroutines need an active object, so the animated path is taken only when the
			// behaviour's object is active.
			if(mBehavior.gameObject.activeSelf) {
				mBehavior.StartCoroutine(Show());
			}
			else {
				tipObj.SetActive(true);
				tipObj.transform.localScale = new Vector3(1, 1, 1);
			}
		}
		public void HintTip()
		{
			tipObj.transform.localScale = new Vector3 (1, 0, 1);
			tipObj.SetActive (false);
		}
	}
}
