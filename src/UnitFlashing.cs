/*
 * Highlights a selected unit. Init copies the flash colors and duration from the UnitViewManager
 * singleton. It then gives every child renderer a disabled ping-pong TweenColor and the normal
 * color, and sizes the optional selection sign. SwitchOn starts all tweens and shows the sign.
 * SwitchOff stops the tweens, writes the normal color back and hides the sign. Call Init first:
 * the tween list and renderer array start empty, and until then the switch methods only touch the
 * sign.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UnitFlashing : MonoBehaviour
{
    public GameObject selectedSignObj;
    private Color normalColor;
    /// <summary>
    /// Defaults only; Init overwrites both flash colors, normalColor and durationTime with
    /// UnitViewManager's values.
    /// </summary>
    public Color startFlashColor = new Color(1.2f, 1.2f, 1.2f);
    public Color endFlashColor = new Color(0.7f, 0.7f, 0.7f);
    public float durationTime = 1f;
    private Renderer[] renderers = new Renderer[] { };
    private List<TweenColor> mTweenList = new List<TweenColor>();
    // Use this for initialization
    public void Init(float row,float col)
    {
        startFlashColor = UnitViewManager.GetInstance().startFlashColor;
        endFlashColor = UnitViewManager.GetInstance().endFlashColor;
        normalColor = UnitViewManager.GetInstance().normalColor;
        durationTime = UnitViewManager.GetInstance().durationTime;

        // Takes renderers on this object and its children, so every part of a multi-mesh unit
        // flashes together.
        renderers = GetComponentsInChildren<Renderer>();
        InitTweenComponent();
        InitSelectedSign(row, col);
    }
    private void InitSelectedSign(float row,float col)
    {
        if (null == selectedSignObj)
        {
            return;
        }
        selectedSignObj.SetActive(false);
        // The sign grows with the unit footprint: row 2 and col 3 give a scale of (3, 4, 1).
        selectedSignObj.transform.localScale = new Vector3(row + 1, col + 1, 1);
    }
    private void InitTweenComponent()
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            TweenColor tw = BJUtility.AddComponentIfNull<TweenColor>(renderers[i].gameObject);
            SetTweenColorParam(tw, renderers[i]);
            // Left disabled so nothing flashes until SwitchColorOn enables it.
            tw.enabled = false;
            mTweenList.Add(tw);

            // Renderer.material gives the renderer its own material instance, so the color change
            // affects this unit only.
            renderers[i].material.color = normalColor;

        }
         
    }
    private void SetTweenColorParam(TweenColor tweenColor,Renderer renderer)
    {
        tweenColor.from = startFlashColor;
        tweenColor.to = endFlashColor;
        tweenColor.duration = durationTime;
        tweenColor.style = TweenColor.Style.PingPong;

        
    }
     
    public void SwitchColorOn()
    {
        for (int i = 0; i < mTweenList.Count; i++)
        {
            if (!mTweenList[i].enabled)
            {
                mTweenList[i].enabled = true;
            }
            mTweenList[i].style = UITweener.Style.PingPong;

            mTweenList[i].PlayForward();
        }
    }
    public void SwitchColorOff()
    {
        for (int i = 0; i < mTweenList.Count; i++)
        { 
            mTweenList[i].enabled = false;
        }
        for (int i = 0; i < renderers.Length; i++)
        {
            // Disabling the tweens only stops them, so each renderer's color is set back to normal
            // here.
            renderers[i].material.color = normalColor;
        }
    }
    public void EnableSelectedSign()
    {
        if (null == selectedSignObj)
        {
            return;
        }
        selectedSignObj.SetActive(true);
    }
    public void DisEnableSelectedSign()
    {
        if (null == selectedSignObj)
        {
            return;
        }
        selectedSignObj.SetActive(false);
    }
    public void SwitchOn()
    { 
        SwitchColorOn();
        EnableSelectedSign();
    }
    public void SwitchOff()
    { 
        SwitchColorOff();
        DisEnableSelectedSign();
    }
    
}
