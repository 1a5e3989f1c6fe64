using Base;
using JsonCSTool;
using Xunit;

[Collection("net")]
public class HeroTests
{
	// A login: the module load builds the team manager, which reads this account's saved formation points.
	static EmbattleManager Login(string gpId)
	{
		GameModuleManager.GetInstance().PreLoad();
		PlayerInfo.GetInstance().SetGpId(gpId);
		EmbattleManager.GetInstance().NetLoadInfo(JsonValue.Parse("{\"teamInfo\":{\"attackTeams\":[[1,70001,70002,70003,70004,70005]]}}"));
		return EmbattleManager.GetInstance();
	}

	// Two accounts share the formation points file; each one's points come back at its next login.
	[Fact]
	public void TeamPointsAreKeptPerAccountAcrossLogins()
	{
		TestSupport.StartFresh();
		try
		{
			EmbattleManager first = Login("601");
			first.GetEmbattlePoints()[0] = 4;
			first.SeaveEmbettlePoints(first.GetEmbattlePoints());
			EmbattleManager second = Login("602");
			Assert.Equal(0, second.GetEmbattlePoints()[0]);
			second.SeaveEmbettlePoints(second.GetEmbattlePoints());
			Assert.Equal(4, Login("601").GetEmbattlePoints()[0]);
		}
		finally
		{
			GameModuleManager.GetInstance().Clear();
			EventNotificationCenter.GetInstance().Cleanup();
		}
	}

	// A bag piece's tip counts it among its suit's owned pieces, and nobody wears it.
	[Fact]
	public void EquipTipListsOwnedSuitPieces()
	{
		TestSupport.EnterMainScreen();
		HeroEquipTipBLL tip = new HeroEquipTipBLL();
		tip.RefreshData("e1");
		Assert.Equal(new[] { 800101 }, tip.FindAlreadyHaveKnapsackEquips());
		Assert.Empty(tip.FindDressedEquips());
	}
}
