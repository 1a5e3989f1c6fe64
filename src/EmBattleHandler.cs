/*
 * Tracks which collider on rayMask lies under the pointer, a world position or a probe ray,
 * keeping it in select and moving one shared selectSign marker under it. Every Detect overload
 * builds a ray and funnels into the protected Detect(Ray), which raycasts, switches the selection
 * on a new hit and clears it on a miss. The marker only moves while autoDetecte is on or
 * forceTrigger is set, which DragDetect and SetAutoDetecte raise around their calls.
 */
using UnityEngine;
using SystemDelegate;
public class EmbattleHandler : MonoBehaviour 
{
    public LayerMask rayMask;//需要检测的mask
    public Camera camera;
    public GameObject selectSign;
    public bool autoDetecte;

    protected GameObject select;
    protected bool forceTrigger;
    protected VoidDelegate changeCallback;
    // Use this for initialization
    void Start ()
    {
        if (camera == null)
        {
            UIManager manager = UIManager.GetInstance();
            if (manager != null)
            {
                camera = manager.camera2D;
            }
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (autoDetecte)
        {
            Detect();
        }
	}

    /// <summary>
    /// 获取当前选中的物体，shortcut
    /// </summary>
    /// <returns></returns>
    public GameObject GetSelectObj()
    {
        return select;
    }
    
    public void SetAutoDetecte(bool flag,bool force = false)
    {
        // Turning detection off, or passing force, hides the marker; forceTrigger lets the hide
        // through even when autoDetecte is already false.
        if (force || (autoDetecte && !flag))
        {
            forceTrigger = true;
            SetSelectSignActive(this.transform, false);
            forceTrigger = false;
        }   
        this.autoDetecte = flag;
    }

    public void AddChangeCallback(VoidDelegate callback)
    {
        changeCallback = callback;
    }

    public void ResetSelect()
    {
        select = null;
    }

    /// <summary>
    /// 判断当前是否与某个位置重叠
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool DragDetect(Vector3 pos)
    {
        forceTrigger = true;
        bool ret = Detect(pos);
        forceTrigger = false;
        return ret;
    }

    public bool Detect(Vector3 pos)
    {
        pos = camera.WorldToScreenPoint (pos); 
        Ray ray = camera.ScreenPointToRay(pos);
        return Detect(ray);
    }

    public bool Detect()
    {
        Vector3 mousePosition = Input.mousePosition;
        Ray ray = camera.ScreenPointToRay(mousePosition);
        return Detect(ray);
    }

    //在某方向上进行侦测
    public bool Detect(Vector3 orign, Vector3 direction)
    {
        // The ray starts ten direction lengths beyond orign and points back along -direction with
        // unlimited length, so the cast passes back through orign and continues past it.
        Ray ray = new Ray(orign + 10 * direction, -direction);
        return Detect(ray);
    }

    protected bool Detect(Ray ray)
    {
        Debug.DrawLine(ray.origin, ray.direction, Color.red);
        RaycastHit hit;
        bool ret = Physics.Raycast(ray, out hit, float.PositiveInfinity, rayMask.value);
        if (ret)
        {
            Debug.DrawLine(ray.origin, hit.point, Color.red);
            GameObject hitObj = hit.collider.gameObject;
            // Repeated hits on the same object leave the marker where it is.
            if (hitObj != select)
            {
                ChangeSelect(hitObj);
            }    
        }
        else
        {
            select = null;
            SetSelectSignActive(this.transform, false);            
        }
        return ret;
    }

    public void ChangeSelect(GameObject obj)
    {
        select = obj;
        SetSelectSignActive(obj.transform, true);         
    }

    public void TriggerChange()
    {
        if (changeCallback !=null)
        {
            changeCallback();
        }
    }

    protected void SetSelectSignActive(Transform parent,bool active)
    {
        if (!autoDetecte && !forceTrigger)
        {
            return;
        }

        // The marker is built from the EmbattleSelectSign prefab on first use and afterwards only
        // reparented under each new target.
        if (selectSign == null)
        {
            selectSign = GameObject.Instantiate(AssetBundleLoad.Instance.LoadObject<GameObject>("EmbattleSelectSign", ".prefab"));
        }
        BJUtility.BuildPrefabImpl(selectSign, parent);
        selectSign.SetActive(active);
    }
}
