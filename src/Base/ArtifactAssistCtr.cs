/*
 * Shows the helper unit assigned to one artifact and lets the player change or clear it. Create
 * binds the controller to a prefab object, and Init then loads the tab content once and fills the
 * title, the assist icon and the scaled property rows. The change button opens a selection panel
 * whose callback sends the assist request, and the clear button sends the same request with id 0.
 * A successful reply is merged into the managers, then Init runs again and refreshParent lets the
 * owning view redraw.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class ArtifactAssistCtr
    {
        public const string TAB_PREFAB_NAME = "b_w_assist_tab_content";

        public UILabel titleLab_;
        public UILabel assistLevelLab_;
        public UILabel assistStarLab_;
        public UILabel assistAddLab_;
        public UILabel curRateLab_;
        public UILabel curRateValue_;
        public UILabel addRateTip_;

        public UIGrid propGrid_;
        public GameObject unAssistBtn;
        public UILabel unAssistLab;

        public GameObject propItem_;

        public GameObject changeAssistRoal;
        public GameObject iconObj;

        public KnapsackIconView iconView_;
        public LSharpBehavior behavior_;

        /// <summary>
        /// Optional callback set by Create; invoked after every successful assist change so the
        /// owning panel can refresh its own data.
        /// </summary>
        SystemDelegate.VoidDelegate refreshParent;

        /// <summary>
        /// Row controllers cached by position so that InitProp can reuse existing grid children on
        /// later refreshes instead of spawning new ones.
        /// </summary>
        List<BattlePropItem> propItemsC = new List<BattlePropItem>();

        public ArtifactAssistCtr(LSharpBehavior behavior)
        {
            behavior_ = behavior;
        }

        public static ArtifactAssistCtr Create(string ArtifactUid, GameObject preObj, SystemDelegate.VoidDelegate refreshParent)
        {
            // Init runs even for an empty uid, so the fields are set up before the object is
            // hidden below.
            var behavior = BaseBehavior.GetControllerObj<ArtifactAssistCtr>(preObj);
            behavior.refreshParent = refreshParent;
            behavior.Init(ArtifactUid);
            if (ArtifactUid == string.Empty)
            {
                preObj.SetActive(false);
            }

            return behavior;
        }
        /// <summary>
        /// Uid of the artifact currently shown; kept so button handlers and the network reply can
        /// look the artifact up again.
        /// </summary>
        string mArtifactUid;
        public void Init(string artifactUid)
        {
            mArtifactUid = artifactUid;
            ArtifactInfo artifactInfo = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
            // With no artifact record nothing is bound or drawn, so the label fields stay unset if
            // this happens on the first call.
            if (artifactInfo == null) { return; }

            // The tab prefab is instantiated and its controls bound only on the first Init; repeat
            // calls (for example from SuccessAssist) find it already recorded and skip straight to
            // refreshing text.
            if (behavior_.GetCtrl(TAB_PREFAB_NAME) == null)
            {
                GameObject pre = AssetBundleLoad.Instance.CreateGameObject(TAB_PREFAB_NAME);
                NGUIUtility.SetParent(pre, this.behavior_.gameObject);
                behavior_.RecordUI(pre.transform, true);

                // Depth and InitStart must follow RecordUI, because InitStart looks the controls
                // up by name through the behavior.
                behavior_.SetTabDepth();
                InitStart();
            }

            // The artifact in the lineup cannot take a helper, so its title explains that instead
            // of the normal heading.
            if (EmbattleManager.GetInstance().lineupArtifact == artifactUid)
            {
                titleLab_.text = LanguageManager.GetInstance().GetText("artifact_lineup_no_assist_tip");
            }
            else
            {
                titleLab_.text = LanguageManager.GetInstance().GetText("b_w_assist_title");
            }


            InitProp();
            RefreshIcon(artifactInfo);

            assistAddLab_.text = LanguageManager.GetInstance().GetText("b_w_assist_prop_add_lab");
            addRateTip_.text = LanguageManager.GetInstance().GetText("b_w_rate_add_tip");
            unAssistLab.text = LanguageManager.GetInstance().GetText("b_w_un_assist_lab");
        }

        private void RefreshIcon(ArtifactInfo artifactInfo)
        {
            // An assistId of 0 means no helper: the icon and the clear button are hidden together.
            if (artifactInfo.assistId != 0)
            {
                iconObj.SetActive(true);
                unAssistBtn.SetActive(true);
                iconView_.Refresh(artifactInfo.assistId, false);
                HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();

                // The helper may be the player's hero or an eidolon; the hero is matched by its
                // character id, and any other id is looked up as an eidolon.
                if (artifactInfo.assistId == heroInfo.GetCharactorId())
                {
                    assistLevelLab_.text = heroInfo.GetLevel().ToString();
                    assistStarLab_.text = BJUtility.CreateQualityStarMini(heroInfo.GetStar());
                }
                else
                {
                    EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(artifactInfo.assistId);
                    assistLevelLab_.text = eidolonInfo.GetLevel().ToString();
                    assistStarLab_.text = BJUtility.CreateQualityStarMini(eidolonInfo.GetStar());
                }
            }
            else
            {
                iconObj.SetActive(false);
                unAssistBtn.SetActive(false);
            }
        }

        /// <summary>
        /// Binds every control by name and wires the two buttons; it must run once, after the tab
        /// prefab is recorded, and before any label is written.
        /// </summary>
        private void InitStart()
        {
            iconObj = behavior_.GetCtrl("iconObj");
            unAssistBtn = behavior_.GetCtrl("unAssistBtn");
            unAssistLab = behavior_.GetLabel("unAssistLab");


            titleLab_ = behavior_.GetLabel("b_w_assist_title");
            assistLevelLab_ = behavior_.GetLabel("assist_level_lab");
            assistStarLab_ = behavior_.GetLabel("assist_star_lab");
            assistAddLab_ = behavior_.GetLabel("b_w_assist_prop_add_lab");
            curRateLab_ = behavior_.GetLabel("cur_rate_lab");
            curRateValue_ = behavior_.GetLabel("cur_rate_value");
            addRateTip_ = behavior_.GetLabel("b_w_rate_add_tip");

            propGrid_ = behavior_.GetGrid("b_w_assist_prop_grid");

            propItem_ = behavior_.GetCtrl("BattlePropItemObj");

            changeAssistRoal = behavior_.GetCtrl("changeAssist");

            curRateLab_.text = LanguageManager.GetInstance().GetText("b_w_cur_rate_lab");

            iconView_ = behavior_.GetCtrl("assist_icon_").GetComponent<KnapsackIconView>();

            UIEventListener.Get(changeAssistRoal).onClick = OnChangeAssist;

            UIEventListener.Get(unAssistBtn).onClick = UnAssistId;
        }

        public void InitProp()
        {
            var info = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
            // Property values are scaled by assistRate from the star config for the artifact's id
            // and star; a missing config is replaced by a default one so the rate falls back to
            // that type's default.
            var config = EidolonManager.GetInstance().GetArtifactStarConfig(info.id, info.star);
            if (config == null)
            {
                config = new ArtifactStarConfig();
            }

            var list = info.GetBattlePropIntMap();
            var index = 0;
            // Rows are matched to map entries by position: an existing row is refreshed, and a new
            // child is cloned from propItem_ only when the map has more entries than cached rows.
            foreach (var item in list)
            {
                if (index < propItemsC.Count)
                {
                    // Each shown value is value * assistRate / 1000, e.g. a value of 200 with
                    // assistRate 500 gives 200 * 500 / 1000 = 100.
                    propItemsC[index].Refresh(item.Key, (item.Value * config.assistRate / 1000).ToString());
                }
                else
                {
                    GameObject obj = NGUITools.AddChild(propGrid_.gameObject, propItem_);
                    obj.SetActive(true);
                    BattlePropItem controller = BaseBehavior.GetControllerObj<BattlePropItem>(obj);
                    propItemsC.Add(controller);
                    propItemsC[index].Refresh(item.Key, (item.Value * config.assistRate / 1000).ToString());
                }
                index++;
            }
            // The same rate is also shown on its own, converted against a base of 1000.
            curRateValue_.text = BattleExtraProp.ConverseRate(config.assistRate, 1000f);
        }

        void OnChangeAssist(GameObject go)
        {
            // Changing the helper of the lineup artifact is refused with a short tip, matching the
            // title shown by Init.
            if (EmbattleManager.GetInstance().lineupArtifact == mArtifactUid)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("artifact_lineup_no_assist_tip"), true);
                return;
            }
            ArtifactInfo artifactInfo = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
            // The panel is opened with the current helper id, and its choice comes back through
            // ChangeaAssistId.
            ArtifactListPanelController.Create(artifactInfo.assistId).SetCallBack(ChangeaAssistId);
        }

        void UnAssistId(GameObject go)
        {
            ChangeaAssistId(0);
        }

        /// <summary>
        /// Sends one assist request for this artifact; passing 0 asks to remove the helper.
        /// </summary>
        void ChangeaAssistId(int value)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ARTIFACT_ASSIST, SuccessAssist, FailAssist);
            command.AddField("id", mArtifactUid);
            command.AddField("assistId", value);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Each record in the reply is merged only if its key is present; both the old and the new
        /// artifact and eidolon records may be returned, and every one that is present is applied
        /// before the view is rebuilt.
        /// </summary>
        void SuccessAssist(JsonValue json)
        {
            if (json.HasKey("oldArtifact"))
            {
                EidolonManager.GetInstance().AddOrUpdataArtifactInfo(json.Get("oldArtifact"));
            }
            if (json.HasKey("artifact"))
            {
                EidolonManager.GetInstance().AddOrUpdataArtifactInfo(json.Get("artifact"));
            }

            if (json.HasKey("eidolon"))
            {
                EidolonInfo eidInfo = new EidolonInfo();
                eidInfo.Init(json.Get("eidolon"));
                EidolonManager.GetInstance().AddEidolonInfo(eidInfo);
            }
            if (json.HasKey("oldEidolon"))
            {
                EidolonInfo eidInfo = new EidolonInfo();
                eidInfo.Init(json.Get("oldEidolon"));
                EidolonManager.GetInstance().AddEidolonInfo(eidInfo);
            }
            if (json.HasKey("hero")) 
            {
                // The hero record is built from the whole reply object rather than from the "hero"
                // value.
                HeroInfo heroInfo = new HeroInfo(json);
                HeroManager.GetInstance().HeroInfoPropChange(heroInfo);                
            }
            // Redraws this tab from the updated manager data before the parent is told to refresh.
            Init(mArtifactUid);
            refreshParent?.Invoke();
        }
        /// <summary>
        /// A failed request changes nothing, so the view keeps showing the previous helper.
        /// </summary>
        void FailAssist(JsonValue json) { }
    }
}
