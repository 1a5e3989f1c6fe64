/*
 * Shows a floating drag icon that follows the pointer on the 2D UI camera. SetIcon fills either a
 * KnapsackIconView, parsing the name as an integer id, or a plain sprite, then makes the panel
 * visible and snaps it to the pointer; Update keeps it following while updatePostEnable is on.
 */
using UnityEngine;

public class EmbattleDragItemCtrl : MonoBehaviour {
    public UISprite icon;

    protected Camera camera;
    protected bool updatePostEnable;
    protected Vector3 offset = new Vector3(0, 0, -1000f);

    public void SetUpdateEnable(bool flag)
    {
        updatePostEnable = flag;
    }

	public void SetIcon(string name)
	{
		KnapsackIconView iconView=icon.GetComponent<KnapsackIconView>();
		if(iconView!=null)
		{		
			BJUtility.PurgeChildren(iconView.gameObject);
			iconView.Refresh(int.Parse(name));
		}else{
			icon.spriteName = name;
		}
		SetEnable(true);
		UpdatePosition();
	}

	public void SetEnable(bool flag)
	{
		this.gameObject.GetComponent<UIPanel>().alpha = flag ? 1 : 0;
		updatePostEnable = flag;
	}
	public Vector3 GetCurScreenPos()
	{
		SetCamera();	
		return camera.WorldToScreenPoint(this.transform.position);
	}

	void Awake()
    {
        SetCamera();
    }

	void Update()
	{
		if( updatePostEnable )
		{
			UpdatePosition();
		}
	}


    void SetCamera()
    {
        if (camera!=null)
        {
            return;
        }
        UIManager manager = UIManager.GetInstance();
        if (manager!=null)
        {
            camera = manager.camera2D;
        }
    }

    void UpdatePosition()
    {
		SetCamera();	
		Vector3 mousePosition=Input.mousePosition;
		mousePosition = camera.ScreenToWorldPoint(mousePosition);
		this.transform.position= mousePosition;
		Vector3 pos = this.transform.localPosition;
        // After placing it at the pointer's world position, the local z is forced to -1000 so the
        // icon keeps a fixed depth.
        pos.z = this.offset.z;
       	this.transform.localPosition = pos;
    }
}
