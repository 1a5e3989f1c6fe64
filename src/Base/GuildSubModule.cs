/*
 * Keeps the guild sub-module ids opened at one level and answers whether a given id is among them;
 * the constants and moduleMap tie each id from 1 to 6 to a module name.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Base
{
	public class GuildSubModule
	{
		public const int GuildBody = 1;
		public const int GuildDevote = 2;
		public const int GuildShop = 3;
		public const int GuildPoint = 4;
		public const int GuildSkill = 5;
		public const int GuildLandOccupyModule = 6;

		public static readonly Dictionary<int, string> moduleMap = new Dictionary<int, string>()
		{
			{ GuildBody, "GuildBodyModule" },
			{ GuildDevote, "GuildDevoteModule" },
			{ GuildShop, "GuildShopModule" },
			{ GuildPoint, "GuildPointModule" },
			{ GuildSkill, "GuildSkillModule" },
			{ GuildLandOccupyModule, "GuildLandOccupyModule" },
		};

		protected int[] mOpenSubModule;

		public GuildSubModule(JsonValue array)
		{
			RefreshOpenSubModule(array);
		}

		public void RefreshOpenSubModule(JsonValue array)
		{
			// A missing or JSON-null array returns without touching mOpenSubModule, so it stays
			// null when built that way and keeps the previous list on a later refresh.
			if (array == null || array.IsNull())
			{
				return;
			}
			int length = array.GetLength();
			mOpenSubModule = new int[length];
			for (int i = 0; i < length; ++i)
			{
				mOpenSubModule[i] = array.Get(i).GetInt();
			}
		}

		public bool HasOpenSubGuildModule(int subModuleId)
		{
			if (mOpenSubModule != null && mOpenSubModule.Length > 0)
			{
				// Linear search; returns false when the array is null or empty.
				foreach (int moduleId in mOpenSubModule)
				{
					if (moduleId == subModuleId)
					{
						return true;
					}
				}
			}
			return false;
		}

		public int[] GetOpenSubModule()
		{
			return mOpenSubModule;
		}
	}
}
