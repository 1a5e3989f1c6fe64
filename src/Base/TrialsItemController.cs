/*
 * Drives a single card on the trials page. Init records the navigation id, the card's index and
 * the owning TrialsController, binds the card's widgets and checks the unlock condition for that
 * id. SetState then picks the mode's sprites, target panel, description key prefix and icon set,
 * and shows either the unlocked look or a locked look with a reason label. Icons load in a
 * coroutine that waits for the previous card, reports progress back to the controller and, for the
 * last card, starts the controller's alpha tween. Tapping an unlocked card instantiates the mode's
 * panel prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    public class TrialsItemController
    {
        private LSharpBehavior mBehavior;
        public const int HEROSTORY_PATH_ID = 10002;
        public const int EIDOLONTRIALS_PATH_ID = 10047;
        public const int SHADOW_PATH_ID = 10018;
        public const int WORLDBOSS_PATH_ID = 10055;
        public const int DARKCAVE_PATH_ID = 10093;
        public const int MEDAL_PATH_ID = 10095;
        public const string DARKCAVE_ITEM_OBJ_EFFECT = "darkcave_item_obj_effect";
        public const string EIDOLON_TRIALS_ITEM_OBJ_EFFECT = "eidolon_trials_item_obj_effect";
        public const string HERO_STORY_ITEM_OBJ_EFFECT = "hero_story_item_obj_effect";
        public const string MEDAL_ITEM_OBJ_EFFECT = "medal_item_obj_effect";
        public const string SHADOW_ITEM_OBJ_EFFECT = "shadow_item_obj_effect";
        public const string WORLDBOSS_ITEM_OBJ_EFFECT = "worldboss_item_obj_effect";
        private TrialsController mParentCtrl;

        /// <summary>
        /// Navigation path id, one of the *_PATH_ID constants; it keys the name text, the red-dot
        /// state and the unlock config.
        /// </summary>
        private int mId;
        /// <summary>
        /// This card's position among the controller's cards, used to wait for its turn to load
        /// icons.
        /// </summary>
        private int mItemId;
        /// <summary>
        /// Selects the icon list in GlobalConfig; SetState sets it per mode.
        /// </summary>
        private int mIconId;
        /// <summary>
        /// Unlock result cached by Init; it decides the card's look and whether taps open anything.
        /// </summary>
        private bool mStoryEnough;
        public GameObject mItemBgIcon;
        public GameObject mItemBgGrayIcon;
        public GameObject mIconGrid;
        public GameObject mIcon;
        public GameObject mIconItemDetail;
        public GameObject mEffect;
        public GameObject mEffect_1;
        public GameObject mEffect_2;
        public GameObject mDiscountSite;
        private UILabel mNameLabel;
        private UILabel mDescLabel1;
        private UILabel mDescLabel2;
        private UILabel mUnlockLabel;
        /// <summary>
        /// Name of the prefab created on tap.
        /// </summary>
        private string mPathStr = string.Empty;
        /// <summary>
        /// Prefix for the description text keys; RefreshLabel appends 1 and 2.
        /// </summary>
        private string mDescStr = string.Empty;
        private UISprite mEffectSprite;
        private GameObject mEffectSuo;

        public TrialsItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        public void InitModel(GameObject go)
        {
            mItemBgIcon = mBehavior.GetCtrl("item_bg_icon");
            mEffectSprite = mBehavior.GetSprite("effectSprite");
            mEffectSuo = mBehavior.GetCtrl("effect_suo");
            mItemBgGrayIcon = mBehavior.GetCtrl("item_bg_gray_icon");
            mIconGrid = mBehavior.GetCtrl("icon_grid");
            mIcon = mBehavior.GetCtrl("icon");
            mIconItemDetail = mBehavior.GetCtrl("icon_item_detail");
            mEffect = mBehavior.GetCtrl("hero_story_item_effect");
            mEffect_1 = mBehavior.GetCtrl("hero_story_item_effect_1");
            mEffect_2 = mBehavior.GetCtrl("hero_story_item_effect_2");
            mDescLabel1 = mBehavior.GetLabel("desc_label1");
            mDescLabel2 = mBehavior.GetLabel("desc_label2");
            mNameLabel = mBehavior.GetLabel("name_label");
            mUnlockLabel = mBehavior.GetLabel("unlock_label");
            mDiscountSite = mBehavior.GetCtrl("discountCorner_site");
            // Example: id 10018 reads the text under the key nav_page_10018.
            string key = "nav_page_" + mId;
            mNameLabel.text = LanguageManager.GetInstance().GetText(key);
            // The click is bound on the passed object, which is the card clone.
            UIEventListener.Get(go).onClick = OnClickItem;
        }

        public void Init(GameObject go, int id, int itemId, TrialsController parentCtrl)
        {
            mId = id;
            mItemId = itemId;
            mParentCtrl = parentCtrl;
            // The widgets must be bound and mId set before SetState and RefreshLabel use them.
            InitModel(go);
            mStoryEnough = IsStoryEnough(mId);
            SetState();
            // Icon creation runs as a coroutine so it can wait for earlier cards.
            mBehavior.StartCoroutine(InitIcon());
            RefreshLabel();
        }

        private void SetState()
        {
            // Both extra effects start hidden; only the world boss branch can turn them on.
            mEffect_1.SetActive(false);
            mEffect_2.SetActive(false);
            // Each branch names the card object and sets the panel prefab, the description prefix,
            // the background sprites and the icon list. Most branches also add a corner mark
            // through DisCountActivityFactory.
            if (mId == HEROSTORY_PATH_ID)
            {
                mBehavior.gameObject.name = "hero_story_item_obj";
                mPathStr = "HeroStoryPanel";
                mDescStr = "hero_story_desc_";
                mItemBgIcon.GetComponent<UISprite>().spriteName = "slzd_ygyj";
                mItemBgGrayIcon.GetComponent<UISprite>().spriteName = "slzd_ygyj";
                mIconId = 1;
                DisCountActivityFactory.GetInstance().CreateCornerValMark(mDiscountSite, (int)(FuncOpenEnum.FO_HERO_STORY));

                // Unlocked cards get the mode's effect prefab parented to the card, with a
                // render-queue modifier tied to the background widget.
                if (mStoryEnough)
                {
                    GameObject heroStoryEffectPrefab = AssetBundleLoad.Instance.CreateGameObject(HERO_STORY_ITEM_OBJ_EFFECT);
                    NGUIUtility.SetParent(heroStoryEffectPrefab, mBehavior.gameObject);
                    WidgetRenderQueueModifier.AddIfNull(heroStoryEffectPrefab, mItemBgIcon.gameObject.GetComponent<UIWidget>(), 3);
                }
            }
            else if (mId == EIDOLONTRIALS_PATH_ID)
            {
                mBehavior.gameObject.name = "eidolon_trials_item_obj";
                mPathStr = "EidolonTrialsPanel";
                mDescStr = "eidolon_trials_desc_";
                mItemBgIcon.GetComponent<UISprite>().spriteName = "slzd_zjsl";
                mItemBgGrayIcon.GetComponent<UISprite>().spriteName = "slzd_zjsl";
                // This background gets a fixed 530 by 466 size, where the world boss, dark cave
                // and medal cards size theirs with MakePixelPerfect.
                mItemBgIcon.GetComponent<UISprite>().width = 530;
                mItemBgIcon.GetComponent<UISprite>().height = 466;
                mItemBgGrayIcon.GetComponent<UISprite>().width = 530;
                mItemBgGrayIcon.GetComponent<UISprite>().height = 466;
                mIconId = 2;
                // This card gets three corner marks: one each for the tower, eidolon king and
                // statue features.
                CreateFinalTrain();

                if (mStoryEnough)
                {
                    GameObject eidolonTrialsEffectPrefab = AssetBundleLoad.Instance.CreateGameObject(EIDOLON_TRIALS_ITEM_OBJ_EFFECT);
                    NGUIUtility.SetParent(eidolonTrialsEffectPrefab, mBehavior.gameObject);
                    WidgetRenderQueueModifier.AddIfNull(eidolonTrialsEffectPrefab, mItemBgIcon.gameObject.GetComponent<UIWidget>(), 3);
                }
            }
            else if (mId == SHADOW_PATH_ID)
            {
                mBehavior.gameObject.name = "shadow_item_obj";
                mPathStr = "ShadowIslandMainPanel";
                mDescStr = "shadow_desc_";
                mItemBgIcon.GetComponent<UISprite>().spriteName = "slzd_ayd";
                mItemBgGrayIcon.GetComponent<UISprite>().spriteName = "slzd_ayd";
                mIconId = 3;
                DisCountActivityFactory.GetInstance().CreateCornerValMark(mDiscountSite, (int)(FuncOpenEnum.FO_SHADOW_ISLAND));
                if (mStoryEnough)
                {
                    GameObject shadowEffectPrefab = AssetBundleLoad.Instance.CreateGameObject(SHADOW_ITEM_OBJ_EFFECT);
                    NGUIUtility.SetParent(shadowEffectPrefab, mBehavior.gameObject);
                    WidgetRenderQueueModifier.AddIfNull(shadowEffectPrefab, mItemBgIcon.gameObject.GetComponent<UIWidget>(), 3);
                }
            }
            else if (mId == WORLDBOSS_PATH_ID)
            {
                mBehavior.gameObject.name = "worldboss_item_obj";
                mPathStr = "WorldBossPanel";
                mDescStr = "worldboss_desc_";
                mItemBgIcon.GetComponent<UISprite>().spriteName = "slzd_sjboss";
                mItemBgGrayIcon.GetComponent<UISprite>().spriteName = "slzd_sjboss";
                mItemBgIcon.GetComponent<UISprite>().MakePixelPerfect();
                mItemBgGrayIcon.GetComponent<UISprite>().MakePixelPerfect();
                mIconId = 4;
                DisCountActivityFactory.GetInstance().CreateCornerValMark(mDiscountSite, (int)(FuncOpenEnum.FO_HERO_STORY));
                if (mStoryEnough)
                {

                    // Both extra effects follow the same red-dot state as the main effect.
                    mEffect_1.SetActive(TrialsManager.GetInstance().GetRedState(mId));
                    mEffect_2.SetActive(TrialsManager.GetInstance().GetRedState(mId));
                    GameObject worldBossEffectPrefab = AssetBundleLoad.Instance.CreateGameObject(WORLDBOSS_ITEM_OBJ_EFFECT);
                    NGUIUtility.SetParent(worldBossEffectPrefab, mBehavior.gameObject);
                    WidgetRenderQueueModifier.AddIfNull(worldBossEffectPrefab, mItemBgIcon.gameObject.GetComponent<UIWidget>(), 3);
                }
            }
            else if (mId == DARKCAVE_PATH_ID)
            {
                mBehavior.gameObject.name = "darkcave_item_obj";
                mPathStr = "DarkCavePanel";
                mDescStr = "darkcave_desc_";
                UISprite bgSprite = mItemBgIcon.GetComponent<UISprite>();
                UISprite bgGraySprite = mItemBgGrayIcon.GetComponent<UISprite>();
                // The dark cave and medal cards set the background atlas, normal and gray, along
                // with the sprite.
                NGUIUtility.SetAtlas("new_trials_1_gui_atlas", bgSprite.transform, "slzd_hadx");
                NGUIUtility.SetAtlas("new_trials_1_gui_gray_atlas", bgGraySprite.transform, "slzd_hadx");
                bgSprite.MakePixelPerfect();
                bgGraySprite.MakePixelPerfect();
                mIconId = 5;
                DisCountActivityFactory.GetInstance().CreateCornerValMark(mDiscountSite, (int)(FuncOpenEnum.FO_DARKCAVE));
                if (mStoryEnough)
                {
                    GameObject worldBossEffectPrefab = AssetBundleLoad.Instance.CreateGameObject(DARKCAVE_ITEM_OBJ_EFFECT);
                    NGUIUtility.SetParent(worldBossEffectPrefab, mBehavior.gameObject);
                    WidgetRenderQueueModifier.AddIfNull(worldBossEffectPrefab, mItemBgIcon.gameObject.GetComponent<UIWidget>(), 3);
                }
            }
            else if (mId == MEDAL_PATH_ID)
            {
                mBehavior.gameObject.name = "medal_item_obj";
                mPathStr = "MedalPanel";
                mDescStr = "Medal_desc_";
                UISprite bgSprite = mItemBgIcon.GetComponent<UISprite>();
                UISprite bgGraySprite = mItemBgGrayIcon.GetComponent<UISprite>();
                NGUIUtility.SetAtlas("new_trials_1_gui_atlas", bgSprite.transform, "ldxw");
                NGUIUtility.SetAtlas("new_trials_1_gui_gray_atlas", bgGraySprite.transform, "ldxw");
                bgSprite.MakePixelPerfect();
                bgGraySprite.MakePixelPerfect();
                // The medal card adds no corner mark.
                mIconId = 6;
                if (mStoryEnough)
                {
                    GameObject medalEffectPrefab = AssetBundleLoad.Instance.CreateGameObject(MEDAL_ITEM_OBJ_EFFECT);
                    NGUIUtility.SetParent(medalEffectPrefab, mBehavior.gameObject);
                    WidgetRenderQueueModifier.AddIfNull(medalEffectPrefab, mItemBgIcon.gameObject.GetComponent<UIWidget>(), 3);
                }
            }

            // Unlocked look: colour background, no lock effect or unlock label, and the main
            // effect follows the red-dot state.
            if (mStoryEnough)
            {
                mEffectSuo.SetActive(false);
                mItemBgIcon.SetActive(true);
                mItemBgGrayIcon.SetActive(false);
                mUnlockLabel.gameObject.SetActive(false);
                mEffect.SetActive(TrialsManager.GetInstance().GetRedState(mId));
            }
            else
            {
                // Locked look: gray background with the lock effect and unlock label shown. The
                // UIButtonAnimOnEvent component is removed from this object, and SetUnlock writes
                // the reason.
                mEffectSuo.SetActive(true);
                mEffect.SetActive(false);
                mItemBgIcon.SetActive(false);
                mItemBgGrayIcon.SetActive(true);
                mUnlockLabel.gameObject.SetActive(true);
                mBehavior.Destroy(mBehavior.GetComponent<UIButtonAnimOnEvent>());
                SetUnlock();
            }
        }

        private void CreateFinalTrain()
        {
            DisCountActivityFactory.GetInstance().CreateCornerValMark(mDiscountSite, (int)(FuncOpenEnum.FO_TOWER));
            DisCountActivityFactory.GetInstance().CreateCornerValMark(mDiscountSite, (int)(FuncOpenEnum.FO_EIDOLON_KING));
            DisCountActivityFactory.GetInstance().CreateCornerValMark(mDiscountSite, (int)(FuncOpenEnum.FO_STATUE_OF_MATRIARCH));
        }


        private IEnumerator InitIcon()
        {
            mIcon.SetActive(false);

            // Waits while the controller is still creating cards and the previous card has not
            // finished. Card 0 passes at once because -1 + 1 equals 0; card 3 waits until
            // currentInitProcess is 2 or every card exists.
            while (!mParentCtrl.isInit && mParentCtrl.currentInitProcess + 1 != mItemId)
            {
                yield return 1;
            }

            // Number of icons for this card's mIconId; a count of zero adds nothing, but progress
            // is still reported.
            int count = GlobalConfig.GetInstance().GetTrialsIconCount(mIconId);
            UIGrid mGrid = mIconGrid.GetComponent<UIGrid>();
            // The icon grid's panel joins multiPanel so that DoAlphaTrans changes its alpha along
            // with the rest.
            mParentCtrl.multiPanel.AddPanel(mIconGrid.GetComponent<UIPanel>());

            for (int i = 0; i < count; i++)
            {
                int iconId = GlobalConfig.GetInstance().GetTrialsIcon(mIconId, i);
                // Each icon is a clone of the hidden template, shifted by cellWidth times its
                // index and created one per frame.
                GameObject go = NGUITools.AddChild(mIconGrid, mIcon);
                go.SetActive(true);
                TrialsIconController trialsIcon = BaseBehavior.GetControllerObj<TrialsIconController>(go);
                trialsIcon.Init(iconId, mIconItemDetail, 0);
                go.transform.localPosition += new Vector3(mGrid.cellWidth * i, 0, 0);
                yield return 1;
            }
            
            // Marks this card as done, which releases the next card's wait.
            mParentCtrl.currentInitProcess = mItemId;

            // Index 5 is the sixth and last card the controller creates.
            if (mItemId == 5)
            {
                mParentCtrl.DoAlphaTrans();
            }
        }

        private void RefreshLabel()
        {
            // Example: the shadow card reads shadow_desc_1 and shadow_desc_2. An id without a
            // branch leaves the prefix empty, so the keys read are 1 and 2.
            mDescLabel1.text = LanguageManager.GetInstance().GetText(mDescStr + "1");
            mDescLabel2.text = LanguageManager.GetInstance().GetText(mDescStr + "2");
        }

        public void SetEffectState(bool isShow)
        {
            // The effect shows only when it is asked for and the red-dot state for this id is set.
            if (isShow && TrialsManager.GetInstance().GetRedState(mId))
            {
                mEffect.SetActive(true);
            }
            else
            {
                mEffect.SetActive(false);
            }
        }

        private void SetUnlock()
        {
            bool isFullfilled;
            // A missing config means there is no condition, so the card counts as unlocked and
            // navigation is never read below.
            NavigationStepData navigation = NavigationDataManager.instance.GetNavPathConfig(mId);
            if (navigation == null)
            {
                isFullfilled = true;
            }
            else
            {
                isFullfilled = GuideCondition.IsFulfil(navigation.conditionConfig);
            }

            // The story condition is reported first; the level message appears only when the story
            // check passes but the level check doesn't. If both pass yet the whole condition
            // fails, the label keeps its existing text.
            if (!isFullfilled)
            {
                if (!GuideCondition.IsStoryId(navigation.conditionConfig.storyId, false))
                {
                    StoryUIConfig storyConfig = StoryUIManager.GetInstance().GetConfig(navigation.conditionConfig.storyId, true);
                    string storyName = LanguageManager.GetInstance().GetText(storyConfig.GetName());
                    string storyType = string.Empty;

                    if (storyConfig.IsOrdinaryStory())
                    {
                        storyType = LanguageManager.GetInstance().GetText("storyUI_normal_btn_label");
                    }
                    else
                    {
                        storyType = LanguageManager.GetInstance().GetText("storyUI_difficulty_btn_label");
                    }

                    // The format fills in the story type, the chapter id and the little level id,
                    // in that order.
                    mUnlockLabel.text = string.Format(LanguageManager.GetInstance().GetText("trials_not_story"), storyType, storyConfig.GetChapterId(), storyConfig.GetLittleLevelId());
                }
                else if (!GuideCondition.IsLevel(navigation.conditionConfig.level, false))
                {
                    // The required level fills in the no_level text.
                    mUnlockLabel.text = string.Format(LanguageManager.GetInstance().GetText("no_level"), navigation.conditionConfig.level);
                }
            }
        }

        /// <summary>
        /// Returns true when the id has no navigation config; otherwise returns the condition
        /// result, with isTip passed through.
        /// </summary>
        public bool IsStoryEnough(int id, bool isTip = false)
        {
            NavigationStepData navigation = NavigationDataManager.instance.GetNavPathConfig(id);
            if (navigation == null)
            {
                return true;
            }

            return GuideCondition.IsFulfil(navigation.conditionConfig, isTip);
        }

        private void OnClickItem(GameObject go)
        {
            // Locked cards ignore taps.
            if (mStoryEnough)
            {
                // The panel is built from the name that SetState chose.
                GameObject obj = AssetBundleLoad.Instance.CreateGameObject(mPathStr);
                // The effects on every card are refreshed as the panel opens.
                mParentCtrl.SetItemEffectState(true);
                mParentCtrl.OnExit(null);
            }
        }
    }
}
