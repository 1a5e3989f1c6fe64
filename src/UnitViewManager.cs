/*
 * Builds and tracks the main scene's land and building controllers and forwards selection and drag
 * input to the current UnitViewAction. Awake registers the single instance, and Init creates lands
 * first and then the buildings placed on nodes of those lands. It then sets the starting raycast
 * ignore mask, enters the base action and waits for the camera follow to end before creating the
 * role node. Buildings are indexed both by id and by unit type, and the create, open-land and
 * delete paths update both maps. Camera helpers save the camera pose before focusing a building so
 * ResetCameraLookHaveAnim can fly back to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitViewManager : MonoBehaviour {

	/// <summary>
	/// Id given to the UnitInfo of a building that is still being placed.
	/// </summary>
	public const string TEMP_UNITID = "tempId";

	public Texture2D canPutTexture;
	public Texture2D canNotPutTexture;
	public LayerMask dragAddingUnitLay = new LayerMask();
	public LayerMask addOutRayLay = new LayerMask();
	public LayerMask startIgnoreLayer;
	public LayerMask readyingDragIgnoreLayer;
	public LayerMask dragingIgnoreLayer;

	// 所有View状态
	private UnitViewAction baseViewAction_;
	public float durationTime = 0.8F;
	public CameraMove cameraMove;
	public Color startFlashColor;
	public Color endFlashColor;
	public float addBuildCameraOffestZ = 10;


	/// <summary>
	/// Only read by IsScene3DDrag and written by Set3DDrag here.
	/// </summary>
	private bool mIsScene3DDrag = true;

	// 地块
	private Dictionary<string, LandController> landControllerMap_ = new Dictionary<string, LandController>();
	// 建筑
	private Dictionary<string, UnitController> unitControllerMap_ = new Dictionary<string, UnitController>();
	/// <summary>
	/// Holds controllers per unit type in insertion order. Lookups by type take the first entry,
	/// and a list that becomes empty is removed with its key, so any key present has at least one
	/// controller.
	/// </summary>
	private Dictionary<string, List<UnitController>> mUnitTypeControllerMap = new Dictionary<string, List<UnitController>>();

	// 当前被选中的对象
	private UnitViewAction curViewAction_;
	/// <summary>
	/// The selected building, or the one being placed; null when none.
	/// </summary>
	private UnitController curUnitController_;
	// 当前移动到的地块
	private LandController curLandController_;

	public Color normalColor;

	private GameObject mHeroGo;
	/// <summary>
	/// The three saved fields are written together by RecordCamerPos and replayed by
	/// ResetCameraLookHaveAnim.
	/// </summary>
	private Vector3 cameraFocusPrevMovePos;
	private Vector3 cameraFocusPrevTwistPos;
	private Quaternion cameraFocusPrevTwistAngles;
	private MainSceneLoadRole mSceneRole;
	/// <summary>
	/// Stored by CameraEnterBuild and invoked by Finsh when the fade tween ends.
	/// </summary>
	private SystemDelegate.VoidDelegate mEnterBuildCallBack;

	private UnitCameraFade mCameraFade;

	static private UnitViewManager instance_;
	
	void Awake()
	{
		// A second Awake only logs; the newer component still replaces the instance.
		if (instance_)
			Debug.LogError("Constructor twice!!!");
		instance_ = this;
		Init ();
	}
	
	static public UnitViewManager GetInstance()
	{
		return instance_;
	}

	/// <summary>
	/// Only references are dropped; no game objects are destroyed.
	/// </summary>
	public void Clear() {
		curUnitController_ = null;
		landControllerMap_.Clear();
		unitControllerMap_.Clear();
		mUnitTypeControllerMap.Clear();
	}

	public void Init() {
		baseViewAction_ = new UnitBaseViewAction();
		
		// Order matters: CreateUnit looks up each unit's land in landControllerMap_, so lands must
		// exist first.
		CreateLand();
		CreateUnit();
		// 先忽略所有层
		ScreenRaycaster.IgnoreLayerMask = startIgnoreLayer;
		// 初始化默认状态
		ChangeViewAction(baseViewAction_);

		StartCoroutine(DelayCreateRole());
        
		//通知主场景Unit初始化完成
		EventNotificationCenter.GetInstance().Broadcast("unit_init_complete");

		
		BJDebug.Log(GameModuleManager.GetInstance () + "............................");	
	}
	
	

	/// <summary>
	/// Waits at least one frame, then until the camera follow animation ends. Until then mSceneRole
	/// is null, so AddRoleToScene and RefreshHeroModel do nothing.
	/// </summary>
	private IEnumerator DelayCreateRole()
	{
		yield return 1;
		while (cameraMove.IsFollowPlaying())
		{
			yield return 1;
		}
		mSceneRole = MainSceneLoadRole.Create(this.gameObject);
	}

	public bool IsScene3DDrag()
	{
		return mIsScene3DDrag;
	}
	
	public void Set3DDrag(bool isScene3DDrag)
	{
		mIsScene3DDrag = isScene3DDrag;
	}

	public void AddRoleToScene(int roleId) {
		if (mSceneRole != null)
		{
			StartCoroutine(mSceneRole.AddCharactorToScene(roleId, "86001", false));
		}
	}

	public void RefreshHeroModel() {
		if (mSceneRole != null) {
			mSceneRole.RefreshHeroModel();
		}
	}

	public int RandomCreateNode(string randLand) {
		return mSceneRole.RandomCreateNode(randLand);
	}

	public MainSceneLoadRole GetSceneRolesNode() {
		return mSceneRole;
	}

	public void ChangeToMoveAction() {
		ChangeViewAction(new UnitMoveAction());
	}
	
	
	/// <summary>
	/// Ready runs on every switch, even when the same action object is set again.
	/// </summary>
	public void ChangeViewAction(UnitViewAction viewAction) {
		curViewAction_ = viewAction;
		curViewAction_.Ready();
		
	}

	public void ResetViewAction() {
		ChangeViewAction(baseViewAction_);
	}
	
	public void CreateLand() {
		List<string> list = UnitManager.GetInstance ().GetLandData ();
		foreach (string key in list) {
			GameObject go = Util.Child (MainSceneRes.GetInstance ().mainLands, key);
			LandController lc = LandController.Create (key, go);
			landControllerMap_ [key] = lc;
		}
	}
	
	public void CreateUnit() {
		var dataList = UnitManager.GetInstance ().GetUnitInfos ();
		foreach (var pair in dataList) {
			// Each unit's land type must already be mapped, because the dictionary indexer throws
			// KeyNotFoundException for a missing key.
			LandController lc = landControllerMap_[pair.Value.GetLandType()];
			GameObject gameObject = lc.GetNode(pair.Value.GetNodeId());

			UnitController unitC = UnitController.Create (pair.Value.GetId (), gameObject, string.Empty);
			unitControllerMap_[pair.Value.GetId()] = unitC;
			PushToUnitTypeMap (unitC);
		}
	}

	private void PushToUnitTypeMap(UnitController unitCtrl) {
		List<UnitController> unitList;
		// The first unit of a type creates its list; later ones are appended.
		if(mUnitTypeControllerMap.ContainsKey(unitCtrl.GetUnitType() )){
			unitList = mUnitTypeControllerMap[unitCtrl.GetUnitType()];
		} else {
			unitList = new List<UnitController>();
			mUnitTypeControllerMap[unitCtrl.GetUnitType()] = unitList;
		}
		unitList.Add(unitCtrl);

	}
	

	/// <summary>
	/// Stores the info in UnitManager, creates the controller on its land node and registers it in
	/// both maps.
	/// </summary>
	public void OpenLandCreateDefaultUnit(UnitInfo unitInfo) {
		// 记录数据
		UnitManager.GetInstance().SetUnitInfo(unitInfo);
		LandController lc = landControllerMap_[unitInfo.GetLandType()];
		GameObject gameObject = lc.GetNode(unitInfo.GetNodeId());
		// 创建新建筑
		UnitController unitC = UnitController.Create (unitInfo.GetId(), gameObject, string.Empty);
		// 关联UnitController
		SetUnitToMap(unitInfo.GetId(), unitC);
	}

	/// <summary>
	/// 地块扩建
	/// </summary>
	public void AddLand(string landType) {
		GameObject go = Util.Child(MainSceneRes.GetInstance().mainLands, landType);
		LandController lc = LandController.Create(landType, go);
		// Re-adding a land type overwrites its controller entry.
		landControllerMap_[landType] = lc;
		UnitManager.GetInstance().AddLandType(landType);
	}

	/// <summary>
	/// 拆除建筑
	/// </summary>
	public void DeleteUnit(string unitId) {
		
		// Acts only when the id is known and its object still exists. The current building is
		// deselected first, then the object is destroyed and the id is removed from the type map,
		// the id map and UnitManager.
		if(unitControllerMap_.ContainsKey(unitId) && unitControllerMap_[unitId].gameObject != null) {
			GetCurUnit().UnSelected();
			UnitNotSelected();
			GameObject.Destroy(unitControllerMap_[unitId].gameObject);
			RemoveUnitInfoFromMap(unitControllerMap_[unitId]);
			unitControllerMap_.Remove(unitId);
			UnitManager.GetInstance().RemoveUnitInfo(unitId);
		}
	}


	private void RemoveUnitInfoFromMap(UnitController unitCtrl) {
		if(mUnitTypeControllerMap.ContainsKey(unitCtrl.GetUnitType() )){
			List<UnitController> unitList = mUnitTypeControllerMap[unitCtrl.GetUnitType()];
			unitList.Remove(unitCtrl);
			// Once a type has no controllers left, its key is dropped, so lookups by that type
			// return null or show the missing-building tip.
			if(unitList.Count <= 0) {
				mUnitTypeControllerMap.Remove(unitCtrl.GetUnitType());
			}
		}
	}

	public void AddUnit(string unitType) {
		// 暂时开启拖拽Unit层
		ScreenRaycaster.IgnoreLayerMask = ~dragAddingUnitLay;
        UIManager.GetInstance().Enable3DCamera(true);
		SetAllLandCollider ();
		// Every building gets its collider back and is deselected before the new one becomes
		// current.
		ResetAllUnitUnSelected();
		//设置新建筑 set curunit_
		SetCurUnitController(null);
		CreateNewBuild(unitType);
		// If CreateNewBuild found neither a free node nor a ground hit, curUnitController_ stays
		// null and adding stops here.
		if (curUnitController_ == null) {
			ResetStartIgnoreLayer();
			return;
		}
		// Placement setup and camera refocus run only when a building was created.
		curUnitController_.GetUnitBox().InitAddUnit();
		
        OnFocusTargetByCreatUnit();
	}

	public UnitViewAction GetCurAction() {
		return curViewAction_;
	}

	public void UnitSelected(UnitController selectedUnitC) {
		// Immediate-enter buildings bypass the view action: the previous selection is dropped and
		// the enter coroutine starts. All others go to the action's OnSelect, and all land nodes
		// are activated.
		if(selectedUnitC.IsImmediateEnter()) {
			if(curUnitController_ != null) {
				curUnitController_.UnSelected();
			}
			SetCurUnitController(selectedUnitC);
			StartCoroutine(selectedUnitC.ImmediateEnter());
		} else {
			curViewAction_.OnSelect(selectedUnitC);
			SetAllLandCollider();
		}
	}

	public void UnitNotSelected() {
		curViewAction_.OnUnSelect();
	}

	public void DragStart(DragGesture gesture) {
		curViewAction_.OnDragStart(gesture);
	}

	public void Dragging(DragGesture gesture) {
		curViewAction_.OnDraging(gesture);
	}

	public void DragEnd(DragGesture gesture) {
		curViewAction_.OnDragEnd(gesture);
	}

	// 设置在拖拽中
	public void EnableDragIgnoreLayer() {
		ScreenRaycaster.IgnoreLayerMask = this.dragingIgnoreLayer;
	}

	public void ReadyingDragIgnoreLayer() {
		ScreenRaycaster.IgnoreLayerMask = this.readyingDragIgnoreLayer;
	}

	public void ResetStartIgnoreLayer() {
		ScreenRaycaster.IgnoreLayerMask = this.startIgnoreLayer;
	}
	
	/// <summary>
	/// The setter only stores; callers deselect the old building themselves.
	/// </summary>
	public void SetCurUnitController(UnitController curController) {
		curUnitController_ = curController;
	}
	
	public UnitController GetCurUnit() {
		return curUnitController_;
	}

	public void SetUnitToMap(string unitId, UnitController unitC) {
		unitControllerMap_[unitId] = unitC;
		PushToUnitTypeMap(unitC);
	}

	public UnitController GetUnitControllerById(string unitId)
	{
		if(unitControllerMap_.ContainsKey (unitId)) {
			return unitControllerMap_[unitId];
		}
		return null;
	}

	public UnitController GetUnitCtrlByType(string unitType) {
		if(mUnitTypeControllerMap.ContainsKey(unitType)) {
			// Gives the first remaining controller of that type.
			return mUnitTypeControllerMap[unitType][0];
		}
		return null;
	}

	public Dictionary<string, LandController> GetLandControllerMap()
	{
		return this.landControllerMap_;
	}
	
	public LandController GetLandControllerByLandType(string landType)
	{
		// Throws KeyNotFoundException for an unknown land type, unlike the id lookup above.
		return landControllerMap_[landType];
	}

	public void ShowAllUnitDragBox(UnitController addUnit = null) {
		foreach (UnitController ctrl in unitControllerMap_.Values) {
			// When a unit being added is given, every other building's collider is turned off. All
			// buildings, including the given one, show the drag box.
			if(addUnit != null && ctrl != addUnit) {
				ctrl.GetUnitBox().SetCollider(false);
			}
			ctrl.GetUnitBox().SetDragBox(true);
			ctrl.GetUnitBox().SetDragBoxMat(true);
		}
	}

	private void ResetAllUnitUnSelected() {
		foreach (UnitController ctrl in unitControllerMap_.Values) {
			// Skips controllers whose objects were destroyed, since Unity treats them as null.
			if(ctrl.gameObject == null)
				continue;
			ctrl.GetUnitBox().SetCollider(true);
			ctrl.UnSelected();
		}
	}
	
	public void EnableDragMove()
	{
		//开启镜头可拖拽
		cameraMove.EnableDragMove ();
		//通知镜头拖拽着拖拽的是建筑，镜头禁止自身的某些拖拽效果
		cameraMove.DragingUnitState(false);
	}
	
	public void DisableDragMove()
	{
		cameraMove.DisableDragMove();
		cameraMove.DragingUnitState(true);
	}
	
	public void SetAllLandCollider()
	{
		foreach (var lc in landControllerMap_.Values) {
			lc.ActiveNode();
		}

	}

	/// <summary>
	/// 获取地表顶点的世界坐标
	/// </summary>
	public Vector3 GetWorldPos(Vector2 screenPos, Collider col)
	{
		Ray ray = UIManager.GetInstance().camera3D.ScreenPointToRay(screenPos);
        RaycastHit hit;
		// Tries the given collider first. On a miss, it returns where the ray crosses z = 0: an
		// origin z of -10 and direction z of 0.5 give a distance of 20 and a point at z 0.
		if(col.Raycast(ray, out hit, float.MaxValue))
			return hit.point;

		// 如果点击在屏幕其他位置则计算射线在水平面上点
        float deep = -(ray.origin.z / ray.direction.z);
		return ray.GetPoint(deep);
	}

	public LandController GetLandControllerByTileNode(TileNode node) {
		// Expects the node two levels below the object that carries LandController.
		return node.transform.parent.parent.gameObject.GetComponent<LandController>();
	}

	public void DrawGrid() {
		List<string> list = UnitManager.GetInstance().GetLandData();
		foreach(var lc in landControllerMap_.Values) {
			// Grid lines appear only for lands listed in UnitManager's land data.
			if(list.Contains(lc.GetLandType())) {
				lc.lineObjs.SetActive(true);
			}
		}
	}

	public void ResetDrawGrid() {
		foreach(var lc in landControllerMap_.Values) {
			lc.lineObjs.SetActive(false);
		}
	}

	public void RestState()
	{
		// Needs a current building; callers check IsCheckedUnit first. After that it returns
		// everything to the base state, from view action to ignore mask and grid.
		curUnitController_.ResetViewAction ();
		curUnitController_.UnSelected ();
		SetCurUnitController (null);
		ResetViewAction ();
		BasePanelController.GetInstance ().ResetBottomPanel ();
		ResetAllUnitUnSelected ();
		ResetStartIgnoreLayer ();
        ResetDrawGrid();
	}

	// 中心坐标转为左下角坐标
	public int ConvertCenterNodeToLeftBottom(UnitInfo info) {
		// 中心格转换为左下角坐标
		return info.GetNodeId() - (info.GetUnitConfig().GetCol() / 2) - (info.GetLandConfig().GetLandCol()) * (info.GetUnitConfig().GetRow() / 2);
	}

	// 中心点转为Unit左下角坐标
	public Vector3 CenterToLeftBottomPos(string unitType, bool isCenterToLeft)
	{
		UnitConfig unitConfig = UnitManager.GetInstance().GetUnitConfig(unitType);
		//考虑到摄像机旋转，使用Unit逻辑层旋转
		Quaternion rotation = Quaternion.Euler(0, -40, 0);
		// Rotates the half-size offset (col/2, 0, row/2) by -40 degrees around y. The negated
		// offset is returned when isCenterToLeft is true, otherwise the offset itself.
		Vector3 pos = rotation * new Vector3(unitConfig.GetCol() / 2, 0, unitConfig.GetRow() / 2);
		Vector3 zeroPos = new Vector3(0, 0, 0);
		return isCenterToLeft == true ? zeroPos - pos : pos - zeroPos;
	}


	/// <summary>
	/// 设置前添加新建筑并Ray到Node
	/// </summary>
	private void CreateNewBuild(string unitType) {
		UnitPlace unitPlace = UnitManager.GetInstance().SearchCanBuildNode(unitType);
		// A node of -1 means no free node was found. The fallback is a ray from the screen center
		// on addOutRayLay, and a miss there leaves curUnitController_ null.
		if(unitPlace.node != -1) {
			GameObject go = GetNodeObj(unitPlace.land, unitPlace.node);

			UnitInfo unitInfo = new UnitInfo(TEMP_UNITID, unitType, unitPlace.node, unitPlace.land);
			curUnitController_ = UnitController.CreateRayInLand(go, unitInfo);
		} else {
			CameraCenterCreateUnit(unitType);
		}
	}

	public GameObject GetNodeObj(string landType, int node) {
		return GetLandControllerByLandType(landType).GetNode(node);
	}

	// 生成在摄像机焦点射线碰撞地表
	private void CameraCenterCreateUnit(string unitType) {
		Ray ray = UIManager.GetInstance().camera3D.ScreenPointToRay(new Vector3(Screen.width/2, Screen.height/2));
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, float.PositiveInfinity, addOutRayLay)) {
			curUnitController_ = UnitController.CreateRayOutLand(hit.point, unitType);
		}
	}

	// 摄像机看建筑
	public void CameraLookUnit(string buildType) {
        // Saves the pose before any focus. With nothing selected, the first building of the type
        // is picked. A different type deselects the current building first, and the same type
        // refocuses on its camera site.
        RecordCamerPos ();
        if (GetCurUnit () == null) {
            OnUnitByType(buildType.ToString());
			return;
        }
        if (GetCurUnit().GetUnitType() != buildType.ToString()) {
		
            GetCurUnit().UnSelected();
			
            OnUnitByType(buildType.ToString());
			
        } else {
            OnFocusTarget(GetCurUnit(), GetCurUnit().cameraSite);
        }
	}

	/// <summary>
	/// 摄像机看 正在拥有的建筑
	/// </summary>
	public void CameraLookUnit() {
		RecordCamerPos();
		// Needs a current building with a camera site.
		OnFocusTarget(GetCurUnit(), GetCurUnit().cameraSite);
	}

	public IEnumerator EnterBuild3DScene(SystemDelegate.VoidDelegate callBack, string path) {
		// Outside the normal state the callback runs at once, with no camera move or fade.
		if ( !IsNormalEnterBuild()) {
			callBack();
			yield break;
		}
		CameraLookUnit();
		mCameraFade = UnitCameraFade.Create();
		mCameraFade.Init(path);
	    
        // The callback waits for the camera follow to finish. mCameraFade stays alive until
        // ClearCameraFade.
        while (cameraMove.IsFollowPlaying()) {
			yield return 0;
		}
		callBack();
	}

	private bool IsNormalEnterBuild() {
		int count = UIManager.GetInstance().GetUICount();
		// Normal means MainScene, at most two UIs open, the base panel as the last entry of the UI
		// stack's Values, and a selected building.
		if(!HTSceneManager.GetInstance().IsScene("MainScene")) {
			return false;
		}
		if(UIManager.GetInstance().GetUICount() > 2) { 
			return false; 
		}
		if(UIManager.GetInstance().mBasePanel != UIManager.GetInstance().GetUIStack().Values[count - 1]) {
			return false;
		}
		if(GetCurUnit() == null) {
			return false;
		}
		return true;
	}

	public void ClearCameraFade() {
		if(mCameraFade != null) {
			mCameraFade.DestroyMe();
			mCameraFade = null;
		}
	}

	public void CameraEnterBuild(GameObject go, SystemDelegate.VoidDelegate callBack) {
        mEnterBuildCallBack = callBack;
        CameraLookUnit ();
		// The tween fades alpha from 0 to 1 over 0.8 seconds, then Finsh runs the stored callback.
		FadeIn(go);
    }

	
	private void FadeIn(GameObject go) {
		//动态给回调函数赋值
		TweenAlpha tweens = go.AddComponentIfNull<TweenAlpha>();
		tweens.from = 0;
        tweens.to = 1;
        tweens.duration = 0.8f;
        // Clearing onFinished keeps repeated calls from stacking Finsh handlers.
        tweens.onFinished.Clear();
        tweens.onFinished.Add(new global::EventDelegate(Finsh));
        tweens.PlayForward();
    }

    private void Finsh()
    {
        //调用回调函数
        if (mEnterBuildCallBack != null)
        {
            mEnterBuildCallBack();
        }
    }
	
	/// <summary>
	/// return whether a unit is checked
	/// </summary>
	public bool IsCheckedUnit() {
		return GetCurUnit () != null ? true : false;
	}
	
	/// <summary>
	/// Records the camer position.
	/// </summary>
	public void RecordCamerPos()
	{
		Transform transform = UIManager.GetInstance().camera3D.transform;
		// The follow rig position and the 3D camera's own position and rotation are saved
		// separately, matching the three arguments of Follow.
		this.cameraFocusPrevMovePos = this.cameraMove.transform.position;
		this.cameraFocusPrevTwistPos = transform.position;
		this.cameraFocusPrevTwistAngles = transform.rotation;
	}
	
	
	/// <summary>
	/// Resets the camera look
	/// </summary>
	public void ResetCameraLookHaveAnim()
	{
		//如果在建筑视角下，直接返回
		if(!IsNormalEnterBuild()) {
			// Returns without changes when the normal-enter checks fail.
			return;
		}
		
		if (IsCheckedUnit()) {
			RestState();
		}
        cameraMove.IsFocusOut();
        cameraMove.Follow(this.cameraFocusPrevMovePos, this.cameraFocusPrevTwistPos, this.cameraFocusPrevTwistAngles);
	}
	
	public CameraMove GetCamerMove()
	{
		return this.cameraMove;
	}

	private void OnFocusTarget(UnitController unitCtrl, Transform siteTrans)
	{
        
		Transform target = unitCtrl.GetLookTarget();
        cameraMove.IsFocusIn();
		this.cameraMove.Follow(target.position, siteTrans.position, siteTrans.rotation);
	}

	/// <summary>
	/// 创建Unit生成的Focus目标
	/// </summary>
	private void OnFocusTargetByCreatUnit() {
		Vector3 worldOffset = GetCurUnit().GetLookTarget().position;
		// Targets the building's look point at y 0, shifted back by addBuildCameraOffestZ: a look
		// point of (5, 3, 20) with the default 10 gives (5, 0, 10).
		Vector3 targetPos = new Vector3(worldOffset.x, 0, worldOffset.z - addBuildCameraOffestZ);
		cameraMove.RefreshTarget(targetPos);
	}

	public void OnUnitByType(string unitType) {
		if(mUnitTypeControllerMap.ContainsKey(unitType)) {
			var list = mUnitTypeControllerMap[unitType];
			var unitCtrl = list[0];
			SetCurUnitController(unitCtrl);
			unitCtrl.OnSelected();
			// The building is selected even without a camera site, but the camera only moves when
			// it has one.
			if(unitCtrl.cameraSite != null) {
				OnFocusTarget(unitCtrl, unitCtrl.cameraSite);
			}
		} else {
			BasicWidgetFactory.GetInstance().CreateWeakTip(
				LanguageManager.GetInstance().GetText(LanguageUnitKey.building_not_have_tip.ToString()), true);
		}
	}

    public IEnumerator OnGuideCheckedUnitByType(string unitType) {
		if(mUnitTypeControllerMap.ContainsKey(unitType)) {
            // Guide variant of OnUnitByType: it stops the orbit enter animation first and, as a
            // coroutine, waits for the follow to end so the guide resumes after the camera
            // arrives.
            cameraMove.GetCameraOrbit().StopEnterAnim();
			var list = mUnitTypeControllerMap[unitType];
			var unitCtrl = list[0];
            SetCurUnitController(unitCtrl);
            unitCtrl.OnSelected();
			if(unitCtrl.cameraSite != null) {
                OnGuideFocusTarget(unitCtrl);
                while (cameraMove.IsFollowPlaying())
                {
                    yield return 0;
                }
			}
		} else {
			BasicWidgetFactory.GetInstance().CreateWeakTip(
				LanguageManager.GetInstance().GetText(LanguageUnitKey.building_not_have_tip.ToString()), true);
		}
    }

	/// <summary>
	/// 重置切换到主城界面
	/// </summary>
	public void RestCameraNoAnim() 
	{		
        // Unlike ResetCameraLookHaveAnim, this has no state check and returns the camera without
        // the saved pose.
        if (IsCheckedUnit())
        {
            RestState();
        }
		cameraMove.BackToNormalState();
	}

    private void OnGuideFocusTarget(UnitController unitCtrl) {
        // Prefers the guide camera site and falls back to the normal one.
        if (unitCtrl.cameraGuideSite != null)
        {
            OnFocusTarget(unitCtrl, unitCtrl.cameraGuideSite);
        }
        else
        {
            OnFocusTarget(unitCtrl, unitCtrl.cameraSite);
        }
    }
}
