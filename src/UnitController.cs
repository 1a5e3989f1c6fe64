/*
 * Scene component for one unit, tying the spawned prefab to its data, its footprint helper and the
 * action that handles its clicks. Units enter in one of three ways. An existing unit is built from
 * its id, gets the normal action and is marked built a frame later. A new unit dropped outside a
 * land starts with placing not allowed, and a new unit inside a land from temp info starts
 * allowed. Both new paths get a build action and select themselves at once. Other code subscribes
 * to select, build, reward-state and extra-info changes through combined delegates.
 */
using System;
using System.Collections;
using UnityEngine;

public class UnitController : MonoBehaviour
{
	private UnitController.UnitSelectDelegate mSelectDele;

	public GameObject selectDownObj;

	public Transform cameraSite;

	public Transform cameraGuideSite;

	public UnitFlashing unitFlashing;

	private UnitViewAction unitViewAction_;

	private UnitInfo addUnitTempInfo_;

	private string unitId_;

	private string unitType_;

	private UnitBoxController unitBox_;

	private SystemDelegate.IntDelegate mStateChangeDele;

	private SystemDelegate.VoidDelegate mBuildingDele;

	private SystemDelegate.VoidDelegate mChangeUnitExtraDele;

	private RewardState mRewardState;

	public AudioClip selectedClip;

	private bool isPermitPut_ = true;

	public static UnitController Create(string unitId, GameObject birthNode, string unitType = "")
	{
		// An empty unitType means the type is looked up from the registered unit info for unitId.
		if (unitType == string.Empty)
		{
			unitType = UnitManager.GetInstance().GetUnitInfo(unitId).GetUnitType();
		}
		GameObject unitObj = AssetBundleLoad.Instance.CreateGameObject(unitType);
		unitObj.name = unitId;
		unitObj.transform.position = birthNode.transform.position;
		unitObj.transform.rotation = birthNode.transform.rotation;
		UnitController unit = unitObj.GetComponent<UnitController>();
		unit.Init(unitId, unitType);
		return unit;
	}

	public static UnitController CreateRayOutLand(Vector3 birthPos, string unitType)
	{
		GameObject unitObj = AssetBundleLoad.Instance.CreateGameObject(unitType);
		unitObj.transform.position = birthPos;
		// Units dropped outside a land get a fixed -40 degree turn around Y instead of a node's
		// rotation.
		Quaternion rotation = Quaternion.Euler(0f, -40f, 0f);
		unitObj.transform.rotation = rotation;
		UnitController unit = unitObj.GetComponent<UnitController>();
		unit.CreateInit(unitType);
		return unit;
	}

	public static UnitController CreateRayInLand(GameObject node, UnitInfo tempInfo)
	{
		GameObject unitObj = AssetBundleLoad.Instance.CreateGameObject(tempInfo.GetUnitType());
		UnitController unit = unitObj.GetComponent<UnitController>();
		unit.CreateInit(tempInfo);
		// Position and rotation are copied from the node only after CreateInit has already
		// selected the unit.
		unitObj.transform.position = node.transform.position;
		unitObj.transform.rotation = node.transform.rotation;
		return unit;
	}

	private void Init(string unitId, string unitType)
	{
		this.unitId_ = unitId;
		this.mSelectDele = null;
		this.mRewardState = RewardState.empty;
		this.unitType_ = unitType;
		this.unitViewAction_ = new UnitNormalAction();
		// Existing units are already placed, so their box starts with the can-put texture.
		this.unitBox_ = new UnitBoxController(unitType, true, base.gameObject, this.selectDownObj, this.unitFlashing);
		base.StartCoroutine(this.DelayBuilt(unitId));
	}

	private IEnumerator DelayBuilt(string unitId)
	{
		// Waits one frame before firing the build callbacks, so handlers added right after Create
		// returns still run; in VisitScene they are never fired.
		yield return 1;
		if (HTSceneManager.GetInstance().GetCurrentScene().GetName() == "VisitScene")
		{
			yield break;
		}
		this.OnBuilt(unitId);
		yield break;
	}

