/*
 * Builds the explanation panel for the time-limit ranking. Create loads the prefab, gets its
 * controller and fills it with the given rank, score, areas and explanation, then returns the
 * panel object rather than the controller. Init also picks a reward sentence by walking the
 * manager's reward tiers in order and stopping at the first tier whose score limit and rank range
 * the player meets.
 */
using UnityEngine;

namespace Base
{
	public class TimeLimitExplainCtr
	{
		public UILabel basicHeadLabelText_;
		public UILabel eidolonHeadLabelText_;
		public UILabel specialHeadLabelText_;
		public UILabel mRankLab;
		public UILabel mRankValue;
		public UILabel mScoreLab;
		public UILabel mScoreValue;
		public UILabel mAreaLab;
		public UILabel mAreaValue;
		public UILabel mExplainValue;
		public UILabel mRewardTip;
		public UILabel mRewardTTip;

		UITable mTable;

		public TimeLimitExplainCtr(LSharpBehavior  behavior)
		{
			basicHeadLabelText_ = behavior.GetLabel("basic_head_label");
			eidolonHeadLabelText_ = behavior.GetLabel("eidolon_head_label");
			specialHeadLabelText_ = behavior.GetLabel("special_head_label");
			mRankLab = behavior.GetLabel("basic_rank_lab");
			mRankValue = behavior.GetLabel("basic_rank_value");
			mRewardTip = behavior.GetLabel("basic_rank_reward_tip");
			mScoreLab = behavior.GetLabel("basic_score_lab");
			mScoreValue = behavior.GetLabel("basic_score_value");
			mAreaLab = behavior.GetLabel("basic_area_lab");
			mAreaValue = behavior.GetLabel("basic_area_value");
			mExplainValue =behavior.GetLabel("basic_rank_explain_tip");
			mTable = behavior.GetTabel("head_wide_table");
			mRewardTTip = behavior.GetLabel("basic_reward_t_lab");
		}

		public static GameObject Create(int rank,int score,string areas,string explain)
		{
			GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject("TimeLimitExplainPanel");
			TimeLimitExplainCtr pbc = BaseBehavior.GetControllerObj<TimeLimitExplainCtr>(panelObj);
			pbc.Init(rank,score,areas,explain);
			return panelObj;
		}
		
		private void Init(int rank,int score,string areas,string explain)
		{
			basicHeadLabelText_.text = LanguageManager.GetInstance().GetText("timeLimit_reward_title");
			eidolonHeadLabelText_.text = LanguageManager.GetInstance().GetText("battle_power_activity_explain_tab_lab");
			specialHeadLabelText_.text = LanguageManager.GetInstance().GetText("timeLimit_areas_title");
			mRankLab.text = LanguageManager.GetInstance().GetText("arena_main_rank");
			mScoreLab.text = LanguageManager.GetInstance().GetText("timeLimit_score_title");
			mAreaLab.text = LanguageManager.GetInstance().GetText("timeLimit_areas_lab");
			mRewardTTip.text = LanguageManager.GetInstance().GetText("timeLimit_reward_t_lab");

			// index counts the skipped tiers, so at a match it equals that tier's position.
			// Matches at positions 0, 1 and 2 use their own text; a later one uses the fourth text
			// with the offset of the tier's first item. With score 500 and rank 8, a first tier
			// needing 1000 is skipped, and a second tier needing 300 with endValue 10 matches at
			// index 1. If no tier matches, the none text set first remains.
			int index =0;
			mRewardTip.text =LanguageManager.GetInstance().GetText("none_desc");
			foreach(var reward in TimeLimitWarriorManager.GetInstance().GetRewardData())
			{
				if(reward.socreLimit > score)
				{
					index++;
					continue;
				}
				// A rank number larger than endValue is outside this tier.
				if(reward.endValue < rank)
				{
					index++;
					continue;
				}
				if(index == 0)
				{
					mRewardTip.text = string.Format(LanguageManager.GetInstance().GetText("time_limit_eidolon_1_reward"),EidolonManager.GetInstance().GetEidolonConfig(TimeLimitWarriorManager.GetInstance().GetRewardType()).GetEidolonTitle());
					break;
				}
				if(index == 1)
				{
					mRewardTip.text =string.Format(LanguageManager.GetInstance().GetText("time_limit_eidolon_2_reward"),EidolonManager.GetInstance().GetEidolonConfig(TimeLimitWarriorManager.GetInstance().GetRewardType()).GetEidolonTitle());
					break;
				}
				if(index == 2)
				{
					mRewardTip.text = string.Format(LanguageManager.GetInstance().GetText("time_limit_eidolon_3_reward"),EidolonManager.GetInstance().GetEidolonConfig(TimeLimitWarriorManager.GetInstance().GetRewardType()).GetEidolonTitle());
					break;
				}

				mRewardTip.text =string.Format(LanguageManager.GetInstance().GetText("time_limit_eidolon_4_reward"),EidolonManager.GetInstance().GetEidolonConfig(TimeLimitWarriorManager.GetInstance().GetRewardType()).GetEidolonTitle(),reward.reward.GetItems()[0].GetOffset());
				break;
			}
			mRankValue.text = rank.ToString();
			mScoreValue.text = score.ToString();
			mAreaValue.text  = areas;
			mExplainValue.text = explain;
			// Asks the table to reposition after the texts change.
			mTable.repositionNow = true;
		}
	}
}
