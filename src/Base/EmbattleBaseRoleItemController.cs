/*
 * Drives one slot of a lineup screen by binding its NGUI widgets by control name and filling them
 * with level, stars, nature icon, portrait and an HP fraction. The data comes from the player's
 * hero, an owned eidolon, or an enemy entry in replay JSON. The static Create methods instantiate
 * the prefab under a parent and call the matching private Init, and the Refresh methods re-run
 * that Init on an existing slot. Both Init overloads first reset shared state through the
 * parameterless Init and then call RefreshItem, which switches a zero-HP slot into the greyed-out
 * state. Clicks and presses are only forwarded to the public delegates, so the owning screen
 * decides what they do.
 */
using UnityEngine;


namespace Base
{
    /// <summary>
    /// 通用布阵界面 布阵单元部件控制
    /// </summary>
    public class EmbattleBaseRoleItemController
    {
        /// <summary>
        /// Behavior wrapping this slot's GameObject; every widget below is looked up through its
        /// named controls, so the prefab must contain those names.
        /// </summary>
        private LSharpBehavior mBehavior;
        private UILabel mLvLabel;
        private UILabel mStarLabel;
        private UISprite mNatureSprite;
        /// <summary>
        /// Set by the owner and invoked from OnClick with this controller; if it is left null,
        /// clicks do nothing.
        /// </summary>
        public System.Action<EmbattleBaseRoleItemController> actOnClick;
        /// <summary>
        /// Invoked from OnPress with this controller and the press state (true on press, false on
        /// release).
        /// </summary>
        public System.Action<EmbattleBaseRoleItemController, bool> actOnPress;

        private UISprite mSelectSign;
        private TweenScale mTweenScale;
        //当某个英雄死亡后显示的进度条
        private UISlider mBloodBarSlider;
        //a当英雄死亡后	透明度 （盖）图
        private GameObject mAlphaObj;
        /// <summary>
        /// Text pair whose key is fixed in the constructor; RefreshItem calls Refresh on it, while
        /// SetDieLabelText writes the label text directly.
        /// </summary>
        private BJLanguageTextPair mDieTitleLabel;

        private UISprite mBgSprite;

        private UILabel mValLabel;

        private GameObject mBgStroke;

        private UIDragScrollView mDragScrollView;

        private GameObject mShadowislandiconparentGo;

        /// <summary>
        /// Set only by the numeric Init and exposed as eidolonId; the JSON Init leaves it
        /// unchanged, so a replay slot keeps whatever id it held before.
        /// </summary>
        private int mEmbattleId;

        /// <summary>
        /// Taken from the icon parent's component when the prefab has one, otherwise created on the
        /// first RefreshItem and reused after that.
        /// </summary>
        private KnapsackIconView mIconView;

        private TweenColor mTweenCo;

        /// <summary>
        /// Stored and returned for the owner through dataIndex; nothing in this class reads it.
        /// </summary>
        private int mDataIndex;

        /// <summary>
        /// Cleared by every Init and otherwise changed only by the owner through isInEmbattle.
        /// </summary>
        private bool mIsInEmabttle;
        /// <summary>
        /// Resolves every widget once, by control name; mIconView stays null if the icon parent has
        /// no KnapsackIconView.
        /// </summary>
        public EmbattleBaseRoleItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mLvLabel = mBehavior.GetLabel("baseEmbattle_lv_label");
            mStarLabel = mBehavior.GetLabel("baseEmbattle_stars_go");
            mNatureSprite = mBehavior.GetSprite("baseEmbattle_nature_sprite");
            mSelectSign = mBehavior.GetSprite("baseEmbattle_selected_sprite");
            mTweenScale = mBehavior.gameObject.GetComponent<TweenScale>();
            mBloodBarSlider = mBehavior.GetCtrl("baseEmbattle_blood_slider").GetComponent<UISlider>();
            mValLabel = mBehavior.GetLabel("val_label");
            mAlphaObj = mBehavior.GetCtrl("baseEmbattle_alphabg_sprite");

            mDieTitleLabel = mBehavior.GetTextPair("baseEmbattle_dietitle_label");
            mDieTitleLabel.key = "shadowisland_die_label";
            mDragScrollView = mBehavior.gameObject.GetComponent<UIDragScrollView>();
            mBgSprite = mBehavior.GetSprite("baseEmbattle_eidolonbg_sprite");
            mBgStroke = mBehavior.GetCtrl("eidolonbg_sprite_stroke");


