/*
 * Hooks five NGUI bottom-bar buttons to handlers in Awake and exposes switches that show or hide
 * each matching button object. The add button opens a building-selection panel and trades places
 * with the cancel-selection button. The cancel-selection button destroys that panel and trades
 * back.
 */
using UnityEngine;


public class BottomPlaneController: MonoBehaviour {

	#region NGUI属性(Unity界面属性)
	public GameObject preSelBulidPanel;
	public GameObject preDragBulid;
	public GameObject preEnsureBulid;
	public GameObject preCancelBulid;
	public GameObject preAddBulid;
	public GameObject preCancelSel;
	
	public UIButton toDragBtn;
	public UIButton ensureBulidBtn;
	public UIButton cancelBulidBtn;
	public UIButton addBulidBtn;
	public UIButton cancelSelBtn;
	
	#endregion

	/// <summary>
	/// Holds the panel made by the add handler. Only the cancel-selection handler destroys it, and
	/// the add button is hidden while it exists, so these handlers keep at most one open.
	/// </summary>
	GameObject SelBulidPanel;

	
	void Awake()
	{
		// Registration happens in Awake, so all five button fields must be assigned before the
		// object first activates.
		EventDelegate.Add(toDragBtn.onClick,OnClickToDragBtnHandler);
		EventDelegate.Add(ensureBulidBtn.onClick,OnClickEnsureBulidBtnHandler);
		EventDelegate.Add(cancelBulidBtn.onClick,OnClickCancelBulidBtnHandler);
		EventDelegate.Add(addBulidBtn.onClick,OnClickAddBulidBtnHandler);
		EventDelegate.Add(cancelSelBtn.onClick,OnClickCancelSelBtnHandler);

	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void SetPreDragBulidActive(bool isActive)
	{
		preDragBulid.SetActive(isActive);
	}

	public void SetPreEnsureBulidActive(bool isActive)
	{
		preEnsureBulid.SetActive(isActive);
	}

	public void SetPreCancelBulidActive(bool isActive)
	{
		preCancelBulid.SetActive(isActive);
	}

	public void SetPreAddBulidActive(bool isActive)
	{
		preAddBulid.SetActive(isActive);
	}

	public void SetPreCancelSelActive(bool isActive)
	{
		preCancelSel.SetActive(isActive);
	}

	void OnClickCancelSelBtnHandler()
	{
		GameObject.Destroy(SelBulidPanel);
		// Restores the add button and hides cancel, the reverse of the swap in
		// OnClickAddBulidBtnHandler.
		SetPreAddBulidActive(true);
		SetPreCancelSelActive(false);
	}

	void OnClickAddBulidBtnHandler()
	{
		SelBulidPanel = UIComponent.Create(preSelBulidPanel).gameObject;
		SetPreCancelSelActive(true);
		SetPreAddBulidActive(false);
	}


	//取消建造
	void OnClickCancelBulidBtnHandler()
	{
	
	}

	//确认建造
	void OnClickEnsureBulidBtnHandler()
	{

	}

	//开启拖拽
	void OnClickToDragBtnHandler()
	{
	
	}
}
