/*
 * Groups the callback signatures used by battle model and view code. The ones returning
 * IEnumerator are run as coroutines, so listeners such as OnBattleFinish and OnAllBattleEnd can
 * wait across frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TBDDelegate {

	// 战斗结束回调抽象声明
	public delegate IEnumerator EndBattleDelegate(int battleResult);

	public delegate void ExitBattleSceneDelegate();

	public delegate IEnumerator FinishGameDelegate();

	// 角色死亡回调声明
	public delegate void OnAgentDeadComplete(TBDViewAgent viewAgent);

	public delegate void OnAnimatoinEndCallback();

	// 战斗开始回调抽象声明
	public delegate void OnNextBattleAnimationCallback();

	public delegate void OnSkillEventDel(TBSkillEvent skillEvent);
	
	public delegate void OnSummonCallback(int summonType, int isFree);

	public delegate void ReserveSkillDelegate(int skillIndex, TBSkillStatue status);

	public delegate IEnumerator StartGameDelegate(int battleIndex);

	public delegate void UpdateDelegate();

	public delegate int Condition(object agent, object other);
		
}
