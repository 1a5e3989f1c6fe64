/*
 * Drives one row of a material navigation list. RefreshData loads the navigation step config for a
 * path id and picks a text layout from the step id and its story config. It also shows whether the
 * step's guide condition is met; the button's collider is enabled only in that case, and a click
 * starts navigation to the stored step. HideMe hides the row so that a list can reuse it.
 */
using UnityEngine;
using Base;

namespace Base
{
    public class MatNavItemController
    {
        private const string MAT_NAV_ITEM_PATH = "mat_nav_item";

        /// <summary>
        /// Chosen by JudgeNavType: normal for non-story steps, and for story steps by the story
        /// config's type, 1 for normalStory and 2 for diffcultStory.
        /// </summary>
        private enum NavType
        {
            normal,
            normalStory,
            diffcultStory
        }

        public UITable textTable;
        public UILabel navName;

        public GameObject navStoryObj;
        public UILabel storyTitle;
        public UILabel storyName;

        public GameObject canNavSign;
        public GameObject cannotNavSign;
        public GameObject navBtn;

        private NavType mType;
        private LSharpBehavior mBehavior;
        /// <summary>
        /// Set by RefreshData and read by RefreshLockInfo, RefreshText and OnNav, so RefreshData
        /// has to run first.
        /// </summary>
        private NavigationStepData mStepData;

        public MatNavItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListererEvent();
        }


        private void InitModel()
        {
            textTable = mBehavior.GetTabel("mat_nav_label_obj");
            navName = mBehavior.GetLabel("mat_nav_path_type");

            navStoryObj = mBehavior.GetCtrl("mat_nav_path_story_title");
            storyTitle = mBehavior.GetLabel("mat_nav_path_story_title");
            storyName = mBehavior.GetLabel("mat_nav_path_story_name");

            canNavSign = mBehavior.GetCtrl("mat_nav_can_go_btn_sprite");
            cannotNavSign = mBehavior.GetCtrl("mat_nav_can_not_go_sprite");
            navBtn = mBehavior.GetCtrl("mat_nav_get_go_btn");
        }

        private void ListererEvent()
        {
            UIEventListener.Get(navBtn).onClick = OnNav;
        }

        public static MatNavItemController Create(GameObject parent)
        {
            GameObject navObj = AssetBundleLoad.Instance.CreateGameObject(MAT_NAV_ITEM_PATH);
            NGUIUtility.SetParentToIdentity(navObj, parent);
            navObj.SetActive(true);
            MatNavItemController controller = BaseBehavior.GetControllerObj<MatNavItemController>(navObj);
            return controller;
        }
        
        public void HideMe()
        {
            mBehavior.gameObject.SetActive(false);
        }

        /// <summary>
        /// The row's GameObject is renamed to the path id, e.g. "205", and shown again in case
        /// HideMe hid it earlier.
        /// </summary>
        public void RefreshData(int pathId)
        {
            mBehavior.gameObject.SetActive(true);
            mBehavior.gameObject.name = pathId.ToString();
            mStepData = NavigationDataManager.instance.GetNavPathConfig(pathId);
            RefreshText();
            RefreshLockInfo();
        }

        public void RefreshLockInfo()
        {
            // When the condition is not met the collider is disabled, so the button takes no
            // clicks and OnNav is not reached.
            bool isFinish = GuideCondition.IsFulfil(mStepData.conditionConfig);

            cannotNavSign.SetActive(!isFinish);
            canNavSign.SetActive(isFinish);
            navBtn.GetComponent<BoxCollider>().enabled = isFinish;
        }

        private void OnNav(GameObject go)
        {
            NavigationDataManager.instance.StartNav(mStepData);
        }
        
        public void RefreshText()
        {
            JudgeNavType();
            switch (mType)
            {
                case NavType.normal:
                    RefreshNormalText();
                    break;
                case NavType.normalStory:
                    RefreshNormalStoryText();
                    break;
                case NavType.diffcultStory:
                    RefreshDiffcultStoryText();
                    break;
            }
        }

        private void RefreshNormalText()
        {
            navStoryObj.SetActive(false);
            navName.text = LanguageManager.GetInstance().GetText(mStepData.pathDesc);
        }

        private void RefreshNormalStoryText()
        {
            navStoryObj.SetActive(true);
            navName.text = LanguageManager.GetInstance().GetText("storyUI_normal_btn_label") + LanguageManager.GetInstance().GetText("ChapterPanel_title");
            RefreshStoryText();
        }

        private void RefreshDiffcultStoryText()
        {
            navStoryObj.SetActive(true);
            navName.text = LanguageManager.GetInstance().GetText("storyUI_difficulty_btn_label") + LanguageManager.GetInstance().GetText("ChapterPanel_title");
            RefreshStoryText();
        }

        private void RefreshStoryText()
        {
            // Looked up by the step id. With no config the story block is hidden and the navName
            // text set by the caller remains.
            StoryUIConfig config = StoryUIManager.GetInstance().GetConfig(mStepData.id, true);
            if (config == null)
            {
                navStoryObj.SetActive(false);
                return;
            }

            storyTitle.text = StoryUIManager.GetInstance().GetStoryChapterConfig(config.GetChapterId()).GetChapterName();
            storyName.text = LanguageManager.GetInstance().GetText(config.GetName());
            // Repositions the table after the label texts change.
            textTable.Reposition();
        }

        private void JudgeNavType()
        {
            // For a story step whose config is missing or has a type other than 1 or 2, mType is
            // left as it was after the previous refresh. On a new item that is normal, the enum's
            // zero value.
            if (IsStoryNav())
            {
                if (IsNormalStory())
                    mType = NavType.normalStory;
                if (IsDiffcultStory())
                    mType = NavType.diffcultStory;
            }
            else
            {
                mType = NavType.normal;
            }
        }

        /// <summary>
        /// Story steps have ids from 101 to 9999; e.g. 205 is a story step, while 100 and 10000 are
        /// not.
        /// </summary>
        private bool IsStoryNav()
        {
            return mStepData.id > 100 && mStepData.id < 10000;
        }

        /// <summary>
        /// A missing story config counts as neither story type, as in RefreshStoryText.
        /// </summary>
        private bool IsNormalStory()
        {
            StoryUIConfig config = StoryUIManager.GetInstance().GetConfig(mStepData.id, true);
            return config != null && config.GetStoryType() == 1;
        }

        private bool IsDiffcultStory()
        {
            StoryUIConfig config = StoryUIManager.GetInstance().GetConfig(mStepData.id, true);
            return config != null && config.GetStoryType() == 2;
        }
    }
}
