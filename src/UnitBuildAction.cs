/// <summary>
/// Handles placing a newly added unit. It binds to one unit, accepts clicks only on that unit and
/// does the selection setup once. Ready draws the grid, seeds the land and node from any temp info
/// and turns off the unit's nav obstacle while it is placed. Confirming sends a socket request with
/// the player, land, building type and node. The reply registers the unit under its server id,
/// applies currencies and turns the obstacle back on.
/// </summary>
public class UnitBuildAction : UnitMoveAction
{
	private bool isReadyBuild_;

	public UnitBuildAction(UnitController buildUnit)
	{
		this.selectController_ = buildUnit;
	}

	public override void OnSelect(UnitController unitController)
	{
		if (this.selectController_ != unitController)
		{
			UnityEngine.Debug.Log("only can click self");
			return;
		}
		// Only the first valid click switches the view action, sets the current unit and opens the
		// move panel; isReadyBuild_ then stays true, so later clicks are ignored.
		if (!this.isReadyBuild_)
		{
			UnitViewManager.GetInstance().ChangeViewAction(unitController.GetViewAction());
			UnitViewManager.GetInstance().SetCurUnitController(unitController);
			BasePanelController.GetInstance().ChangeBottomPanel(UnitUIMoveController.Create().gameObject);
			unitController.OnSelected();
			this.isReadyBuild_ = true;
		}
	}

	public override void CancleAddUnit()
	{
		UnityEngine.Object.Destroy(this.selectController_.gameObject);
	}

	protected override void OnRequestPutUnit()
	{
		SocketNetCommand socketNetCommand = new SocketNetCommand(UnitViewManager.GetInstance(), 21003, new SystemDelegate.NetDelegate(this.SuccessCreatePut));
		socketNetCommand.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
		socketNetCommand.AddField("landId", this.curLand_);
		socketNetCommand.AddField("buildingId", this.selectController_.GetUnitType());
		socketNetCommand.AddField("nodeId", this.putNode_);
		SocketManager.GetInstance().Send(socketNetCommand);
	}

	private void SuccessCreatePut(JsonValue jsonData)
	{
		UnityEngine.Debug.Log("[SuccessCreate]");
		// The id comes from the reply's buildingInfo and is registered with the unit manager
		// before the map placement and OnBuilt use it.
		UnitInfo unitInfo = new UnitInfo(jsonData.Get("buildingInfo"));
		string id = unitInfo.GetId();
		UnitManager.GetInstance().SetUnitInfo(unitInfo);
		UnitViewManager.GetInstance().SetUnitToMap(id, this.selectController_);
		this.selectController_.OnBuilt(id);
		RewardInfo rewardInfo = new RewardInfo(jsonData);
		RewardManager.GetInstance().ProcessCurrency(rewardInfo, false, false);
		this.selectController_.GetUnitBox().ControllerNav(true);
		this.selectController_.gameObject.name = id;
		EventNotificationCenter.GetInstance().Broadcast("add_build_success");
	}

	public override void Ready()
	{
		UnityEngine.Debug.Log("[isReady]" + this.isReady_);
		UnitViewManager.GetInstance().DrawGrid();
		if (this.selectController_.GetAddUnitTempInfo() != null)
		{
			this.starLand_ = this.selectController_.GetAddUnitTempInfo().GetLandType();
			this.curLand_ = this.starLand_;
			this.startNode_ = this.selectController_.GetAddUnitTempInfo().GetNodeId();
			this.putNode_ = this.startNode_;
		}
		UnitViewManager.GetInstance().ShowAllUnitDragBox(this.selectController_);
		this.selectController_.GetUnitBox().ControllerNav(false);
	}
}
