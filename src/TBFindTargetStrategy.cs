/// <summary>
/// Chooses battle targets for an agent from the living members of its own team or the opposing
/// team, using slot indices where 0 to 2 and 3 to 5 act as two rows of three and IsFront marks
/// front-row units. FindAttackTarget picks one target for a normal attack, and FindSkillTargets
/// turns a FindTargetType into a teammate, enemy or column search. Team lists come from
/// GetTeamMember, which reads them from the agent's battle, and are then narrowed by row, slot, HP,
/// nature or random filters. Random picks draw from the battle's TBActionPlayer, and several
/// helpers remove picked units from the list they are given, so callers pass lists they own. One
/// shared instance is created on the first GetInstance call and reused after that.
/// </summary>
public class TBFindTargetStrategy
{
  /// <summary>
  /// Shared instance, set by the first GetInstance call.
  /// </summary>
  protected static TBFindTargetStrategy instance_;

  public TBFindTargetStrategy()
  {
  }

  /// <summary>
  /// Creates the instance on the first call and returns that same object on every later call.
  /// </summary>
  public static TBFindTargetStrategy GetInstance()
  {
    if (TBFindTargetStrategy.instance_ == null)
      TBFindTargetStrategy.instance_ = new TBFindTargetStrategy();
    return TBFindTargetStrategy.instance_;
  }

  /// <summary>
  /// Picks one living enemy. A unit with IsCollectFire wins first, then a unit with IsSneer, and
  /// after that the nearest occupied slot. The front slot of the agent's own column is tried first,
  /// then the other front slots, then the same pattern in the back row. Slots are matched by
  /// GetPosIndex only. Returns null when no enemy is alive or none sits in slots 0 to 5.
  /// </summary>
  public TBLogicAgent FindAttackTarget(TBLogicAgent agent)
  {
    // A fresh list of living enemies, so the loops below see no dead units.
    System.Collections.Generic.List<TBLogicAgent> enemys = this.FindEnemys(agent);
    if (enemys == null || enemys.Count == 0)
      return null;
    // List order decides between several IsCollectFire units; the first one found wins.
    foreach (TBLogicAgent enemy in enemys)
    {
      if (enemy.IsCollectFire())
        return enemy;
    }
    // Only reached when no enemy has IsCollectFire, so that check takes priority over IsSneer.
    foreach (TBLogicAgent enemy in enemys)
    {
      if (enemy.IsSneer())
        return enemy;
    }
    // Folds a back-row slot onto its front-row slot in the same column. For example, an agent at 4
    // uses 1 and then searches 1, 0, 2, followed by 4, 3, 5.
    int posIndex = agent.GetPosIndex();
    if (agent.GetPosIndex() > 2)
      posIndex -= 3;
    // Directly opposite slot in the front row.
    TBLogicAgent firstRowTarget = this.FilterTargetWithPos(enemys, posIndex);
    if (firstRowTarget != null)
      return firstRowTarget;
    // Neighbours are tried nearest first. From 0 the order is 1 then 2, from 2 it is 1 then 0, and
    // from the middle slot 1 it is 0 then 2, so a tie goes to the lower index.
    switch (posIndex)
    {
      case 0:
        TBLogicAgent targetAt1From0 = this.FilterTargetWithPos(enemys, posIndex + 1);
        if (targetAt1From0 != null)
          return targetAt1From0;
        TBLogicAgent targetAt2From0 = this.FilterTargetWithPos(enemys, posIndex + 2);
        if (targetAt2From0 != null)
          return targetAt2From0;
        break;
      case 1:
        TBLogicAgent targetAt0From1 = this.FilterTargetWithPos(enemys, posIndex - 1);
        if (targetAt0From1 != null)
          return targetAt0From1;
        TBLogicAgent targetAt2From1 = this.FilterTargetWithPos(enemys, posIndex + 1);
        if (targetAt2From1 != null)
          return targetAt2From1;
        break;
      case 2:
        TBLogicAgent targetAt1From2 = this.FilterTargetWithPos(enemys, posIndex - 1);
        if (targetAt1From2 != null)
          return targetAt1From2;
        TBLogicAgent targetAt0From2 = this.FilterTargetWithPos(enemys, posIndex - 2);
        if (targetAt0From2 != null)
          return targetAt0From2;
        break;
    }
    // secondRowIndex is always 3 to 5 here, which is the second-row slot of the same column.
    int secondRowIndex = posIndex + 3;
    // Front row is empty at every slot tried, so the same column is searched in the back row.
    TBLogicAgent secondRowTarget = this.FilterTargetWithPos(enemys, secondRowIndex);
    if (secondRowTarget != null)
      return secondRowTarget;
    // Same nearest-first order as the front-row switch, shifted by three.
    switch (secondRowIndex)
    {
      case 3:
        TBLogicAgent targetAt4From3 = this.FilterTargetWithPos(enemys, secondRowIndex + 1);
        if (targetAt4From3 != null)
          return targetAt4From3;
        TBLogicAgent targetAt5From3 = this.FilterTargetWithPos(enemys, secondRowIndex + 2);
        if (targetAt5From3 != null)
          return targetAt5From3;
        break;
      case 4:
        TBLogicAgent targetAt3From4 = this.FilterTargetWithPos(enemys, secondRowIndex - 1);
        if (targetAt3From4 != null)
          return targetAt3From4;
        TBLogicAgent targetAt5From4 = this.FilterTargetWithPos(enemys, secondRowIndex + 1);
        if (targetAt5From4 != null)
          return targetAt5From4;
        break;
      case 5:
        TBLogicAgent targetAt4From5 = this.FilterTargetWithPos(enemys, secondRowIndex - 1);
        if (targetAt4From5 != null)
          return targetAt4From5;
        TBLogicAgent targetAt3From5 = this.FilterTargetWithPos(enemys, secondRowIndex - 2);
        if (targetAt3From5 != null)
          return targetAt3From5;
        break;
    }
    // Nothing was found in any of the six slots.
    return null;
  }

