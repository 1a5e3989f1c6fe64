/*
 * Contract for any object that takes a TBSkillEvent through DoReceive.
 */
using UnityEngine;

public interface ITBEventReceiver
{
	void DoReceive(TBSkillEvent drEvent);
}
