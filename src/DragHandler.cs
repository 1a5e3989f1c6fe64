/*
 * Handles finger-down and drag events over the 3D scene, selecting or deselecting units through
 * UnitViewManager; Create spawns an instance from a Resources prefab.
 */
using UnityEngine;

public class DragHandler : MonoBehaviour 
{
	private const string BUILD_FINGER_PATH = "Units/DragHandle";

	void OnFingerDown(FingerDownEvent e)
	{
		BJDebug.Log("ui handled " + UnitViewManager.GetInstance().IsScene3DDrag());
		// Input over NGUI, or while UnitViewManager disallows 3D drag, is ignored; a touch with no
		// selection leaves the current selection unchanged.
		if (UICamera.isOverUI || !UnitViewManager.GetInstance().IsScene3DDrag())
		{
			BJDebug.Log("ui handled");
			return;
		}
        GameObject selection = e.Selection;

		if(selection)
		{
			if(e.Selection.GetComponent<UnitController>() != null)
			{
				UnitViewManager.GetInstance().UnitSelected(e.Selection.GetComponent<UnitController>());
			}
			else
			{
				UnitViewManager.GetInstance().UnitNotSelected();
			}
		}
	}

	void OnDrag(DragGesture gesture)
	{
		if (UICamera.isOverUI || !UnitViewManager.GetInstance().IsScene3DDrag())
		{
			BJDebug.Log("ui handled");
			return;
		}

		if (gesture.Selection)
		{  
			if (gesture.Phase == ContinuousGesturePhase.Updated)
			{
                
			}
			else if (gesture.Phase == ContinuousGesturePhase.Ended)
			{
                
			}
		}
	}

	public static DragHandler Create()
	{
		// Needs a GameObject prefab at BUILD_FINGER_PATH that carries DragHandler; the caller
		// receives that component on the new instance.
		GameObject fingerObj = Instantiate(Resources.Load(BUILD_FINGER_PATH)) as GameObject;
		DragHandler handler = fingerObj.GetComponent<DragHandler>();
		return handler;
	}
}