  /// <summary>
  /// Returns the first unit in list order whose slot equals posIndex, ignoring IsFront, or null
  /// when there is none.
  /// </summary>
  protected TBLogicAgent FilterTargetWithPos(System.Collections.Generic.List<TBLogicAgent> targets, int posIndex)
  {
    foreach (TBLogicAgent target in targets)
    {
      if (target.GetPosIndex() == posIndex)
        return target;
    }
    return null;
  }

  /// <summary>
  /// Sorts findTargetType into a search by comparing it against ranges of the FindTargetType enum,
  /// so those ranges depend on the enum's declared order. Teammate types go to FindTeamMates and
  /// enemy types go to the three-argument FindEnemys. Any type not covered returns null.
  /// </summary>
  public virtual System.Collections.Generic.List<TBLogicAgent> FindSkillTargets(TBLogicAgent castAgent, int targetNum, FindTargetType findTargetType)
  {
    // The teammate group covers self through teammateLowestHp, the two teammate row types, and
    // teammate1 through teammate6.
    if (findTargetType >= FindTargetType.self && findTargetType <= FindTargetType.teammateLowestHp || (findTargetType == FindTargetType.teammateBehindRow || findTargetType == FindTargetType.teammateFrontRow || findTargetType <= FindTargetType.teammate6 && findTargetType >= FindTargetType.teammate1))
      return this.FindTeamMates(castAgent, findTargetType, targetNum);
    if (findTargetType >= FindTargetType.enemyGobal && findTargetType <= FindTargetType.enemyLowestHp)
      return this.FindEnemys(castAgent, findTargetType, targetNum);
    // teammateColumn is served by the enemy column search. Every other value falls through to
    // null.
    return findTargetType == FindTargetType.teammateColumn ? this.FindColumnEnemys(castAgent, findTargetType) : null;
  }

