/*
 * Shows one property row in a tip: a localized property name, its value, and an optional
 * comparison arrow with a difference value. Each Create overload clones a template under a parent,
 * activates the clone, takes its controller and runs Init. Init finds the widgets by an optional
 * name prefix and fills the labels. Callers can then prepend a sign, recolour the row, or call
 * Exceed, Under or Equal to set the comparison state, and they can read back the raw name and
 * value.
 */
using System;

using UnityEngine;

namespace Base
{
//英雄属性条
public class HeroBasePropItemController
{ 
    public UILabel propClass;
    public UILabel propVal;
    public UISprite compareIcon;
    public UILabel compareVal;

    /// <summary>
    /// Only the isAll Create overload sets this, before Init runs, and it decides which language
    /// key prefix Init uses.
    /// </summary>
    private bool isShowAll = false;

    protected string str_;
    protected string val_;

    protected LSharpBehavior mBehavior;
    public HeroBasePropItemController()
    { 
    }
    public HeroBasePropItemController(LSharpBehavior behavior)
    {
        mBehavior = behavior; 
    }
    public static HeroBasePropItemController Create(GameObject preObj,GameObject parent ,string str, string val)
    {
        return Create(preObj, parent, str, val, string.Empty);
    }
    public static HeroBasePropItemController Create(GameObject preObj,GameObject parent ,string str, string val,string strKey)
    {
        GameObject goNew = NGUITools.AddChild(parent, preObj);
        goNew.SetActive(true); 
        HeroBasePropItemController ctrl = BaseBehavior.GetControllerObj<HeroBasePropItemController>(goNew); 
        ctrl.Init(str, val, strKey);
        return ctrl;
    }

    //加成显示全部有的属性
    public static HeroBasePropItemController Create(GameObject preObj, GameObject parent, string str, string val, string strKey,bool isAll)
    {
        GameObject goNew = NGUITools.AddChild(parent, preObj);
        goNew.SetActive(true);
        HeroBasePropItemController ctrl = BaseBehavior.GetControllerObj<HeroBasePropItemController>(goNew);
        ctrl.isShowAll = isAll;
        ctrl.Init(str, val, strKey);
        return ctrl;
    }

    protected virtual void Init(string str, string val,string strKey)
    {
        // strKey is prepended to each widget name, e.g. "A" looks up
        // "AEquipmentTip_PropVal_Label". The shorter Create overload passes an empty prefix.
        propClass = mBehavior.GetLabel(strKey + "EquipmentTip_PropClass_Label");
        propVal = mBehavior.GetLabel(strKey + "EquipmentTip_PropVal_Label");
        compareIcon = mBehavior.GetSprite(strKey + "EquipmentTip_CompareIcon_Sprite");
        compareVal = mBehavior.GetLabel(strKey + "EquipmentTip_CompareVal_Label");
         

        str_ = str;
        val_ = val;
        if (isShowAll)//选加成加全部属性时
        {
            propClass.text = LanguageManager.GetInstance().GetText("battle_prop_all_" + str);
        }
        else
        {
            propClass.text = LanguageManager.GetInstance().GetText("battle_prop_" + str);
        }
        if (BattleProp.IsShowRate(str))
        {
            propVal.text = BattleProp.PropValToRate(val);
        }
        else
        {
            propVal.text = "+" + val;
        }
    }

    public void RefreshSign(string sign)
    {
        // Prepends to the text Init already wrote, and each call adds another prefix instead of
        // replacing the last one.
        propVal.text = sign + propVal.text;
    }

    public string GetPropName()
    {
        return str_;
    }

    public float GetPropVal()
    {
        // A value containing a percent sign drops its last character and is scaled by ten, e.g.
        // "12.5%" gives 125. Any other string is parsed directly, and a failed parse yields 0.
        if (val_.Contains("%"))
        {
            float val = 0;
            val = float.Parse(val_.Substring(0,val_.Length - 1)) * 10;

            return val;
        }
        else
        {
            try
            {
                return float.Parse(val_);
            }
            catch
            {
                return 0;
            }
        }
    }

    public void SetColor(Color c1, Color c2)
    {
        propClass.color = c1;
        propVal.color = c2;
    }

    public void Exceed(float diffVal)
    { 
        // compareIcon is used without a null check, so the prefab must contain it. compareVal is
        // optional.
        compareIcon.gameObject.SetActive(true);
        compareIcon.spriteName= "shengji_shuzhi_jiantou";
        if (compareVal != null)
        {
            compareVal.gameObject.SetActive(true);
            compareVal.text = diffVal.ToString();
        }
    }

    public void Under(float diffVal)
    {
        compareIcon.gameObject.SetActive(true);
        compareIcon.spriteName = "shengji_shuzhi_jiantou02";
        if (compareVal != null)
        {
            // Under shows only the arrow. The difference text is stored, but its label stays
            // hidden.
            compareVal.gameObject.SetActive(false);
            compareVal.text = diffVal.ToString();
        }
    }

    public void Equal()
    {
        compareIcon.gameObject.SetActive(false);
        if (compareVal != null)
        {
            compareVal.gameObject.SetActive(false);
        }
    }
}
}
