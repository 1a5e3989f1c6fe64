/*
 * Builds battle JSON from small string helpers and checks the logic battle in two ways. Fight runs
 * whole seeded battles through SeededLogicBattle. NewBattle sets up a battle without running it,
 * so single rules can be called on its agents. BattleEndTests instead go through the main screen
 * and the network path, and count delegate calls and sent commands. Tests in the "Battle"
 * collection share the battle context, effect factory and random-generator singletons, and xUnit
 * runs a collection's tests one at a time, so those singletons are never used by two tests at
 * once.
 */
using System.Collections.Generic;
using JsonCSTool;
using Xunit;

namespace Game.Tests
{
    // Starts the logic battle the way TestLogicBattle does; the subclass only reads its protected state.
    class SeededLogicBattle : TestLogicBattle
    {
        /// <summary>
        /// Fight always passes true, so isCheck ends up false for every battle run by these tests.
        /// </summary>
        public SeededLogicBattle(bool useAI) : base(null)
        {
            isCheck = !useAI;
        }

        /// <summary>
        /// Exposes the protected battle field so Fight can read the result, turn count and team HPs
        /// after StartBattle returns.
        /// </summary>
        public TBLogicBattle Battle { get { return battle; } }
    }

    [Collection("Battle")]
    public class BattleTests
    {
        /// <summary>
        /// Returns one skill as a JSON object with level 1 and powerNeed 1000. valueData and
        /// buffData are pasted in raw, so callers must pass valid JSON objects; the default for
        /// both is {}.
        /// </summary>
        internal static string Skill(int id, int castWay, int skillType, string valueData = "{}", int skillCD = 0, int buffType = 0, string buffData = "{}")
        {
            return "{\"id\":" + id + ",\"name\":\"s" + id + "\",\"level\":1,\"powerNeed\":1000,\"skillCD\":" + skillCD + ",\"castWay\":" + castWay
                + ",\"skillType\":" + skillType + ",\"valueData\":" + valueData + ",\"buffType\":" + buffType + ",\"buffData\":" + buffData + "}";
        }

        internal static string Agent(int pos, int hp, int attack, int speed, string extraSkills = "", int nature = 0)
        {
            // Every agent gets a normal attack skill with id 1000 + pos, so Agent(4, …) carries
            // skill 1004. That is why the extra skills use ids from 2001 up, which keeps them from
            // clashing.
            string skills = Skill(1000 + pos, (int)SkillCastWay.normal, (int)SkillType.attack);
            if (extraSkills != "")
            {
                skills += "," + extraSkills;
            }
            // connectId is 10 + pos, for example 14 for pos 4. Armor 10, hit 1000 and isHero 0 are
            // fixed, so only hp, attack, speed, nature and skills differ between agents.
            return "{\"pos\":" + pos + ",\"name\":\"a" + pos + "\",\"connectId\":" + (10 + pos) + ",\"nature\":" + nature + ",\"hp\":" + hp
                + ",\"attack\":" + attack + ",\"armor\":10,\"speed\":" + speed + ",\"hit\":1000,\"isHero\":0,\"skills\":[" + skills + "]}";
        }

        internal static string BattleJson(ulong seed, string attackMembers, string defendMembers)
        {
            // seedAi is seed + 7, so seed 4242 gives seedAi 4249. Each side has exactly one team,
            // which is why NewBattle reads team data index 0, and the battle is capped at 30
            // turns.
            return "{\"battleId\":\"b1\",\"battleType\":" + (int)TBBattleType.pvpBattle + ",\"seed\":" + seed + ",\"seedAi\":" + (seed + 7)
                + ",\"attacks\":[{\"members\":[" + attackMembers + "]}],\"defends\":[{\"members\":[" + defendMembers + "]}]"
                + ",\"param\":{},\"battleInfo\":{\"maxTurns\":30},\"isVideo\":0,\"isRevert\":0}";
        }

        static string TeamA()
        {
            // The main skill has value 1500 and targets two agents, with skillCD 2. The other two
            // attackers have only their default attack.
            string mainSkill = Skill(2001, (int)SkillCastWay.main, (int)SkillType.normal, "{\"value\":1500,\"valueType\":1,\"targetNum\":2,\"findTargetType\":5}", 2);
            return Agent(0, 3000, 300, 100, mainSkill) + "," + Agent(1, 2500, 260, 120) + "," + Agent(4, 2000, 350, 90);
        }

