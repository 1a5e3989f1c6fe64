/*
 * Builds and animates the collapsible block that lists story sources inside the obtain-path grid.
 * Create clones the prefab under the outer grid, hands it the step data and calls Init. Init
 * creates one row per entry, sizes the background and container from the active row count and the
 * space left in the outer scroll view, and stores the leftover space as offset. Clicking the block
 * toggles it. Opening may spring the outer scroll view so the block fits, then tweens the
 * content's vertical scale and the background alpha up; closing tweens both down and resets the
 * scroll views.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using ICSharpCode.SharpZipLib.Zip;
using ResInfo = System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Collections.Generic.Dictionary<System.IO.FileInfo, long>>>;
using Holoville.HOTween;
using Holoville.HOTween.Core;
namespace Base
{
    public class WarehouseItemGetStoryPathController
    {
        public Action<float> StoryGetPathCtl;
        
        public WarehouseItemGetStoryPathController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            getStoryItem_ = mBehavior.GetCtrl("get_story_path_item_obj");
            mStoryPathParent = mBehavior.GetCtrl("story_path_parent_grid");
            mStoryPathContent = mBehavior.GetCtrl("StoryPathContentBg");
            mStoryPathContainer = mBehavior.GetCtrl("StoryPathContainer");
            mStoryPathScrollView = mBehavior.GetCtrl("StoryPathScrollView");
            mBg = mBehavior.GetSprite("StoryPathBg");
            // The outer scroll view is taken as the grandparent of this block, so the block must
            // sit under a grid that sits directly under that scroll view.
            mOuterScrollView = mBehavior.transform.parent.parent.GetComponent<UIScrollView>();
            UIEventListener.Get(mBehavior.gameObject).onClick = OnShowStoryPath;
            isShowStoryPath = false;
        }

        public static WarehouseItemGetStoryPathController Create(GameObject parent, GameObject preItem, Dictionary<int, NavigationStepData> itemPathdata)
        {
            GameObject newObj = NGUITools.AddChild(parent, preItem);
            newObj.name = "story_path";
            newObj.SetActive(true);
            WarehouseItemGetStoryPathController comp = BaseBehavior.GetControllerObj<WarehouseItemGetStoryPathController>(newObj);
            comp.mStoryPathdata = itemPathdata;
            comp.mParent = parent;
            comp.Init();

            return comp;
        }

        void Init()
        {
            int totalChildNum = 0;

            // A Y scale of 0 keeps the list collapsed until the first click opens it.
            mStoryPathContent.transform.localScale = new Vector3(1f,0f,1f);
            foreach (KeyValuePair<int, NavigationStepData> path in mStoryPathdata)
            {
                EidolonRuneMatGetItemController pathGetItem = EidolonRuneMatGetItemController.Create(mStoryPathParent, getStoryItem_, path.Key, path.Value, null);

                
                // Only rows that end up active in the hierarchy count toward the height.
                if (pathGetItem.GetObj().activeInHierarchy)
                {
                    totalChildNum++;
                }
  
            }
            height = mStoryPathParent.GetComponent<UIGrid>().cellHeight * totalChildNum;
            // Counts every child of the outer grid, including this block, since Create adds it
            // before calling Init.
            float mOrgPathObjBottomHeight = mParent.GetComponent<UIGrid>().cellHeight * mParent.GetComponent<UIGrid>().GetChildList().Count;
            float mViewSizeHeight = mOuterScrollView.gameObject.GetComponent<UIPanel>().GetViewSize().y - mOrgPathObjBottomHeight;
            if (mViewSizeHeight < 0)
            {
                mViewSizeHeight = 0;
            }
            // The list area is capped at 552 however many rows there are.
            if (height > 552f)
            {
                height = 552f;
            }
            // Example: a cell height of 100 with 3 active rows gives 300. An outer cell height of
            // 120 with 4 children uses 480, so a view 1000 tall leaves 520 and offset is 220. That
            // makes the background 636 and the container 512. A negative offset means the block
            // does not fit below the rows.
            offset = mViewSizeHeight - height;

            mBg.height = (int)height + 116;
            mStoryPathContainer.GetComponent<UIWidget>().height = (int)height - 8;
            if (offset > 0)
            {
                mStoryPathContainer.GetComponent<UIWidget>().height +=(int) offset;
                mBg.height += (int)offset;
            }
        }

        void OnShowStoryPath(GameObject go)
        {
            // Each click flips between open and closed, so the state follows the parity of the
            // click count.
            isShowStoryPath = !isShowStoryPath;
            
            if (isShowStoryPath)
            {
                setStoryPathObjPos();
                var tween = HOTween.To(mStoryPathContent.transform, 0.5f, new TweenParms()
                    .Prop("localScale", Vector3.one));
                tween.Play();
                var bgTween = HOTween.To(mBg, 0.5f,new TweenParms().Prop("color", new Color(1f,1f,1f,1f)));
                bgTween.Play();
            }
            else
            {
                mStoryPathScrollView.GetComponent<UIScrollView>().ResetPosition();
                HOTween.To(mStoryPathContent.transform, 0.5f, new TweenParms()
                .Prop("localScale", new Vector3(1f,0f,1f))
                .OnComplete(() =>
                   {
                       // The outer scroll is reset only after the collapse finishes, and only when
                       // it holds more than one child.
                       if (mOuterScrollView.transform.childCount > 1)
                       {
                           mOuterScrollView.ResetPosition();
                       }
                       
                   }));
                var bgTween = HOTween.To(mBg, 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)));
                bgTween.Play();
            }
        }

        void setStoryPathObjPos()
        {
            // Runs only when the block is taller than the space left. The target lifts the outer
            // view by -offset, so an offset of -150 moves it up 150 units. A SpringPanel is added
            // first if the object has none.
            if (offset<0)
            {
                SpringPanel springPanel = mOuterScrollView.gameObject.GetComponent<SpringPanel>();
                if (null == springPanel)
                {
                    springPanel = mOuterScrollView.gameObject.AddComponent<SpringPanel>();
                }
                springPanel.target = new Vector3(0f, mOuterScrollView.transform.localPosition.y - offset, 0f);
                springPanel.strength = 100f;
                springPanel.enabled = true;

            }

            
        }



        private LSharpBehavior mBehavior;
        private GameObject getStoryItem_;
        private GameObject mStoryPathParent;
        private Dictionary<int, NavigationStepData> mStoryPathdata=new Dictionary<int, NavigationStepData>() ;
        private GameObject mStoryPathContent;
        private GameObject mStoryPathContainer;
        private GameObject mStoryPathScrollView;
        private GameObject mParent;
        private UISprite mBg;
        private bool isShowStoryPath;
        private UIScrollView mOuterScrollView;
        private float height;
        private float offset;
    }
}
