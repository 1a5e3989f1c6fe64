/*
 * Builds and drives the bottom panel used while a unit is being placed or moved. Create loads the
 * move-panel prefab under the bottom container and calls Init, which subscribes to the
 * "judge_unit_put" event. That event turns the confirm button on or off. Confirm and cancel both
 * act on the current UnitMoveAction, then reset the view manager's state. OnDestroy drops the
 * subscription.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitUIMoveController : MonoBehaviour
{
    #region NGUI属性(Unity界面属性)
    public LanguageTitleTextPair confirmLabel;
    public LanguageTitleTextPair cancleLabel;

    public UIButton confirmBtn;

    #endregion

    /// <summary>
    /// An empty id marks a newly added unit rather than an existing one being moved, and OnCancle
    /// branches on it.
    /// </summary>
    private string unitId_;

    public static UnitUIMoveController Create(string unitId)
    {
        GameObject model = AssetBundleLoad.Instance.LoadObject<GameObject>("BottomMovePanel", ".prefab");
        GameObject panelObj = NGUITools.AddChild(BasePanelController.GetInstance().GetBottomContainer(), model);
        UnitUIMoveController ctrl = panelObj.GetComponent<UnitUIMoveController>();
        ctrl.Init(unitId);

        return ctrl;
    }

    public static UnitUIMoveController Create()
    {
        return Create(string.Empty);
    }

    public List<GameObject> GetUIListGameObject()
    {
        // Uses only the first UIGrid found on this object or its children, and lists only that
        // grid's direct children.
        UIGrid grid = gameObject.GetComponentInChildren<UIGrid>();
        List<GameObject> list = new List<GameObject>();
        foreach (Transform child in grid.gameObject.transform)
        {
            list.Add(child.gameObject);
        }

        return list;
    }

    private void Init(string unitId)
    {
        // Each Create adds one listener, and it is removed only in OnDestroy.
        EventNotificationCenter.GetInstance().AddListener<bool>("judge_unit_put", JudgeCanPutSetBtn);
        unitId_ = unitId;

        confirmLabel.Refresh();
        cancleLabel.Refresh();
    }

    public void JudgeCanPutSetBtn(bool val)
    {
        if (val)
        {
            // NGUI buttons get clicks through a collider, so restoring one and sizing it to the
            // sprite makes confirm clickable again.
            BJUtility.AddComponentIfNull<BoxCollider>(confirmBtn.gameObject);
            confirmBtn.GetComponent<UISprite>().ResizeCollider();
            confirmBtn.state = UIButtonColor.State.Normal;
        }
        else
        {
            if(confirmBtn.GetComponent<BoxCollider>() != null)
            {
                // Removing the collider is what blocks clicks; the Disabled state alone only
                // changes the look.
                Destroy(confirmBtn.GetComponent<BoxCollider>());
            }
            confirmBtn.state = UIButtonColor.State.Disabled;
        }
    }

    public void OnConfirm()
    {
        // The cast throws if the current action is some other type.
        UnitMoveAction action = (UnitMoveAction)UnitViewManager.GetInstance().GetCurAction();
        action.SubmitChange();

        ResetState();
    }

    public void OnCancle()
    {
		Debug.Log("/////////////////OnCancle");
        UnitMoveAction action = (UnitMoveAction)UnitViewManager.GetInstance().GetCurAction();
        if (unitId_ == string.Empty)
        {
            // A new unit being cancelled is dropped outright.
            action.CancleAddUnit();
        }
        else
        {
            // An existing unit returns to its node before its land map info is updated.
            action.RestUnitNode();
            UnitManager.GetInstance().UpdateLandMapInfo(UnitViewManager.GetInstance().GetCurUnit().GetUnitInfo(), 2);
        }

        ResetState();
    }

    private void ResetState()
    {
        UnitViewManager.GetInstance().RestState();
    }

    public void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<bool>("judge_unit_put", JudgeCanPutSetBtn);
    }
}
