/*
 * Maps the team mode's server status codes to language keys and shows the matching tip for a
 * failed reply. The static constructor fills the table once. OnTips reads the "sc" field and shows
 * a tip only for codes in the table, ignoring any other. The named constants are also compared by
 * the formation screen to decide when to close.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class NightmareErrorCodeHelper
	{
		internal const int HAD_IN_OTHER_TEAM = 8930;
		internal const int TEAM_TIME_OUT = 8931;
		internal const int TEAM_NOT_EXIT = 8932;
		internal const int TEAM_IS_FULL = 8933;
		internal const int NOT_ALLOW_JOIN = 8934;
		internal const int NOT_JOIN_ANY_TEAM = 8935;
		internal const int NOT_HAVE_POWER = 8936;
		internal const int NOT_LOCK_CUR_STORY = 8937;
		internal const int APPLY_NOT_EXIST = 8938;
		internal const int MENBER_NOT_ENOUGH = 8940;
		internal const int SOME_MENBER_NOT_READY = 8941;
		internal const int CAPTAIN_NOT_START = 8942;
		internal const int EMBATTLE_TIME_OUT = 8943;
		internal const int WRONG_NUM = 8944;
		internal const int STORY_NOT_UNLOCK = 8945;

		public NightmareErrorCodeHelper()
		{
		}

		/// <summary>
		/// Filled once by the static constructor; each named code plus 4007 maps to a language key.
		/// </summary>
		private static Dictionary<int, string> mErrorCode;
		static NightmareErrorCodeHelper()
		{
			Dictionary<int, string> dic = new Dictionary<int, string>();
			dic.Add(NightmareErrorCodeHelper.HAD_IN_OTHER_TEAM, "nightmare_had_in_other_team");
			dic.Add(NightmareErrorCodeHelper.TEAM_TIME_OUT, "nightmare_team_time_out");
			dic.Add(NightmareErrorCodeHelper.TEAM_NOT_EXIT, "nightmare_team_not_exit");
			dic.Add(NightmareErrorCodeHelper.TEAM_IS_FULL, "nightmare_team_is_full");
			dic.Add(NightmareErrorCodeHelper.NOT_ALLOW_JOIN, "nightmare_team_not_allow_join");
			dic.Add(NightmareErrorCodeHelper.NOT_JOIN_ANY_TEAM, "nightmare_not_join_any_team");
			dic.Add(NightmareErrorCodeHelper.NOT_HAVE_POWER, "nightmare_not_have_power");
			dic.Add(NightmareErrorCodeHelper.NOT_LOCK_CUR_STORY, "nightmare_not_lock_cur_story");
			dic.Add(NightmareErrorCodeHelper.APPLY_NOT_EXIST, "nightmare_apply_not_exist");
			dic.Add(NightmareErrorCodeHelper.MENBER_NOT_ENOUGH, "nightmare_menber_not_enough");
			dic.Add(NightmareErrorCodeHelper.SOME_MENBER_NOT_READY, "nightmare_some_menber_not_ready");
			dic.Add(NightmareErrorCodeHelper.CAPTAIN_NOT_START, "nightmare_captain_not_start");
			dic.Add(NightmareErrorCodeHelper.EMBATTLE_TIME_OUT, "nightmare_embattle_time_out");
			dic.Add(NightmareErrorCodeHelper.WRONG_NUM, "nightmare_em_wrong_num");
			dic.Add(NightmareErrorCodeHelper.STORY_NOT_UNLOCK, "nightmare_story_not_unlock");
			dic.Add(4007, "no_enough_player_level");
			mErrorCode = dic;
		}

		/// <summary>
		/// Shows a weak tip with the translated key when the reply's "sc" code is known; unknown
		/// codes produce no tip.
		/// </summary>
		public static void OnTips(JsonValue json)
		{
			int errorCode = json.Get("sc").GetInt();
			if(mErrorCode.ContainsKey(errorCode))
			{
				string key = mErrorCode[errorCode];
				if(key != null)
					WeakTipController.Create(LanguageManager.GetInstance().GetText(key), true);
			}
		}
	}
}
