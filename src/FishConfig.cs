/*
 * Holds one fish type's catch, spawn and treasure rates, id, name and score, filled by Init from
 * JSON; treasureRate_ is read from the dropRate key.
 */
using UnityEngine;

public class FishConfig {
    public float caughtRate_;
    public int id_;
    public string name_;
    public int score_;
    public float genRate_;
    public float treasureRate_;

    public void Init(JsonValue json)
    {
        caughtRate_ = json.Get("caughtRate").GetFloat();
        genRate_ = json.Get("genRate").GetFloat();
        id_ = json.Get("id").GetInt();
        name_ = json.Get("name").GetString();
        score_ = json.Get("score").GetInt();
        treasureRate_ = json.Get("dropRate").GetFloat();
    }
}
