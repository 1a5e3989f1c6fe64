using UnityEngine;
using Xunit;

[Collection("net")]
public class WorldMapJobTests
{
	// From the main screen: a tap on the NPC walks the role to it; its jumpId 0 opens the story map.
	[Fact]
	public void NpcTap_WalksRole_OpensStoryMap()
	{
		TestSupport.EnterMainScreen();
		try
		{
			TestSupport.Tap("npc_1");
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Show().Contains("StoryMapSelectPanel/arena_btn")));
			// Rotation 90 puts the stop half a unit along x from the NPC at (4, 0).
			Assert.Equal(4.5, PlayerInput.Find("WorldMapManager/myRole").transform.position.x, 3);
		}
		finally
		{
			PlayerLoop.Reset();
		}
	}
}
