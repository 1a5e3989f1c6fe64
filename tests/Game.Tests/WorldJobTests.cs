using UnityEngine;
using Xunit;

[Collection("net")]
public class WorldJobTests
{
	// A tap once the object is there and its screen has had its first frames.
	static void Tap(string path)
	{
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find(path) != null), path);
		TestSupport.RunUntil(() => false, 100);
		Assert.True(PlayerInput.Tap(path));
	}

	// From the main screen: the story map, its first stage, the stage's battle won, back on the stage list with the stage cleared.
	[Fact]
	public void StoryStage_BattleWon_StageCleared()
	{
		TestSupport.EnterMainScreen();
		try
		{
			Tap("container/10001/opbtn_container/PreBaseTitle_Btn");
			Tap("arena_btn");
			Tap("101/story_node_obj");
			Tap("storyUI_battle_btn");
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("battle_win_panel") != null, 60000));
			Tap("battle_win_panel/confirm_btn");
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Show().Contains("101/story_star: csx|csx|csx|")));
			Assert.Contains("button UI_Root/Camera/StoryUIPanel/storys_container/StoryNodes1(Clone)/story_node_2/102/story_node_obj", PlayerInput.Show());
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
			Tap("container/10093/opbtn_container/PreBaseTitle_Btn");
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Show().Contains("currentLevelValue: 1")));
			System.Console.WriteLine("DBG " + PlayerInput.Show());
		}
		finally
		{
			PlayerLoop.Reset();
		}
	}
}
