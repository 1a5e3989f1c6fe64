/*
 * Holds a player's saved formations parsed from JSON: indexed attack teams with their dragon ids,
 * the arena and home defence teams, and the default attack team index. EmbattleType names the four
 * team kinds. GetEmbattleTeam maps a kind plus an attack index to the matching list, taking rob
 * teams from RobManager when it has one. A lookup of every unit in any attack team answers whether
 * a unit is already fielded.
 */
using System.Collections.Generic;

namespace Base {

    /// <summary>
    /// 战斗类型
    /// </summary>
    public class EmbattleType {
        /// <summary>
        /// 攻击队伍
        /// </summary>
        public const int attackTeams = 0;

        /// <summary>
        /// 竞技场防守队伍
        /// </summary>
        public const int arenaDefendTeam = 1;

        /// <summary>
        /// 给家园防守的
        /// </summary>
        public const int homeDefendTeam = 2;

        /// <summary>
        /// 掠夺的队伍
        /// </summary>
        public const int robStartTeam = 3;
    }

    public class EmbattleInfo {
        ///默认队伍0
        private int defauleAttackTeam_;
        private int attackTeamCombat_;//推荐战力
        private int arenaDefendDragonId;
        /// <summary>
        /// Attack teams keyed by their position in the attackTeams array, counting from 0.
        /// </summary>
        private Dictionary<int, List<int>> attackTeams_ = new Dictionary<int, List<int>>();
        /// <summary>
        /// Set of every unit id across all attack teams, with each id stored as both key and value.
        /// </summary>
        private Dictionary<int, int> accackTeams__ = new Dictionary<int, int>();
        private List<int> areaDefendTeam_ = new List<int>();
        private List<int> homeDefendTeam_ = new List<int>();

        private List<int> dragonIds = new List<int>();//攻击队伍龙神信息


        public EmbattleInfo(JsonValue json) {

            JsonValue team = json.Get("attackTeams");
            for (int i = 0; i < team.GetLength(); i++) {
                List<int> temp = new List<int>();
                for (int j = 0; j < team.Get(i).GetLength(); j++) {
                    temp.Add(team.Get(i).Get(j).GetInt());
                    // An id that appears in several teams is added only once, so duplicates do not
                    // throw. For example, [[101,102],[102,103]] gives teams 0 and 1 and the ids
                    // 101, 102 and 103.
                    if (!accackTeams__.ContainsKey(team.Get(i).Get(j).GetInt())) {
                        accackTeams__.Add(team.Get(i).Get(j).GetInt(), team.Get(i).Get(j).GetInt());//建立索引
                    }
                }
                attackTeams_[i] = temp;
            }
            for (int i = 0; i < json.Get("attackTeamDragonIds").GetLength(); i++) {
                dragonIds.Add(json.Get("attackTeamDragonIds").Get(i).GetInt());
            }
            attackTeamCombat_ = json.Get("attackTeamCombat").GetInt();
            defauleAttackTeam_ = json.Get("defauleAttackTeam").GetInt();

            JsonValue areaDefauleTeam = json.Get("arenaDefendTeam");
            areaDefendTeam_ = InitDefauleTeam(areaDefauleTeam);
            JsonValue homeDefauleTeam = json.Get("homeDefendTeam");
            homeDefendTeam_ = InitDefauleTeam(homeDefauleTeam);

            arenaDefendDragonId = json.Get("arenaDefendTeamDragonId").GetInt();


        }

        public int GetDragonId(int index) {
            // With no dragon ids, every index returns 0; otherwise the index must fall within the
            // list.
            if (dragonIds.Count > 0) {
                return dragonIds[index];
            }
            return 0;
        }
        public int GetAreaDefendDragonId() {
            return arenaDefendDragonId;
        }

        public int GetAttackTeamCombat() {
            return attackTeamCombat_;
        }


        /// <summary>
        /// 初始化防御队伍
        /// </summary>
        /// <returns>The defauel team.</returns>
        /// <param name="defauleJson">Defauel json.</param>
        private List<int> InitDefauleTeam(JsonValue defauleJson) {
            List<int> defauleTeam = new List<int>();
            for (int i = 0; i < defauleJson.GetLength(); i++) {
                defauleTeam.Add(defauleJson.Get(i).GetInt());
            }
            return defauleTeam;
        }

        /// <summary>
        /// Unknown types return null, and the defence types ignore attackIndex.
        /// </summary>
        public List<int> GetEmbattleTeam(int embattleType, int attackIndex) {
            switch (embattleType) {
                case EmbattleType.attackTeams:
                    return GetAttackTeamByIndex(attackIndex);
                case EmbattleType.robStartTeam:
                    return GetRobTeamByIndex(attackIndex);
                case EmbattleType.arenaDefendTeam:
                    return areaDefendTeam_;
                case EmbattleType.homeDefendTeam:
                    return homeDefendTeam_;
            }
            return null;
        }

        /// <summary>
        /// 如果数据中心有数据 则根据数据中心的数据来
        /// </summary>
        public List<int> GetRobTeamByIndex(int teamIndex) {
            List<int> temp;
            // RobManager's team takes priority, and the stored attack team is the fallback.
            if (RobManager.GetInstance().TryGetRobTeam(out temp)) {
                return temp;
            } else {
                // teamIndex must be a key that was present in attackTeams, or the dictionary
                // lookup throws.
                return attackTeams_[teamIndex];
            }
        }

        public List<int> GetAttackTeamByIndex(int teamIndex) {
            return attackTeams_[teamIndex];
        }

        public List<int> GetCurrentAttackTeam() {
            return GetAttackTeamByIndex(defauleAttackTeam_);
        }

        /// <summary>
        /// 映射攻击队伍
        /// </summary>
        /// <returns>The attack teams.</returns>
        public Dictionary<int, List<int>> GetAttackTeams() {
            // Returns the stored dictionary itself, so edits by callers change this object's data.
            // The same holds for the team lists returned by the other getters.
            return attackTeams_;
        }

        /// <summary>
        /// 判断指定角色是否上阵
        /// </summary>
        /// <returns><c>true</c>, if attack teams by attack identifier was gotten, <c>false</c> otherwise.</returns>
        /// <param name="id">Identifier.</param>
        public bool GetAttackTeamsByAttackId(int id) {
            if (accackTeams__.ContainsKey(id)) {
                return true;
            }
            return false;
        }

        public int GetAttackUnitByTeamAndIndex(int teamIndex, int index) {
            return attackTeams_[teamIndex][index];
        }

        /// <summary>
        /// 获取默认攻击队伍的索引
        /// </summary>
        /// <returns>The defauel attack team.</returns>
        public int GetDefauleAttackTeam() {
            return defauleAttackTeam_;
        }

        /// <summary>
        /// 获取竞技场防御队伍
        /// </summary>
        /// <returns>The area defend team.</returns>
        public List<int> GetAreaDefendTeam() {
            return areaDefendTeam_;
        }

        /// <summary>
        /// 竞技场位置防御
        /// </summary>
        /// <returns>The area defend unit by index.</returns>
        /// <param name="index">Index.</param>
        public int GetAreaDefendUnitByIndex(int index) {
            return areaDefendTeam_[index];
        }

        /// <summary>
        /// 获取主城防御队伍
        /// </summary>
        /// <returns>The home defend team.</returns>
        public List<int> GetHomeDefendTeam() {
            return homeDefendTeam_;
        }

        /// <summary>
        /// 返回指定位置的防御单位
        /// </summary>
        /// <param name="index">Index.</param>
        public int GetHomeDefendUnitByIndex(int index) {
            return homeDefendTeam_[index];
        }
    }
}
