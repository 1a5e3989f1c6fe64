/*
 * Draws one skill icon with an optional level label, and a tap on it opens the skill detail panel.
 * Create instantiates the prefab under a parent, puts the icon one depth above the parent's
 * sprite, sets the handbook and click flags and calls RefreshSkill. RefreshSkill sets the level
 * label, binds the click when allowed and starts a coroutine that sets the icon one frame later.
 * The dragon flag is passed on to the detail panel.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Base
{
    public class SkillItemController
    {
        public UILabel lvLabel;
        public UISprite iconSprite;

        private LSharpBehavior mBehavior;
        private BattleSkill mCurSkill;
        private bool isHandBook_;
        /// <summary>
        /// Set only through SetIsDragon; OnSkillDetail passes it on to the detail panel.
        /// </summary>
        private bool isDragon = false;

        /// <summary>
        /// When false, RefreshSkill binds no click, so the icon opens no detail panel.
        /// </summary>
        private bool canShowBook = true;
        
        public SkillItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            lvLabel = mBehavior.GetLabel("lv_label");
            iconSprite = mBehavior.GetSprite("Skill_ItemIcon_Sprite");
        }

        public static SkillItemController Create(GameObject parent, BattleSkill skill, bool isHandBook_ = false, bool canClick = true)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject("PreUISkillItemObj");
            NGUIUtility.SetParent(go, parent);
            SkillItemController controller = BaseBehavior.GetControllerObj<SkillItemController>(go);

            if (parent.GetComponent<UISprite>() != null)
            {
                // One depth above the parent sprite, so the icon draws over it.
                controller.iconSprite.depth = parent.GetComponent<UISprite>().depth + 1;
            }
            controller.isHandBook_ = isHandBook_;
            // Both flags are set before RefreshSkill, because it reads canShowBook at once and the
            // icon coroutine reads isHandBook_.
            controller.canShowBook = canClick;
            controller.RefreshSkill(skill);
            return controller;
        }

        /// <summary>
        /// 是否是龙装
        /// </summary>
        public void SetIsDragon()
        {
            isDragon = true;
        }

        /// <summary>
        /// 隐藏技能等级
        /// </summary>
        public SkillItemController HideLv()
        {
            lvLabel.gameObject.SetActive(false);
            return this;
        }

        public void RefreshSkill(BattleSkill skill)
        {
            mCurSkill = skill;

            if (lvLabel != null)
            {
                // The level shows only for a learned skill whose config allows leveling up.
                if (mCurSkill.IsLearn() && skill.GetSkillConfig().GetHaveLvUp())
                {
                    lvLabel.text = mCurSkill.GetLevel().ToString();
                    lvLabel.gameObject.SetActive(true);
                }
                else
                {
                    lvLabel.gameObject.SetActive(false);
                }
            }

            if (canShowBook)
            {
                UIEventListener.Get(mBehavior.gameObject).onClick = OnSkillDetail;
            }

            // The icon is set by a coroutine, so it changes one frame after this call returns.
            mBehavior.StartCoroutine(RefreshIcon());
        }
        public void RefreshSkill(BattleSkill skill, bool isHandBook)
        {
            isHandBook_ = isHandBook;
            RefreshSkill(skill);
        }

        public void RefreshHideLv()
        {
            lvLabel.gameObject.SetActive(false);
        }

        private IEnumerator RefreshIcon()
        {
            // Waits one frame before setting the icon.
            yield return 0;
            if(isHandBook_)
            {
                // In handbook mode the third argument is always false and the level label is
                // hidden again. Outside handbook mode it is true only for an unlearned skill.
                IconUtility.SetSkillIcons(iconSprite.gameObject, mCurSkill.GetSkillID(), !isHandBook_);
                lvLabel.gameObject.SetActive(false);
            }
            else
            {
                IconUtility.SetSkillIcons(iconSprite.gameObject, mCurSkill.GetSkillID(), !mCurSkill.IsLearn());
            }
        }


        public void SetIconSize(int h , int w)
        {
            iconSprite.height = h;
            iconSprite.width = w;
        }



        public void OnSkillDetail(GameObject obj)
        {
            SkillDetailPanelController.Create(mCurSkill, isHandBook_, isDragon);
        }



        public GameObject GetObj()
        {
            return mBehavior.gameObject;
        }
    }
}
