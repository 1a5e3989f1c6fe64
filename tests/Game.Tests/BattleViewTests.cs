using JsonCSTool;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("net")]
    public class BattleViewTests
    {
        // A story stage battle, played in the shipped battle scene through its views; the end goes to the server stand-in.
        [Fact]
        public void StoryBattle_PlaysThroughTheSceneViews_ToTheWinPanel()
        {
            PlayerLoop.Reset();
            TBBattleContext.ReleaseContext();
            int port = NetTestSupport.StartServer();
            Program.CreateStartupScene();
            Assert.True(NetTestSupport.RunUntil(() => HTSceneManager.GetInstance().GetCurrentScene().GetName() == HTSceneManager.sceneLoadScene));
            foreach (string manager in new[] { "Base.NavigationDataManager", "Base.StoryUIManager" })
            {
                BaseBehavior.Create(new GameObject(manager), manager);
            }
            Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception) System.Console.WriteLine("DBG " + c + st); };
            SocketManager.GetInstance().SetIPAddress("127.0.0.1", port);
            TestSupport.Run(GlobalConfig.GetInstance().Init());
            TestSupport.Run(Base.StoryUIManager.GetInstance().Init());
            var states = new System.Collections.Generic.List<int>();
            EventNotificationCenter.GetInstance().AddListener<int, int>("battle_state_event", (state, result) => states.Add(state));
            try
            {
                string a = BattleTests.Agent(0, 3000, 300, 100).Replace("\"isHero\":0", "\"isHero\":1");
                JsonValue json = JsonValue.Parse(BattleTests.BattleJson(4242, a, BattleTests.Agent(0, 1200, 280, 110)));
                json.Add("battleType", (int)TBBattleType.normalDungeonBattle);
                json.Get("battleInfo").Add("storyId", 101);
                Base.StoryUIManager.GetInstance().GetUnlockStoryInfo(JsonValue.Parse("{\"unlockStoryInfo\":[],\"storyChapterInfoJa\":[{\"chapterId\":1,\"data\":[{\"sc\":0,\"rsn\":[]},{\"sc\":0,\"rsn\":[]}]}]}"));
                Base.StoryUIManager.GetInstance().SetIsSmallOrBig(1);
                string scene = BattleSceneFactory.GetSceneName(TBBattleType.normalDungeonBattle, json);
                Program.LoadSceneObjects(scene);
                PlayerLoop.RunFrame();
                new BattlePlayerScene(json, scene).OnPostLoad(null);

                Assert.True(NetTestSupport.RunUntil(() => GameObject.Find("battle_win_panel") != null));
                Assert.Equal(new[] { 99, 0, 1, 6 }, states);
                Assert.Equal(BattleCtrlState.gameEnd, TBDPlayerModel.GetInstance().ctrlState);
            }
            finally
            {
                GameModuleManager.GetInstance().Clear();
                EventNotificationCenter.GetInstance().Cleanup();
                PlayerLoop.Reset();
                TBBattleContext.ReleaseContext();
            }
        }

        [Fact]
        public void SceneName_FixedBackdropsAndBossAnimIndex()
        {
            JsonValue param = JsonValue.Parse("{\"battleInfo\":{\"storyId\":3}}");

            Assert.Equal("battle_greenforest_2", BattleSceneFactory.GetSceneName(TBBattleType.guideBattle, param));
            Assert.Equal("battle_pvp", BattleSceneFactory.GetSceneName(TBBattleType.robBattle, param));
            Assert.Equal("battle_story", BattleSceneFactory.GetSceneName(TBBattleType.tryBattle, param));
            Assert.True(param.Get("battleInfo").Get("animIndex").IsNull());
            Assert.Equal("battle_boss", BattleSceneFactory.GetSceneName(TBBattleType.worldBossBattle, param));
            Assert.Equal(2, param.Get("battleInfo").Get("animIndex").GetInt());
        }
    }
}
