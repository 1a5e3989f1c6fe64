/*
 * Parses one advice entry from JSON into an id, feature keys separated by '|', and up to two
 * recommended teams read from matchTeam1 and matchTeam2, each kept with its name key.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base {
	public class EmbattleAdviceInfo {
		private int id;
		private string[] specialKeys;
		private List<EmbattleAdviceTeamInfo> teams;
		
		/// <summary>
		/// 数据解析 
		/// </summary>
		/// <param name="json">Json.</param>
		public EmbattleAdviceInfo(JsonValue json) {
			var attackTeams = json.Get("attackTeams");
			this.id = json.Get("id").GetInt();
			// For example, a feature of "k1|k2" yields two keys, so the advice panel shows two top
			// rows.
			this.specialKeys = json.Get("feature").GetString().Split('|');
			var matchTeam1 = JsonUtility.ToObjectFromJS(json.Get("matchTeam1").ToString());
			string matchTeam1Name = json.Get("matchTeam1Name").GetString();
			var matchTeam2 = JsonUtility.ToObjectFromJS(json.Get("matchTeam2").ToString());
			string matchTeam2Name = json.Get("matchTeam2Name").GetString();
			// matchTeam2 is read only when matchTeam1 is non-empty, so teams ends with zero, one
			// or two entries, and a second team without a first is dropped.
			teams = new List<EmbattleAdviceTeamInfo>();
			// 满足条件的队伍解析
			if (!matchTeam1.IsNull() && matchTeam1.GetLength() > 0) {
				EmbattleAdviceTeamInfo adviceTeam1 = new EmbattleAdviceTeamInfo();
				List<int> team1Ids = new List<int>();
				for (int i = 0; i < matchTeam1.GetLength(); i++) {
					team1Ids.Add(matchTeam1.Get(i).GetInt());
				}
				adviceTeam1.teamList = team1Ids;
				adviceTeam1.teamNameKey = matchTeam1Name;
				teams.Add(adviceTeam1);

				if (!matchTeam2.IsNull() && matchTeam2.GetLength() > 0) {
					EmbattleAdviceTeamInfo adviceTeam2 = new EmbattleAdviceTeamInfo();
					List<int> team2Ids = new List<int>();
					for (int i = 0; i < matchTeam2.GetLength(); i++) {
						team2Ids.Add(matchTeam2.Get(i).GetInt());
					}
					adviceTeam2.teamList = team2Ids;
					adviceTeam2.teamNameKey = matchTeam2Name;
					teams.Add(adviceTeam2);
				}
			}
		}

		/// <summary>
		/// 获取ID
		/// </summary>
		/// <returns>The I.</returns>
		public int GetID() {
			return id;
		}
		
		/// <summary>
		/// 获取推荐队伍信息
		/// </summary>
		/// <returns>The teams.</returns>
		public List<EmbattleAdviceTeamInfo> GetTeams() {
			return teams;
		}
		
		/// <summary>
		/// 获取特性
		/// </summary>
		/// <returns>The special keys.</returns>
		public string[] GetSpecialKeys() {
			return specialKeys;
		}
	}
}
