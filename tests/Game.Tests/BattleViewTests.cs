using JsonCSTool;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Battle")]
    public class BattleViewTests
    {
        static string Json()
        {
            string a = BattleTests.Agent(0, 3000, 300, 100) + "," + BattleTests.Agent(1, 2500, 260, 120);
            string d = BattleTests.Agent(0, 3200, 280, 110);
            return BattleTests.BattleJson(4242, a, d);
        }

        [Fact]
        public void BattleScene_PostLoad_CreatesThePlayerAndStartsTheBattleInThePlayerLoop()
        {
            PlayerLoop.Reset();
            TBBattleContext.ReleaseContext();
            if (RefEnv.Instance == null)
            {
                new GameObject("GameManager").AddComponent<RefEnv>();
            }
            bool inited = false;
            EventNotificationCenter.Callback onInit = () => inited = true;
            EventNotificationCenter.GetInstance().AddListener("battle_init", onInit);
            try
            {
                BattlePlayerScene scene = new BattlePlayerScene(JsonValue.Parse(Json()), "battle_pvp");
                scene.OnPostLoad(null);

                Assert.NotNull(TBDPlayerModel.GetInstance());
                Assert.NotNull(TBDPlayer.GetInstance());
                Assert.NotNull(CameraManager.GetInstance());
                Assert.Equal("b1", TBBattleContext.GetInstance().GetBattleId());
                Assert.Equal(TBBattleType.pvpBattle, TBBattleContext.GetInstance().GetBattleType());
                Assert.True(PlayerLoop.RunUntil(() => inited, 10));
            }
            finally
            {
                EventNotificationCenter.GetInstance().RemoveListener("battle_init", onInit);
                if (TBDPlayerModel.GetInstance() != null)
                {
                    Object.DestroyImmediate(TBDPlayerModel.GetInstance().gameObject);
                }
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
