/*
 * Fills a guild summary card from either a GuildSimpleInfo or a full GuildInfo. Both Refresh
 * overloads pull the same seven values from their source and pass them to RefreshWithValue. Labels
 * are looked up by name once, in the constructor through InitSingle. A label field left null is
 * skipped on every refresh instead of being written.
 */
using SystemDelegate;
using UnityEngine;
namespace Base
{
public class GuildSimpleInfoController
{
    protected LSharpBehavior mBehavior;

    protected GameObject mIconMount;

    public const string guildsampleinfo_icon_mount = "guildsampleinfo_icon_mount";
    public const string GUILD_PRESIDENT_LEVEL = "guild_president_level";
    public const string GUILD_PRESIDENT_NAME = "guild_president_name";
    public const string GUILD_LEVEL_LABEL = "guild_level_label";
    public const string GUILD_MEMBER_LABEL = "guild_member_label";
    public const string GUILD_NAME_LABEL = "guild_name_label";
    public const string FIGHT_POWER_VALUE = "fight_power_value";

    protected UILabel mPresidentLevel;
    protected UILabel mPresidentName;
    protected UILabel mGuildLevel;
    protected UILabel mGuildMemberNum;
    protected UILabel mGuildName;
    protected UILabel mFightpower;
    protected GuildHeadIconController mGuildHeadIcon;

    protected string guild_sampleinfo_format = "LV.{0} {1} ({2}/{3})";
    protected string guild_president_format = "会长 LV{0} {1}";
    protected string guild_fightpower_format = "公会战斗力：{0}";

    public GuildSimpleInfoController(LSharpBehavior behavior)
    {
        mBehavior = behavior;
        mIconMount = mBehavior.GetCtrl(guildsampleinfo_icon_mount);

        InitSingle();
    }

    public void Refresh(GuildSimpleInfo guildInfo)
    {
        // Only the GuildSimpleInfo overload updates the logo. A mount without a KnapsackIconView
        // is skipped.
        KnapsackIconView iconView = mIconMount.GetComponent<KnapsackIconView>();
        if(iconView != null)
        {
            iconView.Refresh(guildInfo.GetGuildLogoId(), false);
        }

        RefreshWithSingle(guildInfo);
    }

    public void Refresh(GuildInfo info)
    {
        // The GuildInfo path reads president data through GetPresidentInfo, which is dereferenced
        // directly here. This path never touches the logo.
        int presidentLv = info.GetPresidentInfo().GetLevel();
        string presidentName = info.GetPresidentInfo().GetName();
        int guildLv = info.GetGuildLevel();
        int currentMenberNum = info.GetGuildCurMemberCount();
        int maxMeberNum = info.GetGuildMaxMemberCount();
        string guildName = info.GetGuildName();
        int fightPower = info.GetGuildFightPower();

        RefreshWithValue(presidentLv, presidentName, guildLv, currentMenberNum, maxMeberNum, guildName, fightPower);
    }

    protected void RefreshWithSingle(GuildSimpleInfo guildInfo)
    {
        int presidentLv = guildInfo.GetGuildPresidentLevel();
        string presidentName = guildInfo.GetGuildPresidentName();
        int guildLv = guildInfo.GetGuildLevel();
        int currentMenberNum = guildInfo.GetGuildCurMemberCount();
        int maxMeberNum = guildInfo.GetGuildMaxMemberCount();
        string guildName = guildInfo.GetGuildName();
        int fightPower = guildInfo.GetGuildFightPower();

        RefreshWithValue(presidentLv, presidentName, guildLv, currentMenberNum, maxMeberNum, guildName, fightPower);
    }

    protected void RefreshWithValue(int presidentLv, string presidentName, int guildLv, int curNum, int maxNum, string guildName, int power)
    {
        // Each label is optional. For example, a card without a fight power label still gets its
        // name and levels set.
        if(mPresidentLevel != null)
        {
            mPresidentLevel.text = string.Format("LV.{0}", presidentLv);
        }

        if(mPresidentName != null)
        {
            mPresidentName.text = presidentName;
        }

        if(mGuildLevel != null)
        {
            // The guild level uses "LV. " with a space, so level 5 gives "LV. 5". The president
            // level above gives "LV.5".
            mGuildLevel.text = string.Format("LV. {0}", guildLv);
        }

        if(mGuildMemberNum != null)
        {
            // For example, 12 members out of 30 gives "(12/30)".
            mGuildMemberNum.text = string.Format("({0}/{1})", curNum, maxNum);
        }

        if(mGuildName != null)
        {
            mGuildName.text = guildName;
        }

        if(mFightpower != null)
        {
            mFightpower.text = power.ToString();
        }
    }

    protected void InitSingle()
    {
        mPresidentLevel = mBehavior.GetLabel(GUILD_PRESIDENT_LEVEL);
        mPresidentName = mBehavior.GetLabel(GUILD_PRESIDENT_NAME);
        mGuildLevel = mBehavior.GetLabel(GUILD_LEVEL_LABEL);
        mGuildMemberNum = mBehavior.GetLabel(GUILD_MEMBER_LABEL);
        mGuildName = mBehavior.GetLabel(GUILD_NAME_LABEL);
        mFightpower = mBehavior.GetLabel(FIGHT_POWER_VALUE);
    }
}
}
