/*
 * Default unit action: picking a new unit deselects the current one and runs the base selection;
 * deselecting clears the current unit and resets the view action and bottom panel.
 */
using UnityEngine;

public class UnitNormalAction : UnitViewAction
{

    public UnitNormalAction()
    {
    }
    public override void OnSelect(UnitController unitController)
    {
        if (unitController != UnitViewManager.GetInstance().GetCurUnit())
        {
            var curUnit = UnitViewManager.GetInstance().GetCurUnit();
            if (curUnit != null)
            {
                curUnit.UnSelected();
            }
            Selected(unitController);
        }
    }


    public override void OnUnSelect()
    {
        // Assumes a current unit exists.
        UnitViewManager.GetInstance().GetCurUnit().UnSelected();
        UnitViewManager.GetInstance().SetCurUnitController(null);
        UnitViewManager.GetInstance().ResetViewAction();
        BasePanelController.GetInstance().ResetBottomPanel();
    }

}
