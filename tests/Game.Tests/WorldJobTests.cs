using UnityEngine;
using Xunit;

[Collection("net")]
public class WorldJobTests
{
	// From the main screen: the story map, its first stage, the stage's battle won, back on the stage list with the stage cleared.
	[Fact]
	public void StoryStage_BattleWon_StageCleared()
	{
		TestSupport.EnterMainScreen();
		try
		{
			TestSupport.Tap("container/10001/opbtn_container/PreBaseTitle_Btn");
			TestSupport.Tap("arena_btn");
			TestSupport.Tap("101/story_node_obj");
			TestSupport.Tap("storyUI_battle_btn");
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("battle_win_panel") != null, 60000));
			TestSupport.Tap("battle_win_panel/confirm_btn");
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Show().Contains("101/story_star: csx|csx|csx|")));
			Assert.Contains("button UI_Root/Camera/StoryUIPanel/storys_container/StoryNodes1(Clone)/story_node_2/102/story_node_obj", PlayerInput.Show());

			// The next stage from the story panel kept over the battle scene: a second battle in the same scene.
			TestSupport.Tap("102/story_node_obj");
			TestSupport.Tap("storyUI_battle_btn");
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("battle_win_panel") != null, 60000));
			TestSupport.Tap("battle_win_panel/confirm_btn");
			// 102 ends chapter 1: the panel follows into chapter 2, whose hero level limit (4) is above the player's (3).
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("201/story_node_obj") != null));
			int fights = TestSupport.Sent(21201);
			TestSupport.Tap("201/story_node_obj");
			Assert.Contains("weaktip_text_label: " + string.Format(LanguageManager.GetInstance().GetText("hero_promote_notEnough"), 4), PlayerInput.Show());
			Assert.Null(PlayerInput.Find("storyUI_battle_btn"));
			Assert.Equal(fights, TestSupport.Sent(21201));
		}
		finally
		{
			PlayerLoop.Reset();
			TBBattleContext.ReleaseContext();
		}
	}

	// A cleared stage won again with no more stars counts once among the unlocked stages.
	[Fact]
	public void StoryStage_WonAgain_CountedOnce()
	{
		TestSupport.EnterMainScreen();
		try
		{
			TestSupport.Tap("container/10001/opbtn_container/PreBaseTitle_Btn");
			TestSupport.Tap("arena_btn");
			int ends = TestSupport.Sent(21209);
			for (int i = 0; i < 2; i++)
			{
				TestSupport.Tap("101/story_node_obj");
				TestSupport.Tap("storyUI_battle_btn");
				Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("battle_win_panel") != null, 60000));
				TestSupport.Tap("battle_win_panel/confirm_btn");
				Assert.True(TestSupport.RunUntil(() => PlayerInput.Show().Contains("101/story_star: csx|csx|csx|")));
			}
			Assert.Equal(ends + 2, TestSupport.Sent(21209));
			Assert.Equal(1, Base.StoryUIManager.GetInstance().GetStoryInfoCount(StoryUIConfig.QY_TYPE));
		}
		finally
		{
			PlayerLoop.Reset();
			TBBattleContext.ReleaseContext();
		}
	}

	// From the main screen: the dark cave opens on its first floor, from the server's cave state.
	[Fact]
	public void DarkCave_OpensOnTheFirstFloor()
	{
		TestSupport.EnterMainScreen();
		try
		{
			TestSupport.Tap("container/10093/opbtn_container/PreBaseTitle_Btn");
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Show().Contains("currentLevelValue: 1")));
		}
		finally
		{
			PlayerLoop.Reset();
		}
	}

	// From the main screen: the dark cave's first floor fought through the battle scene, back on the cave with the floor cleared, then closed to the main screen.
	[Fact]
	public void DarkCave_FloorWon_NextFloorCurrent()
	{
		TestSupport.EnterMainScreen();
		try
		{
			TestSupport.Tap("container/10093/opbtn_container/PreBaseTitle_Btn");
			TestSupport.Tap("tower_start_battle_btn");
			TestSupport.Tap("key_embattle");
			TestSupport.Tap("fight_btn");
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("dark_cave_win_panel") != null, 60000));
			TestSupport.Tap("dark_cave_win_panel/confirm_btn");
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Show().Contains("currentLevelValue: 2")));
			Assert.Contains("highestLevelValue: 1", PlayerInput.Show());
			Assert.NotNull(PlayerInput.Find("dark_cave_tower_2/tower_start_battle_btn"));

			// The cave's close from the battle scene goes back to the main screen, whose bottom bar opens its screens.
			TestSupport.Tap("DarkCavePanel/CloseBtn");
			TestSupport.Tap("container/10001/opbtn_container/PreBaseTitle_Btn");
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("StoryMapSelectPanel") != null));
			Assert.Null(PlayerInput.Find("DarkCavePanel"));
		}
		finally
		{
			PlayerLoop.Reset();
			TBBattleContext.ReleaseContext();
		}
	}

	// From the main screen: the nightmare's five types, the levels of the type open on the server's weekday, its first level
	// fought through the battle scene, back on the levels with the day's count lowered and the next level open.
	[Fact]
	public void Nightmare_TodaysLevelWon_CountLowered()
	{
		TestSupport.EnterMainScreen();
		try
		{
			TestSupport.Tap("container/10101/opbtn_container/PreBaseTitle_Btn");
			int[] typeByDay = { 4, 5, 4, 3, 1, 2, 5 };
			int type = typeByDay[(int)Base.ActivityDataManager.instance.GetNetTimeDate().DayOfWeek];
			TestSupport.Tap("item_obj_parent/" + type + "/go_btn");
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Show().Contains("nightmare_level_title_label: nightmare_story_name_" + type)));
			int first = 90001 + type * 100;
			Assert.NotNull(PlayerInput.Find("level_grid/" + first));
			Assert.Equal("1", TestSupport.Text("NightmareLevelPanel/remain_count_val"));

			// The second level is not open before the first is cleared: the tip, and nothing starts.
			int fights = TestSupport.Sent(29722);
			TestSupport.Tap("level_grid/" + (first + 1));
			TestSupport.Tap("chanllenge_btn");
			Assert.Equal(LanguageManager.GetInstance().GetText("heroStory_difficulity_no_clear"), TestSupport.Text("weaktip_text_label"));
			Assert.Null(PlayerInput.Find("NightmareSingleEmbattleUIPanel"));
			Assert.Equal(fights, TestSupport.Sent(29722));

			TestSupport.Tap("level_grid/" + first);
			TestSupport.Tap("chanllenge_btn");
			TestSupport.Tap("battle_btn");
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("nightmare_win_panel") != null, 60000));
			TestSupport.Tap("nightmare_win_panel/confirm_btn");
			Assert.True(TestSupport.RunUntil(() => TestSupport.Text("NightmareLevelPanel/remain_count_val") == "0"));
			Assert.NotNull(PlayerInput.Find("level_grid/" + (first + 1) + "/level_item_label"));
		}
		finally
		{
			PlayerLoop.Reset();
			TBBattleContext.ReleaseContext();
		}
	}

	// The dark cave's team: a dragon picked for the hero gives the hero its nature, so the hero stays listed under that nature.
	[Fact]
	public void DarkCave_DragonPicked_HeroListedUnderItsNature()
	{
		TestSupport.EnterMainScreen();
		try
		{
			TestSupport.Tap("container/10093/opbtn_container/PreBaseTitle_Btn");
			TestSupport.Tap("tower_start_battle_btn");
			TestSupport.Tap("key_embattle");
			TestSupport.Tap("embattle_dragon_current_obj");
			TestSupport.Tap("embattle_dragon_obj71001");
			TestSupport.Tap("eidolon_nature_grid/nature_fire");
			Assert.Contains("scrollview/container/010000101/level_label: 3", PlayerInput.Show());
		}
		finally
		{
			PlayerLoop.Reset();
		}
	}
}
