/*
 * Controls one selectable role icon on the role creation screen. It shows normal and gray sprites
 * and a selection effect for a role id. On click it reports that id through the delegate set by
 * SetRefreshDel. Refresh can instead show a knapsack icon view for an id, and PlayChecked slides
 * the normal icon sideways.
 */
using UnityEngine;
using Holoville.HOTween;
using System;
namespace Base
{
    public class RoleChangeItemController
    {
        const string HERO_ICON_NORMAL_FORMAT = "create_icon_{0}";
        const string HERO_ICON_GRAY_FORMAT = "create_icon_gray_{0}";
        const string CHARACTOR_EFFECT = "SelectIcon_effect_{0}";
        public GameObject normalIconTrans;
        public GameObject grayIconTrans;
        int mId;        
        KnapsackIconView mIconView;
        Vector3 mIconScale;
        SystemDelegate.IntDelegate mRefreshRoleDel;
        public UIToggle mToggle;
        public UIToggledObjects mToggles;
        LSharpBehavior mBehavior;
        /// <summary>
        /// Looks up the SelectIcon and GrayIcon children and the toggle components on the item.
        /// Clicks on the item go to OnChecked.
        /// </summary>
        public RoleChangeItemController(LSharpBehavior behaviour)
        {
            mBehavior = behaviour;

            normalIconTrans = mBehavior.GetCtrl("SelectIcon");
            grayIconTrans = mBehavior.GetCtrl("GrayIcon");
            mToggle = mBehavior.GetComponent<UIToggle>();
            mToggles = mBehavior.gameObject.GetComponent<UIToggledObjects>();
            UIEventListener.Get(mBehavior.gameObject).onClick = OnChecked;
        }


        /// <summary>
        /// Expects the template to carry an LSharpBehavior for this controller, as the role-creation
        /// screen's items do.
        /// </summary>
        public static RoleChangeItemController Create(GameObject preItem, GameObject parent, int iconId)
        {
            // Clones the template under parent and activates it before getting its controller.
            GameObject roleItemObj = NGUITools.AddChild(parent, preItem);
            roleItemObj.SetActive(true);
            RoleChangeItemController ctrl = BaseBehavior.GetControllerObj<RoleChangeItemController>(roleItemObj);
            ctrl.Init(iconId);
            return ctrl;
        }


        /// <summary>
        /// mIconScale is set only here and is used by Refresh, so Init must run first for Refresh
        /// to apply 1.2 by 1.25 with z 0.
        /// </summary>
        public void Init(int iconId)
        {
            mIconScale = new Vector3(1.2f, 1.25f);
            SetRoleIcon(iconId);
            RefreshEffect(iconId);
        }

        //该角色选中后的光环特效
        private void RefreshEffect(int id)
        {
            // The effect asset name is SelectIcon_effect_ followed by the id. If no object is
            // created, the icon has no effect.
            string bgName = String.Format(CHARACTOR_EFFECT, id);
            GameObject bgEffect = AssetBundleLoad.Instance.CreateGameObject(bgName);
            if (bgEffect != null)
            {
                NGUIUtility.SetParent(bgEffect, normalIconTrans);
            }
        }

        private void SetRoleIcon(int iconId)
        {
            // Sprite names follow the id, for example create_icon_2 and create_icon_gray_2 for id
            // 2.
            mId = iconId;
            NGUIUtility.SetSprite(String.Format(HERO_ICON_NORMAL_FORMAT, iconId), normalIconTrans.transform);
            NGUIUtility.SetSprite(String.Format(HERO_ICON_GRAY_FORMAT,iconId), grayIconTrans.transform);
        }

        /// <summary>
        /// Creates the icon view on the first call and reuses it afterwards. It then sizes the view
        /// to 120 by 120 at depth 2.
        /// </summary>
        public void Refresh(int iconId)
        {
            mId = iconId;
            if (mIconView == null)
            {
                mIconView = KnapsackManager.GetInstance().CreateIconBgView(iconId, mBehavior.gameObject,false,false);
            }
            else
            {
                mIconView.Refresh(iconId,false);
            }
            mIconView.RefreshSize(120, 120);
            mIconView.SetDepth(2);
            mIconView.transform.localScale = mIconScale;
        }

        public UIToggle GetToggle()
        {
            return mToggle;
        }

        public UIToggledObjects GetToggles()
        {
            return mToggles;
        }

        public void SetRefreshDel(SystemDelegate.IntDelegate del)
        {
            mRefreshRoleDel = del;
        }

        /// <summary>
        /// Does nothing until SetRefreshDel has been called. On the role creation screen the
        /// delegate is RefreshRoleInfo.
        /// </summary>
        public void OnChecked(GameObject go)
        {
            if (mRefreshRoleDel != null)
            {
                mRefreshRoleDel(mId);
            }
        }


        /// <summary>
        /// Places the icon at x -48 and tweens it to x -18 over 0.5 seconds, keeping y and z.
        /// </summary>
        public void PlayChecked()
        {
            var tempPos = normalIconTrans.transform.localPosition;
            tempPos.x = -48;
            normalIconTrans.transform.localPosition = tempPos;
            Vector3 vec = tempPos;
            vec.x += 30;
            HOTween.To(normalIconTrans.transform, 0.5f, "localPosition", vec);
        }

        public int id
        {
            get
            {
                return mId;
            }
        }

    }
}
