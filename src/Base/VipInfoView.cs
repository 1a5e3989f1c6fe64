/*
 * Shows the player's VIP level, charge progress toward the next level and the full-level state on
 * a panel bound through an LSharpBehavior. The constructor looks up each widget by name, fills
 * them once through RefreshUpper, and starts a per-frame coroutine on the behavior. That coroutine
 * polls VipManager and KnapsackManager and redraws a part only when its cached value differs. Init
 * can be called later to switch the button caption and force a full redraw. The cached fields
 * vipLevel, vipScore, nextVipScore and diamond are the baseline the coroutine compares against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Base
{
    public class VipInfoView {
        public BJLanguageTextPair curVipLevelLabel;
        public BJLanguageTextPair vipNumLabel;
        public UILabel vipRightLabel;
        public GameObject notFullLevelObj;
        public BJLanguageTextPair vipFullLevelLabel;
        public BJLanguageTextPair vipScoreIntro;
		public UISlider scoreSlider;
        public UIButton vipRightBtn;
		
        int vipLevel;//当前vip等级
        int vipScore;//当前充值值
        /// <summary>
        /// Score still missing to reach the next level, as returned by GetNextVipNeed; it is zero
        /// when no next level is configured.
        /// </summary>
        int nextVipScore;
        int diamond;

        bool addLevel = false;
        int lastVipLevel;//用来记录原vip等级

		LSharpBehavior behavior_;
        UILabel introlabel_one;
        UILabel upgradeNum;
        UILabel introlabel_two;
		UILabel nextLabel;
		
		public List<EventDelegate> vipRightClick = new List<EventDelegate>();
		
		/// <summary>
		/// The behavior's hierarchy must already hold every widget named in InitInfo, and the
		/// update coroutine runs on that behavior.
		/// </summary>
		public VipInfoView(LSharpBehavior behavior)
		{
			behavior_ = behavior;
            InitInfo();
        }

        private void InitInfo()
        {
            curVipLevelLabel = behavior_.GetTextPair("vip_level_intro");
            vipFullLevelLabel = behavior_.GetTextPair("vip_full_level");
            // The full-level text is filled once here with no arguments; RefreshUpper and DoUpdate
            // only toggle whether it is shown.
            vipFullLevelLabel.Refresh();
            vipNumLabel = behavior_.GetTextPair("vip_num");

            vipRightLabel = behavior_.GetLabel("vip_right_btn_label");
            vipScoreIntro = behavior_.GetTextPair("basic_exp_value_format");
            notFullLevelObj = behavior_.GetCtrl("not_full_level_obj");
            scoreSlider = behavior_.GetSlider("vip_score_slider");

            introlabel_one = behavior_.GetLabel("charge_upgrade_introLabel1");
            introlabel_two = behavior_.GetLabel("charge_upgrade_introLabel2");
            upgradeNum = behavior_.GetLabel("charge_upgrade_num");
			nextLabel = behavior_.GetLabel("charge_upgrade_intro");
            vipLevel = VipManager.GetInstance().GetVipLevel();
            RefreshUpper();

            // Started last, so the first comparisons in DoUpdate run against the values
            // RefreshUpper has just cached.
            behavior_.StartCoroutine(DoUpdate());
        }
		
		/// <summary>
		/// isDetailorPay picks which of two localized captions the right button shows; everything
		/// else is then redrawn from VipManager.
		/// </summary>
		public void Init(bool isDetailorPay)
		{
			if(isDetailorPay)
				vipRightLabel.text = LanguageManager.GetInstance().GetText("vip_right_btn");
			else
				vipRightLabel.text = LanguageManager.GetInstance().GetText("vip_right_pay_btn");
			RefreshUpper();
		}

		void RefreshUpper()
        {
            vipLevel = VipManager.GetInstance().GetVipLevel();
            // Syncing lastVipLevel here keeps DoUpdate from redrawing the level labels again on
            // its next frame.
            lastVipLevel = vipLevel;
            vipScore = VipManager.GetInstance().GetVipScore();
            curVipLevelLabel.Refresh(vipLevel.ToString());
            vipNumLabel.Refresh(vipLevel.ToString());
            RefreshCurOwnScore();
            // Must run before the slider line below, because it sets nextVipScore from the
            // vipLevel just read.
            RefreshChargeValue();
			if(vipLevel >= VipManager.GetInstance().GetMaxLevel())
			{
				//满级金条标志
                notFullLevelObj.SetActive(false);
                vipFullLevelLabel.Active(true);
			}
			else
			{
				vipFullLevelLabel.Active(false);
				notFullLevelObj.SetActive(true);
				// The fill is the earned score over the score at the next threshold: with vipScore
				// 300 and 200 still needed, the slider shows 300 / 500 = 0.6.
				scoreSlider.value = (float)vipScore / (nextVipScore+vipScore);
			}
        }

        private IEnumerator DoUpdate()
        {
            while (true)
            {
                // Yields one frame per pass, so each check below runs once a frame for as long as
                // the behavior runs the coroutine.
                yield return 0;

                // This branch only switches to the full-level display and never switches back.
                // nextVipScore is not recomputed here; the score check below does that when the
                // score changes.
                if (lastVipLevel != VipManager.GetInstance().GetVipLevel())
                {
                    vipLevel = VipManager.GetInstance().GetVipLevel();
                    lastVipLevel = vipLevel;
                    curVipLevelLabel.Refresh(VipManager.GetInstance().GetVipLevel().ToString());
                    vipNumLabel.Refresh(vipLevel.ToString());

                    if (vipLevel >= VipManager.GetInstance().GetMaxLevel())
                    {
                        notFullLevelObj.SetActive(false);
                        vipFullLevelLabel.Active(true);
                    }
                }

                // Recomputed every frame from the cached pair, so the slider follows any new
                // nextVipScore set by RefreshChargeValue.
                if (scoreSlider.value != (float)vipScore / (nextVipScore + vipScore))
                {
                    scoreSlider.value = (float)vipScore / (nextVipScore + vipScore);
                }

                if (diamond != KnapsackManager.GetInstance().GetDiamond())
                    RefreshCurOwnScore();

                // Reloading the score triggers RefreshChargeValue, which uses the vipLevel updated
                // above in the same frame.
                if (vipScore != VipManager.GetInstance().GetVipScore())
                {
                    vipScore = VipManager.GetInstance().GetVipScore();
                    RefreshChargeValue();
                }
            }
        }

        /// <summary>
        /// Caches the current diamond count, so the diamond check in DoUpdate stays quiet until the
        /// count changes again.
        /// </summary>
        void RefreshCurOwnScore()
        {
            diamond = KnapsackManager.GetInstance().GetDiamond();
            string text = LanguageManager.GetInstance().GetText("vip_score_own_intro");
            text = string.Format(text, diamond.ToString());
        }

        void RefreshChargeValue()
        {
            string text = LanguageManager.GetInstance().GetText("vip_charge_to_upgrade");
            // GetNextVipNeed subtracts VipManager's own score from the next level's start exp, so
            // the result does not depend on the cached vipScore.
            nextVipScore = VipManager.GetInstance().GetNextVipNeed(vipLevel);
            introlabel_one.text = LanguageManager.GetInstance().GetText("charge_upgrade_introLabel1");
            introlabel_two.text = LanguageManager.GetInstance().GetText("charge_upgrade_introLabel2");
            upgradeNum.text = nextVipScore.ToString();
			nextLabel.text = string.Format(LanguageManager.GetInstance().GetText("vip_level_intro"), vipLevel + 1);
            // At max level the progress text is a fixed literal. Otherwise the pair gets the
            // current score and the next threshold (score plus still needed), for example 300 and
            // 500.
            if (vipLevel >= VipManager.GetInstance().GetMaxLevel())
            {
                vipScoreIntro.label.text = "Max";
            }
            else
            {
                vipScoreIntro.Refresh(VipManager.GetInstance().GetVipScore().ToString(), (nextVipScore + VipManager.GetInstance().GetVipScore()).ToString());
            }
        }
	}
}