	private void CreateInit(UnitInfo tempInfo)
	{
		this.addUnitTempInfo_ = tempInfo;
		this.unitId_ = this.addUnitTempInfo_.GetId();
		// unitType_ is not set on this path, so GetUnitType relies on the tempId case or the unit
		// manager.
		this.unitBox_ = new UnitBoxController(tempInfo.GetUnitType(), true, base.gameObject, this.selectDownObj, this.unitFlashing);
		this.unitViewAction_ = new UnitBuildAction(this);
		this.unitViewAction_.OnSelect(this);
		this.ChangePutState(true);
	}

	private void CreateInit(string unitType)
	{
		this.unitId_ = string.Empty;
		this.unitType_ = unitType;
		this.unitBox_ = new UnitBoxController(unitType, false, base.gameObject, this.selectDownObj, this.unitFlashing);
		this.unitViewAction_ = new UnitBuildAction(this);
		this.unitViewAction_.OnSelect(this);
		this.ChangePutState(false);
	}

	public UnitBoxController GetUnitBox()
	{
		return this.unitBox_;
	}

	public string GetUnitId()
	{
		return this.unitId_;
	}

	public LandController GetLandController()
	{
		UnitInfo unitInfo = UnitManager.GetInstance().GetUnitInfo(this.unitId_);
		string landType = unitInfo.GetLandType();
		return UnitViewManager.GetInstance().GetLandControllerByLandType(landType);
	}

	public Transform GetLookTarget()
	{
		return this.selectDownObj.transform;
	}

	public UnitInfo GetAddUnitTempInfo()
	{
		return this.addUnitTempInfo_;
	}

	public string GetUnitType()
	{
		// Lookup order: no id means an unplaced new unit and uses unitType_, the id tempId uses
		// the temp info, and any other id must be registered in the unit manager.
		if (this.unitId_ == string.Empty || this.unitId_ == string.Empty || this.unitId_ == null)
		{
			return this.unitType_;
		}
		if (this.unitId_ == "tempId")
		{
			return this.addUnitTempInfo_.GetUnitType();
		}
		return UnitManager.GetInstance().GetUnitInfo(this.unitId_).GetUnitType();
	}

	public void ResetViewAction()
	{
		this.unitViewAction_ = new UnitNormalAction();
	}

	public void OnBuilt(string unitId)
	{
		this.unitId_ = unitId;
		if (this.mBuildingDele != null)
		{
			this.mBuildingDele();
		}
	}

	public void AddSelectDele(UnitController.UnitSelectDelegate selectDele)
	{
		// Each Add appends to the invocation list; nothing here removes entries, so adding the
		// same handler twice makes it run twice.
		this.mSelectDele = (UnitController.UnitSelectDelegate)Delegate.Combine(this.mSelectDele, selectDele);
	}

	public void AddStateChangeDele(SystemDelegate.IntDelegate stateChangeDele)
	{
		this.mStateChangeDele = (SystemDelegate.IntDelegate)Delegate.Combine(this.mStateChangeDele, stateChangeDele);
	}

	public void AddBuildingDele(SystemDelegate.VoidDelegate buildingDele)
	{
		this.mBuildingDele = (SystemDelegate.VoidDelegate)Delegate.Combine(this.mBuildingDele, buildingDele);
	}

	public void AddChangeUnitExtraDele(SystemDelegate.VoidDelegate changeUnitExtraDele)
	{
		this.mChangeUnitExtraDele = (SystemDelegate.VoidDelegate)Delegate.Combine(this.mChangeUnitExtraDele, changeUnitExtraDele);
	}

	public void SetUnitExtraInfo(JsonValue extraInfoJson)
	{
		// GetUnitInfo returns null for an unregistered id, so this call needs the unit to be
		// registered first.
		this.GetUnitInfo().SetExtraJson(extraInfoJson);
		if (this.mChangeUnitExtraDele != null)
		{
			this.mChangeUnitExtraDele();
		}
	}