        static string TeamB()
        {
            // The only defender with a main skill is the one at pos 2, and its skill is a cure.
            string cure = Skill(3001, (int)SkillCastWay.main, (int)SkillType.cure, "{\"value\":400,\"valueType\":0,\"targetNum\":1,\"findTargetType\":3}", 2);
            return Agent(0, 3200, 280, 110) + "," + Agent(2, 2600, 240, 95, cure) + "," + Agent(3, 2200, 330, 105);
        }

        /// <summary>
        /// Runs a complete AI battle for a seed and returns a tuple. Tuple equality compares all
        /// three parts, so two runs match only if result, turn count and the HP JSON are all equal.
        /// </summary>
        static (int result, int turns, string hps) Fight(ulong seed)
        {
            var testBattle = new SeededLogicBattle(true);
            testBattle.InitBattleWrap(JsonValue.Parse(BattleJson(seed, TeamA(), TeamB())));
            testBattle.StartBattle();
            TBLogicBattle battle = testBattle.Battle;
            // A result of 2 is taken as an attack win. That flag chooses which team's HPs are
            // serialised.
            bool attackWin = battle.GetBattleResult() == 2;
            return (battle.GetBattleResult(), battle.GetTurn(), battle.GetTeam(attackWin).GetTeamHPs().ToJson());
        }

        [Fact]
        public void LogicBattle_FightsTwoTeamsToAWinner_SameForSameSeed()
        {
            var first = Fight(4242);
            var again = Fight(4242);

            // A finished fight must report 1 or 2 and have used at least one turn. A second run
            // with the same seed must reproduce every part of the first.
            Assert.True(first.result == 1 || first.result == 2);
            Assert.True(first.turns > 0);
            Assert.Equal(first, again);
        }

        // Builds a context and one battle without running it, for rule tests on its agents.
        internal static TBLogicBattle NewBattle(string attackMembers, string defendMembers, ulong seed = 99)
        {
            // Both singletons are released before GetInstance, so each test builds its own context
            // and effect factory rather than using ones left over from an earlier test.
            TBBattleContext.ReleaseContext();
            TBSkillEffectFactory.ReleaseSkillEffectFactory();
            TBBattleContext context = TBBattleContext.GetInstance();
            context.Create(JsonValue.Parse(BattleJson(seed, attackMembers, defendMembers)));
            // The random generator is created from the context's two seeds before the battle is
            // built. The steps that follow depend on that order: parameters, then the two teams'
            // data, then the logs.
            TBBattleRandGenerator.CreateInstance(context.GetBattleSeed(), context.GetAIBattleSeed());
            TBLogicBattle battle = new TBLogicBattle();
            battle.SetBattleParam(context.GetBattleParam());
            battle.DoInitLogicBattle(context.GetAttackTeamData(0), context.GetDefendTeamData(0));
            battle.InitLogs(null);
            return battle;
        }

        [Fact]
        public void AttackDamage_CritNatureAndRates_AreAppliedInOrder()
        {
            BattleParam param = new BattleParam(JsonValue.Parse("{\"attackHurtRandRange\":0}"));

            // With attackHurtRandRange 0 the expected values are exact. 1000 stays 1000; setting
            // the boolean doubles it to 2000; adding the Hurt type raises that to 2400. A zero
            // base stays 0.
            Assert.Equal(1000, param.CalAttackLossHp(1000, 0, 0, 0, 0, false, 0, 0));
            Assert.Equal(2000, param.CalAttackLossHp(1000, 0, 0, 0, 0, true, 0, 0));
            Assert.Equal(2400, param.CalAttackLossHp(1000, 0, 0, 0, 0, true, 0, (int)R_PlayerEnum.HurtType.Hurt));
            // With 100 and 300 in the second and third arguments, the doubled Hurt case drops from
            // 2400 to 1920. In the last line, 1000 in the third argument alone cuts 1000 down to
            // 100.
            Assert.Equal(1920, param.CalAttackLossHp(1000, 100, 300, 0, 0, true, 0, (int)R_PlayerEnum.HurtType.Hurt));
            Assert.Equal(800, param.CalAttackLossHp(1000, 0, 0, 0, 0, false, 0, (int)R_PlayerEnum.HurtType.Block));
            Assert.Equal(0, param.CalAttackLossHp(0, 0, 0, 0, 0, true, 0, 0));
            Assert.Equal(100, param.CalAttackLossHp(1000, 0, 1000, 0, 0, false, 0, 0));
        }

