/// <summary>
/// Sets up and drives the footprint helpers for one placed or dragged unit. On construction it
/// reads the unit's row and column count from its config. It then sizes the box collider, nav
/// obstacle and ground marker to that footprint, shifts them to the footprint's middle, and
/// attaches a name label with a lock icon. Later calls toggle the marker texture, selection
/// flashing, collider height and reward panel. On every upgrade_level event the lock icon is
/// refreshed: listeners of a navigation event are asked whether the unit's first function is
/// available, and the icon shows when the answer is false.
/// </summary>
public class UnitBoxController
{
	private UnityEngine.GameObject mUnitObj;

	private UnityEngine.GameObject mDownObj;

	private UnitFlashing mSelEffectObj;

	private UnitConfig mConfig;

	/// <summary>
	/// Amount taken off the collider size to get the nav obstacle size, so the obstacle is 3
	/// smaller on X and Z; a 5 by 5 footprint gives (5,1,5) - (3,0,3) = an obstacle of 2 by 2.
	/// </summary>
	public static UnityEngine.Vector3 NavDiff = new UnityEngine.Vector3(3f, 0f, 3f);

	/// <summary>
	/// Footprint depth in cells along Z, copied from the config as a float for the size and parity
	/// math.
	/// </summary>
	private float mRow;

	/// <summary>
	/// Footprint width in cells along X, copied the same way.
	/// </summary>
	private float mCol;

	private UnityEngine.GameObject mNameObj;

	private UnityEngine.GameObject mLockObj;

	public UnitBoxController(string unitType, bool isCanPut, UnityEngine.GameObject unitObj, UnityEngine.GameObject downObj, UnitFlashing unitFlashing)
	{
		this.mUnitObj = unitObj;
		this.mDownObj = downObj;
		this.mConfig = UnitManager.GetInstance().GetUnitConfig(unitType);
		// The order below matters: the effect, marker, sizes and offset all read mRow and mCol,
		// and ShowName needs mConfig for the label text and the lock check.
		this.mRow = float.Parse(this.mConfig.GetRow().ToString());
		this.mCol = float.Parse(this.mConfig.GetCol().ToString());
		this.mSelEffectObj = unitFlashing;
		this.mSelEffectObj.Init(this.mRow, this.mCol);
		this.SetDragBoxMat(isCanPut);
		this.InitBoxSize();
		this.InitBoxScale();
		this.InitBoxOffset();
		this.ShowName();
		// This class never removes the listener, so the lock refresh runs for this box on every
		// level upgrade.
		EventNotificationCenter.GetInstance().AddListener("upgrade_level", new EventNotificationCenter.Callback(this.HandleLock));
	}

	private void InitBoxSize()
	{
		// X takes the column count and Z the row count, at height 1; OnSelectUnit and RestUnitBox
		// later change only the height.
		UnityEngine.Vector3 vector = new UnityEngine.Vector3(this.mCol, 1f, this.mRow);
		this.mUnitObj.GetComponent<UnityEngine.BoxCollider>().size = vector;
		UnityEngine.Vector3 size = vector - UnitBoxController.NavDiff;
		this.mUnitObj.GetComponent<UnityEngine.AI.NavMeshObstacle>().size = size;
	}

	private void InitBoxScale()
	{
		this.mDownObj.transform.localScale = new UnityEngine.Vector3(this.mCol, 0.1f, this.mRow);
	}

	private void InitBoxOffset()
	{
		// Moves the footprint so its first cell sits at the local origin, shifting each axis by
		// (count - 1) / 2 cells. Row 3 is odd, so integer division gives 3 / 2 = 1; row 4 is even
		// and gives 4 / 2 - 0.5 = 1.5.
		UnityEngine.Vector3 vector = UnityEngine.Vector3.zero;
		if (this.mRow % 2f != 0f)
		{
			vector += new UnityEngine.Vector3(0f, 0f, (float)(this.mConfig.GetRow() / 2));
		}
		else
		{
			vector += new UnityEngine.Vector3(0f, 0f, this.mConfig.GetRow() / 2f - 0.5f);
		}
		if (this.mCol % 2f != 0f)
		{
			vector += new UnityEngine.Vector3((float)(this.mConfig.GetCol() / 2), 0f, 0f);
		}
		else
		{
			vector += new UnityEngine.Vector3(this.mConfig.GetCol() / 2f - 0.5f, 0f, 0f);
		}
		// The shift is added rather than assigned, so it is applied once, from the constructor;
		// the marker's parent, the collider and the obstacle all move by the same vector to stay
		// aligned.
		this.mDownObj.transform.parent.transform.localPosition += vector;
		this.mUnitObj.GetComponent<UnityEngine.BoxCollider>().center += vector;
		this.mUnitObj.GetComponent<UnityEngine.AI.NavMeshObstacle>().center += vector;
	}

