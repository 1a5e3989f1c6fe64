/*
 * Lazily builds one shared map from formula key to formula text, read from a JSON array of objects
 * holding "key" and "value". Only the first GetInstance call reads its json. A null json there
 * logs an error and leaves the map empty, since the instance is never rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;

public class TBBattleFromulaManager {
  protected static TBBattleFromulaManager instance_;
  protected const string KEY_NAME = "key";
  protected const string VALUE_NAME = "value";
  protected Dictionary<string, string> allBattleFromulas = new
    Dictionary<string, string>();

  public static TBBattleFromulaManager GetInstance(JsonValue json) {
    if (instance_ == null) {
      instance_ = new TBBattleFromulaManager();
      instance_.Init(json);
    }
    return instance_;
  }

  public static TBBattleFromulaManager GetInstance(){
    return GetInstance(null);
  }
  
  public string GetFromulaByKey(string key) {
    // An unknown key throws KeyNotFoundException from the dictionary indexer.
    return allBattleFromulas[key];
  }
  

  protected void Init(JsonValue json) {
    if (json == null) {
      Debug.LogError("you should send json for init TBBattleFromulaManager at first time");
        return ;
    }
    JsonValue childData = null;
    for (int i = 0; i < json.GetLength(); i++) {
      childData = json.Get(i);
      if (childData != null) {
        // A repeated key keeps its last value.
        allBattleFromulas[childData.Get(KEY_NAME).ToString()] = childData.Get(VALUE_NAME).ToString();
      }
    }
  }
}