	public void SetRewardState(RewardState rewardState)
	{
		// Listeners hear only real changes, and they run before the new state is stored, so
		// GetRewardState still returns the old state inside them.
		if (this.mRewardState != rewardState && this.mStateChangeDele != null)
		{
			this.mStateChangeDele((int)rewardState);
		}
		this.mRewardState = rewardState;
	}

	public RewardState GetRewardState()
	{
		return this.mRewardState;
	}

	public UnitInfo GetUnitInfo()
	{
		if (UnitManager.GetInstance().GetUnitInfos().ContainsKey(this.unitId_))
		{
			return UnitManager.GetInstance().GetUnitInfo(this.unitId_);
		}
		return null;
	}

	public void SetNode(Vector3 pos)
	{
		base.transform.position = pos;
	}

	public void OnSelected()
	{
		if (this.mSelectDele != null)
		{
			this.mSelectDele(this);
		}
		this.unitBox_.OnSelectUnit();
		// When the unit's own clip plays nothing, the manager's default clip is played instead.
		AudioSource audioSource = AudioManager.GetInstance().PlaySound(this.selectedClip);
		if (audioSource == null)
		{
			AudioClip defaultClip = AudioManager.GetInstance().GetDefaultClip();
			AudioManager.GetInstance().PlaySound(defaultClip);
		}
	}

	public UnitViewAction GetViewAction()
	{
		return this.unitViewAction_;
	}

	public UnitUIModel CreateBottomController()
	{
		return UnitUIModel.Create(this.unitId_);
	}

	public bool IsImmediateEnter()
	{
		UnitConfig unitConfig = UnitManager.GetInstance().GetUnitConfig(this.GetUnitType());
		// Direct entry needs exactly one function and a config that is not open.
		return unitConfig.GetFunctionInfo().Count == 1 && !unitConfig.GetIsOpen();
	}

	public IEnumerator ImmediateEnter()
	{
		// Waits out the click animation before broadcasting the single function id.
		float length = this.PlayClickAnim();
		yield return new WaitForSeconds(length);
		UnitConfig config = UnitManager.GetInstance().GetUnitConfig(this.GetUnitType());
		if (config.GetFunctionInfo().Count == 1)
		{
			int functionType = config.GetFunctionInfo()[0];
			EventNotificationCenter.GetInstance().Broadcast<int>("NavigationDataEvent", functionType);
		}
		yield break;
	}

	private float PlayClickAnim()
	{
		// Adds the Animation component only if it is missing, but adds the clip under the name
		// click on every call.
		Animation animation = BJUtility.AddComponentIfNull<Animation>(base.gameObject);
		AnimationClip animationClip = AssetBundleLoad.Instance.LoadObject<AnimationClip>("unitScale", ".anim");
		animation.AddClip(animationClip, "click");
		animation.Play("click");
		return animationClip.length;
	}

	public void UnSelected()
	{
		this.unitBox_.RestUnitBox();
	}

	public void ChangePutState(bool val)
	{
		this.isPermitPut_ = val;
		// Listeners are told first, then the marker texture is updated to match.
		EventNotificationCenter.GetInstance().Broadcast<bool>("judge_unit_put", val);
		this.unitBox_.SetDragBoxMat(val);
	}

	public bool GetIsPermitPut()
	{
		return this.isPermitPut_;
	}

	public void ClickOtherUnitCanNotPut(Vector3 resetPos)
	{
		// Moves the unit back to resetPos and forces the state to allowed, with the same broadcast
		// and texture as ChangePutState(true).
		this.SetNode(resetPos);
		EventNotificationCenter.GetInstance().Broadcast<bool>("judge_unit_put", true);
		this.isPermitPut_ = true;
		this.unitBox_.SetDragBoxMat(true);
	}

	public delegate void UnitSelectDelegate(UnitController unit);
}
