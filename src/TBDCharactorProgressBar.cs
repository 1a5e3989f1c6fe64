/*
 * A base progress bar: a UISlider that Refresh either sets directly or tweens through
 * RefreshSlider, with currentPercent holding the last value requested. Subclasses override Refresh
 * and RefreshSlider to add a trailing slider and to bind agent events. Awake starts the slider
 * empty and the object active.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// 角色进度条
/// </summary>
public class TBDCharactorProgressBar : MonoBehaviour
{
    public TBDViewAgent mAgent;
    public UISlider slider_;
    /// <summary>
    /// Used here as a tween duration in seconds; subclasses that use speed-based tweens read it as
    /// a speed.
    /// </summary>
    public float sliderReachTime_ = 0.1f;
    public float barHideTime_ = 0.5f;

    protected float currentPercent;

    protected virtual void Awake()
    {
        slider_.value = 0;
        gameObject.SetActive(true);
    }

    void OnDestroy()
    {
    }
    
    protected virtual void OnDie()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="percent">Percent.</param>
    public virtual void Refresh(float percent, bool isAnimation = false)
    {
        if (isAnimation)
        {
            RefreshSlider(percent);
        }
        else 
        {
            slider_.value = percent;
        }

        // While a tween is running, this holds the target value, not the value currently
        // displayed.
        currentPercent = percent;
    }

    /// <summary>
    /// 隐藏进度条
    /// </summary>
    protected IEnumerator HideBloodBar()
    {
        // The caller must start this with StartCoroutine; it deactivates the bar after
        // barHideTime_ seconds.
        yield return new WaitForSeconds(barHideTime_);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 刷新Slider
    /// </summary>
    /// <param name="percent">Percent.</param>
    protected virtual void RefreshSlider(float percent)
    {
        // This tween is not speed based, so the bar fills over sliderReachTime_ seconds, 0.1 by
        // default.
        HOTween.To(slider_, sliderReachTime_, new TweenParms()
            .Prop("value", percent));
    }
}
