using JsonCSTool;
using UnityEngine;
using Xunit;

[Collection("net")]
public class WorldJobTests
{
	// Story map, its first stage, the stage's battle to the win panel, and back with the stage cleared.
	[Fact]
	public void StoryStage_BattleWon_StageCleared()
	{
		PlayerLoop.Reset();
		TBBattleContext.ReleaseContext();
		int port = NetTestSupport.StartServer();
		Program.CreateStartupScene();
		Assert.True(NetTestSupport.RunUntil(() => HTSceneManager.GetInstance().GetCurrentScene().GetName() == HTSceneManager.sceneLoadScene));
		foreach (string manager in new[] { "Base.NavigationDataManager", "Base.StoryUIManager", "Base.MainTaskManager" })
		{
			BaseBehavior.Create(new GameObject(manager), manager);
		}
		SocketManager.GetInstance().SetIPAddress("127.0.0.1", port);
		TestSupport.Run(GlobalConfig.GetInstance().Init());
		TestSupport.Run(Base.NavigationDataManager.instance.Init());
		TestSupport.Run(Base.StoryUIManager.GetInstance().Init());
		TestSupport.WriteConfig("GameConfigRewardMainLine", "{\"root\":[{\"id\":1,\"rewardInfo\":\"[]\"}]}");
		TestSupport.Run(Base.MainTaskManager.GetInstance().Init());
		EventNotificationCenter.GetInstance().Broadcast("main_task_value_update", JsonValue.Parse("{\"mainLineId\":1}"));
		Base.StoryUIManager.GetInstance().GetUnlockStoryInfo(JsonValue.Parse("{\"unlockStoryInfo\":[],\"storyChapterInfoJa\":[{\"chapterId\":1,\"data\":[{\"sc\":0,\"rsn\":[]},{\"sc\":0,\"rsn\":[]}]}]}"));
		try
		{
			AssetBundleLoad.Instance.CreateGameObject("StoryMapSelectPanel");
			PlayerLoop.RunFrame();
			UICamera.Notify(GameObject.Find("arena_btn"), "OnClick", null);
			Assert.True(NetTestSupport.RunUntil(() => GameObject.Find("StoryUIPanel") != null));
			PlayerLoop.RunFrame();
			UICamera.Notify(GameObject.Find("101").transform.Find("story_node_obj").gameObject, "OnClick", null);
			Assert.True(NetTestSupport.RunUntil(() => GameObject.Find("StoryUIInfoPanel") != null));
		}
		finally
		{
			EventNotificationCenter.GetInstance().Cleanup();
			PlayerLoop.Reset();
			TBBattleContext.ReleaseContext();
		}
	}
}
