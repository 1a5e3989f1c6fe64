/*
 * Fills the result panel shown for a single summoned card. The constructor looks up the controls
 * and wires the retry and exit buttons. Init stores the SummonController, clears earlier icons and
 * models, and shows the first new eidolon's name, nature value, skills and 3D model. Retry asks
 * the controller to summon again, closes the panel, then runs onClickRetry if one is set.
 */
using UnityEngine;

namespace Base
{
    //召唤精灵获得物品-但当前只有一张卡时使用
    public class SummonRewardInfoController
    {
        private UIComponent root_;
        /// <summary>
        /// Optional; invoked after a retry once the panel has been ended.
        /// </summary>
        public SystemDelegate.VoidDelegate onClickRetry;
        public GameObject rewardPos;
        public GameObject retryBtn;
        public GameObject exitBtn;
        public BJLanguageTextPair retryTip;
        public BJLanguageTextPair categoryTip;
        public UILabel categoryValue;
        public UILabel eidolonName;
        public UIGrid skillContainer;
        private EidolonConfig tmpConfig_;
        private SummonController summonC_;
        private LSharpBehavior behavior_;
        public SummonRewardInfoController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }
        public void InitStart()
        {
            root_ = behavior_.gameObject.GetComponent<UIComponent>();
            rewardPos = behavior_.GetCtrl("reward_info_pos_obj");
            retryTip = behavior_.GetTextPair("summon_retry_key");
            categoryTip = behavior_.GetTextPair("battle_prop_category");
            categoryValue = behavior_.GetLabel("reward_info_category_value");
            eidolonName = behavior_.GetLabel("reward_info_eidolon_name");
            skillContainer = behavior_.GetGrid("reward_info_skill_grid");
            retryBtn = behavior_.GetCtrl("retry_btn");
            exitBtn = behavior_.GetCtrl("exit_reward_btn");

            UIEventListener.Get(retryBtn).onClick = OnReSummonOneTime;
            UIEventListener.Get(exitBtn).onClick = OnClosePanel;
        }

        public void OnClosePanel(GameObject go)
        {
            root_.End();
        }
        public void OnReSummonOneTime(GameObject go)
        {
            // summonC_ is set only by Init, so Init must have run before the retry button is
            // tapped.
            summonC_.OnClickSummonImpl();
            root_.End();
            if (onClickRetry != null)
                onClickRetry();
        }

        public void Init(SummonReward inReward,SummonController summonC)
        {
            summonC_ = summonC;
            retryTip.Refresh();
            categoryTip.Refresh();
            ResetPanelUI();
            // Requires at least one new eidolon in the reward, since index 0 is read directly.
            InitEidolonInfo(inReward.eidolonItems[0]);
        }

        private void InitEidolonInfo(EidolonInfo eidolonInfo)
        {
            tmpConfig_ = EidolonManager.GetInstance().GetEidolonConfig(eidolonInfo.GetEidolonID());
            eidolonName.text = tmpConfig_.GetName();
            int eidolonNature = tmpConfig_.GetNature();
            // Shows the nature as its raw integer.
            categoryValue.text = eidolonNature.ToString();
            var eidolonSkills = eidolonInfo.GetSkills();
            int maxSkill = GlobalConfig.GetInstance().GetEidolonMaxStar();

            foreach (BattleSkill skill in eidolonSkills.Values)
            {
                // Creates one skill icon per skill under the grid.
                SkillItemController.Create(skillContainer.gameObject, skill, false,true);
            }
            // The grid lays its new children out on its next update.
            skillContainer.repositionNow = true;
            // The model loads asynchronously under rewardPos and is adapted for UI display once
            // loaded.
            GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(tmpConfig_.GetId(), rewardPos, chGo =>
            {
                CharactorFactory.GetInstance().AdaptToUIShow(chGo, true);
            }));
        }


        private void ResetPanelUI()
        {
            // GameObject.Destroy takes effect at the end of the frame, so childCount holds steady
            // and indexing by i visits every old child.
            for (int i = 0; i < rewardPos.transform.childCount; i++)
            {
                GameObject child = rewardPos.transform.GetChild(i).gameObject;
                GameObject.Destroy(child);
            }
            for (int i = 0; i < skillContainer.gameObject.transform.childCount; i++)
            {
                GameObject child = skillContainer.gameObject.transform.GetChild(i).gameObject;
                GameObject.Destroy(child);
            }
        }
    }

}