        [Fact]
        public void MagicDamageAndCure_Formulas()
        {
            BattleParam param = new BattleParam(JsonValue.Parse("{\"attackHurtRandRange\":10}"));

            // This param has a random range of 10, yet the results are still pinned exactly.
            // CalCuerAddHp with a negative first argument is also expected to give 500.
            Assert.Equal(1205, param.CalMagicAttackLossHp(1000, 200, 0, false, 0.5, 0));
            Assert.Equal(100, param.CalMagicAttackLossHp(0, 0, 0, false, 0, 0));
            Assert.Equal(1200, param.CalCuerAddHp(200, 1000));
            Assert.Equal(500, param.CalCuerAddHp(-500, 1000));
        }

        [Fact]
        public void NormalAttack_TargetsSameColumnFirst_ThenNeighbourThenBackRow()
        {
            // The attacker stands at pos 1 and the defenders at 0, 2 and 4; the defender at pos 0
            // is expected to be hit. In the second battle the defenders stand at 3 and 4, and pos
            // 4 is expected.
            TBLogicBattle battle = NewBattle(Agent(1, 1000, 10, 10), Agent(0, 1000, 10, 10) + "," + Agent(2, 1000, 10, 10) + "," + Agent(4, 1000, 10, 10));
            TBLogicAgent attacker = battle.GetAgent(0);

            Assert.Equal(0, TBFindTargetStrategy.GetInstance().FindAttackTarget(attacker).GetPosIndex());

            battle = NewBattle(Agent(1, 1000, 10, 10), Agent(3, 1000, 10, 10) + "," + Agent(4, 1000, 10, 10));
            Assert.Equal(4, TBFindTargetStrategy.GetInstance().FindAttackTarget(battle.GetAgent(0)).GetPosIndex());
        }

        [Fact]
        public void SkillTargets_TeammateMostHpLostAndDeadFilter()
        {
            TBLogicBattle battle = NewBattle(Agent(0, 1000, 10, 10) + "," + Agent(1, 1000, 10, 10) + "," + Agent(2, 1000, 10, 10), Agent(0, 1000, 10, 10));
            TBLogicAgent caster = battle.GetAgent(0);
            // All three start at 1000 HP. Pos 1 drops to 500 and pos 2 to 800, so the single
            // lowest-HP teammate must be pos 1.
            battle.GetAgent(1).DirectAddHp(-500);
            battle.GetAgent(2).DirectAddHp(-200);

            List<TBLogicAgent> lowest = TBFindTargetStrategy.GetInstance().FindSkillTargets(caster, 1, FindTargetType.teammateLowestHp);
            Assert.Single(lowest);
            Assert.Equal(1, lowest[0].GetPosIndex());

            // Pos 2 loses 800 more, reaching 0 HP. From then on it must be left out of the
            // teammate search and be returned by FindDeadMates instead.
            battle.GetAgent(2).DirectAddHp(-800);
            List<TBLogicAgent> mates = TBFindTargetStrategy.GetInstance().FindSkillTargets(caster, 6, FindTargetType.teammate);
            Assert.DoesNotContain(battle.GetAgent(2), mates);
            Assert.Contains(battle.GetAgent(2), TBFindTargetStrategy.GetInstance().FindDeadMates(caster, 6));
        }

