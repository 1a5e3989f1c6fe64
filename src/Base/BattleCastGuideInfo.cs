/*
 * Captures one battle event (a skill becoming castable, a cast starting or finishing, a battle
 * state change, or a player death) as the data IsFulfillWhenBattle compares a battle guide task
 * against. The constructors are private, so instances come only from the static Create methods.
 * Each of them fills just the fields its event has, and the rest keep defaults such as 0 and
 * false.
 */
namespace Base
{
    public class BattleCastGuideInfo
    {
        private int mPlayerId;   //玩家Id
        private int mAgentId; //Agent Id
        private int mSkillId; //技能Id
        private bool mIsAttack;  // 进攻or防守
        private int mBattleResult;   // 战斗结果

        private GuideBattleType mGuideBattleType;
        private TBSkillEvent mSkillEvent;

        /// <summary>
        /// isFinish picks post-cast over pre-cast; the skill id is the event id, and the caster is
        /// looked up by the event's cast id.
        /// </summary>
        BattleCastGuideInfo(TBSkillEvent skillEvent, bool isFinish)
        {
            if (isFinish)
            {
                mGuideBattleType = GuideBattleType.skill_post_cast;  //结束施法
            }
            else
            {
                mGuideBattleType = GuideBattleType.skill_pre_cast;   //开始施法
            }
            mSkillEvent = skillEvent;
            mSkillId = mSkillEvent.GetEventId();
            InitPlayer(mSkillEvent.GetCastId());
        }

        BattleCastGuideInfo(int battleType, int battleResult)
        {
            // The int is cast straight to the enum with no range check, so the caller must pass a
            // valid GuideBattleType value.
            mGuideBattleType = (GuideBattleType)battleType;
            mBattleResult = battleResult;
        }

        private BattleCastGuideInfo() { }
        
        public static BattleCastGuideInfo CreateSkillCanCastEvent(int skillId)
        {
            var info = new BattleCastGuideInfo();
            info.InitCanSkillCastEvent(skillId);
            return info;
        }

        public static BattleCastGuideInfo CreateSkillCastEvent(TBSkillEvent skillEvent, bool isFinish)
        {
            var info = new BattleCastGuideInfo(skillEvent, isFinish);
            return info;
        }

        public static BattleCastGuideInfo CreateBattleStateInfo(int battleType, int battleResult)
        {
            var info = new BattleCastGuideInfo(battleType, battleResult);
            return info;
        }


        public static BattleCastGuideInfo CreateDeadPlayer(int agentId)
        {
            var info = new BattleCastGuideInfo();
            info.mGuideBattleType = GuideBattleType.player_death;
            info.InitPlayer(agentId);
            return info;
        }

        private void InitCanSkillCastEvent(int skillId)
        {
            mGuideBattleType = GuideBattleType.skill_can_cast;
            mSkillId = skillId;
        }

        /// <summary>
        /// If no view agent exists for the id, player id, agent id and attack side stay 0, 0 and
        /// false, so a task with a nonzero player id or attack side true will not match.
        /// </summary>
        private void InitPlayer(int agentId)
        {
            TBDViewAgent viewAgent = TBDPlayerModel.GetInstance().GetViewAgent(agentId);
            if (viewAgent != null)
            {
                var proxy = viewAgent.GetAgentProxy();
                mPlayerId = proxy.GetModelId();
                mAgentId = agentId;
                mIsAttack = proxy.IsAttack();
            }
        }

        public TBSkillEvent GetSkillEvent() { return mSkillEvent; }
        public GuideBattleType GetCastType() { return mGuideBattleType; }
        public int GetSkillId() { return mSkillId; }
        public int GetPlayerId() { return mPlayerId; }
        public int GetAgentId() { return mAgentId; }
        public bool GetIsAttack() { return mIsAttack; }
        public int GetBattleResult() { return mBattleResult; }
    }
}
