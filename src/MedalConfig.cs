/*
 * Holds one medal's config row read from JSON: its id, category, piece ids, exp, pillage rates and
 * two flags. Init fills every field and must run before the getters are used. The display name is
 * looked up through the knapsack text key on each call.
 */
using System.Collections.Generic;
public class MedalConfig
{
    private int id_;
    private int category_;
    private List<int> pieces_ = new List<int>();
    private int exp_;
    private int playerPillageRate_;
    private int npcPillageRate_;
    private bool isExp_;
    private bool showDefault_;

    public MedalConfig()
    {

    }

    public void Init(JsonValue json)
    {
        id_ = json.Get("id").GetInt();
        category_ = json.Get("category").GetInt();
        // The pieces field arrives as a string holding a JSON array, so it is parsed a second
        // time; the list is cleared first so that rerunning Init does not duplicate entries.
        JsonValue jsonValue=JsonUtility.ToObjectFromJS(json.Get("pieces").GetString());
        pieces_.Clear();
        for (int i = 0; i < jsonValue.GetLength(); ++i)
        {
            pieces_.Add(jsonValue.Get(i).GetInt());
        }
        exp_ = json.Get("exp").GetInt();
        playerPillageRate_ = json.Get("playerPillageRate").GetInt();
        npcPillageRate_ = json.Get("npcPillageRate").GetInt();
        // Flags arrive as numbers, and any value above zero counts as true.
        isExp_ = json.Get("isExp").GetInt() > 0;
        showDefault_ = json.Get("showDefault").GetInt() > 0;
    }

    public int GetId()
    {
        return id_;
    }

    public int GetCategory()
    {
        return category_;
    }

    /// <summary>
    /// Returns the internal list itself, so changes made by a caller affect this config.
    /// </summary>
    public List<int> GetPieces()
    {
        return pieces_;
    }

    public int GetExp()
    {
        return exp_;
    }

    public int GetPlayerPillageRate()
    {
        return playerPillageRate_;
    }

    public int GetNpcPillageRate()
    {
        return npcPillageRate_;
    }

    public string GetName()
    {
        return LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackName(id_));
    }

    public bool GetIsExp()
    {
        return isExp_;
    }

    public bool IsShowDefault()
    {
        return showDefault_;
    }

    /// <summary>
    /// The hundreds digit of the id: 12345 % 1000 is 345, and 345 / 100 is 3.
    /// </summary>
    public int GetQuality()
    {
        return (id_ % 1000) / 100;
    }
}
