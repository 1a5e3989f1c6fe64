using System.Collections.Generic;
using System.IO;
using Base;
using JsonCSTool;
using UnityEngine;
using Xunit;

[Collection("Hero")]
public class HeroTests
{
    // A team screen as the embattle screens use it: the slot array is the team.
    class TeamScreen : BaseEmbattle
    {
        public TeamScreen(int[] team) { mRetEmbattles = team; }
        public void Swap(int a, int b) { SwapPos(a, b); }
        public bool Changed(int[] orign) { return HaveChangeEmbattle(orign); }
    }

    const string TeamInfo = "{\"teamInfo\":{\"attackTeams\":[[1,1001,1002,1003,1004,1005],[1,1002,0,0,0,0]],\"defauleAttackTeam\":0,"
        + "\"attackTeamDragonIds\":[7,8],\"attackTeamCombat\":5200,\"arenaDefendTeam\":[1,1003,0,0,0,0],\"homeDefendTeam\":[],"
        + "\"arenaDefendTeamDragonId\":9,\"artifactId\":\"a-1\"}}";

    static PlayerInfo Player(string gpId)
    {
        PlayerInfo player = PlayerInfo.GetInstance();
        if (player == null)
        {
            player = new GameObject("PlayerInfo").AddComponent<PlayerInfo>();
        }
        player.SetGpId(gpId);
        if (EidolonTipManager.GetInstance() == null)
        {
            new EidolonTipManager(null);
        }
        return player;
    }

    static string PointsFile()
    {
        return Application.persistentDataPath + "/EmbattlePointsJson";
    }

    static EmbattleManager LoginTeam()
    {
        EmbattleManager manager = new EmbattleManager(null);
        manager.NetLoadInfo(JsonValue.Parse(TeamInfo));
        return manager;
    }

    [Fact]
    public void UnchangedOrShorterSavedTeamIsDetected()
    {
        int[] saved = { 1, 1001, 0, 0, 0, 0 };
        var screen = new TeamScreen((int[])saved.Clone());
        Assert.False(screen.Changed(saved));
        screen.Swap(2, 3);
        Assert.False(screen.Changed(saved));
        Assert.True(screen.Changed(new[] { 1, 1001 }));
        Assert.True(screen.Changed(null));
        screen.Swap(1, 2);
        Assert.True(screen.Changed(saved));
    }

    // Job 18: the login reply's team info fills the team manager; the formation points are saved
    // and read back at the next login.
    [Fact]
    public void TeamSetUpFromServerJsonSavedAndReadBack()
    {
        PlayerInfo player = Player("501");
        File.Delete(PointsFile());
        try
        {
            EmbattleManager manager = LoginTeam();
            EmbattleInfo info = manager.GetEmbattleInfo();
            Assert.Equal(new List<int> { 1, 1001, 1002, 1003, 1004, 1005 }, info.GetCurrentAttackTeam());
            Assert.Equal(new List<int> { 1, 1003, 0, 0, 0, 0 }, info.GetEmbattleTeam(EmbattleType.arenaDefendTeam, 0));
            Assert.True(info.GetAttackTeamsByAttackId(1002));
            Assert.False(info.GetAttackTeamsByAttackId(2000));
            Assert.Equal(8, info.GetDragonId(1));
            Assert.Equal("a-1", manager.lineupArtifact);
            Assert.False(manager.HasFreeEidolon);

            Dictionary<int, int> points = manager.GetEmbattlePoints();
            Assert.Equal(new[] { 0, 0, 0, 0, 0 }, points.Values);
            points[2] = 3;
            manager.SeaveEmbettlePoints(points);

            Assert.Equal(3, LoginTeam().GetEmbattlePoints()[2]);
        }
        finally
        {
            File.Delete(PointsFile());
        }
    }

    // Two accounts share the points file: saving one keeps the other's entry.
    [Fact]
    public void TeamPointsOfAnotherAccountAreKept()
    {
        PlayerInfo player = Player("601");
        File.Delete(PointsFile());
        try
        {
            EmbattleManager first = LoginTeam();
            Dictionary<int, int> points = first.GetEmbattlePoints();
            points[0] = 4;
            first.SeaveEmbettlePoints(points);

            player.SetGpId("602");
            EmbattleManager second = LoginTeam();
            Dictionary<int, int> other = second.GetEmbattlePoints();
            other[1] = 2;
            second.SeaveEmbettlePoints(other);

            player.SetGpId("601");
            Assert.Equal(4, LoginTeam().GetEmbattlePoints()[0]);
        }
        finally
        {
            File.Delete(PointsFile());
        }
    }

