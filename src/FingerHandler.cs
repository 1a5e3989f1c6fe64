/*
 * Turns taps on 3D objects into unit selection or deselection through UnitViewManager, and ignores
 * taps whenever CanFingerHandle is false.
 */
using UnityEngine;

public class FingerHandler : MonoBehaviour 
{
    void OnTap(TapGesture gesture)
    {
		if (!CanFingerHandle())
		{
			return;
		}

        if (gesture.Selection == null)
        {
            return;
        }

        if (UnitViewManager.GetInstance() == null)
        {
            return;
        }
        GameObject selection = gesture.Selection;
        // Tapping an object with an EidolonAIController keeps the current selection; tapping any
        // other object that has no UnitController clears it.
        if(selection.GetComponent<EidolonAIController>() != null)
        {
            return;
        }
		if(selection)
        {
            if (selection.GetComponent<UnitController>() != null)
            {
                UnitViewManager.GetInstance().UnitSelected(selection.GetComponent<UnitController>());
            }
            else
            {
                UnitViewManager.GetInstance().UnitNotSelected();
            }
        }
    }

	private bool CanFingerHandle()
	{
		return !UICamera.isOverUI && UIManager.GetInstance().GetUICount() <= 1 && UnitViewManager.GetInstance().IsScene3DDrag();
	}
}