        [Fact]
        public void EnemySkillTargets_GlobalRowsAndLowestHp()
        {
            TBLogicBattle battle = NewBattle(Agent(0, 1000, 10, 10), Agent(0, 1000, 10, 10) + "," + Agent(1, 1000, 10, 10) + "," + Agent(4, 1000, 10, 10));
            TBLogicAgent caster = battle.GetAgent(0);
            // Agent 101 is the defender at pos 1, so after losing 600 it is the one enemyLowestHp
            // has to return.
            battle.GetAgent(101).DirectAddHp(-600);
            TBFindTargetStrategy find = TBFindTargetStrategy.GetInstance();

            // Against defenders at 0, 1 and 4: a global request for 2 returns 2, a front request
            // for 6 returns only the 3 that exist, and the back row holds only pos 4.
            Assert.Equal(2, find.FindSkillTargets(caster, 2, FindTargetType.enemyGobal).Count);
            Assert.Equal(3, find.FindSkillTargets(caster, 6, FindTargetType.enemyFront).Count);
            Assert.Equal(new[] { 4 }, find.FindSkillTargets(caster, 3, FindTargetType.enemyBehindRow).ConvertAll(a => a.GetPosIndex()));
            Assert.Equal(1, find.FindSkillTargets(caster, 1, FindTargetType.enemyLowestHp)[0].GetPosIndex());
        }

        [Fact]
        public void EnemyFrontSkill_FillsFromTheOtherRow_WithoutRepeats()
        {
            TBLogicBattle battle = NewBattle(Agent(0, 1000, 10, 10), Agent(0, 1000, 10, 10) + "," + Agent(3, 1000, 10, 10) + "," + Agent(4, 1000, 10, 10) + "," + Agent(5, 1000, 10, 10));
            TBLogicAgent caster = battle.GetAgent(0);

            // The call is repeated ten times so that different picks get exercised. With four
            // defenders and three requested, every call must return three distinct agents.
            for (int i = 0; i < 10; i++)
            {
                List<TBLogicAgent> targets = TBFindTargetStrategy.GetInstance().FindSkillTargets(caster, 3, FindTargetType.enemyFront);
                Assert.Equal(3, new HashSet<TBLogicAgent>(targets).Count);
            }
        }

        [Fact]
        public void Vampire_CuresPerMilleOfTheHurt()
        {
            TBLogicBattle battle = NewBattle(Agent(0, 2000, 10, 10), Agent(0, 1000, 10, 10));
            TBLogicAgent agent = battle.GetAgent(0);
            // The agent is brought down from 2000 to 1000 HP, leaving room for the heal. Called
            // with 1000 and 300, the effect must return 300 and leave 1300 HP.
            agent.DirectAddHp(-1000);
            var effect = (TBSkillVampireCureEffect)TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.vampireCure);

            Assert.Equal(300, effect.HandlerVampireCureEffect(agent, 1000, 300));
            Assert.Equal(1300, agent.GetInfo().GetHp());
        }

        [Fact]
        public void Counter_TriggersOnlyOnAnotherAgentsAction()
        {
            string counter = Skill(4001, (int)SkillCastWay.underAttacked, (int)SkillType.counter, "{\"value\":1000,\"valueType\":1}");
            TBLogicBattle battle = NewBattle(Agent(0, 2000, 10, 10, counter), Agent(0, 1000, 10, 10));
            TBLogicSkill skill = battle.GetAgent(0).GetSkillById(4001);

            Assert.IsType<TBCounterSkill>(skill);
            // A null event is refused. So is an event whose first argument is 0, the same index
            // GetAgent(0) uses for this agent. An event with 100 is accepted.
            Assert.False(skill.CanTriggerSkill(null));
            Assert.False(skill.CanTriggerSkill(new TBSkillEvent(0, TBEventType.skill, 1)));
            Assert.True(skill.CanTriggerSkill(new TBSkillEvent(100, TBEventType.skill, 1)));
        }

        [Fact]
        public void ShieldBuff_MergedWithANewShieldOfTheSameKind_TakesTheNewValue()
        {
            // Both shields use buff_kind 7 and differ only in value, 300 against 500.
            string first = Skill(5001, (int)SkillCastWay.postAttack, (int)SkillType.normal, "{}", 0, (int)BuffType.magicArmorShield, "{\"value\":300,\"buff_kind\":7,\"life\":3}");
            string second = Skill(5002, (int)SkillCastWay.postAttack, (int)SkillType.normal, "{}", 0, (int)BuffType.magicArmorShield, "{\"value\":500,\"buff_kind\":7,\"life\":3}");
            TBLogicBattle battle = NewBattle(Agent(0, 2000, 10, 10, first + "," + second), Agent(0, 1000, 10, 10));
            TBLogicAgent agent = battle.GetAgent(0);
            var shield = (TBMagicArmorShieldBuff)TBLogicBuffFactory.GetInstance().CreateBuff(agent.GetSkillById(5001));
            agent.MountBuff(shield);
            agent.MountBuff(TBLogicBuffFactory.GetInstance().CreateBuff(agent.GetSkillById(5002)));

            // After both are mounted, the list holds one buff. The shield mounted first now
            // absorbs 500 of a 1000 hurt, which shows the second shield's value was merged into
            // it.
            Assert.Single(agent.GetBuffList());
            Assert.Equal(500, shield.OnChangeHurt(1000));
        }

