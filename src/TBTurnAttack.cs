/*
 * Picks attack targets with taunts taking priority. An enemy marked IsCollectFire wins first, then
 * one marked IsSneer, and the ordinary skill-target search runs only when neither produces
 * targets. Around the marked enemy, the find type widens the hit to its row or column, and the
 * inherited attack then applies the effect.
 */
using UnityEngine;
using System.Collections.Generic;


public class TBTurnAttack : TBNormalAttack
{
    public TBTurnAttack(TBLogicAgent agent, SkillInfo skillInfo)
        : base(agent, skillInfo)
    {
		
    }

    protected override List<TBLogicAgent> FindTargets()
    {
        JsonValue valueData= skillInfo_.GetSkillValueData();
		
        List<TBLogicAgent> enemy = FindEnemys(valueData);

        return enemy;
    }

    protected List<TBLogicAgent> FindEnemys(JsonValue valueData)
    {
        // Missing fields default to one target and find type 5.
        int targetNum = JsonUtility.GetInt(valueData, "targetNum", 1);
        FindTargetType findType = (FindTargetType)JsonUtility.GetInt(valueData, "findTargetType", 5);

        List<TBLogicAgent> targets = TBFindTargetStrategy.GetInstance().FindEnemys(agent_);
        // With no enemies at all, this returns null, which the inherited cast treats as no target.
        if (targets == null || targets.Count == 0)
        {
            return null;
        }
        List<TBLogicAgent> tempTargets = new List<TBLogicAgent>();

        foreach (TBLogicAgent agent in targets)
        {
            // Only the first marked enemy in list order is used, because the loop breaks after it
            // whatever the find type. A find type not covered below adds nothing, so the search
            // moves on to the taunt pass.
            if (agent.IsCollectFire())
            {
                // Single-target types take just the marked enemy; targetNum is not applied on this
                // path.
                if (findType == FindTargetType.enemyBehind || findType == FindTargetType.enemyFront)
                {
                    tempTargets.Add(agent);
                }
                else if (findType == FindTargetType.enemyBehindRow || findType == FindTargetType.enemyFrontRow)
                {
                    // Row types add every enemy with the same IsFront value, so a marked front
                    // enemy pulls in the whole front row.
                    tempTargets.Add(agent);
                    bool IsFront = agent.IsFront();
                    foreach (TBLogicAgent item in targets)
                    {
                        if (item.IsFront() == IsFront && !tempTargets.Contains(item))
                        {
                            tempTargets.Add(item);
                        }
                    }
                }
                else if (findType == FindTargetType.teammateColumn)
                {
                    // Adds enemies whose position index equals the marked one or differs from it
                    // by exactly 3: a mark at 1 gives 1 and 4, and a mark at 4 gives 4 and 1.
                    tempTargets.Add(agent);
                    int index = agent.GetPosIndex();
                    foreach (TBLogicAgent item in targets)
                    {
                        if (item.GetPosIndex() == index || item.GetPosIndex() == index + 3 || item.GetPosIndex() == index - 3)
                        {
                            if (!tempTargets.Contains(item))
                            {
                                tempTargets.Add(item);
                            }
                        }
                    }
                }
                break;
            }
        }
        // Any collect-fire target ends the search; taunt only counts when this pass found nothing.
        if (tempTargets.Count >= 1)
        {
            
            return tempTargets;
        }

        foreach (TBLogicAgent agent in targets)
        {
            // Same rules as the collect-fire pass, applied to the first enemy marked IsSneer.
            if (agent.IsSneer())
            {
                if (findType == FindTargetType.enemyBehind || findType == FindTargetType.enemyFront)
                {
                    tempTargets.Add(agent);
                }
                else if (findType == FindTargetType.enemyBehindRow || findType == FindTargetType.enemyFrontRow)
                {
                    tempTargets.Add(agent);
                    bool IsFront = agent.IsFront();
                    foreach (TBLogicAgent item in targets)
                    {
                        if (item.IsFront() == IsFront && !tempTargets.Contains(item))
                        {
                            tempTargets.Add(item);
                        }
                    }
                }
                else if (findType == FindTargetType.teammateColumn)
                {
                    tempTargets.Add(agent);
                    int index = agent.GetPosIndex();
                    foreach (TBLogicAgent item in targets)
                    {
                        if (item.GetPosIndex() == index || item.GetPosIndex() == index + 3 || item.GetPosIndex() == index - 3)
                        {
                            if (!tempTargets.Contains(item))
                            {
                                tempTargets.Add(item);
                            }
                        }
                    }
                }
                break;
            }
        }
        if (tempTargets.Count >= 1)
        {
            return tempTargets;
        }
        // When no marked enemy produced targets, a plain search runs with the configured count and
        // find type.
        return TBFindTargetStrategy.GetInstance().FindSkillTargets(agent_, targetNum, findType);
    }
}
