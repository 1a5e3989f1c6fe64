using UnityEngine;
using Xunit;

[Collection("net")]
public class WorldMapJobTests
{
	// From the main screen: a tap on the NPC walks the role to it and opens its chat over the base panel.
	[Fact]
	public void NpcTap_WalksRole_OpensChat()
	{
		TestSupport.EnterMainScreen();
		try
		{
			TestSupport.Tap("npc_1");
			Assert.True(TestSupport.RunUntil(() => PlayerInput.Show().Contains("BasePanel/NpcChat/NpcChatBg/LeftAnchor/LeftChatContent: npc_func_desc_1")));
			Assert.Contains("button UI_Root/Camera/BasePanel/NpcChat/NpcChatBg/GoBtn", PlayerInput.Show());
			// Rotation 90 puts the stop half a unit along x from the NPC at (4, 0).
			Assert.Equal(4.5, PlayerInput.Find("WorldMapManager/myRole").transform.position.x, 3);
		}
		finally
		{
			PlayerLoop.Reset();
		}
	}
}