  /// <summary>
  /// Returns every living enemy in one column, trying the agent's own column first. Slots 0 and 3,
  /// 1 and 4, and 2 and 5 each form a column. For example, an agent at 5 tries column 2/5, then
  /// 1/4, then 0/3. The same list is reused between tries, which is only safe because each try
  /// returns as soon as it is non-empty.
  /// </summary>
  protected System.Collections.Generic.List<TBLogicAgent> FindColumnEnemys(TBLogicAgent agent, FindTargetType findType)
  {
    System.Collections.Generic.List<TBLogicAgent> targets = this.FindEnemys(agent);
    int posIndex = agent.GetPosIndex();
    System.Collections.Generic.List<TBLogicAgent> tbLogicAgentList = new System.Collections.Generic.List<TBLogicAgent>();
    // When the agent's slot is outside 0 to 5, no case matches and an empty list is returned.
    switch (posIndex)
    {
      case 0:
      case 3:
        foreach (TBLogicAgent tbLogicAgent in targets)
        {
          if (tbLogicAgent.GetPosIndex() == 0 || tbLogicAgent.GetPosIndex() == 3)
            tbLogicAgentList.Add(tbLogicAgent);
        }
        if (tbLogicAgentList.Count > 0)
          return tbLogicAgentList;
        foreach (TBLogicAgent tbLogicAgent in targets)
        {
          if (tbLogicAgent.GetPosIndex() == 1 || tbLogicAgent.GetPosIndex() == 4)
            tbLogicAgentList.Add(tbLogicAgent);
        }
        if (tbLogicAgentList.Count > 0)
          return tbLogicAgentList;
        foreach (TBLogicAgent tbLogicAgent in targets)
        {
          if (tbLogicAgent.GetPosIndex() == 2 || tbLogicAgent.GetPosIndex() == 5)
            tbLogicAgentList.Add(tbLogicAgent);
        }
        if (tbLogicAgentList.Count > 0)
          return tbLogicAgentList;
        break;
      case 1:
      case 4:
        foreach (TBLogicAgent tbLogicAgent in targets)
        {
          if (tbLogicAgent.GetPosIndex() == 1 || tbLogicAgent.GetPosIndex() == 4)
            tbLogicAgentList.Add(tbLogicAgent);
        }
        if (tbLogicAgentList.Count > 0)
          return tbLogicAgentList;
        foreach (TBLogicAgent tbLogicAgent in targets)
        {
          if (tbLogicAgent.GetPosIndex() == 0 || tbLogicAgent.GetPosIndex() == 3)
            tbLogicAgentList.Add(tbLogicAgent);
        }
        if (tbLogicAgentList.Count > 0)
          return tbLogicAgentList;
        foreach (TBLogicAgent tbLogicAgent in targets)
        {
          if (tbLogicAgent.GetPosIndex() == 2 || tbLogicAgent.GetPosIndex() == 5)
            tbLogicAgentList.Add(tbLogicAgent);
        }
        if (tbLogicAgentList.Count > 0)
          return tbLogicAgentList;
        break;
      case 2:
      case 5:
        foreach (TBLogicAgent tbLogicAgent in targets)
        {
          if (tbLogicAgent.GetPosIndex() == 2 || tbLogicAgent.GetPosIndex() == 5)
            tbLogicAgentList.Add(tbLogicAgent);
        }
        if (tbLogicAgentList.Count > 0)
          return tbLogicAgentList;
        foreach (TBLogicAgent tbLogicAgent in targets)
        {
          if (tbLogicAgent.GetPosIndex() == 1 || tbLogicAgent.GetPosIndex() == 4)
            tbLogicAgentList.Add(tbLogicAgent);
        }
        if (tbLogicAgentList.Count > 0)
          return tbLogicAgentList;
        foreach (TBLogicAgent tbLogicAgent in targets)
        {
          if (tbLogicAgent.GetPosIndex() == 0 || tbLogicAgent.GetPosIndex() == 3)
            tbLogicAgentList.Add(tbLogicAgent);
        }
        if (tbLogicAgentList.Count > 0)
          return tbLogicAgentList;
        break;
    }
    // Reached only when no enemy stands in any of the three columns, so the list is empty here
    // rather than null.
    return tbLogicAgentList;
  }

  /// <summary>
  /// Same as the three-argument overload with enemyFront as the target type.
  /// </summary>
  public virtual System.Collections.Generic.List<TBLogicAgent> FindSkillTargets(TBLogicAgent castAgent, int targetNum)
  {
    return this.FindSkillTargets(castAgent, targetNum, FindTargetType.enemyFront);
  }

  /// <summary>
  /// Collects dead teammates that can be revived, leaving out the agent itself. When there are more
  /// than num, num of them are chosen at random.
  /// </summary>
  public System.Collections.Generic.List<TBLogicAgent> FindDeadMates(TBLogicAgent agent, int num)
  {
    System.Collections.Generic.List<TBLogicAgent> targets = new System.Collections.Generic.List<TBLogicAgent>();
    foreach (TBLogicAgent tbLogicAgent in this.GetTeamMember(agent, true))
    {
      // The agent itself is skipped even if it is dead, so it can never revive itself through this
      // search.
      if (tbLogicAgent != null && tbLogicAgent.IsDead() && (!tbLogicAgent.Equals(agent) && tbLogicAgent.CanRevive()))
        targets.Add(tbLogicAgent);
    }
    // This trims a list built here, so the removals done by FilterTargetsWithRandom do not touch
    // any team list.
    if (targets.Count > num)
      targets = this.FilterTargetsWithRandom(targets, num);
    return targets;
  }

  /// <summary>
  /// Living members of the agent's own team, the agent included, in a new list.
  /// </summary>
  protected virtual System.Collections.Generic.List<TBLogicAgent> FindTeamMates(TBLogicAgent agent)
  {
    System.Collections.Generic.List<TBLogicAgent> tbLogicAgentList = new System.Collections.Generic.List<TBLogicAgent>();
    foreach (TBLogicAgent tbLogicAgent in this.GetTeamMember(agent, true))
    {
      if (tbLogicAgent != null && !tbLogicAgent.IsDead())
        tbLogicAgentList.Add(tbLogicAgent);
    }
    return tbLogicAgentList;
  }

  /// <summary>
  /// Living members of the opposing team in a new list, so callers may remove entries without
  /// changing the team.
  /// </summary>
  public System.Collections.Generic.List<TBLogicAgent> FindEnemys(TBLogicAgent agent)
  {
    System.Collections.Generic.List<TBLogicAgent> tbLogicAgentList = new System.Collections.Generic.List<TBLogicAgent>();
    foreach (TBLogicAgent tbLogicAgent in this.GetTeamMember(agent))
    {
      if (tbLogicAgent != null && !tbLogicAgent.IsDead())
        tbLogicAgentList.Add(tbLogicAgent);
    }
    return tbLogicAgentList;
  }

