/*
 * Holds one unit's placement record: its id, unit type, left-bottom node and land type, plus an
 * optional extra name and raw extra JSON. Configs and display names are not stored. Each call
 * looks them up through the UnitManager and LanguageManager singletons.
 */
using System.Text;

public class UnitInfo
{
    //unique identity for existed unit
    string id_;
    //type of unit,notes the type of home building
    string unitType_;
    //node who belongs to the land
    int nodeId_;
    //type of land
    string landType_;
    //unit extral name 
    string extraName_;
    //config information for this unit,like size,image,name etc
    UnitConfig unitConfig_;
    //config information for its father land
    UnitConfig landConfig_;
    //json for extral param
    JsonValue mExtraInfoJson;

    public UnitInfo(JsonValue json)
    {
        id_ = json.Get("id").GetString();
        unitType_ = json.Get("buildingId").GetString();
        nodeId_ = json.Get("nodeId").GetInt();
        landType_ = json.Get("landId").GetString();
        // A JSON null for extraName becomes string.Empty rather than a null key for translation.
        if (!json.Get("extraName").IsNull())
        {
            extraName_ = json.Get("extraName").GetString();
        }
        else
        {
            extraName_ = string.Empty;
        }

        mExtraInfoJson = json.Get("extra");
    }

    public UnitInfo(string id,string unitType,int nodeId,string landType)
    {
        id_ = id;
        unitType_ = unitType;
        nodeId_ = nodeId;
        landType_ = landType;
    }
    /// <summary>
    /// Leaves id null, so an instance built this way can't be stored by UnitManager.SetUnitInfo,
    /// which uses the id as a dictionary key.
    /// </summary>
    public UnitInfo(string unitType, int nodeId, string landType)
    {
        unitType_ = unitType;
        nodeId_ = nodeId;
        landType_ = landType;
    }
    public UnitInfo(string unitType)
    {
        unitType_ = unitType;
    }
    public UnitConfig GetUnitConfig()
    { 
        return UnitManager.GetInstance().GetUnitConfig(unitType_);
    }
    /// <summary>
    /// Uses landType_, which the single-argument constructor leaves null; the lookup indexes a
    /// Dictionary, so it needs a land type present in the land config.
    /// </summary>
    public UnitConfig GetLandConfig()
    {
        return UnitManager.GetInstance().GetLandInfoByLandType(landType_);
    }

    public string GetId()
    {
        return id_;
    }
    public string GetLandType()
    {
        return landType_;
    }
    public void SetLandType(string val)
    { 
        landType_ = val;
    }
    public string GetUnitType()
    {
        return unitType_;
    }
    public int GetNodeId()
    {
        return nodeId_;
    }
    public void SetNodeId(int val)
    {
        nodeId_ = val;
    }
    public JsonValue GetExtraJson()
    {
        return mExtraInfoJson;
    }
    public string GetExtraName()
    {
        return LanguageManager.GetInstance().GetText(extraName_);
    }

    public void SetExtraJson(JsonValue extraJson)
    {
        mExtraInfoJson = extraJson;
    }
    /// <summary>
    /// Translates the config's name key, so the unit type must exist in UnitManager's unit map.
    /// </summary>
    public string GetName()
    {
        return LanguageManager.GetInstance().GetText(GetUnitConfig().GetName());
    }
}
