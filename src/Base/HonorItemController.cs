/*
 * Shows one honor in a honor list: its icon, a locked mask, a "worn" sign and a selection
 * highlight. Create clones the template under a parent, and the constructor finds the widgets and
 * wires the click. Init then sets the icon and its state from the hero's opened honors and the
 * honor in use. A click hands the honor's data to contentDele, and whoever handles it drives the
 * highlight through the public OnSelectItem(bool).
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using SystemDelegate;

namespace Base
{
    public class HonorItemController
    {
        public delegate void RefreshContentDele(HeroHonorConfig data);
        
        private LSharpBehavior mBehavior;
        private GameObject IconObj;
        private GameObject mSign;
        private GameObject mSelectSprite;
        private GameObject mMask;
        private UILabel mDressLab;
        private HeroHonorConfig mData;
        private HonorIconCtr mIconCtr;
        public RefreshContentDele contentDele;

        public HonorItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            IconObj = mBehavior.GetCtrl("honor_icon_obj");
            mSelectSprite = mBehavior.GetCtrl("SelectSprite");
            mIconCtr = BaseBehavior.GetControllerObj<HonorIconCtr>(IconObj);
            mDressLab = mBehavior.GetLabel("DressSignLabel");
            mDressLab.text = LanguageManager.GetInstance().GetText("DressSignLabel");
            mSign = mBehavior.GetCtrl("DressSign");
            mMask = mBehavior.GetCtrl("Mask");
            // The onClick delegate takes a GameObject, so it binds to the private
            // OnSelectItem(GameObject) overload, not the bool one.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnSelectItem;
        }

        public static HonorItemController Create(GameObject pre, GameObject parent, HeroHonorConfig data)
        {
            GameObject obj = NGUITools.AddChild(parent, pre);
            HonorItemController honrCtr = BaseBehavior.GetControllerObj<HonorItemController>(obj);
            honrCtr.Init(data);
            return honrCtr;
        }

        public void OnSelectItem(bool isSelect)
        {
            mSelectSprite.SetActive(isSelect);
        }

        public void Init(HeroHonorConfig data)
        {
            mData = data;
            mIconCtr.Refresh(mData.GetId());
            // An honor counts as open only when its id is in the hero's opened-honor list.
            var hasOpen = HeroManager.GetInstance().GetOpenHonorIds().Contains(mData.GetId());
            if (hasOpen)
            {
                // The worn sign is shown only when the honor is open and is the one in use; a
                // locked honor shows the mask instead.
                mSign.SetActive((data.GetId() == HeroManager.GetInstance().MUseHonorId));
            }
            else
            {
                mSign.SetActive(false);
            }
            mMask.SetActive(!hasOpen);
        }

        private void OnSelectItem(GameObject go)
        {
            // Without a listener the click does nothing.
            if (contentDele != null)
            {
                contentDele(this.mData);
            }
        }
    }
}
