 
/*
 * Drives moving a unit that is already placed. Ready and OnSelect record the unit's start land,
 * node and position, and OnSelect and OnDragStart free its footprint. The drag callbacks follow
 * the pointer, snap to tile nodes and flag whether the left-bottom node fits; OnDragEnd stores the
 * target land and node. Only SubmitChange commits the move, and OnSelect calls it when another
 * unit is picked. It sends a put request, or, when the unit reports it can't be put, moves the
 * unit back and re-marks its start cells. The sure* fields copy the state at send time for the
 * reply handlers.
 */
using UnityEngine;

public class UnitMoveAction : UnitViewAction
{
    protected int startNode_;
    protected Vector3 starPosition_;
    protected string starLand_;
    protected string curLand_;
    protected string unitId_;
    protected int putNode_;

    //留待确认的unit
    private UnitController sureController_;
    private string sureLand_;
    private int sureNode_;
    private Vector3 sureStartPosition_;
    private string sureStartLand_;
    private int sureStartNode_;

    ///点击移动格子时调用，将原来格子设为可放置
    private UnitInfo dragStarInfo_;
    /// <summary>
    /// Set by Ready or OnSelect; SubmitChange dereferences it, so Ready must run before the first
    /// OnSelect.
    /// </summary>
    protected UnitController selectController_;

    //是否准备完毕
    protected bool isReady_;
	public UnitMoveAction()
	{
	
	}
    public override void OnSelect(UnitController unitController)
    {
        if (unitController != selectController_)
        {
            //由模拟建造转移至可拖拽状态前，请求保存模拟建造的选择unit
            SubmitChange();
            UnitViewManager.GetInstance().GetCurUnit().UnSelected();
            UnitViewManager.GetInstance().ShowAllUnitDragBox(null);
            UnitViewManager.GetInstance().SetCurUnitController(unitController);
            unitController.OnSelected();

            UnitInfo info = unitController.GetUnitInfo();
            startNode_ = info.GetNodeId();
            starLand_ = info.GetLandType();
            selectController_ = unitController;
            starPosition_ = unitController.gameObject.transform.position;
            curLand_ = starLand_;
            putNode_ = startNode_;
            dragStarInfo_ = new UnitInfo(selectController_.GetUnitId(), selectController_.GetUnitType(), putNode_, curLand_);
            // Sign 1 frees the start cells so the unit's own footprint doesn't block placement
            // checks while it moves.
            UnitManager.GetInstance().UpdateLandMapInfo(dragStarInfo_, 1);

        }

    }

    //网络请求
    protected virtual void OnRequestPutUnit()
    {
        SocketNetCommand cmd = new SocketNetCommand(UnitViewManager.GetInstance(), 21004, SuccessPut, ErrorPut);
        cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
        cmd.AddField("landId", curLand_);
        cmd.AddField("nodeId", putNode_);
        cmd.AddField("id", selectController_.GetUnitInfo().GetId());
        // Snapshot for SuccessPut and ErrorPut, which run later and must not read fields a new
        // selection may have overwritten.
        sureController_ = selectController_;
        sureLand_ = curLand_;
        sureNode_ = putNode_;
        sureStartPosition_ = starPosition_;
        sureStartLand_ = starLand_;
        sureStartNode_ = startNode_;
        SocketManager.GetInstance().Send(cmd);
    }

    private void SuccessPut(JsonValue jsonData)
    {
        Debug.Log("[successPutUnit]");
        UnitInfo nowUnitInfo = sureController_.GetUnitInfo();

        Debug.Log("[curLand]" + sureLand_);
        nowUnitInfo.SetLandType(sureLand_);
        nowUnitInfo.SetNodeId(sureNode_);

        sureController_.GetUnitBox().ControllerNav(true);

        // Re-marks the footprint as occupied at the new node and rebuilds the new land's free
        // list.
        UnitManager.GetInstance().SetUnitInfo(nowUnitInfo);
    }
    private void ErrorPut(JsonValue json)
    {
        ResetUnitPos(sureController_, sureStartPosition_, sureStartNode_, sureStartLand_);
    }

    private void ResetUnitPos(UnitController unit, Vector3 startPosition, int startNode, string startLand)
    {
        unit.ClickOtherUnitCanNotPut(startPosition);
        // Occupies (sign 2) the start cells again, undoing the free done at selection or drag
        // start.
        dragStarInfo_ = new UnitInfo(unit.GetUnitId(), unit.GetUnitType(), startNode, startLand);
        UnitManager.GetInstance().UpdateLandMapInfo(dragStarInfo_, 2);
        unit.GetUnitBox().ControllerNav(true);

    }
    public void SubmitChange()
    {
        // Without a permitted put, nothing is sent and the unit returns to where it started.
        if (IsPermitPut())
        {
            OnRequestPutUnit();
        }
        else
        {
            ResetUnitPos(selectController_, starPosition_, startNode_, starLand_);
        }

    }
	
