/*
 * Drives one material slot in the medal panel. Create instantiates the prefab under a parent, and
 * Init shows the owned count and picks a coloured or grey icon from it. A click shows a tip when
 * MedalManager already lists that item type as a piece; otherwise it passes the item type to the
 * caller's callback. ComposeEffect runs a two-stage tween chain: the item moves to its local
 * origin, then the parent does, and the final callback hides the parent and puts it back at the
 * position recorded in Init.
 */
namespace Base {
    using Holoville.HOTween;
    using Holoville.HOTween.Core;
    using System;
    using UnityEngine;

    public class MedalMaterialItem {
        private GameObject effect_normal;
        private GameObject effect_tail;
        private UISprite medalMaterialIcon;
        private UISprite medalMaterialGrayIcon;
        private GameObject medalKuang;
        private SystemDelegate.IntDelegate callback_;
        private UILabel medalMaterialCount;
        private LSharpBehavior mBehavior;
        private KnapsackItem item_;
        private GameObject parent_;
        private Vector3 originPos_;

        public MedalMaterialItem(LSharpBehavior behavior) {
            this.mBehavior = behavior;
            this.medalMaterialIcon = this.mBehavior.GetSprite("medal_material_icon");
            this.medalMaterialGrayIcon = this.mBehavior.GetSprite("medal_material_icon_gray");
            this.medalKuang = this.mBehavior.GetCtrl("medal_material_icon_kuang");
            this.medalMaterialCount = this.mBehavior.GetLabel("medal_material_count");
            this.effect_normal = this.mBehavior.GetCtrl("xunzhang_effect_trans");
            this.effect_tail = this.mBehavior.GetCtrl("xunzhang_effect_trans_tuowei");
            UIEventListener.Get(this.mBehavior.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClick);
        }

        public static MedalMaterialItem Create(GameObject prefab, GameObject parent, KnapsackItem k, SystemDelegate.IntDelegate callback) {
            GameObject itemObj = UnityEngine.Object.Instantiate(prefab);
            itemObj.SetActive(true);
            NGUIUtility.SetParent(itemObj, parent);
            MedalMaterialItem controllerObj = BaseBehavior.GetControllerObj<MedalMaterialItem>(itemObj);
            controllerObj.Init(k, callback, parent);
            return controllerObj;
        }

        private void Init(KnapsackItem item, SystemDelegate.IntDelegate callback, GameObject parent) {
            this.item_ = item;
            this.callback_ = callback;
            this.parent_ = parent;
            // The parent's position is captured now, at Init time, and it is what OnComplete
            // restores; moving the parent afterwards does not update it.
            this.originPos_ = this.parent_.transform.localPosition;
            this.medalMaterialCount.text = item.GetNum().ToString();
            NGUIUtility.SetAtlas("ornament_icon_atlas", this.medalMaterialIcon.transform, item.GetItemType().ToString());
            NGUIUtility.SetAtlas("ornament_icon_gray_atlas", this.medalMaterialGrayIcon.transform, item.GetItemType().ToString());
            // A zero count shows the grey icon, and the frame is shown in both states.
            this.SetIconState(item.GetNum() > 0);
        }

        private void OnClick(GameObject go) {
            // Owning this type as a piece blocks the callback entirely; otherwise a null callback
            // makes the click do nothing.
            if (MedalManager.GetInstance().GetPieceList().ContainsKey(this.item_.GetItemType())) {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_have_piece_can_not_pillage.ToString()), true);
            } else if (this.callback_ != null) {
                this.callback_(this.item_.GetItemType());
            }
        }

        public void ComposeEffect() {
            this.effect_normal.SetActive(true);
            this.effect_tail.SetActive(true);
            // The 0.6-second tween of this item's own transform ends in PlayAnim, which starts the
            // parent's tween; the item itself is not moved back afterwards.
            HOTween.To(this.mBehavior.transform, 0.6f, new TweenParms().Prop("localPosition", Vector3.zero).OnComplete(new TweenDelegate.TweenCallback(this.PlayAnim)));
        }

        private void OnComplete() {
            this.effect_normal.SetActive(false);
            this.effect_tail.SetActive(false);
            // The parent is hidden before its position is reset, so the jump back to originPos_
            // happens out of view, and the restore lets the slot be shown again where it was.
            this.parent_.SetActive(false);
            this.parent_.transform.localPosition = this.originPos_;
        }

        public void PlayAnim() {
            HOTween.To(this.parent_.transform, 1f, new TweenParms().Prop("localPosition", Vector3.zero).OnComplete(new TweenDelegate.TweenCallback(this.OnComplete)));
        }

        private void SetIconState(bool state) {
            if (state) {
                this.medalMaterialIcon.gameObject.SetActive(true);
                this.medalKuang.SetActive(true);
                this.medalMaterialGrayIcon.gameObject.SetActive(false);
            } else {
                this.medalMaterialIcon.gameObject.SetActive(false);
                this.medalKuang.SetActive(true);
                this.medalMaterialGrayIcon.gameObject.SetActive(true);
            }
        }
    }
}