        [Fact]
        public void Revive_OnlyDeadAgentsCanRevive_AndReviveClearsDeath()
        {
            TBLogicBattle battle = NewBattle(Agent(0, 1000, 10, 10) + "," + Agent(1, 1000, 10, 10), Agent(0, 1000, 10, 10));
            TBLogicAgent agent = battle.GetAgent(1);

            // A living agent cannot revive. At 0 HP it reports dead and can revive, and OnRevive
            // makes IsDeadNow false again.
            Assert.False(agent.CanRevive());
            agent.DirectAddHp(-1000);
            Assert.True(agent.IsDead());
            Assert.True(agent.CanRevive());

            agent.OnRevive();
            Assert.False(agent.IsDeadNow());
        }
    }

    [Collection("net")]
    public class BattleEndTests
    {
        // The server's reply to a lost story battle runs the all-finish delegates once.
        [Fact]
        public void LostBattleReply_RunsAllFinishDelegatesOnce()
        {
            TestSupport.EnterMainScreen();
            try
            {
                // The manager is created on a new GameObject during the test. It runs only while
                // the player loop is driven by RunUntil.
                BattleHandleManager manager = new UnityEngine.GameObject("BattleHandleManager").AddComponent<BattleHandleManager>();
                int finished = 0;
                manager.AddAllFinishDele(() => finished++);
                manager.SendFinishNetCommand(NetProtocol.ON_END_SMALL_BATTLE, JsonValue.Parse("{\"storyId\":101,\"battleResult\":{\"isWin\":0,\"isQuit\":0}}"));

                Assert.True(TestSupport.RunUntil(() => finished > 0));
                // After the first call, 300 more rounds run with a condition that never becomes
                // true. This gives a second call time to happen before the count is checked to be
                // exactly 1.
                TestSupport.RunUntil(() => false, 300);
                Assert.Equal(1, finished);
            }
            finally
            {
                // Resetting the player loop and releasing the context keep this manager and its
                // battle state out of later tests in the "net" collection.
                UnityEngine.PlayerLoop.Reset();
                TBBattleContext.ReleaseContext();
            }
        }

        // A fighter detail request that the server fails is not sent again within the same half second.
        [Fact]
        public void FighterDetailRequestFailed_IsNotResentAtOnce()
        {
            TestSupport.EnterMainScreen();
            try
            {
                // The count of GET_SIMPLE_BATTLE_INFO commands is read before the request, so the
                // later checks only look at how many were added.
                int sent = TestSupport.Sent((short)CommandID.GET_SIMPLE_BATTLE_INFO);
                BattleNetWrapper wrapper = new BattleNetWrapper();
                SocketManager.GetInstance().StartCoroutine(wrapper.FetchDetailInfo(SocketManager.GetInstance(), JsonValue.Parse("{\"attacks\":[{\"members\":[]}],\"defends\":[{\"members\":[]}]}")));

                Assert.True(TestSupport.RunUntil(() => TestSupport.Sent((short)CommandID.GET_SIMPLE_BATTLE_INFO) > sent));
                // Thirty frames with a 5 ms sleep each give at least 150 ms of wall time for any
                // resend. The count must still have grown by exactly one.
                for (int i = 0; i < 30; i++)
                {
                    UnityEngine.PlayerLoop.RunFrame();
                    System.Threading.Thread.Sleep(5);
                }
                Assert.Equal(sent + 1, TestSupport.Sent((short)CommandID.GET_SIMPLE_BATTLE_INFO));
            }
            finally
            {
                UnityEngine.PlayerLoop.Reset();
            }
        }
    }
}
