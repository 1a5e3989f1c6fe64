/*
 * Keeps the client-side state of medals and other ornaments: config tables loaded by the Init
 * coroutine, the player's owned medals, per-role equipment slots, the advance material selection,
 * gathered pieces and pillage counters. NetLoadInfo rebuilds owned state from the player info
 * event, and ProcessData applies add, cost and piece changes from the ornament event; both look
 * medals up in the config tables, so Init must have run first. Owned medals live in
 * totalMedalData_ under their string id; unworn ones are also in medalData_ (the bag), and worn
 * ones sit in roleMedalDataMap_ under a role id and slot 1 or 2. The equip and unequip methods
 * move medals between these three maps. GetInstance returns the latest constructed instance, and
 * constructing a new one unregisters the old one's listeners.
 */
using System;
using Newtonsoft.Json;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace Base
{
    /// <summary>
    /// 勋章：除了勋章还包括很多，所以可改名，如佩饰
    /// </summary>
    public class MedalManager : IBaseManager
    {
        /// <summary>
        /// Holds the most recently constructed manager for GetInstance; it stays null until the
        /// first constructor runs.
        /// </summary>
        private static MedalManager instance_ = null;
        public MedalManager(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // A replaced instance would otherwise keep receiving events, so its listeners are
            // removed before this one takes over. This instance only registers its own listeners
            // later, in Init.
            if(instance_ != null)
            {
                instance_.Destroy();
            }

            instance_ = this;
        }

        private LSharpBehavior mBehavior;

        /// <summary>
        /// "fetch_player_info" rebuilds all owned medal state, while "ornament_event" applies
        /// incremental changes on top of it.
        /// </summary>
        private void AddListener()
        {
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("ornament_event", ProcessData);
        }

        public static MedalManager GetInstance()
        {
            return instance_;
        }

        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("ornament_event", ProcessData);
        }

        /// <summary>
        /// Runs as a coroutine that parses each of the four config tables in its own step, with a
        /// yield after each one, so the load can be spread over several frames. Monitor
        /// registration, listeners and Reset all happen before the first table is read, so a second
        /// Init starts from empty config maps.
        /// </summary>
        public System.Collections.IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            AddListener();
            Reset();
            // Each config file holds its rows as an array under ROOT_KEY. A duplicate medal id
            // makes Dictionary.Add throw and ends the coroutine, while the other three tables
            // silently keep the last row for a duplicate key.
            JsonValue medalJson = BJUtility.LoadJsonConfig(ORNAMENT_CONFIG).Get(ROOT_KEY);
            for (int i = 0; i < medalJson.GetLength(); i++)
            {
                MedalConfig config = new MedalConfig();
                config.Init(medalJson.Get(i));
                // Exp medals also get their exp value recorded by category and then medal id, e.g.
                // medalExp_[1][2001] = 50 for an exp medal 2001 of category 1.
                if (config.GetIsExp())
                {
                    if (!medalExp_.ContainsKey(config.GetCategory()))
                    {
                        medalExp_[config.GetCategory()] = new Dictionary<int, int>();
                    }
                    medalExp_[config.GetCategory()][config.GetId()] = config.GetExp();
                }
                medalDic_.Add(config.GetId(), config);
            }
            yield return 1;
            JsonValue lvJson = BJUtility.LoadJsonConfig(ORNAMENT_LEVEL_CONFIG).Get(ROOT_KEY);
            for (int i = 0; i < lvJson.GetLength(); i++)
            {
                MedalLevelConfig config = new MedalLevelConfig();
                config.Init(lvJson.Get(i));
                int id = config.GetId();
                int lv = config.GetLevel();
                // Level rows are grouped by medal id and then level. GetLevelBuyIdAndExp and
                // GetMaxLevel expect each group's levels to run from 0 to Count-1 with no gaps.
                if (!medalLevelConfigDic_.ContainsKey(id))
                {
                    medalLevelConfigDic_[id] = new Dictionary<int, MedalLevelConfig>();
                }
                medalLevelConfigDic_[id][lv] = config;
            }
            yield return 1;
            JsonValue starJson = BJUtility.LoadJsonConfig(ORNAMENT_STAR_CONFIG).Get(ROOT_KEY);
            for (int i = 0; i < starJson.GetLength(); i++)
            {
                MedalStarConfig config = new MedalStarConfig();
                config.Init(starJson.Get(i));
                int id = config.GetId();
                int star = config.GetStar();
                // Star rows are grouped by medal id and then star, and are read back by
                // GetStarConfigBuyIdAndStar.
                if (!medalStarConfigDic_.ContainsKey(id))
                {
                    medalStarConfigDic_[id] = new Dictionary<int, MedalStarConfig>();
                }
                medalStarConfigDic_[id][star] = config;
            }
            yield return 1;
            JsonValue extraJson = BJUtility.LoadJsonConfig(ORNAMENT_EXTRA_CONFIG).Get(ROOT_KEY);
            for (int i = 0; i < extraJson.GetLength(); i++)
            {
                MedalExtraConfig config = new MedalExtraConfig();
                config.Init(extraJson.Get(i));
                int id = config.GetId();
                int index = config.GetIndex();
                // Extra rows are grouped by medal id and then index; GetMedalExtraConfigByMedalId
                // hands out a whole group at once.
                if (!medalExtraConfigDic_.ContainsKey(id))
                {
                    medalExtraConfigDic_[id] = new Dictionary<int, MedalExtraConfig>();
                }
                medalExtraConfigDic_[id][index] = config;
            }
            yield return 1;
        }

        /// <summary>
        /// Empties the medal config map and the level, star and extra tables.
        /// </summary>
        private void Reset()
        {
            medalDic_.Clear();
            medalLevelConfigDic_.Clear();
            medalStarConfigDic_.Clear();
            medalExtraConfigDic_.Clear();
        }

        /// <summary>
        /// Reverses Init by leaving the monitor, emptying the config tables and removing both event
        /// listeners. Owned medal data stays as it is until the next NetLoadInfo clears it.
        /// </summary>
        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
            Reset();
            Destroy();
        }

        /// <summary>
        /// Handles the player info event. Piece ids are looked up in medalDic_, so an id without a
        /// loaded config is dropped from the owned list.
        /// </summary>
        public void NetLoadInfo(JsonValue userJson)
        {
            ornamentPillageAvoidWarTime_ = userJson.Get("ornamentPillageAvoidWarTime").GetLong();
            ornamentPillageCount_ = userJson.Get("ornamentPillageCount").GetInt();
            ornamentPillageAvailableCount_ = userJson.Get("ornamentPillageAvailableCount").GetInt();
            ornamentPillageRecoverTime_ = userJson.Get("ornamentPillageRecoverTime").GetLong();
            JsonValue ownMedalConfigIds = userJson.Get("hasPieceOrnamentIds");
            ownMedalConfig.Clear();
            for (int i = 0; i < ownMedalConfigIds.GetLength(); ++i)
            {
                int medalId = ownMedalConfigIds.Get(i).GetInt();
                if(medalDic_.ContainsKey(medalId))
                    ownMedalConfig.Add(medalDic_[medalId]);
            }

            // Both inventories are emptied before refilling, so medals the server no longer
            // reports do not linger. InitMedalData fills the bag and the full set, and the two
            // calls after it add worn medals to the full set only.
            totalMedalData_.Clear();
            medalData_.Clear();
            InitMedalData(userJson.Get("ornamentInfo"));
            InitRoleMedalData(userJson.Get("eidolonInfo"));
            InitHeroMedalData(userJson.Get("hero"));
        }

        /// <summary>
        /// Picks bag medals of the given config id that can serve as fusion material: only those
        /// with no exp and no stars. Worn medals are never in medalData_, so they are never
        /// offered.
        /// </summary>
        public List<MedalInfo> GetFusionMaterialMedalByMedalId(int medalId)
        {
            List<MedalInfo> list = new List<MedalInfo>();
            foreach(MedalInfo info in medalData_.Values)
            {
                if (info.GetExp() > 0)
                    continue;

                if (info.GetStar() > 0)
                    continue;

                if (info.GetMedalId() == medalId)
                    list.Add(info);
            }

            return list;
        }

        /// <summary>
        /// Returns the live bag dictionary, so a caller's edits change the manager's state; the
        /// same holds for the two getters below.
        /// </summary>
        public Dictionary<string, MedalInfo> GetMedalData()
        {
            return medalData_;
        }

        /// <summary>
        /// Each server row goes into both the bag and the full set under its string id, and a
        /// repeated id keeps the last row.
        /// </summary>
        void InitMedalData(JsonValue medalData)
        {
            for (int i = 0; i < medalData.GetLength(); i++)
            {
                MedalInfo info = new MedalInfo();
                info.Init(medalData.Get(i));
                medalData_[info.GetId()] = info;
                totalMedalData_[info.GetId()] = info;
            }
        }

        /// <summary>
        /// Holds both bag and worn medals.
        /// </summary>
        public Dictionary<string, MedalInfo> GetAllMedalIndos()
        {
            return totalMedalData_;
        }

        public Dictionary<string, MedalInfo> GetBagMedalIndos()
        {
            return medalData_;
        }

        /// <summary>
        /// Returns a new list of bag medals sorted by higher config id first, then by higher combat
        /// value. For example, ids 300, 100 and 300 with values 50, 90 and 80 come out as 300/80,
        /// 300/50, 100/90.
        /// </summary>
        public List<MedalInfo> GetMedalInBag()
        {
            List<MedalInfo> infos = medalData_.Values.ToList<MedalInfo>();
            infos.Sort(SortMedals);
            return infos;
        }

        int SortMedals(MedalInfo info, MedalInfo otherInfo)
        {
            if (info.GetMedalId() > otherInfo.GetMedalId())
                return -1;
            else if (info.GetMedalId() < otherInfo.GetMedalId())
                return 1;
            else if (info.GetMedalComBatValue() > otherInfo.GetMedalComBatValue())
                return -1;
            else if (info.GetMedalComBatValue() < otherInfo.GetMedalComBatValue())
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Searches the full set, so worn medals are found as well; returns null when the id is
        /// unknown.
        /// </summary>
        public MedalInfo GetMedalInfoById(string id)
        {
            if (totalMedalData_.ContainsKey(id))
                return totalMedalData_[id];
            return null;
        }

        public List<MedalConfig> GetAllMedal()
        {
            return medalDic_.Values.ToList();
        }

        public MedalConfig GetMedalConfigById(int id)
        {
            if (medalDic_.ContainsKey(id))
                return medalDic_[id];
            return null;
        }

        /// <summary>
        /// 获取指定勋章升级配置，没有返回null
        /// </summary>
        /// <param name="id"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public MedalLevelConfig GetLevelConfigById(int id, int level)
        {
            if (medalLevelConfigDic_.ContainsKey(id)
                && medalLevelConfigDic_[id].ContainsKey(level))
                return medalLevelConfigDic_[id][level];
            return null;
        }
        /// <summary>
        /// Turns accumulated exp into a level for medal id, given levels keyed 0..Count-1 with
        /// rising thresholds. With thresholds 0, 100 and 300, exp 350 returns 2, exp 150 returns 1
        /// (100 &lt;= 150 &lt; 300), and exp 50 returns 0. An unknown id, or exp below level 0's
        /// threshold, also returns 0.
        /// </summary>
        public int GetLevelBuyIdAndExp(int id, int exp)
        {
            if (medalLevelConfigDic_.ContainsKey(id))
            {
                // The top level is tested first because the loop below only matches a level that
                // has a next level after it.
                if (exp >= medalLevelConfigDic_[id][medalLevelConfigDic_[id].Count - 1].GetExp())
                {
                    return medalLevelConfigDic_[id].Count - 1;
                }
                for (int i = 0; i < medalLevelConfigDic_[id].Count; i++)
                {
                    if (exp >= medalLevelConfigDic_[id][i].GetExp()&& medalLevelConfigDic_[id].ContainsKey(i+1)  && exp < medalLevelConfigDic_[id][i+1].GetExp())
                    {
                        return i;
                    }
                }
            }

            return 0;
        }

        public void InitRoleMedalData(JsonValue json)
        {
            // Each eidolon entry gets a fresh two-slot map, which replaces whatever was stored for
            // that role before.
            for (int eidolonIndex = 0; eidolonIndex < json.GetLength(); eidolonIndex++)
            {
                int roleId = json.Get(eidolonIndex).Get("eidolonId").GetInt();
                Dictionary<int, MedalInfo> data = new Dictionary<int, MedalInfo>() { { 1, null }, { 2, null } };
                // Pass 0 fills slot 1 from "medal", and pass 1 fills slot 2 from "amulet". When
                // "ornamentInfo" is null, both slots stay empty.
                for (int i = 0; i < 2; i++)
                {
                    if (i == 0)
                    {
                        if (!json.Get(eidolonIndex).Get("ornamentInfo").IsNull())
                        {
                            if (!json.Get(eidolonIndex).Get("ornamentInfo").Get("medal").IsNull())
                            {
                                JsonValue obj = json.Get(eidolonIndex).Get("ornamentInfo").Get("medal");
                                MedalInfo info = new MedalInfo();
                                info.Init(obj);
                                // The slot comes from the medal's own category rather than from
                                // the field it was read from, so a "medal" row with category 2
                                // lands in slot 2. Worn medals go into the full set only and never
                                // appear in the bag.
                                data[info.GetCategroyInt()] = info;
                                totalMedalData_[info.GetId()] = info;
                            }
                            else
                            {
                                data[1] = null;
                            }
                        }
                    }
                    else
                    {
                        if (!json.Get(eidolonIndex).Get("ornamentInfo").IsNull())
                        {
                            if (!json.Get(eidolonIndex).Get("ornamentInfo").Get("amulet").IsNull())
                            {
                                JsonValue obj = json.Get(eidolonIndex).Get("ornamentInfo").Get("amulet");
                                MedalInfo info = new MedalInfo();
                                info.Init(obj);
                                data[info.GetCategroyInt()] = info;
                                totalMedalData_[info.GetId()] = info;
                            }
                            else
                            {
                                data[2] = null;
                            }
                        }
                    }
                    roleMedalDataMap_[roleId] = data;
                }
            }

        }

        public void InitHeroMedalData(JsonValue json)
        {
            // The hero is stored in roleMedalDataMap_ under its heroId, in the same key space as
            // the eidolon ids.
            int roleId = json.Get("heroId").GetInt();
            Dictionary<int, MedalInfo> data = new Dictionary<int, MedalInfo>() { { 1, null }, { 2, null } };
            // This mirrors InitRoleMedalData for the single hero object. The same rules apply:
            // slots are 1 for "medal" and 2 for "amulet", and both stay empty when
            // "ornamentInfo" is null.
            for (int i = 0; i < 2; i++)
            {
                if (i == 0)
                {
                    if (!json.Get("ornamentInfo").IsNull())
                    {
                        if (!json.Get("ornamentInfo").Get("medal").IsNull())
                        {
                            JsonValue obj = json.Get("ornamentInfo").Get("medal");
                            MedalInfo info = new MedalInfo();
                            info.Init(obj);
                            // As with eidolons, the slot is the medal's own category, and the worn
                            // medal goes into the full set only.
                            data[info.GetCategroyInt()] = info;
                            totalMedalData_[info.GetId()] = info;
                        }
                        else
                        {
                            data[1] = null;
                        }
                    }
                }
                else
                {
                    if (!json.Get("ornamentInfo").IsNull())
                    {
                        if (!json.Get("ornamentInfo").Get("amulet").IsNull())
                        {
                            JsonValue obj = json.Get("ornamentInfo").Get("amulet");
                            MedalInfo info = new MedalInfo();
                            info.Init(obj);
                            data[info.GetCategroyInt()] = info;
                            totalMedalData_[info.GetId()] = info;
                        }
                        else
                        {
                            data[2] = null;
                        }
                    }
                }
                roleMedalDataMap_[roleId] = data;
            }
        }

        /// <summary>
        /// Equips medalInfo on roleId. First the medal comes off whoever wears it now, and the
        /// target role's medal in that slot goes back to the bag. Then the medal takes the slot and
        /// leaves the bag while staying in the full set. CostMedal must run last, because the first
        /// step puts the medal back into the bag when it was worn elsewhere.
        /// </summary>
        public void PutOnMedal(MedalInfo medalInfo, int roleId)
        {
            GetOffMedalByFrom(medalInfo);
            GetOffByTo(medalInfo, roleId);
            PutOnMedalToHero(medalInfo, roleId);
            CostMedal(medalInfo, true);
        }

        public void GetOffMedalByFrom(MedalInfo medalInfo)
        {
            // FindRoleByEquip returns 0 when nobody wears the medal, so this step does nothing as
            // long as no role is stored under 0.
            int roleId = FindRoleByEquip(medalInfo.GetId());
            if (roleMedalDataMap_.ContainsKey(roleId)&&roleMedalDataMap_[roleId][medalInfo.GetCategroyInt()] != null)
            {
                GetOffMedal(roleMedalDataMap_[roleId][medalInfo.GetCategroyInt()], roleId);
            }

        }

        public void GetOffByTo(MedalInfo medalInfo, int roleId)
        {
            // The slot lookup uses the indexer, so the role's map must contain the medal's
            // category as a key. Maps built by this class always have keys 1 and 2.
            if (roleMedalDataMap_.ContainsKey(roleId) && roleMedalDataMap_[roleId][medalInfo.GetCategroyInt()] != null)
            {
                GetOffMedal(roleMedalDataMap_[roleId][medalInfo.GetCategroyInt()], roleId);
            }
        }


        /// <summary>
        /// A role with no stored map first gets one with both slots empty, and then the medal goes
        /// in.
        /// </summary>
        void PutOnMedalToHero(MedalInfo medalInfo, int roleId)
        {
            if (roleMedalDataMap_.ContainsKey(roleId))
            {
                roleMedalDataMap_[roleId][medalInfo.GetCategroyInt()] = medalInfo;
            }
            else
            {
                roleMedalDataMap_[roleId] = new Dictionary<int, MedalInfo>();
                roleMedalDataMap_[roleId][1]= null;
                roleMedalDataMap_[roleId][2] = null;
                roleMedalDataMap_[roleId][medalInfo.GetCategroyInt()]= medalInfo;
            }
        }

        /// <summary>
        /// With isPutOn set, the medal only leaves the bag and stays in the full set as worn.
        /// Without it, the medal counts as consumed and is removed from both maps. Removing an id
        /// that is absent does nothing.
        /// </summary>
        public void CostMedal(MedalInfo medalInfo, bool isPutOn = false)
        {
            if (medalData_.ContainsKey(medalInfo.GetId()))
            {
                medalData_.Remove(medalInfo.GetId());
            }
            if (isPutOn)
            {
                return;
            }
            totalMedalData_.Remove(medalInfo.GetId());
        }

        //脱
        public void GetOffMedal(MedalInfo medalInfo, int roleId)
        {
            // Clears the role's slot for the medal's category, whatever medal that slot holds, and
            // then returns the medal to both the bag and the full set.
            RemoveMedal(medalInfo,roleId);
            AddMedalInBag(medalInfo);
        }

        //移除
        public void RemoveMedal(MedalInfo medalInfo, int roleId)
        {
            // An unknown roleId leaves the role maps untouched, but the callers still add the
            // medal to the bag afterwards.
            if (roleMedalDataMap_.ContainsKey(roleId))
            {
                roleMedalDataMap_[roleId][medalInfo.GetCategroyInt()] = null;
            }
        }

        //添加
        public void AddMedalInBag(MedalInfo medalInfo)
        {
            // The indexer assignment means re-adding an existing id replaces the entry instead of
            // throwing.
            totalMedalData_[medalInfo.GetId()] = medalInfo;
            medalData_[medalInfo.GetId()] = medalInfo;
        }

        /// <summary>
        /// Stores a refreshed copy of a medal. A medal in the bag is replaced in the bag and the
        /// full set; any other medal is treated as worn.
        /// </summary>
        public void UpdateMedalInfo(MedalInfo medalInfo)
        {
            if (medalData_.ContainsKey(medalInfo.GetId()))
            {
                ChangeEquipmentPropInBag(medalInfo);
            }
            else
            {
                ChangeEquipmentPropInHero(medalInfo);
            }
        }

        /// <summary>
        /// 修改背包中存在的装备
        /// </summary>
        /// <param name="medalInfo"></param>
        private void ChangeEquipmentPropInBag(MedalInfo medalInfo)
        {
            medalData_[medalInfo.GetId()] = medalInfo;
            totalMedalData_[medalInfo.GetId()] = medalInfo;
        }

        public void ChangeEquipmentPropInHero(MedalInfo medalInfo)
        {
            // When no role wears the id, FindRoleByEquip gives 0, and only the full set is
            // updated.
            int roleId = FindRoleByEquip(medalInfo.GetId());
            if (roleMedalDataMap_.ContainsKey(roleId))
                roleMedalDataMap_[roleId][medalInfo.GetCategroyInt()] = medalInfo;
            totalMedalData_[medalInfo.GetId()] = medalInfo;
        }

        public void PutOffMedal(MedalInfo medalInfo, int roleId)
        {
            // Performs the same steps as GetOffMedal.
            RemoveMedal(medalInfo, roleId);
            AddMedalInBag(medalInfo);
        }

        /// <summary>
        /// For a known role, the live map is returned, so edits go straight into the manager.
        /// Otherwise a new map with empty slots 1 and 2 is returned and is not stored.
        /// </summary>
        public Dictionary<int, MedalInfo> GetRoleMedalDataByEidolonID(int id)
        {
            if (roleMedalDataMap_.ContainsKey(id))
            {
                return roleMedalDataMap_[id];
            }
            Dictionary<int, MedalInfo> dic = new Dictionary<int, MedalInfo>();
            for (int i = 0; i < 2; i++)
            {
                dic[i + 1] = null;
            }
            return dic;
        }

        //Find role by equip
        public int FindRoleByEquip(string equipId)
        {
            // Scans every role and slot in turn, and the first role whose slot holds a medal with
            // this string id is returned. A result of 0 means no match.
            foreach (KeyValuePair<int, Dictionary<int, MedalInfo>> kv in roleMedalDataMap_)
            {
                foreach (KeyValuePair<int, MedalInfo> medalInfo in kv.Value)
                {
                    if (medalInfo.Value == null)
                    {
                        continue;
                    }
                    if (medalInfo.Value.GetId() == equipId)
                    {
                        return kv.Key;
                    }
                }
            }
            return 0;
        }

        //Find the best medal
        public MedalInfo GetBestMedalByCategory(int category, int roleId)
        {
            // The candidates are bag medals of this category plus the one the role wears now,
            // keyed by id so the worn medal is never counted twice.
            int curVal = 0;
            MedalInfo IDresult = null;
            Dictionary<string, MedalInfo> medalInfo = new Dictionary<string, MedalInfo>();
            foreach (MedalInfo info in medalData_.Values)
            {
                if (category == info.GetCategroyInt())
                {
                    medalInfo[info.GetId()] = info;
                }
            }
            MedalInfo heroMedalInfo = null;
            if (roleMedalDataMap_.ContainsKey(roleId))
            {
                // The category must be a key of the role's map, which means slot 1 or 2 for maps
                // built here.
                heroMedalInfo = roleMedalDataMap_[roleId][category];
            }
            if (heroMedalInfo != null)
            {
                medalInfo[heroMedalInfo.GetId()] = heroMedalInfo;
            }
            // Keeps the highest combat value above 0 among non-exp medals; on a tie, the medal met
            // first stays.
            foreach (MedalInfo info in medalInfo.Values)
            {
                if (info.GetMedalComBatValue() > curVal)
                {
                    if (info.GetConfig().GetIsExp())
                    {
                        continue;
                    }
                    IDresult = info;
                    curVal = info.GetMedalComBatValue();
                }
            }
            // Null means no better medal exists. For example, a worn 700 against bag medals of 400
            // and 600 picks the worn one and so returns null, while a worn 500 returns the 600
            // medal. Null also comes back when no candidate has a value above 0.
            if (IDresult == heroMedalInfo)
            {
                return null;
            }
            else
            {
                return IDresult;
            }
        }

        /// <summary>
        /// 获取指定勋章星级配置，没有返回null
        /// </summary>
        /// <param name="id"></param>
        /// <param name="star"></param>
        /// <returns></returns>
        public MedalStarConfig GetStarConfigBuyIdAndStar(int id, int star)
        {
            if (medalStarConfigDic_.ContainsKey(id)
                && medalStarConfigDic_[id].ContainsKey(star))
                return medalStarConfigDic_[id][star];
            return null;
        }
        public MedalConfig GetMedalConfig()
        {
            return curMedalConfig_;
        }

        public void SetMedalConfig(MedalConfig config)
        {
            this.curMedalConfig_ = config;
        }

        public int GetCurPieceId()
        {
            return curPieceId_;
        }

        public void SetCurPieceId(int pieceId)
        {
            this.curPieceId_ = pieceId;
        }

        public long GetOrnamentPillageAvoidWarTime()
        {
            return ornamentPillageAvoidWarTime_;
        }

        public void SetOrnamentPillageAvoidWarTime(long time)
        {
            this.ornamentPillageAvoidWarTime_ = time;
        }

        public int GetOrnamentPillageCount()
        {
            return ornamentPillageCount_;
        }

        public void SetOrnamentPillageCount(int count)
        {
            this.ornamentPillageCount_ = count;
        }

        public void AddOrnamentPillageCount(int count)
        {
            this.ornamentPillageCount_ += count;
        }

        public List<MedalConfig> GetOwnMedalConfig()
        {
            // Sorts the stored list in place and returns it live, ordered by lower quality first
            // and then lower category. For example, q3/c2, q1/c2 and q1/c1 become q1/c1, q1/c2,
            // q3/c2.
            ownMedalConfig.Sort(SortOwnMedalConfig);
            return ownMedalConfig;
        }

        private int SortOwnMedalConfig(MedalConfig config, MedalConfig otherConfig)
        {
            if (config.GetQuality() > otherConfig.GetQuality())
            {
                return 1;
            }
            else if (config.GetQuality() < otherConfig.GetQuality())
            {
                return -1;
            }
            else if (config.GetCategory() < otherConfig.GetCategory())
            {
                return -1;
            }
            else if (config.GetCategory() > otherConfig.GetCategory())
            {
                return 1;
            }
            return 0;
        }

        public void AddOwnMedalConfig(int PieceId)
        {
            // A piece maps to its medal config id with the last digit set to 0, so piece 10234
            // gives config 10230. A config already owned is not added again.
            int configId = PieceId - PieceId % 10;
            MedalConfig config = GetMedalConfigById(configId);
            if (!ownMedalConfig.Contains(config))
            {
                ownMedalConfig.Add(config);
            }
        }

        /// <summary>
        /// Returns the highest level index, counting from level 0, or -1 when the medal has no
        /// level rows.
        /// </summary>
        public int GetMaxLevel(int medalId)
        {
            if (medalLevelConfigDic_.ContainsKey(medalId))
                return medalLevelConfigDic_[medalId].Count - 1;
            return -1;
        }

        /// <summary>
        /// Handles the ornament event. Each of the three fields may arrive as a JSON array or as a
        /// string holding JSON, which is parsed first; a null or JSON-null result skips that part.
        /// </summary>
        private void ProcessData(JsonValue jsonData)
        {
            JsonValue addOrnaments;
            if (jsonData.Get("addOrnaments").IsArray())
                addOrnaments = jsonData.Get("addOrnaments");
            else
                addOrnaments = JsonUtility.ToObjectFromJS(jsonData.Get("addOrnaments").GetString());
            if (addOrnaments != null && !addOrnaments.IsNull())
            {
                for (int i = 0; i < addOrnaments.GetLength(); i++)
                {
                    MedalInfo info = new MedalInfo();
                    info.Init(addOrnaments.Get(i));
                    AddMedalInBag(info);
                }
            }

            // Costs run after adds, so an id that appears in both lists ends up removed. Each
            // costed medal is built from its row only to get its id, and is then removed from both
            // the bag and the full set.
            JsonValue costOrnaments;
            if (jsonData.Get("costOrnaments").IsArray())
                costOrnaments = jsonData.Get("costOrnaments");
            else
                costOrnaments = JsonUtility.ToObjectFromJS(jsonData.Get("costOrnaments").GetString());
            if (costOrnaments != null && !costOrnaments.IsNull())
            {
                for (int i = 0; i < costOrnaments.GetLength(); i++)
                {
                    MedalInfo info = new MedalInfo();
                    info.Init(costOrnaments.Get(i));          
                    CostMedal(info);
                }
            }
            JsonValue addOrnamentPieces;
            if (jsonData.Get("addOrnamentPieces").IsArray())
                addOrnamentPieces = jsonData.Get("addOrnamentPieces");
            else
                addOrnamentPieces = JsonUtility.ToObjectFromJS(jsonData.Get("addOrnamentPieces").GetString());
            if (addOrnamentPieces != null && !addOrnamentPieces.IsNull())
            {
                for (int i = 0; i < addOrnamentPieces.GetLength(); i++)
                {
                    // Only each piece's "id" is read, and AddOwnMedalConfig turns it into a medal
                    // config in the owned list.
                    int id = addOrnamentPieces.Get(i).Get("id").GetInt();
                    AddOwnMedalConfig(id);
                }
            }                  
        }

        public Dictionary<int, MedalExtraConfig> GetMedalExtraConfigByMedalId(int medalId)
        {
            if(medalExtraConfigDic_.ContainsKey(medalId))
            {
                return medalExtraConfigDic_[medalId];
            }
            return null;
        }

        /// <summary>
        /// Returns bag medals without stars, with exp medals first and the rest by ascending
        /// quality. List.Sort is not stable, so medals that compare equal may come out in any
        /// order.
        /// </summary>
        public List<MedalInfo> GetCanAddAdvanceMaterial()
        {
            List<MedalInfo> canAdd = new List<MedalInfo>();
            foreach (MedalInfo info in medalData_.Values)
            {
                if (info.GetStar() > 0)
                {
                    continue;
                }
                canAdd.Add(info);
            }
            canAdd.Sort(SortAddAdvanceMaterials);
            return canAdd;
        }

        int SortAddAdvanceMaterials(MedalInfo info, MedalInfo otherInfo)
        {
            // Exp medals always sort ahead of non-exp ones; two medals of the same kind fall back
            // to comparing quality.
            if (info.GetConfig().GetIsExp() == otherInfo.GetConfig().GetIsExp())
            {
                return ComparaVal(info, otherInfo);
            }
            else
            {
                if (info.GetConfig().GetIsExp())
                    return -1;
                else
                    return 1;
            }
        }

        int ComparaVal(MedalInfo info, MedalInfo otherInfo)
        {
            if (info.GetQuality() < otherInfo.GetQuality())
            {
                return -1;
            }
            else if (info.GetQuality() > otherInfo.GetQuality())
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Rebuilds the selection from the advance candidates, skipping the target medal and any
        /// medal above quality 2. It then keeps at most MEDAL_MATERIAL_NEST_COUNT of them in sorted
        /// order: with 7 candidates the first 5 are kept, and with 3 all of them.
        /// </summary>
        public void AutoAddAdvanceMaterial(int category, string target)
        {
            advanceMaterials.Clear();
            List<MedalInfo> candu = new List<MedalInfo>();
            foreach (MedalInfo info in GetCanAddAdvanceMaterial())
            {
                if (info.GetId() == target)
                {
                    continue;
                }
                if (info.GetQuality() > 2)
                {
                    continue;
                }
                candu.Add(info);
            }
            if (candu.Count < MedalManager.MEDAL_MATERIAL_NEST_COUNT)
            {
                // With fewer candidates than the cap, the local list itself becomes the selection,
                // and nothing else holds a reference to it.
                advanceMaterials = candu;
            }
            else
            {
                for (int i = 0; i < MedalManager.MEDAL_MATERIAL_NEST_COUNT; i++)
                {
                    advanceMaterials.Add(candu[i]);
                }
            }
        }

        /// <summary>
        /// Auto fill never picks a medal above quality 2, so this can only return true after
        /// AddAdvanceMaterial has added one.
        /// </summary>
        public bool IsHasHighQualityMedal()
        {
            bool res = false;
            foreach (MedalInfo info in advanceMaterials)
            {
                if (info.GetQuality() > 2) 
                {
                    res = true;
                    break;
                }
            }
            return res;
        }

        public List<MedalInfo> GetAdvanceMaterial()
        {
            return advanceMaterials;
        }

        public JsonValue GetAdvanceMaterialJson()
        {
            // Builds an array of the selected medals' string ids, in selection order.
            JsonValue json = JsonValue.Array();
            foreach(MedalInfo info in advanceMaterials)
            {
                json.Add(info.GetId());
            }
            return json;
        }

        public void AddAdvanceMaterial(MedalInfo medalInfo)
        {
            // The selection is capped at MEDAL_MATERIAL_NEST_COUNT, and a medal already present
            // according to List.Contains is ignored.
            if(this.advanceMaterials.Count >= MedalManager.MEDAL_MATERIAL_NEST_COUNT)
            {
                return;
            }
            if (!advanceMaterials.Contains(medalInfo))
            {
                this.advanceMaterials.Add(medalInfo);
            }
        }

        public void RemoveAdvanceMaterial(MedalInfo medalInfo)
        {
            if (advanceMaterials.Contains(medalInfo))
            {
                this.advanceMaterials.Remove(medalInfo);
            }
        }

        public void ClearAdvanceMaterials()
        {
            advanceMaterials.Clear();
        }
        public void AddPiece(int pieceId, int num)
        {
            // Only the first count for a piece id is kept; later calls for the same id leave it
            // unchanged.
            if (!curPiecesDic_.ContainsKey(pieceId))
            {
                curPiecesDic_.Add(pieceId, num);
            }
        }

        public void AddCurPiece()
        {
            // Records the current piece with a count of 1, unless that piece has already been
            // gathered.
            if (!curPiecesDic_.ContainsKey(curPieceId_))
            {
                curPiecesDic_.Add(curPieceId_, 1);
            }
        }

        /// <summary>
        /// Each gathered fragment count drops by 1, and entries that reach 0 are removed. The copy
        /// into remaining avoids changing the dictionary while it is enumerated. For example, {a:2, b:1}
        /// becomes {a:1}.
        /// </summary>
        public void CostPieces()
        {
            Dictionary<int, int> remaining = new Dictionary<int, int>();
            foreach(KeyValuePair<int,int> kv in curPiecesDic_)
            {
                remaining.Add(kv.Key, kv.Value - 1);
            }
            foreach (KeyValuePair<int, int> kv in remaining)
            {
                if (kv.Value > 0)
                {
                    curPiecesDic_[kv.Key] = kv.Value;
                }
                else
                {
                    curPiecesDic_.Remove(kv.Key);
                }
            }
            // curMedalConfig_ is read only when no gathered pieces remain, so SetMedalConfig must
            // have been called by then. A config that is not shown by default then leaves the
            // owned list.
            if (curPiecesDic_.Count <= 0 && !curMedalConfig_.IsShowDefault())
            {
                ownMedalConfig.Remove(curMedalConfig_);
            }
        }

        public void ClearPieceList()
        {
            curPiecesDic_.Clear();
        }

        public Dictionary<int, int> GetPieceList()
        {
            return curPiecesDic_;
        }
        /// <summary>
        /// Returns true when every piece id of the current config has a gathered count above 0, and
        /// also when the config lists no pieces. SetMedalConfig must have been called before this.
        /// </summary>
        public bool isPiecesEnough()
        {
            bool isEnough = true;
            foreach (int id in curMedalConfig_.GetPieces())
            {
                if (curPiecesDic_.ContainsKey(id))
                {
                    if (curPiecesDic_[id] <= 0)
                    {
                        isEnough = false;
                    }
                }
                else
                {
                    isEnough = false;
                }
            }
            return isEnough;
        }
        //Is has pillage time
        public bool HasPillageTime()
        {
            // Requires at least one pillage attempt left and a hero level no lower than the level
            // condition of navigation path config 10095.
            return ornamentPillageAvailableCount_ > 0 && !(HeroManager.GetInstance().GetHeroInfo().GetLevel() < NavigationDataManager.instance.GetNavPathConfig(10095).conditionConfig.level);
        }
        //get pillage info
        public int GetOrnamentPillageAvailableCount()
        {
            return ornamentPillageAvailableCount_;
        }

        public void SetOrnamentPillageAvailableCount(int val)
        {
            ornamentPillageAvailableCount_ = val;
        }

        public long GetOrnamentPillageRecoverTime()
        {
            return ornamentPillageRecoverTime_;
        }

        public void SetOrnamentPillageRecoverTime(long val)
        {
            ornamentPillageRecoverTime_ = val;
        }

        /// <summary>
        /// Counts owned medals of the given config id across the bag and worn slots; for example,
        /// two in the bag and one worn gives 3.
        /// </summary>
        public int GetMedalNumById(int id)
        {
            int result = 0;
            foreach(MedalInfo mi in totalMedalData_.Values)
            {
                if(mi.GetMedalId() == id)
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Caps the number of selected advance materials, for both auto fill and
        /// AddAdvanceMaterial.
        /// </summary>
        public const int MEDAL_MATERIAL_NEST_COUNT = 5;

        /// <summary>
        /// Maps medal id to its config, and is filled by Init.
        /// </summary>
        private Dictionary<int, MedalConfig> medalDic_ = new Dictionary<int, MedalConfig>();

        private Dictionary<int, Dictionary<int, MedalLevelConfig>> medalLevelConfigDic_ = new Dictionary<int, Dictionary<int, MedalLevelConfig>>();

        private Dictionary<int, Dictionary<int, MedalStarConfig>> medalStarConfigDic_ = new Dictionary<int, Dictionary<int, MedalStarConfig>>();

        private Dictionary<int, Dictionary<int, MedalExtraConfig>> medalExtraConfigDic_ = new Dictionary<int, Dictionary<int, MedalExtraConfig>>();

        /// <summary>
        /// Holds every owned medal, in the bag or worn, by string id.
        /// </summary>
        private Dictionary<string, MedalInfo> totalMedalData_ = new Dictionary<string, MedalInfo>();

        /// <summary>
        /// Holds only bag medals, those not worn by any role, by string id.
        /// </summary>
        private Dictionary<string, MedalInfo> medalData_ = new Dictionary<string, MedalInfo>();

        /// <summary>
        /// Maps a role or hero id to its slots 1 and 2, each holding the worn medal or null when
        /// empty.
        /// </summary>
        private Dictionary<int, Dictionary<int, MedalInfo>> roleMedalDataMap_ = new Dictionary<int, Dictionary<int, MedalInfo>>();

        /// <summary>
        /// Holds an exp value per category and then medal id, for exp medals only.
        /// </summary>
        public Dictionary<int, Dictionary<int, int>> medalExp_ = new Dictionary<int, Dictionary<int, int>>();

        /// <summary>
        /// Holds the medals picked as advance material; the field is public, so callers can also
        /// edit it directly.
        /// </summary>
        public List<MedalInfo> advanceMaterials = new List<MedalInfo>();

        /// <summary>
        /// Holds the config that the piece methods work on, set through SetMedalConfig.
        /// </summary>
        private MedalConfig curMedalConfig_;

        private int curPieceId_;

        /// <summary>
        /// Maps a gathered piece id to its count, and is consumed by CostPieces.
        /// </summary>
        private Dictionary<int, int> curPiecesDic_ = new Dictionary<int, int>();
        
        /// <summary>
        /// Holds the medal configs the player has pieces for, rebuilt by NetLoadInfo and extended
        /// by ProcessData.
        /// </summary>
        private List<MedalConfig> ownMedalConfig = new List<MedalConfig>();

        private const string ROOT_KEY = "root";

        private const string ORNAMENT_CONFIG = "GameConfigOrnament";

        private const string ORNAMENT_LEVEL_CONFIG = "GameConfigOrnamentLevel";

        private const string ORNAMENT_STAR_CONFIG = "GameConfigOrnamentStar";

        private const string ORNAMENT_EXTRA_CONFIG = "GameConfigOrnamentExtra";

        /// <summary>
        /// Pillage values are loaded by NetLoadInfo and changed afterwards through the setters.
        /// </summary>
        private long ornamentPillageAvoidWarTime_;
        private int ornamentPillageCount_;
        private int ornamentPillageAvailableCount_;
        private long ornamentPillageRecoverTime_;
    }
}