  /// <summary>
  /// Returns a one-element list holding the first unit that matches both the row flag and the slot,
  /// or null when none does. Callers test for null, not for an empty list.
  /// </summary>
  protected System.Collections.Generic.List<TBLogicAgent> FilterTargetWithPos2(System.Collections.Generic.List<TBLogicAgent> targets, bool isFront, int posIndex)
  {
    System.Collections.Generic.List<TBLogicAgent> tbLogicAgentList = new System.Collections.Generic.List<TBLogicAgent>();
    foreach (TBLogicAgent target in targets)
    {
      if (target.IsFront() == isFront && target.GetPosIndex() == posIndex)
      {
        tbLogicAgentList.Add(target);
        return tbLogicAgentList;
      }
    }
    // Null here, rather than an empty list, is how FilterTargetWithPos4 knows to try the next
    // slot.
    return null;
  }

  /// <summary>
  /// Single-target slot search used when one enemy is wanted. For enemyBehind the back row is
  /// searched first from the column's back slot, then the front row. Every other type searches the
  /// front row first from the column's front slot, then the back row. For example, an agent at 1
  /// with enemyFront searches front slots 1, 0, 2, then back slots 4, 3, 5. Returns null if both
  /// rows are empty.
  /// </summary>
  protected System.Collections.Generic.List<TBLogicAgent> FilterTargetWithPos3(System.Collections.Generic.List<TBLogicAgent> allEnemys, FindTargetType findType, int PosIndex)
  {
    System.Collections.Generic.List<TBLogicAgent> tbLogicAgentList = new System.Collections.Generic.List<TBLogicAgent>();
    int posIndex = PosIndex;
    // PosIndex is folded into the back-row range 3 to 5 before the back row is searched.
    if (findType == FindTargetType.enemyBehind)
    {
      if (PosIndex <= 2)
        posIndex = PosIndex + 3;
      tbLogicAgentList = this.FilterTargetWithPos4(allEnemys, false, posIndex);
      if (tbLogicAgentList == null)
      {
        if (posIndex > 2)
          posIndex -= 3;
        tbLogicAgentList = this.FilterTargetWithPos4(allEnemys, true, posIndex);
        return tbLogicAgentList;
      }
      return tbLogicAgentList;
    }
    // PosIndex is folded into the front-row range 0 to 2 before the front row is searched.
    if (PosIndex > 2)
      posIndex = PosIndex - 3;
    tbLogicAgentList = this.FilterTargetWithPos4(allEnemys, true, posIndex);
    if (tbLogicAgentList == null)
    {
      if (posIndex <= 2)
        posIndex += 3;
      tbLogicAgentList = this.FilterTargetWithPos4(allEnemys, false, posIndex);
      return tbLogicAgentList;
    }
    return tbLogicAgentList;
  }

