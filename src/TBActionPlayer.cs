/*
 * Holds at most one skill action per turn, loaded from a JSON array or added one at a time, and
 * writes them back out as a JSON array. Random draws go to the shared battle generator captured in
 * the constructor, so TBBattleRandGenerator.CreateInstance must run before construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class TBActionPlayer {
  private Dictionary<int, TBSkillAction> turnToActionMap_ = new Dictionary<int, TBSkillAction>();
  private TBBattleRandGenerator randGenerator_;

  public TBActionPlayer() {
    randGenerator_ = TBBattleRandGenerator.GetInstance();
  }

  public TBActionPlayer(JsonValue skillActionsJson) : this() {
    if (skillActionsJson != null && !skillActionsJson.IsNull()) {
      for (int index = 0; index < skillActionsJson.GetLength(); ++index) {
        JsonValue skillActionJson = skillActionsJson.Get(index);
        TBSkillAction skillAction = new TBSkillAction(skillActionJson);
        PutAction(skillAction);
      }
    }
  }

  /// <summary>
  /// The first action stored for a turn wins, and later actions with the same turn are dropped.
  /// </summary>
  public void PutAction(TBSkillAction skillAction) {
    TBSkillAction oldAction = null;
    if (turnToActionMap_.ContainsKey(skillAction.GetTurn())) {
      return;
    }
    oldAction = skillAction;
    turnToActionMap_[skillAction.GetTurn()] = oldAction;
  }

  public TBSkillAction GetAction(int turn) {
    TBSkillAction action = null;
    if (turnToActionMap_.ContainsKey(turn)) {
      action = turnToActionMap_[turn];
    }
    return action;
  }

  public bool IsAction(int turn){
    return turnToActionMap_.ContainsKey(turn);
  }

  public double GetRandValue() {
    return randGenerator_.GetRandValue();
  }

  public double GetAIRandValue() {
    return randGenerator_.GetAIRandValue();
  }

  /// <summary>
  /// Entries come out in Dictionary enumeration order, which the library does not promise to match
  /// turn order.
  /// </summary>
  public JsonValue ToJson() {
    JsonValue json = JsonValue.Array();
    foreach (TBSkillAction action in turnToActionMap_.Values) {
      json.Add(action.ToJson());
    }
    return json;
  }
}
