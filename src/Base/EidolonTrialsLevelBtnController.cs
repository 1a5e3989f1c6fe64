/*
 * Create clones the prefab under a parent, activates the clone, fetches its controller and stores
 * the level limit and index. The owning card then registers its handler with SetCallBackDele. Each
 * click is checked against the hero's level before anything is forwarded.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// One difficulty button of a trials card. It is locked below its level limit and otherwise
    /// passes its difficulty (index + 1) to the card.
    /// </summary>
    public class EidolonTrialsLevelBtnController
    {
        private LSharpBehavior mBehavior;
        private UILabel mLevelLabel;
        private int mLevelLimit;
        private int mIndex;
        private SystemDelegate.IntDelegate mCallBack;

        public EidolonTrialsLevelBtnController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mLevelLabel = mBehavior.GetLabel("level_limit_label");
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClick;
        }

        public static EidolonTrialsLevelBtnController Create(GameObject parent, GameObject prefab, int levelLimit, int index)
        {
            var go = NGUITools.AddChild(parent, prefab);
            go.SetActive(true);
            var controller = BaseBehavior.GetControllerObj<EidolonTrialsLevelBtnController>(go);
            controller.Init(levelLimit, index);
            return controller;
        }

        public void SetCallBackDele(SystemDelegate.IntDelegate callBack)
        {
            mCallBack = callBack;
        }

        private void Init(int levelLimit, int index)
        {
            mLevelLimit = levelLimit;
            mIndex = index;
            if (mLevelLabel != null)
            {
                // The label shows the same formatted limit text that the click tip uses.
                mLevelLabel.text = string.Format(LanguageManager.GetInstance().GetText("story_level_limit_text"), mLevelLimit);
            }
        }

        private void OnClick(GameObject go)
        {
            // Compares against the hero's current level at click time, so a button created while
            // locked unlocks without being rebuilt; for example, with limit 30 a level 29 hero
            // gets the tip and a level 30 hero passes on.
            if (HeroManager.GetInstance().GetLevel() < mLevelLimit)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(
                    string.Format(LanguageManager.GetInstance().GetText("story_level_limit_text"), mLevelLimit), true);
                return;
            }
            if (mCallBack != null)
            {
                // The zero-based index becomes a one-based difficulty, so index 0 sends 1.
                mCallBack(mIndex + 1);
            }
        }
    }
}
