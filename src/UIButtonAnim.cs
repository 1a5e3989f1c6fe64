/*
 * Plays an animation clip when a button is clicked and holds back the button's click handling
 * until the clip ends. Init adds the clip to an Animation on target. Click calls HandleEvent, then
 * PlayAnim plays the clip, waits anim.length seconds and calls TriggerEventAfterAnim. Both hooks
 * are empty here, so subclasses decide what is held back and released.
 */
using UnityEngine;
using System.Collections;

public class UIButtonAnim : MonoBehaviour
{
    public Transform target;
    public AnimationClip anim;
    /// <summary>
    /// Fixed key under which the clip is registered in Init and played in PlayAnim.
    /// </summary>
    protected const string clipName = "anim";
    protected Animation mAnimation;

    void Start()
    {
        Init();
    }

    protected virtual void Init()
    {
        // Target defaults to this object's transform.
        if (target == null)
        {
            target = gameObject.transform;
        }
        // Without a clip no Animation is set up, and Click returns early for the same reason.
        if (anim == null)
        {
            return;
        }
        if (target.GetComponent<Animation>() == null)
        {
            mAnimation = target.gameObject.AddComponent<Animation>();
        }
        else
        {
            mAnimation = target.GetComponent<Animation>();
        }
        mAnimation.AddClip(anim, clipName);
    }

    void OnClick()
    {
        Click();
    }

    protected virtual void Click()
    {
        if (anim == null)
        {
            return;
        }
        // 取消按钮的事件
        HandleEvent();
        // 播放动画
        StartCoroutine(PlayAnim());
    }

    protected virtual IEnumerator PlayAnim()
    {
        // Guards against Init having returned before mAnimation was set.
        if (mAnimation == null)
        {
            yield break;
        }
        mAnimation.Play(clipName);
        // The wait follows the clip's length, so the released event fires as the animation ends.
        yield return new WaitForSeconds(anim.length);
        TriggerEventAfterAnim();
    }

    protected virtual void HandleEvent()
    {
        
    }

    protected virtual void TriggerEventAfterAnim()
    {

    }
}