  /// <summary>
  /// Tries the given slot and then its row neighbours, nearest first with ties to the lower index,
  /// among units whose IsFront equals isFront. Slots 0 to 2 and 3 to 5 each stay within their own
  /// group of three. Returns a one-element list, or null when nothing matches or the slot is
  /// outside 0 to 5.
  /// </summary>
  protected System.Collections.Generic.List<TBLogicAgent> FilterTargetWithPos4(System.Collections.Generic.List<TBLogicAgent> allEnemys, bool isFront, int PosIndex)
  {
    int posIndex = PosIndex;
    System.Collections.Generic.List<TBLogicAgent> sameSlotTargets = this.FilterTargetWithPos2(allEnemys, isFront, posIndex);
    if (sameSlotTargets != null)
      return sameSlotTargets;
    // Neighbour order mirrors FindAttackTarget. For example, slot 4 tries 3 and then 5.
    switch (posIndex)
    {
      case 0:
        System.Collections.Generic.List<TBLogicAgent> targetsAt1From0 = this.FilterTargetWithPos2(allEnemys, isFront, posIndex + 1);
        if (targetsAt1From0 != null)
          return targetsAt1From0;
        System.Collections.Generic.List<TBLogicAgent> targetsAt2From0 = this.FilterTargetWithPos2(allEnemys, isFront, posIndex + 2);
        if (targetsAt2From0 != null)
          return targetsAt2From0;
        break;
      case 1:
        System.Collections.Generic.List<TBLogicAgent> targetsAt0From1 = this.FilterTargetWithPos2(allEnemys, isFront, posIndex - 1);
        if (targetsAt0From1 != null)
          return targetsAt0From1;
        System.Collections.Generic.List<TBLogicAgent> targetsAt2From1 = this.FilterTargetWithPos2(allEnemys, isFront, posIndex + 1);
        if (targetsAt2From1 != null)
          return targetsAt2From1;
        break;
      case 2:
        System.Collections.Generic.List<TBLogicAgent> targetsAt1From2 = this.FilterTargetWithPos2(allEnemys, isFront, posIndex - 1);
        if (targetsAt1From2 != null)
          return targetsAt1From2;
        System.Collections.Generic.List<TBLogicAgent> targetsAt0From2 = this.FilterTargetWithPos2(allEnemys, isFront, posIndex - 2);
        if (targetsAt0From2 != null)
          return targetsAt0From2;
        break;
      case 3:
        System.Collections.Generic.List<TBLogicAgent> targetsAt4From3 = this.FilterTargetWithPos2(allEnemys, isFront, posIndex + 1);
        if (targetsAt4From3 != null)
          return targetsAt4From3;
        System.Collections.Generic.List<TBLogicAgent> targetsAt5From3 = this.FilterTargetWithPos2(allEnemys, isFront, posIndex + 2);
        if (targetsAt5From3 != null)
          return targetsAt5From3;
        break;
      case 4:
        System.Collections.Generic.List<TBLogicAgent> targetsAt3From4 = this.FilterTargetWithPos2(allEnemys, isFront, posIndex - 1);
        if (targetsAt3From4 != null)
          return targetsAt3From4;
        System.Collections.Generic.List<TBLogicAgent> targetsAt5From4 = this.FilterTargetWithPos2(allEnemys, isFront, posIndex + 1);
        if (targetsAt5From4 != null)
          return targetsAt5From4;
        break;
      case 5:
        System.Collections.Generic.List<TBLogicAgent> targetsAt4From5 = this.FilterTargetWithPos2(allEnemys, isFront, posIndex - 1);
        if (targetsAt4From5 != null)
          return targetsAt4From5;
        System.Collections.Generic.List<TBLogicAgent> targetsAt3From5 = this.FilterTargetWithPos2(allEnemys, isFront, posIndex - 2);
        if (targetsAt3From5 != null)
          return targetsAt3From5;
        break;
    }
    return null;
  }

  /// <summary>
  /// Enemy search for skills. In the range enemyGobal to enemyBehind it returns up to num enemies,
  /// with row preference, a slot search for a single target, and random picks. Row types return a
  /// whole row. enemyLowestHp returns the num enemies with the least current HP. Any other type is
  /// logged as a config error and yields null.
  /// </summary>
  protected System.Collections.Generic.List<TBLogicAgent> FindEnemys(TBLogicAgent agent, FindTargetType findType, int num)
  {
    System.Collections.Generic.List<TBLogicAgent> allEnemys = this.FindEnemys(agent);
    // This range check relies on the enum order placing the front and behind types between
    // enemyGobal and enemyBehind.
    if (findType >= FindTargetType.enemyGobal && findType <= FindTargetType.enemyBehind)
    {
      // Enough slots for everyone, so the full list of living enemies is returned with no
      // filtering.
      if (num >= allEnemys.Count)
        return allEnemys;
      if (findType == FindTargetType.enemyGobal)
        return this.FindGlobalEnemys(allEnemys, num);
      // Uses the front row for enemyFront and the back row for other types in this range.
      System.Collections.Generic.List<TBLogicAgent> targets = this.FilterTargetWithRow(allEnemys, findType);
      // A single target comes from the nearest-slot search, which can fall back to the other row
      // and returns null when nothing matches.
      if (num == 1)
      {
        int posIndex = agent.GetPosIndex();
        return this.FilterTargetWithPos3(allEnemys, findType, posIndex);
      }
      // More row units than needed, so num of them are chosen at random.
      if (targets.Count > num)
        return this.FilterTargetsWithRandom(targets, num);
      // When the preferred row has too few units, the rest are drawn at random from all living
      // enemies. Units already in targets are left out of that draw, so no unit appears twice.
      if (targets.Count < num)
      {
        foreach (TBLogicAgent tbLogicAgent in targets)
          allEnemys.Remove(tbLogicAgent);
        System.Collections.Generic.List<TBLogicAgent> collection = this.FilterTargetsWithRandom(allEnemys, num - targets.Count);
        targets.AddRange(collection);
      }
      return targets;
    }
    // Returns the whole row. When that row is empty, all living enemies are returned instead.
    if (findType == FindTargetType.enemyBehindRow || findType == FindTargetType.enemyFrontRow)
    {
      System.Collections.Generic.List<TBLogicAgent> rowEnemys = this.FilterTargetWithRow(allEnemys, findType);
      if (rowEnemys.Count == 0)
        rowEnemys = allEnemys;
      return rowEnemys;
    }
    // Picks by lowest current HP; the call removes the picked units from allEnemys, which is a
    // fresh list.
    if (findType == FindTargetType.enemyLowestHp)
      return this.FilterTargetWithHP(allEnemys, num, false);
    // Any findType not handled above ends here.
    BJDebug.LogError("skill findTarget Type config error");
    return null;
  }

