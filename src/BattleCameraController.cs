/*
 * Moves the battle camera along a spline of path points, and horizontal screen drags scrub its
 * position. InitConfig reads two paths from a configuration node: camera positions and look-at
 * points. DoStartAnim plays the intro Animation, then tweens the camera to defaultPercentage and
 * sets percentage to match. Afterwards OnGUI places the camera and lookTarget on both paths at
 * that fraction each time it runs. Awake subscribes ScreenDraging to UICamera.onDrag, and
 * OnDestroy unsubscribes it.
 */
using UnityEngine;
using System.Collections;

public class BattleCameraController : MonoBehaviour 
{
	public float defaultPercentage = 0.374f;
	private float redPosition = 0.16f;
	private float bluePosition = 0.53f;
	private float greenPosition = 1f;

    public bool ingoreInit = false;


	public Transform[] movePath;
	public Transform[] lookPath;
	public Transform lookTarget;
    private const string AUDIO_PASS_PATH="Audio/new_audio/Battle/battle_ShipIn";
    private AudioClip adclip_ = null;
	public float startBackTime = 1f;
	public float sensertive = 1f/1000f;
    
    [Range(0, 1)]
    public float percentage;
    private bool IsInit_ = false;
    private bool dragEnabled_ = true;


    public void SetDragEnabled(bool val)
    {
        dragEnabled_ = val; 
    }
    
    public bool IsDragEnabled()
    {
        return dragEnabled_;
    }
    
	void Awake()
	{
        UICamera.currentCamera = gameObject.GetComponent<Camera>();
        UICamera.onDrag += ScreenDraging;
	}

    /// <summary>
    /// Expects child 0 to hold the camera path points in order. Child 1 holds the look path, and
    /// its last child is the look target. For example, child 1 with four children gives a
    /// three-point lookPath.
    /// </summary>
    public void InitConfig(GameObject CameraNode)
    {
        // init movePath 
        movePath = new Transform[CameraNode.transform.GetChild(0).childCount];
        for (int i = 0; i < CameraNode.transform.GetChild(0).childCount; i++ )
        {
            movePath[i] = CameraNode.transform.GetChild(0).GetChild(i);
        }

        //init lookPath & lookTarget
        lookPath = new Transform[CameraNode.transform.GetChild(1).childCount-1];
        for (int i = 0; i < CameraNode.transform.GetChild(1).childCount - 1; i++)
        {
            lookPath[i] = CameraNode.transform.GetChild(1).GetChild(i);

        }
        lookTarget = CameraNode.transform.GetChild(1).GetChild(CameraNode.transform.GetChild(1).childCount -1);
        
        defaultPercentage = 0.374f;
        startBackTime = 0.5f;
        sensertive = 0.001f;
    }
    
    void OnDestroy()
    {
        UICamera.onDrag -= ScreenDraging;
    }
    
    public IEnumerator DoStartAnim()
    {
        yield return new WaitForSeconds(0.1f);
        bool isDragonScene = false;
        bool isGuide = false;
        // isDragonScene is a local constant false, so only this branch runs.
        if (!isDragonScene)
        {
            float pos = 0.40f;
            // pos is never -1, so defaultPercentage always becomes 0.40 here.
            defaultPercentage = (pos == -1) ? defaultPercentage : pos;
            GetComponent<Animation>().Play();
            yield return new WaitForSeconds(GetComponent<Animation>().clip.length); //镜像动画播了螺旋线动画左摇0.5右摇0.5，回到一个定态，然后播放移动动画将镜头移动到默认镜头位置
		    Vector3 target =  iTween.PointOnPath(movePath,defaultPercentage);//default percentage
            BJDebug.LogCR("target is " + target);
            Vector3 lookat = iTween.PointOnPath(lookPath,defaultPercentage);
            Vector3 towards = lookat-target;
            // Rotation is taken from the look-path point at the same fraction, so the tween ends
            // facing the same way OnGUI will aim.
            Quaternion rotation = Quaternion.LookRotation(towards);
        
            Hashtable hashParams = iTween.Hash("position",target,"time",startBackTime,"easetype","linear");
            iTween.MoveTo(gameObject,hashParams);
            BJDebug.LogCR("rotation is " + transform.rotation.eulerAngles);
            hashParams = iTween.Hash("rotation",rotation.eulerAngles,"time",startBackTime,"easetype","linear");
            iTween.RotateTo(gameObject,hashParams);
            // Setting percentage here keeps OnGUI aligned with the tween's end point.
            percentage = defaultPercentage;
        }
        if (isDragonScene)
        {
            startBackTime = !isGuide ? startBackTime + 1 : startBackTime;//龙的镜头先定格0.5s再返回
        }
        yield return new WaitForSeconds(startBackTime);
        yield return 1;
        if (!isDragonScene)
        {
            IsInit_ = true;
        }
    }
    
    public void Stop()
    {
        IsInit_ = false;
    }
    
	void OnGUI()
	{
        
		if(dragEnabled_)
	    {
	        // OnGUI can run several times per frame. Each run overwrites any other motion with the
	        // path placement.
	        iTween.PutOnPath(gameObject,movePath,percentage);
	        iTween.PutOnPath(lookTarget,lookPath,percentage);
	        transform.LookAt(iTween.PointOnPath(lookPath,percentage));
		}
	}
	
	void ScreenDraging(GameObject go,Vector2 delta)
	{
        BJDebug.LogCR("ScreenDraging");
	    if(dragEnabled_)
	    {
            // With sensertive at 0.001, a 200-pixel drag to the right adds 0.2. The result is
            // clamped to the range 0 to 1.
            percentage += delta.x* sensertive;
            percentage = (percentage<0)?0:percentage;
            percentage = (percentage>1)?1:percentage;
        }
        // This check sits outside the dragEnabled_ test, so the event is broadcast on every drag
        // while percentage is above 0.1, even when dragging is off.
        if(Mathf.Abs(0-percentage) > 0.1f)
        {
            EventNotificationCenter.GetInstance().Broadcast("drag_battle_camera");
        }
	}
	
	void OnDrawGizmos()
	{
		iTween.DrawPath(movePath,Color.magenta);
		iTween.DrawPath(lookPath,Color.cyan);
		Gizmos.color = Color.black;
		Gizmos.DrawLine(transform.position,lookTarget.position);
	}
}
