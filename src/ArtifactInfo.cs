/*
 * Holds one owned artifact parsed from a server JSON object. Init overwrites every field and
 * builds a fresh BattleProp, so a reused instance keeps nothing from before. GetName resolves the
 * artifact's config through EidolonManager, and the two map getters read the same BattleProp.
 */
using System.Collections.Generic;

/// <summary>
/// One owned artifact as the server sends it; uid is the server's "id", id the artifact config id.
/// </summary>
public class ArtifactInfo
{
    public string uid;
    public int id;
    public int level;
    public int exp;
    public int star;
    public int step;
    public int stepExp;
    public int assistId;
    private int battleCombat_;
    private BattleProp battleProp_ = new BattleProp();

    public void Init(JsonValue json)
    {
        uid = json.Get("id").GetString();
        id = json.Get("artifactId").GetInt();
        level = json.Get("level").GetInt();
        exp = json.Get("exp").GetInt();
        star = json.Get("star").GetInt();
        step = json.Get("step").GetInt();
        stepExp = json.Get("stepExp").GetInt();
        assistId = json.Get("assistId").GetInt();
        battleCombat_ = json.Get("battleCombat").GetInt();
        battleProp_ = new BattleProp();
        battleProp_.Init(json.Get("battleProp"));
    }

    public string GetName()
    {
        return EidolonManager.GetInstance().GetArtifactConfigById(id).GetName();
    }

    public int GetBattleCombate()
    {
        return battleCombat_;
    }

    public Dictionary<string, string> GetBattlePropMap()
    {
        return battleProp_.GetPropMap();
    }

    public Dictionary<string, int> GetBattlePropIntMap()
    {
        Dictionary<string, int> map = new Dictionary<string, int>();
        foreach (KeyValuePair<string, string> pair in battleProp_.GetPropMap())
        {
            // Values are converted key by key through GetPropByKey, so the int map has exactly the
            // keys of the string map.
            map[pair.Key] = battleProp_.GetPropByKey(pair.Key);
        }
        return map;
    }
}