  protected System.Collections.Generic.List<TBLogicAgent> FindEnemys(TBLogicAgent agent, FindTargetType findType)
  {
    return this.FindEnemys(agent, findType, 1);
  }

  /// <summary>
  /// Teammate search for skills. self returns the agent alone, without checking whether it is
  /// alive. The random and lowest-HP types return up to num living teammates. Row types return a
  /// row, or the whole team if that row is empty. teammate1 through teammate6 return the unit in
  /// one fixed slot.
  /// </summary>
  protected System.Collections.Generic.List<TBLogicAgent> FindTeamMates(TBLogicAgent agent, FindTargetType findType, int num)
  {
    System.Collections.Generic.List<TBLogicAgent> tbLogicAgentList = null;
    // The self result does not go through FindTeamMates, so a dead agent is still returned.
    if (findType == FindTargetType.self)
    {
      tbLogicAgentList = new System.Collections.Generic.List<TBLogicAgent>();
      tbLogicAgentList.Add(agent);
    }
    else if (findType > FindTargetType.self && findType <= FindTargetType.teammateLowestHp)
    {
      System.Collections.Generic.List<TBLogicAgent> teamMates = this.FindTeamMates(agent);
      // When num covers all living teammates, the whole list is returned whatever the type. Any
      // type in this range other than teammate and teammateLowestHp leaves the result null once
      // there are more teammates than num.
      if (teamMates.Count <= num)
        tbLogicAgentList = teamMates;
      else if (findType == FindTargetType.teammate)
        tbLogicAgentList = this.FilterTargetsWithRandom(teamMates, num);
      else if (findType == FindTargetType.teammateLowestHp)
        tbLogicAgentList = this.FilterTargetWithHP(teamMates, num, true);
    }
    else
    {
      // FilterTargetWithRow treats teammateFrontRow as front, and any other type here as back.
      if (findType == FindTargetType.teammateBehindRow || findType == FindTargetType.teammateFrontRow)
      {
        System.Collections.Generic.List<TBLogicAgent> targets = this.FindTeamMates(agent);
        System.Collections.Generic.List<TBLogicAgent> rowMates = this.FilterTargetWithRow(targets, findType);
        if (rowMates.Count == 0)
          rowMates = targets;
        return rowMates;
      }
      // At most one teammate is returned, and a missing slot yields an empty list.
      if (findType >= FindTargetType.teammate1 && findType <= FindTargetType.teammate6)
      {
        System.Collections.Generic.List<TBLogicAgent> teamMates = this.FindTeamMates(agent);
        return TBFindTargetStrategy.SelectPosition(teamMates, findType);
      }
    }
    return tbLogicAgentList;
  }

  /// <summary>
  /// Maps teammate1 through teammate6 to slots 0 through 5 and returns the first teammate at that
  /// slot. The result is always a list, empty when the type is outside that set or no teammate sits
  /// there.
  /// </summary>
  private static System.Collections.Generic.List<TBLogicAgent> SelectPosition(System.Collections.Generic.List<TBLogicAgent> allTeammate, FindTargetType type)
  {
    int posIndex = -1;
    switch (type)
    {
      case FindTargetType.teammate1:
        posIndex = 0;
        break;
      case FindTargetType.teammate2:
        posIndex = 1;
        break;
      case FindTargetType.teammate3:
        posIndex = 2;
        break;
      case FindTargetType.teammate4:
        posIndex = 3;
        break;
      case FindTargetType.teammate5:
        posIndex = 4;
        break;
      case FindTargetType.teammate6:
        posIndex = 5;
        break;
    }
    // Any other type keeps the -1 sentinel and returns an empty list.
    if (posIndex == -1)
      return new System.Collections.Generic.List<TBLogicAgent>();
    foreach (TBLogicAgent tbLogicAgent in allTeammate)
    {
      if (tbLogicAgent.GetPosIndex() == posIndex)
      {
        System.Collections.Generic.List<TBLogicAgent> tbLogicAgentList = new System.Collections.Generic.List<TBLogicAgent>();
        tbLogicAgentList.Add(tbLogicAgent);
        return tbLogicAgentList;
      }
    }
    return new System.Collections.Generic.List<TBLogicAgent>();
  }

  protected System.Collections.Generic.List<TBLogicAgent> FindTeamMates(TBLogicAgent agent, FindTargetType findType)
  {
    return this.FindTeamMates(agent, findType, 1);
  }

  /// <summary>
  /// Chooses a side by the attack flag. With sameTeam the agent's own side is used, otherwise the
  /// opposite side. The member list from the battle is passed back as it is. The Find methods copy
  /// the entries they want into new lists instead of changing it.
  /// </summary>
  protected System.Collections.Generic.List<TBLogicAgent> GetTeamMember(TBLogicAgent agent, bool sameTeam)
  {
    TBLogicBattle battle = agent.GetBattle();
    bool isAttack = sameTeam ? agent.IsAttack() : !agent.IsAttack();
    return battle.GetTeam(isAttack).GetMembers();
  }

