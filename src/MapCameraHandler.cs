/*
 * Singleton controller for a 3D map prefab's camera. Create instantiates the prefab, either at
 * once or after an asynchronous load, and takes the MapCameraHandler found in its children as the
 * instance. Dragging pans the camera along local X within x_min..x_max. A release without dragging
 * asks the first node handler which node was hit and reports that node's 1-based index. Forcuse
 * moves the camera to a node's cameraPos, optionally tweened, then fires the focus callback.
 * StartLoadModel loads node models one at a time, starting with those around a chosen index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class MapCameraHandler : MonoBehaviour {

	public const string MAP_OBJ = "3d_map_obj";
	/// <summary>
	/// Set only by CreateMap, so it remains null until a map prefab has been instantiated.
	/// </summary>
	protected static MapCameraHandler sInstance = null;
	public GameObject moutObj;
	public Camera camera;
	public Camera uiCamera;
	public Camera hazeCamera;

	[Range(100f, 0.00003f)]
	[Tooltip("Sensitivity")]
	public float sensitivity = 0.004f;
	[Range(10f, 0f)]
	[Tooltip("X Axle Max")]
	public float x_max = 6.3f;
	[Range(0f, -20f)]
	[Tooltip("X Axle Min")]
	public float x_min = -6.96f;
	[Range(10f, 1f)]
	[Tooltip("Drag Shake")]
	public float shake = 2f;

	public MapNodeHandler[] nodeHandles = new MapNodeHandler[0];
	protected Vector3 curPos;
	protected Vector3 offset;
	protected Vector3 orginPos;
	/// <summary>
	/// 1-based index from the last in-range Forcuse; GetForcusPos subtracts 1 from it.
	/// </summary>
	protected int forcusIndex;

	protected bool isDrag;
	protected bool canTouch = true;
	protected SystemDelegate.IntDelegate forcusCallback;
	protected SystemDelegate.IntDelegate clickNodeCallback;
	protected BoxCollider collider;

	protected bool hasDestory;

	public static MapCameraHandler GetInstance() {
		return sInstance;
	}

	/// <summary>
	/// With a complete callback the load is asynchronous and this returns the current sInstance,
	/// which stays null until the coroutine has run CreateMap; the callback marks readiness. Once
	/// an instance exists, every later call just returns it.
	/// </summary>
	public static MapCameraHandler Create(SystemDelegate.VoidDelegate complete = null) {
		if (sInstance == null) {
			if (complete == null) {
				CreateMap();
			} else {
				CreateMapAync(complete);
			}
		}
		return sInstance;
	}

	public static void DisplayMapSceneView(bool newState) {
		Enable(newState);
		UICameraEnabled(newState);
		TouchEnable(newState);
    }

	public static void Enable(bool flag) {
		if (sInstance != null && sInstance.camera != null) {
			sInstance.camera.enabled = flag;
			sInstance.hazeCamera.enabled = flag;
		}
	}

	public static void UICameraEnabled(bool flag) {
		if (sInstance != null && sInstance.uiCamera != null) {
			sInstance.uiCamera.enabled = flag;
		}
	}

	public static void TouchEnable(bool flag) {
		if (sInstance != null) {
			sInstance.SetEnbaleTouch(flag);
		}
	}

	protected static void CreateMap() {
		GameObject mapObj = AssetBundleLoad.Instance.LoadObject<GameObject>(MAP_OBJ, ".prefab");
		mapObj = Instantiate(mapObj);
		sInstance = mapObj.GetComponentInChildren<MapCameraHandler>();
	}

	protected static void CreateMapAync(SystemDelegate.VoidDelegate complete) {
		BJABManager.GetInstance().StartCoroutine(CreateMapAyncImpl(complete));
	}

	protected static IEnumerator CreateMapAyncImpl(SystemDelegate.VoidDelegate complete) {
		// CreateMap's synchronous LoadObject runs only after the asynchronous bundle load has
		// finished.
		yield return BJABManager.GetInstance().StartCoroutine(AssetBundleLoad.Instance.LoadGameObjectAsync(MAP_OBJ));
		CreateMap();
		if (complete != null) {
			complete();
		}
	}
	

	public void StartLoadModel(int proriry = 0) {
		StartCoroutine(StartLoadModelImpl(proriry));
	}

	protected IEnumerator StartLoadModelImpl(int proriry) {
		// The up to four indices around proriry are handled first; out-of-range ones are filtered
		// by the check below.
		int[] firstLoad = GetArroundIndex(proriry);
		if (firstLoad != null) {
			int nodeCount = nodeHandles.Length;
			foreach (int index in firstLoad) {
				if (index >= 0 && index < nodeCount) {
					MapNodeHandler handler = nodeHandles[index];
					if (handler != null && !handler.HasLoadComplete()) {
						// Nodes are processed one after another, yielding each LoadModelAsync
						// result before moving on.
						yield return handler.LoadModelAsync();
					}
				}
			}
		}

		// Second pass covers every remaining node; ones finished in the first pass are skipped by
		// HasLoadComplete.
		foreach (MapNodeHandler itemHandler in nodeHandles) {
			if (itemHandler != null && !itemHandler.HasLoadComplete()) {
				yield return itemHandler.LoadModelAsync();
			}
		}
	}

	/// <summary>
	/// Returns the index plus three neighbours, preferring the next and previous ones and mirroring
	/// at the edges. With 10 nodes: index 4 gives [4,5,3,6], index 0 gives [0,1,2,3], index 9 gives
	/// [9,7,8,6]. With 3 nodes, index 0 gives [0,1,2,3], and 3 is then out of range. Out-of-range
	/// input gives null.
	/// </summary>
	protected int[] GetArroundIndex(int index) {
		int count = nodeHandles.Length;
		if (index >= 0 && index < count) {
			int[] indexs = new int[4];
			indexs[0] = index;
			indexs[1] = (index + 1) < count ? (index + 1) : (index - 2);
			indexs[2] = (index - 1) >= 0 ? (index - 1) : (index + 2);
			indexs[3] = indexs[2] == (index + 2) ? (index + 3) : ((indexs[1] == (index + 1))?(index + 2):(index - 3));
			
			return indexs;
		}
		return null;
	}

	public void Forcuse(int index, bool animation = false) {
		// Valid indices are 1..Length; anything else returns the camera to the world position
		// captured in Awake, without changing forcusIndex or firing the callback.
		if (index > 0 && nodeHandles.Length >= index) {
			GameObject cameraPos = nodeHandles[index - 1].cameraPos;
			forcusIndex = index;
			ForcusAction(cameraPos.transform.localPosition, animation);
		} else {
			camera.gameObject.transform.position = orginPos;
		}
	}
	
	public void SetFCompletCallback(SystemDelegate.IntDelegate callback) {
		forcusCallback = callback;
	}

	public void SetClickNodeCallback(SystemDelegate.IntDelegate callback) {
		clickNodeCallback = callback;
	}

	public void SetEnbaleTouch(bool flag) {
		canTouch = flag;
		if (collider != null) {
			collider.enabled = flag;
		}
	}
	
	void Awake() {
		collider = gameObject.GetComponent<BoxCollider>();
		orginPos = camera.transform.position;
		// Handlers share this camera and get 1-based indices in array order, matching what
		// clickNodeCallback and Forcuse use.
		int index = 1;
		foreach (MapNodeHandler itemHandler in nodeHandles) {
			itemHandler.camera = camera;
			itemHandler.index = index;
			index += 1;
		}
	}

	void OnMouseDrag() {
		// curPos is seeded in OnMouseDown, so each offset is the movement since the previous drag
		// event. For example, 100 px at sensitivity 0.004 pans the camera 0.4 units.
		offset = Input.mousePosition - curPos;
		curPos = Input.mousePosition;

		float offxaxle = offset.x * sensitivity;
		MoveOnXAxle(offxaxle);
		if (!isDrag) {
			// Once the movement of any one event exceeds shake (2 px by default), isDrag stays
			// true until the next mouse down, which suppresses the click on release.
			isDrag = (offset.magnitude > shake);
		}
	}

	void OnMouseDown() {
		isDrag = false;
		curPos = Input.mousePosition;
	}

	void OnMouseUp() {
		if (!isDrag) {
			// The first node handler performs the hit test and returns the handler that was
			// clicked, if any.
			MapNodeHandler itemHandler = nodeHandles[0].IsClick();
			if (itemHandler != null && clickNodeCallback != null) {
				clickNodeCallback(itemHandler.index);
			}
		}
	}

	void ForcusAction(Vector3 target, bool animation) {
		if (!animation) {
			camera.transform.localPosition = target;
			OnForcusComplete();
			return;
		}

		// Tweens over 0.8 s; the focus callback fires only when the tween completes.
		HOTween.To(camera.transform, 0.8f, new TweenParms().
		           Prop("localPosition", target).
		           OnComplete(OnForcusComplete)).Play();
	}
	
	void MoveOnXAxle(float length) {
		Vector3 vec = camera.transform.localPosition;
		vec.x += length;
		vec.x = Mathf.Clamp(vec.x, x_min, x_max);
		camera.transform.localPosition = vec;
	}

	void OnForcusComplete() {
		if (forcusCallback != null) {
			forcusCallback(forcusIndex);
		}
	}

	public Vector3 GetForcusPos() {
		// Needs a prior in-range Forcuse, since forcusIndex starts at 0.
		return camera.WorldToScreenPoint(nodeHandles[forcusIndex - 1].node.transform.position);
	}
	
	public void Destory() {
		// hasDestory ensures moutObj is destroyed once, whether Destory is called directly or from
		// OnDestroy.
		if (hasDestory) {
			return;
		}
		
		hasDestory = true;
		
		if (moutObj != null) {
			Destroy(moutObj);
		}
	}
	
	void OnDestroy() {
		if (!hasDestory) {
			Destory();
		}
	}


}
