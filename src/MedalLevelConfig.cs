/*
 * Holds one level row of medal config read from JSON: id, level, the exp for that level, and two
 * property type/value pairs. The raw JSON is kept so GetBasePropInfo can build a BattleProp from
 * the "propType"/"prop" keys the first time it is asked for.
 */
using UnityEngine;

public class MedalLevelConfig//勋章基础等级配置
{
    private int id_;
    private int level_;
    private int exp_;
    private int propType1_;
    private int prop1_;
    private int propType2_;
    private int prop2_;
    private BattleProp basePropInfo_;
    private JsonValue mJson;
    public MedalLevelConfig()
    {
    }
    public void Init(JsonValue json)
    {
        mJson = json;
        id_= json.Get("id").GetInt();
        level_ = json.Get("level").GetInt();
        exp_ = json.Get("exp").GetInt();
        propType1_ = json.Get("propType1").GetInt();
        prop1_ = json.Get("prop1").GetInt();
        propType2_ = json.Get("propType2").GetInt();
        prop2_ = json.Get("prop2").GetInt();

    }
    public int GetId()
    {
        return id_;
    }

    public int GetLevel()
    {
        return level_;
    }

    public int GetExp() {
        return exp_;
    }

    public BattleProp GetBasePropInfo() {
        // Built once and cached; later calls return the same object, so changes made by one caller
        // are seen by all.
        if (basePropInfo_ == null) {
            basePropInfo_ = new BattleProp();
            basePropInfo_.InitPropMore(mJson, "propType", "prop");
        }
        return basePropInfo_;
    }

    public int GetPropType1() { return propType1_; }
    public int GetProp1() { return prop1_; }
    public int GetPropType2() { return propType2_; }
    public int GetProp2() { return prop2_; }


}
