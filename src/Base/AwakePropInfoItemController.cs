/*
 * Shows one line of awake bonus for a character and awake type. It gives the localised type name,
 * the current level and the total strength gained so far. The total is the sum of each level's
 * GetStreng from the config table, so every level from 1 to the current level must have a config
 * entry.
 */
using UnityEngine;

namespace Base{
    public class AwakePropInfoItemController
    {
		private const string AWAKE_PROP_INFO_TITLE = "awake_prop_info_title";

		private UILabel awakePropInfoLabel;
		private UILabel awakePropNumLabel;

		private LSharpBehavior mBehavior;
		private AwakeType mType;
		private int mEidolonId;
		private AwakeInfo mInfo;

        public AwakePropInfoItemController(LSharpBehavior behavior)
        {
			mBehavior = behavior;
			awakePropInfoLabel = mBehavior.GetLabel("awake_info_title");
			awakePropNumLabel = mBehavior.GetLabel("awake_info_prop");
        }

		public void Init(AwakeType awake, int eidolonId)
		{
			mType = awake;
			mEidolonId = eidolonId;
			mInfo = AwakeManager.GetInstance().GetCurItemDic(mEidolonId);
			Refresh();
		}

		private void Refresh()
		{
			// AWAKE_PROP_INFO_TITLE is a format text that takes the name as {0} and the level as
			// {1}.
			string name = LanguageManager.GetInstance().GetText(mType.ToString());
			int level = mInfo.GetAwakeLevel((int)mType);
			awakePropInfoLabel.text = string.Format(LanguageManager.GetInstance().GetText(AWAKE_PROP_INFO_TITLE), name, level);
			awakePropNumLabel.text = string.Format("+{0}", GetAwakeNum(level));
		}

		/// <summary>
		/// Adds up the per-level strength values. For example, at level 3 with values 5, 5 and 10
		/// it returns 20, shown as "+20". At level 0 the loop doesn't run and the result is 0.
		/// </summary>
		private int GetAwakeNum(int level)
		{
			int totalStreng = 0;
			for (int i = 1; i <= level; i ++)
			{
				int streng = AwakeManager.GetInstance().GetAwakeCostMoney(i, (int)mType).GetStreng();
				totalStreng += streng;
			}
			return totalStreng;
		}

		public void RefreshAwakeInfo(AwakeInfo awakeInfo, AwakeType awake, int eidolonId)
		{
			mType = awake;
			mEidolonId = eidolonId;
			mInfo = awakeInfo;
			Refresh();
		}
	}


}