  /// <summary>
  /// Defaults to the opposing team.
  /// </summary>
  protected System.Collections.Generic.List<TBLogicAgent> GetTeamMember(TBLogicAgent agent)
  {
    return this.GetTeamMember(agent, false);
  }

  /// <summary>
  /// Returns the list itself when num covers it. Otherwise num random picks are returned, and the
  /// random pick removes those units from enemys.
  /// </summary>
  protected System.Collections.Generic.List<TBLogicAgent> FindGlobalEnemys(System.Collections.Generic.List<TBLogicAgent> enemys, int num)
  {
    if (enemys.Count <= num)
      return enemys;
    return this.FilterTargetsWithRandom(enemys, num);
  }

  /// <summary>
  /// Picks one unit, preferring units whose nature equals agentNature or is 0. A non-preferred pick
  /// is replaced by the first preferred candidate, and a preferred pick is never replaced by a
  /// non-preferred one. Between two units of the same standing, a random draw decides. An
  /// agentNature of -1 turns off the preference, so only the random draws apply. An empty list
  /// gives null.
  /// </summary>
  protected TBLogicAgent FilterTarget(System.Collections.Generic.List<TBLogicAgent> enemys, TBActionPlayer actionPlayer, int agentNature)
  {
    TBLogicAgent pick = null;
    foreach (TBLogicAgent candidate in enemys)
    {
      if (pick == null)
      {
        pick = candidate;
      }
      else
      {
        // Skipping this block when agentNature is -1 sends every candidate straight to the random
        // draw.
        if (agentNature != -1)
        {
          // The current pick is preferred, so a non-preferred candidate is skipped, and a
          // preferred one goes on to the random draw.
          if (agentNature == pick.GetInfo().GetNature() || pick.GetInfo().GetNature() == 0)
          {
            if (agentNature != candidate.GetInfo().GetNature() && candidate.GetInfo().GetNature() != 0)
              continue;
          }
          else if (agentNature == candidate.GetInfo().GetNature() || candidate.GetInfo().GetNature() == 0)
          {
            pick = candidate;
            continue;
          }
        }
        // Replaces the pick when BattleParam.GetInt of the random value times 1000, doubled, is
        // above 1000, which means the converted value is above 500.
        if (BattleParam.GetInt(actionPlayer.GetRandValue() * 1.0 * 1000.0) * 2 > 1000)
          pick = candidate;
      }
    }
    return pick;
  }

  /// <summary>
  /// Index is BattleParam.GetInt of the random value times the list count. It stays in range only
  /// while that product converts to a number below the count, and an empty list cannot be indexed.
  /// </summary>
  protected TBLogicAgent FilterTargetWithRandom(System.Collections.Generic.List<TBLogicAgent> enemys, TBActionPlayer actionPlayer)
  {
    return enemys[BattleParam.GetInt(actionPlayer.GetRandValue() * 1.0 * enemys.Count)];
  }

  /// <summary>
  /// Draws num distinct units from enemys using the random source of the first unit's battle. Each
  /// picked unit is removed from enemys, so the caller's list shrinks by num. num must not exceed
  /// the list size, or the last draws would index an empty list. Each call in this class checks the
  /// size first.
  /// </summary>
  protected System.Collections.Generic.List<TBLogicAgent> FilterTargetsWithRandom(System.Collections.Generic.List<TBLogicAgent> enemys, int num)
  {
    // An empty input gives null rather than an empty list.
    if (enemys.Count <= 0)
      return null;
    System.Collections.Generic.List<TBLogicAgent> tbLogicAgentList = new System.Collections.Generic.List<TBLogicAgent>();
    TBLogicAgent target = null;
    // Every unit is assumed to belong to the same battle, so the first one supplies the random
    // source.
    TBActionPlayer actionPlayer = enemys[0].GetBattle().GetActionPlayer();
    while (num > 0)
    {
      target = this.FilterTargetWithRandom(enemys, actionPlayer);
      tbLogicAgentList.Add(target);
      // Removing the pick is what keeps the results distinct, and it also keeps the next index
      // within the shorter list.
      enemys.Remove(target);
      --num;
    }
    return tbLogicAgentList;
  }

  /// <summary>
  /// Keeps the units whose IsFront matches the row the type asks for. enemyGobal returns the same
  /// list object unfiltered.
  /// </summary>
  protected System.Collections.Generic.List<TBLogicAgent> FilterTargetWithRow(System.Collections.Generic.List<TBLogicAgent> targets, FindTargetType rowPrority)
  {
    if (rowPrority == FindTargetType.enemyGobal)
      return targets;
    // Only enemyFront, enemyFrontRow and teammateFrontRow select the front row. Every other type,
    // such as enemyBehind or teammateBehindRow, selects the back row.
    bool isFront = rowPrority == FindTargetType.enemyFront || rowPrority == FindTargetType.enemyFrontRow || rowPrority == FindTargetType.teammateFrontRow;
    System.Collections.Generic.List<TBLogicAgent> tbLogicAgentList = new System.Collections.Generic.List<TBLogicAgent>();
    foreach (TBLogicAgent target in targets)
    {
      if (target.IsFront() == isFront)
        tbLogicAgentList.Add(target);
    }
    return tbLogicAgentList;
  }

