/*
 * Shows one unit's portrait on the battle result. Create clones the header prefab, names the clone
 * after the id, fills the icon and level, counts the added experience up frame by frame, and
 * animates the experience slider. The integer part of the after value is the number of levels
 * gained. RefreshExpBar and OnCompleteFunc share mAfterExpPercent: each fills the bar to 1, resets
 * it to 0 and subtracts one per level until only the fraction remains.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Core;
using System.Collections;
using Base;
namespace BattleUI
{
  public class BattleHeaderItemController
  {
    protected LSharpBehavior mBehavior;
    protected GameObject mGameObject;
    protected UISlider mExpBar;
    protected UILabel mAddExpValue;
    protected BJLanguageTextPair mHeaderLevel;
    protected KnapsackIconView mHeaderView;
    protected GameObject mAddExpIcon;
    /// <summary>
    /// Static, so it holds the id of the most recently created header across all instances.
    /// </summary>
    public static int itemid;
    protected float mAfterExpPercent = 0;

    public BattleHeaderItemController(LSharpBehavior behavior)
    {
      mBehavior = behavior;
      mGameObject = mBehavior.gameObject;
      mExpBar = mBehavior.GetSlider("exp_bar");
      mAddExpValue = mBehavior.GetLabel("addExp_label");
      mHeaderLevel = mBehavior.GetTextPair("message_player_level");
      mHeaderView = mBehavior.GetCtrl("border").GetComponent<KnapsackIconView>();
      mAddExpIcon = mBehavior.GetCtrl("addExp_icon");
    }

    static public BattleHeaderItemController Create(GameObject preObj, GameObject parent, int headerId, int level, int addExp, float curExpPercent, float afterExpPercent, bool isEidolonUp = false,bool isHero = true)
    {
        itemid = headerId;
      GameObject headerItemObj = NGUITools.AddChild(parent, preObj);
      headerItemObj.SetActive(true);
      headerItemObj.name = headerId.ToString();
      BattleHeaderItemController headerItem = BaseBehavior.GetControllerObj<BattleHeaderItemController>(headerItemObj);
      headerItem.Refresh(headerId, addExp, level,isHero);
      headerItem.RefreshExpBar(curExpPercent, afterExpPercent, isEidolonUp);
      return headerItem;
    }

    public void Refresh(int headerId, int addExpValue, int headerLevel, bool isHero)
    {
        // The lookup is repeated when the constructor's lookup gave null.
        if (mHeaderView == null)
        {
            mHeaderView = mBehavior.GetCtrl("border").GetComponent<KnapsackIconView>();
        }
        if(isHero)
        {
            mHeaderView.RefreshQualityAndType(headerId, 1, true, true);
        }
        else
        {
            mHeaderView.Refresh(headerId, false);
        }
            
        mHeaderLevel.label.text = headerLevel.ToString();
        // Zero added experience hides the plus icon and starts no counter, so the label keeps its
        // prefab text.
        if(addExpValue ==0)
        {
            mAddExpIcon.SetActive(false);
            return;
        }
        mBehavior.StartCoroutine(addExpNumUpByFrame(addExpValue));
    }

    /// <summary>
    /// Waits 1.5 / addExpValue seconds per step over addExpValue + 1 steps, so counting takes about
    /// 1.5 seconds in all.
    /// </summary>
    IEnumerator addExpNumUpBySecond(int addExpValue)
    {
        float increseSpeed = 1.5f/addExpValue;
        for (int i = 0; i <= addExpValue; i++)
        {
            mAddExpValue.text = i.ToString();
            yield return new WaitForSeconds(increseSpeed);
        }
    }
    /// <summary>
    /// The step is num / 50, raised by one when it is 0 or a multiple of 5. For num 30 the step is
    /// 1 and counting takes 31 frames. For num 250 the step 5 becomes 6, and the final 252 is
    /// clamped to 250.
    /// </summary>
    IEnumerator addExpNumUpByFrame(int num)
    {
        int frameNum = 50;
        int increaseNum = num/frameNum;
        if(increaseNum ==0 || increaseNum%10==0 || increaseNum%5==0)
        {
            increaseNum +=1;
        }
        int textNum = 0;
        for (int i = 0; textNum < num; i++)
        {
            textNum = i * increaseNum;
            if(textNum >num)
            {
                textNum = num;
            }
            mAddExpValue.text = textNum.ToString();
            yield return 1;
        }
    }

    public void RefreshExpBar(float curExpPercent, float afterExpPercent, bool isEidoonUp)
    {
        mExpBar.value = curExpPercent;
        mAfterExpPercent = afterExpPercent;

        // An after value of 1 or more animates only when HeroManager reports an upgrade level or
        // isEidoonUp is true. Otherwise the bar stays at the start value.
        if (afterExpPercent >= 1 && !HeroManager.GetInstance().IsUpgradeLevel() && !isEidoonUp)
        {
            return;
        }

        if (curExpPercent == afterExpPercent)
        {
            return;
        }

        // For an after value of 2.3, maxValue is 2 and leaveValue is 0.3, so the first tween fills
        // to 1 and OnCompleteFunc continues. With maxValue 0 the bar tweens straight to the
        // fraction, for example from 0.4 to 0.7.
        int maxValue = (int)afterExpPercent;
        float leaveValue = afterExpPercent - maxValue;

        TweenParms parms = new TweenParms();
        // SpeedBased makes HOTween treat mSliderSpeed as units per second rather than a duration,
        // so a full bar takes about 2 seconds.
        parms.SpeedBased(true);
        if (maxValue > 0)
        {
            parms = parms.Prop("value", 1f).OnComplete(OnCompleteFunc);
        }
        else 
        {
            parms = parms.Prop("value", leaveValue);
        } 
        HOTween.To(mExpBar, mSliderSpeed, parms);
    }

    protected float mSliderSpeed = 0.5f;

    /// <summary>
    /// Each call accounts for one level: it resets the bar to 0, subtracts 1, and chains again
    /// while a full level remains. Starting from 2.3, the value 1.3 fills to 1 again, then 0.3
    /// tweens to 0.3 and the chain ends.
    /// </summary>
    protected void OnCompleteFunc()
    {
        mExpBar.value = 0;
        mAfterExpPercent -=1;

        TweenParms parms = new TweenParms();
        parms.SpeedBased(true);
        
        if (mAfterExpPercent >= 1)
        {
            parms = parms.Prop("value", 1f).OnComplete(OnCompleteFunc);
        }
        else
        {
            parms = parms.Prop("value", mAfterExpPercent);
        } 
        HOTween.To(mExpBar, mSliderSpeed, parms);
    }
  }
}
