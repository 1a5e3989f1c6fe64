/*
 * Loads battles into the running game and checks what its battle scenes and views do. The two
 * battle tests first reach the main screen, record each state raised on "battle_state_event",
 * build a battle description from agent JSON, and hand it to the scene manager. They then run the
 * player loop until a visible result appears. The finally blocks reset the loop and release the
 * battle context so later tests start without a live battle. The last test checks scene-name
 * lookup alone.
 */
using JsonCSTool;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which matters here because they all
    /// share the GetInstance singletons.
    /// </summary>
    [Collection("net")]
    public class BattleViewTests
    {
        // A story stage battle after the login, loaded as the game loads it: the battle scene's shipped objects and views play it, lost, to the lose panel.
        [Fact]
        public void StoryBattle_PlaysThroughTheSceneViews_Lost_ToTheLosePanel()
        {
            TestSupport.EnterMainScreen();
            var states = new System.Collections.Generic.List<int>();
            EventNotificationCenter.GetInstance().AddListener<int, int>("battle_state_event", (state, result) => states.Add(state));
            try
            {
                // Marking this first agent as a hero gives the player's side its hero.
                string a = BattleTests.Agent(0, 3000, 300, 100).Replace("\"isHero\":0", "\"isHero\":1");
                JsonValue json = JsonValue.Parse(BattleTests.BattleJson(4242, a, BattleTests.Agent(0, 1200, 280, 110) + "," + BattleTests.Agent(1, 1000, 250, 90)));
                json.Add("battleType", (int)TBBattleType.normalDungeonBattle);
                json.Get("battleInfo").Add("storyId", 101);
                HTSceneManager.GetInstance().LoadScene(new BattlePlayerScene(json, BattleSceneFactory.GetSceneName(TBBattleType.normalDungeonBattle, json)));

                Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("battle_lose_panel") != null, 60000));
                // One hero agent plus the two enemy agents from the line above gives the 3 view
                // agents.
                Assert.Equal(3, TBDPlayerModel.GetInstance().GetViewAgents().Count);
                Assert.NotNull(TBDPlayerModel.GetInstance().battlePanelGo);
                Assert.Equal(new[] { 99, 0, 1, 6 }, states);
                Assert.Equal(BattleCtrlState.gameEnd, TBDPlayerModel.GetInstance().ctrlState);
            }
            finally
            {
                // Resetting the loop before releasing the context stops the battle from running
                // any further frames.
                PlayerLoop.Reset();
                TBBattleContext.ReleaseContext();
            }
        }

        // A nightmare battle's handler clears the focus camera that the battle scene made: its camera is destroyed, not left drawing.
        [Fact]
        public void NightmareBattle_FocusCameraCleared_IsDestroyed()
        {
            TestSupport.EnterMainScreen();
            var states = new System.Collections.Generic.List<int>();
            EventNotificationCenter.GetInstance().AddListener<int, int>("battle_state_event", (state, result) => states.Add(state));
            try
            {
                string a = BattleTests.Agent(0, 3000, 300, 100).Replace("\"isHero\":0", "\"isHero\":1");
                JsonValue json = JsonValue.Parse(BattleTests.BattleJson(4343, a, BattleTests.Agent(0, 1200, 280, 110)));
                json.Add("battleType", (int)TBBattleType.nightmareBattle);
                HTSceneManager.GetInstance().LoadScene(new BattlePlayerScene(json, "battle_nightmare_water"));

                Assert.True(TestSupport.RunUntil(() => states.Contains(0), 60000));
                Camera camera3D = CameraManager.GetInstance().camera3D;
                // With true, inactive children are searched too, and the camera itself is
                // included, so an exact match means no other camera is left under it.
                Assert.Equal(new[] { camera3D }, camera3D.GetComponentsInChildren<Camera>(true));
            }
            finally
            {
                PlayerLoop.Reset();
                TBBattleContext.ReleaseContext();
            }
        }

        [Fact]
        public void SceneName_FixedBackdropsAndBossAnimIndex()
        {
            // This one param is reused for every call, so the calls' side effects accumulate on
            // it.
            JsonValue param = JsonValue.Parse("{\"battleInfo\":{\"storyId\":3}}");

            Assert.Equal("battle_greenforest_2", BattleSceneFactory.GetSceneName(TBBattleType.guideBattle, param));
            Assert.Equal("battle_pvp", BattleSceneFactory.GetSceneName(TBBattleType.robBattle, param));
            Assert.Equal("battle_story", BattleSceneFactory.GetSceneName(TBBattleType.tryBattle, param));
            // None of the three earlier lookups has written animIndex into the param.
            Assert.True(param.Get("battleInfo").Get("animIndex").IsNull());
            Assert.Equal("battle_boss", BattleSceneFactory.GetSceneName(TBBattleType.worldBossBattle, param));
            Assert.Equal(2, param.Get("battleInfo").Get("animIndex").GetInt());
        }
    }
}
