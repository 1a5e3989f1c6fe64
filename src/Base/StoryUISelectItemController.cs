/*
 * Drives one chapter entry in the story chapter selector. Create clones a prefab under a parent
 * and gets its controller; the constructor runs InitModel, which caches widgets, hides the state
 * roots and registers the click handler. Init only stores the chapter id, type, flags and owning
 * StoryUIController, and nothing is drawn until the public Refresh stores them again and calls the
 * private Refresh. The private Refresh picks open or locked visuals from the unlock flag and
 * whether this is the last shown chapter, then sets the selection marker, red dot, icons and
 * labels. Each visual exists in two parallel widget sets, the second named with a No suffix, and
 * every step writes both sets.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace Base
{
    public  class StoryUISelectItemController
    {
        private LSharpBehavior mBehavior;

        /// <summary>
        /// OnThisItem calls back into this controller, so Init or Refresh must set it before the
        /// item is clicked.
        /// </summary>
        private StoryUIController storyUIController;
        /// <summary>
        /// mLevel is not read or written anywhere in this class.
        /// </summary>
        private int mLevel;
        // 镜头
        private UISprite mStoryUiSelectItemIcon;
        private UISprite mStoryUiSelectItemGrayIcon;
        private UISprite mStoryUiSelectItemIdIcon;
        private UISprite mStoryUiSelectItemBg;
        private UILabel mStoryUiSelectItemNameUp;
        private UILabel mStoryUiSelectItemNameDown;
        private UILabel mStoryUiSelectItemNameUpTwo;
        private UILabel mStoryUiSelectItemNameDownTwo;
        private UILabel mStoryUiSelectItemNameUpThree;
        private UILabel mStoryUiSelectItemNameDownThree;
        // 非镜头
        private UISprite mStoryUiSelectItemIconNo;
        private UISprite mStoryUiSelectItemGrayIconNo;
        private UISprite mStoryUiSelectItemIdIconNo;
        private UISprite mStoryUiSelectItemBgNo;
        private UILabel mStoryUiSelectItemNameUpNo;
        private UILabel mStoryUiSelectItemNameDownNo;
        private UILabel mStoryUiSelectItemNameUpTwoNo;
        private UILabel mStoryUiSelectItemNameDownTwoNo;
        private UILabel mStoryUiSelectItemNameUpThreeNo;
        private UILabel mStoryUiSelectItemNameDownThreeNo;
        private GameObject mStoryUiSelectItemSelectNo;

        private GameObject mStoryUiSelectItemSelect;
        //红点
        private GameObject mStoryUiSelectItemItfRed;

        private GameObject mStoryUiSelectItemOpen;
        private GameObject mStoryUiSelectItemNoOpen;

        private bool mIsUnlock;
        private bool mIsTip;
        private int mCurChapterId;
        /// <summary>
        /// Compared with StoryUIWindow.WndType values to pick the icon. It is also passed as mType
        /// == 1 to GetLastShowChapterId.
        /// </summary>
        private int mType;
        private bool mIsSelect;

        /// <summary>
        /// The widget lookups need only the behaviour, so they run before any chapter data arrives.
        /// </summary>
        public StoryUISelectItemController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
            InitModel();
        }
        public GameObject GetBehavior()
        {
            return mBehavior.gameObject;
        }
        /// <summary>
        /// The cloned item is activated right after AddChild. Its visuals stay hidden until Refresh
        /// runs.
        /// </summary>
        public static StoryUISelectItemController Create(GameObject parent, GameObject preItem, int chapterId, int type, bool select, bool isUnlock, bool isTip, StoryUIController ctr)
        {
            GameObject levelItemElement = NGUITools.AddChild(parent, preItem);
            levelItemElement.SetActive(true);

            StoryUISelectItemController controller = BaseBehavior.GetControllerObj<StoryUISelectItemController>(levelItemElement);
            controller.Init(chapterId, type, select, isUnlock, isTip, ctr);

            return controller;
        }
        /// <summary>
        /// Stores state without touching widgets; a later call to the public Refresh draws it.
        /// </summary>
        public void Init(int chapterId, int type, bool select, bool isUnlock, bool isTip, StoryUIController ctr) 
        {
            mCurChapterId = chapterId;
            mType = type;
            mIsSelect = select;
            mIsUnlock = isUnlock;
            mIsTip = isTip;

            storyUIController = ctr;
        }
        // model层的引用尽量都放这里
        private void InitModel()
        {
            // Both state roots start hidden so neither shows until Refresh chooses one.
            mStoryUiSelectItemOpen = mBehavior.GetCtrl("story_ui_select_item_open");
            mStoryUiSelectItemNoOpen = mBehavior.GetCtrl("story_ui_select_item_no_open");
            mStoryUiSelectItemOpen.SetActive(false);
            mStoryUiSelectItemNoOpen.SetActive(false);
            mStoryUiSelectItemIcon = mBehavior.GetSprite("story_ui_select_item_icon");
            // The "gary" spelling must match the widget name in the prefab, so it is looked up as
            // written.
            mStoryUiSelectItemGrayIcon = mBehavior.GetSprite("story_ui_select_item_gary_icon");
            mStoryUiSelectItemIdIcon = mBehavior.GetSprite("story_ui_select_item_id_icon");
            mStoryUiSelectItemBg = mBehavior.GetSprite("story_ui_select_item_bg");
            mStoryUiSelectItemGrayIcon.gameObject.SetActive(false);
            mStoryUiSelectItemBg.gameObject.SetActive(false);

            mStoryUiSelectItemItfRed = mBehavior.GetCtrl("story_ui_select_item_itf_red");
            mStoryUiSelectItemSelect = mBehavior.GetCtrl("story_ui_select_item_select");

            mStoryUiSelectItemNameUp = mBehavior.GetLabel("story_ui_select_item_name_up");
            mStoryUiSelectItemNameDown = mBehavior.GetLabel("story_ui_select_item_name_down");
            mStoryUiSelectItemNameUpTwo = mBehavior.GetLabel("story_ui_select_item_name_up_two");
            mStoryUiSelectItemNameDownTwo = mBehavior.GetLabel("story_ui_select_item_name_down_two");
            // The third-part labels are found under names ending in "_two_three" and
            // "_two_three_no".
            mStoryUiSelectItemNameUpThree = mBehavior.GetLabel("story_ui_select_item_name_up_two_three");
            mStoryUiSelectItemNameDownThree = mBehavior.GetLabel("story_ui_select_item_name_down_two_three");

            mStoryUiSelectItemIconNo = mBehavior.GetSprite("story_ui_select_item_icon_no");
            mStoryUiSelectItemGrayIconNo = mBehavior.GetSprite("story_ui_select_item_gary_icon_no");
            mStoryUiSelectItemIdIconNo = mBehavior.GetSprite("story_ui_select_item_id_icon_no");
            mStoryUiSelectItemBgNo = mBehavior.GetSprite("story_ui_select_item_bg_no");
            mStoryUiSelectItemGrayIconNo.gameObject.SetActive(false);
            mStoryUiSelectItemBgNo.gameObject.SetActive(false);

            mStoryUiSelectItemSelectNo = mBehavior.GetCtrl("story_ui_select_item_select_no");

            mStoryUiSelectItemNameUpNo = mBehavior.GetLabel("story_ui_select_item_name_up_no");
            mStoryUiSelectItemNameDownNo = mBehavior.GetLabel("story_ui_select_item_name_down_no");
            mStoryUiSelectItemNameUpTwoNo = mBehavior.GetLabel("story_ui_select_item_name_up_two_no");
            mStoryUiSelectItemNameDownTwoNo = mBehavior.GetLabel("story_ui_select_item_name_down_two_no");
            mStoryUiSelectItemNameUpThreeNo = mBehavior.GetLabel("story_ui_select_item_name_up_two_three_no");
            mStoryUiSelectItemNameDownThreeNo = mBehavior.GetLabel("story_ui_select_item_name_down_two_three_no");

            // The click listener sits on the item's root object, so a click anywhere on the item
            // reaches OnThisItem.
            UIEventListener.Get(this.mBehavior.gameObject).onClick = OnThisItem;
        }

        // 显示关卡信息
        private void Refresh()
        {
            // The chapter config is fetched on every Refresh, so the icons and boss sprite follow
            // the current config data.
            StoryUIChapterConfig mStoryChapter = StoryUIManager.GetInstance().GetStoryChapterConfig(mCurChapterId);
            // mIsMax is true when this item is the last shown chapter for the type, e.g. last
            // shown 5 and item 5.
            bool mIsMax = StoryUIManager.GetInstance().GetLastShowChapterId(mType == 1) == mCurChapterId ? true : false;
            // Unlocked and not last: no gray icons, background shown, open root active.
            if (!mIsMax && mIsUnlock)
            {
                mStoryUiSelectItemGrayIcon.gameObject.SetActive(false);
                mStoryUiSelectItemGrayIconNo.gameObject.SetActive(false);
                mStoryUiSelectItemBg.gameObject.SetActive(true);

                mStoryUiSelectItemOpen.SetActive(true);
                mStoryUiSelectItemNoOpen.SetActive(false);
            }
            else if (!mIsMax && !mIsUnlock)
            {
                // Locked and not last: gray icons on, background off, not-open root active.
                mStoryUiSelectItemGrayIcon.gameObject.SetActive(true);
                mStoryUiSelectItemGrayIconNo.gameObject.SetActive(true);
                mStoryUiSelectItemBg.gameObject.SetActive(false);

                mStoryUiSelectItemOpen.SetActive(false);
                mStoryUiSelectItemNoOpen.SetActive(true);
            }
            else if (mIsMax)
            {
                // For the last shown chapter, the unlock flag is ignored. An empty first-lock name
                // draws it like an unlocked chapter with a background; otherwise it shows as open
                // without the background.
                if (StoryUIManager.GetInstance().GetFirstLockStoryName(mType) == string.Empty)
                {
                    mStoryUiSelectItemGrayIcon.gameObject.SetActive(false);
                    mStoryUiSelectItemGrayIconNo.gameObject.SetActive(false);
                    mStoryUiSelectItemBg.gameObject.SetActive(true);

                    mStoryUiSelectItemOpen.SetActive(true);
                    mStoryUiSelectItemNoOpen.SetActive(false);
                }
                else
                {
                    mStoryUiSelectItemGrayIcon.gameObject.SetActive(false);
                    mStoryUiSelectItemGrayIconNo.gameObject.SetActive(false);
                    mStoryUiSelectItemBg.gameObject.SetActive(false);

                    mStoryUiSelectItemOpen.SetActive(true);
                    mStoryUiSelectItemNoOpen.SetActive(false);
                }


            }
            // Selection shows the markers of both widget sets together.
            if (mIsSelect)
            {
                mStoryUiSelectItemSelect.SetActive(true);
                mStoryUiSelectItemSelectNo.SetActive(true);
            }
            else
            {
                mStoryUiSelectItemSelect.SetActive(false);
                mStoryUiSelectItemSelectNo.SetActive(false);
            }
            if(mIsTip)
            {
                mStoryUiSelectItemItfRed.SetActive(true);
            }
            else
            {
                mStoryUiSelectItemItfRed.SetActive(false);
            }
            // Normal uses the chapter icon and Elite the difficulty icon. Any other type keeps
            // whatever sprite was already set.
            if (mType == (int)StoryUIWindow.WndType.Normal)
            {
                mStoryUiSelectItemIcon.spriteName = mStoryChapter.GetIcon();
                mStoryUiSelectItemIconNo.spriteName = mStoryChapter.GetIcon();
            }
            else if (mType == (int)StoryUIWindow.WndType.Elite)
            {
                mStoryUiSelectItemIcon.spriteName = mStoryChapter.GetDifficulityIcon();
                mStoryUiSelectItemIconNo.spriteName = mStoryChapter.GetDifficulityIcon();
            }
            
            // The boss sprite name is the prefix plus the boss id for this type, e.g. boss id 12
            // gives "fz_zj12".
            string bossName = "fz_zj" + (mStoryChapter.GetBossId(mType)).ToString();
            mStoryUiSelectItemIdIcon.spriteName = bossName;
            mStoryUiSelectItemIdIconNo.spriteName = bossName;


            // Each name is built from three labels: a localized prefix, the chapter number in the
            // middle (e.g. "4"), and a localized suffix.
            mStoryUiSelectItemNameUp.text = LanguageManager.GetInstance().GetText("story_select_panel_chapter_label");
            mStoryUiSelectItemNameDown.text = LanguageManager.GetInstance().GetText("story_select_panel_chapter_label");
            mStoryUiSelectItemNameUpTwo.text = mCurChapterId.ToString();
            mStoryUiSelectItemNameDownTwo.text = mCurChapterId.ToString();
            mStoryUiSelectItemNameUpThree.text = LanguageManager.GetInstance().GetText("story_select_panel_chapter_label_one");
            mStoryUiSelectItemNameDownThree.text = LanguageManager.GetInstance().GetText("story_select_panel_chapter_label_one");

            mStoryUiSelectItemNameUpNo.text = LanguageManager.GetInstance().GetText("story_select_panel_chapter_label");
            mStoryUiSelectItemNameDownNo.text = LanguageManager.GetInstance().GetText("story_select_panel_chapter_label");
            mStoryUiSelectItemNameUpTwoNo.text = mCurChapterId.ToString();
            mStoryUiSelectItemNameDownTwoNo.text = mCurChapterId.ToString();
            mStoryUiSelectItemNameUpThreeNo.text = LanguageManager.GetInstance().GetText("story_select_panel_chapter_label_one");
            mStoryUiSelectItemNameDownThreeNo.text = LanguageManager.GetInstance().GetText("story_select_panel_chapter_label_one");
        }
        /// <summary>
        /// Only the markers change here; mIsSelect keeps its old value, so a later Refresh()
        /// redraws from that stored value.
        /// </summary>
        public void RefreshSelect(bool isSelect)
        {
            mStoryUiSelectItemSelect.SetActive(isSelect);
            mStoryUiSelectItemSelectNo.SetActive(isSelect);
        }
        /// <summary>
        /// Like RefreshSelect, this leaves mIsTip unchanged.
        /// </summary>
        public void RefreshTip(bool isTip)
        {
            mStoryUiSelectItemItfRed.SetActive(isTip);
        }

        private void OnThisItem(GameObject go)
        {
            // Only unlocked chapters reach OnChangeChapterSelect; locked ones show a short
            // localized tip instead.
            if (this.mIsUnlock)
            {
                this.storyUIController.OnChangeChapterSelect(this.mCurChapterId);
            }
            else
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("please_complete_prelevel"), true);
            }
        }
        /// <summary>
        /// This public overload is the one that draws: it overwrites all stored state and then
        /// redraws.
        /// </summary>
        public void Refresh(int chapterId, int type, bool select, bool isUnlock, bool isTip, StoryUIController ctr)
        {
            storyUIController = ctr;
            mCurChapterId = chapterId;
            mType = type;
            mIsSelect = select;
            mIsUnlock = isUnlock;
            mIsTip = isTip;
            Refresh();
        }
    }
}
