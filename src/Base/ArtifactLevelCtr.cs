/*
 * Controls the level tab of an artifact detail view. On the first Init it loads the tab prefab
 * under the behaviour and looks up its controls. On each Init it redraws the level, experience bar
 * and attribute rows from EidolonManager for the stored uid, and it hands the uid to the embedded
 * exp-goods panel. The lineup button puts this artifact on or off as the lined-up one, asking for
 * confirmation when any artifact is already lined up, and sends a single request. On success it
 * updates EmbattleManager's lineupArtifact locally and calls the parent callback given to Create.
 */
using UnityEngine;
using System.Collections.Generic;
using SystemDelegate;

namespace Base
{
    public class ArtifactLevelCtr
    {
        private const string TAB_PREFAB_NAME = "b_w_level_tab_content";
        private LSharpBehavior mBehavior;

        //Level
        private UILabel mCurLevelLab;
        private UILabel mNextLevelLab;
        private GameObject mEidolonInfoItemPre;
        private GameObject mEidolonInfoItemParent;
        //Exp adds jewelry window
        private GameObject mExpGoodsPanel;
        private GameObject mLineupBtn;
        private UILabel mLineupLab;
        private UILabel mAlreadyLineupLab;
        //Exp column
        private UILabel mExpLabel;
        private UISlider mExpSlider;

        //The currently selected jewelry unique id.
        private string mArtifactUid;
        //Next level
        private int mNextLevel;
        /// <summary>
        /// Supplied by Create and may be null; it is called after a lineup change and after
        /// RefreshPanel.
        /// </summary>
        private VoidDelegate refreshParent;
        /// <summary>
        /// Set while a lineup request is in flight, so repeated taps send nothing; it is cleared on
        /// success or failure.
        /// </summary>
        private bool isClickLineup = false;

        public ArtifactLevelCtr(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        /// <summary>
        /// preObj is deactivated after Init has run when artifactUid is empty.
        /// </summary>
        public static ArtifactLevelCtr Create(string artifactUid, GameObject preObj, VoidDelegate refreshParent)
        {
            ArtifactLevelCtr controller = BaseBehavior.GetControllerObj<ArtifactLevelCtr>(preObj);
            controller.refreshParent = refreshParent;
            controller.Init(artifactUid);
            if (artifactUid == string.Empty) {
                preObj.SetActive(false);
            }
            return controller;
        }

        private void InitStart()
        {
            mCurLevelLab = mBehavior.GetLabel("CurLevel");
            mNextLevelLab = mBehavior.GetLabel("NextLevel");
            //Exp label
            mExpLabel = mBehavior.GetLabel("eidolon_info_exp_val_label");
            mExpSlider = mBehavior.GetSlider("eidolon_info_exp_slider");
            mEidolonInfoItemPre = mBehavior.GetCtrl("eidolon_info_detail_prop_item_obj");
            mEidolonInfoItemParent = mBehavior.GetCtrl("eidolon_info_detail_prop_table");
            mExpGoodsPanel = mBehavior.GetCtrl("EidolonExpGoodsPanel");
            mLineupBtn = mBehavior.GetCtrl("lineup_btn");
            mLineupLab = mBehavior.GetLabel("lineupLab");
            mAlreadyLineupLab = mBehavior.GetLabel("alreadyLineupLab");
            UIEventListener.Get(mLineupBtn).onClick = OnLineup;
        }

        /// <summary>
        /// An artifact assisting a role cannot be lined up: the tip is shown and nothing is sent.
        /// </summary>
        private void OnLineup(GameObject go)
        {
            if (EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid).assistId != 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("artifact_assist_no_lineup_tip"), true);
                return;
            }

            // With no artifact lined up the request goes out straight away. Otherwise the player
            // confirms first, with a take-off prompt when this artifact is the lined-up one and a
            // replace prompt when it is another.
            if (EmbattleManager.GetInstance().lineupArtifact == string.Empty)
            {
                SendLineup(null);
            } else if (EmbattleManager.GetInstance().lineupArtifact == mArtifactUid)
            {
                TalraTo.ConfirmDlg.CreateConfirm(SendLineup, null, LanguageManager.GetInstance().GetText("get_off_artifact_tip"));
            }
            else
            {
                TalraTo.ConfirmDlg.CreateConfirm(SendLineup, null, LanguageManager.GetInstance().GetText("change_artifact_lineup_tip"));
            }
        }

