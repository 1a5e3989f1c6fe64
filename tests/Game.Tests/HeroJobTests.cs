using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("net")]
public class HeroJobTests
{
	static void Tap(string path)
	{
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find(path) != null), path);
		TestSupport.RunUntil(() => false, 100);
		PlayerInput.Tap(path);
	}

	static string Label(string path)
	{
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find(path) != null), path);
		return PlayerInput.Find(path).GetComponent<UILabel>().text;
	}

	static int Sent(short code)
	{
		return GameServerStandIn.GetLog().Count(l => l.StartsWith(code + " "));
	}

	// Jobs 9 and 18: the lineup shows the starting hero; choosing the team's dragon and closing saves
	// the team (25103) and waits for the reply; reopening shows it; closing with no change closes at once.
	[Fact]
	public void LineupShowsHeroAndTeamSetUpSavesDragon()
	{
		TestSupport.EnterMainScreen();
		Tap("10005/opbtn_container/PreBaseTitle_Btn");
		Assert.Equal("3", Label("LineupPanel/1/lineup_player_item_level"));
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("EquipmentGrid/4") != null));

		Tap("EmBattleBtn");
		Tap("embattle_dragon_current_obj");
		Tap("embattle_dragon_obj71001");
		int saves = Sent(25103);
		Tap("stand_close");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("EmbattleUIPanel") == null));
		Assert.True(Sent(25103) > saves);
		Assert.Contains(GameServerStandIn.GetLog(), l => l.StartsWith("25103 ") && l.Contains("\"dragonId\":71001") && l.Contains("\"team\":[1,70001,0,0,0,0]"));

		Tap("EmBattleBtn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("embattle_current_sprite")?.GetComponent<UISprite>().spriteName == "71001"));
		Tap("stand_close");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("EmbattleUIPanel") == null, 500));
	}

	// Job 10: an exp item raises the eidolon's level (21116); with none left the code's own tip shows
	// and nothing is sent; the soul stones raise its star (21105), the hero's stones the hero's (25003).
	[Fact]
	public void EidolonLevelAndStarRise()
	{
		TestSupport.EnterMainScreen();
		Tap("10004/opbtn_container/PreBaseTitle_Btn");
		Tap("awake_bottom_grid/70001");
		Assert.Equal("LV.1", Label("eidolon_info_detail_tab_content/CurLevel"));
		Tap("eidolon_info_exp_one_btn");
		Assert.True(TestSupport.RunUntil(() => Label("eidolon_info_detail_tab_content/CurLevel") == "LV.2"));
		Assert.Equal("0", Label("use_exp_item_obj1/item_num_label"));

		int sent = Sent(21116);
		Tap("eidolon_info_exp_one_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("WeakTipPanel") != null));
		Assert.Equal("no_enough_props", Label("WeakTipPanel/weaktip_text_label"));
		Assert.Equal(sent, Sent(21116));

		Tap("rising_star_btn");
		Tap("eidolon_info_advance_button");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("base_eidolon_info_panel") != null));
		Assert.Equal("bqx|bqx|", Label("EidolonPromotePanel/eidolon_info_star_Label_icon"));

		Tap("eidolon_info_exit_btn");
		int heroStars = Sent(25003);
		Tap("awake_bottom_grid/0");
		Tap("eidolon_info_advance_button");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("base_eidolon_info_panel/eidolonInfo_GridVal_Label")?.GetComponent<UILabel>().text == "3"));
		Assert.Equal("bqx|bqx|", Label("base_eidolon_info_panel/eidolon_info_star_Label_icon"));
		Assert.Equal(heroStars + 1, Sent(25003));
	}
}
