/*
 * Fills one catalogue cell in one of two modes: InitInfo shows an owned artifact with its level,
 * stars, lineup or helper badge and combat value, while InitConfig shows a config with fragment
 * progress and a summon or get button. Each mode clears the other's field, so exactly one of info_
 * and config_ is set, and the button handlers rely on that. A summon request on success merges the
 * reply and makes the parent catalogue rebuild itself.
 */
using UnityEngine;

namespace Base
{
    public class ArtifactHandBookItem
    {
        public LSharpBehavior behavior_;
        public KnapsackIconView iconView_;
        public UILabel levelLab_;
        public UILabel starLab_;
        public UILabel nameLab_;
        public UILabel lineupLab_;
        public UILabel lineupLab1_;
        public UILabel sliderLab_;
        public UILabel promoteLab_;
        public UILabel summonLab_;
        public UILabel summonBtnLab_;
        public UILabel battleCombate, battleCombateValue,messageLab;

        public UISlider stoneSlider_;

        public GameObject promoteBtn_;
        public GameObject summonBtn_;
        public GameObject getBtn_;
        public GameObject lineupObj_;

        public GameObject lvObj;

        public ArtifactInfo info_;
        public ArtifactConfig config_;

        /// <summary>
        /// Catalogue that created this cell; used after a summon to rebuild the whole list.
        /// </summary>
        public ArtifactHandBookController mParentC;

        public ArtifactHandBookItem(LSharpBehavior behavior)
        {
            behavior_ = behavior;

            battleCombate = behavior_.GetLabel("battle_combate");
            battleCombateValue = behavior_.GetLabel("battle_combattle_value");
            messageLab = behavior_.GetLabel("message");

            lvObj = behavior.GetCtrl("eidolon_list_item_lv_bg_sprite");
            iconView_ = behavior_.GetCtrl("eidolon_list_icon_parent").GetComponent<KnapsackIconView>();
            levelLab_ = behavior_.GetLabel("eidolon_list_item_lv_parent");
            starLab_ = behavior_.GetLabel("eidolon_list_item_star_parent");
            nameLab_ = behavior_.GetLabel("eidolon_list_item_name_parent");
            lineupLab_ = behavior_.GetLabel("embattle_title_already_in_embattle");
            lineupLab1_ = behavior_.GetLabel("embattle_title_already_in_embattle1");
            sliderLab_ = behavior_.GetLabel("eidolon_item_num_label");
            promoteLab_ = behavior_.GetLabel("eidolon_list_item_promote_btn_lab");
            summonLab_ = behavior_.GetLabel("eidolon_list_item_summon_parent");
            summonBtnLab_ = behavior_.GetLabel("summon_btn_lab");

            stoneSlider_ = behavior_.GetSlider("eidolon_list_item_summon");
            promoteBtn_ = behavior_.GetCtrl("eidolon_list_item_promote_btn");
            summonBtn_ = behavior_.GetCtrl("summon_btn");
            lineupObj_ = behavior_.GetCtrl("eidolon_list_item_use_sprite");
            getBtn_ = behavior_.GetCtrl("get_btn");

            lineupLab_.text = LanguageManager.GetInstance().GetText("embattle_title_already_in_embattle");
            lineupLab1_.text = LanguageManager.GetInstance().GetText("already_assist_tip");

            UIEventListener.Get(promoteBtn_).onClick = OnPromote;
            UIEventListener.Get(summonBtn_).onClick = OnSummon;
            UIEventListener.Get(getBtn_).onClick = OnGet;
        }

        /// <summary>
        /// Only reachable in config mode, where the get button is shown, so config_ is set.
        /// </summary>
        private void OnGet(GameObject go)
        {
            GetPathPanelController.Create(config_.costInfo[0].GetItemType());
        }

