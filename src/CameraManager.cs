/*
 * Builds the battle cameras around a scene-assigned 3D camera and the UI manager's 2D camera.
 * Start loads camera prefabs from Resources. It parents the mask camera under camera3D, the
 * flicker camera beside it and two UI cameras under camera2D, then syncs their properties and
 * records the 3D camera's starting position and size. Other code reaches it through the static
 * instance set in Awake, and at runtime it swaps the current 3D camera, the mask colour and the
 * field of view.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {
	private static CameraManager instance_;
	private Camera mMaskCamera;
	private Camera mCurCamera;
	private Camera mBattleUICamera;
	private Camera mBattleTipCamera;
	private GameObject mMaskNode;
	private Camera mFlickerCamera;

	public bool isSameFieldView = true;
	
	public Camera camera3D;
	public GameObject cameraNode;

	protected int mCullMask;
	protected Vector3 mCameraPos;
	protected float mCameraSize;
	protected Material mMaskMaterial;

	public Camera maskCamera
	{
		get { return this.mMaskCamera; }
	}

	public Camera battleUICamera
	{
		get { return mBattleUICamera; }
	}

	public Camera battleTipCamera
	{
		get { return mBattleTipCamera; }
	}

	public GameObject maskNode
	{
		get { return mMaskNode; }
	}

	public Camera camera2D
	{
		get { return UIManager.GetInstance().camera2D; }
	}

	public Camera flickerCamera
	{
		get { return mFlickerCamera; }
	}

	public void Awake()
	{
		// Set in Awake so GetInstance works before any Start runs; a later CameraManager replaces
		// the reference.
		instance_ = this;
	}

	// Use this for initialization
	public void Start () {
		mMaskCamera = CreateCamera("Battle/camera/focus_camera");
		mFlickerCamera = NGUITools.AddChild(camera3D.transform.parent.gameObject,
		                                   (GameObject)Resources.Load("Battle/camera/flicker_camera", typeof(GameObject))).GetComponent<Camera>();
		mMaskNode = maskCamera.transform.Find("mask").gameObject;
		mCurCamera = camera3D;
		
		mBattleUICamera = CreateUICamera("Battle/camera/ui_object_camera");
		mBattleTipCamera = CreateUICamera("Battle/camera/ui_object_camera");
		
		// Must come after the cameras above are created, since it writes to each of them.
		SyncPropOfCameras();

		camera2D.clearFlags = CameraClearFlags.Depth;
		// These snapshots are what GetCameraPos and GetCameraSize return later, even after the
		// camera moves.
		mCameraPos = cameraNode.transform.position;
		mCameraSize = camera3D.orthographicSize;

		if (mMaskNode != null)
		{
			mMaskMaterial = mMaskNode.GetComponent<Renderer>().material;
		}
	}
	
	// Update is called once per frame
	private void Update () {
	}

	// 同步各摄像机的属性
	public void SyncPropOfCameras()
	{
		float fov = camera3D.fieldOfView;
		
		mFlickerCamera.fieldOfView = fov;
		
		// A layer index n becomes the single-bit mask 1 << n, so layer 8 gives 256 and this camera
		// draws only that layer.
		mBattleUICamera.cullingMask = 1 << LayerMask.NameToLayer("BattleUI");
		mBattleTipCamera.cullingMask = 1 << LayerMask.NameToLayer("MapUI");

		// Both UI cameras come from the same prefab, so without this they would share a depth; one
		// higher makes the tip camera render after the battle UI camera.
		mBattleTipCamera.depth = mBattleUICamera.depth + 1;

		if (isSameFieldView)
		{
			mMaskCamera.fieldOfView = fov;
		}
	}

	private Camera CreateCamera(string url)
	{
		return NGUITools.AddChild(camera3D.gameObject, (GameObject)Resources.Load(url, typeof(GameObject))).GetComponent<Camera>();
	}

	private Camera CreateUICamera(string url)
	{
		return NGUITools.AddChild(camera2D.gameObject, (GameObject)Resources.Load(url, typeof(GameObject))).GetComponent<Camera>();
	}

	public static CameraManager GetInstance()
	{
		return instance_;
	}

	public void EnableAllCameras(bool isEnable)
	{
		camera3D.gameObject.SetActive(isEnable);
		mBattleUICamera.gameObject.SetActive(isEnable);        
		mBattleTipCamera.gameObject.SetActive(isEnable);
	}

	// 获取初始摄像机的位置
	public Vector3 GetCameraPos()
	{
		return mCameraPos;
	}

	// 获取初始摄像机正交视图的大小
	public float GetCameraSize()
	{
		return mCameraSize;
	}

	/// <summary>
	/// Returns 0 until AssignCullMask has copied camera3D's culling mask.
	/// </summary>
	public int GetCullMask()
	{
		return mCullMask;
	}

	public void AssignCullMask()
	{
		mCullMask = camera3D.cullingMask;
	}

	public Camera GetCurCamera3D()
	{
		return mCurCamera;
	}

	// 获取注视百分比
	public float GetCameraPercentage()
	{
		if (camera3D.GetComponent<BattleCameraController>() != null)
		{
			return camera3D.GetComponent<BattleCameraController>().percentage;
		}

		// -1 signals that camera3D has no BattleCameraController.
		return -1f;
	}

	public void SetCameraPercentage(float percentage)
	{
		if (camera3D.GetComponent<BattleCameraController>() != null)
		{
			camera3D.GetComponent<BattleCameraController>().percentage = percentage;
		}
	}

	public void SetCurCamera3D(Camera targetCamera)
	{
		mCurCamera = targetCamera;
	}

	public void ResetCurCamera3D()
	{
		mCurCamera = camera3D;		
	}

	public void SetMaskColor(Color maskColor)
	{
		if (mMaskMaterial != null)
		{
			mMaskMaterial.color = maskColor;
		}
	}

	public void ChangeBUICamerFV(bool isRecover)
	{
		if (isSameFieldView)
		{
			return;
		}

		// When restoring, follow camera3D; otherwise follow the mask camera, falling back to
		// camera3D once ClearMaskCamera has nulled it.
		mBattleUICamera.fieldOfView = isRecover ? camera3D.fieldOfView : (maskCamera ? maskCamera.fieldOfView : camera3D.fieldOfView);
	}

	public void ClearMaskCamera()
	{
		// Destroys the Camera component at once, then drops the cached camera and mask node so
		// later null checks see them gone.
		DestroyImmediate(mMaskCamera);
		mMaskCamera = null;
		mMaskNode = null; // 解除Camera引用
	}
} // end class
