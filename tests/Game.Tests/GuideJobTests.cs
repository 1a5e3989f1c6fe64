using System.Linq;
using Base;
using GameServer;
using UnityEngine;
using Xunit;

// A new player's first guide task, and the festival's fishing game, from the main screen by taps.
[Collection("net")]
public class GuideJobTests
{
	const string FestivalBtn = "10092/opbtn_container/PreBaseTitle_Btn";

	// Requests the server has had in this process, with their fields.
	static int Count(string start)
	{
		return GameServerStandIn.GetLog().Count(l => l.StartsWith(start));
	}

	// The main screen (TestSupport.EnterMainScreen) takes a new player through the first guide task by taps;
	// its end is kept by the server, so the next login's profile leaves it done and no task starts again.
	[Fact]
	public void NewPlayerGuideTaskEndsAndStaysDone()
	{
		int ends = Count("20010 {\"guideId\":1,");
		TestSupport.EnterMainScreen();
		Assert.True(TestSupport.RunUntil(() => Count("20010 {\"guideId\":1,") == ends + 1));

		int logins = Count("20002 ");
		HTSceneManager.GetInstance().SyncBasicData();
		Assert.True(TestSupport.RunUntil(() => Count("20002 ") == logins + 1));
		TestSupport.RunUntil(() => false, 300);
		Assert.True(GuideDataManager.GetInstance().GetTaskDataConfig(1).isEnd);
		Assert.Null(GuideDataManager.GetInstance().GetNextTaskData());
	}

	// Festival, fishing panel, a run whose hit is followed through the bullet's and the net's triggers, the
	// commit, and back on the main screen the score in the rank.
	[Fact]
	public void FishingRunIsCommittedAndRanked()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap(FestivalBtn);
		TestSupport.Tap("fish_act_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("my_rank_val") != null));
		TestSupport.Tap("start_catch_fish_btn");
		Assert.True(TestSupport.RunUntil(() => FishManager.GetInstance() != null && FishManager.GetInstance().GetFishHolder().GetComponentInChildren<Fish>() != null));

		TestSupport.Tap("FishPanel");
		Transform tools = FishManager.GetInstance().GetToolHolder();
		Collider fish = FishManager.GetInstance().GetFishHolder().GetComponentInChildren<Fish>().GetComponent<BoxCollider>();
		tools.GetComponentInChildren<FishBullet>().OnTriggerEnter(fish);
		tools.GetComponentInChildren<FishNet>().OnTriggerEnter(fish);
		Assert.True(TestSupport.RunUntil(() => FishManager.GetInstance().GetFishInfo().GetScore() == 10));
		// A tap held past the cannon's cooldown: the press fires, the release does not.
		TestSupport.RunUntil(() => false, 600);
		GameObject panel = PlayerInput.Find("FishPanel");
		UICamera.Notify(panel, "OnPress", true);
		TestSupport.RunUntil(() => false, 600);
		UICamera.Notify(panel, "OnPress", false);
		Assert.Equal(1, FishManager.GetInstance().GetFishInfo().GetRemainBullet());
		TestSupport.RunUntil(() => false, 600);
		TestSupport.Tap("FishPanel");
		TestSupport.Tap("confirmBtn");
		Assert.Contains("\"score\":10", GameServerStandIn.GetLog().Last(l => l.StartsWith("29111 ")));

		TestSupport.Tap(FestivalBtn);
		TestSupport.Tap("fish_act_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("my_score_val")?.GetComponent<UILabel>().text == "10"));
		Assert.Equal("1", PlayerInput.Find("my_rank_val").GetComponent<UILabel>().text);

		// The day's one free run is used and none can be bought: starting again only shows the code's tip.
		int starts = Count("29110 ");
		TestSupport.Tap("start_catch_fish_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Show().Contains("catch_fish_no_buy_times_tip")));
		Assert.Equal(starts, Count("29110 "));
	}
}
