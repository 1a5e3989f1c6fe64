/*
 * Keeps the player's lineup state in a singleton that a newer instance replaces. Init loads the
 * team strengthen and team advice configs and subscribes to "fetch_player_info". Its handler,
 * NetLoadInfo, builds the EmbattleInfo from "teamInfo", reads the attack team unlock levels and
 * loads the embattle points from a local JSON file. Reading or replacing the lineup through the
 * embattleInfo_ property re-checks whether the current attack team has empty slots that owned
 * eidolons could fill, stores the answer in HasFreeEidolon and broadcasts it as a UI notice.
 * Embattle points are saved as five integers under a key built from the player's gp id, so several
 * players share one file.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Base
{
    public class EmbattleManager : IBaseManager
    {
        #region
        private LSharpBehavior mBehavior;
        /// <summary>
        /// Embattle points keyed by slot 0 to 4; GetEmbattlePoints hands out this same dictionary,
        /// so callers that change it change the manager's copy.
        /// </summary>
        private Dictionary<int, int> embattlePoints = new Dictionary<int, int>();
        public string lineupArtifact = string.Empty;
        private const string EMBATTLE_PROP_PROMOTE_CONFIG = "GameConfigTeamNatureStrengthen";
        private const string ADVICE_TEAM_CONFIG = "GameConfigTeamMatch";
        private const string CONFIG_PATH = "EmbattlePointsJson";
        /// <summary>
        /// Prefix of each player's entry in the points file; the gp id is appended to it to form
        /// the key.
        /// </summary>
        private const string JSON_EMBATTLE_POINTS = "embattlePointsJson_";
        /// <summary>
        /// Most recently constructed manager; a new constructor call unhooks the previous one's
        /// eidolon_map_update listener before taking its place.
        /// </summary>
        private static EmbattleManager instance_;
        private EmbattleInfo mEmbattleInfo;
        /// <summary>
        /// Stays true until ReadEmbattleJson has run with a known gp id, so points are read from
        /// disk at most once per manager.
        /// </summary>
        private bool isFirstAdd  = true;
        public bool HasFreeEidolon;
        private Dictionary<int, EmbattleAdviceInfo> mTeamAdviceMap;
        private int[] mAttackTeamUnlockConfing;
        /// <summary>
        /// Whole parsed points file, kept so SaveEmbattleJson can rewrite it without dropping other
        /// players' entries.
        /// </summary>
        private JsonValue embattlePointJson;
        private Dictionary<int, BattleProp> mTeamStrengthenMap = new Dictionary<int, BattleProp>();

        public EmbattleManager(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;

            // Each later eidolon_map_update event re-runs the free-slot check.
            EventNotificationCenter.GetInstance().AddListener("eidolon_map_update", CheckIsNotif);
        }

        /// <summary>
        /// All reads and writes go through CheckIsNotif, so HasFreeEidolon and the UI notice are
        /// refreshed whenever the lineup is fetched or replaced.
        /// </summary>
        private EmbattleInfo embattleInfo_
        {
            get
            {
                CheckIsNotif();
                return mEmbattleInfo;
            }

            set
            {
                mEmbattleInfo = value;
                CheckIsNotif();
            }
        }

        
//        检查是否有未入阵的英灵状态并通知对应按钮
        private void CheckIsNotif()
        {
            // Before NetLoadInfo, or after Clear, there is no lineup to inspect, so nothing is
            // broadcast.
            if (mEmbattleInfo == null)
            {
                return;
            }
            if (!CheckIsCurAttackEmbattleFull())
            {
                HasFreeEidolon = true;
                // The broadcast is skipped while EidolonTipManager reports mIsBtnTip, but
                // HasFreeEidolon is still updated.
                if (!EidolonTipManager.GetInstance().mIsBtnTip)
                {
                    EventNotificationCenter.GetInstance().Broadcast("notif_ui", 10005, true);
                }
            }
            else
            {
                HasFreeEidolon = false;
                if (!EidolonTipManager.GetInstance().mIsBtnTip)
                {
                    EventNotificationCenter.GetInstance().Broadcast("notif_ui", 10005, false);
                }
            }
        }
        
//        读取阵容enbattle数量
        private void ReadEmbattleJson()
        {
            if (isFirstAdd)
            {
                // Without a gp id the per-player key can't be built; isFirstAdd stays true so a
                // later NetLoadInfo tries again.
                if (PlayerInfo.GetInstance().GetGpId() == null)
                {
                    return;
                }
                isFirstAdd = false;
                var jsonData = BJUtility.ReadJsonFromFile(CONFIG_PATH);
                embattlePointJson = jsonData;

                // No file yet, so start with five zero points.
                if (jsonData == null)
                {
                    embattlePoints = new Dictionary<int, int>();
                    for (int i = 0; i < 5; i++)
                    {
                        embattlePoints[i] = 0;
                    }
                    return;
                }

                if (jsonData.HasKey(JSON_EMBATTLE_POINTS + PlayerInfo.GetInstance().GetGpId()))
                {
                    var pointsJson = jsonData.Get(JSON_EMBATTLE_POINTS + PlayerInfo.GetInstance().GetGpId());

                    // Values are copied into the existing dictionary by index, using the string
                    // keys "0", "1" and so on that SaveEmbattleJson writes.
                    for (int i = 0; i < pointsJson.GetLength(); i++)
                    {
                        embattlePoints[i] = pointsJson.Get(i.ToString()).GetInt();
                    }
                    return;
                }
                // The file exists but holds nothing for this player.
                embattlePoints = new Dictionary<int, int>();
                for (int i = 0; i < 5; i++)
                {
                    embattlePoints[i] = 0;
                }
            }
        }

        public void SaveEmbattleJson()
        {
            if (embattlePointJson == null)
            {
                // Falls back to an empty object when there is no file, so the first save creates
                // it.
                embattlePointJson = BJUtility.ReadJsonFromFile(CONFIG_PATH) ?? new JsonValue();
            }
            // The player's entry is removed and added again rather than edited in place.
            if (embattlePointJson.HasKey(JSON_EMBATTLE_POINTS + PlayerInfo.GetInstance().GetGpId()))
            {
                embattlePointJson.Remove(JSON_EMBATTLE_POINTS + PlayerInfo.GetInstance().GetGpId());
            }
            JsonValue embattlePoint = new JsonValue();
            // Always writes slots 0 to 4, with missing slots saved as 0; e.g. {0:3, 2:5} is saved
            // as 3,0,5,0,0.
            for (var i = 0; i < 5; ++i)
            {
                if (embattlePoints.ContainsKey(i))
                {
                    embattlePoint.Add(i.ToString(), embattlePoints[i]);
                }
                else
                {
                    embattlePoint.Add(i.ToString(), 0);
                }
            }
            embattlePointJson.Add(JSON_EMBATTLE_POINTS + PlayerInfo.GetInstance().GetGpId(), embattlePoint);
            // Writes the whole file back, with every other player's entry kept.
            BJUtility.WriteJsonToFile(embattlePointJson, CONFIG_PATH);
        }

        public Dictionary<int, int> GetEmbattlePoints()
        {
            // A dictionary with any count other than five, such as one loaded from a longer file
            // entry, is replaced by five zeros.
            if (embattlePoints != null && embattlePoints.Count == 5)
            {
                return embattlePoints;
            }
            embattlePoints = new Dictionary<int, int>();
            for (var i = 0; i < 5; ++i)
            {
                embattlePoints[i] = 0;
            }
            return embattlePoints;
        }

        /// <summary>
        /// Keeps the caller's dictionary itself, not a copy, and writes it to disk at once.
        /// </summary>
        public void SeaveEmbettlePoints(Dictionary<int, int> embattlePoints)
        {
            this.embattlePoints = embattlePoints;
            SaveEmbattleJson();
        }

        //检查是否有未入阵的英灵
        public void CheckHasFreeEidolon(UIEventListener.VoidDelegate yesCB, UIEventListener.VoidDelegate noCB = null)
        {
            // Asks for confirmation only when free eidolons exist and no guide is running;
            // otherwise yesCB runs straight away with a null argument.
            if (HasFreeEidolon && !GuideManager.Instance.IsGuiding())
            {
                string txt = LanguageManager.GetInstance().GetText("has_free_eidolon_is_carry_on_battle");
                TalraTo.ConfirmDlg.CreateConfirm(yesCB, noCB, txt, string.Empty, LanguageManager.GetInstance().GetText("battle_ui_confirm"), LanguageManager.GetInstance().GetText("embattle_btn"));
            }
            else
            {
                if (yesCB != null)
                {
                    yesCB.Invoke(null);
                }
            }
        }

        /// <summary>
        /// Returns false when at least one slot is empty and the player owns more eidolons than
        /// filled slots minus one. E.g. six slots with two zeros give ownEidolonCounts 3, so owning
        /// four or more eidolons counts as not full.
        /// </summary>
        private bool CheckIsCurAttackEmbattleFull()
        {
            int sum = 0;
            int length = mEmbattleInfo.GetCurrentAttackTeam().Count;
            for (int i = 0; i < length; i++)
            {
                if (mEmbattleInfo.GetCurrentAttackTeam()[i] == 0)
                {
                    sum++;
                }
            }

            int ownEidolonCounts = length - sum - 1;
            if (sum > 0 && EidolonManager.GetInstance().GetEidolonInfoMap().Values.Count > ownEidolonCounts)
            {
                return false;
            }
            return true;
        }

        private void TeamStrengthenConfigInit()
        {
            // Each root entry gives a "num" and a "strengthenInfo" object; a repeated num keeps
            // the last entry's props.
            var config = BJUtility.LoadJsonConfig(EMBATTLE_PROP_PROMOTE_CONFIG).Get("root");
            if (config == null)
            {
                return;
            }
            for (int i = 0; i < config.GetLength(); ++i)
            {
                BattleProp prop = new BattleProp();
                prop.Init(JsonUtility.ToObjectFromJS(config.Get(i).Get("strengthenInfo").ToString()));
                mTeamStrengthenMap[config.Get(i).Get("num").GetInt()] = prop;
            }     
        }

        public Dictionary<int, BattleProp> GetTeamStrengthenConfig()
        {
            return mTeamStrengthenMap;
        }

        /// <summary>
        /// Only unhooks the listener; the next constructor calls it on the instance it replaces.
        /// </summary>
        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("eidolon_map_update", CheckIsNotif);
        }

        public static EmbattleManager GetInstance()
        {
            return instance_;
        }
        /// <summary>
        /// Leaves isFirstAdd and the loaded points as they are, so a later NetLoadInfo does not
        /// read the points file again.
        /// </summary>
        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
            mEmbattleInfo = null;
            mTeamAdviceMap = null;
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
        }

        /// <summary>
        /// Coroutine that spreads config loading over frames: the strengthen config first, then
        /// after a yield the advice map.
        /// </summary>
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
            TeamStrengthenConfigInit();
            yield return 1;
            InitTeamAdviceMap();
            yield return 1;
        }
        #endregion
        public LSharpBehavior behavior { get { return mBehavior; } }
        public void NetLoadInfo(JsonValue userJson)
        {
            JsonValue teamInfoJson = userJson.Get("teamInfo");
            // Assigning through embattleInfo_ runs the free-slot check at once with the new team.
            embattleInfo_ = new EmbattleInfo(teamInfoJson);
            mAttackTeamUnlockConfing = GuildCommonFunc.GetIntArrayFromJson("attackTeamUnlockInfo", null);
            ReadEmbattleJson();
            lineupArtifact = teamInfoJson.Get("artifactId").GetString();
        }

        /// <summary>
        /// Goes through the property getter, so each call also re-runs CheckIsNotif.
        /// </summary>
        public EmbattleInfo GetEmbattleInfo()
        {
            return embattleInfo_;
        }

        //邀请好友修改阵容信息
        public void ChangeEmbattleInfo(EmbattleInfo embattleInfo)
        {
            embattleInfo_ = embattleInfo;
            // Listeners receive the current attack team as an int array.
            EventNotificationCenter.GetInstance().Broadcast("refresh_attack_team", embattleInfo_.GetCurrentAttackTeam().ToArray());
        }

        public int maxAttackTeamCounts
        {
            // Valid only after NetLoadInfo has filled the unlock array.
            get { return mAttackTeamUnlockConfing.Length; }
        }

        public int GetAttackTeamUnlockLimitLevel(int index)
        {
            // Out-of-range indexes fall back to the last entry; e.g. with {1, 10, 20}, both index
            // 5 and index -1 return 20.
            if (index < 0 || index >= mAttackTeamUnlockConfing.Length)
            {
                return mAttackTeamUnlockConfing[mAttackTeamUnlockConfing.Length - 1];
            }
            return mAttackTeamUnlockConfing[index];
        }

        private void InitTeamAdviceMap()
        {
            mTeamAdviceMap = new Dictionary<int, EmbattleAdviceInfo>();
            JsonValue config = BJUtility.LoadJsonConfig(ADVICE_TEAM_CONFIG).Get("root");
            for (int i = 0; i < config.GetLength(); i++)
            {
                EmbattleAdviceInfo info = new EmbattleAdviceInfo(config.Get(i));
                // Dictionary.Add throws if two advice entries share an id.
                mTeamAdviceMap.Add(info.GetID(), info);
            }
        }

        public EmbattleAdviceInfo GetTeamAdviceById(int id)
        {
            // An unknown id gives null.
            if (mTeamAdviceMap.ContainsKey(id))
            {
                return mTeamAdviceMap[id];
            }
            return null;
        }

        public string GetEmbattleTypeStringFromTypeId(int type)
        {
            // Types 1 and 0 map to fixed names; any other value, negatives included, gives
            // "homeDefendTeam".
            if (type == 1)
            {
                return "arenaDefendTeam";
            }
            else if (type == 0)
            {
                return "attackTeam";
            }
            else
            {
                return "homeDefendTeam";
            }
        }

        public void ShowEmbattleFromJson(JsonValue targetData)
        {
            FEBUIController.Create(targetData);
        }
    }
}
