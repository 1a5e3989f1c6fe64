/*
 * Builds the trials page by spawning six cards from a hidden template, one per frame, each bound
 * to a navigation id from mIdList and given its index. Each card loads its icons in turn. When the
 * card at index 5 finishes, it calls DoAlphaTrans, which tweens the alpha of every icon panel
 * registered in multiPanel. GuidePause readiness is set false at construction and set true three
 * frames after the last card exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

namespace Base
{
    public class TrialsController
    {
        private GameObject mParentObj;
        private UIGrid itemGrid;
        private GameObject mItemObj;
        private GameObject mGuideObl;
        private UILabel mTitleLabel;
        private UIComponent mRoot;
        private LSharpBehavior mBehavior;
        /// <summary>
        /// Number of cards spawned; it indexes mIdList, so it can't exceed that array's six
        /// entries.
        /// </summary>
        public const int mCreateItemCount = 6;
        private UIPanel mScrollView;
        private GameObject mShadowItem;

        private List<TrialsItemController> itemList = new List<TrialsItemController>();
        /// <summary>
        /// Index of the last card whose icons have finished loading; starting at -1 lets card 0 go
        /// first.
        /// </summary>
        public int currentInitProcess = -1;
        /// <summary>
        /// Set once every card object exists; after that, cards no longer wait for their turn to
        /// load icons.
        /// </summary>
        public bool isInit = false;
        public MultiPanelOperate multiPanel = new MultiPanelOperate();

        /// <summary>
        /// Groups panels so that one tweened alpha value is written to all of them at once.
        /// </summary>
        public class MultiPanelOperate
        {
            private float mAlpha;
            private List<UIPanel> panelList = new List<UIPanel>();

            public MultiPanelOperate()
            {
            }

            public float alpha
            {
                get { return mAlpha; }
                // Setting alpha pushes the value to every registered panel, which lets HOTween
                // animate them all through a single property.
                set { mAlpha = value; foreach (var panel in panelList){ panel.alpha = value; } }
            }

            public void AddPanel(UIPanel panel)
            {
                panelList.Add(panel);
            }

        }

        /// <summary>
        /// Card order on the page; position i here becomes the card's index.
        /// </summary>
        private int[] mIdList = new int[]{
            TrialsItemController.HEROSTORY_PATH_ID, 
            TrialsItemController.MEDAL_PATH_ID,
            TrialsItemController.DARKCAVE_PATH_ID,
            TrialsItemController.WORLDBOSS_PATH_ID,
            TrialsItemController.SHADOW_PATH_ID,
            TrialsItemController.EIDOLONTRIALS_PATH_ID
        };

        public TrialsController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            GuidePause.SetReady(mBehavior.gameObject, false);
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mParentObj = mBehavior.GetCtrl("Grid");
            itemGrid = mParentObj.GetComponent<UIGrid>();
            mItemObj = mBehavior.GetCtrl("item_obj");
            mGuideObl = mBehavior.GetCtrl("guideObj");
            mScrollView = mBehavior.GetCtrl("Scroll View").GetComponent<UIPanel>();
            // The template stays hidden, and only its clones are shown.
            mItemObj.SetActive(false);
            mTitleLabel = mBehavior.GetLabel("trials_title_label");
            mTitleLabel.text = LanguageManager.GetInstance().GetText("nav_page_10036");
            // The listener is keyed by this object's instance id.
            mRoot.AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());
            UIEventListener.Get(mGuideObl).onClick = OnClickGuideObj;
            Init();
        }

        public void Init()
        {
            mBehavior.StartCoroutine(CreateItem());
        }

        private IEnumerator WaitGuidePause()
        {
            yield return 1;
            yield return 1;
            yield return 1;
            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        private void OnResume(GameObject go)
        {
            SetItemEffectState(true);
        }

        /// <summary>
        /// Passes the shadow card to BJUtility.DragToShow; the field is set only when that card is
        /// created, so it is null before then.
        /// </summary>
        private void OnClickGuideObj(GameObject go)
        {
            BJUtility.DragToShow(mShadowItem);
        }

        public void SetItemEffectState(bool isShow)
        {
            foreach (var item in itemList)
            {
                item.SetEffectState(isShow);
            }
            // After the effects are re-enabled, TrialsManager refreshes the notification tip.
            TrialsManager.GetInstance().SetNotifTip();
        }

        private IEnumerator CreateItem()
        {
            for (int i = 0; i < mCreateItemCount; i++)
            {
                GameObject go = NGUITools.AddChild(mParentObj, mItemObj);
                go.SetActive(true);
                TrialsItemController item = BaseBehavior.GetControllerObj<TrialsItemController>(go);
                item.Init(go, mIdList[i], i, this);
                itemList.Add(item);
                if (mIdList[i] == TrialsItemController.SHADOW_PATH_ID)
                {
                    mShadowItem = go;
                }
                // Each clone is shifted right by cellWidth times its index, so the third card (i =
                // 2) moves two cell widths.
                go.transform.localPosition += new Vector3(itemGrid.cellWidth * i, 0, 0);
                // Creating one card per frame spreads the work over several frames.
                yield return 1;
            }
            isInit = true;
            yield return 1;
            yield return 1;
            yield return 1;
            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        public void OnExit(GameObject go)
        {
        }

        public void DoAlphaTrans()
        {
            // Tweens multiPanel.alpha to 1 over one second.
            HOTween.To(multiPanel, 1, new TweenParms().Prop("alpha", 1f)).Play();
        }
    }
}
