/*
 * Fills one team entry on the guild battle result panel: the skill count text, plus the level,
 * icon and name of the hero member picked from the entry's members.
 */
using UnityEngine;

namespace Base
{
public class GvgBattleEndItemController
{
    private LSharpBehavior mBehaviour;
    private UILabel mItemName;
    private UILabel mItemSkillLabel;
    private UISprite mIconSprite;
    private UILabel mLevelLabel;
    public GvgBattleEndItemController(LSharpBehavior behaviour)
    {
        mBehaviour = behaviour;
        mItemName = mBehaviour.GetLabel("item_name");
        // Forces the name label on in case the template has it disabled.
        if (!mItemName.enabled)
            mItemName.enabled = true;
        mItemSkillLabel = mBehaviour.GetLabel("item_skill_label");
        mIconSprite = mBehaviour.GetSprite("icon_sprite");
        mLevelLabel = mBehaviour.GetLabel("level_label");
    }

    public static GvgBattleEndItemController Create(GameObject parent, GameObject preItem, JsonValue json,int skillNum)
    {
        GameObject go = NGUITools.AddChild(parent, preItem);
        go.SetActive(true);
        GvgBattleEndItemController cs = go.GetControllerObj<GvgBattleEndItemController>();
        cs.Init(json,skillNum);
        return cs;
    }
    public void Init(JsonValue json,int skillNum)
    {
        JsonValue playerdata = GetPlayerData(json);
        mItemSkillLabel.text = string.Format(LanguageManager.GetInstance().GetText("gvg_num_skill"), skillNum);
        mLevelLabel.text = playerdata.Get("level").GetString();
        // The icon sprite name is the member's "connectId" value.
        mIconSprite.spriteName = playerdata.Get("connectId").GetString();
        mItemName.text = playerdata.Get("name").GetString();



    }

    /// <summary>
    /// Returns the first member whose "isHero" is 1. If none matches it returns the last member
    /// examined, and null when there are no members.
    /// </summary>
    public JsonValue GetPlayerData(JsonValue json)
    {
        JsonValue value = null;
        for (int i = 0; i < json.Get("members").GetLength();i++ )
        {
            value = json.Get("members").Get(i);
            if (value.Get("isHero").GetInt() == 1)
            {
                return value;
            }
        }
        return value;
    }
}
}
