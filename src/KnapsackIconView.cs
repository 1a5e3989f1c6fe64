/*
 * A Unity icon widget that shows one item type. Awake sets objName, and the rendering work is
 * invoked through CallMethod with named methods. Each Refresh variant first stores the type (and
 * an atlas when asked), then calls Start, then calls the matching named method. Quality hiding and
 * the border level are applied after that. The sizing and depth methods act directly on the NGUI
 * widgets: the icon, the optional background sprite and, for group 7001, the first child sprite of
 * the icon.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class KnapsackIconView : LSharpBehavior
{
    [Serializable]
    public enum IconType
    {
        NoBg = 0,
        HasBg = 1,
    }
    /// <summary>
    /// Units by which the icon is shrunk inside the background. For example, a 100-wide background
    /// gives an 85-wide icon in RefreshSize and an 85-wide child sprite in SetSoulStoneDepth.
    /// </summary>
    public const int BG_OFFEST = 15;
    public IconType iconType = IconType.HasBg;
    public UIWidget icon_;
    public bool isMakePixelPerfect_ = false;
    public UISprite iconBg_;
    /// <summary>
    /// Root object whose whole subtree Hide switches off; it is separate from iconBg_.
    /// </summary>
    public GameObject iconBg__;
    /// <summary>
    /// When true, SetDepth puts the icon one depth below the background; otherwise it goes one
    /// depth above.
    /// </summary>
    public bool iconBgDepthTall_ = false;

    public bool hideBattleType = false;

    private int itemType_;
    private string atlasName_;

    public int GetItemType()
    {
        return itemType_;
    }

    /// <summary>
    /// Types 7001–7999 are mapped through GlobalConfig. Types 800001–809999 are mapped through
    /// GlobalConfig and then through KnapsackItem.ConvertEquipType. Every other type is returned
    /// unchanged.
    /// </summary>
    public int ConvertItemType()
    {
        if (itemType_ >= 7001 && itemType_ <= 7999)
        {
            return GlobalConfig.ConverEidolonSoulStoneId(itemType_);
        } 
        else if (KnapsackManager.GetInstance().IsEquipmentKnapsack(itemType_))
        {
            var itemType = GlobalConfig.ConvertEquipId(itemType_);
            return KnapsackItem.ConvertEquipType(itemType);
        }
        return itemType_;
    }

    public string GetAtlasName()
    {
        return atlasName_;
    }

    protected void Awake()
    {
        objName = "Base.KnapsackIconViewImpl";
    }

    /// <summary>
    /// When isRefreshAtlas is set, the atlas name comes from the group that contains itemType, and
    /// icon_ is treated as a UISprite to receive it.
    /// </summary>
    public virtual void Refresh(int itemType, bool isRefreshAtlas = false)
    {
        itemType_ = itemType;
        if (isRefreshAtlas)
        {
            string atlasName = (KnapsackManager.GetInstance().GetItemGroupType(itemType)).atlasName;
            var sprite = icon_ as UISprite;
            sprite.atlas = AssetBundleLoad.Instance.LoadObject<UIAtlas>(atlasName, ".prefab");
        }

        Start();
        CallMethod("Refresh", true);
    }

    /// <summary>
    /// The steps run in a fixed order: refresh, then hide quality, then set the border. SetBorderLv
    /// acts only when a background sprite exists.
    /// </summary>
    public virtual void Refresh(int itemType, int runeLv, bool hideQuality = false)
    {
        Refresh(itemType);
        if (hideQuality)
        {
            SetQualityOff();
        }
        SetBorderLv(runeLv);
    }

    /// <summary>
    /// hideBattleType is overwritten (to false as well as true) before the refresh runs, unlike the
    /// overload above, which leaves it alone.
    /// </summary>
    public virtual void RefreshQualityAndType(int itemType, int runeLv, bool hideQuality = false, bool mHideBattleType = false)
    {
        hideBattleType = mHideBattleType;
        Refresh(itemType);
        if (hideQuality)
        {
            SetQualityOff();
        }
        SetBorderLv(runeLv);
    }

    private void SetQualityOff()
    {
        CallMethod("CloseEidolonQuality", true);
    }
    /// <summary>
    /// Unlike Refresh, this keeps the caller's atlas name in atlasName_, readable through
    /// GetAtlasName, instead of looking it up from the group.
    /// </summary>
    public virtual void RefreshAtlas(int itemType, string atlasName)
    {
        itemType_ = itemType;
        atlasName_ = atlasName;

        Start();
        CallMethod("RefreshAtlas", true);
    }

    /// <summary>
    /// For example, depth 10 gives the background 10 and the icon 11, or the icon 9 when
    /// iconBgDepthTall_ is set. SetSoulStoneDepth then places the group-7001 child one above the
    /// icon.
    /// </summary>
    public virtual void SetDepth(int depth)
    {
        if (iconBg_ != null)
        {
            iconBg_.depth = depth;
        }
        if (iconBgDepthTall_)
        {
            icon_.depth = depth - 1;
        }
        else
        {
            icon_.depth = depth + 1;
        }
        SetSoulStoneDepth();
    }

    public void SetBorderLv(int runeLv)
    {
        if (iconBg_ != null)
        {
            iconBg_.spriteName = EidolonTool.GetQualityName(runeLv);
            EidolonTool.CreateQualityPoint(iconBg_, runeLv);
        }
    }

    /// <summary>
    /// Acts only on types whose group id is exactly 7001. The first child of icon_ that has a
    /// UISprite is sized from the background width minus BG_OFFEST and raised one depth above the
    /// icon; later children are left alone.
    /// </summary>
    private void SetSoulStoneDepth()
    {
        var group = KnapsackManager.GetInstance().GetGroupId(itemType_);
        if (group == null) return;
        if (group.id != 7001) return;
        //魂石图片
        foreach (Transform item in icon_.transform)
        {
            var sprite = item.GetComponent<UISprite>();
            if (sprite != null)
            {
                if (iconBg_ != null)
                {
                    sprite.width = iconBg_.width - BG_OFFEST;
                    sprite.height = iconBg_.width - BG_OFFEST;
                }
                sprite.depth = icon_.depth + 1;
                break;
            }
        }
    }

    /// <summary>
    /// Every UISprite found by GetComponentsInChildren, which includes icon_ itself if it is one,
    /// first gets the full size. When a background exists, the icon is then shrunk by BG_OFFEST and
    /// the background goes two depths above it. For example, 120x120 gives a 120x120 background and
    /// a 105x105 icon.
    /// </summary>
    public virtual void RefreshSize(int widthVal, int heightVal)
    {
        icon_.width = widthVal;
        icon_.height = heightVal;
        var sprites = icon_.GetComponentsInChildren<UISprite>();

        if (sprites != null)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].width = widthVal;
                sprites[i].height = heightVal;
            }
        }
        if (iconBg_ != null)
        {
            iconBg_.depth = icon_.depth + 2;
            iconBg_.width = widthVal;
            iconBg_.height = heightVal;
            icon_.width = widthVal - BG_OFFEST;
            icon_.height = heightVal - BG_OFFEST;
            CallMethod("RefreshIconBg", true);
        }
    }

    public void SetAlpha(float a)
    {
        icon_.alpha = a;
        iconBg_.alpha = a;
    }

    /// <summary>
    /// The coroutine waits three frames before switching anything off. Every Transform under
    /// iconBg__, including iconBg__ itself, is then deactivated.
    /// </summary>
    public void Hide()
    {
        StartCoroutine(WaitBorn());
    }

    IEnumerator WaitBorn()
    {
        yield return 0;
        yield return 0;
        yield return 0;

        var go = iconBg__.GetComponentsInChildren<Transform>();

        foreach (var item in go)
        {
            item.gameObject.SetActive(false);
        }
    }
}
