/*
 * Puts an icon sprite on a game object by handing NGUIUtility.SetAtlas an atlas name, the object's
 * transform and the numeric id as the sprite name, with isGray picking the gray atlas.
 */
using UnityEngine;

public class IconUtility
{
    private const string TALENT_ICON_ATLAS = "eidolon_talent_icons_atlas";
    private const string TALENT_GRAY_ICON_ATLAS = "eidolon_talent_icons_gray_atlas";

    public static UISprite SetSkillIcons(GameObject go, int skillId, bool isGray = false)
    {
        return NGUIUtility.SetAtlas(BattleSkill.GetAtlas(isGray), go.transform, skillId.ToString(), false);
    }

    public static UISprite SetTalentIcons(GameObject go, int giftType, bool isGray = false)
    {
        return NGUIUtility.SetAtlas(isGray ? TALENT_GRAY_ICON_ATLAS : TALENT_ICON_ATLAS, go.transform, giftType.ToString(), false);
    }
}
