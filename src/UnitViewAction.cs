/*
 * Base strategy for unit interaction: every hook does nothing by default, so subclasses override
 * the selection and drag handling they need. Selected holds the common selection steps.
 */
using UnityEngine;

public class UnitViewAction
{
    public UnitViewAction()
    {
    }
    public virtual void OnSelect(UnitController unitController)
    {
    }

    public virtual void OnUnSelect()
    {
    }
    /// <summary>
    /// 拖动房屋过程中依次响应
    /// </summary>
    /// <param name="gesture"></param>
    public virtual void OnDragStart(DragGesture gesture)
    {
    }
    //拖动过程调用
    public virtual void OnDraging(DragGesture gesture)
    {
    }
    //拖动结束
    public virtual void OnDragEnd(DragGesture gesture)
    {
    }

    public virtual void Ready()
    {
    }
    public virtual bool GetReadyState()
    {
        return false;
    }
    public virtual void Selected(UnitController unitController)
    {
        // Switches to the unit's own view action first, then selects the unit, shows its bottom
        // panel and makes it the current unit.
        UnitViewManager.GetInstance().ChangeViewAction(unitController.GetViewAction());
         
        unitController.OnSelected();
        UnitUIModel c = unitController.CreateBottomController();
        BasePanelController.GetInstance().ChangeBottomPanel(c.gameObject);
        UnitViewManager.GetInstance().SetCurUnitController(unitController);
    }
}
