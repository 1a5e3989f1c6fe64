/*
 * A health bar split into colour layers, with a count label "xN". SetHpCount divides full health
 * into equal shares, one per layer. RefreshBlood finds how many layers are used up and how full
 * the current layer is. RefreshHPMultipleSlider then builds a HOTween sequence that sweeps
 * baiSlider across each layer lost or gained, and its callbacks step currentCount and swap sprites
 * through SetHpState. With one layer, the bar follows the base logic, except that baiSlider trails
 * in place of redSlider.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// 多层血量
/// </summary>
public class TBDCharactorMulBloodBar : TBDCharactorBloodBar
{
    public UILabel hpCountLabel;
    public UISprite di;
    /// <summary>
    /// SetHpState reads index 1 for the last layer. Past the array's end it cycles through indexes
    /// 2, 3 and 4, so that path needs at least five names.
    /// </summary>
    public string[] hpNames = new string[] { };

    //血条增量变化时，显示的白色减少部分
    public UISlider baiSlider;
    //层数 层数0对应是删掉血条，从1层起对应血条的颜色
    protected int hpCount = 1;
    protected int currentCount = 1;
    protected int lastCount = 1;
    /// <summary>
    /// Each layer's share of full health.
    /// </summary>
    protected float[] percents;

    protected UISprite fg;

    public void SetHpCount(int count)
    {
        // A count below 1 becomes 1. Example: SetHpCount(3) gives each layer 1/3 and marks all
        // three as full. Sprites are set only when there is more than one layer.
        hpCount = count;
        hpCount = hpCount > 0 ? hpCount : 1;
        percents = new float[hpCount];
        float currentPercent = 1f/hpCount;
        float tempPercent = 0;
        currentCount = hpCount;
        lastCount = currentCount;

        for (int i = 0; i < hpCount; i++)
        {
            percents[i] = currentPercent;
            if (i == hpCount - 1)
            {
                currentPercent = 1 - tempPercent;
            }
            
            tempPercent += currentPercent;
        }

        if (hpCount != 1)
        {
            SetHpState();
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if (slider_ != null)
        {
            // fg is the slider's foreground sprite, which SetHpState recolours; the cast yields
            // null when the foreground is not a UISprite, and SetHpState skips a null fg.
            fg = slider_.foregroundWidget as UISprite;
        }

        slider_.value = 1;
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
            baiSlider.value = percent;
        }

        currentPercent = percent;
    }

    /// <summary>
    /// 刷新Slider
    /// </summary>
    /// <param name="percent">Percent.</param>
    protected override void RefreshSlider(float percent)
    {
        // Runs at a fixed speed of 0.3 per second, regardless of sliderReachTime_.
        HOTween.To(baiSlider, 0.3f, new TweenParms()
                   .Prop("value", percent)
                   .SpeedBased(true)
                   .OnComplete(LastEnd));
    }

    public override void RefreshBlood(int hp)
    {
        if (hpCount == 1)
        {
            base.RefreshBlood(hp);
        }
        else
        {
            int deltaCount = 0;
            // Example: with 3 layers of 1/3 each, hp 500 of 1000 gives remain 0.5. The first layer
            // is used up (deltaCount 1, remain about 0.167), and the second layer is 0.167 /
            // 0.333, so percent becomes 0.5 of that layer.
            float percent = hp / (float)agent.GetAgentInfo().GetMaxHp();
            float remain = 1 - percent;
            foreach (var item in percents)
            {
                if (remain > item)
                {
                    deltaCount++;
                    remain -= item;
                }
                else
                {
                    remain = remain / item;
                    percent = 1 - remain;
                    break;
                }
            }

            // sub is the number of layers lost since the last call, and it is negative for gains.
            // Going from full (lastCount 3) to the example above gives sub = 1 + 3 - 3 = 1 and
            // lastCount 2. Healing to hp 900 then gives deltaCount 0, sub = 0 + 2 - 3 = -1 and
            // percent 0.7.
            int sub = deltaCount + lastCount - hpCount;
            lastCount = hpCount - deltaCount;

            currentPercent = percent;
            RefreshHPMultipleSlider(percent, sub);
        }
    }
    
    protected void RefreshHPMultipleSlider(float percent, int count)
    {
        if (baiSlider != null && baiSlider.gameObject != null)
        {
            baiSlider.gameObject.SetActive(true);
        }

        //不增加减少血量
        if (count == 0)
        {
            slider_.value = percent;
            RefreshSlider(percent);
            return;
        }
        
        float startPer = 0f;
        float endPer = 1f;
        
        int times = Mathf.Abs(count);
        
        TweenDelegate.TweenCallback hpChangedEvent = SubHpComplete;
        TweenDelegate.TweenCallback changeStartEvent = SubHpStart;
        
        // For losses, each step sweeps baiSlider down to 0, and SubHpComplete drops a layer; for
        // gains, steps sweep to 1, and AddHPComplete adds a layer.
        if (count < 0)
        {
            hpChangedEvent = AddHPComplete;
            changeStartEvent = AddHpStart;
            startPer = 1f;
            endPer = 0f;
        }
        
        Sequence sequence = new Sequence();
        slider_.value = startPer;
        
        // Example, losing 2 layers and ending at p: baiSlider goes to 0, to 1, to 0 with
        // SubHpStart and SubHpComplete, to 1, and finally to p with LastStart and LastEnd.
        Append(sequence, startPer, sliderReachTime_, hpChangedEvent);
        
        for (int i = 1; i < times; i++)
        {
            Append(sequence, endPer, 0);
            Append(sequence, startPer, sliderReachTime_, hpChangedEvent, changeStartEvent);
        }
        
        Append(sequence, endPer, 0);
        Append(sequence, percent, sliderReachTime_, LastEnd, LastStart);
        
        sequence.Play();
    }

    /// <summary>
    /// 白色减少开始
    /// </summary>
    protected void SubHpStart()
    {
        // Empties the front bar as each repeated sweep begins.
        slider_.value = 0;
    }

    /// <summary>
    /// 减少一层血量
    /// </summary>
    protected void SubHpComplete()
    {
        // One layer fewer: the label and sprites update, and the front bar refills for the next
        // layer down.
        currentCount --;
        SetHpState();
        slider_.value = 1;
    }

    protected void LastStart()
    {
        // currentPercent was set by RefreshBlood before the sequence began, so the front bar shows
        // the final fill while baiSlider finishes its last sweep.
        slider_.value = currentPercent;
    }

    protected void LastEnd()
    {
        // Hides the trailing slider at the end; RefreshHPMultipleSlider shows it again at its
        // start.
        baiSlider.gameObject.SetActive(false);
    }

    protected void AddHpStart()
    {
        
    }
    
    protected void AddHPComplete()
    {
        currentCount ++;
        SetHpState();
        slider_.value = 1;
    }

    protected void SetHpState()
    {
        hpCountLabel.text = string.Format("x{0}", currentCount);
        string fgValue;
        string diValue;

        // Example with five names: count 1 gives fg hpNames[1] and no background; count 3 gives fg
        // [3] and di [2]; count 7 gives fg [4] and di [3].
        if (currentCount == 1)
        {
            fgValue = hpNames[1];
            diValue = string.Empty;
        }
        else if (currentCount >= 1 && currentCount < hpNames.Length)
        {
            fgValue = hpNames[currentCount];
            diValue = hpNames[currentCount - 1];
        }
        else
        {
            int index = currentCount % 3;
            // A remainder of 2 stays 2, while 0 and 1 become 3 and 4. The background's index is
            // therefore always the foreground's index for one count lower.
            index = index == 2 ? index : index + 3;            
            fgValue = hpNames[index];
            index = (currentCount - 1) % 3;
            index = index == 2 ? index : index + 3;
            diValue = hpNames[index];
        }

        if (fg != null)
        {
            fg.spriteName = fgValue;
        }

        if (di != null)
        {
            di.spriteName = diValue;
        }
    }

    protected void Append(Sequence sequence, float percent, 
                          float speed, TweenDelegate.TweenCallback callback = null, 
                          TweenDelegate.TweenCallback startCallback = null)
    {
        // Appends one linear tween of baiSlider's value to percent; the callbacks fire at the
        // start and at the completion of this step within the sequence.
        TweenParms parms = new TweenParms().Prop("value", percent);
        parms.SpeedBased(true);
        parms.OnComplete(callback);
        parms.OnStart(startCallback);
        parms.Ease(EaseType.Linear);
        sequence.Append(HOTween.To(baiSlider, 0.6f, parms));
    }
}
