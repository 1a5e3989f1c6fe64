using UnityEngine;

/// <summary>
/// Default action: switches selection between buildings and clears it.
/// </summary>
public class UnitNormalAction : UnitViewAction
{

    public UnitNormalAction()
    {
    }
    public override void OnSelect(UnitController unitController)
    {
        if (unitController != UnitViewManager.GetInstance().GetCurUnit())
        {
            UnitViewManager.GetInstance().GetCurUnit().UnSelected();
            Selected(unitController);
        }
    }


    public override void OnUnSelect()
    {
        UnitViewManager.GetInstance().GetCurUnit().UnSelected();
        UnitViewManager.GetInstance().SetCurUnitController(null);
        UnitViewManager.GetInstance().ResetViewAction();
        BasePanelController.GetInstance().ResetBottomPanel();
    }

}