	/// <summary>
	/// 由于拖动过程中是逐点设置的，所以无法识别哪些点没有调用将状态设为可用，所以无奈地只能传递开始节点，
	/// 让移动前的节点在1状态
	/// </summary>
    public void RestUnitNode()
    {
        Debug.Log("[StarNode]" + startNode_);
        selectController_.SetNode(starPosition_);
    }
    public virtual void CancleAddUnit()
    {
    }
    private bool IsPermitPut()
    {
        return selectController_.GetIsPermitPut();
    }
    public override void OnDragStart(DragGesture gesture)
    {
        // Drags that start on any object other than the selected unit are ignored.
        if (gesture.Selection.GetComponent<UnitController>() != selectController_)
        {
            return;
        }
        // OnDraging and OnDragEnd return early while this is false; OnDragEnd clears it again.
        isReady_ = true;
        UnitInfo info = selectController_.GetUnitInfo();
        if (info != null)
        {
            // Frees the cells at the stored node so the unit can be dropped overlapping its old
            // place.
            UnitManager.GetInstance().UpdateLandMapInfo(info, 1);
        }

        selectController_.GetUnitBox().ControllerNav(false);
        Debug.Log("[DragStar]");
        UnitViewManager.GetInstance().EnableDragIgnoreLayer();
        // Unity's Ignore Raycast layer keeps the dragged unit out of default raycasts, so hits
        // fall on the tiles or units beneath; OnDragEnd restores the Unit layer.
        BJUtility.ChangeLayer(selectController_.gameObject, "Ignore Raycast", true);
        if (UnitViewManager.GetInstance().GetCurUnit() == selectController_)
        {
            UnitViewManager.GetInstance().DisableDragMove();
        }
    }

    public override void OnDraging(DragGesture gesture)
    {
       

        var rayCastData = gesture.Raycast;
        GameObject hitObj = gesture.Selection;
        if (!isReady_)
        {
            return;
        }
        if (hitObj == null)
        {
            return;
        }
        if (hitObj == selectController_.gameObject)
        {
            Debug.Log("collide with self");
            return;
        }


        // Offset from the unit's center to its left-bottom corner, added to every dragged
        // position.
        Vector3 box = UnitViewManager.GetInstance().CenterToLeftBottomPos(selectController_.GetUnitType(), true);

        var tileNodeCon = hitObj.GetComponent<TileNode>();
        if (tileNodeCon != null)
        {
            selectController_.transform.position = tileNodeCon.transform.position + box;
            string land = UnitViewManager.GetInstance().GetLandControllerByTileNode(tileNodeCon).GetLandType();
            UnitInfo curUnitInfo = new UnitInfo(selectController_.GetUnitType(), tileNodeCon.idx, land);
            // The tile under the pointer is the unit's center, while placement rules work from the
            // left-bottom node.
            int leftBottomNode = UnitViewManager.GetInstance().ConvertCenterNodeToLeftBottom(curUnitInfo);

            selectController_.ChangePutState(UnitManager.GetInstance().JudgeIsCanPut(selectController_.GetUnitType(), land, leftBottomNode));
        }
        else
        {
            LandController landCon;
            if (CollideUnit(hitObj, out landCon))
            {
                selectController_.ChangePutState(false);
                // When the hit unit has no land controller, the position is left unchanged, though
                // the put state is still false.
                if (landCon != null)
                {
                    selectController_.transform.position = UnitViewManager.GetInstance().GetWorldPos(gesture.Position,
                   landCon.GetFloorInLand().GetComponent<Collider>()) + box;
                }
              
                
            }
            else
            {
                selectController_.ChangePutState(false);
                // Not over a tile or another unit: follow the pointer on the main floor, always
                // marked as not placeable.
                selectController_.transform.position = UnitViewManager.GetInstance().GetWorldPos(gesture.Position,
                    MainSceneRes.GetInstance().floor.GetComponent<Collider>()) + box;
            }

        }
    }


    //判断当前目标点下存在其他unit
    private bool CollideUnit(GameObject selectObj, out LandController landController)
    {
        
        if (selectObj.GetComponent<UnitController>() != null)
        {
            var con = selectObj.GetComponent<UnitController>();
            if (con != selectController_)
            {
                landController = con.GetLandController();
                return true;
            }
        }
        landController = null;
       return false;
    }
    public override void OnDragEnd(DragGesture gesture)
    {
        var hitObj = gesture.Selection;
        // Read before the ready check; if the drag ends off a tile, curLand_ and putNode_ keep
        // their last values.
        var tileNodeCon = hitObj != null ? hitObj.GetComponent<TileNode>() : null;

        if (!isReady_)
        {
            return;
        }
        //判断是否为空 move to another land 
        if (tileNodeCon != null)
        {
            curLand_ = UnitViewManager.GetInstance().GetLandControllerByTileNode(tileNodeCon).GetLandType();
            UnitInfo curUnitInfo = new UnitInfo(selectController_.GetUnitType(), tileNodeCon.idx, curLand_);
            putNode_ = UnitViewManager.GetInstance().ConvertCenterNodeToLeftBottom(curUnitInfo);
        }

        BJUtility.ChangeLayer(selectController_.gameObject, "Unit", true);
        UnitViewManager.GetInstance().ReadyingDragIgnoreLayer();
        isReady_ = false;
        UnitViewManager.GetInstance().EnableDragMove();
    }


    public override void Ready()
    {
        Debug.Log("[isReady]");
        UnitViewManager.GetInstance().ReadyingDragIgnoreLayer();
        UnitViewManager.GetInstance().DrawGrid();

        selectController_ = UnitViewManager.GetInstance().GetCurUnit();
        starPosition_ = selectController_.gameObject.transform.position;
        starLand_ = selectController_.GetUnitInfo().GetLandType();
        curLand_ = starLand_;
        startNode_ = selectController_.GetUnitInfo().GetNodeId();
        putNode_ = startNode_;

        UnitViewManager.GetInstance().ShowAllUnitDragBox(null);
    }
}
