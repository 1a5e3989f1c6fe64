/*
 * Names the event broadcast when a dragged unit's placement permission changes.
 */
using UnityEngine;

public class UnitEvent
{
	public const string JUDGE_UNIT_PUT = "judge_unit_put";
}
