/*
 * Runs the suit handbook panel. The constructor binds widgets, copies every suit config into
 * mSuitConfigs and selects the first one. Init, deferred to the root's NextFrame event, fills the
 * detail view and a recycled icon list from that list. The selection is kept in two places that
 * must agree: mCurCheckSuitId here and curCheckIconItem in SuitHandbookManager, which OnInitItem
 * and OnSuitIconItemClick update together. Each selection refreshes the title, bonus list and
 * skill grids, and starts two async model loads whose callbacks replace the models under the
 * origin and target parents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SystemDelegate;


namespace Base
{
    public class SuithandbookInfoController
    {
         /// <summary>
         /// Asset name that Create instantiates.
         /// </summary>
         private const string GUI_PATH = "SuithandbookPanel";
         private LSharpBehavior mBehavior;
         private UIComponent mRoot;
         private GameObject mPreItem;
         private GameObject originModelParentPos_;
         private GameObject targetModelParentPos_;
         private BJLanguageTextPair suitNamelabel_;
         private UILabel mSuitNeedLv;
         private BJLanguageTextPair mActiveSkillLabel;
         private BJLanguageTextPair mPassiveSkillLabel;
         private UIGrid mActiveSkillGrid;
         private UIGrid mPassiveSkillGrid;
         private UITable mSkillTable;
         private UISprite mNatureSprite;

         private UITable mPropTable;
         private GameObject mPrePropItem;
         private GameObject mAdditionItem;
         private UILabel mSuitDesc;
         private GameObject mCloseBtn;
         private GuildStandConfirmBtnController mGetWayBtn;
         private UIHideListController mHideListController;
         private List<HeroSuitConfig> mSuitConfigs;
         /// <summary>
         /// Id of the selected suit. RefreshTitle and RefreshPropList read this field rather than
         /// their argument, so it must be set before Refresh runs.
         /// </summary>
         private int mCurCheckSuitId;

         public SuithandbookInfoController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mPreItem = mBehavior.GetCtrl("SuitIconItem");
            mPreItem.SetActive(false);
            originModelParentPos_ = mBehavior.GetCtrl("suithandbook_originmodelparent_go");
            targetModelParentPos_ = mBehavior.GetCtrl("suithandbook_targetmodelparent_go");
            suitNamelabel_ = mBehavior.GetTextPair("suithandbook_suitname_label");
            mSuitNeedLv = mBehavior.GetLabel("suithandbook_suitneedlv_label");
            mActiveSkillLabel = mBehavior.GetTextPair("suithandbook_activeskill_label");
            mActiveSkillLabel.key = "main_skill_label";
            mActiveSkillLabel.Refresh();
            mActiveSkillLabel.label.gameObject.SetActive(false);
            mPassiveSkillLabel = mBehavior.GetTextPair("suithandbook_passiveskill_label");
            mPassiveSkillLabel.key = "sec_skill_label";
            mPassiveSkillLabel.Refresh();
            mPassiveSkillLabel.label.gameObject.SetActive(false);
            mActiveSkillGrid = mBehavior.GetGrid("suithandbook_suitactiveskill_grid");
            mActiveSkillGrid.gameObject.SetActive(false);
            mPassiveSkillGrid = mBehavior.GetGrid("suithandbook_suitpassiveskill_grid");
            mPassiveSkillGrid.gameObject.SetActive(false);
            mSkillTable = mBehavior.GetTabel("suithandbook_suitskill_table");
            mNatureSprite = mBehavior.GetSprite("suithandbook_suitpropertybg_sprite");

            mPropTable = mBehavior.GetTabel("suitintroduce_suitadditiondesc_table");
            mPrePropItem = mBehavior.GetCtrl("suitintroduce_suitadditionitem_go");
            mPrePropItem.SetActive(false);
            mAdditionItem = mBehavior.GetCtrl("suitintroduce_singledesc_label");
            mAdditionItem.SetActive(false);
            mSuitDesc = mBehavior.GetLabel("suithandbook_suitdesc_label");
            // Kept hidden until Init hands it the item callback and the item count.
            mHideListController = new UIHideListController(mBehavior, "suithandbook_title_suit_collection", 2);
            mHideListController.gameObject.SetActive(false);
            mCloseBtn = mBehavior.GetCtrl("suithandlebook_close_btn");
            // The obtain button opens the get-path panel for one equip of the selected suit.
            mGetWayBtn = new GuildStandConfirmBtnController(mBehavior, "wii_obtain_btn_label", OnSuitGetBtnDown, string.Empty);
            // Init runs on the NextFrame event rather than here; the listener key is this object's
            // instance id.
            mRoot.AddEventListener("NextFrame", NextFrame, behavior.gameObject.GetInstanceID().ToString());

            mSuitConfigs = new List<HeroSuitConfig>();
            // List order follows the enumeration order of the suit map, and index 0 is the initial
            // selection.
            foreach (HeroSuitConfig suitConfig in HeroManager.GetInstance().GetHeroSuitMap().Values)
            {
                mSuitConfigs.Add(suitConfig);
            }

            // Precondition: the suit map must not be empty, or indexing 0 throws
            // ArgumentOutOfRangeException.
            mCurCheckSuitId = mSuitConfigs[0].GetId();
        }

        public static SuithandbookInfoController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            return BaseBehavior.GetControllerObj<SuithandbookInfoController>(go);
        }

        private void NextFrame(GameObject go)
        {
            Init();
        }

        /// <summary>
        /// The shared selection is cleared because the manager is a singleton that outlives this
        /// panel.
        /// </summary>
        private void OnEndDestroy(GameObject go)
        {
            SuitHandbookManager.GetInstance().curCheckIconItem = null;
            this.mRoot.End();
        }

        private void Init()
        {
            Refresh(mSuitConfigs[0]);
            ProductTargetModel(mSuitConfigs[0]);
            mHideListController.gameObject.SetActive(true);
            // The count comes from mSuitConfigs, and the realIndex handed to OnInitItem indexes
            // that same list.
            mHideListController.Init(OnInitItem, mSuitConfigs.Count, mPreItem);
            UIEventListener.Get(mCloseBtn).onClick = OnEndDestroy;
        }

        /// <summary>
        /// Binds a cell to its config and click handler. When the cell shows the selected suit, it
        /// is marked and recorded as the manager's current item.
        /// </summary>
        private void OnInitItem(GameObject go, int realIndex)
        {
            SuitIconItemController script = BaseBehavior.GetControllerObj<SuitIconItemController>(go);
            HeroSuitConfig suitConfig = mSuitConfigs[realIndex];
            bool bIsCurCheck = suitConfig.GetId() == mCurCheckSuitId;
            script.Refresh(suitConfig, suitConfig.GetId() == mCurCheckSuitId);
            script.actClick = OnSuitIconItemClick;
            if (bIsCurCheck)
            {
                SuitHandbookManager.GetInstance().curCheckIconItem = script;
                script.SetCheck(true);
            }
        }

        private void RefreshTitle(HeroSuitConfig suitConfig)
        {
            this.suitNamelabel_.key = suitConfig.GetName();
            this.suitNamelabel_.Refresh();
            this.mNatureSprite.spriteName = GuildCommonFunc.GetNatureSpriteNameFromNatureId(suitConfig.GetNature());
            mSuitDesc.text = GuildCommonFunc.GetLanguageString(suitConfig.GetDesc());
            // A level requirement of 30 against a hero level of 25 shows the label in red; at
            // level 30 or above it shows in white.
            int needLv = HeroManager.GetInstance().GetSuitLevel(mCurCheckSuitId);
            if (HeroManager.GetInstance().GetHeroInfo().GetLevel() < needLv)
            {
                mSuitNeedLv.color = Color.red;
            }
            else
            {
                mSuitNeedLv.color = Color.white;
            }
            // Shown as "(" followed by the localized level text, the required level and ")".
            this.mSuitNeedLv.text = "(" + LanguageManager.GetInstance().GetText("player_level_in_head_text") + needLv.ToString() + ")";
        }
        private void Refresh(HeroSuitConfig curSuitConfig)
        {
            RefreshTitle(curSuitConfig);
            RefreshPropList();
            BJUtility.PurgeChildren(mActiveSkillGrid.gameObject, true, true);
            BJUtility.PurgeChildren(mPassiveSkillGrid.gameObject, true, true);
            List<int> skillIdList = new List<int>();
            // The skills field is a JSON array of skill ids, parsed into a list first.
            JsonValue tempJson = JsonUtility.ToObjectFromJS(curSuitConfig.GetSkills().GetString());
            int maxStar = GlobalConfig.GetInstance().GetHeroMaxStar();
            for (int i = 0; i < tempJson.GetLength(); i++)
            {
                skillIdList.Add(tempJson.Get(i).GetInt());
            }

            foreach (int skillId in skillIdList)
            {
                BattleSkill battleSkill = new BattleSkill();
                SkillConfig skillConfig = SkillManager.GetInstance().GetSkillMapByID(skillId);
                // Ids with no skill config are skipped.
                if (null == skillConfig)
                {
                    continue;
                }
                // A skill gets the hero's star only once that star reaches the skill's unlock
                // star. For example, a hero star of 3 against an unlock star of 5 gives 0.
                int star = 0;
                if (HeroManager.GetInstance().GetHeroInfo().GetStar() >= skillConfig.GetUnlockStar())
                {
                    star = HeroManager.GetInstance().GetHeroInfo().GetStar();
                }
                battleSkill.Init(skillId, star);
                // Main skills go to the active grid and all others to the passive grid. Each label
                // and grid is shown once a skill of its kind is added.
                if (skillConfig.IsMain())
                {
                    mActiveSkillLabel.label.gameObject.SetActive(true);
                    mActiveSkillGrid.gameObject.SetActive(true);
                    SkillItemController.Create(mActiveSkillGrid.gameObject, battleSkill, true, true);
                }
                else
                {
                    mPassiveSkillLabel.label.gameObject.SetActive(true);
                    mPassiveSkillGrid.gameObject.SetActive(true);
                    SkillItemController.Create(mPassiveSkillGrid.gameObject, battleSkill, true, true);
                }
            }
                
            // The two grids are repositioned before the table that holds them.
            mActiveSkillGrid.Reposition();
            mPassiveSkillGrid.Reposition();
            mSkillTable.Reposition();
        }

        private void OnSuitIconItemClick(SuitIconItemController iconItem)
        {
            // Clicking the suit that is already selected does nothing.
            if (iconItem.suitConfig.GetId() == mCurCheckSuitId)
            {
                return;
            }
            SuitIconItemController curIconController = SuitHandbookManager.GetInstance().curCheckIconItem;
            // The stored icon is unchecked only while it still shows the current suit, so an icon
            // that now holds another config keeps its state.
            if (curIconController != null && curIconController.suitConfig.GetId() == mCurCheckSuitId)
            {
                SuitHandbookManager.GetInstance().curCheckIconItem.SetCheck(false);
            }
            SuitHandbookManager.GetInstance().curCheckIconItem = iconItem;
            SuitHandbookManager.GetInstance().curCheckIconItem.SetCheck(true);
            // The id is updated before Refresh, because RefreshTitle and RefreshPropList read it.
            mCurCheckSuitId = iconItem.suitConfig.GetId();
            Refresh(iconItem.suitConfig);
            ProductTargetModel(iconItem.suitConfig);
        }

        private void OnSuitGetBtnDown()
        {
            GetPathPanelController.Create(HeroManager.GetInstance().GetSuitOneEquipId(mCurCheckSuitId));
        }

        /// <summary>
        /// Starts two loads through the GameManager: the target model is the character linked to
        /// the suit, and the origin model is the player's hero wearing the suit's equip icons.
        /// </summary>
        private void ProductTargetModel(HeroSuitConfig suitConfig)
        {
            GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(suitConfig.GetConnectId(), null, OnTargetModelLoadedDone));
            GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadHeroAsnyc(HeroManager.GetInstance().GetHeroInfo().GetCharactorId(), HeroManager.GetInstance().GetAllSuitEquipIconBySuitId(suitConfig.GetId()), null, OnOriginModelLoadedDone));
        }
        /// <summary>
        /// The parent is cleared before the new model is attached, so when loads overlap, the one
        /// that finishes last stays shown.
        /// </summary>
        private void OnTargetModelLoadedDone(GameObject go)
        {
            BJUtility.PurgeChildren(targetModelParentPos_, false, true);
            NGUIUtility.SetParentToIdentity(go, targetModelParentPos_);
            CharactorFactory.GetInstance().AdaptToUIShow(go);
        }

        private void OnOriginModelLoadedDone(GameObject go)
        {
            BJUtility.PurgeChildren(originModelParentPos_, false, true);
            NGUIUtility.SetParentToIdentity(go, originModelParentPos_);
            CharactorFactory.GetInstance().AdaptToUIShow(go);
        }

        private void RefreshPropList()
        {
            // Old bonus items are purged first so that switching suits does not stack lists.
            BJUtility.PurgeChildren(mPropTable.gameObject, true, true);
            Dictionary<int, HeroSuitInfoConfig> suitInfoConfigs = HeroManager.GetInstance().GetHeroSuitInfoMap();
            int curSuitId = mCurCheckSuitId;
            foreach (HeroSuitInfoConfig suitInfoConfig in suitInfoConfigs.Values)
            {
                if (suitInfoConfig.GetSuitId() == curSuitId)
                {
                    SuitAdditionItemController.Create(mPropTable.gameObject, mPrePropItem, mAdditionItem, suitInfoConfig);
                }
            }

            mPropTable.Reposition();
        }
    }
}