            mShadowislandiconparentGo = mBehavior.GetCtrl("shadowisland_iconparent_go");
            mIconView = mShadowislandiconparentGo.GetComponent<KnapsackIconView>();
        }

        /// <summary>
        /// 创建阵型单元部件
        /// </summary>
        /// <param name="preItem"></param>
        /// <param name="parent"></param>
        /// <param name="eidolonId"></param>
        /// <param name="bloodPercent"></param>
        /// <param name="showBloodBar"></param>
        /// <returns></returns>
        public static EmbattleBaseRoleItemController Create(GameObject preItem, GameObject parent, int eidolonId, float bloodPercent, bool showBloodBar = true)
        {
            // The parent is renamed before the zero check, so an empty slot (id 0) still leaves
            // its parent named "0" but returns null without adding a child.
            if (parent != null)
            {
                parent.name = eidolonId.ToString();
            }
            if (eidolonId == 0)
            {
                return null;
            }
            // AddChild clones the template under the parent, and the clone is activated explicitly
            // so it shows whatever the template's own active state.
            GameObject go = NGUITools.AddChild(parent, preItem);
            go.SetActive(true);
            EmbattleBaseRoleItemController controller = BaseBehavior.GetControllerObj<EmbattleBaseRoleItemController>(go);
            controller.Init(eidolonId, bloodPercent, showBloodBar);
            return controller;
        }

        /// <summary>
        /// 创建回放阵型的部件
        /// </summary>
        /// <param name="preItem"></param>
        /// <param name="parent"></param>
        /// <param name="enemyInfo"></param>
        /// <returns></returns>
        public static EmbattleBaseRoleItemController Create(GameObject preItem, GameObject parent, JsonValue enemyInfo)
        {
            // A null JSON entry yields null, and no child object is created.
            if (enemyInfo.IsNull())
            {
                return null;
            }

            GameObject go = NGUITools.AddChild(parent, preItem);
            go.SetActive(true);
            EmbattleBaseRoleItemController controller = BaseBehavior.GetControllerObj<EmbattleBaseRoleItemController>(go);
            controller.Init(enemyInfo);
            return controller;
        }

        /// <summary>
        /// 刷新item
        /// </summary>
        /// <param name="embattleId"></param>
        /// <param name="bloodPercent"></param>
        /// <param name="showBloodBar"></param>
        public void Refresh(int embattleId, float bloodPercent, bool showBloodBar = true)
        {
            // Re-activates the object before re-initialising, so a hidden slot becomes visible
            // again when it is reused.
            mBehavior.gameObject.SetActive(true);
            Init(embattleId, bloodPercent, showBloodBar);
        }

        /// <summary>
        /// Unlike the numeric overload, this leaves the object's active state as it is.
        /// </summary>
        public void Refresh(JsonValue enemyInfo)
        {
            Init(enemyInfo);
        }

        private void Init(int embattleId, float bloodPercent, bool showBloodBar)
        {
            // Stored before the reset so that eidolonId already reports the new slot when
            // RefreshItem runs.
            mEmbattleId = embattleId;
            Init();
            // Ids up to 100 take level, star and nature from the hero; anything larger is looked
            // up as an eidolon. For example, 100 takes the hero branch and 101 the eidolon branch.
            // If the eidolon info or its config is missing, RefreshItem is skipped and the widgets
            // keep their earlier text.
            bool isPlayer = mEmbattleId <= 100;
            if (isPlayer)
            {
                RefreshItem(embattleId, HeroManager.GetInstance().GetHeroInfo().GetLevel(), HeroManager.GetInstance().GetHeroInfo().GetStar(), HeroManager.GetInstance().GetHeroInfo().GetNature(), bloodPercent, showBloodBar);
            }
            else
            {
                EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(embattleId);
                if (eidolonInfo != null)
                {
                    // Level and star come from the owned eidolon instance, while nature comes from
                    // its static config, which is looked up by the instance's own eidolon id.
                    EidolonConfig config = EidolonManager.GetInstance().GetEidolonConfig(eidolonInfo.GetEidolonID());
                    if (config != null)
                    {
                        int nature = config.GetNature();
                        RefreshItem(embattleId, eidolonInfo.GetLevel(), eidolonInfo.GetStar(), nature, bloodPercent, showBloodBar);
                    }
                }
            }

        }

