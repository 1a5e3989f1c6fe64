/*
 * Spins the object endlessly with a linear HOTween tween while it is enabled, and kills the tween
 * on disable.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class HotweenRotate : MonoBehaviour {
    public bool timeScaleIgnore;
    public float roatateTime = 3;
    private Tweener mTweener;

    void OnEnable()
    {
        transform.localEulerAngles = new Vector3(0f,0f,0f);
        // From tweens from 720 degrees back to the current zero, restarting each loop forever
        // (-1).
        TweenParms tw = new TweenParms().Prop("localRotation", new Vector3(0f, 0f, 720f))
                                        .Ease(EaseType.Linear)
                                        .Loops(-1, LoopType.Restart);
        // Keeps spinning while Time.timeScale is 0.
        if(timeScaleIgnore)
            tw.UpdateType(UpdateType.TimeScaleIndependentUpdate);
        mTweener = HOTween.From(transform, roatateTime, tw);
        mTweener.Play();
    }

    void OnDisable()
    {
        if(mTweener != null)
            mTweener.Kill();
    }
}
