/*
 * Builds one row of an item-source list. Given a navigation id and step data, it shows either a
 * story stage (a chapter-stage label with a normal or hard type) or a plain text description, then
 * a go or not-permitted state taken from the step's condition. Create instantiates the row under a
 * parent and calls Init. The constructor has already looked up the row's labels and wired the
 * click and broadcast listeners. A click starts navigation with the step data and then ignores
 * further clicks for two seconds, or until the "eidolon_info_click_created_prefab" broadcast
 * reopens them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
namespace Base
{
    public class EidolonRuneMatGetItemController
    {
        /// <summary>
        /// These values match what the story config's GetStoryType returns; any other value falls
        /// to the switch's default and leaves the type label unchanged.
        /// </summary>
        private enum StoryType
        {
            normal = 1,
            difficulty = 2,
        }


        public UILabel matPathLabel_;
        public UILabel matPathType_;
        public GameObject canGoSprite_;
        public GameObject notGoSprite_;
        public GameObject getLabelObj_;
        public UILabel getGoBtnText_;
        public GameObject getGoBtn_;
        /// <summary>
        /// The step data passed to Init; it supplies the description text, the condition checked in
        /// Init and the target handed to navigation on click.
        /// </summary>
        private NavigationStepData itemPathdata_;
        private StoryUIConfig storyConfig_;

        public UILabel pathDesc_;

        GetPathPanelController parentCtl_ = null;

        int navId;
        bool isStory = false;

        /// <summary>
        /// Instantiates preItem as an active child of parent; parentCtl_ is assigned before Init,
        /// so it is already set while the row is being filled.
        /// </summary>
        static public EidolonRuneMatGetItemController Create(GameObject parent, GameObject preItem, int id, NavigationStepData itemPathdata, GetPathPanelController parentCtl = null)
        {
            GameObject cell = NGUITools.AddChild(parent, preItem);
            cell.SetActive(true);

            EidolonRuneMatGetItemController ctl = BaseBehavior.GetControllerObj<EidolonRuneMatGetItemController>(cell);
            ctl.parentCtl_ = parentCtl;

            ctl.Init(id, itemPathdata);
            return ctl;
        }

        public GameObject GetObj()
        {
            return behavior_.gameObject;
        }

        LSharpBehavior behavior_;
        /// <summary>
        /// Runs InitStart at once, so the label and object fields are ready before Create calls
        /// Init.
        /// </summary>
        public EidolonRuneMatGetItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        private void InitStart()
        {
            matPathLabel_ = behavior_.GetLabel("eidolon_get_path_chapter_title");
            matPathType_ = behavior_.GetLabel("eidolon_get_path_type");
            getGoBtnText_ = behavior_.GetLabel("eidolon_info_get_label");
            canGoSprite_ = behavior_.GetCtrl("eidolon_can_go_btn_sprite");
            notGoSprite_ = behavior_.GetCtrl("eidolon_can_not_go_sprite");
            pathDesc_ = behavior_.GetLabel("get_path_not_story_label");
            getLabelObj_ = behavior_.GetCtrl("eidolon_info_get_label_obj");

            // The click handler sits on the row's root object, so a tap anywhere on the row, not
            // only on the button, reaches OnGetGo.
            UIEventListener.Get(behavior_.gameObject).onClick = OnGetGo;
            EventNotificationCenter.GetInstance().AddListener("eidolon_info_click_created_prefab", SetClick);
        }

        /// <summary>
        /// Pairs with the AddListener in InitStart and has to be called when the row goes away.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("eidolon_info_click_created_prefab", SetClick);
        }
        private void Init(int guildId, NavigationStepData itemPathdata)
        {
            itemPathdata_ = itemPathdata;
            navId = guildId;
            // Ids from 101 to 9999 are story stages and ids above 10000 use the step's text
            // description; an id of exactly 10000, or 100 and below, takes neither branch and only
            // gets the condition state below.
            if (guildId > 100 && guildId < 10000)
            {
                isStory = true;
                pathDesc_.gameObject.SetActive(false);
                getLabelObj_.SetActive(true);

                storyConfig_ = StoryUIManager.GetInstance().GetConfig(guildId, true);
                if (storyConfig_ == null)
                {
                    // A story id with no config hides the whole row and returns before the
                    // condition check.
                    behavior_.gameObject.SetActive(false);
                    return;
                }
                string chapterName = StoryUIManager.GetInstance().GetStoryChapterConfig(storyConfig_.GetChapterId()).GetChapterName();
                string chapterNameHead = string.Empty;
                foreach (char c in chapterName)
                {
                    chapterNameHead += c;
                    if (c == ' ')
                        break;
                }

                // The label reads as chapter and stage: for example, chapter 3, stage 5 gives
                // "3-5" followed by the localized stage name.
                string matPath = storyConfig_.GetChapterId().ToString() + "-" + storyConfig_.GetLittleLevelId().ToString();
                matPathLabel_.text = matPath + " " + LanguageManager.GetInstance().GetText(storyConfig_.GetName());
                string storyIdStr = storyConfig_.GetStoryId().ToString();
                // Ids of three digits or fewer get a single leading zero, so 305 becomes "0305",
                // while 42 becomes only "042".
                if (storyIdStr.Length <= 3)
                    storyIdStr = "0" + storyIdStr;
                StoryType type = (StoryType)storyConfig_.GetStoryType();
                switch (type)
                {
                    case StoryType.normal:
                        matPathType_.text = string.Format(LanguageManager.GetInstance().GetText("get_path_story_normal"));
                        behavior_.gameObject.name = "b" + storyIdStr;
                        if (StoryUIManager.GetInstance().HasUnlockStory(storyConfig_.GetStoryId()))
                        {
                            // An unlocked stage is renamed from the complement of its id: story id
                            // 1203 gives 10000 - 1203 = 8797, formatted to four digits, so the
                            // name becomes "b008797" instead of "b1203".
                            behavior_.gameObject.name = "b00" + string.Format("{0:0000}", 10000 - storyConfig_.GetStoryId());
                        }
                        break;
                    case StoryType.difficulty:
                        matPathType_.text = string.Format(LanguageManager.GetInstance().GetText("get_path_story_difficul"));
                        behavior_.gameObject.name = "c" + storyIdStr;
                        if (StoryUIManager.GetInstance().HasUnlockStory(storyConfig_.GetStoryId()))
                        {
                            behavior_.gameObject.name = "c00" + string.Format("{0:0000}", 10000 - storyConfig_.GetStoryId());
                        }
                        break;
                    default: break;
                }

            }
            else if (guildId > 10000)
            {
                pathDesc_.gameObject.SetActive(true);
                getLabelObj_.SetActive(false);
                pathDesc_.text = LanguageManager.GetInstance().GetText(itemPathdata_.pathDesc);
                // Every non-story row is named "a", unlike the "b" and "c" prefixes of story rows.
                behavior_.gameObject.name = "a";
            }
            // Runs after both branches; the condition changes only the button text and which of
            // the two sprites shows, not whether a click starts navigation.
            if (!GuideCondition.IsFulfil(itemPathdata_.conditionConfig))
            {
                getGoBtnText_.text = LanguageManager.GetInstance().GetText("eidolon_mat_get_permit_label");
                notGoSprite_.SetActive(true);
                canGoSprite_.SetActive(false);
            }
            else
            {
                getGoBtnText_.text = LanguageManager.GetInstance().GetText("achieve_item_departureTo_label");
                canGoSprite_.SetActive(true);
                notGoSprite_.SetActive(false);
            }
        }

        /// <summary>
        /// Starts true, so the first click always navigates.
        /// </summary>
        bool mIsClick = true;
        void OnGetGo(GameObject go)
        {
            // While mIsClick is false, further clicks are ignored, so repeated taps during the
            // wait start navigation only once.
            if (mIsClick == true)
                behavior_.StartCoroutine(IsClickContinueClick());
        }

        void SetClick()
        {
            mIsClick = true;
        }
        /// <summary>
        /// Clears the flag before starting navigation and restores it after 2 seconds; the
        /// broadcast registered in InitStart can restore it sooner.
        /// </summary>
        IEnumerator IsClickContinueClick()
        {
            mIsClick = false;
            NavigationDataManager.instance.StartNav(itemPathdata_);
            yield return new WaitForSeconds(2.0f);
            SetClick();
        }
    }
}
