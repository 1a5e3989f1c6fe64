/*
 * Base component for one timed step: Execute runs the overridable ExecuteImpl as a nested
 * coroutine and keeps isFinish_ false meanwhile, so callers can poll IsFinish. ExecuteWhenEnable
 * defers the run to OnEnable, because Unity cannot start a coroutine on an inactive object. By
 * default a step just waits finishTime seconds.
 */
using UnityEngine;
using System.Collections;

public class TBDSkillItemPlayer : MonoBehaviour
{
	public float finishTime;

	protected TBDSkillPlayer skillPlayer_;
	protected bool executeWhenEnable_;
	protected bool isFinish_ = true;

	void OnEnable()
	{
		if (executeWhenEnable_)
		{
			executeWhenEnable_ = false;
			StartCoroutine(Execute(skillPlayer_));
		}
	}

	public virtual void ExecuteWhenEnable(TBDSkillPlayer skillPlayer)
	{
		skillPlayer_ = skillPlayer;
		executeWhenEnable_ = true;
	}

	public IEnumerator Execute(TBDSkillPlayer skillPlayer)
	{
		skillPlayer_ = skillPlayer;
		isFinish_ = false;
		yield return StartCoroutine(ExecuteImpl(skillPlayer));
		isFinish_ = true;
	}

	public virtual IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		yield return new WaitForSeconds(finishTime);
	}

	public bool IsFinish()
	{
		return isFinish_;
	}
}
