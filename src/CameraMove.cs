/*
 * Pans a camera rig across the ground by finger drag and also runs scripted camera moves. OnDrag
 * shifts targetPos_ in the camera's yaw frame and clamps it to moveArea, and LateUpdate eases the
 * rig toward targetPos_, but only while mState is normal. Scripted moves (the start animation and
 * the Follow tweens) set mState away from normal, which halts both the panning and the easing; a
 * coroutine held in mPlayCorountine sets the state again once the move ends. RefreshCameraParam
 * keeps targetPos_ equal to the rig's position during scripted moves, so the easing does not pull
 * the rig back afterwards.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class CameraMove : MonoBehaviour
{
    public delegate void CamMaunallyMoved();
    /// <summary>
    /// normal allows drag panning and easing; anim marks a scripted move in progress; focus is the
    /// state reached after a focus-in Follow, and drag panning and easing stay off in it as well.
    /// </summary>
    private enum CameraState
    {
        normal,
        anim,
        focus
    }

	private Vector3 mTarget; 

    public Transform camTr;

    public CameraOrbit mCameraOrbit;
    public BoxCollider moveArea;
    
    public float speed = 10f;
    /// <summary>
    /// Scales the lerp factor in LateUpdate; a worked example is given there.
    /// </summary>
    public float decayRate = 0.9f;
    private bool isDragMove_ = true;

    public CamMaunallyMoved OnCamManuallyMoved;   

    private bool mIsFocusIn = true;
    private CameraState mState = CameraState.normal;
    private Coroutine mPlayCorountine;
    private bool isDragUnit_ = false;

	void Start () 
    {
        tr = transform;

        if (mCameraOrbit == null)
        {
            mCameraOrbit = GetCameraOrbit();
        }

        // When GameManager reports that the camera animation has not been played, the animation
        // runs; otherwise the rig jumps straight to the clip's end pose.
        if (!GameManager.GetInstance().IsPlayCamera())
        {
            mPlayCorountine = StartCoroutine(PlayStartCameraAnim());
            GameManager.GetInstance().SetIsPlayCamera(true);
        }
        else
        {
            RefreshCameraParam();
            
            Animation anim = mCameraOrbit.gameObject.GetComponent<Animation>();
            // Setting time to the clip length, enabling the state, then calling Play, Sample and
            // Stop applies the final frame at once without playing the clip. The calls to
            // RefreshCameraParam before and after keep targetPos_ and the orbit matched to that
            // pose.
            anim[anim.clip.name].time = anim.clip.length;
            anim[anim.clip.name].enabled = true;
            anim.Play();
            anim.Sample();
            anim.Stop();
            anim[anim.clip.name].enabled = false;
            
            RefreshCameraParam();
        }
	} 

    private IEnumerator PlayStartCameraAnim()
    {
        mState = CameraState.anim;
        // RefreshCameraParam is called during the wait and on every frame of playback, so
        // targetPos_ follows the animated transform.
        RefreshCameraParam();
        yield return new WaitForSeconds(0.3f);
        RefreshCameraParam();
        Animation anim = mCameraOrbit.gameObject.GetComponent<Animation>();
        anim.Play();

        while (anim.isPlaying)
        {
            RefreshCameraParam();
            // Yielding a value resumes the coroutine on the next frame.
            yield return 1;
        }
        
        mState = CameraState.normal;
        mPlayCorountine = null;
    }

    public void RefreshCameraParam()
    {
        // Copying the current position into targetPos_ leaves LateUpdate nothing to chase; the
        // orbit then refreshes its own parameters.
        targetPos_ = base.transform.position;
        mCameraOrbit.RefreshCameraParam();
    }
    
    public bool IsNormalState()
    {
        return mState == CameraState.normal;
    }
    
    public bool IsFollowPlaying()
    {
        return mState == CameraState.anim;
    }
    
    public void BackToNormalState()
    {
        mState = CameraState.normal;
        
        // Stops any pending start or follow coroutine, so that it cannot overwrite the state
        // later.
        if (mPlayCorountine != null)
        {
            StopCoroutine(mPlayCorountine);
            mPlayCorountine = null;
        }
    }

    #region 移动相关处理

    /// <summary>
    /// 拖动
    /// </summary>
    /// <param name="gesture">Gesture.</param>
    private void OnDrag(DragGesture gesture)
    {
        // Drags are ignored while more than one UI is open or while 3D scene dragging is off.
        if (!CanFingerHandle())
        {
            return;
        }

        if (UnitViewManager.GetInstance() != null)
        {
            // Every drag deselects units. Selection drags are forwarded to UnitViewManager by
            // phase, and the camera pan below still runs for the same gesture unless drag panning
            // is disabled.
            UnitViewManager.GetInstance().UnitNotSelected();

            if (gesture.Selection)
            {
                if (gesture.Phase == ContinuousGesturePhase.Started)
                {
                    UnitViewManager.GetInstance().DragStart(gesture);
                }
                else if (gesture.Phase == ContinuousGesturePhase.Updated)
                {
                    UnitViewManager.GetInstance().Dragging(gesture);
                }
                else if (gesture.Phase == ContinuousGesturePhase.Ended)
                {
                    UnitViewManager.GetInstance().DragEnd(gesture);
                }
            }
        }

        if (!isDragMove_)
        {
            return;
        }

        if (!IsNormalState())
        {
            return;
        }
        Vector3 v;

		float cmX = gesture.DeltaMove.x.Centimeters();
        float cmY = gesture.DeltaMove.y.Centimeters();
		// The screen delta in centimetres is negated so that the ground follows the finger. For
		// example, a delta of (2, 0) cm gives v = (-2, 0, 0) before rotation.
		v = Vector3.forward * -cmY +
			Vector3.right * -cmX;

        v.y = 0;
		// Translate adds the yaw-rotated offset to targetPos_. With -2 cm, a deltaTime of 0.02 and
		// speed 10, the offset is 0.4 units.
		targetPos_ = Translate (v * Time.deltaTime * speed);
        
		Vector3 p = targetPos_;
        p = ConstrainToMoveArea(p);
        targetPos_ = p;
        
        if (OnCamManuallyMoved != null)
        {
            OnCamManuallyMoved();
        }
    }

    public Vector3 ConstrainToMoveArea(Vector3 p) 
    {
        // Only x and z are clamped to the box bounds, and y passes through; without a moveArea the
        // point is returned unchanged.
        if (moveArea)
        {
            var b = moveArea.bounds;
            Vector3 min = b.min;
            Vector3 max = b.max;
            p.x = Mathf.Clamp(p.x, min.x, max.x);
            p.z = Mathf.Clamp(p.z, min.z, max.z);
        }
        return p;
    }

    private Transform tr;
    private Vector3 targetPos_;
    void LateUpdate()
    {
        if (!IsNormalState())
        {
            return;
        }
        
        Vector3 v = targetPos_ - tr.position;
        // The lerp factor grows with the remaining distance: a distance of 2 with deltaTime 0.02
        // and decayRate 0.9 gives 0.036. Lerp clamps the factor at 1, so a very distant target
        // snaps into place.
        tr.position = Vector3.Lerp(tr.position, targetPos_, Time.deltaTime * v.magnitude * decayRate);
    }
    
	public void RefreshTarget(Vector3 targetPos)
    {
        // Returns to normal and sets the target, so LateUpdate eases the rig there from its
        // current position.
        mState = CameraState.normal;
	    targetPos_ = targetPos;
    }

	private Vector3 Translate(Vector3 pos) 
	{
		Vector3 up = camTr.eulerAngles;
		// Zeroing the pitch keeps the pan offset level, so a tilted camera still moves along the
		// ground.
		up.x = 0;
		return targetPos_ + Quaternion.Euler(up) * pos;
	}

    private bool CanFingerHandle()
    {
        return UIManager.GetInstance().GetUICount() <= 1 
            && UnitViewManager.GetInstance().IsScene3DDrag();
    }

    public void EnableDragMove()
    {
        isDragMove_ = true;
    }

    public void DisableDragMove()
    {
        isDragMove_ = false;
    }

    public void DragingUnitState(bool val)
    {
        isDragUnit_ = val;
    }
    #endregion

    #region 相机跟随

    public void IsFocusIn()
    {
        // These two flags decide which finishing coroutine Follow starts.
        mIsFocusIn = true;
    }

    public void IsFocusOut()
    {
        mIsFocusIn = false;
    }

    public void Follow(Vector3 target, Vector3 lookAtTargetPos, Quaternion lookAtTargetAng)
    {
        // Both tweens last 0.8 s, which matches the waits in the two finishing coroutines; the
        // anim state keeps panning and easing off for that time.
        HOTween.To(transform, 0.8f, new TweenParms()
                                                .Prop("position", target)).Play();
                                                

        HOTween.To(mCameraOrbit.transform, 0.8f, new TweenParms()
                                                .Prop("position", lookAtTargetPos)
                                                .Prop("rotation", lookAtTargetAng)).Play();

        mState = CameraState.anim;

        if (mPlayCorountine != null)
        {
            // Stopping the earlier coroutine keeps an older timer from changing the state in the
            // middle of this tween.
            StopCoroutine(mPlayCorountine);
        }
        
        // A focus-out ends in the normal state. A focus-in ends in focus, which stays until
        // BackToNormalState or RefreshTarget is called.
        if (!mIsFocusIn)
        {
            mPlayCorountine = StartCoroutine(DelayLookOutFinish());
        }
        else
        {
            mPlayCorountine = StartCoroutine(DelayLookatFinish());
        }
    }

    private IEnumerator DelayLookatFinish()
    {
        yield return new WaitForSeconds(0.8f);
		mState = CameraState.focus;
        mPlayCorountine = null;
    }

    private IEnumerator DelayLookOutFinish()
    {
        yield return new WaitForSeconds(0.8f);
        BackToNormalState();
    }

    public CameraOrbit GetCameraOrbit()
    {
        if (camTr != null)
        {
            // Returns null when camTr is not set.
            CameraOrbit orbit = camTr.GetComponent<CameraOrbit>();
            return orbit;
        }

        return null;
    }

    #endregion
}