        private void Init(JsonValue enemyInfo)
        {
            Init();
            // A non-zero connectId shows that id with the HP ratio; for example, hp 300 and maxHp
            // 1200 give 0.25. The float cast avoids integer division, which would give 0. An hp of
            // 0 gives a blood value of 0, which greys the slot out.
            int connectId = enemyInfo.Get("connectId").GetInt();
            if (connectId != 0)
            {
                RefreshItem(enemyInfo.Get("connectId").GetInt(), enemyInfo.Get("level").GetInt(), enemyInfo.Get("star").GetInt(), enemyInfo.Get("nature").GetInt()
                    , enemyInfo.Get("hp").GetInt() / (float)enemyInfo.Get("maxHp").GetInt());
            }
            else
            {
                // Without a connectId the slot shows the character id at full blood, and the bar
                // is hidden afterwards because RefreshItem has just shown it; reversing these two
                // steps would leave the bar visible.
                RefreshItem(enemyInfo.Get("charactorId").GetInt(), enemyInfo.Get("level").GetInt(), enemyInfo.Get("star").GetInt(), enemyInfo.Get("nature").GetInt(), 1);
                mBloodBarSlider.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Shared reset: clears the in-lineup flag, hides the overlay and death label, and shows
        /// the blood bar. The handlers are assigned with "=", so repeated Init calls replace them
        /// rather than stacking them.
        /// </summary>
        private void Init()
        {
            mIsInEmabttle = false;
            ShowCantOperatorState(false);
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClick;
            UIEventListener.Get(mBehavior.gameObject).onPress = OnPress;
        }

        /// <summary>
        /// In the exp panel the level gets an "LV " prefix and ids 70000 to 70999 also show
        /// "current/needed" exp text. The portrait is created or refreshed at 120 by 120. A blood
        /// value of exactly 0 greys the slot out instead of setting the slider. The selection mark
        /// is cleared at the end.
        /// </summary>
        private void RefreshItem(int id, int lv, int starNum, int nature, float blood, bool showBloodBar = true)
        {
            mDieTitleLabel.Refresh();
            if (IsUseExpPanel())
            {
                mLvLabel.text = "LV " + lv.ToString();
            }
            else
            {
                mLvLabel.text = lv.ToString();
            }
            mNatureSprite.gameObject.SetActive(true);

            // The view's current item type is read so that the portrait is only re-rendered when
            // the id actually changes.
            int icon = 0;
            if (mIconView != null)
            {
                icon = mIconView.GetItemType();
            }
            int spriteId = id;

            mNatureSprite.spriteName = GuildCommonFunc.GetNatureSpriteNameFromNatureId(nature) + "_eidolon"; 
            mStarLabel.gameObject.SetActive(true);
            mStarLabel.text = BJUtility.CreateQualityStarMini(starNum);

            // When there is no view yet, the exp panel parents the new icon under the icon holder,
            // and any other layout parents it under the item root.
            if (mIconView == null)
            {
                if (IsUseExpPanel())
                {
                    mIconView = KnapsackManager.GetInstance().CreateIconBgView(spriteId, mShadowislandiconparentGo, false, false);
                }
                else
                {
                    mIconView = KnapsackManager.GetInstance().CreateIconBgView(spriteId, mBehavior.gameObject, false, false);
                }
                mIconView.RefreshSize(120, 120);              
                
            }
            else
            {
                if (icon != spriteId)
                {
                    mIconView.Refresh(spriteId, false);
                    mIconView.RefreshSize(120, 120);
                }
            }

            // Applied before the blood check, because a zero value then hides the bar again
            // through ShowCantOperatorState(true).
            mBloodBarSlider.gameObject.SetActive(showBloodBar);
            if (blood == 0f)
            {
                ShowCantOperatorState(true);
                if (IsUseExpPanel() && id >= 70000 && id <= 70999)
                {
                    // A dead eidolon shows "0/needed"; the live branch below gets the current
                    // value by passing true instead of false.
                    mValLabel.text = "0" + "/" + EidolonManager.GetInstance().GetNeedEidolonExp(id, false).ToString();
                }
            }
            else
            {
                mBloodBarSlider.value = blood;
                if (IsUseExpPanel() && id >= 70000 && id <= 70999)
                {
                    mValLabel.text = EidolonManager.GetInstance().GetNeedEidolonExp(id, true).ToString() + "/" + EidolonManager.GetInstance().GetNeedEidolonExp(id, false).ToString();
                }
            }
            // Every refresh leaves the slot unselected.
            SetCheck(false);

        }

        /// <summary>
        /// Exp-panel mode is detected only from the behavior's object name.
        /// </summary>
        private bool IsUseExpPanel()
        {
            if (mBehavior.name == "eidolonUseExp_unititem_go")
            {
                return true;
            }
            return false;
        }

        public GameObject gameObject
        {
            get
            {
                return mBehavior.gameObject;
            }
        }

        public bool isInEmbattle
        {
            get
            {
                return mIsInEmabttle;
            }
            set
            {
                mIsInEmabttle = value;
            }
        }

        public int eidolonId
        {
            get
            {
                return mEmbattleId;
            }
        }

        /// <summary>
        /// 透明度条是否显示
        /// </summary>
        public bool isShowAlphaObj
        {
            get
            {
                return mAlphaObj.activeSelf;
            }
        }

        /// <summary>
        /// Always adds the "LV " prefix, unlike RefreshItem, which adds it only in the exp panel.
        /// </summary>
        public void SetLv(int lv)
        {
            mLvLabel.text = "LV " + lv.ToString();
        }


        /// <summary>
        /// Plays the stroke colour tween forward, and its finish callback plays it in reverse, so
        /// each call produces one highlight pulse.
        /// </summary>
        public void Play()
        {
            mBgStroke.GetComponent<TweenColor>().PlayForward();
            mBgStroke.GetComponent<TweenColor>().SetOnFinished(FinishedFocusOut);
        }

        private void FinishedFocusOut()
        {

            mBgStroke.GetComponent<TweenColor>().PlayReverse();
        }
       

        private void OnClick(GameObject go)
        {
            if (actOnClick != null)
            {
                actOnClick(this);
            }
        }

        private void OnPress(GameObject go, bool state)
        {
            if (actOnPress != null)
            {
                actOnPress(this, state);
            }
        }

        /// <summary>
        /// The selection sprite's alpha is the checked state (1 checked, 0 not); the early return
        /// skips writing an alpha that is already set.
        /// </summary>
        public void SetCheck(bool isCheck)
        {
            if (mSelectSign.alpha == (isCheck ? 1 : 0))
            {
                return;
            }
            mSelectSign.alpha = isCheck ? 1 : 0;

        }

        /// <summary>
        /// Only an alpha of exactly 1 counts as checked.
        /// </summary>
        public bool isCheck
        {
            get
            {
                return mSelectSign.alpha == 1;
            }

        }

        /// <summary>
        /// The overlay and the death label go together, and the blood bar takes the opposite state.
        /// </summary>
        public void ShowCantOperatorState(bool isShow)
        {
            mAlphaObj.SetActive(isShow);
            mDieTitleLabel.label.gameObject.SetActive(isShow);
            mBloodBarSlider.gameObject.SetActive(!isShow);
        }

        /// <summary>
        /// Unlike ShowCantOperatorState, this shows the overlay, the label and the blood bar
        /// together, and replaces the label text with the "already in lineup" string.
        /// </summary>
        public void ShowInEmbattleWithBloodState()
        {
            mAlphaObj.SetActive(true);
            mDieTitleLabel.label.gameObject.SetActive(true);
            mBloodBarSlider.gameObject.SetActive(true);
            SetDieLabelText(GuildCommonFunc.GetLanguageString(EmbattleLanguageString.GetInstance().embattle_title_already_in_embattle));
        }

        public UISlider slider
        {
            get
            {
                return mBloodBarSlider;
            }
        }

        public void SetDieLabelText(string text)
        {
            mDieTitleLabel.label.text = text;
        }

        /// <summary>
        /// Lets a drag that starts on this item scroll the given scroll view.
        /// </summary>
        public void SetScrollView(UIScrollView scrollView)
        {
            mDragScrollView.scrollView = scrollView;
        }

        public int dataIndex
        {
            get
            {
                return mDataIndex;
            }
            set
            {
                mDataIndex = value;
            }
        }

        /// <summary>
        /// Can be null until the first RefreshItem if the prefab supplied no icon view.
        /// </summary>
        public KnapsackIconView iconView
        {
            get
            {
                return mIconView;
            }
        }

        public UISprite bgSprite
        {
            get { return mBgSprite; }
        }
    }
}
