/*
 * Holds one guild level's row: the exp it needs, its member cap and the sub-modules it opens.
 * RefreshMinOpenLevle folds those modules into a table of the lowest level that opens each one.
 */
using UnityEngine;
using System.Collections;


namespace Base
{
	public class GuildLevelConfig
	{
		protected int mLevel;
		protected int mExp;
        protected int mMaxMemberNum;
        protected GuildSubModule mSubModule;

		public GuildLevelConfig(JsonValue jsonValue)
		{
			mLevel = jsonValue.Get("level").GetInt();
			mExp = jsonValue.Get("exp").GetInt();
            mMaxMemberNum = jsonValue.Get("maxMemberNum").GetInt();

            // openModule carries a JSON string that is parsed into an array; when the entry is
            // absent or null, the unparsed value goes to GuildSubModule, which then leaves its
            // module array null.
            JsonValue itemTO = jsonValue.Get("openModule");
            if (itemTO != null && !itemTO.IsNull())
            {
                itemTO = JsonUtility.ToObject(itemTO.GetString());
            }

            mSubModule = new GuildSubModule(itemTO);
		}

		public int GetLevel()
		{
			return this.mLevel;
		}

		public int GetNeedExp()
		{
			return this.mExp;
		}

        public int GetMaxMemberNum()
        {
            return mMaxMemberNum;
        }

		public GuildSubModule GetOpenSubModules()
		{
			return mSubModule;
		}

		public void RefreshMinOpenLevle(Hashtable table)
		{
			if (mSubModule.GetOpenSubModule() == null)
			{
				return;
			}
			foreach (int moduleId in mSubModule.GetOpenSubModule())
			{
				if (table.ContainsKey(moduleId))
				{
					// Keeps the smaller level: with table[3] = 5, level 4 stores 4 and level 6
					// leaves 5.
					table[moduleId] = (int)table[moduleId] > mLevel ? mLevel : table[moduleId];

				}
				else
				{
					table[moduleId] = mLevel;
				}
			}
		}
	}
}
