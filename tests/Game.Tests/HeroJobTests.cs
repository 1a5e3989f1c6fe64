using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("net")]
public class HeroJobTests
{
	static void Shows(string path, string text)
	{
		Assert.True(TestSupport.RunUntil(() => TestSupport.Text(path) == text), path + ": " + text);
	}

	// The lineup shows the starting hero; choosing the team's dragon and closing saves
	// the team (25103) and waits for the reply; reopening shows it; closing with no change closes at once.
	[Fact]
	public void LineupShowsHeroAndTeamSetUpSavesDragon()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap("10005/opbtn_container/PreBaseTitle_Btn");
		Shows("LineupPanel/1/lineup_player_item_level", "3");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("EquipmentGrid/4") != null));

		TestSupport.Tap("EmBattleBtn");
		TestSupport.Tap("embattle_dragon_current_obj");
		TestSupport.Tap("embattle_dragon_obj71001");
		int saves = TestSupport.Sent(25103);
		TestSupport.Tap("stand_close");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("EmbattleUIPanel") == null));
		Assert.True(TestSupport.Sent(25103) > saves);
		Assert.Contains(GameServerStandIn.GetLog(), l => l.StartsWith("25103 ") && l.Contains("\"dragonId\":71001") && l.Contains("\"team\":[1,70001,0,0,0,0]"));

		TestSupport.Tap("EmBattleBtn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("embattle_current_sprite")?.GetComponent<UISprite>().spriteName == "71001"));
		TestSupport.Tap("stand_close");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("EmbattleUIPanel") == null, 500));
	}

	// A tap on the hero's empty nest offers the bag's piece; putting it on (25001) shows it in
	// the nest and closes the list; its tip takes it off (25002), the list offers it again, and
	// one-tap wear (25012) puts it back on; with nothing better the code's tip shows and nothing is sent.
	[Fact]
	public void EquipPutsOnPieceFromBag()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap("10005/opbtn_container/PreBaseTitle_Btn");
		TestSupport.Tap("EquipmentGrid/1");
		Shows("common_standpremultiitem_grid/0/item_icon/knapsack_item_name_lab", LanguageManager.GetInstance().GetText("knapsack_item_800101"));
		TestSupport.Tap("common_standpremultiitem_grid/0/up_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("EidolonEquipListPanel") == null));
		Shows("EquipmentGrid/1/HeroInfo_PuteEquipName", LanguageManager.GetInstance().GetText("knapsack_item_800101"));
		Assert.Contains(GameServerStandIn.GetLog(), l => l.StartsWith("25001 ") && l.Contains("\"charactorId\":1") && l.Contains("\"id\":\"e1\""));

		TestSupport.Tap("EquipmentGrid/1");
		TestSupport.Tap("EquipmentTip_getoff_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("EquipmentTipPanel") == null && PlayerInput.Find("EquipmentGrid/1/HeroInfo_PuteEquipName") == null));
		TestSupport.Tap("EquipmentGrid/1");
		Shows("common_standpremultiitem_grid/0/item_icon/knapsack_item_name_lab", LanguageManager.GetInstance().GetText("knapsack_item_800101"));
		TestSupport.Tap("exit_bg");
		TestSupport.Tap("oneKeyDressBtn");
		Shows("EquipmentGrid/1/HeroInfo_PuteEquipName", LanguageManager.GetInstance().GetText("knapsack_item_800101"));
		Assert.Contains(GameServerStandIn.GetLog(), l => l.StartsWith("25012 ") && l.Contains("\"ids\":[\"e1\"]"));
		int sent = TestSupport.Sent(25012);
		TestSupport.Tap("oneKeyDressBtn");
		Shows("WeakTipPanel/weaktip_text_label", LanguageManager.GetInstance().GetText("none_equipment_to_dress"));
		Assert.Equal(sent, TestSupport.Sent(25012));
	}

	// Fashion: the owned fashion is dressed from the list (25020) and shows as worn.
	[Fact]
	public void FashionDressedShowsWorn()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap("10099/opbtn_container/PreBaseTitle_Btn");
		Shows("fashion_detail_site/knapsack_item_name_lab", "none_desc");
		TestSupport.Tap("fashion_dress_btn");
		Shows("fashion_item_detail_objs/fashion_item_dress_btn_lab", "hero_equipment_tip_putBtn");
		TestSupport.Tap("fashion_item_dress_btn_sprite");
		Shows("fashion_item_detail_objs/fashion_item_dress_btn_lab", LanguageManager.GetInstance().GetText("hero_equipment_tip_offBtn"));
		Assert.True(PlayerInput.Find("fashion_list_grid/fashion_item(Clone)/fashion_dress_sign").activeInHierarchy);
		Assert.Contains(GameServerStandIn.GetLog(), l => l.StartsWith("25020 ") && l.Contains("\"fashionIds\":[830001]"));
	}

	// An exp item raises the eidolon's level (21116); with none left the code's own tip shows
	// and nothing is sent; the soul stones raise its star (21105), the hero's stones the hero's (25003).
	[Fact]
	public void EidolonLevelAndStarRise()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap("10004/opbtn_container/PreBaseTitle_Btn");
		TestSupport.Tap("awake_bottom_grid/70001");
		Shows("eidolon_info_detail_tab_content/CurLevel", "LV.1");
		TestSupport.Tap("eidolon_info_exp_one_btn");
		Shows("eidolon_info_detail_tab_content/CurLevel", "LV.2");
		Shows("use_exp_item_obj1/item_num_label", "0");

		int sent = TestSupport.Sent(21116);
		TestSupport.Tap("eidolon_info_exp_one_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("WeakTipPanel") != null));
		Shows("WeakTipPanel/weaktip_text_label", LanguageManager.GetInstance().GetText("no_enough_props"));
		Assert.Equal(sent, TestSupport.Sent(21116));

		TestSupport.Tap("rising_star_btn");
		TestSupport.Tap("eidolon_info_advance_button");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("base_eidolon_info_panel") != null));
		Shows("EidolonPromotePanel/eidolon_info_star_Label_icon", "bqx|bqx|");

		TestSupport.Tap("eidolon_info_exit_btn");
		int heroStars = TestSupport.Sent(25003);
		TestSupport.Tap("awake_bottom_grid/0");
		TestSupport.Tap("eidolon_info_advance_button");
		Shows("base_eidolon_info_panel/eidolonInfo_GridVal_Label", "3");
		Shows("base_eidolon_info_panel/eidolon_info_star_Label_icon", "bqx|bqx|");
		Assert.Equal(heroStars + 1, TestSupport.Sent(25003));
	}

	// A boost registered again for its element keeps the time the first one has left when the new
	// one is shorter: 40s into a 100s boost a 30s boost still holds 50s later.
	[Fact]
	public void EidolonBoostRegisteredAgainKeepsTimeLeft()
	{
		TestSupport.EnterMainScreen();
		Base.EidolonPropAdditionManager boosts = Base.EidolonPropAdditionManager.GetInstance();
		long start = GameManager.GetInstance().GetCurrentTime();
		try
		{
			boosts.RegisterPropAddition(NatureType.nature_fire, 100, 0.5f);
			GameManager.GetInstance().SetCurrentTime(start + 40);
			boosts.RegisterPropAddition(NatureType.nature_fire, 30, 0.5f);
			GameManager.GetInstance().SetCurrentTime(start + 90);
			Assert.Equal(300, boosts.GetAdditionResult(70001, 200));
		}
		finally
		{
			GameManager.GetInstance().SetCurrentTime(start + 1000);
			boosts.GetAdditionResult(70001, 200);
			GameManager.GetInstance().SetCurrentTime(start);
		}
	}
}