        private void SendLineup(GameObject go)
        {
            if (isClickLineup) return;
            isClickLineup = true;

            SocketNetCommand command = new SocketNetCommand(NetProtocol.ARTIFACT_LINEUP, SuccessLineup, FaillLineup);
			// Sending an empty id takes this artifact off; sending its uid lines it up, replacing
			// any other.
			if (EmbattleManager.GetInstance().lineupArtifact == mArtifactUid)
            {
                command.AddField("id", string.Empty);    
            }
            else
            {
                command.AddField("id", mArtifactUid);
            }
            SocketManager.GetInstance().Send(command);
        }

        private void SuccessLineup(JsonValue json)
        {

            // Local state flips from what it was before the request: if this artifact was not
            // lined up it now is, otherwise lineupArtifact is cleared. The button label and tip
            // follow the new state.
            if (EmbattleManager.GetInstance().lineupArtifact != mArtifactUid)
            {
                mLineupLab.text = LanguageManager.GetInstance().GetText("artifact_down_lab");
                WeakTipController.Create(LanguageManager.GetInstance().GetText("b_w_lineup_success"), true);
                EmbattleManager.GetInstance().lineupArtifact = mArtifactUid;
            }
            else
            {
                mLineupLab.text = LanguageManager.GetInstance().GetText("artifact_lineup_lab");
                WeakTipController.Create(LanguageManager.GetInstance().GetText("b_w_down_success"), true);
                EmbattleManager.GetInstance().lineupArtifact = string.Empty;
            }
            if (refreshParent != null)
            {
                refreshParent();
            }

            isClickLineup = false;
        }

        private void FaillLineup(JsonValue json)
        {
            isClickLineup = false;
        }

        public void OnDestroy()
        {

        }

        /// <summary>
        /// Returns silently when the uid has no info. At the max level from GetHeroMaxLv the bar is
        /// full with "Max" labels; otherwise SetExpSlider draws the progress.
        /// </summary>
        private void InitEidolonExp()
        {
            ArtifactInfo info = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
            if (info == null) return;
            if (info.level == GlobalConfig.GetInstance().GetHeroMaxLv())
            {
                mCurLevelLab.text = "LV." + info.level;
                mNextLevelLab.text = "Max";

                mExpLabel.text = "Max";
                mExpSlider.value = 1;
            }
            else
            {
                SetExpSlider();
            }
        }

        public void ChangeSlider()
        {
            SetExpSlider();
        }

        /// <summary>
        /// Level thresholds are treated as cumulative: the bar shows experience earned since the
        /// current level's needExp out of the gap to the next level's. Example: needExp 100 at
        /// level 5 and 250 at level 6 with exp 160 gives "60/150" and a slider value of 0.4.
        /// </summary>
        private void SetExpSlider()
        {
            ArtifactInfo curInfo = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
            // The config supplies levelUpType, which selects the level table for both threshold
            // lookups.
            ArtifactConfig config = EidolonManager.GetInstance().GetArtifactConfigById(curInfo.id);

            if (curInfo.level == GlobalConfig.GetInstance().GetHeroMaxLv())
            {
                mExpLabel.text = "Max";
                mCurLevelLab.text = "LV." + curInfo.level;
                mNextLevel = curInfo.level + 1;
                mNextLevelLab.text = "LV." + mNextLevel;

                mExpSlider.value = 1;
            }
            else
            {
                mCurLevelLab.text = "LV." + curInfo.level;
                mNextLevel = curInfo.level + 1;
                mNextLevelLab.text = "LV." + mNextLevel;

                ArtifactLevelConfig nextLevel = EidolonManager.GetInstance().GetArtifactLevelConfig(config.levelUpType, mNextLevel);
                ArtifactLevelConfig curLevel = EidolonManager.GetInstance().GetArtifactLevelConfig(config.levelUpType, curInfo.level);

                int curExp = curInfo.exp - curLevel.needExp;
                int nextExp = nextLevel.needExp - curLevel.needExp;
                mExpLabel.text = curExp + "/" + nextExp;
                mExpSlider.value = curExp / (float)nextExp;
            }
        }

        //Replace the good panel.
        private void ChangeThePaenl()
        {
            // Activates the panel and passes it the uid and this controller, so the exp panel
            // works on the same artifact as this tab.
            mExpGoodsPanel.SetActive(true);
            ArtifactAddExpCtr ctr = BaseBehavior.GetControllerObj<ArtifactAddExpCtr>(mExpGoodsPanel);
            ctr.InitPanel(mArtifactUid, this);
        }

