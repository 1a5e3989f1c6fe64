using Base;
using Xunit;

public class HeroTests
{
    // A team screen as the embattle screens use it: the slot array is the team.
    class TeamScreen : BaseEmbattle
    {
        public TeamScreen(int[] team) { mRetEmbattles = team; }
        public void Swap(int a, int b) { SwapPos(a, b); }
        public JsonValue Team() { return GetTeamJson(); }
        public bool Changed(int[] orign) { return HaveChangeEmbattle(orign); }
        public void Set(int pos, int unitId) { SetEmbattleData(pos, unitId); }
    }

    [Fact]
    public void TeamSetUpIsSavedAsJsonAndReadBack()
    {
        int[] saved = { 1, 1001, 0, 1002, 0, 0 };
        var screen = new TeamScreen((int[])saved.Clone());
        screen.Swap(1, 2);
        screen.Set(4, 1003);
        JsonValue team = screen.Team();
        Assert.Equal(6, team.GetLength());
        Assert.Equal(0, team.Get(1).GetInt());
        Assert.Equal(1001, team.Get(2).GetInt());
        Assert.Equal(1003, team.Get(4).GetInt());
        Assert.True(screen.Changed(saved));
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
    }
}
