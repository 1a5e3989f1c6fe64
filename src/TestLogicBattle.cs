/// <summary>
/// Replays a battle series offline from the JSON file at BaseDir plus battleFile: the context and
/// random generator are rebuilt from that data, then each battle the wrap yields is created from
/// the previous result, run to completion, and its action player added to the context. With isCheck
/// set, each battle is driven by the log stored for its index rather than by AI handlers.
/// </summary>
public class TestLogicBattle
{
    public static string BaseDir = "BattleTest/";
    public static string battleFile = "battleInfo";
    private int lastResult = 0;
    protected LSharpBehavior beh_;
    protected TBDLogicBattleWrap allBattle;
    protected TBBattleContext context;
    protected TBLogicBattle battle;
    /// <summary>
    /// Starts at -1 so the first InitNextBattle moves it to index 0 before the log and context
    /// index are read.
    /// </summary>
    private int curBattleCount = -1;
    protected bool isCheck = true;

    public TestLogicBattle(LSharpBehavior beh)
    {
        beh_ = beh;
        BJDebug.Log("start inner");
    }

    public void Start()
    {
        BJDebug.Log("start inner");
        string dataFile = BaseDir + battleFile;

        JsonValue mjson = BJUtility.ReadJsonFromFile(dataFile);
        InitBattleWrap(mjson);

        StartBattle();
    }

    public void InitBattleWrap(JsonValue json)
    {
        BJDebug.Log(".-----init InitBattleWrap..");
        // Release comes first so GetInstance returns a fresh context, and the random generator is
        // seeded only after Create has loaded the seeds from this json.
        TBBattleContext.ReleaseContext();
        context = TBBattleContext.GetInstance();
        context.Create(json);
        TBBattleRandGenerator.CreateInstance(context.GetBattleSeed(), context.GetAIBattleSeed());


        allBattle = new TBDLogicBattleWrap();
    }

    public void StartBattle()
    {
        while (allBattle.HasNextBattle(lastResult))
        {
            BJDebug.Log("battle stard ---------");
            InitNextBattle(lastResult);
            battle.DoLogic();

            TBActionPlayer actionPlayer = battle.GetActionPlayer();
            context.AddActionPlayer(actionPlayer);

            lastResult = battle.GetBattleResult();
            BJDebug.Log("battle end ---------" + (lastResult == 2) + string.Empty);
        }

        JsonValue jsonValue = JsonValue.Object();
        jsonValue.Add("randNum", TBBattleContext.GetInstance().GetRandNum());
        // Result 2 counts as an attacker win and reports the attacking team's HPs; any other
        // result reports the defending team's.
        if (battle.GetBattleResult() == 2)
        {
            jsonValue.Add("hps", battle.GetTeam(true).GetTeamHPs());
            jsonValue.Add("win", "攻方赢");
        }
        else
        {
            jsonValue.Add("win", "守方赢");
            jsonValue.Add("hps", battle.GetTeam(false).GetTeamHPs());
        }
    }

    public bool IsFinish()
    {
        return battle.IsFinish();
    }

    private void InitNextBattle(int battleResut)
    {
        curBattleCount++;
        context.SetCurBattleIndex(curBattleCount);
        battle = allBattle.CreateNextBattle(lastResult);
        JsonValue json = null;
        if (!isCheck)
        {
            TBAIHandler handler = TBAIBattleHandlerFactory.GetInstance().Create(battle, context.GetBattleType());
            battle.AddStrategy(handler);
        }
        else
        {
            json = context.GetBattleLog(curBattleCount);
        }
        battle.InitLogs(json);
    }

}
