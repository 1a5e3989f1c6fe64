using System.Linq;
using Base;
using UnityEngine;
using Xunit;

[Collection("net")]
public class GuildJobTests
{
	const string GuildBtn = "10026/opbtn_container/PreBaseTitle_Btn";

	// A label's text once it is there.
	static string Text(string path)
	{
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find(path) != null), path);
		return TestSupport.Text(path);
	}

	// The guild list (ranks, applications), a guild created, its main screen, and its member list with the
	// player as president.
	[Fact]
	public void GuildCreatedWithThePlayerAsPresident()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap(GuildBtn);
		TestSupport.Tap("GuildPanel/guild_listtab_go");
		Assert.Equal("g1", PlayerInput.Find("guild_ranklist_endlesslist").GetComponentsInChildren<UILabel>().First(l => l.name == "guild_name_label").text);
		TestSupport.Tap("GuildPanel/guild_applylisttab_go");
		TestSupport.Tap("guild_createguild_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Type("guild_nameinput_input", "mine")));
		TestSupport.Tap("guild_create_btn");
		TestSupport.Tap("GuildBodyModule");
		TestSupport.Tap("guild_membertab_go");
		Assert.Equal(PlayerInfo.GetInstance().GetName(), Text("pre_guild_item(Clone)/1/guild_member_name_label"));
		Assert.Equal(GuildCommonFunc.GetDutyStringFromDuty(GuildDuty.GUILD_DUTY_PRESIDENT), Text("pre_guild_item(Clone)/1/guild_member_duty_label"));
	}

	// The new guild's leader: its info (23304's detail) and then its main screen each ask for the applicants (23314).
	[Fact]
	public void TheLeadersMainScreenAsksForTheApplicants()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap(GuildBtn);
		TestSupport.Tap("guild_createguild_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Type("guild_nameinput_input", "mine")));
		int sent = TestSupport.Sent(NetProtocol.ON_GET_GUILD_APPLICANT_LIST);
		TestSupport.Tap("guild_create_btn");
		Assert.True(TestSupport.RunUntil(() => TestSupport.Sent(NetProtocol.ON_GET_GUILD_APPLICANT_LIST) == sent + 2));
	}

	// The harmless mistake: a name no guild has gets the server's not-found status, the code's no_suck_guild tip,
	// and the guild list stays.
	[Fact]
	public void SearchingANameNoGuildHasTipsAndStays()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap(GuildBtn);
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Type("guild_find_input", "nobody")));
		PlayerInput.Tap("guild_findguild_btn");
		Assert.Equal(LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().no_suck_guild), Text("weaktip_text_label"));
		Assert.NotNull(PlayerInput.Find("GuildPanel"));
	}

	// Each return from the background brings the player info again (20002), which reloads the skill level table:
	// a skill's level count stays the table's rows.
	[Fact]
	public void SkillLevelCountStaysAfterThePlayerInfoComesAgain()
	{
		TestSupport.EnterMainScreen();
		TestSupport.WriteConfig("GameConfigSocietySkillLevel", "{\"root\":[{\"id\":1,\"level\":1},{\"id\":1,\"level\":2}]}");
		for (int i = 0; i < 2; i++)
		{
			int logins = TestSupport.Sent(NetProtocol.ON_LOGIN);
			HTSceneManager.GetInstance().SyncBasicData();
			Assert.True(TestSupport.RunUntil(() => TestSupport.Sent(NetProtocol.ON_LOGIN) == logins + 1));
			Assert.True(TestSupport.RunUntil(() => !ExecutionManager.GetInstance().HasTask()));
		}
		Assert.Equal(2, GuildManager.GetInstance().GetGuildSkillLevelConfigByIdLevelCount(1));
	}
}
