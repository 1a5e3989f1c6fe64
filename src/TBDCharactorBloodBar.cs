/*
 * A health bar for one agent, made of two sliders: slider_ jumps straight to the new value, while
 * redSlider tweens to it behind. Assigning agent moves the onHpRefrehDel_ subscription from the
 * old agent to the new one, so RefreshBlood runs on each HP change of the agent currently held.
 */
using UnityEngine;
using Holoville.HOTween;

public class TBDCharactorBloodBar : TBDCharactorProgressBar
{
    public TBDViewAgent agent
    {
        set
        {
            if (mAgent != null)
            {
                mAgent.onHpRefrehDel_ -= RefreshBlood;
            }
    
            mAgent = value;
            // The new value is subscribed without a null check, so it must not be null.
            mAgent.onHpRefrehDel_ += RefreshBlood;
        }

        get
        {
            return mAgent;
        }
    }

    //血条增量变化时，显示的白色减少部分
    public UISlider redSlider;
    
    protected override void Awake()
    {
        base.Awake();
        slider_.value = 1;
    }

    /// <summary>
    /// 刷新血量
    /// </summary>
    /// <param name="hp"></param>
    public virtual void RefreshBlood(int hp)
    {
        // Example: hp 250 with a max of 1000 gives 0.25. Negative HP clamps to 0, while values
        // above the max are not clamped.
        float percent = hp / (float)agent.GetAgentInfo().GetMaxHp();
        percent = percent < 0 ? 0 : percent;
        Refresh(percent, true);
    }

    /// <summary>
    /// 刷新血量
    /// </summary>
    /// <param name="percent">Percent.</param>
    public override void Refresh(float percent, bool isAnimation = false)
    {
        slider_.value = percent;

        if (isAnimation)
        {
            RefreshSlider(percent);
        }
        else 
        {
            redSlider.value = percent;
        }

        currentPercent = percent;
    }

    /// <summary>
    /// 刷新Slider
    /// </summary>
    /// <param name="percent">Percent.</param>
    protected override void RefreshSlider(float percent)
    {
        // Because the tween is speed based, sliderReachTime_ is read as value units per second: at
        // 0.1, a drop from 1 to 0.5 takes 5 s.
        HOTween.To(redSlider, sliderReachTime_, new TweenParms()
            .Prop("value", percent)
            .SpeedBased(true)
            .OnComplete(LastEnd));
    }

    protected void LastEnd()
    {
        redSlider.gameObject.SetActive(true);
    }
}