	public void SetDragBoxMat(bool val)
	{
		// Swaps only the marker texture: the can-put texture for true, the can-not-put texture for
		// false.
		UnityEngine.Texture canPutTexture = UnitViewManager.GetInstance().canPutTexture;
		UnityEngine.Texture canNotPutTexture = UnitViewManager.GetInstance().canNotPutTexture;
		UnityEngine.Texture mainTexture = (!val) ? canNotPutTexture : canPutTexture;
		this.mDownObj.gameObject.GetComponent<UnityEngine.Renderer>().material.mainTexture = mainTexture;
	}

	public void InitAddUnit()
	{
		// Moves the unit to the DragAdding layer while it is being placed and shows the ground
		// marker.
		this.mUnitObj.transform.gameObject.layer = UnityEngine.LayerMask.NameToLayer("DragAdding");
		this.SetDragBox(true);
	}

	public void SetDragBox(bool val)
	{
		this.mDownObj.SetActive(val);
	}

	public void OnSelectUnit()
	{
		// Raises the collider to height 2 while selected, keeping X and Z; RestUnitBox puts it
		// back to 1.
		UnityEngine.Vector3 size = this.mUnitObj.GetComponent<UnityEngine.BoxCollider>().size;
		this.mUnitObj.GetComponent<UnityEngine.BoxCollider>().size = new UnityEngine.Vector3(size.x, 2f, size.z);
		this.ShowSelection(true);
	}

	public void ShowSelection(bool val)
	{
		// Returns quietly when no flashing effect is attached.
		if (this.mSelEffectObj == null)
		{
			return;
		}
		if (val)
		{
			this.mSelEffectObj.SwitchOn();
		}
		else
		{
			this.mSelEffectObj.SwitchOff();
		}
	}

	public void RestUnitBox()
	{
		UnityEngine.Vector3 size = this.mUnitObj.GetComponent<UnityEngine.BoxCollider>().size;
		this.mUnitObj.GetComponent<UnityEngine.BoxCollider>().size = new UnityEngine.Vector3(size.x, 1f, size.z);
		this.ShowSelection(false);
		this.SetDragBox(false);
	}

	public void HideRewardInfo()
	{
		// The panel is looked up by name on each call; when the unit has no such child nothing
		// happens.
		UnityEngine.GameObject notifyPanel = FindObjBJUtility.FindChild(this.mUnitObj, "BuildNotifyPanel");
		if (notifyPanel != null)
		{
			notifyPanel.SetActive(false);
		}
	}

	public void ShowRewardInfo()
	{
		UnityEngine.GameObject notifyPanel = FindObjBJUtility.FindChild(this.mUnitObj, "BuildNotifyPanel");
		if (notifyPanel != null)
		{
			notifyPanel.SetActive(true);
		}
	}

	private void ShowName()
	{
		// Without a nameSite child no label is built and mLockObj stays null, so ShowLockInfo does
		// nothing for this unit.
		this.mNameObj = FindObjBJUtility.FindChild(this.mUnitObj, "nameSite");
		if (this.mNameObj != null)
		{
			UnityEngine.GameObject infoViewObj = AssetBundleLoad.Instance.CreateGameObject("unit_infoView_obj");
			NGUIUtility.SetParentToIdentity(infoViewObj, this.mNameObj);
			UnityEngine.GameObject labelObj = FindObjBJUtility.FindChild(infoViewObj, "view_lab");
			if (labelObj != null)
			{
				labelObj.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText(this.mConfig.GetName());
			}
			this.mLockObj = FindObjBJUtility.FindChild(infoViewObj, "view_lock");
			// Sets the lock icon once at creation; later updates come from the upgrade_level
			// listener.
			this.HandleLock();
		}
	}

	private void HandleLock()
	{
		// Passes the first function id from the config, false, and ShowLockInfo as the reply
		// callback; the function list must hold at least one entry or the index throws.
		EventNotificationCenter.GetInstance().Broadcast<int, bool, SystemDelegate.BoolDelegate>("NavigationDataStoryEnoughEvent", this.mConfig.GetFunctionInfo()[0], false, new SystemDelegate.BoolDelegate(this.ShowLockInfo));
	}

	public void ShowLockInfo(bool val)
	{
		if (this.mLockObj != null)
		{
			// The icon is the inverse of the answer: shown for false, hidden for true.
			this.mLockObj.SetActive(!val);
		}
	}

	public void SetCollider(bool val)
	{
		this.mUnitObj.GetComponent<UnityEngine.BoxCollider>().enabled = val;
	}

	public void ControllerNav(bool val)
	{
		this.mUnitObj.GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled = val;
	}
}