        /// <summary>
        /// Returns before building anything when no ArtifactInfo exists for id. The tab prefab is
        /// created and InitStart is run only when the tab is absent, so repeated calls reuse the
        /// same controls and listener; the three redraw steps run every time.
        /// </summary>
        public void Init(string id)
        {
            mArtifactUid = id;
            if (EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid) == null) return;

            if (mBehavior.GetCtrl(TAB_PREFAB_NAME) == null)
            {
                GameObject tabObj = AssetBundleLoad.Instance.CreateGameObject(TAB_PREFAB_NAME);
                NGUIUtility.SetParent(tabObj, mBehavior.gameObject);
                // Runs before InitStart, so the control lookups happen after the tab is attached
                // and recorded.
                mBehavior.RecordUI(tabObj.transform, true);
                mBehavior.SetTabDepth();

                InitStart();
            }

            

            ShowDetailInfo();
            InitEidolonExp();
            ChangeThePaenl();
        }

        /// <summary>
        /// Redraws everything for the current uid, then notifies the parent.
        /// </summary>
        public void RefreshPanel()
        {
            Init(mArtifactUid);
            if (refreshParent != null)
            {
                refreshParent();
            }
        }

        //Displays jewelry attribute information.
        public void ShowDetailInfo()
        {
            ArtifactInfo info = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
            ArtifactConfig config = EidolonManager.GetInstance().GetArtifactConfigById(info.id);
            // Old rows are removed first so that a redraw does not stack rows.
            BJUtility.ClearChild(mEidolonInfoItemParent);
            if (EmbattleManager.GetInstance().lineupArtifact == info.uid)
            {
                mLineupLab.text = LanguageManager.GetInstance().GetText("artifact_down_lab");
            }
            else
            {
                mLineupLab.text = LanguageManager.GetInstance().GetText("artifact_lineup_lab");
            }
            // Only the four base props (attack, hp, armor, magicArmor) get rows; any other key
            // maps to 5 in IsBaseBattleProp and is skipped. The growth text is filled only below
            // the max level, so at max the rows show no increase.
            foreach (var item in info.GetBattlePropMap())
            {
                string addValue = string.Empty;
                if (IsBaseBattleProp(item.Key) != 5)
                {
                    if (info.level < GlobalConfig.GetInstance().GetHeroMaxLv()) {
                        addValue = GetAddValue(config, item);
                    }
                    ShowPropItemNext.Create(mEidolonInfoItemPre, mEidolonInfoItemParent, item.Key, item.Value, addValue);
                }
            }
            mEidolonInfoItemParent.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Returns the config's per-level growth for a base prop as text, and empty for anything
        /// else.
        /// </summary>
        private string GetAddValue(ArtifactConfig cur, KeyValuePair<string, string> item)
        {
            //Battle performance BattlePropEnum
            switch (IsBaseBattleProp(item.Key))
            {
                case 1:
                    return cur.attackGrowth.ToString();
                case 2:
                    return cur.hpGrowth.ToString();
                case 3:
                    return cur.armorGrowth.ToString();
                case 4:
                    return cur.magicArmorGrowth.ToString();
                case 5:
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Maps a prop key to a code: attack 1, hp 2, armor 3, magicArmor 4, anything else 5.
        /// GetAddValue switches on the same codes.
        /// </summary>
        private int IsBaseBattleProp(string prop)
        {
            if (prop == BattlePropEnum.attack.ToString()) {  //attack_attack
                return 1;
            }

            if (prop == BattlePropEnum.armor.ToString())
            {//phy defense_armor
                return 3;
            }

            if (prop == BattlePropEnum.hp.ToString())
            { //hp_hp
                return 2;
            }
            if (prop == BattlePropEnum.magicArmor.ToString())
            {  //Magic defense penetration_magicArmor
                return 4;
            }
            return 5;
        }

        /// <summary>
        /// Shows or hides the tab content; it does nothing before Init has created the tab.
        /// </summary>
        public void HideMe(bool isHide)
        {
            if (mBehavior.GetCtrl(TAB_PREFAB_NAME) != null)
            {
                mBehavior.GetCtrl(TAB_PREFAB_NAME).SetActive(!isHide);
            }
        }
    }
}
