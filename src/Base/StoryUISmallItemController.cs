/*
 * Drives one small story stage node. Create switches the prefab on just long enough to clone it
 * under the parent, gets the controller, and then Init copies the config and flags from
 * StoryUISmallItemContent. SetIsOpen shows either the click node or the hide node according to
 * isCanOpen. Clicks on the click node pass through CheckCanClick, which compares the stage id with
 * the manager's open and unlock ids. Allowed clicks invoke the single registered callback with the
 * item's root, and refused clicks show a tip. SetSelect attaches or removes a highlight effect
 * under the click node.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace Base
{
    public class StoryUISmallItemController
    {
        protected LSharpBehavior mBehavior;
        protected GameObject mGameObject;
        /// <summary>
        /// mIsOpen is stored by Init but not read in this class; only mIsCanOpen drives the
        /// display.
        /// </summary>
        protected bool mIsOpen;
        protected bool mIsCanOpen;
        protected StoryUISmallConfig mConfig;
        private  GameObject effectObj;
        private GameObject curItemeEffect;

        //可以点击时显示
        protected GameObject mStorySmallNodeClick;

        //不能点击时显示
        protected GameObject mStorySmallNodeHide;
        protected SystemDelegate.GoDelegate clickSmallItemCallback;
        
        public StoryUISmallItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mGameObject = mBehavior.gameObject;

            mStorySmallNodeClick = mBehavior.GetCtrl("story_small_node_click");
            mStorySmallNodeHide = mBehavior.GetCtrl("story_small_node_hide");
            // The listener sits on the click node only, so the hide node gets no click handling.
            UIEventListener.Get(mStorySmallNodeClick).onClick = OnClickSmallItem;
        }
        
        public static StoryUISmallItemController Create(StoryUISmallItemContent itemContent)
        {
            // The clone takes the prefab's active state, so the prefab is switched on first and
            // switched off again after cloning.
            itemContent.prefab.SetActive(true);

            GameObject levelItemElement = NGUITools.AddChild(itemContent.parent,
                itemContent.prefab);
            StoryUISmallItemController controller = BaseBehavior.GetControllerObj<StoryUISmallItemController>(levelItemElement);

            itemContent.prefab.SetActive(false);

            controller.Init(itemContent);

            return controller;
        }

        public void Init(StoryUISmallItemContent itemContent)
        {
            mConfig = itemContent.config;
            mIsOpen = itemContent.isOpen;
            mIsCanOpen = itemContent.isCanOpen;
            SetIsOpen();
        }

        protected void SetIsOpen()
        {
            if (mIsCanOpen)
            {
                mStorySmallNodeClick.SetActive(true);
                mStorySmallNodeHide.SetActive(false);
            }
            else
            {
                mStorySmallNodeClick.SetActive(false);
                mStorySmallNodeHide.SetActive(true);
            }
        }

        public void AddClickSmallItemDel(SystemDelegate.GoDelegate callback)
        {
            // Assigning replaces any earlier callback, so only one is ever kept.
            clickSmallItemCallback = callback;
        }

        public void OnClickSmallItem(GameObject go)
        {
            if (CheckCanClick() && clickSmallItemCallback != null)
            {
                clickSmallItemCallback(mGameObject);
            }
        }

        protected bool CheckCanClick()
        {
            // A click is allowed when the stage id is at least the open id and the open id differs
            // from the unlock id. For example, with open 1005 and unlock 1008, stage 1006 passes
            // and stage 1003 is refused. When the open and unlock ids are equal, every stage is
            // refused.
            bool canClick = ((mConfig.GetStoryId() >= StoryUIManager.GetInstance().GetOpenSmallStoryId()) && !(StoryUIManager.GetInstance().GetOpenSmallStoryId() == StoryUIManager.GetInstance().GetUnLockSmallStoryId()));

            if (!canClick)
            {
                ShowTip();
            }

           
            return canClick;
        }

        protected void ShowTip()
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("not_play_small_story"), true);
        }

        public StoryUISmallConfig GetConfig()
        {
            return mConfig;
        }

        public void SetSelect(bool flag)
        {
            if (flag)
            {
                // A new effect is created on each true call, and curItemeEffect keeps only the
                // most recent one. Its render queue is tied to the click node's widget.
                curItemeEffect = AssetBundleLoad.Instance.CreateGameObject("story_node_effect");
                WidgetRenderQueueModifier.AddIfNull(curItemeEffect, mStorySmallNodeClick.GetComponent<UIWidget>(), 19);
                curItemeEffect.transform.SetParent(mStorySmallNodeClick.transform);
                curItemeEffect.transform.localPosition = Vector3.zero;
                curItemeEffect.transform.localScale = Vector3.one;
            }
            else
            {
                // Destroy only removes the latest effect, and the field still holds the destroyed
                // reference afterwards.
                if (curItemeEffect != null)
                {
                    GameObject.Destroy(curItemeEffect);
                }
            }
        }
        
    }
}
