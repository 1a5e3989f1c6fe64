/*
 * Holds one recommended team: its unit ids and the language key of its name.
 */
using System.Collections.Generic;

namespace Base {
	/// <summary>
	/// 推荐队伍信息
	/// </summary>
	public class EmbattleAdviceTeamInfo {
		public List<int> teamList;
		public string teamNameKey;
	}
}
