/// <summary>
/// Holds one extra-property row for a medal read from JSON, and keeps the raw JSON so the battle
/// property can be built later on demand.
/// </summary>
public class MedalExtraConfig
{
    private int id_;
    private int index_;
    private int propType_;
    private int prop_;
    private int star_;
    private int level_;

    private JsonValue mJson;

    private BattleProp basePropInfo_; //基础属性

    public MedalExtraConfig()
    {

    }

    public void Init(JsonValue json)
    {
        // The raw JSON is kept because GetPropInfo reads its property fields after Init has
        // returned.
        mJson = json;
        id_ = json.Get("id").GetInt();
        index_=json.Get("index").GetInt();
        propType_ = json.Get("propType").GetInt();
        prop_ = json.Get("prop").GetInt();
        star_ = json.Get("star").GetInt();
        level_ = json.Get("level").GetInt(); 
    }

    public int GetId()
    {
        return id_;
    }

    public int GetIndex()
    {
        return index_;
    }

    public int GetPropType()
    {
        return propType_;
    }

    public int GetProp()
    {
        return prop_;
    }

    public int GetStar()
    {
        return star_;
    }

    public int GetLevel()
    {
        return level_;
    }


    //属性
    public BattleProp GetPropInfo()
    {
        // Built on the first call from the propType and prop fields and then cached, so later
        // calls return the same object even if Init runs again.
        if (basePropInfo_ == null)
        {
            basePropInfo_ = new BattleProp();
            basePropInfo_.InitProp(mJson, "propType", "prop");
        }
        return basePropInfo_;
    }
}
