/*
 * Shows a skill preview panel that pages through a chain of SkillPreviewEvent objects. Create
 * loads the panel under the NGUI main camera. Init stores the item-click callback, parses the
 * starting event and builds the list. ParaseSkillEvent records the current, next and previous
 * events and shows a nav button only when its target exists. Refresh rebuilds the item grid from
 * GetSkillEvents. OnNext and OnPrev move along the chain, call their optional delegates, then
 * rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SystemDelegate;
using Base;

namespace BattleUI{
	public class TBDPreviewController{
		protected const string GUI_PATH = "PreviewPanel";
		protected LSharpBehavior mBehavior;
		protected UIGrid mGrid;
		protected GameObject mPreObj;
		protected SkillPreviewEvent pSkillEvent;
		protected SkillPreviewEvent pNextEvent;
		protected SkillPreviewEvent pPreEvent;
		protected GameObject nextBtn,preBtn;
		/// <summary>
		/// Called after the controller has moved to the new event but before the grid is rebuilt.
		/// </summary>
		protected VoidDelegate nextDelegate,prevDelegate;
		protected Action<TBSkillEvent> playerItemCallback;

		public TBDPreviewController(LSharpBehavior behavior){
			mBehavior = behavior;
			mGrid = mBehavior.GetCtrl ("preview_container_grid").GetComponent<UIGrid> ();
			mPreObj = mBehavior.GetCtrl ("preview_header_ctrl");
			GameObject btn = mBehavior.GetCtrl ("battle_next_btn");
			UIEventListener.Get (btn).onClick = OnNext;
			nextBtn = btn;
			btn = mBehavior.GetCtrl ("battle_pre_btn");
			preBtn = btn;
			UIEventListener.Get (btn).onClick = OnPrev;
		}

		public static TBDPreviewController Create(SkillPreviewEvent pEvent,Action<TBSkillEvent> actBtnClick){
			GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject (GUI_PATH);
			// Parented directly to the UI main camera's transform; the scale is reset to one after
			// reparenting.
			panelObj.transform.parent = UICamera.mainCamera.transform;
			panelObj.transform.localScale = Vector3.one;
			TBDPreviewController instance = LSharpBehavior.GetControllerObj<TBDPreviewController>(panelObj);
			instance.Init (pEvent,actBtnClick);
			return instance;
		}

		public void Refresh(){
			TBSkillEvent[] events = GetSkillEvents ();
			// The template is active only while items are cloned from it, and it is left hidden
			// afterwards.
			mPreObj.SetActive (true);
			ShowSkillBtnList (events,playerItemCallback);
			mPreObj.SetActive (false);
		}
		protected void Init(SkillPreviewEvent pEvent,Action<TBSkillEvent> actBtnClick){
			playerItemCallback = actBtnClick;
			ParaseSkillEvent (pEvent);
			Refresh ();
		}

		/// <summary>
		/// Old items are destroyed first, then one item is created per array entry. Entries may be
		/// null when GetSkillEvents packed fewer events than its length; the item controller
		/// accepts a null event.
		/// </summary>
		protected void ShowSkillBtnList(TBSkillEvent[] events, Action<TBSkillEvent> actBtnClick)
		{
			DestroyItems();
			for(int i=0,max=events.Length;i<max;++i){
				TBDPreviewItemController.Create(mPreObj
					,mGrid.gameObject,events[i]).actionBtnClick += actBtnClick;
			}
			mGrid.Reposition ();
		}
		protected void OnNext(GameObject obj){
			// Does nothing without a next event; in that case the button is hidden by
			// ParaseSkillEvent anyway.
			if (pNextEvent != null) {
				ParaseSkillEvent (pNextEvent);
				if (nextDelegate != null) {
					nextDelegate ();
				}
				Refresh ();
			}
		}
		protected void OnPrev(GameObject obj){
			if (pPreEvent != null) {
				ParaseSkillEvent (pPreEvent);
				if (prevDelegate != null) {
					prevDelegate ();
				}
				Refresh ();
			}
		}
		/// <summary>
		/// pEvent must not be null. Both buttons are toggled here, so callers need not manage their
		/// visibility.
		/// </summary>
		protected void ParaseSkillEvent(SkillPreviewEvent pEvent){
			pSkillEvent = pEvent;
			pNextEvent =pSkillEvent.GetNextPSkillEvent ();
			pPreEvent =pSkillEvent.GetPrePSkillEvent ();
			nextBtn.SetActive (pNextEvent != null);
			preBtn.SetActive (pPreEvent != null);
		}
		/// <summary>
		/// 筛选不显示的情况
		/// </summary>
		/// <returns>The skill events.</returns>
		protected TBSkillEvent[]  GetSkillEvents(){
			// Only the first four eventDatas slots are scanned. Non-empty ones are packed from
			// index 0, and state strings are read by that packed index jImp, not by i. Example:
			// slots a, "", b, "" with count 2 give result[0]=a with state 0 and result[1]=b with
			// state 1. GetEventCount must be at least the number of non-empty slots; any extra
			// result entries stay null.
			string[] eventDatas = pSkillEvent.GetEventData();
			string[] beforeStates = pSkillEvent.GetBeforeState();
			string[] afterStates = pSkillEvent.GetAfterState();
			int length = pSkillEvent.GetEventCount ();
			TBSkillEvent[] result = new TBSkillEvent[length];
			TBSkillEvent skillEvent = null;
			int jImp = 0;
			for (int i = 0; i < 4; i++) {
				string eve = eventDatas [i];
				if (!string.IsNullOrEmpty (eve)) {
					skillEvent = SkillPreviewEvent.ConvertEvent (eve);
					if (!string.IsNullOrEmpty(beforeStates [jImp])) {
						skillEvent.GetData().Add("beforeState",beforeStates [jImp]);
					}
					if (!string.IsNullOrEmpty(afterStates [jImp])) {
						skillEvent.GetData().Add("afterState",afterStates [jImp]);
					}
					result [jImp] = skillEvent;
					jImp++;
				}
			}
			return result;
		}

		/// <summary>
		/// next=true targets the next-button delegate, false the previous one; duplicates stack.
		/// </summary>
		public void AddDelegate(VoidDelegate callback,bool next = true){
			if (next) {
				nextDelegate += callback;
			} else {
				prevDelegate += callback;
			}
		}
		public void RemoveDelegate(VoidDelegate callback,bool next = true){
			if (next) {
				nextDelegate -= callback;
			} else {
				prevDelegate -= callback;
			}
		}
		protected void DestroyItems()
		{
			// Each child is removed from the list and destroyed immediately, so the grid no longer
			// holds the old items when new ones are added and repositioned.
			List<Transform> idList = mGrid.GetChildList();
			while(idList.Count > 0)
			{
				Transform sTransform = idList[0];
				idList.Remove(sTransform);
				GameObject.DestroyImmediate(sTransform.gameObject);
			}
			mGrid.Reposition();
			Debug.Log ("clear");
		}

		/// <summary>
		/// Toggles the whole panel object, not just the grid.
		/// </summary>
		public void SetActive(bool active){
			mBehavior.gameObject.SetActive (active);
		}
	}
}
