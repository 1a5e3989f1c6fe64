/*
 * Controls one rune slot in the rune tab. Init caches the slot's widgets and records the rune. It
 * lights the slot when the rune is above its owner's rune level, draws the rune chip and name, and
 * sets the tip icons. A click opens the advance panel for the rune unless the rune has no next
 * step. mIsClick blocks a second panel until the eidolon_info_click_created_prefab event resets
 * it. SetTips also runs on each eidolon_tip_change event, and OnDestroy removes both listeners.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Base
{
    public class EidolonRunItemController
    {
        public GameObject tipIcon;
        UILabel itemNameLabel;
        public GameObject matCanGetIcon;
        public GameObject matCanGetIconGray;
        public GameObject lightIcon;

        LSharpBehavior mBehavior;
        EidolonRuneStepConfig mEidolonRuneStepConfig;

        int mRuneId;
        int mQuality;

        EidolonRuneInfo mEidolonInfo;

        EidolonRunController mParentController;
        RuneChipControl mRuneControl;

        int mDepth;

        /// <summary>
        /// True allows opening the advance panel. OnSelItem clears it and SetClick sets it again.
        /// </summary>
        bool mIsClick = true;

        public EidolonRunItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        /// <summary>
        /// The border sprite's depth is kept for RefreshRune, then the border is hidden.
        /// </summary>
        void InitStart()
        {
            lightIcon = mBehavior.GetCtrl("light_tip");
            tipIcon = mBehavior.GetCtrl("eidolon_info_rune_item_tip");
            matCanGetIcon = mBehavior.GetCtrl("rune_mat_can_get_icon");
            matCanGetIconGray = mBehavior.GetCtrl("rune_mat_can_get_icon_gray");
            itemNameLabel = mBehavior.GetLabel("eidolon_rune_item_cur_Label");
            mDepth = mBehavior.GetSprite("EidolonInfo_RunItemBorder_Sprite").depth;
            mBehavior.GetSprite("EidolonInfo_RunItemBorder_Sprite").enabled = false;
            mRuneControl = RuneChipControl.Create(null, mBehavior.GetCtrl("RuneChipItem"));
            // Ties the light icon's render queue to the rune chip background, drawn nine panel
            // depths below it.
            lightIcon.GetComponent<WidgetRenderQueueModifier>().widget = mRuneControl.mBg;
            lightIcon.GetComponent<WidgetRenderQueueModifier>().offsetPanelDepth = -9;
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int>("eidolon_tip_change", SetTips);
            EventNotificationCenter.GetInstance().RemoveListener("eidolon_info_click_created_prefab", SetClick);
        }

        public static EidolonRunItemController Create(GameObject preObj, EidolonRuneInfo info, EidolonRunController parentController)
        {
            EidolonRunItemController controller = BaseBehavior.GetControllerObj<EidolonRunItemController>(preObj);
            controller.Init(info, parentController);
            return controller;
        }
        
        /// <summary>
        /// InitStart runs first because ShowInfo and SetTips use the cached widgets.
        /// </summary>
        void Init(EidolonRuneInfo info, EidolonRunController parentController)
        {
            InitStart();
            mParentController = parentController;
            mEidolonInfo = info;
            mRuneId = info.GetId();
            mQuality = info.GetMinRuneLv();
            mEidolonRuneStepConfig = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(mRuneId);
            // The slot lights up when this rune's level is above the owner's rune level, taken
            // from the hero or from the parent's eidolon.
            if(mParentController.isHero)
            {
                lightIcon.SetActive(info.GetRuneLv() > HeroManager.GetInstance().GetHeroInfo().GetRuneLv());
            }
            else
            {
                lightIcon.SetActive(info.GetRuneLv() > EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mParentController.GetEidolonId()).GetRuneLv());
            }
            ShowInfo();
            // Called once directly so the icons are right before any broadcast arrives.
            SetTips(mParentController.GetEidolonId());
            EventNotificationCenter.GetInstance().AddListener<int>("eidolon_tip_change", SetTips);
            EventNotificationCenter.GetInstance().AddListener("eidolon_info_click_created_prefab", SetClick);

        }

        /// <summary>
        /// Looks up the rune's item info and step config by rune id, redraws the chip at the cached
        /// border depth, and sets the label to the localized step name.
        /// </summary>
        void ShowInfo()
        {
            int level;          //符文等级
            int runeId;         //符文id
            int step;           //符文进阶次数
            RuneItemInfo itemInfo;

            if(mParentController.isHero)
            {
                level = HeroManager.GetInstance().GetHeroInfo().GetRuneLv();
            }
            else
            {
                level = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mParentController.GetEidolonId()).GetRuneLv();
            }
            runeId = mEidolonInfo.GetId();
            step = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(runeId).GetStep();
            itemInfo = EidolonManager.GetInstance().GetRuneItemInfoByRuneId(runeId);
            mRuneControl.RefreshRune(mDepth, itemInfo, true);

            EidolonRuneStepConfig config = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(mRuneId);

            itemNameLabel.text = LanguageManager.GetInstance().GetText(EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(runeId).GetName());
        }

        public int GetRuneId()
        {
            return mRuneId;
        }

        /// <summary>
        /// Step configs are keyed so the next step is rune id + 1; a missing key means the rune is
        /// at its last step, and a weak tip says so.
        /// </summary>
        public void OnSelItem(GameObject go)
        {
            if (EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(mRuneId + 1) == null)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("eidolon_rune_advance_max_label"), true);
            }
            else
            {
                if (mIsClick)
                {
                    mIsClick = false;
                    EidolonRuneAdvancePanelController.Create(mRuneId, mParentController);
                }
            }
        }

        private void SetClick()
        {
            mIsClick = true;
        }

        /// <summary>
        /// Acts only when the event id matches the parent's eidolon. level is true when the rune is
        /// already above the owner's rune level.
        /// </summary>
        private void SetTips(int eidolonId)
        {
            if (mParentController == null || mBehavior == null) 
                return;
            bool level = false;
            // Both material icons are hidden first, so each path below only needs to turn one on.
            matCanGetIconGray.SetActive(false);
            matCanGetIcon.SetActive(false);
            if (mParentController.GetEidolonId() == eidolonId)
            {
                if (eidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    level = mEidolonInfo.GetRuneLv() > HeroManager.GetInstance().GetHeroInfo().GetRuneLv();
                    // The tip icon shows when items allow a rise and the rune is not already above
                    // the level.
                    bool canUpNoLevel = HeroDataManager.GetInstance().IsRuneItemUp(mRuneId) && !level;
                    tipIcon.SetActive(canUpNoLevel);
                    if (!canUpNoLevel)
                    {
                        bool hasGet = HeroDataManager.GetInstance().IsRuneMatGet(mRuneId);
                        // The material icons appear only when the rune is not above the level. The
                        // grey icon needs a next step; for example, hasGet false with step id+1
                        // present shows the grey one.
                        if (!level)
                        {
                            matCanGetIcon.SetActive(hasGet);
                            if (EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(mRuneId + 1) != null)
                            {
                                matCanGetIconGray.SetActive(!hasGet);
                            }
                        }
                    }
                }
                else
                {
                    level = mEidolonInfo.GetRuneLv() > mParentController.GetEidolonInfo().GetRuneLv();
                    EidolonInfoTipHandler handler = EidolonManager.GetInstance().GetTipHandler(eidolonId);
                    // With no tip handler, the material icons stay hidden and tipIcon keeps its
                    // last state.
                    if (handler == null) return;
                    bool canUpNoLevel = handler.IsRuneItemUp(mRuneId) && !level;
                    tipIcon.SetActive(canUpNoLevel);
                    if (!canUpNoLevel)
                    {
                        bool hasGet = handler.IsRuneMatGet(mRuneId);
                        if (!level)
                        {
                            matCanGetIcon.SetActive(hasGet);
                            if (EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(mRuneId + 1) != null)
                            {
                                matCanGetIconGray.SetActive(!hasGet);
                            }
                        }
                    }
                }
            }
        }
    }
}
