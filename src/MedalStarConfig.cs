/*
 * Holds one star level of a medal's configuration, read from a JSON row by Init, which must run
 * before any getter. The cost field arrives as a JSON string that is parsed and turned into a
 * RewardInfo. The base battle properties are built on first request from the stored row.
 */
using UnityEngine;

public class MedalStarConfig
{
    private int id_;
    private int star_;
    private JsonValue costInfo_;
    private RewardInfo mCostInfo_;
    private int costOrnamentNum_;
    private int propType1_;
    private int prop1_;
    private int propType2_;
    private int prop2_;

    private BattleProp basePropInfo_;

    private JsonValue mJson;

    public MedalStarConfig() { }

    public void Init(JsonValue json)
    {
        this.mJson = json;
        this.id_ = json.Get("id").GetInt();
        this.star_ = json.Get("star").GetInt();
        // costInfo is itself JSON text, so it is parsed a second time before
        // RewardInfo.CreateCostInfo uses it.
        this.costInfo_ = JsonUtility.ToObjectFromJS(json.Get("costInfo").GetString());
        this.mCostInfo_ = RewardInfo.CreateCostInfo(this.costInfo_);
        this.costOrnamentNum_ = json.Get("costOrnamentNum").GetInt();
        this.propType1_ = json.Get("propType1").GetInt();
        this.prop1_ = json.Get("prop1").GetInt();
        this.propType2_ = json.Get("propType2").GetInt();
        this.prop2_ = json.Get("prop2").GetInt();
    }

    public int GetId()
    {
        return this.id_;
    }

    public int GetStar()
    {
        return this.star_;
    }

    public int GetCostOrnamentNum()
    {
        return this.costOrnamentNum_;
    }

    public int GetPropType1()
    {
        return this.propType1_;
    }

    public int GetProp1()
    {
        return this.prop1_;
    }

    public int GetPropType2()
    {
        return this.propType2_;
    }

    public int GetProp2()
    {
        return this.prop2_;
    }

    public RewardInfo GetCostInfo()
    {
        return this.mCostInfo_;
    }

    public BattleProp GetBasePropInfo()
    {
        // Built once and cached; it uses the row kept by Init, reading fields with the propType
        // and prop prefixes.
        if(this.basePropInfo_ == null)
        {
            this.basePropInfo_ = new BattleProp();
            this.basePropInfo_.InitPropMore(this.mJson, "propType", "prop");
        }
        return this.basePropInfo_;
    }
}
