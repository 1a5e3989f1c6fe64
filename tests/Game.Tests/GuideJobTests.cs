using System.Linq;
using Base;
using GameServer;
using UnityEngine;
using Xunit;

// Jobs 16 and 17: a new player's first guide task, and the festival's fishing game, from the main screen by taps.
[Collection("net")]
public class GuideJobTests
{
	const string FestivalBtn = "10092/opbtn_container/PreBaseTitle_Btn";

	static bool Logged(string start)
	{
		return GameServerStandIn.GetLog().Any(l => l.StartsWith(start));
	}

	// Job 16: the guide opens on the new player's main screen, its dialog and its arrow take a tap each, its end
	// is kept by the server, and the next login's profile leaves it done.
	[Fact]
	public void NewPlayerGuideTaskRunsToItsEnd()
	{
		TestSupport.StartFresh();
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("quickLoginBtn") != null));
		PlayerInput.Tap("quickLoginBtn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("startBtn") != null));
		PlayerInput.Tap("startBtn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("NewGuide_Dialog/mask_btn") != null));
		Assert.Equal(1, GuideDataManager.GetInstance().GetTaskData().id);
		PlayerInput.Tap("NewGuide_Dialog/mask_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("focus_collider") != null));
		PlayerInput.Tap("focus_collider");
		Assert.True(TestSupport.RunUntil(() => !GuideDataManager.GetInstance().IsGuiding() && Logged("20010 ")));
		Assert.Contains(GameServerStandIn.GetLog(), l => l.StartsWith("20010 ") && l.Contains("\"guideId\":1"));

		HTSceneManager.GetInstance().SyncBasicData();
		Assert.True(TestSupport.RunUntil(() => GameServerStandIn.GetLog().Count(l => l.StartsWith("20002 ")) == 2));
		for (int i = 0; i < 10; i++) PlayerLoop.RunFrame();
		Assert.True(GuideDataManager.GetInstance().GetTaskDataConfig(1).isEnd);
		Assert.Null(GuideDataManager.GetInstance().GetNextTaskData());
	}

	// Job 17: festival, fishing panel, a run whose hit is followed through the bullet's and the net's triggers, the
	// commit, and back on the main screen the score in the rank.
	[Fact]
	public void FishingRunIsCommittedAndRanked()
	{
		TestSupport.EnterMainScreen();
		PlayerInput.Tap(FestivalBtn);
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("fish_act_btn") != null));
		PlayerInput.Tap("fish_act_btn");
		Assert.True(TestSupport.RunUntil(() => Logged("29112 ") && PlayerInput.Find("start_catch_fish_btn") != null));
		PlayerInput.Tap("start_catch_fish_btn");
		Assert.True(TestSupport.RunUntil(() => FishManager.GetInstance() != null && FishManager.GetInstance().GetFishHolder().GetComponentInChildren<Fish>() != null));

		PlayerInput.Tap("FishPanel");
		Transform tools = FishManager.GetInstance().GetToolHolder();
		Collider fish = FishManager.GetInstance().GetFishHolder().GetComponentInChildren<Fish>().GetComponent<BoxCollider>();
		tools.GetComponentInChildren<FishBullet>().OnTriggerEnter(fish);
		tools.GetComponentInChildren<FishNet>().OnTriggerEnter(fish);
		Assert.True(TestSupport.RunUntil(() => FishManager.GetInstance().GetFishInfo().GetScore() == 10));
		for (int i = 0; i < 2; i++)
		{
			TestSupport.RunUntil(() => false, 600);
			PlayerInput.Tap("FishPanel");
		}
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("confirmBtn") != null));
		Assert.Contains(GameServerStandIn.GetLog(), l => l.StartsWith("29111 ") && l.Contains("\"score\":10"));
		PlayerInput.Tap("confirmBtn");

		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find(FestivalBtn) != null));
		PlayerInput.Tap(FestivalBtn);
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("fish_act_btn") != null));
		PlayerInput.Tap("fish_act_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("my_score_val")?.GetComponent<UILabel>().text == "10"));
		Assert.Equal("1", PlayerInput.Find("my_rank_val").GetComponent<UILabel>().text);
	}
}
