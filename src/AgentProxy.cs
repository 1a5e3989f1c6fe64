/*
 * Wraps one battle participant for the view side. It is either a regular agent backed by AgentInfo
 * or an artifact backed by ArtifactAgentInfo, and it also carries the logic-agent object it was
 * built with. Position, model and health queries are answered from whichever info object is
 * present. Skills, suit model, AP percent and display text are plain state that callers set and
 * read back.
 */
using UnityEngine;

public class AgentProxy
{
    /// <summary>
    /// Maps a slot index to a grid coordinate: indexes 0 to 2 form the row y=0 with x going 1, 0,
    /// -1, and indexes 3 to 5 repeat those x values at y=1, so index 4 maps to (0,1).
    /// </summary>
    public static Vector2i[] posMap = {
                                       new Vector2i(1,0),
                                       new Vector2i(0,0),
                                       new Vector2i(-1,0),

                                       new Vector2i(1,1),
                                       new Vector2i(0,1),
                                       new Vector2i(-1,1),
                                     };
    protected bool mHasDeadSkill = false;
    protected bool mIsAttack = false;
    protected int mAgentId;
    protected int mPosIndex;
    protected float mApPercent;
    protected AgentInfo mAgentInfo;
    protected ArtifactAgentInfo mArtifactInfo;

    /// <summary>
    /// -1 means no suit model has been set yet; SetSuitModelId overwrites it.
    /// </summary>
    protected int mSuitModelId = -1;
	/// <summary>
	/// Kept only to be handed back by GetLogicAgent; nothing else in this class reads it.
	/// </summary>
	protected object mTBLogicAgent;

    protected int[] mSkillIds;

	/// <summary>
	/// Regular agent constructor: mArtifactInfo stays null and IsArtifact stays false, so
	/// GetModelId reads mAgentInfo.
	/// </summary>
	public AgentProxy(int agentId, int agentPosIndex, AgentInfo agentInfo, bool isAttack, object agent)
    {
        mAgentId = agentId;
        mIsAttack = isAttack;
        mAgentInfo = agentInfo;
        mPosIndex = agentPosIndex;
		mTBLogicAgent = agent;
    }
	/// <summary>
	/// Artifact constructor: mAgentInfo stays null, so IsDead, GetCurHP and GetMaxHP need
	/// SetAgentInfo first, while GetScale falls back to 1.
	/// </summary>
	public AgentProxy(int agentId, ArtifactAgentInfo artifactInfo, bool isAttack, object agent)
    {
        mAgentId = agentId;
        mIsAttack = isAttack;
        mArtifactInfo = artifactInfo;
        // The artifact slot is not a posMap index; GetAgentPos checks for it and returns (0,0)
        // instead.
        mPosIndex = (int)POSITION.Artifact;
		mTBLogicAgent = agent;
        IsArtifact = true;
    }
    public MainSkillProxy mMainSkill;
    public MainSkillProxy mSuitSkill;
    /// <summary>
    /// 替换主动技能 后台
    /// </summary>
    public void SetMainSkill(MainSkillProxy mainSkill)
    {
        mMainSkill = mainSkill;
    }
    /// <summary>
    /// 替换 套装技能 仅前端
    /// </summary>
    public void SetSuitSkill(MainSkillProxy suitSkill) 
    {
        mSuitSkill = suitSkill;
    }
	public MainSkillProxy GetMainSkill()
	{
		return mMainSkill;
	}
	public MainSkillProxy GetSuitSkill()
	{
		return mSuitSkill;
	}
	public int GetSuitSkillId()
	{
		// Returns -1 when no suit skill has been set.
		return mSuitSkill == null ? -1 : mSuitSkill.GetSkillId();
	}
    public Vector2i GetAgentPos()
    {
        if (mPosIndex == (int)POSITION.Artifact)
        {
            return new Vector2i(0, 0);
        }
        // Any other index must lie in 0..5, or the array lookup throws IndexOutOfRangeException.
        return posMap[mPosIndex];
    }
    public int GetAgentPosIndex()
    {
        return mPosIndex;
    }
    public int GetAgentId()
    {
        return mAgentId;
    }
	public object GetLogicAgent()
	{
		return mTBLogicAgent;
	}
    public int GetModelId()
    {
        // Artifacts use the artifact id as their model id; agents ask AgentInfo.
        if (IsArtifact)
        {
            return mArtifactInfo.GetID();
        }
        return mAgentInfo.GetModelId();
    }
    public int GetSuitModelId()
    {
        return mSuitModelId;
    }
    public void SetSuitModelId(int modelId)
    {
        mSuitModelId = modelId;
    }
    public AgentInfo GetAgentInfo()
    {
        return mAgentInfo;
    }
	public ArtifactAgentInfo GetArtifactAgentInfo()
	{
		return mArtifactInfo;
	}
    public bool IsDead()
    {
        return mAgentInfo.IsDead();
    }
    public bool HasDeadSkill()
    {
        return mHasDeadSkill;
    }
    public void SetHaseDeadSkill(bool hasDeadSkill)
    {
        mHasDeadSkill = hasDeadSkill;
    }
    public void SetAgentInfo(AgentInfo agentInfo)
    {        
        mAgentInfo = agentInfo;
    }
    public int GetCurHP()
    {
        return mAgentInfo.GetHp();
    }
    public int GetMaxHP()
    {
        return mAgentInfo.GetMaxHp();
    }
    public float GetApPercent()
    {
        return mApPercent;
    }
    public void SetApPercent(float percent)
    {
        mApPercent = percent;
    }
    public bool IsAttack()
    {
        return mIsAttack;
    }
    public float GetScale()
    {
        // The null check lets proxies without an AgentInfo, such as artifacts, report a scale of
        // 1.
        if (mAgentInfo != null)
        {
            return mAgentInfo.GetScale();
        }
        return 1;
    }
    public int[] GetSkills()
    {
        // Returns the array given to SetSkillIds, and null until that call.
        return mSkillIds;
    }
    public void SetSkillIds(int[] skillIds)
    {
        mSkillIds = skillIds;
    }
    protected string mShowInfo;
    public void SetShowInfo(string showInfo)
    {
        mShowInfo = showInfo;
    }
    public string GetShowInfo()
    {
        return mShowInfo;
    }

    public bool IsArtifact = false;
    public bool isForEditor = false;
    /// <summary>
    /// Editor constructor: sets isForEditor and leaves both the logic agent and the artifact info
    /// null.
    /// </summary>
    public AgentProxy(int agentId, int agentPosIndex, AgentInfo agentInfo, bool isAttack, bool isArtifact = false)
    {
        mAgentId = agentId;
        mIsAttack = isAttack;
        mAgentInfo = agentInfo;
        mPosIndex = agentPosIndex;
        IsArtifact = isArtifact;
        isForEditor = true;
    }
}
