/// <summary>
/// Aura read from a skill's buff data that yields a value for agents in its scope: teammates,
/// enemies or all, judged by comparing its side with the target's IsAttack. An in-scope target gets
/// value_, plus extraValue_ when a filter category is set and the target carries it. Side and
/// target type come from setters, with teammate as the default.
/// </summary>
public class TBHalo
{
    public enum HaloType
    {
        attributeHalo = 1,
        fireHalo,
        cureHalo
    }

    public enum HaloTargetType
    {
        teammate = 2,
        all,
        enemy
    }

    protected TBHalo.HaloType haloType_;

    protected SkillInfo skillInfo_;

    protected TBLogicBattle battle_;

    protected TBLogicAgent castAgent_;

    protected int value_;

    protected AgentAttributeType mAttributeType;

    protected bool mIsAttack;

    protected BuffCategory filterBuffCategory_;

    protected int extraValue_;

    protected TBHalo.HaloTargetType mHaloTargetType = TBHalo.HaloTargetType.teammate;

    public TBHalo(TBLogicSkill skill)
    {
        InitData(skill);
    }

    public TBHalo.HaloType GetHaloType()
    {
        return haloType_;
    }

    public int GetExtraValue()
    {
        return extraValue_;
    }

    public BuffCategory GetBuffCategory()
    {
        return filterBuffCategory_;
    }

    public TBLogicAgent GetCastAgent()
    {
        return castAgent_;
    }

    public AgentAttributeType GetChangeAttributeType()
    {
        return mAttributeType;
    }

    public SkillInfo GetSkillInfo()
    {
        return skillInfo_;
    }

    public void SetAttack(bool isAttack)
    {
        mIsAttack = isAttack;
    }

    public void SetHaloTargetType(TBHalo.HaloTargetType targetType)
    {
        mHaloTargetType = targetType;
    }

    /// <summary>
    /// For a teammate halo this is its own side; for enemy or all it is the opposite side.
    /// </summary>
    public bool IsAttack()
    {
        if (mHaloTargetType == TBHalo.HaloTargetType.teammate)
        {
            return mIsAttack;
        }
        else
        {
            return !mIsAttack;
        }
    }

    /// <summary>
    /// An enemy halo with value 20, extra 10 and a filter category gives 30 to an opponent carrying
    /// that category, 20 to one without it and 0 to a teammate.
    /// </summary>
    public int HandlerAgent(TBLogicAgent target)
    {
        int result = 0;
        bool inScope = mHaloTargetType == TBHalo.HaloTargetType.all;
        if (!inScope)
        {
            switch (mHaloTargetType)
            {
                case TBHalo.HaloTargetType.teammate:
                    inScope = (mIsAttack == target.IsAttack());
                    break;
                case TBHalo.HaloTargetType.enemy:
                    inScope = (mIsAttack != target.IsAttack());
                    break;
            }
        }
        if (mHaloTargetType == TBHalo.HaloTargetType.all || inScope)
        {
            result = value_;
            if (filterBuffCategory_ != BuffCategory.NONE && target.HasBuffCategory(filterBuffCategory_))
            {
                result += extraValue_;
            }
        }
        return result;
    }

    protected void InitData(TBLogicSkill skill)
    {
        skillInfo_ = skill.GetSkillInfo();
        battle_ = skill.GetBattle();
        castAgent_ = skill.GetAgent();

        
        // The buff type number is cast straight to HaloType; TBAllHaloManager files only 1 to 3.
        haloType_ = (TBHalo.HaloType)skillInfo_.GetBuffType();
        value_ = JsonUtility.GetInt(skillInfo_.GetBuffData(), "value", 0);
        mAttributeType = (AgentAttributeType)JsonUtility.GetInt(skillInfo_.GetBuffData(), "valueType", 0);
        filterBuffCategory_ = (BuffCategory)JsonUtility.GetInt(skillInfo_.GetBuffData(), "category", 0);
        extraValue_ = JsonUtility.GetInt(skillInfo_.GetBuffData(), "extraData", 0);
    }
}