        /// <summary>
        /// Config mode: level, promote and badge are hidden, and the icon, slider and name come
        /// from the first cost item of the config.
        /// </summary>
        public void InitConfig(ArtifactConfig config, ArtifactHandBookController cr)
        {
            mParentC = cr;
            config_ = config;
            info_ = null;

            lvObj.SetActive(false);
            promoteBtn_.SetActive(false);
            lineupObj_.SetActive(false);

            levelLab_.text = string.Empty;
            starLab_.text = string.Empty;

            stoneSlider_.gameObject.SetActive(true);
            iconView_.Refresh(config.costInfo[0].GetItemType(), false);
            nameLab_.text = config.GetName();

            int own = KnapsackManager.GetInstance().GetItemNum(config.costInfo[0].GetItemType());
            int need = config.costInfo[0].GetOffset();
            // Progress is owned over needed, e.g. 3 of 10 shows "3/10" with the slider at 0.3.
            sliderLab_.text = own + "/" + need;
            stoneSlider_.value = own / (float)need;

            // Summon is offered only when the cost is fully met, otherwise the get button replaces
            // it.
            if (KnapsackManager.GetInstance().IsItemEnough(config.costInfo[0]))
            {
                summonBtn_.SetActive(true);
                getBtn_.SetActive(false);
                summonLab_.gameObject.SetActive(true);
            }
            else
            {
                summonLab_.gameObject.SetActive(false);
                summonBtn_.SetActive(false);
                getBtn_.SetActive(true);
            }
            // Combat and helper texts are cleared because a reused cell may still hold values from
            // an owned artifact.
            battleCombateValue.text = string.Empty;
            battleCombate.text = string.Empty;
            messageLab.text = string.Empty;
        }

        /// <summary>
        /// Owned mode: the promote button, level and stars are shown and the summon controls are
        /// hidden.
        /// </summary>
        public void InitInfo(ArtifactInfo info, ArtifactHandBookController cr)
        {
            mParentC = cr;
            info_ = info;
            config_ = null;
            lvObj.SetActive(true);
            nameLab_.text = info_.GetName();


            iconView_.Refresh(info.id, false);
            getBtn_.SetActive(false);

            summonBtn_.SetActive(false);
            summonLab_.gameObject.SetActive(false);
            stoneSlider_.gameObject.SetActive(false);

            levelLab_.text = info.level.ToString();
            promoteBtn_.SetActive(true);

            starLab_.text = BJUtility.CreateStar(info.star, "xx|");
            // The lineup artifact gets the lineup badge; otherwise an artifact with a helper gets
            // a blue badge with the assist text, and any other gets no badge.
            if (EmbattleManager.GetInstance().lineupArtifact == info.uid)
            {
                lineupObj_.SetActive(true);
                lineupObj_.GetComponent<UISprite>().spriteName = "common_tshi_di";
                lineupLab_.gameObject.SetActive(true);
                lineupLab1_.gameObject.SetActive(false);
            }
            else
            {
                int assistId = info.assistId;
                if (assistId != 0)
                {
                    lineupObj_.SetActive(true);
                    lineupObj_.GetComponent<UISprite>().spriteName = "common_tshi_di_lan";
                    lineupLab_.text = LanguageManager.GetInstance().GetText("already_assist_tip");
                }
                else
                {
                    lineupObj_.SetActive(false);
                }
            }


            // The helper line names the player when the helper is the hero's character, otherwise
            // the eidolon's title from its config.
            if (info_.assistId != 0)
            {
                if (info_.assistId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId()) {
                    messageLab.text = string.Format(LanguageManager.GetInstance().GetText("assist_tip_eidolon"), PlayerInfo.GetInstance().GetName());
                } 
                else
                {
                    messageLab.text = string.Format(LanguageManager.GetInstance().GetText("assist_tip_eidolon"), EidolonManager.GetInstance().GetEidolonConfig(info_.assistId).GetEidolonTitle());
                }
            }
            else
            {
                messageLab.text = string.Empty;
            }

            battleCombate.text = LanguageManager.GetInstance().GetText("friend_fighting_capacity");
            battleCombateValue.text = info_.GetBattleCombate().ToString();
        }

        private void OnPromote(GameObject go)
        {
            // Promote is ignored in config mode, where no owned artifact is set.
            if (info_ == null)
            {
                return;
            }
            ArtifactPromoteCtr.Create(info_.uid);
        }

        private void OnSummon(GameObject go)
        {
            // The cost is checked again at click time, since item counts may have changed after
            // the cell was drawn.
            if (KnapsackManager.GetInstance().IsItemEnough(config_.costInfo[0]))
            {
                SocketNetCommand command = new SocketNetCommand(NetProtocol.ARTIFACT_SUMMON, SuccessSummon, FailSummon);
                command.AddField("artifactId", config_.id);
                SocketManager.GetInstance().Send(command);
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("artifact_pice_not_enough"), true);
                return;
            }
        }

        /// <summary>
        /// Currency changes and the new artifact are merged first, so that InitStart on the parent
        /// rebuilds the lists from updated data and returns to the full view.
        /// </summary>
        private void SuccessSummon(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            EidolonManager.GetInstance().AddOrUpdataArtifactInfo(json.Get("artifact"));

            mParentC.InitStart();
        }

        /// <summary>
        /// A failed summon changes nothing and the cell stays as drawn.
        /// </summary>
        private void FailSummon(JsonValue json)
        {
        }
    }
}
