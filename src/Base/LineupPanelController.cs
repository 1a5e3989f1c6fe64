/*
 * Drives a lineup screen that shows the player's hero and the eidolons in the first attack team,
 * along with the selected character's model, stats, skills, nature popup, equipment and assist
 * artifact, plus an alternate view for the team's lineup artifact. The constructor starts
 * InitStart, which spawns the info prefabs, resolves controls by name and wires listeners, then
 * starts Init, which selects the hero, builds the team grid and marks the guide as ready,
 * spreading these steps over several frames. eidolonId_ is the shared selection. RefreshId,
 * OnPlayerInit and the artifact handlers change it, and the detail, skill, tip and equipment
 * methods read it. isResume decides whether the next OnResume rebuilds everything, and OnDestroy
 * removes the notification-center listeners that Init and InitStart add.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Plugins;

namespace Base
{
    /// <summary>
    /// Not a MonoBehaviour itself; coroutines and control lookups go through the LSharpBehavior
    /// host, and some coroutines run on GameManager or mRoot instead.
    /// </summary>
    public class LineupPanelController
    {
        /// <summary>
        /// Host behaviour. It looks up controls by name (GetCtrl, GetLabel, GetSprite) and runs
        /// most of this class's coroutines.
        /// </summary>
        private LSharpBehavior mBehavior;

        /// <summary>
        /// UIComponent on the host object. It delivers the OnResume event, and its End() closes the
        /// panel.
        /// </summary>
        private UIComponent mRoot;
        //props eidolon
        private GameObject mEidolonObj;
        /// <summary>
        /// Created lazily on the first artifact click, so it stays null until then; that is why the
        /// code checks it before toggling it.
        /// </summary>
        private GameObject mArtifactObj;//artifact obj
        public GameObject eidolonGrid_;
        public GameObject eidolonItem_;
        private GameObject promoteBtn;
        private GameObject replaceBtn;
        private GameObject mReplaceBtnNone;//空位观察按钮
        private GameObject mEmBattleBtn;
        private GameObject closeBtn;
        private GameObject mMarriageRingBtn;
        private GameObject mHonorBtn;
        private GameObject mCloseNatureBtn;
        private UISprite mlineupPanelBg;
        private UISprite mEiNatureSprite_;
        private UISprite eidolon_quality_icon;
        private UILabel mEidolonInfoStarLabel;
        private UILabel eiLevelText_;
        private UILabel fightingLabel;
        private UILabel eiNameLabel_;
        private UILabel playerLevel_;
        private UILabel playerStar_;
        private UILabel battleTypeLabel;
        private UILabel mBattleTypeLabel;
        private UILabel mNatureLabel;
        private UILabel damageLabel;
        private UILabel damageType;
        private UILabel viewDetail;
        private UILabel mBattleTypeText;
        //Nature
        private UILabel mNatureLab;
        private UILabel mNatureTypeLab;
        private UILabel mNatureDes;
        private UILabel mNatureDes1;

        private GameObject mArtifactLockObj;
        private BJLanguageTextPair mNatureTypeText;
        private GameObject assistArtifactPos;
        private ArtifactItem assistArtifactItem;
        private GameObject artifactItem;

        private UISprite mNatureIcon;
        private UIPanel mNaturePanel;
        private GameObject modelOffset_;
        private EidolonInfo eidolonInfo_;
        private GameObject playerItem_;
        private HeroInfo mHeroInfo;
        private GameObject playerIconParent_;
        /// <summary>
        /// Debounce flag for the embattle button. OnEmBattle clears it, and Wait sets it back one
        /// second later.
        /// </summary>
        private bool isCanGo = true;
        private GameObject natureItemParent;
        private GameObject natureItem;
        private GameObject scoll;
        private GameObject equipmentSite;
        private EquipmentModelView mEquipModel;
        /// <summary>
        /// One controller per team slot, rebuilt by ShowEidolonList. It is searched to find the
        /// toggle that belongs to the selected eidolon.
        /// </summary>
        private List<LineupEidolonItemController> itemList_ = new List<LineupEidolonItemController>();
        /// <summary>
        /// Id of the character currently shown. It is 0 until the first selection and equals the
        /// hero's charactor id when the player item is selected; many methods branch on that
        /// comparison.
        /// </summary>
        private int eidolonId_;
        //品质特效
        private Dictionary<EidolonQuality, GameObject> mQualityEffects;

        ////property
        private UISprite battleTypeSprite;
        private BattlePropView mBattlePropView;
        private UISprite natureSprite;
        /// <summary>
        /// Config of the selected eidolon. Only RefreshId sets it, so it is read only on the
        /// non-hero branches (GetDetailInfo, OnShowNature, OnClickDetailMessage).
        /// </summary>
        private EidolonConfig mConfig;
        private GameObject mEidolonInfoItemParent;
        private GameObject mEidolonInfoItemPre;
        private UISprite mBattleTypeSprite;
        private GameObject mMainSkillSite;
        private GameObject mPassiveSkillSiteOne;
        private GameObject mPassiveSkillSiteTwo;
        private UILabel mDetailedMessage;
        private HeroDetailBLL mDetailBLL;
        /// <summary>
        /// When true, the next OnResume rebuilds the list and details. Handlers that open the
        /// artifact list or the handbook set it false, and OnResume sets it back to true, so
        /// exactly one resume refresh is skipped.
        /// </summary>
        public bool isResume = true;

        /// <summary>
        /// Marks the guide as not ready until Init finishes; all control setup is deferred to the
        /// InitStart coroutine.
        /// </summary>
        public LineupPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            GuidePause.SetReady(mBehavior.gameObject,false);
            mBehavior.StartCoroutine(InitStart());

        }
        /// <summary>
        /// Spawns the eidolon info prefab and the quality icon, parents them under the host, and
        /// records them with the host before waiting a frame. Only after that does it resolve the
        /// named controls and register click and event handlers.
        /// </summary>
        private IEnumerator InitStart()
        {
            mEidolonObj = AssetBundleLoad.Instance.CreateGameObject("LineupEidolonObj");
            NGUIUtility.SetParent(mEidolonObj, mBehavior.gameObject);
            mEidolonObj.transform.localPosition = Vector3.zero;
            // Shifts the prefab's widget depths by the host panel's depth so it draws within that
            // panel's range.
            NGUITools.AdjustDepth(mEidolonObj, mBehavior.GetComponent<UIPanel>().depth);
            mBehavior.RecordUI(mEidolonObj.transform, false);

            eidolon_quality_icon = AssetBundleLoad.Instance.CreateGameObject("Lineup_Eidolon_quality_icon").GetComponent<UISprite>();
            NGUIUtility.SetParent(eidolon_quality_icon.gameObject, this.mEidolonObj);
            mBehavior.RecordUI(eidolon_quality_icon.transform, false);
            // Any non-instruction value yielded from a Unity coroutine waits one frame.
            yield return 1;
            mArtifactLockObj = mBehavior.GetCtrl("ArtifactLock");
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            assistArtifactPos = mBehavior.GetCtrl("AssistArtifactPosition");
            assistArtifactItem = mBehavior.GetCtrl("assistArtifactitem").GetControllerObj<ArtifactItem>();
            artifactItem = mBehavior.GetCtrl("BattleWeaponItem");
            mReplaceBtnNone = mBehavior.GetCtrl("btn_replace_none");
            mHonorBtn = mBehavior.GetCtrl("HonorBtn");
            mEidolonInfoStarLabel = mBehavior.GetLabel("eidolon_info_star_Label_icon");
            eidolonGrid_ = mBehavior.GetCtrl("lineup_bottom_grid");
            eidolonItem_ = mBehavior.GetCtrl("lineup_eidolon_item");
            mMarriageRingBtn = mBehavior.GetCtrl("MarriageRingBtn");
            mEmBattleBtn = mBehavior.GetCtrl("EmBattleBtn");
            modelOffset_ = mBehavior.GetCtrl("lineup_modle_offest");
            mlineupPanelBg = mBehavior.GetSprite("lineup_panel_bg");
            eiLevelText_ = mBehavior.GetLabel("lineup_target_level_label");
            fightingLabel = mBehavior.GetLabel("lineup_fighting_val_label");
            mEiNatureSprite_ = mBehavior.GetSprite("lineup_eidolon_nature_sprite");
            eiNameLabel_ = mBehavior.GetLabel("lineup_eidolon_name_label");
            playerItem_ = mBehavior.GetCtrl("lineup_player_item");
            playerIconParent_ = mBehavior.GetCtrl("lineup_player_item_icon_parent");
            playerLevel_ = mBehavior.GetLabel("lineup_player_item_level");
            playerStar_ = mBehavior.GetLabel("lineup_player_star_item");
            natureItemParent = mBehavior.GetCtrl("eidolon_nature_grid");
            natureItem = mBehavior.GetCtrl("eidolon_nature_item");
            scoll = mBehavior.GetCtrl("eidolon_item_scoll");
            equipmentSite = mBehavior.GetCtrl("equipment_site");
            closeBtn = mBehavior.GetCtrl("close");
            replaceBtn = mBehavior.GetCtrl("btn_replace");
            promoteBtn = mBehavior.GetCtrl("btn_promote");
            mDetailedMessage = mBehavior.GetLabel("eidolon_detailed_message");

            //property
            battleTypeLabel = mBehavior.GetLabel("HeroInfo_battle_type_label");
            battleTypeSprite = mBehavior.GetSprite("HeroInfo_battle_type_sprite");
            natureSprite = mBehavior.GetSprite("eidolon_info_nature_sprite");

            mEidolonInfoItemParent = mBehavior.GetCtrl("eidolon_info_detail_prop_table");
            mEidolonInfoItemPre = mBehavior.GetCtrl("eidolon_info_detail_prop_item_obj");
            mBattleTypeText = mBehavior.GetLabel("eidolon_battle_type_text");

            mNatureTypeText = mBehavior.GetTextPair("eidolon_info_nature_type_text");
            mBattleTypeSprite = mBehavior.GetSprite("eidolon_battle_type_sprite");
            mBattleTypeLabel = mBehavior.GetLabel("eidolon_battle_type_label");
            mNatureLabel = mBehavior.GetLabel("eidolon_info_nature_type_color");
            damageLabel = mBehavior.GetLabel("attack_type_label");
            damageType = mBehavior.GetLabel("attack_type_value");
            viewDetail = mBehavior.GetLabel("view_detail_label");

            mMainSkillSite = mBehavior.GetCtrl("eidolon_info_main_skill_item_obj");
            mPassiveSkillSiteOne = mBehavior.GetCtrl("eidolon_info_sce_skill_item_obj");
            mPassiveSkillSiteTwo = mBehavior.GetCtrl("eidolon_info_sec_two_skill_item_obj");

            // [u]...[/u] is NGUI bbcode for underlined text, so the label reads as a link.
            mDetailedMessage.text = "[u]" + LanguageManager.GetInstance().GetText("detail_label") + "[/u]";

            // The ring sprite name is "ring" plus the icon id of the current ring level config;
            // OnResume repeats this so that a ring change shows after returning to the panel.
            if (MarriageManager.GetInstance().isMarried)
            {
                mMarriageRingBtn.GetComponent<UISprite>().spriteName = "ring" + MarriageManager.GetInstance().GetRingLevelConfig(MarriageManager.GetInstance().mRingLevel).iconId_;
            }
            // The listener is keyed by the host's instance id string.
            mRoot.AddEventListener("OnResume", new GUIEvent.FrameDelegate(OnResume), mBehavior.gameObject.GetInstanceID().ToString());
            // Both tip events go to SetTip. Its bool argument is ignored, because SetTip reads
            // current state from EidolonTipManager.
            EventNotificationCenter.GetInstance().AddListener<int, bool>("eidolon_is_can_promote", SetTip);
            EventNotificationCenter.GetInstance().AddListener<int, bool>("equip_tip", SetTip);

            UIEventListener.Get(this.mHonorBtn).onClick = OnOpenHonorPanel;
            UIEventListener.Get(this.playerItem_).onClick = OnPlayerInit;
            UIEventListener.Get(this.closeBtn).onClick = OnClosePanel;
            UIEventListener.Get(this.replaceBtn).onClick = OnChangeEidolon;
            UIEventListener.Get(this.promoteBtn).onClick = OnPromoteClick;
            UIEventListener.Get(this.mMarriageRingBtn).onClick = OnOpenRingPanel;
            UIEventListener.Get(this.mEmBattleBtn).onClick = OnEmBattle;
            UIEventListener.Get(this.mEiNatureSprite_.gameObject).onClick = OnShowNature;
            // The empty-slot replace button shares OnChangeEidolon with the normal replace button.
            UIEventListener.Get(this.mReplaceBtnNone).onClick = OnChangeEidolon;
            UIEventListener.Get(this.mDetailedMessage.gameObject).onClick = OnClickDetailMessage;
            // Init continues the setup on later frames, after every field above is assigned.
            mBehavior.StartCoroutine(Init());

        }
        /// <summary>
        /// Runs once, right after OnClickArtifactItem creates the artifact prefab. All the artifact
        /// fields declared below stay null until then, and it wires the change, promote, show-max
        /// and close-zone buttons.
        /// </summary>
        private void InitArtifactModel()
        {
            mShowMaxBtnLab = mBehavior.GetLabel("showMaxLab");
            mShowMaxBtnLab.text = LanguageManager.GetInstance().GetText("artifact_place_explain");
            mShowMaxBtn = mBehavior.GetCtrl("showMaxBtn");

            mArtifactPromoteBtn = mBehavior.GetCtrl("artifact_btn_promote");
            mArtifactChangeBtn = mBehavior.GetCtrl("artifact_btn_replace");
            mCloseZone = mBehavior.GetCtrl("close_prop_zone");
            mExplainObj = mBehavior.GetCtrl("ExplainObj");
            mArtifactPropGrid = mBehavior.GetGrid("b_w_prop_grid");
            mArtifaactStepGrid = mBehavior.GetGrid("artifact_step_prop_grid");
            mArtifactMaxGrid = mBehavior.GetGrid("max_prop_grid");
            mBattlePropItem = mBehavior.GetCtrl("BattlePropItemObj");
            mArtifactStepLab = mBehavior.GetLabel("PrePropItem_lab");
            mArtifactNorSkill = mBehavior.GetCtrl("artifactSkill1");
            mArtifactMainSkill = mBehavior.GetCtrl("artifactSkill2");

            mArtStepAllAddName = mBehavior.GetLabel("artifactAllPropRate");
            mArtStepAllAddName.text = LanguageManager.GetInstance().GetText("b_w_all_prop_lab");
            mArtStepAllAddValue = mBehavior.GetLabel("artifactAllPropRateValue");

            mArtMaxAllAddName = mBehavior.GetLabel("artifactAllPropRate");
            mArtMaxAllAddName.text = LanguageManager.GetInstance().GetText("b_w_all_prop_lab");
            mArtMaxAllAddValue = mBehavior.GetLabel("maxAllPropRateValue");

            UIEventListener.Get(mArtifactChangeBtn).onClick = OnChangeArtifact;
            UIEventListener.Get(mArtifactPromoteBtn).onClick = OnPromoteArtifact;
            UIEventListener.Get(mCloseZone).onClick = OnHideMax;
            UIEventListener.Get(mShowMaxBtn).onClick = OnShowMax;
        }
        private GameObject mExplainObj;
        private UIGrid mArtifactPropGrid;
        private UIGrid mArtifaactStepGrid;
        private UIGrid mArtifactMaxGrid;
        private GameObject mShowMaxBtn;
        private GameObject mCloseZone;
        private UILabel mArtifactStepLab;
        private GameObject mBattlePropItem;
        private List<BattlePropItem> mArtifactPropItem = new List<BattlePropItem>();
        private UILabel mArtStepAllAddName;
        private UILabel mArtStepAllAddValue;
        private UILabel mArtMaxAllAddName;
        private UILabel mArtMaxAllAddValue;
        private UILabel mShowMaxBtnLab;
        private GameObject mArtifactNorSkill;
        private GameObject mArtifactMainSkill;
        private GameObject mArtifactChangeBtn;
        private GameObject mArtifactPromoteBtn;
        private GameObject mEffect;

        //func
        private void OnChangeArtifact(GameObject go)
        {
            List<ArtifactInfo> alllist = EidolonManager.GetInstance().GetAllArtifactInfoList();
            ArtifactInfo lineupList = EidolonManager.GetInstance().GetArtifactInfo(EmbattleManager.GetInstance().lineupArtifact);
            if (lineupList != null)
            {
                alllist.Remove(lineupList);
            }
            // Iterates backwards so that RemoveAt does not shift items that are still to be
            // checked.
            for (int i = alllist.Count - 1; i >= 0; i--)
            {
                if (alllist[i].assistId != 0)
                {
                    alllist.RemoveAt(i);
                }
            }
            if (alllist.Count <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("none_artifact_can_assist"),true);
                return;
            }
            // Cleared so that closing the chooser does not trigger a full OnResume rebuild.
            isResume = false;
            ArtifactListPanelController ctr = ArtifactListPanelController.CreateArtifact(alllist);
            if (ctr != null)
            {
                ctr.SetStringCallBack(ChangeaLineupId);
            }
        }
        /// <summary>
        /// Called with the chosen artifact id. If the id is the same as the current one, no request
        /// is sent; otherwise local state changes only inside the server response callback.
        /// </summary>
        private void ChangeaLineupId(string str)
        {
            if (EmbattleManager.GetInstance().lineupArtifact == str)
            {
                return;
            }
            // On success it stores the new lineup id, refreshes the bottom artifact item from it,
            // and redraws the artifact view through OnClickArtifactItem.
            SocketNetCommand snc = new SocketNetCommand(NetProtocol.ARTIFACT_LINEUP, delegate(JsonValue json)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("b_w_lineup_success"),true);
                EmbattleManager.GetInstance().lineupArtifact = str;
                ArtifactItem artifactItemCtr = artifactItem.GetControllerObj<ArtifactItem>();
                artifactItemCtr.InitRebirth(EidolonManager.GetInstance().GetArtifactInfo(EmbattleManager.GetInstance().lineupArtifact));
                OnClickArtifactItem(null);
            });
            snc.AddField("id", str);
            SocketManager.GetInstance().Send(snc);
        }
        private void OnPromoteArtifact(GameObject go)
        {
            // Opens promotion for whichever artifact is currently in the lineup slot.
            ArtifactPromoteCtr.Create(EmbattleManager.GetInstance().lineupArtifact);
        }
        private void OnShowMax(GameObject go)
        {
            mExplainObj.SetActive(true);
        }
        private void OnHideMax(GameObject go)
        {
            mExplainObj.SetActive(false);
        }
        /// <summary>
        /// The hero gets the parameterless detail panel; an eidolon passes its config, which
        /// RefreshId loaded into mConfig.
        /// </summary>
        private void OnClickDetailMessage(GameObject go)
        {
            if (this.eidolonId_ != HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                PropDetailPanelController.Create(mConfig);
            }
            else
                PropDetailPanelController.Create();
        }
        /// <summary>
        /// Reverses OnShowNature by scaling the popup to zero over 0.15 s and deactivating it once
        /// the tween completes.
        /// </summary>
        private void OnCloseNature(GameObject go)
        {
            TweenParms parms = new TweenParms().Prop("localScale", Vector3.zero);
            parms.OnComplete(delegate()
            {
                mNaturePanel.gameObject.SetActive(false);
            });
            HOTween.To(mNaturePanel.gameObject.transform, 0.15f, parms);
        }
        /// <summary>
        /// Creates the nature popup on the first call; the Unity object bool test also treats a
        /// destroyed panel as missing. With no selection (eidolonId_ 0) it sets the static labels
        /// and returns before the popup is scaled or activated.
        /// </summary>
        private void OnShowNature(GameObject go)
        {
            if (!mNaturePanel)
            {
                mNaturePanel = AssetBundleLoad.Instance.CreateGameObject("LineupNatruePanel").GetComponent<UIPanel>();
                NGUIUtility.SetParent(mNaturePanel.gameObject, mBehavior.gameObject);
                mBehavior.RecordUI(mNaturePanel.transform, false);
                NGUITools.AdjustDepth(mNaturePanel.gameObject, mBehavior.GetComponent<UIPanel>().depth);
                mNatureDes = mBehavior.GetLabel("natue_detail_desc");
                mNatureIcon = mBehavior.GetSprite("nature_panel_sprite_icon");
                mNatureDes1 = mBehavior.GetLabel("natue_detail_desc1");
                mNatureLab = mBehavior.GetLabel("Nature_Lab");
                mNatureTypeLab = mBehavior.GetLabel("NatureTypeLab");
                mCloseNatureBtn = mBehavior.GetCtrl("CloseNatureBtn");
                UIEventListener.Get(mCloseNatureBtn).onClick = OnCloseNature;
            }
            mNatureLab.text = LanguageManager.GetInstance().GetText("eidolon_info_nature_type_text");
            mNatureDes1.text = LanguageManager.GetInstance().GetText("eidolon_info_nature_type_des");
            if (eidolonId_ == 0)
            {
                return;
            }
            // Starting from scale zero makes the tween to Vector3.one read as a pop-in.
            mNaturePanel.transform.localScale = Vector3.zero;
            mNaturePanel.gameObject.SetActive(true);
            // For the hero, the nature comes from the dragon of the default attack team. The
            // description key ends with that nature number, so nature 3 gives
            // "eidolon_info_nature_type_des_3".
            if (eidolonId_ == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                mNatureTypeLab.text = mDetailBLL.GetDragonName();
                mNatureIcon.spriteName = mDetailBLL.GetDragonNatureIcon();
                int id = EmbattleManager.GetInstance().GetEmbattleInfo().GetDragonId(EmbattleManager.GetInstance().GetEmbattleInfo().GetDefauleAttackTeam());
                int nature = GlobalConfig.GetInstance().GetNatureTypeByDragonId(id);
                mNatureDes.text = LanguageManager.GetInstance().GetText("eidolon_info_nature_type_des_" + nature);
            }
            else
            {
                mNatureTypeLab.text = LanguageManager.GetInstance().GetText("eidolon_nature_color_" + mConfig.GetNature());
                // Eidolons use their own config nature; the icon sprite is named after the
                // NatureType enum member.
                mNatureIcon.spriteName = Enum.GetName(typeof(NatureType), mConfig.GetNature());
                mNatureDes.text = LanguageManager.GetInstance().GetText("eidolon_info_nature_type_des_" + mConfig.GetNature());
            }

            TweenParms parms = new TweenParms().Prop("localScale", Vector3.one);
            HOTween.To(mNaturePanel.gameObject.transform, 0.15f, parms);
        }
        /// <summary>
        /// The player item's tip icon updates for every hero event, showing when either promotion
        /// or an equipment tip is pending. The promote button's icon changes only for the selected
        /// character and reflects promotion alone.
        /// </summary>
        private void SetTip(int arg1, bool arg2)
        {
            if (arg1 == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                mBehavior.GetCtrl("player_lineup_tip_icon").SetActive(EidolonTipManager.GetInstance().GetIsCanPromoteById(arg1) || EidolonTipManager.GetInstance().GetEquipTipById(arg1));
            }
            if (arg1 != eidolonId_)
            {
                return;
            }
            mBehavior.GetCtrl("btn_promote_tip_icon").SetActive(EidolonTipManager.GetInstance().GetIsCanPromoteById(arg1));
        }
        /// <summary>
        /// isCanGo blocks repeated clicks until Wait clears it. isResume is set so that returning
        /// from the embattle panel rebuilds this one.
        /// </summary>
        private void OnEmBattle(GameObject go)
        {
            if (isCanGo)
            {
                isCanGo = false;
                isResume = true;
                AssetBundleLoad.Instance.CreateGameObject("EmbattleUIPanel");
                GameManager.GetInstance().StartCoroutine(Wait());
            }
        }
        /// <summary>
        /// Runs on GameManager. The Unity bool check on mBehavior skips the reset when the host has
        /// been destroyed in the meantime.
        /// </summary>
        private IEnumerator Wait()
        {
            yield return new WaitForSeconds(1);
            if (mBehavior)
            {
                isCanGo = true;
            }
        }
        private void OnOpenHonorPanel(GameObject go)
        {
            HeroHonorPanelController.Create();
        }
        /// <summary>
        /// The ring sprite is refreshed on every resume. The rest runs only when isResume is set:
        /// it rebuilds the team grid, then redraws whichever view is active, and it falls back to
        /// the eidolon view when the lineup artifact has been cleared.
        /// </summary>
        private void OnResume(GameObject go)
        {
            if (MarriageManager.GetInstance().isMarried)
            {
                mMarriageRingBtn.GetComponent<UISprite>().spriteName = "ring" + MarriageManager.GetInstance().GetRingLevelConfig(MarriageManager.GetInstance().mRingLevel).iconId_;
            }
            if (isResume)
            {
                ShowEidolonList();
                if (mEidolonObj.activeInHierarchy)
                {
                    if (eidolonId_ == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                    {
                        GetHeroDetailInfo();
                    }
                    else
                        GetDetailInfo();
                    mEquipModel.Refresh(eidolonId_);
                    InitAssistItem();
                }
                if (mArtifactObj != null && mArtifactObj.activeInHierarchy)
                {
                    if (EmbattleManager.GetInstance().lineupArtifact == string.Empty)
                    {
                        mEidolonObj.SetActive(true);
                        mArtifactObj.SetActive(false);
                    }
                    else
                    {
                        OnClickArtifactItem(null);
                    }
                }
            }
            // Re-armed on every resume, so a false value suppresses just one refresh.
            isResume = true;
        }
        private void OnOpenRingPanel(GameObject go)
        {
            // Navigation step 10117's condition gates the ring panel. A missing config or a
            // missing condition lets the click through to the marriage check.
            NavigationStepData mRingconfig = NavigationDataManager.instance.GetNavPathConfig(10117);
            if (mRingconfig != null && mRingconfig.conditionConfig != null && !GuideCondition.IsFulfil(mRingconfig.conditionConfig, true))
                return;
            if (!MarriageManager.GetInstance().isMarried)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("no_marriaged_tip"), true);
                return;
            }
            MarriageRingPanelCtr.Create();
        }
        private void OnPromoteClick(GameObject go)
        {
            PromoteController.Create(eidolonId_);
        }
        private void OnChangeEidolon(GameObject go)
        {
            // The hero cannot be swapped out of the lineup. mHeroInfo is assigned in OnPlayerInit,
            // which Init runs before any click can arrive.
            if(eidolonId_ == mHeroInfo.GetCharactorId())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("grapple_can_not_down_tip"),true);
                return;
            }
            // Prevents the resume after the handbook from rebuilding the panel.
            isResume = false;
            EidolonHandBookController.Create(eidolonId_);
        }

        private void OnClosePanel(GameObject go)
        {
            // Called with an empty track name before End() closes the panel.
            AudioManager.GetInstance().PlayEidolonMusic(string.Empty, true, false);
            mRoot.End();
        }
        /// <summary>
        /// The order matters. mDetailBLL must exist before OnPlayerInit, because GetHeroDetailInfo
        /// reads it; the hero is selected before ShowEidolonList, so the player toggle is the one
        /// switched on; and the refresh listeners and guide readiness come last.
        /// </summary>
        private IEnumerator Init()
        {
            yield return 1;

            mDetailBLL = new HeroDetailBLL();

            yield return 1;
            OnPlayerInit(null);

            yield return 1;

            ShowEidolonList();


            yield return 1;

            GetDetailInfo();
            EventNotificationCenter.GetInstance().AddListener<JsonValue, JsonValue>("refresh_hero_prop", ShowPropChange);
            EventNotificationCenter.GetInstance().AddListener<int>("refreshLineup", RefreshList);
            GuidePause.SetReady(mBehavior.gameObject,true);
        }
        /// <summary>
        /// Selects the id first and then rebuilds the grid, so that the rebuilt list toggles the
        /// matching item.
        /// </summary>
        private void RefreshList(int id)
        {
            RefreshId(id);
            ShowEidolonList();
        }
        /// <summary>
        /// Always switches back to the eidolon view, even when the id is already selected; only
        /// then does an unchanged id return. mConfig is loaded before GetDetailInfo and SkillInfo
        /// because both read it. The hero-only ring and honor buttons are hidden here.
        /// </summary>
        public void RefreshId(int id)
        {
            mEidolonObj.SetActive(true);
            if (mArtifactObj)
            {
                mArtifactObj.SetActive(false);
            }
            if (eidolonId_ == id)
            {
                return;
            }
            eidolonInfo_ = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(id);
            eidolonId_ = id;
            SetTip(eidolonId_, true);
            RefreshEidolonQuality();
            mMarriageRingBtn.SetActive(false);
            mHonorBtn.SetActive(false);
            mConfig = EidolonManager.GetInstance().GetEidolonConfig(eidolonId_);
            GetDetailInfo();
            SkillInfo();
            // Ids up to 100 take the hero path: id 1 gets InitHeroInfo, which hides the quality
            // icon a frame later, and the no-replace button. Id 101 takes the eidolon path, with
            // stars from its EidolonInfo and a refreshed equipment view.
            if (eidolonId_ <= 100)
            {
                mBehavior.StartCoroutine(InitHeroInfo(eidolonId_));
                replaceBtn.SetActive(false);
                mReplaceBtnNone.SetActive(true);
                HeroInfo info = HeroManager.GetInstance().GetHeroInfo();
                mEidolonInfoStarLabel.text = BJUtility.CreateQualityStar(info.GetStar());
            }
            else
            {
                EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId_);
                mEidolonInfoStarLabel.text = BJUtility.CreateQualityStar(eidolonInfo.GetStar());
                InitInfo(eidolonId_);
                replaceBtn.SetActive(true);
                mReplaceBtnNone.SetActive(false);
            }
            // RefreshEidolonModleText reads eidolonId_, not its argument, so the possibly null
            // eidolonInfo_ passed here is not dereferenced there.
            RefreshEidolonModleText(eidolonInfo_);
            InitAssistItem();
            isResume = true;
        }
        /// <summary>
        /// Removes the four notification-center listeners added in InitStart and Init. This class
        /// never calls it itself, so the owner must call it when the panel is destroyed.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int>("refreshLineup", RefreshList);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue, JsonValue>("refresh_hero_prop", ShowPropChange);
            EventNotificationCenter.GetInstance().RemoveListener<int, bool>("eidolon_is_can_promote", SetTip);
            EventNotificationCenter.GetInstance().RemoveListener<int, bool>("equip_tip", SetTip);
        }
        /// <summary>
        /// Shows a before/after stat change popup anchored on the model object.
        /// </summary>
        private void ShowPropChange(JsonValue before, JsonValue after)
        {
            HeroPropWeakTipAction.Create(before, after, mBehavior.GetCtrl("EidolonInfo_InfoModel_Obj"));
        }
        public void InitInfo(int id)
        {
            GetInfo();

        }
        /// <summary>
        /// Only when the selected eidolon has an EidolonInfo, it creates the equipment view on
        /// first use, hooks the one-key-dress callback, and refreshes the view for eidolonId_.
        /// </summary>
        private void GetInfo()
        {

            EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId_);
            RefreshEidolonQuality();
            string str = LanguageManager.GetInstance().GetText("player_level_label");
            if (eidolonInfo != null)
            {
                if (mEquipModel == null)
                {
                    mEquipModel = EquipmentModelView.Create(equipmentSite);
                    mEquipModel.OneKeyDress = OnOnkDress;
                }

                mEquipModel.Refresh(eidolonId_);
            }

        }
        /// <summary>
        /// The sprite name is the EidolonQuality enum name of the config's quality, and
        /// MakePixelPerfect resizes the sprite to match its atlas image.
        /// </summary>
        private void RefreshEidolonQuality()
        {
            EidolonConfig config = EidolonManager.GetInstance().GetEidolonConfig(eidolonId_);
            eidolon_quality_icon.gameObject.SetActive(true);
            eidolon_quality_icon.spriteName = ((EidolonQuality)config.GetQuality()).ToString();
            eidolon_quality_icon.MakePixelPerfect();
            Refresh_QualityEffect((EidolonQuality)config.GetQuality());
        }
        private void Refresh_QualityEffect(EidolonQuality val)
        {
        }
        /// <summary>
        /// Waits one frame, then ensures the equipment view exists and hides the quality icon.
        /// Because it runs a frame later, it overrides the icon that RefreshEidolonQuality switched
        /// on in the same RefreshId call.
        /// </summary>
        private IEnumerator InitHeroInfo(int id)
        {
            yield return 1;
            eidolonId_ = id;
            if (mEquipModel == null)
            {
                mEquipModel = EquipmentModelView.Create(equipmentSite);
                mEquipModel.OneKeyDress = OnOnkDress;
            }
            mEquipModel.Refresh(eidolonId_);
            eidolon_quality_icon.gameObject.SetActive(false);
        }
        private void OnOnkDress()
        {
            int myId = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
            if (eidolonId_ != myId)
            {
                return;
            }


        }
        //------grid

        private void ShowEidolonList()
        {
            // Rebuilds the bottom grid with five slots. A member of the first attack team
            // (skipping 0 and the hero) goes to the index of its id in the saved point values;
            // members without a saved position fill the lowest empty slots and set fixjson. For
            // team [hero, 105, 107] with saved values [107, 0, ...], 107 takes slot 0 and 105
            // takes slot 1.
            BJUtility.ClearChild(eidolonGrid_);
            itemList_.Clear();

            List<int> teamEidolons = new List<int>() { 0, 0, 0, 0, 0 };
            Dictionary<int, int> onePoints = EmbattleManager.GetInstance().GetEmbattlePoints();
            Dictionary<int, int> realEidolons = new Dictionary<int, int>();
            List<int> needAdds = new List<int>();
            List<int> maxpoints = EmbattleManager.GetInstance().GetEmbattleInfo().GetAttackTeams()[0];
            List<int> pointsKeys = new List<int>(onePoints.Values);
            bool fixjson = false;
            foreach (var one in maxpoints)
            {
                if (one == 0)
                    continue;
                if (one == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    continue;
                }
                if (pointsKeys.Contains(one))
                {
                    teamEidolons[pointsKeys.IndexOf(one)] = one;
                    continue;
                }
                fixjson = true;
                needAdds.Add(one);
            }
            foreach (var one in needAdds)
            {
                // Each member that had no saved position takes the first slot still holding 0.
                teamEidolons[teamEidolons.IndexOf(0)] = one;
            }
            int tmpIndex = 0;
            // Empty slots are named sequentially from 11 and have their toggle disabled, so they
            // can never become the selection.
            int emptyObjName = 11;
            foreach (var one in teamEidolons)
            {
                if (one == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    continue;
                }
                // Maps a compact slot index to the id in that slot, zeros included; this is the
                // layout saved when fixjson is set.
                realEidolons[tmpIndex] = one;
                tmpIndex++;
                LineupEidolonItemController lineup = LineupEidolonItemController.Create(eidolonGrid_, eidolonItem_, one, this);
                itemList_.Add(lineup);

                if (one == 0)
                {
                    lineup.gameObject.name = emptyObjName.ToString();
                    lineup.gameObject.GetComponent<UIToggle>().enabled = false;
                    emptyObjName++;
                }
                else
                {

                    lineup.gameObject.name = one.ToString();
                }
            }

            NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10131);
            if (data != null)
            {
                // The artifact lock overlay shows while navigation step 10131's condition is
                // unmet.
                mArtifactLockObj.SetActive(!GuideCondition.IsFulfil(data.conditionConfig, false));
            }
            artifactItem.SetActive(true);
            ArtifactItem artifactItemCtr = artifactItem.GetControllerObj<ArtifactItem>();
            artifactItemCtr.InitRebirth(EidolonManager.GetInstance().GetArtifactInfo(EmbattleManager.GetInstance().lineupArtifact));
            artifactItemCtr.SetCallBacck(OnClickArtifactItem);
            // Asks the UIGrid to reposition its children on its next update, after the grid was
            // cleared and refilled above.
            eidolonGrid_.GetComponent<UIGrid>().repositionNow = true;
            // The hero, or no selection yet, selects the player item. Otherwise the grid item
            // holding the selected eidolon is toggled, which returns at once.
            if (eidolonId_ == HeroManager.GetInstance().GetHeroInfo().GetCharactorId() || eidolonId_ == 0)
            {
                playerItem_.GetComponent<UIToggle>().value = true;
                playerItem_.GetComponent<UIToggle>().Start();
            }
            else
            {
                foreach (var one in itemList_)
                {
                    if (one.GetEidolonId() == eidolonId_)
                    {
                        one.gameObject.GetComponent<UIToggle>().value = true;
                        one.gameObject.GetComponent<UIToggle>().Start();
                        return;
                    }
                }

                // The selected eidolon is no longer in the team, so the selection falls back to
                // the hero.
                OnPlayerInit(null);
                playerItem_.GetComponent<UIToggle>().value = true;
                playerItem_.GetComponent<UIToggle>().Start();
            }
            if (fixjson)
            {
                // Persists the corrected slot layout when some team member had no saved position.
                EmbattleManager.GetInstance().SeaveEmbettlePoints(realEidolons);
            }
        }
        /// <summary>
        /// Gated by navigation step 10131. The first call builds the artifact view. With a lineup
        /// artifact it loads the model, fills the stat rows, name, level, stars, step positions and
        /// skills, then swaps views; with none it opens the chooser instead.
        /// </summary>
        private void OnClickArtifactItem(GameObject go)
        {
            NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10131);
            if (data != null && !GuideCondition.IsFulfil(data.conditionConfig, true))
            {
                return;
            }
            if (mArtifactObj == null)
            {
                mArtifactObj = AssetBundleLoad.Instance.CreateGameObject("artifactObj");
                NGUIUtility.SetParent(mArtifactObj, mBehavior.gameObject);
                mArtifactObj.transform.localPosition = Vector3.zero;
                mBehavior.RecordUI(mArtifactObj.transform, false);
                NGUITools.AdjustDepth(mArtifactObj, mBehavior.GetComponent<UIPanel>().depth);
                InitArtifactModel();
            }
            ArtifactInfo info = EidolonManager.GetInstance().GetArtifactInfo(EmbattleManager.GetInstance().lineupArtifact);
            BJUtility.PurgeChildren(mBehavior.GetCtrl("artifact_modle_offest"));
            if (info != null)
            {
                GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(info.id, mBehavior.GetCtrl("artifact_modle_offest"), delegate(GameObject chGo)
                {
                    chGo.SetActive(true);
                    CharactorFactory.GetInstance().AdaptToUIShow(chGo);
                    WidgetRenderQueueModifierChange.AddIfNull(chGo, mlineupPanelBg);
                }));
                // A missing star config is replaced by a new ArtifactStarConfig, so the scaling
                // below never dereferences null.
                ArtifactStarConfig config = EidolonManager.GetInstance().GetArtifactStarConfig(info.id, info.star);
                if (config == null)
                {
                    config = new ArtifactStarConfig();
                }
                // Each stat is scaled by assistRate per mille with integer division: a value of
                // 500 with a rate of 300 shows 500*300/1000 = 150. Existing rows are reused, and a
                // row is added from the template only when there are more stats than rows.
                Dictionary<string, int> map = info.GetBattlePropIntMap();
                int index = 0;
                foreach (var one in map)
                {
                    if (index < mArtifactPropItem.Count)
                    {
                        mArtifactPropItem[index].Refresh(one.Key, (one.Value * config.assistRate / 1000).ToString());
                    }
                    else
                    {
                        GameObject itemGo = NGUITools.AddChild(mArtifactPropGrid.gameObject, mBattlePropItem);
                        itemGo.SetActive(true);
                        BattlePropItem ctr = itemGo.GetControllerObj<BattlePropItem>();
                        mArtifactPropItem.Add(ctr);
                        mArtifactPropItem[index].Refresh(one.Key, (one.Value * config.assistRate / 1000).ToString());
                    }
                    mArtifactPropItem[index].propClass.text += ":";
                    index++;
                }
                mEidolonObj.SetActive(false);
                if (mArtifactObj)
                {
                    mArtifactObj.SetActive(true);
                }
                eiNameLabel_.text = info.GetName();
                eiLevelText_.text = "Lv." + info.level;
                mEidolonInfoStarLabel.text = BJUtility.CreateStar(info.star, "bqx|");
                InitProp(EidolonManager.GetInstance().GetArtifactStepConfig(info.id, info.step), mArtifaactStepGrid);
                InitSkill(info);
            }
            else
            {
                OnChangeArtifact(null);
            }
        }
        /// <summary>
        /// Six position labels, created once and reused on every later InitProp call.
        /// </summary>
        private List<UILabel> positionDetails = new List<UILabel>();
        /// <summary>
        /// On the first call it instantiates six labels under parent; later calls reuse them
        /// whatever parent is passed. Every label is reset to its "not active" text with a 1-based
        /// position, and then each place skill whose buff target type is teammate1 to teammate6
        /// overwrites label 0 to 5.
        /// </summary>
        private void InitProp(ArtifactStepConfig config, UIGrid parent)
        {
            List<UILabel> labs = positionDetails;
            BattleSkill skill = new BattleSkill();

            if (labs.Count == 0)
            {
                for (int i = 0; i < 6; i++)
                {
                    UILabel go = UnityEngine.Object.Instantiate(mArtifactStepLab);
                    NGUIUtility.SetParent(go.gameObject, parent.gameObject);
                    go.gameObject.SetActive(true);
                    labs.Add(go);
                }
            }
            for (int i = 0; i < 6; i++)
            {
                labs[i].text = string.Format( LanguageManager.GetInstance().GetText("artifact_place_unactive"),(i+1));
            }
            for (int i = 0; i < 6; i++)
            {
                // Place skills beyond the sixth are ignored. A target type of -1, or any type
                // outside the six teammate cases, leaves the position's default text.
                if (i < config.placeSkillInfo.Count)
                {
                    skill.Init(config.placeSkillInfo[i].skillId, 0, config.placeSkillInfo[i].level);
                    SkillLevelConfig levelConfig = SkillManager.GetInstance().GetSkillUpInfoByIdAndLv(skill.GetSkillID(), skill.GetLevel());
                    int type = skill.GetSkillConfig().GetBuffFindTargetType();
                    if (type != -1)
                    {
                        switch ((FindTargetType)type)
                        {
                            case FindTargetType.teammate1:
                                SetPositionLab(skill, levelConfig, 0, labs);
                                break;
                            case FindTargetType.teammate2:
                                SetPositionLab(skill, levelConfig, 1, labs);
                                break;
                            case FindTargetType.teammate3:
                                SetPositionLab(skill, levelConfig, 2, labs);
                                break;
                            case FindTargetType.teammate4:
                                SetPositionLab(skill, levelConfig, 3, labs);
                                break;
                            case FindTargetType.teammate5:
                                SetPositionLab(skill, levelConfig, 4, labs);
                                break;
                            case FindTargetType.teammate6:
                                SetPositionLab(skill, levelConfig, 5, labs);
                                break;
                        }
                    }
                }
            }
            // The step's total stat bonus is shown through ConverseRate with a base of 1000.
            mArtStepAllAddValue.text = BattleExtraProp.ConverseRate(config.allPropRate, 1000);
            parent.repositionNow = true;
        }
        /// <summary>
        /// For each value index, computes the skill's original value plus the base value at skillLv
        /// plus the growth per level times (skillLv minus the config's base level). Rate indices
        /// are then divided by 10. Original 10, base 20, growth 5, level 4 and base level 1 give
        /// 10+20+15 = 45, or 4.5 for a rate index.
        /// </summary>
        public object[] GetSkillGrowth(SkillLevelConfig levelConfig, int skillLv, SkillConfig mConfig)
        {
            object[] obj = null;
            int[] values = mConfig.GetOriginalValues();
            List<int> list = SkillManager.GetInstance().GetSkillBaseValue(mConfig.GetID(), skillLv);
            List<int> valuesGrowth = levelConfig.GetValueGrowth();
            obj = new object[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                obj[i] = values[i] + list[i] + valuesGrowth[i] * (skillLv - levelConfig.GetBaseLevel());
                if (mConfig.IsRateIndex(i))
                    obj[i] = float.Parse(obj[i].ToString()) / 10;
            }
            return obj;
        }
        /// <summary>
        /// Skills without level-up use their detail description text, falling back to the short
        /// description when that text is empty. Levelled skills fill the detail text's format slots
        /// with GetSkillGrowth; when no config exists for the current level, they use level 1's
        /// config and level 1.
        /// </summary>
        private void SetPositionLab(BattleSkill skill, SkillLevelConfig levelConfig, int pos, List<UILabel> labs)
        {
            if (!skill.GetSkillConfig().GetHaveLvUp())
            {
                labs[pos].text = LanguageManager.GetInstance().GetText(skill.GetSkillConfig().GetDetailDesc());
                if (labs[pos].text == string.Empty)
                {
                    labs[pos].text = LanguageManager.GetInstance().GetText(skill.GetSkillConfig().GetDesc());
                }
            }
            else
            {
                if (levelConfig != null)
                {
                    object[] obj = GetSkillGrowth(levelConfig, skill.GetLevel(), skill.GetSkillConfig());
                    labs[pos].text = string.Format(LanguageManager.GetInstance().GetText(skill.GetSkillConfig().GetDetailDesc()), obj);
                }
                else
                {
                    SkillLevelConfig newconfig = SkillManager.GetInstance().GetSkillUpInfoByIdAndLv(skill.GetSkillID(), 1);
                    object[] obj = GetSkillGrowth(newconfig, 1, skill.GetSkillConfig());
                    labs[pos].text = string.Format(LanguageManager.GetInstance().GetText(skill.GetSkillConfig().GetDetailDesc()), obj);
                }
            }
        }
        /// <summary>
        /// Kept across artifact redraws so that the two skill item controllers are created once and
        /// only refreshed afterwards.
        /// </summary>
        private BattleSkill norSkill;
        private SkillItemController norSkillctr;
        private BattleSkill mainSkill;
        private SkillItemController mainSkillctr;
        /// <summary>
        /// Sets each skill's level from the star config, or from a new ArtifactStarConfig when
        /// there is none. The normal skill's level label is hidden every time, while the main skill
        /// keeps its level.
        /// </summary>
        public void InitSkill(ArtifactInfo info)
        {
            ArtifactConfig config = EidolonManager.GetInstance().GetArtifactConfigById(info.id);
            ArtifactStarConfig starConf = EidolonManager.GetInstance().GetArtifactStarConfig(info.id, info.star);
            if (starConf == null)
            {
                starConf = new ArtifactStarConfig();
            }
            if (norSkill == null)
            {
                norSkill = new BattleSkill();

            }
            if (mainSkill == null)
            {
                mainSkill = new BattleSkill();
            }
            norSkill.Init(config.normalSkillId, 0, starConf.normalSkillLevel);
            if (norSkillctr == null)
            {
                norSkillctr = SkillItemController.Create(mArtifactNorSkill, norSkill, false, true);
                norSkillctr.HideLv();
            }
            else
            {
                norSkillctr.RefreshSkill(norSkill);
                norSkillctr.HideLv();
            }
            mainSkill.Init(config.mainSkillId, 0, starConf.mainSkillLevel);
            if (mainSkillctr == null)
            {
                mainSkillctr = SkillItemController.Create(mArtifactMainSkill, mainSkill, false, true);
            }
            else
            {
                mainSkillctr.RefreshSkill(mainSkill);
            }
        }
        /// <summary>
        /// Clears the old model, starts a delayed model load for eidolonId_, and sets the nature
        /// sprite and title from that id's config.
        /// </summary>
        public void RefreshEidolonModleText(EidolonInfo eInfo)
        {
            BJUtility.ClearChild(modelOffset_.gameObject);
            EidolonConfig config = EidolonManager.GetInstance().GetEidolonConfig(eidolonId_);
            mBehavior.StartCoroutine(EidolonModel());
            mEiNatureSprite_.gameObject.SetActive(true);
            mEiNatureSprite_.spriteName = GlobalConfig.GetInstance().GetNature(config.GetNature());
            eiNameLabel_.text = config.GetEidolonTitle();
        }
        /// <summary>
        /// Waits two frames, then loads the model on GameManager; the loaded model is fitted for UI
        /// display and tied to the panel background's render queue.
        /// </summary>
        private IEnumerator EidolonModel()
        {
            yield return 0;
            yield return 0;
            GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(eidolonId_, modelOffset_, delegate(GameObject chGo)
            {
                CharactorFactory.GetInstance().AdaptToUIShow(chGo);
                WidgetRenderQueueModifierChange.AddIfNull(chGo, mlineupPanelBg);
            }));
        }
        /// <summary>
        /// Always shows the eidolon view. When the hero is already selected it stops there;
        /// otherwise it makes the hero the selection, shows the ring and honor buttons, and
        /// refreshes the icon, model, stats, skills and assist item. It assigns mHeroInfo before
        /// GetHeroDetailInfo, which reads it. Init's first call runs the full path because
        /// eidolonId_ is still 0.
        /// </summary>
        private void OnPlayerInit(GameObject go)
        {
            mEidolonObj.SetActive(true);
            if (mArtifactObj)
            {
                mArtifactObj.SetActive(false);
            }
            if (eidolonId_ == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                return;
            }
            playerItem_.name = "1";
            eidolonInfo_ = null;
            mMarriageRingBtn.SetActive(true);
            mHonorBtn.SetActive(true);
            eidolonId_ = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
            SetTip(eidolonId_, true);
            BJUtility.ClearChild(modelOffset_.gameObject);
            mHeroInfo = HeroManager.GetInstance().GetHeroInfo();
            playerItem_.SetActive(true);
            KnapsackIconView iconView = playerIconParent_.GetComponent<KnapsackIconView>();
            iconView.Refresh(mHeroInfo.GetCharactorId(), false);
            playerLevel_.text = mHeroInfo.GetLevel().ToString();
            playerStar_.text = BJUtility.CreateQualityStarMini(mHeroInfo.GetStar());

            List<int> suitEquipIdList = HeroManager.GetInstance().GetSuitEquipIds();
            mBehavior.StartCoroutine(HeroModelView(suitEquipIdList));
            string nature = GlobalConfig.GetInstance().GetNature(mHeroInfo.GetNature());
            mEiNatureSprite_.spriteName = GlobalConfig.GetInstance().GetNature(mHeroInfo.GetNature());
            eiNameLabel_.text = PlayerInfo.GetInstance().GetName();
            GetHeroDetailInfo();
            mBehavior.StartCoroutine(InitHeroInfo(mHeroInfo.GetCharactorId()));
            SkillHeroInfo();
            mEidolonInfoStarLabel.text = BJUtility.CreateQualityStar(mHeroInfo.GetStar());
            replaceBtn.SetActive(false);
            mReplaceBtnNone.SetActive(true);
            InitAssistItem();
        }
        /// <summary>
        /// Tags the assist icon with the current selection. When step 10131's condition is met it
        /// shows that character's assist artifact; otherwise it hides the position. If the step
        /// config is missing, the position is left as it was.
        /// </summary>
        private void InitAssistItem()
        {
            NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10131);
            assistArtifactItem.isAssistIcon = true;
            assistArtifactItem.curEidolonId = eidolonId_;
            if (data != null)
            {
                assistArtifactPos.SetActive(true);
                if (GuideCondition.IsFulfil(data.conditionConfig, false))
                {
                    assistArtifactItem.InitArtifact(EidolonManager.GetInstance().GetArtifactInfo(EidolonManager.GetInstance().GetAssistArtifactUid(eidolonId_)));
                }
                else
                {
                    assistArtifactPos.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Two frames later it loads the hero model wearing the given suit equipment ids, running
        /// the load on mRoot.
        /// </summary>
        private IEnumerator HeroModelView(List<int> equipIdList)
        {
            yield return 0;
            yield return 0;
            mRoot.StartCoroutine(CharactorFactory.GetInstance().LoadHeroAsnyc(mHeroInfo.GetCharactorId(), equipIdList,
                modelOffset_, delegate(GameObject heroGo)
                {
                    CharactorFactory.GetInstance().AdaptToUIShow(heroGo);
                    WidgetRenderQueueModifierChange.AddIfNull(heroGo, mlineupPanelBg);
                }));
        }
        /// <summary>
        /// Rebuilds the stat view from the hero's battle props and fills the nature, damage type
        /// and battle type labels. mHeroInfo is read for the level and combat labels before it is
        /// re-fetched, so it must already be set.
        /// </summary>
        private void GetHeroDetailInfo()
        {
            BJDebug.Log("------------------------" + HeroManager.GetInstance().GetHeroInfo().GetCharactorId());
            BJUtility.ClearChild(mEidolonInfoItemParent);
            eiLevelText_.text = "LV." + mHeroInfo.GetLevel().ToString();
            fightingLabel.text = mHeroInfo.GetBattleCombat().ToString();
            mBattlePropView = BattlePropView.Create(mEidolonInfoItemParent);
            mBattlePropView.viewType = BattlePropView.ViewType.onlyBaseProp;
            mHeroInfo = HeroManager.GetInstance().GetHeroInfo();
            mBattlePropView.Init(mHeroInfo.GetBattleProp(), mEidolonInfoItemPre);
            mBattlePropView.SetRowLimit(0);
            mBattlePropView.ResetGrid(new Vector2(315, 42));
            mBattlePropView.Refresh(mHeroInfo.GetBattleProp());

            mNatureLabel.text = mDetailBLL.GetDragonName();
            natureSprite.spriteName = mDetailBLL.GetDragonNatureIcon();
            damageLabel.text = LanguageManager.GetInstance().GetText("damage_type_label");
            damageType.text = GlobalConfig.GetInstance().GetDamageTypeDesc(HeroManager.GetInstance().GetMyHeroConfig().GetBattleType());
            mBattleTypeLabel.text = string.Format(LanguageManager.GetInstance().GetText("eidolon_type_label"), string.Empty);
            mBattleTypeText.text = LanguageManager.GetInstance().GetText("knapsack_item_" + HeroManager.GetInstance().GetHeroInfo().GetCharactorId() + "_target");
            // The corner sprite is the EidolonBattleType enum name of the hero config's battle
            // type plus "_corner".
            mBattleTypeSprite.spriteName = ((EidolonBattleType)HeroManager.GetInstance().GetMyHeroConfig().GetBattleType()).ToString() + "_corner";
            viewDetail.text = LanguageManager.GetInstance().GetText("view_detail_label");
        }
        /// <summary>
        /// For the hero, only the nature text pair refreshes here, since the other hero fields come
        /// from GetHeroDetailInfo. For an eidolon every field is rebuilt from mConfig; the level
        /// and combat labels change only when an EidolonInfo exists, so otherwise they keep their
        /// previous text.
        /// </summary>
        private void GetDetailInfo()
        {
            if (eidolonId_ == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                mNatureTypeText.Refresh();
            }
            else
            {
                natureSprite.spriteName = Enum.GetName(typeof(NatureType), mConfig.GetNature());
                BJUtility.ClearChild(mEidolonInfoItemParent);
                mBattlePropView = BattlePropView.Create(mEidolonInfoItemParent);
                mBattlePropView.viewType = BattlePropView.ViewType.onlyBaseProp;
                EidolonInfo mInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId_);
                if (mInfo != null)
                {
                    mBattlePropView.Init(mInfo.GetBattleProp(), mEidolonInfoItemPre);
                    eiLevelText_.text = "LV." + mInfo.GetLevel().ToString();
                    fightingLabel.text = mInfo.GetBattleCombat().ToString();
                }
                mBattlePropView.SetRowLimit(0);
                mBattlePropView.ResetGrid(new Vector2(315, 42));
                mNatureTypeText.Refresh();
                mBattleTypeSprite.spriteName = EidolonManager.GetInstance().GetEidolonConfig(eidolonId_).GetBattleType().ToString() + "_corner";
                mBattleTypeLabel.text = string.Format(LanguageManager.GetInstance().GetText("eidolon_type_label"), string.Empty);
                mBattleTypeText.text = mConfig.GetTargetDesc();
                mNatureLabel.text = LanguageManager.GetInstance().GetText("eidolon_nature_color_" + mConfig.GetNature());
                damageLabel.text = LanguageManager.GetInstance().GetText("damage_type_label");
                damageType.text = mConfig.GetDamageTypeDesc();
                viewDetail.text = LanguageManager.GetInstance().GetText("view_detail_label");
            }
        }
        /// <summary>
        /// Clears the three skill sites. The main skill goes to the main site, the first attached
        /// skill to site one and every later attached skill to site two; skills that are neither
        /// main nor attached are not shown.
        /// </summary>
        private void SkillHeroInfo()
        {
            BJUtility.ClearChild(mMainSkillSite);
            BJUtility.ClearChild(mPassiveSkillSiteOne);
            BJUtility.ClearChild(mPassiveSkillSiteTwo);
            Dictionary<int, BattleSkill> mskillsMap = new Dictionary<int, BattleSkill>();
            mskillsMap = HeroManager.GetInstance().GetHeroInfo().GetSkillList();
            int passiveSlot = 1;
            foreach (var one in mskillsMap.Values)
            {
                if (one.IsMain())
                {
                    SkillItemController ctrl = SkillItemController.Create(mMainSkillSite, one);
                    ctrl.SetIconSize(130, 130);
                    AddSkillButtonScale(ctrl.GetObj(),mMainSkillSite);
                    continue;
                }
                if (one.IsAttached())
                {
                    if (passiveSlot == 1)
                    {
                        SkillItemController ctrl = SkillItemController.Create(mPassiveSkillSiteOne, one);
                        ctrl.SetIconSize(130, 130);
                        AddSkillButtonScale(ctrl.GetObj(),mPassiveSkillSiteOne);
                        ctrl.HideLv();
                        passiveSlot++;
                    }
                    else
                    {
                        SkillItemController ctrl = SkillItemController.Create(mPassiveSkillSiteTwo, one);
                        ctrl.SetIconSize(130, 130);
                        AddSkillButtonScale(ctrl.GetObj(),mPassiveSkillSiteTwo);
                        ctrl.HideLv();
                    }
                }
            }
        }
        /// <summary>
        /// Same placement as SkillHeroInfo, using the selected eidolon's skills. With no
        /// EidolonInfo the sites are left empty.
        /// </summary>
        private void SkillInfo()
        {
            BJUtility.ClearChild(mMainSkillSite);
            BJUtility.ClearChild(mPassiveSkillSiteOne);
            BJUtility.ClearChild(mPassiveSkillSiteTwo);
            if (EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId_) == null)
            {

                return;
            }
            EidolonInfo mInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId_);
            int passiveSlot = 1;
            foreach (var one in mInfo.GetSkills().Values)
            {
                if (one.IsMain())
                {
                    SkillItemController ctrl = SkillItemController.Create(mMainSkillSite, one);
                    ctrl.SetIconSize(130, 130);
                    AddSkillButtonScale(ctrl.GetObj(),mMainSkillSite);
                    continue;
                }

                if (one.IsAttached())
                {
                    if (passiveSlot == 1)
                    {
                        SkillItemController ctrl = SkillItemController.Create(mPassiveSkillSiteOne, one);
                        ctrl.SetIconSize(130, 130);
                        AddSkillButtonScale(ctrl.GetObj(),mPassiveSkillSiteOne);
                        ctrl.HideLv();
                        passiveSlot++;
                    }
                    else
                    {
                        SkillItemController ctrl = SkillItemController.Create(mPassiveSkillSiteTwo, one);
                        ctrl.SetIconSize(130, 130);
                        AddSkillButtonScale(ctrl.GetObj(),mPassiveSkillSiteTwo);
                        ctrl.HideLv();
                    }
                }
            }
        }

        /// <summary>
        /// Adds press feedback to a skill icon. The scale tween acts on the site object rather than
        /// the icon, with zero duration so the change is instant, and with the pressed scale at
        /// 0.8.
        /// </summary>
        public void AddSkillButtonScale(GameObject parent, GameObject tweenTarget_)
        {
            parent.AddComponent<UIButtonScale>().tweenTarget = tweenTarget_.transform;
            UIButtonScale button = parent.GetComponent<UIButtonScale>();
            button.duration = 0f;
            button.hover = new Vector3(1, 1, 1);
            button.pressed = new Vector3(.8f, .8f, .8f);
        }
    }
}
