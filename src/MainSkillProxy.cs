/// <summary>
/// Pairs one agent with one of its skills and holds the cast state and cooldown values that battle
/// code sets and reads, where only setting castRightNow broadcasts an event.
/// </summary>
public class MainSkillProxy {

	public MainSkillProxy(AgentProxy agentProxy, SkillInfo skillInfo) {
		mSkillInfo = skillInfo;
		mAgentProxy = agentProxy;
	}

	/// <summary>
	/// Marks the skill as a suit skill, while the two-argument constructor leaves it false.
	/// </summary>
	public MainSkillProxy(AgentProxy agentProxy, SkillInfo skillInfo, bool isSuitSkill) {
		mSkillInfo = skillInfo;
		mAgentProxy = agentProxy;
		mIsSuitSkill = isSuitSkill;
	}

	public bool IsSuitSkill() {
		return mIsSuitSkill;
	}

	public int GetAgentId() {
		return mAgentProxy.GetAgentId();
	}
	
	public int GetSkillId() {
		return mSkillInfo.GetId();
	}
	
	public int GetSkillIndex() {
		// Packs skill and agent id into one key, so skill 12 on agent 3 gives 1203. Keys stay
		// distinct only while agent ids are below 100.
		return mSkillInfo.GetId() * 100 + mAgentProxy.GetAgentId();
	}

	public SkillInfo GetSkillInfo() {
		return mSkillInfo;
	}
	
	public AgentProxy GetAgentProxy() {
		return mAgentProxy;
	}

	public TBSkillStatue GetState() {
		return mSkillState;
	}

	public int GetRemainTeamCD() {
		return mRemainTeamCD;
	}
	
	public int GetTeamCD() {
		return mTeamCD;
	}
	
	public int GetRemainCD() {
		return mRemainCD;
	}

	public int GetSkillCD() {
		return mSkillCD;
	}

	public void SetState(TBSkillStatue state) {
		mSkillState = state;
		// The broadcast fires on every call with castRightNow, even when the state already was
		// castRightNow.
		if(mSkillState == TBSkillStatue.castRightNow) {
			EventNotificationCenter.GetInstance().Broadcast<int>("skill_cast_rightnow", GetSkillId());
		}
	}

	public void SetRemainTeamCD(int remainTeamCD) {
		mRemainTeamCD = remainTeamCD;
	}
	
	public void SetTeamCD(int teamCD) {
		mTeamCD = teamCD;
	}
	
	public void SetRemainCD(int remainCD) {
		mRemainCD = remainCD;
	}
	
	public void SetSkillCD(int skillCD) {
		mSkillCD = skillCD;
	}

	private TBSkillStatue mSkillState;
	private int mRemainTeamCD;
	private int mTeamCD;
	private int mRemainCD;
	private int mSkillCD;
	private bool mIsSuitSkill;
	private SkillInfo mSkillInfo;
	private AgentProxy mAgentProxy;
}