    // Harmless mistake: a points entry saved with too few slots is replaced by five empty slots.
    [Fact]
    public void ShortTeamPointsEntryResetsToFiveSlots()
    {
        Player("701");
        File.WriteAllText(PointsFile(), "{\"embattlePointsJson_701\":{\"0\":5,\"1\":1,\"2\":2}}");
        try
        {
            Assert.Equal(new[] { 0, 0, 0, 0, 0 }, LoginTeam().GetEmbattlePoints().Values);
        }
        finally
        {
            File.Delete(PointsFile());
        }
    }

    static EidolonManager Eidolons()
    {
        string dir = Application.persistentDataPath + "/Configs/";
        Directory.CreateDirectory(dir);
        File.WriteAllText(dir + "GameConfigEidolon.json", "{\"root\":["
            + "{\"eidolonId\":1001,\"nickname\":\"a\",\"nature\":1,\"quality\":2,\"skills\":[],\"battlePropGift\":[],\"stoneType\":51001},"
            + "{\"eidolonId\":1002,\"nickname\":\"b\",\"nature\":2,\"quality\":3,\"skills\":[],\"battlePropGift\":[],\"stoneType\":51002}]}");
        EidolonManager manager = EidolonManager.GetInstance();
        if (manager == null)
        {
            manager = new GameObject("EidolonManager").AddComponent<EidolonManager>();
            manager.Start();
        }
        if (KnapsackManager.GetInstance() == null || KnapsackManager.GetInstance().GetPack() == null)
        {
            KnapsackManager knapsack = KnapsackManager.GetInstance() ?? new GameObject("KnapsackManager").AddComponent<KnapsackManager>();
            var init = knapsack.Init();
            while (init.MoveNext()) { }
            knapsack.Clear();
        }
        manager.EidolonInit();
        File.Delete(dir + "GameConfigEidolon.json");
        return manager;
    }

    // Job 10: the login reply's eidolon list fills the eidolon manager, with tips, team and artifacts.
    [Fact]
    public void EidolonsFromServerJson()
    {
        EidolonManager manager = Eidolons();
        manager.NetLoadInfo(JsonValue.Parse("{\"eidolonInfo\":["
            + "{\"eidolonId\":1001,\"level\":12,\"star\":3,\"exp\":50,\"runesLevel\":2,\"runes\":[301],\"skills\":[],\"isShowTip\":0,\"battleProp\":{\"attack\":120,\"hp\":900}},"
            + "{\"eidolonId\":1002,\"level\":1,\"star\":1,\"runes\":[],\"skills\":[]}],"
            + "\"teamInfo\":{\"attackTeams\":[[1,1001,1002,0,0,0]]},"
            + "\"artifactInfo\":[{\"id\":\"u7\",\"artifactId\":40,\"level\":3,\"assistId\":1001}]}"));

        Assert.True(manager.isNetLoadInfoEnd);
        Assert.Equal(2, manager.GetEidolonInfoMap().Count);
        EidolonInfo info = manager.GetEidolonInfoMapByEidolonID(1001);
        Assert.Equal(12, info.GetLevel());
        Assert.Equal(3, info.GetStar());
        Assert.Equal(2, info.GetRuneLv());
        Assert.Equal(120, info.GetBattleProp().GetAttack());
        Assert.Equal(2, info.GetQuality());
        Assert.Null(manager.GetEidolonInfoMapByEidolonID(1003));
        Assert.Equal("u7", manager.GetAssistArtifactUid(1001));
        Assert.Equal(3, manager.GetArtifactInfo("u7").level);

        // Tips: 1001 turned its tip off; 1002 sent no flag, so its tip is on.
        Assert.Null(manager.GetTipHandler(1001));
        Assert.NotNull(manager.GetTipHandler(1002));

        // A re-sent eidolon (after an advance) keeps the old info for the advance screen.
        EidolonInfo advanced = new EidolonInfo();
        advanced.Init(JsonValue.Parse("{\"eidolonId\":1001,\"level\":12,\"star\":4,\"runes\":[],\"skills\":[]}"));
        manager.AddEidolonInfo(advanced);
        Assert.Equal(3, manager.GetOldAdvInfo().GetStar());
        Assert.Equal(4, manager.GetEidolonInfoMapByEidolonID(1001).GetStar());
    }
}
