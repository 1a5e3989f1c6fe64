/// <summary>
/// Records one skill cast as caster id, turn and skill id, plus an isCast flag that starts false
/// and is set only by AssignCast. The two-argument constructor leaves turn at 0. ToJson writes the
/// same three keys the JSON constructor reads, but isCast is not saved.
/// </summary>
public class TBSkillAction {
  private int castId_;
  private int turn_;
  private bool isCast_;
  private int skillId_;

  public TBSkillAction(int castId, int turn, int skillId) {
    castId_ = castId;
    turn_ = turn;
    skillId_ = skillId;
  }

  public TBSkillAction(int castId, int skillId) {
    castId_ = castId;
    skillId_ = skillId;
  }

  public TBSkillAction(JsonValue json) {
    castId_ = json.Get("castId").GetInt();
    turn_ = json.Get("turn").GetInt();
    skillId_ = json.Get("skillId").GetInt();
  }

  public int GetCastId() {
    return castId_;
  }

  public int GetTurn() {
    return turn_;
  }

  public void AssignCast() {
    isCast_ = true;
  }

  public bool IsCast() {
    return isCast_;
  }

  public int GetSkillId() {
    return skillId_;
  }

  public JsonValue ToJson() {
    JsonValue json = new JsonValue();
    json.Add("castId", castId_);
    json.Add("turn", turn_);
    json.Add("skillId", skillId_);
    return json;
  }
}
