/*
 * Lets a role be dragged by NGUI press and drag events or the matching mouse messages. On press
 * the object moves to the DragAdding layer, its start position and pointer offset are saved and
 * the start callback runs; each drag places it at the pointer plus that offset and runs
 * dragingCallback; release restores the original layer and runs the end callback. Reset returns it
 * to the saved start position.
 */
using UnityEngine;
using SystemDelegate;

//管理人物拖动事件，注意，拖动需要放在第二层
public class EmbattleRoleHandler : MonoBehaviour
{
    public Camera camera;

    protected int changeLayer;
    protected int orignLayer;
    protected Vector3 orginPos;
    protected Vector3 screenSpace;
    protected Vector3 offset;


    protected GoDelegate dragEndCallback;
    public GoDelegate dragingCallback;
    protected GoDelegate dragStartCallback;

    public void SetCallBack(GoDelegate startCallback, GoDelegate endCallback)
    {
        dragStartCallback = startCallback;
        dragEndCallback = endCallback;        
    }

    public void Reset()
    {
        this.gameObject.transform.position = orginPos;
    }

    void Awake()
    {
        changeLayer = LayerMask.NameToLayer("DragAdding");
        orignLayer = this.gameObject.layer;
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

    void Start () {
        // The layer is read again here, so a layer set between Awake and Start is the one restored
        // on release.
        orignLayer = this.gameObject.layer;
    }
    
    void OnPress(bool press)
    {
        if(press)
        {
            NGUITools.SetLayer(this.gameObject, changeLayer);
            orginPos = this.gameObject.transform.position;
            screenSpace = camera.WorldToScreenPoint(transform.position);            
            // offset keeps the grab point: with the object at x 5 and the pointer mapping to x 4
            // at the same screen depth, offset is 1 and the object stays one unit right of the
            // pointer while dragged.
            offset = transform.position - camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));

            if (dragStartCallback != null)
            {
                dragStartCallback(this.gameObject);
            }
        }
        else
        {
            NGUITools.SetLayer(this.gameObject, orignLayer);
            if (dragEndCallback!=null)
            {
                dragEndCallback(this.gameObject);
            }
        }
    }

    void OnDrag(Vector2 detal)
    {
        Debug.DrawLine(this.gameObject.transform.position, this.gameObject.transform.position - this.gameObject.transform.up * 100f);
        Vector3 curPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
        Vector3 curPosition = camera.ScreenToWorldPoint(curPoint) + offset;
        this.transform.position = curPosition;
        if (dragingCallback!=null)
        {
            dragingCallback(this.gameObject);
        }
    }

    void OnMouseUp()
    {
        OnPress(false);
    }

    void OnMouseDrag()
    {
        OnDrag(Vector2.zero);
    }

    void OnMouseDown()
    {
        OnPress(true);
    }
}
