/*
 * Read-only record of one guild skill's display data, parsed from JSON: id, icon number, name and
 * description. The confirm dialog passes the name to LanguageManager.GetText as a text key.
 */
using UnityEngine;
namespace Base
{
public class GuildSkillFiveConfig
{
    public GuildSkillFiveConfig(JsonValue json)
    {
        // Each field is read by a fixed JSON key, and no member changes it after construction.
        id = json.Get("id").GetInt();
        mSocietySkillIcon = json.Get("societySkillIcon").GetInt();
        mSocietySkillName = json.Get("societySkillName").GetString();
        mSocietySkillDesc = json.Get("societySkillDesc").GetString();
    }

    private int id;
    private int mSocietySkillIcon;
    private string mSocietySkillName;
    private string mSocietySkillDesc;

    public int GetId()
    {
        return id;
    }
    public int GetSocietySkillIcon()
    {
        return mSocietySkillIcon;
    }
    public string GetSocietySkillName()
    {
        return mSocietySkillName;
    }
    public string GetSocietySkillDesc()
    {
        return mSocietySkillDesc;
    }
}
}
