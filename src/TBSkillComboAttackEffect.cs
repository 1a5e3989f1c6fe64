
/// <summary>
/// 连续攻击技能效果
/// </summary>
public class TBSkillComboAttackEffect : TBSkillEffect
{


    public TBSkillComboAttackEffect()
        : base()
    {


    }



    /// <summary>
    /// The combo rate is read from extraData as an integer, and a missing value reads as 0, giving
    /// a single ordinary hit. More hits run the base effect on fresh copies of the event, none of
    /// which are added as target data. Only their HP offset and hurt totals are written back,
    /// together with the number of hits done.
    /// </summary>
    public override TBSkillEvent HandlerSkillEffect(TBLogicAgent castAgent, TBLogicAgent targetAgent, JsonValue valueData, int isMagic, int magicAttackRate, TBSkillEvent skillEvent)
    {
        int comboRate = JsonUtility.GetInt(valueData, "extraData", 0);
        int comboCount = GetComboCount(comboRate, castAgent.GetBattle().GetActionPlayer());
        if (comboCount == 1)
        {
            skillEvent = base.HandlerSkillEffect(castAgent, targetAgent, valueData, isMagic, magicAttackRate, skillEvent);
        }
        else
        {
            int count = 0;
            int hpOffset = 0;
            int hurt = 0;
            skillEvent.SetTarget(targetAgent.GetId());
            while (count < comboCount)
            {
                TBSkillEvent item = new TBSkillEvent(skillEvent);
                item = base.HandlerSkillEffect(castAgent, targetAgent, valueData, isMagic, magicAttackRate, item);
                hpOffset += item.GetHpOffset();
                hurt += item.GetHurt();
                count += 1;
                // The loop stops early once the target is dead, so the combo count can be lower
                // than rolled.
                if (targetAgent.IsDead())
                {
                    break;
                }
            }
            skillEvent.SetComboCount(count);
            skillEvent.SetHpOffset(hpOffset);
            // No damage across all hits marks the event as a dodge.
            if (hurt == 0)
            {
                skillEvent.SetDodge(true);
            }
            skillEvent.SetHurt(hurt);
        }

        return skillEvent;
    }

    /// <summary>
    /// Keeps adding hits while each new roll on the 1000 scale is at most the rate, up to four
    /// hits. Example: with rate 300, rolls of 250 then 700 give two hits.
    /// </summary>
    protected int GetComboCount(int comboRate, TBActionPlayer actionPlayer)
    {
        int comboCount = 1;
        if (comboRate > 0)
        {
            int randValue = BattleParam.GetInt(actionPlayer.GetRandValue() * 1000.0);
            while (randValue <= comboRate && comboCount < 4)
            {
                randValue = BattleParam.GetInt(actionPlayer.GetRandValue() * 1000.0);
                comboCount++;
            }
        }
        return comboCount;
    }


}
