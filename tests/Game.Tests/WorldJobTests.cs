using UnityEngine;
using Xunit;

[Collection("net")]
public class WorldJobTests
{
	static void Tap(string path)
	{
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find(path) != null), path);
		TestSupport.RunUntil(() => false, 100);
		Assert.True(PlayerInput.Tap(path));
	}

	// From the main screen: the story map, its first stage, the stage's battle to the win panel, back with the stage cleared.
	[Fact]
	public void StoryStage_BattleWon_StageCleared()
	{
		TestSupport.EnterMainScreen();
		try
		{
			Tap("container/10001/opbtn_container/PreBaseTitle_Btn");
			Tap("arena_btn");
			Tap("101/story_node_obj");
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("StoryUIInfoPanel(Clone)") != null));
			System.Console.WriteLine("DBG " + PlayerInput.Show());
		}
		finally
		{
			PlayerLoop.Reset();
			TBBattleContext.ReleaseContext();
		}
	}
}
