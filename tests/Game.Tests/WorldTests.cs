/*
 * Feeds single game managers and data classes straight from config tables and server-shaped JSON,
 * with no login or main screen. Config tables go to the game's config folder through
 * TestSupport.WriteConfig before the manager that reads them is initialised, so each test writes
 * its tables first. The fish path and fish manager tests step frames with PlayerLoop so component
 * start-up, timed movement and destruction take place. The rob and material tests give PlayerInfo
 * a new gp id each run, and both expect stored records to start empty under it.
 */
using System.IO;
using Base;
using JsonCSTool;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("World")]
    public class WorldTests
    {
        static JsonValue Json(string text)
        {
            return JsonValue.Parse(text);
        }

        // The arena's lucky-rank reply is sorted by rank, each entry carrying its configured reward.
        [Fact]
        public void ArenaLuckyRankFromServerJson()
        {
            TestSupport.WriteConfig("GameConfigArenaLuckyReward", "{\"root\":[{\"id\":1,\"rewardInfo\":\"[{\\\"type\\\":1001,\\\"num\\\":50}]\"},{\"id\":2,\"rewardInfo\":\"[{\\\"type\\\":1001,\\\"num\\\":20}]\"}]}");
            ArenaManager manager = new ArenaManager(null);
            // Init is stepped by hand; unlike TestSupport.Run, this loop does not step any inner
            // enumerator that Init yields.
            System.Collections.IEnumerator init = manager.Init();
            while (init.MoveNext()) { }
            // The entries arrive with rank 30 before rank 10, so index 0 holding rank 10 shows the
            // list is sorted by rank rather than kept in reply order.
            manager.InitLuckyRankInfo(Json("{\"luckyRankInfoJa\":[{\"id\":2,\"rank\":30,\"heroId\":1,\"name\":\"b\"},{\"id\":1,\"rank\":10,\"heroId\":2,\"name\":\"a\"}]}"));
            Assert.Same(manager, ArenaManager.GetInstance());
            ArenaLuckyInfo first = manager.GetLuckyInfoByTypeAndIndex(0, true);
            Assert.Equal(10, first.rank);
            // Entry id 1 is configured above with num 50 for item 1001, and the test expects
            // GetOffset to give back that 50.
            Assert.Equal(50, first.rewardItem.GetOffset());
            // 30 is one of the reply's ranks and 20 is not, so only 30 counts as lucky.
            Assert.True(manager.CheckRankLuckyOrNot(30));
            Assert.False(manager.CheckRankLuckyOrNot(20));
            Assert.Equal(2, manager.GetLuckyScrollerTotalCount());
            manager.Clear();
        }

        // Harmless mistake: a reply without yesterday's list leaves that side empty instead of failing.
        [Fact]
        public void ArenaLuckyRankWithoutLastDay()
        {
            ArenaManager manager = new ArenaManager(null);
            // The reply has no today's list and a null yesterday's list; the manager is used
            // without Init.
            manager.InitLuckyRankInfo(Json("{\"luckyRankLastInfoJa\":null}"));
            Assert.False(manager.CheckLuckyIsHasLastDay());
            Assert.Null(manager.GetLuckyInfoByTypeAndIndex(0, false));
        }

        [Fact]
        public void GuideNextFunctionFromConfig()
        {
            TestSupport.WriteConfig("GameConfigGuideFunction", "{\"root\":[{\"id\":1,\"icon\":11,\"level\":5,\"desc\":\"f1\"},{\"id\":2,\"icon\":12,\"level\":10,\"desc\":\"f2\"}]}");
            NavigationDataManager manager = new NavigationDataManager(null);
            manager.NextFunctionInit();
            // At level 7 the first function above it is id 2 at level 10.
            NextFunctionData next = manager.GetNextFunctionData(7);
            Assert.Equal(2, next.id_);
            Assert.Equal(10, next.level_);
            // At level 10 no configured function has a higher level, so the result carries id -1.
            Assert.Equal(-1, manager.GetNextFunctionData(10).id_);
        }

        // A fish group swims its children along the path and is destroyed at the end.
        [Fact]
        public void FishGroupSwimsAlongPath()
        {
            PlayerLoop.Reset();
            GameObject pathObj = new GameObject("path");
            FishPathParam param = pathObj.AddComponent<FishPathParam>();
            param.itweenPath = pathObj.AddComponent<iTweenPath>();
            // A straight path of 10 units along x.
            param.itweenPath.nodes = new System.Collections.Generic.List<Vector3> { new Vector3(0, 0, 0), new Vector3(10, 0, 0) };
            param.range = pathObj.AddComponent<BoxCollider>();
            param.range.size = Vector3.zero;
            param.isPermitRevert = false;

            GameObject groupObj = new GameObject("group");
            FishGroup group = groupObj.AddComponent<FishGroup>();
            group.moveTime = 1f;
            GameObject fish = new GameObject("fish");
            fish.transform.parent = groupObj.transform;
            // The fish sits 2 units off the group along z, and the z check below expects that
            // offset to hold while swimming.
            fish.transform.localPosition = new Vector3(0, 0, 2);
            // One frame lets the new components run their start-up before StartSwim is called.
            PlayerLoop.RunFrame();

            group.StartSwim(param, 0f, 1f);
            PlayerLoop.RunSeconds(0.5f);
            // Halfway through the 1-second move the fish should be near x = 5; the range allows
            // for easing and frame timing.
            Assert.InRange(fish.transform.position.x, 2f, 8f);
            Assert.Equal(2f, fish.transform.position.z, 3);
            // 0.5 + 0.7 = 1.2 seconds, past moveTime, by which point the group object is destroyed
            // and compares equal to null.
            PlayerLoop.RunSeconds(0.7f);
            Assert.True(groupObj == null);
        }

        // A run started from the server reply counts a caught fish, its score and a shot.
        [Fact]
        public void FishCatchCounted()
        {
            TestSupport.WriteConfig("GameConfigFishScene", "{\"root\":[{\"sceneId\":1,\"bulletMaxCount\":20,\"generateTime\":100,\"sceneSpeedRate\":1,\"sceneDampFactor\":1,\"treasureCount\":0,\"maxFishTime\":60}]}");
            TestSupport.WriteConfig("GameConfigFish", "{\"root\":[{\"id\":7,\"caughtRate\":1,\"genRate\":1,\"name\":\"carp\",\"score\":30,\"dropRate\":0}]}");
            TestSupport.WriteConfig("GameConfigFishCannon", "{\"root\":[{\"sceneId\":1,\"caughtRateBegin\":1,\"caughtRateEnd\":1,\"netScale\":1,\"cannonCd\":0.2,\"bulletSpeed\":3}]}");

            GameObject managerObj = new GameObject("FishManager");
            FishManager manager = managerObj.AddComponent<FishManager>();
            // The frame lets the component start up, after which GetInstance is expected to return
            // it.
            PlayerLoop.RunFrame();
            Assert.Same(manager, FishManager.GetInstance());
            manager.Init(1, "u1");
            manager.StartGame(Json("{\"id\":\"run1\"}"));

            Fish fish = new GameObject("fish").AddComponent<Fish>();
            fish.id_ = 7;
            manager.CaughtFish(fish);
            // With bulletMaxCount 20 from the scene table, one shot leaves 19.
            manager.Shoot();

            FishInfo info = manager.GetFishInfo();
            Assert.Equal(1, info.GetFishCount(7));
            // The score of 30 comes from fish id 7's row in the fish table.
            Assert.Equal(30, info.GetScore());
            Assert.Equal(19, info.GetRemainBullet());
            Assert.Equal(1, manager.GetSceneId());
            Object.Destroy(managerObj);
        }

        // Harmless mistake: a saved run with an impossible cannon rate is read back at rate 1.
        [Fact]
        public void FishSaveWithFakeCannonRateIsReset()
        {
            FishInfo info = new FishInfo();
            // The saved cannonRate is 5, and fish id 7 has a count of 2 in the fishs map.
            info.Load(Json("{\"id\":\"k\",\"sceneId\":1,\"score\":10,\"cannonRate\":5,\"remainBullet\":3,\"maxFishTime\":30,\"usedBullet\":1,\"usedFishTime\":2,\"fishs\":{\"7\":2}}"));
            Assert.Equal(1f, info.GetCannonRate());
            Assert.Equal(2, info.GetFishCount(7));
            Assert.Equal(10, info.GetScore());
        }

        // A new batch of rob records goes in front of the stored ones, and the stored time is the next request's start.
        [Fact]
        public void RobRecordBatchKeepsStoredHistory()
        {
            // An existing PlayerInfo is reused; one is created only when none exists.
            PlayerInfo player = PlayerInfo.GetInstance() ?? new GameObject("PlayerInfo").AddComponent<PlayerInfo>();
            player.SetGpId("rob" + System.Guid.NewGuid().ToString("N"));
            RobManager manager = new RobManager(null);
            manager.SaveRobRecord(Json("{\"tc\":100,\"logInfo\":[{\"id\":1}]}"));
            manager.SaveRobRecord(Json("{\"tc\":200,\"logInfo\":[{\"id\":2}]}"));
            // The last batch's tc (200) becomes the stored lastLogTime.
            Assert.Equal(200, manager.LoadRobRecord().Get("lastLogTime").GetLong());
            // The newest batch comes first: id 2 from the second save, then id 1.
            Assert.Equal("[{\"id\":2},{\"id\":1}]", manager.LoadRobRecord().Get("logInfo").ToJson());
        }

        // A material counted by its item id stays in the log when the named counts are saved again.
        [Fact]
        public void FishMaterialAddedByIdKeptWhenCountsSaved()
        {
            PlayerInfo player = PlayerInfo.GetInstance() ?? new GameObject("PlayerInfo").AddComponent<PlayerInfo>();
            player.SetGpId("fish" + System.Guid.NewGuid().ToString("N"));
            GameObject managerObj = new GameObject("FishMaterialConfigManager");
            FishMaterialConfigManager manager = managerObj.AddComponent<FishMaterialConfigManager>();
            manager.InitConfig();
            manager.AddMaterial(2101);
            // The second InitConfig reloads the counts, and the material added by its item id must
            // still be counted once.
            manager.InitConfig();
            Assert.Equal(1, manager.GetMaterialCountByType(2101));
            Object.Destroy(managerObj);
        }
    }
}