  /// <summary>
  /// Returns one unit in a single pass. With isLossHp it picks the largest GetLossHp, otherwise the
  /// smallest current HP. An empty list gives null.
  /// </summary>
  protected TBLogicAgent FilterTargetWithHP(System.Collections.Generic.List<TBLogicAgent> list, bool isLossHp = false)
  {
    TBLogicAgent pick = null;
    bool isBetter = false;
    foreach (TBLogicAgent candidate in list)
    {
      if (pick == null)
      {
        pick = candidate;
      }
      else
      {
        // The comparisons include equality, so on a tie the later unit in the list wins. For
        // example, with HPs of 30, 10 and 10 the third unit is picked.
        isBetter = isLossHp ? pick.GetLossHp() <= candidate.GetLossHp() : pick.GetInfo().GetHp() >= candidate.GetInfo().GetHp();
        if (isBetter)
          pick = candidate;
      }
    }
    return pick;
  }

  /// <summary>
  /// Returns the list itself when num covers it. Otherwise it repeatedly picks the best unit and
  /// removes it from list, so the result is ordered best first and the caller's list loses those
  /// units.
  /// </summary>
  protected System.Collections.Generic.List<TBLogicAgent> FilterTargetWithHP(System.Collections.Generic.List<TBLogicAgent> list, int num, bool isLossHp = false)
  {
    if (list.Count <= num)
      return list;
    System.Collections.Generic.List<TBLogicAgent> tbLogicAgentList = new System.Collections.Generic.List<TBLogicAgent>();
    TBLogicAgent target = null;
    while (num > 0)
    {
      target = this.FilterTargetWithHP(list, isLossHp);
      tbLogicAgentList.Add(target);
      // Without this removal each pass would return the same unit again.
      list.Remove(target);
      --num;
    }
    return tbLogicAgentList;
  }

  /// <summary>
  /// Narrows targets by filterType and keeps at most num of them, choosing at random. With none
  /// only the count limit applies. With debuff it keeps living units that have a debuff. For the
  /// types up to cannotReborn it keeps living units carrying the matching buff category. Any other
  /// type, or a null or empty input, gives an empty list.
  /// </summary>
  public System.Collections.Generic.List<TBLogicAgent> FilterTargetWithFilterType(System.Collections.Generic.List<TBLogicAgent> targets, FilterType filterType, int num = 6)
  {
    // On this path the random trim removes the picked units from the caller's list, and the same
    // list is returned when no trim is needed. A null input with none falls through and returns an
    // empty list.
    if (targets != null && filterType == FilterType.none)
    {
      if (num < targets.Count)
        targets = this.FilterTargetsWithRandom(targets, num);
      return targets;
    }
    System.Collections.Generic.List<TBLogicAgent> tbLogicAgentList = new System.Collections.Generic.List<TBLogicAgent>();
    if (targets != null && targets.Count > 0)
    {
      // debuff is tested before the buff-category range, so it is handled this way even if its
      // value lies inside that range.
      if (filterType == FilterType.debuff)
      {
        foreach (TBLogicAgent target in targets)
        {
          if (!target.IsDead() && target.HasDebuff())
            tbLogicAgentList.Add(target);
        }
      }
      else if (filterType > FilterType.none && filterType <= FilterType.cannotReborn)
      {
        // Converts by underlying value, so each filter type in this range must share its number
        // with the matching BuffCategory.
        BuffCategory category = this.ConvertBuffCategory(filterType);
        foreach (TBLogicAgent target in targets)
        {
          if (!target.IsDead() && target.HasBuffCategory(category))
            tbLogicAgentList.Add(target);
        }
      }
      // The trim runs on the list built here, so the caller's targets list is not changed on this
      // path.
      if (num < tbLogicAgentList.Count)
        tbLogicAgentList = this.FilterTargetsWithRandom(tbLogicAgentList, num);
    }
    return tbLogicAgentList;
  }

  /// <summary>
  /// Casts filter types above none and up to cannotReborn straight to BuffCategory by numeric
  /// value. Every other type maps to BuffCategory.NONE.
  /// </summary>
  public BuffCategory ConvertBuffCategory(FilterType filterType)
  {
    BuffCategory buffCategory = BuffCategory.NONE;
    if (filterType > FilterType.none && filterType <= FilterType.cannotReborn)
      buffCategory = (BuffCategory) filterType;
    return buffCategory;
  }
}
