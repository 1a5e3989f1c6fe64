/*
 * Drives a KnapsackIconView's sprite and its decorations from the view's item type. Refresh is the
 * main entry. It looks up the item's knapsack group and, per group, sets the sprite, a hero or
 * eidolon quality border, a quality corner sprite, a character background, an expert effect or a
 * rune chip. When the sprite is missing from the current atlas, sibling atlases are searched in
 * list order. Child objects are created lazily, cached in fields and reused or hidden on later
 * refreshes. Sizing of the quality corner sprite and the rune chip is done in coroutines started
 * on GameManager, which wait a frame or two before reading widget sizes.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SystemDelegate;

namespace Base {
    public class KnapsackIconViewImpl
    {
        /// <summary>
        /// Behavior flag read in the constructor; when set, group 70001 icons get expert effects.
        /// </summary>
        public const string NEED_CHARACTOR_EFFECT = "NeedCharactorEffect";
        /// <summary>
        /// Behavior flag read in the constructor; when set, Refresh skips RefreshEidolonBattleType.
        /// </summary>
        public const string HIDE_EIDOLON_BATTLETYPE_SIGN = "HideBattleTypeSign";

        /// <summary>
        /// Prefab name used both to create the quality corner sprite and to look for an existing
        /// child with that name.
        /// </summary>
        public const string EIDOLON_QUALITY_ICON = "eidolon_list_item_quality_sprite";
        public const string EIDOLON_BATTLETYPE = "Eidolon_BattleType_Obj";
        public const string GRAY_SIGN = "gray";
        public const string SMALL_SIGN = "small";
        protected const string NOBG_PREFIX = "pure_";
        protected const string EIDOLON_BORDER = "{0}_star_border";
        /// <summary>
        /// Border sprite that RefreshGrayIconBg puts on the background.
        /// </summary>
        protected const string EIDOLON_GRAY_BORDER = "1_star_border";
        /// <summary>
        /// Minimum eidolon quality that gets an expert effect; lower qualities get none.
        /// </summary>
        protected const int EXPERT_STAR = 4;
        /// <summary>
        /// A dragon gets the effect only when its nature equals exactly this value.
        /// </summary>
        protected const int DRAGON_NATURE = 5;
        /// <summary>
        /// Fallback atlas lists, tried in order by SearchAnotherAtlas. The list is chosen by
        /// whether the id is a player id and whether the current atlas name contains "gray" or
        /// "small".
        /// </summary>
        protected List<string> mPlayerAtlasList;
        protected List<string> mPlayerGrayAtlasList;
        protected List<string> mKnapsackAtlasList;
        protected List<string> mKnapsackGrayAtlasList;
        protected List<string> mKnapsackSmallAtlasList;
        protected List<string> mKnapsackGraySmallAtlasList;

        /// <summary>
        /// Created on first use by CreateRuneType. Every Refresh hides it first, and only the 5001
        /// group shows it again.
        /// </summary>
        private RuneChipControl mRuneIcon;

        protected LSharpBehavior mBehavior;
        protected KnapsackIconView mIconView;
        protected EidolonBattleTypeCornerSign mCornerSign;
        protected CharactorIconBgController mCharactorIconBg;
        protected ExpertEidolonEffectController mExpertEffect;
        protected bool mNeedCharactorEffect;
        protected bool mHideBattleType;

        /// <summary>
        /// Quality corner sprite, created once for group 70001 and hidden by CloseEidolonQuality
        /// for every other group.
        /// </summary>
        protected GameObject eidolon_quality_obj = null;

        /// <summary>
        /// The view component is taken from the behavior's own object. Both flags are read once
        /// here, so later changes to them are not picked up.
        /// </summary>
        public KnapsackIconViewImpl(LSharpBehavior behavior)
        {
            mPlayerAtlasList = new List<string>() { "player_icons_atlas", "player_icons1_atlas" };
            mPlayerGrayAtlasList = new List<string>() { "player_icons_gray_atlas", "player_icons_gray1_atlas" };
            mKnapsackAtlasList = new List<string>() { "knapsack_atlas", "knapsack_atlas1", "knapsack_atlas2", "knapsack_atlas3" };
            mKnapsackGrayAtlasList = new List<string>() { "knapsack_gray_atlas", "knapsack_gray_atlas1", "knapsack_gray_atlas2", "knapsack_gray_atlas3" };
            mKnapsackSmallAtlasList = new List<string>() { "knapsack_small_atlas", "knapsack_small_atlas1", "knapsack_small_atlas2" };
            mKnapsackGraySmallAtlasList = new List<string>() { "knapsack_gray_small_atlas", "knapsack_gray_small_atlas1" };
            mBehavior = behavior;
            mIconView = mBehavior.gameObject.GetComponent<KnapsackIconView>();
            mNeedCharactorEffect = mBehavior.GetBool(NEED_CHARACTOR_EFFECT);
            mHideBattleType = mBehavior.GetBool(HIDE_EIDOLON_BATTLETYPE_SIGN);
        }

        /// <summary>
        /// The rune chip is hidden and the icon sprite re-enabled up front, because CreateRuneType
        /// disables the icon. An item with no group falls to groupId 0 and is handled by the
        /// default case.
        /// </summary>
        public void Refresh()
        {
            if (mRuneIcon != null)
            {
                mRuneIcon.mBehavior.gameObject.SetActive(false);
            }
            mIconView.icon_.enabled = true;
            int itemType = mIconView.ConvertItemType();
            KnapsackGroup group = KnapsackManager.GetInstance().GetGroupId(itemType);

            bool needCloseQualityObj = false;

            int groupId = 0;
            if (group != null) groupId = group.id;
            switch (groupId)
            {
                case 1:
                    RefreshIcon();
                    // Clears the icon's children, which destroys the effect and background objects
                    // parented to it. The two references are nulled so that later calls create new
                    // ones instead of using destroyed ones.
                    BJUtility.ClearChild(mIconView.icon_.gameObject);
                    mExpertEffect = null;
                    mCharactorIconBg = null;
                    RefreshHeroIconBorder();
                    break;
                case 70001:
                    RefreshIconBorder();
                    // Only this group keeps the quality corner sprite visible; every other path
                    // reaches CloseEidolonQuality below.
                    needCloseQualityObj = true;
                    if (mIconView.iconType == KnapsackIconView.IconType.HasBg)
                    {
                        RefreshCharactorBg(itemType);
                    }
                    if (mNeedCharactorEffect)
                    {
                        CreateCharactorEffect();
                    }

                    // The sprite is created only when none is cached and the behavior finds no
                    // existing control with that name, which avoids a duplicate across refreshes.
                    if (eidolon_quality_obj == null && mBehavior.GetCtrl(EIDOLON_QUALITY_ICON) == null)
                    {
                        eidolon_quality_obj = AssetBundleLoad.Instance.CreateGameObject(EIDOLON_QUALITY_ICON);
                        if (mIconView.icon_ == null)
                        {
                            NGUIUtility.SetParent(eidolon_quality_obj, mBehavior.gameObject);
                            eidolon_quality_obj.transform.localRotation = mBehavior.gameObject.transform.localRotation;
                        }
                        else
                        {
                            NGUIUtility.SetParent(eidolon_quality_obj, mIconView.icon_.gameObject);
                            eidolon_quality_obj.transform.localRotation = mIconView.icon_.transform.localRotation;
                        }
                    }

                    if (eidolon_quality_obj != null)
                    {
                        eidolon_quality_obj.SetActive(true);
                    }
                    var data = EidolonManager.GetInstance().GetEidolonConfig(itemType);
                    if (data != null && eidolon_quality_obj != null)
                    {
                        UISprite sp = eidolon_quality_obj.GetComponent<UISprite>();
                        // The sprite name is the name of the EidolonQuality member for the
                        // config's quality, followed by "_small".
                        sp.spriteName = ((EidolonQuality)data.GetQuality()).ToString() + "_small";
                    }
                    // Sizing is deferred to a coroutine so the icon's width is read after the
                    // current updates.
                    GameManager.GetInstance().StartCoroutine(RefreshQualityDepth());

                    // 刷新icon
                    RefreshIcon();
                    break;
                case 7001:
                    // Sets a fixed level-1 quality border; the sprite itself is not changed in
                    // this case.
                    RefreshIconDefault();
                    break;
                case 5001:
                    // The rune chip replaces the icon sprite; CreateRuneType disables icon_.
                    CreateRuneType(itemType);
                    break;
                case 71001:
                    RefreshIcon();
                    // 龙神格
                    if (mIconView.iconType == KnapsackIconView.IconType.HasBg)
                    {
                        RefreshCharactorBg(itemType);
                    }
                    break;
                default:
                    RefreshIcon();
                    break;
            }
            if (!needCloseQualityObj)
            {
                CloseEidolonQuality();
            }
            
            if (mIconView.isMakePixelPerfect_)
            {
                mIconView.icon_.MakePixelPerfect();
            }

            if (!mHideBattleType)
            {
                RefreshEidolonBattleType();
            }
        }

        /// <summary>
        /// Waits two yields (frames), then does the same sizing as RefreshQualityDepth and
        /// additionally moves the corner sprite to the gray player atlas under its current sprite
        /// name.
        /// </summary>
        private System.Collections.IEnumerator RefreshGrayQualityDepth()
        {
            yield return 1;
            yield return 1;
            if (mIconView.icon_ != null && mIconView.icon_.GetComponent<UISprite>() != null && eidolon_quality_obj != null)
            {
                UISprite sp = eidolon_quality_obj.GetComponent<UISprite>();
                sp.MakePixelPerfect();
                sp.depth = mIconView.icon_.depth + 2;
                NGUIUtility.SetAtlas("player_icons_gray1_atlas", sp.transform, sp.spriteName, false);
                float scale = mIconView.icon_.GetComponent<UISprite>().width / 144f;
                Vector2 pos = new Vector2(66f, 66f);
                float x = pos.x * scale;
                float y = pos.y * scale;
                Vector3 poss = new Vector3(x, y, eidolon_quality_obj.transform.localPosition.z);
                Vector2 tempv = new Vector2(sp.width, sp.height);
                eidolon_quality_obj.transform.localPosition = poss;
                sp.width = (int)(tempv.x * scale);
                sp.height = (int)(tempv.y * scale);
            }
        }

        /// <summary>
        /// Scales the corner sprite from a 144-pixel icon reference. For example, an icon width of
        /// 72 gives a scale of 0.5, placing the sprite at (33, 33) and halving the native size that
        /// MakePixelPerfect just restored. The depth of icon + 2 draws it above the icon.
        /// </summary>
        private System.Collections.IEnumerator RefreshQualityDepth()
        {
            yield return 1;
            yield return 1;
            if (mIconView.icon_ != null && mIconView.icon_.GetComponent<UISprite>() != null && eidolon_quality_obj != null)
            {
                UISprite sp = eidolon_quality_obj.GetComponent<UISprite>();
                sp.MakePixelPerfect();
                sp.depth = mIconView.icon_.depth + 2;
                float scale = mIconView.icon_.GetComponent<UISprite>().width / 144f;
                Vector2 pos = new Vector2(66f, 66f);
                float x = pos.x * scale;
                float y = pos.y * scale;
                Vector3 poss = new Vector3(x, y, eidolon_quality_obj.transform.localPosition.z);
                Vector2 tempv = new Vector2(sp.width, sp.height);
                eidolon_quality_obj.transform.localPosition = poss;
                sp.width = (int)(tempv.x * scale);
                sp.height = (int)(tempv.y * scale);
            }
        }

        /// <summary>
        /// Reuses the cached rune chip when there is one; otherwise creates it under the behavior's
        /// object.
        /// </summary>
        private void CreateRuneType(int itemType)
        {
            // 新建符文
            if (mRuneIcon != null)
            {
                mRuneIcon.mBehavior.gameObject.SetActive(true);
            }
            else
            {
                mRuneIcon = RuneChipControl.Create(mBehavior.gameObject, null);
            }
            // 刷新符文的碎片情况
            GameManager.GetInstance().StartCoroutine(RefreshRuneItemInfo(itemType));
            
            mIconView.icon_.enabled = false;
        }

        /// <summary>
        /// Waits one frame, then passes the icon's depth and sprite so the chip can match them.
        /// Nothing is refreshed if icon_ is gone.
        /// </summary>
        private System.Collections.IEnumerator RefreshRuneItemInfo(int itemType)
        {
            yield return 1;
            var info = EidolonManager.GetInstance().GetRuneItemInfoByItemId(itemType);
            if (mIconView.icon_ != null)
            {
                mRuneIcon.Refresh(mIconView.icon_.depth, info, mIconView.icon_.transform.GetComponent<UISprite>());
            }
        }

        /// <summary>
        /// True for eidolon or dragon ids, for 1 through 100, for 99999, or for ids strictly
        /// between 73000 and 73999, so 73000 and 73999 themselves are excluded.
        /// </summary>
        public bool IsPlayerById(int playerId)
        {
            GlobalConfig GC = GlobalConfig.GetInstance();
            return GC.IsEidolonById(playerId) || GC.IsDragonById(playerId) || (playerId >= 1 && playerId <= 100) || playerId == 99999 || (playerId > 73000 && playerId < 73999);
        }
        
        /// <summary>
        /// The sprite name is the item type's digits, for example "50012". When the current atlas
        /// has no such sprite, the other atlases in the matching list are tried.
        /// </summary>
        protected void RefreshIcon()
        {
            int itemType = mIconView.ConvertItemType();
            UISprite sprite = (UISprite)(mIconView.icon_);
            //设置显示itemType的图片
            sprite.spriteName = itemType.ToString();
            if (sprite.GetAtlasSprite() == null)
                SearchAnotherAtlas(itemType, sprite.atlas.name);
        }
        
        /// <summary>
        /// Plain substring test, so "knapsack_gray_small_atlas1" counts as both gray and small.
        /// </summary>
        protected bool IsGrayIcon(string atlasName)
        {
            return atlasName.IndexOf(GRAY_SIGN) > -1;
        }
        
        protected bool IsSmallIcon(string atlasName)
        {
            return atlasName.IndexOf(SMALL_SIGN) > -1;
        }

        /// <summary>
        /// The player-id test takes precedence over the small test. For example, with excludeAtlas
        /// "knapsack_small_atlas", the non-gray small list is used and "knapsack_small_atlas1" is
        /// tried first. The search stops at the first atlas holding the sprite; if none holds it,
        /// the sprite is left as it was.
        /// </summary>
        protected void SearchAnotherAtlas(int itemType, string excludeAtlas)
        {
            List<string> atlasList = new List<string>();
            if (IsPlayerById(itemType))
                atlasList = IsGrayIcon(excludeAtlas) ? mPlayerGrayAtlasList : mPlayerAtlasList;
            else if (IsSmallIcon(excludeAtlas))
                atlasList = IsGrayIcon(excludeAtlas) ? mKnapsackGraySmallAtlasList : mKnapsackSmallAtlasList;
            else
                atlasList = IsGrayIcon(excludeAtlas) ? mKnapsackGrayAtlasList : mKnapsackAtlasList;

            foreach (string atlasName in atlasList)
            {
                if (excludeAtlas == atlasName)
                    continue;

                if (this.MatchAtlas(itemType, atlasName))
                    return;
            }
        }
        
        /// <summary>
        /// Loads the atlas prefab by name and returns false when it cannot be loaded or lacks a
        /// sprite named after the item type. On a match, the icon is switched to that atlas and
        /// sprite.
        /// </summary>
        private bool MatchAtlas(int itemType, string atlasName)
        {
            GameObject atlasObj = AssetBundleLoad.Instance.LoadObject<GameObject>(atlasName, ".prefab");
            if (atlasObj != null)
            {
                UIAtlas atlas = atlasObj.GetComponent<UIAtlas>();
                if (atlas.GetListOfSprites().Contains(itemType.ToString()))
                {
                    NGUIUtility.SetAtlas(atlas, mIconView.icon_.transform, itemType.ToString(), false);
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Border and quality points follow the hero's rune level; nothing changes when there is no
        /// hero info or no background sprite.
        /// </summary>
        public void RefreshHeroIconBorder()
        {//获取边框类型号
            var heroInfo = HeroManager.GetInstance().GetHeroInfo();
            if (heroInfo != null && mIconView.iconBg_ != null)
            {
                mIconView.iconBg_.spriteName = EidolonTool.GetQualityName(heroInfo.GetRuneLv());
                EidolonTool.CreateQualityPoint(mIconView.iconBg_, heroInfo.GetRuneLv());
            }
        }

        public void RefreshIconBorder()
        {
            int itemType = mIconView.ConvertItemType();
            if (mIconView.iconBg_ != null && EidolonManager.GetInstance() != null)
            {
                var eidolonCongig = EidolonManager.GetInstance().GetEidolonConfig(itemType);
                // An item without an eidolon config gets the level-0 border.
                if (eidolonCongig == null)
                {
                    mIconView.iconBg_.spriteName = EidolonTool.GetQualityName(0);
                    EidolonTool.CreateQualityPoint(mIconView.iconBg_, 0);
                }else
                {
                    mIconView.iconBg_.spriteName = EidolonTool.GetQualityName(eidolonCongig.GetRuneLv());
                    EidolonTool.CreateQualityPoint(mIconView.iconBg_, eidolonCongig.GetRuneLv());
                }
               

            }
        }

        /// <summary>
        /// Always uses the level-1 border and points, whatever the config's values.
        /// </summary>
        public void RefreshIconDefault()
        {
            int itemType = mIconView.ConvertItemType();
            EidolonConfig config = EidolonManager.GetInstance().GetEidolonConfig(itemType);
            int eidolonId = config.GetId();
            if (mIconView.iconBg_ != null)
            {
                mIconView.iconBg_.spriteName = EidolonTool.GetQualityName(1);
                EidolonTool.CreateQualityPoint(mIconView.iconBg_, 1);
            }
        }
        
        /// <summary>
        /// The search for another atlas runs first, then the icon is set to the view's own atlas
        /// name, and RefreshIcon searches again if the sprite is still missing there.
        /// </summary>
        public void RefreshAtlas()
        {
            int itemType = mIconView.ConvertItemType();
            string atlasName = mIconView.GetAtlasName();
            this.SearchAnotherAtlas(itemType, atlasName);
            
            NGUIUtility.SetAtlas(atlasName, mIconView.icon_.transform, itemType.ToString());
            this.RefreshIcon();
            if (mIconView.isMakePixelPerfect_)
            {
                mIconView.icon_.MakePixelPerfect();
            }
            if (mIconView.iconBg_ != null)
            {
                // The background comes from the item's group background name; the eidolon border
                // applied below for group 70001 replaces it.
                mIconView.iconBg_.spriteName = GlobalConfig.GetKnapsackGroupBgName((itemType));
                if (mIconView.isMakePixelPerfect_)
                {
                    mIconView.iconBg_.MakePixelPerfect();
                }
            }

            KnapsackGroup group = KnapsackManager.GetInstance().GetGroupId(itemType);
            if (group == null)
                return;
            if (group.id == 70001)
            {
                RefreshIconBorder();
            }
        }

        public void CloseEidolonQuality()
        {
            if (eidolon_quality_obj != null)
            {
                eidolon_quality_obj.SetActive(false);
            }
        }

        public void RefreshIconBg()
        {
            RefreshEidolonBattleType();
            RefreshCharactorBg(mIconView.ConvertItemType());
        }

        /// <summary>
        /// Uses the fixed gray border. The quality corner sprite is re-atlased and resized only if
        /// it was already created.
        /// </summary>
        public void RefreshGrayIconBg()
        {
            if (mIconView.iconBg_ != null)
            {
                mIconView.iconBg_.spriteName =EIDOLON_GRAY_BORDER;
            }
            if (eidolon_quality_obj != null)
            {
                GameManager.GetInstance().StartCoroutine(RefreshGrayQualityDepth());
            }
        }

        /// <summary>
        /// Returns early unless the view has a background, the background sprite exists and the
        /// item type is an eidolon.
        /// </summary>
        public void RefreshEidolonBattleType()
        {
            if (mIconView.iconType != KnapsackIconView.IconType.HasBg)
                return;
            if (mIconView.iconBg_ == null)
                return;
            if (!GlobalConfig.GetInstance().IsEidolonById(mIconView.GetItemType()))
                return;

            // The corner sign is created once, and only when the view does not hide battle types
            // and no existing child uses that name.
            if (mCornerSign == null && !mIconView.hideBattleType && mBehavior.GetCtrl(EIDOLON_BATTLETYPE) == null)
            {
                mCornerSign = EidolonBattleTypeCornerSign.Create(mIconView.iconBg_.gameObject);
            }

            if (mCornerSign != null)
            {
                mCornerSign.Init(mIconView.GetItemType());
                // The layout follows the background's current width and height on every call.
                mCornerSign.RefreshLayout(mIconView.iconBg_.width, mIconView.iconBg_.height);
            }
        }

        /// <summary>
        /// Created once as a child of the icon sprite and reused. It is re-initialised for the item
        /// and resized to the sprite each time.
        /// </summary>
        protected void RefreshCharactorBg(int itemId)
        {
            UISprite sprite = (UISprite)(mIconView.icon_);
            if (mCharactorIconBg == null)
            {
                mCharactorIconBg = CharactorIconBgController.Create(sprite.gameObject);
            }
            mCharactorIconBg.Init(itemId);
            mCharactorIconBg.RefreshSizeAndDepth(sprite);
        }

        /// <summary>
        /// Runs both effect checks; each acts only for its own kind of id, and both share the
        /// single mExpertEffect object.
        /// </summary>
        public void CreateCharactorEffect()
        {
            CreateEidolonEffect();
            CreateDragonEffect();
        }

        public void CreateEidolonEffect()
        {
            int itemId = mIconView.ConvertItemType();
            if (GlobalConfig.GetInstance().IsEidolonById(itemId))
            {
                // Effects are added only from EXPERT_STAR quality up; the icon's one effect object
                // is created once and reused.
                int nature = EidolonManager.GetInstance().GetEidolonConfig(itemId).GetQuality();
                if (nature < EXPERT_STAR)
                    return;
                UISprite sprite = (UISprite)(mIconView.icon_);
                if (mExpertEffect == null)
                {
                    mExpertEffect = ExpertEidolonEffectController.Create(sprite.gameObject);
                }
                mExpertEffect.Init(sprite);
            }
        }

        public void CreateDragonEffect()
        {
            int itemId = mIconView.ConvertItemType();
            if (GlobalConfig.GetInstance().IsDragonById(itemId))
            {
                // Unlike the eidolon check, which uses a minimum quality, this one requires an
                // exact nature match.
                int nature = DragonManager.GetInstance().GetConfigById(itemId).GetNature();
                if (nature != DRAGON_NATURE)
                    return;
                UISprite sprite = (UISprite)(mIconView.icon_);
                if (mExpertEffect == null)
                {
                    mExpertEffect = ExpertEidolonEffectController.Create(sprite.gameObject);
                }
                mExpertEffect.Init(sprite);
            }
        }
    }
}
