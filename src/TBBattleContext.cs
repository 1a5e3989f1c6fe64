/*
 * Keeps all state for the current battle in one lazily created shared instance. Create clears the
 * previous battle with ResetData and parses the battle JSON into teams, seeds, logs, flags, a drop
 * manager and speed settings. It then sets the turn limit and rebroadcasts the auto state, so it
 * must run before any getter that touches dropManager or the action list. The speed index starts
 * from a default, may be replaced by a saved session object, and is then forced for some battle
 * types. SetIsAuto, SetSpeedup and SetPercentage broadcast SESSION_CHANGE with ToSessionJson,
 * whose keys match what ParseData reads from "session".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TBBattleContext {
  public const string BATTLE_ID = "battleId";
  public const string BATTLE_SEED = "seed";
  public const string BATTLE_AI_SEED = "seedAi";
  public const string BATTLE_TYPE = "battleType";
  public const string BATTLE_EXTEND_INFO = "battleInfo";
  public const string BATTLE_ACTION_LOGS = "logs";
  public const string BATTLE_PARAM = "param";
  public const string BATTLE_ANIMATION_INDEX = "animIndex";
  public const string ATTACK_TEAM_INFOS = "attackTeamInfos";
  public const string DEFEND_TEAM_INFOS = "defendTeamInfos";
  public const string IS_VIDEO_KEY = "isVideo";
  public const string IS_REVERT_KEY = "isRevert";
  public const string IS_AUTO_KEY = "isAuto";
  public const string IS_SPEED_UP_KEY = "isSpeedUp";
  public const string CAMERA_PERCENTAGE = "cameraPercentage";
  public const string SESSION_KEY = "session";
  public const string BATTLE_WIN_COUNT = "shouldWinCount";
  public const string EXTRA_DEFEND_INFO = "extraDefendInfo";
  public const string CAN_SKIP = "canSkip";
  public const string CAN_SKIP_VIP_LEVEL = "canSkipVipLevel";
  public const string CAN_BATTLE_TRIP_SPEED = "canBattleTripleSpeed";
  public const string CAN_BATTLE_TRIP_SPEED_VIP_LEVEL = "canBattleTripleSpeedVipLevel";

  private static TBBattleContext instance_;
  private int curBattleTurn_;
  private int totalBattleCount_ = 1;
  private int shouldWinCount = -1;
  private int curMaxBattleTime_ = 120;
  private int curMaxBattleTurn_ = 1200;
  /// <summary>
  /// Stays -1 until SetCurBattleIndex is called, and ResetData puts it back to -1.
  /// </summary>
  private int curBattleCount_ = -1;
  
  private ulong battleSeed_;
  private ulong aiBattleSeed_;
  private BattleParam battleParam_;
  private TBBattleType battleType_;
  private JsonValue battleJsonData_;
  private JsonValue attacks_;
  private JsonValue defends_;
  private JsonValue attackTeamInfos_;
  private JsonValue defendTeamInfos_;
  private JsonValue timeOut_;
  private int maxTurns;
  private JsonValue battleExtendInfo_;
  private JsonValue battleLogs_; 
  private JsonValue extraDefendData;
  private List<TBActionPlayer> allBattleActions_;
  private string battleId_;
  private bool isCanPause_;
  protected bool canSkip;
  protected int skipVipLevel;
  protected bool canTrip;
  protected int tripVipLevel;
  private bool isVideo_;
  private bool Is_Battle_On;
  private bool isRevert_;
  private int lastResult_; 
  protected bool isAuto_ = true;
  private int attackIndex_;
  private int defendIndex_;
  /// <summary>
  /// HandleSpeedUpRates never leaves this empty, so clamping an index to Count - 1 cannot go below
  /// 0.
  /// </summary>
  private List<float> speedUpRatesList_ = new List<float>();
  public static float[] SPEED_RATE = new float[]{1.2f, 1.7f, 2.5f};
  /// <summary>
  /// Starts at SPEED_RATE[0], but ResetData sets SPEED_RATE[1] and ParseData then picks a rate from
  /// speedUpRatesList_.
  /// </summary>
  private float speedRate_  = SPEED_RATE[0];
  /// <summary>
  /// Extra multiplier applied on top of speedRate_ only in GetSpeedRate; 1 means no change.
  /// </summary>
  private float skillSpeedRate_ = 1f;
  private int speedUpIndex_ = 1;

  /// <summary>
  /// Five slots on each side, replaced whole by SetAttacksSkill and SetDefendsSkill, which keep the
  /// caller's array reference.
  /// </summary>
  private int[] attacksSkill_ = new int[5];
  private int[] defendsSkill_ = new int[5];
  private float percentage_;
  protected BattleDropManager dropManager;
  
  public TBBattleContext() {
  }

  /// <summary>
  /// After ReleaseContext the next call returns a fresh instance whose dropManager and action list
  /// stay null until Create runs.
  /// </summary>
  public static TBBattleContext GetInstance() {
    if (instance_ == null) {
      instance_ = new TBBattleContext();
    }
    return instance_;
  }

  public static void ReleaseContext() {
    instance_ = null;
  }

  /// <summary>
  /// ResetData comes first so values from a prior battle do not leak. UpdateBattleMaxTimeByIndex
  /// must follow ParseData because it uses the dropManager built there.
  /// </summary>
  public void Create(JsonValue json) {
    ResetData();
    battleJsonData_ = json;
    ParseData();
    
    UpdateBattleMaxTimeByIndex(0);
    SetIsAuto(isAuto_);
  }

  protected void ParseData() {
    battleId_ = battleJsonData_.Get(BATTLE_ID).GetString();
    battleType_ = (TBBattleType)battleJsonData_.Get(BATTLE_TYPE).GetInt();
    attacks_ = battleJsonData_.Get("attacks");
    defends_ = battleJsonData_.Get("defends");
    attackTeamInfos_ = battleJsonData_.Get(ATTACK_TEAM_INFOS);
    defendTeamInfos_ = battleJsonData_.Get(DEFEND_TEAM_INFOS);
    extraDefendData = battleJsonData_.Get(EXTRA_DEFEND_INFO);
    battleParam_ = new BattleParam(battleJsonData_.Get(BATTLE_PARAM));
    battleSeed_ = battleJsonData_.Get(BATTLE_SEED).GetULong();
    aiBattleSeed_ = battleJsonData_.Get(BATTLE_AI_SEED).GetULong();
    battleExtendInfo_ = battleJsonData_.Get(BATTLE_EXTEND_INFO);
    if (battleExtendInfo_ != null) {
        // maxTurns is only set when battleInfo is present; otherwise it keeps the value set by
        // ResetData.
        maxTurns = JsonUtility.GetInt(battleExtendInfo_, "maxTurns", 30);
    }
    // Example: 1 attack team and 3 defend teams give 1 + 3 - 1 = 3.
    totalBattleCount_ = attacks_.GetLength() + defends_.GetLength() - 1; 
    battleLogs_ = battleJsonData_.Get(BATTLE_ACTION_LOGS);
    shouldWinCount = JsonUtility.GetInt(battleJsonData_, BATTLE_WIN_COUNT, -1);
    // A missing, zero or negative count falls back to the total; with the example above that is 3.
    shouldWinCount = shouldWinCount > 0 ? shouldWinCount : totalBattleCount_;
    // Any positive integer counts as true here, while canSkip and canTrip below need exactly 1.
    isVideo_ = battleJsonData_.Get(IS_VIDEO_KEY).GetInt() > 0;
    isRevert_ = battleJsonData_.Get(IS_REVERT_KEY).GetInt() > 0;
    canSkip = JsonUtility.GetInt(battleJsonData_, CAN_SKIP, 0) == 1;
    skipVipLevel = battleJsonData_.Get(CAN_SKIP_VIP_LEVEL).GetInt();
    canTrip = JsonUtility.GetInt(battleJsonData_, CAN_BATTLE_TRIP_SPEED, 0) == 1;
    tripVipLevel = battleJsonData_.Get(CAN_BATTLE_TRIP_SPEED_VIP_LEVEL).GetInt();
    
    HandleSpeedUpRates();
    
    int defaultSpeedUpIndex = Math.Min(1, speedUpRatesList_.Count - 1);
    speedUpIndex_ = defaultSpeedUpIndex;
    // Index 1, or index 0 when the rate list holds a single entry; the default list holds three.
    speedRate_ = speedUpRatesList_[speedUpIndex_];
    // Time.timeScale is Unity's global clock scale, so the chosen rate speeds up all scaled time,
    // not only battle logic.
    Time.timeScale = speedRate_;
    JsonValue sessionJson = battleJsonData_.Get(SESSION_KEY);
    if (!sessionJson.IsNull()) {
      // Saved session values override the defaults. The speed index falls back to 1 when absent
      // and is clamped to the last rate, e.g. a saved 5 with 3 rates becomes 2.
      isAuto_ = sessionJson.Get(IS_AUTO_KEY).GetInt() > 0;

      speedUpIndex_ = sessionJson.Get(IS_SPEED_UP_KEY).IsNull() ? 1 : sessionJson.Get(IS_SPEED_UP_KEY).GetInt();
      if (speedUpIndex_ >= speedUpRatesList_.Count) {
        speedUpIndex_ = speedUpRatesList_.Count - 1;
      }
      // The camera percentage is applied only when the session carries one; otherwise percentage_
      // keeps whatever it already held.
      if (!sessionJson.Get(CAMERA_PERCENTAGE).IsNull()) {
        percentage_ = sessionJson.Get(CAMERA_PERCENTAGE).GetFloat();
        CameraManager.GetInstance().SetCameraPercentage(percentage_);
      }
      speedRate_ = speedUpRatesList_[speedUpIndex_];
      Time.timeScale = speedRate_;
    }
    // Guide and try battles are forced to auto at rate index 1 (index 0 with a single rate),
    // overriding any saved session; gvg only forces auto.
    if (battleType_ == TBBattleType.guideBattle) {
      isAuto_ = true;
      speedRate_ = speedUpRatesList_[defaultSpeedUpIndex];
      Time.timeScale = speedRate_;
    } else if ((battleType_ == TBBattleType.gvgBattle)) {
        isAuto_ = true;
    } else if (battleType_ == TBBattleType.tryBattle) {
      isAuto_ = true;
      speedRate_ = speedUpRatesList_[defaultSpeedUpIndex];
      Time.timeScale = speedRate_;
    }
    
    // Built from battleInfo as read, which may be null; relic story battles switch drops off right
    // after.
    dropManager = new BattleDropManager(battleExtendInfo_);
    if (battleType_ == TBBattleType.relicStoryBattle) {
      dropManager.SetIsDrop(false);
    }
  }

  /// <summary>
  /// Config rates are copied into a new list, so edits here do not alter GlobalConfig's list. With
  /// no config rates, the three SPEED_RATE values are used.
  /// </summary>
  private void HandleSpeedUpRates() {
    speedUpRatesList_.Clear();
    if (GlobalConfig.GetInstance().battleSpeedUpRates.Count > 0) {
      speedUpRatesList_ = new List<float>(GlobalConfig.GetInstance().battleSpeedUpRates);
    } else {
      speedUpRatesList_.Add(SPEED_RATE[0]);
      speedUpRatesList_.Add(SPEED_RATE[1]);
      speedUpRatesList_.Add(SPEED_RATE[2]);
    }
  }
  
  /// <summary>
  /// Without triple speed the last rate is left out of the count, e.g. 3 rates report 2. SetSpeedup
  /// itself still accepts up to the last index.
  /// </summary>
  public int GetSpeedUpRateCount() {
    if (canTrip) {
      return speedUpRatesList_.Count;
    } else {
      return speedUpRatesList_.Count - 1;
    }
  }

  public string GetBattleId(){
    return battleId_;
  }
  
  public BattleDropManager GetDropManager() {
    return dropManager;
  }

  public TBBattleType GetBattleType(){
    return battleType_;
  }

  public int GetRandNum() {
    return TBBattleRandGenerator.GetInstance().GetRandNum();
  }
  public bool IsVideo() {
    return  isVideo_;
  }

  public bool IsRevert() {
    return isRevert_;
  }

  /// <summary>
  /// XOR flips the side in a reverted battle: attack gives false when reverted and true when not.
  /// </summary>
  public bool IsAttackRevert(bool isAttack) {
    return isAttack ^ isRevert_;
  }

  public int GetLastResult() {
     return lastResult_;
  }

  public void SetLastResult(int lastResult) {
    lastResult_ = lastResult;
  }

  public bool CanSkip() {
    return canSkip;
  }

  public int GetCanSkipVipLevel() {
    return skipVipLevel;
  }

  public bool CanTripSpeed() {
    return canTrip;
  }

  public int GetCanTripSpeedVipLevel() {
    return tripVipLevel;
  }
  
  /// <summary>
  /// Combines the session rate with the skill multiplier, e.g. 1.7 with a skill rate of 2 gives
  /// 3.4. ResetSkillSpeedRate brings the multiplier back to 1.
  /// </summary>
  public float GetSpeedRate() {
    return speedRate_ * skillSpeedRate_;
  }
  
  public void SetSkillSpeedRate(float skillSpeedRate) {
    skillSpeedRate_ = skillSpeedRate;
  }

  public void ResetSkillSpeedRate() {
    skillSpeedRate_ = 1f;
  } 
  
  /// <summary>
  /// Guide battles report false even though ParseData stores true for them, and SetIsAuto cannot
  /// change that.
  /// </summary>
  public bool IsAuto() {
    if (battleType_ == TBBattleType.guideBattle) {
      return false;
    } else {
       return isAuto_;
    }
  }

  public void SetIsVideo(bool isVideo) {
    isVideo_ = isVideo;
  }

  public void SetIsRevert(bool isRevert) {
    isRevert_ = isRevert;
  }

  public void SetIsAuto(bool isAuto) {
    // 只有引导战斗中不能改变自动跳过战斗的状态
    if (battleType_ == TBBattleType.guideBattle) {
      return;
    }
    isAuto_ = isAuto;
    // Listeners receive the full session object, not just the auto flag; guide battles return
    // before this, so they send nothing.
    EventNotificationCenter.GetInstance().Broadcast<JsonValue>("SESSION_CHANGE", ToSessionJson());
  }

  /// <summary>
  /// Indices above the last rate clamp to it. Only speedRate_ changes here, and Time.timeScale is
  /// left as it was.
  /// </summary>
  public void SetSpeedup(int speedUpIndex) {
    speedUpIndex_ = speedUpIndex ;
    if (speedUpIndex_ >= speedUpRatesList_.Count) {
      speedUpIndex_ = speedUpRatesList_.Count - 1;
    }
    speedRate_ = speedUpRatesList_[speedUpIndex_];
    EventNotificationCenter.GetInstance().Broadcast<JsonValue>("SESSION_CHANGE", ToSessionJson());
  }

  /// <summary>
  /// A camera value of -1 means it has none, so the stored percentage is kept and broadcast
  /// unchanged.
  /// </summary>
  public void SetPercentage() {
    if (CameraManager.GetInstance().GetCameraPercentage() != -1f) {
      percentage_ = CameraManager.GetInstance().GetCameraPercentage();
    }
    EventNotificationCenter.GetInstance().Broadcast<JsonValue>("SESSION_CHANGE", ToSessionJson());
  }

  public void SetBattleTimeScale(float time) {
  }

  public int GetSpeedUpIndex() {
    return speedUpIndex_;
  }

  public float GetPercentage() {
    return percentage_;
  }

  public float GetSpeedUpRate() {
    return speedRate_;
  }

  public JsonValue ToSessionJson() {
    JsonValue sessionJson = new JsonValue();
    sessionJson.Add(IS_AUTO_KEY, isAuto_ ? 1 : 0);
    sessionJson.Add(IS_SPEED_UP_KEY, speedUpIndex_);
    // For these three battle types the percentage is refreshed from the camera and written only
    // when the camera has one; other types always write the stored value.
    if (battleType_ == TBBattleType.normalDungeonBattle ||
        battleType_ == TBBattleType.medalPillageBattle   ||
        battleType_ == TBBattleType.darkCaveBattle) {
        if (CameraManager.GetInstance().GetCameraPercentage() != -1f) {
          percentage_ = CameraManager.GetInstance().GetCameraPercentage();
          sessionJson.Add(CAMERA_PERCENTAGE, percentage_);
        }
    } else {
        sessionJson.Add(CAMERA_PERCENTAGE, percentage_);
    }
    return sessionJson;
  }

  public int GetBattleMaxTime() {
    return curMaxBattleTime_;
  }

  public int GetBattleMaxTurn() {
    return curMaxBattleTurn_;
  }

  public int GetBattleCurTurn() {
    return curBattleTurn_;
  }

  public void SetBattleCurTurn(int turns_) {
    curBattleTurn_ = turns_;
  }

  public int GetBattleCount() {
    return totalBattleCount_;
  }

  public int GetShouldWinCount() {
    return shouldWinCount;
  }

  public void SetCurBattleIndex(int curBattleCount) {
    curBattleCount_ = curBattleCount;
  }

  public int GetCurBattleIndex() {
    return curBattleCount_;
  }

  public void SetIsBattleOn(bool _val) {
    Is_Battle_On = _val;
  }
  
  public bool GetIsBattleOn() {
    return Is_Battle_On; 
  }

  /// <summary>
  /// Must run after ParseData, since dropManager is used without a null check. The returned time
  /// limit is not changed here and stays at the ResetData value of 120.
  /// </summary>
  public int UpdateBattleMaxTimeByIndex(int index) {
    curMaxBattleTurn_ = maxTurns;
    dropManager.UpdateBattleCount(index);
    
    return curMaxBattleTime_;
  }

  public BattleParam GetBattleParam() {
    return battleParam_;
  }

  public JsonValue GetJsonData() {
    return battleJsonData_;
  }

  public JsonValue GetExtraDefendData() {
    return extraDefendData;
  }

  public JsonValue GetAttackTeamData(int index) {
    return SafeGetJson(attacks_, index);
  }

  public JsonValue GetDefendTeamData(int index) {
    return SafeGetJson(defends_, index);
  }

  public JsonValue GetTeamData(int index, bool isAttack) {
    if (isAttack) {
      return GetAttackTeamData(index);
    } else {
      return GetDefendTeamData(index);
    }
  }

  public JsonValue GetBattleExtendData() {
    return battleExtendInfo_;
  }

  /// <summary>
  /// Writes into the same battleInfo object that GetBattleExtendData returns, so its readers see
  /// the new key.
  /// </summary>
  public void RefreshBattleExtendData(string key, object val) {
    battleExtendInfo_.Add(key, val);
  }

  public JsonValue GetActionsData() {
    return battleLogs_;
  }

  public JsonValue GetBattleLog(int index) {
    // An index at or past the end yields null instead of reading out of range.
    if (index >= battleLogs_.GetLength()) {
      return null;
    } else {
      return battleLogs_.Get(index);  
    }
  }

  public JsonValue GetBattleLogs() {
    JsonValue json = JsonValue.Array();
    // allBattleActions_ is created only in ResetData, so this and AddActionPlayer need Create to
    // have run.
    foreach (TBActionPlayer player in allBattleActions_) {
      json.Add(player.ToJson());
    }
    return json;
  }

  public void AddActionPlayer(TBActionPlayer actionPlayer) {
    allBattleActions_.Add(actionPlayer);
  }

  public ulong GetBattleSeed() {
    return battleSeed_;
  }

  public ulong GetAIBattleSeed() {
    return aiBattleSeed_;
  }
  
  public int GetCurAttackIdx() {
    return attackIndex_;
  }

  public int GetCurDefendIdx() {
    return defendIndex_;
  }

  public int GetIdx(bool isAttack) {
    return isAttack ? attackIndex_ : defendIndex_;
  }

  public bool IsAlive(bool isAttack, int idx) {
    // A team counts as alive when its index is at or after the side's current index, e.g. with the
    // attack index at 2, attack teams 0 and 1 are not alive.
    return idx >= GetIdx(isAttack);
  }

  public bool IsCanPause() {
    return isCanPause_;
  }

  public void SetIsCanPause(bool isCanPause) {
    isCanPause_ = isCanPause;
  }

  /// <summary>
  /// Returns null for a null array or for an index at or beyond its length.
  /// </summary>
  private JsonValue SafeGetJson(JsonValue json, int index) {
    JsonValue data = null;
    if (json != null && json.GetLength() > index) {
      data = json.Get(index);
    }
    return data;
  }

  public void SetAttacksSkill(int[] attacksSkill) {
    attacksSkill_ = attacksSkill;
  }

  public int[] GetAttacksSkill() {
    return attacksSkill_;
  }

  public void SetDefendsSkill(int[] defendsSkill) {
    defendsSkill_ = defendsSkill;
  }

  public int[] GetDefendsSkill() {
    return defendsSkill_;
  }

  /// <summary>
  /// Only these fields are reset. Others such as shouldWinCount, canSkip, canTrip and percentage_
  /// are overwritten by ParseData or kept as they were.
  /// </summary>
  protected void ResetData() {
    totalBattleCount_ = 1;
    maxTurns = 30;
    curMaxBattleTime_ = 120;
    curBattleCount_ = -1;
    attackIndex_ = 0;
    defendIndex_ = 0;
    battleSeed_ = 0;
    aiBattleSeed_ = 0;
    battleParam_ = null;
    battleJsonData_ = null;
    attacks_ = null;
    defends_ = null;
    attackTeamInfos_ = null;
    defendTeamInfos_ = null;
    timeOut_ = null;
    battleExtendInfo_ = null;
    battleLogs_ = null;
    allBattleActions_ = new List<TBActionPlayer>();
    battleId_ = string.Empty;
    isVideo_ = false;
    isRevert_ = false;
    isAuto_ = true;
    speedUpIndex_ = 1;
    speedRate_ = SPEED_RATE[speedUpIndex_];
  }
}
