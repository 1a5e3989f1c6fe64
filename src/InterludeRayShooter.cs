/*
 * Turns taps and drags on the map into hero movement or model clicks. A press shoots one ray; if
 * it hits a tagged object, drag mode starts and Update re-shoots every second frame until release.
 * Each shot first asks the two break callbacks whether UI should swallow the input, then raycasts
 * from the manager's camera and moves the hero to terrain hits, pulling points beyond clampValue.x
 * back to the clamp line.
 */
using UnityEngine;

public class InterludeRayShooter : MonoBehaviour
{
    public delegate bool BreakRayCrash();

    //// clampValue x -- the head of transparent png; y -- the tail of transparent png
    public static Vector2 clampValue = new Vector2(387.2267f, -873.3175f);
    //// mapPosClamp x -- left, y -- right, z -- bottom, w -- top
    public static Vector4 mapPosClamp = new Vector4(-1740f, 1740f, -360f, -43f);

    public BreakRayCrash breakRayCrashFunc;
    public BreakRayCrash breakRayCrashHigherFunc;
    public bool forceDisable;

    private Vector3 _lastFrameMousePos = new Vector3();
    
    private bool isPress = false;
    private bool isDrag = false;
    /// <summary>
    /// Alternates on each pressed frame, so drag shots happen only on every other frame.
    /// </summary>
    private bool dragHalfRate = true;

    void Update()
    {
        if (isPress)
        {
            if(dragHalfRate)
            {
                dragHalfRate = false;
            }
            else
            {
                dragHalfRate = true;
                _Shoote(false, true, false);
            }

        }
    }

    void OnPress(bool tip)
    {
        if (tip)
        {
            // A press does a click shot that may show the point marker; releasing ends drag mode.
            _Shoote(true, false, true);
        }
        else
        {
            isPress = false;
        }
    }

    void _Shoote(bool isClickNpc, bool isDrag = false, bool isDisPlayerPoint = true)
    {
        if (forceDisable)
        {
            return;
        }
        if (breakRayCrashHigherFunc != null && breakRayCrashHigherFunc())
        {
            return;
        }
        // The lower-priority check blocks only click shots. It still runs during drags, which can
        // clear a pending move-end callback, but the shot continues.
        if (breakRayCrashFunc != null && breakRayCrashFunc() && !isDrag)
        {
            return;
        }
        
        Ray ray = InterludeManager.Instance.mCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hitInfos = Physics.RaycastAll(ray, 5000);

        // A single hit on an Interlude-tagged object moves the hero only if that object is
        // Terrain, and only when the clamped point differs from the last one. A click on any
        // tagged single hit enters drag mode.
        if (hitInfos.Length == 1)
        {
            if (hitInfos[0].transform.CompareTag("Interlude"))
            {
                if (hitInfos[0].transform.gameObject.name == "Terrain")
                {
                    if (hitInfos[0].point.y > clampValue.x)
                    {
                        Vector3 newPoint = hitInfos[0].point;
                        newPoint.y = clampValue.x;
                        newPoint.z = clampValue.y;
                        hitInfos[0].point = newPoint;
                    }
                    if (hitInfos[0].point != _lastFrameMousePos)
                    {
                        InterludeManager.Instance.MoveMyCharacterToWorldPos(hitInfos[0].point, null, isDisPlayerPoint);
                        _lastFrameMousePos = hitInfos[0].point;
                    }
                }
                if (isClickNpc)
                {
                    isPress = true;
                }
            }
            return;
        }

        else if (isClickNpc)
        {
            foreach (RaycastHit hitInfo in hitInfos)
            {
                if (hitInfo.transform.gameObject.name != "Terrain")
                {
                    InterludeManager.Instance.DoModelClickFunc(hitInfo.transform.gameObject);
                    break;
                }
            }
        }

        else if(isDrag)
        {
            foreach (RaycastHit hitInfo in hitInfos)
            {
                if (hitInfo.transform.gameObject.name == "Terrain")
                {
                    Vector3 newPoint = hitInfo.point;
                    if (hitInfo.point.y > clampValue.x)
                    {
                        newPoint.y = clampValue.x;
                        newPoint.z = clampValue.y;
                    }
                    if (newPoint != _lastFrameMousePos)
                    {
                        InterludeManager.Instance.MoveMyCharacterToWorldPos(newPoint, null, false);
                        _lastFrameMousePos = newPoint;
                    }
                    break;
                }
            }
        }
    }
}
