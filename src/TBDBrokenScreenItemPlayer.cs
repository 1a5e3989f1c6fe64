/*
 * Asks the widget factory to make a broken-screen panel named after the effect object, then waits
 * one frame.
 */
using System.Collections;
using UnityEngine;

public class TBDBrokenScreenItemPlayer : TBDSkillItemPlayer
{
	public GameObject _effect;
	
	public TBDBrokenScreenItemPlayer()
	{
	}
	
	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		BasicWidgetFactory.GetInstance().CreateBattleBrokenScreenPanel(_effect.name);
		yield return 0;
	}
}
