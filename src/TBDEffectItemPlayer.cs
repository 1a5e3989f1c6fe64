/*
 * Spawns the preEffect prefab for a skill in one of two ways: a single copy at the team anchor,
 * offset back along the first agent's forward direction, or a copy under each agent's mount object
 * named mountKey. Each copy gets EffectDelayActive and TBLayerChangeProp components and the skill
 * player's layer, and the coroutine then waits finishTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TBDEffectItemPlayer : TBDSkillItemPlayer
{
	public string mountKey;
	public float disWhenCenter = 0;
	public GameObject preEffect;
	public bool isInside;
	public bool isCast = true;

	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		// SetLayer reads skillPlayer_, so it has to be stored before any effect is spawned.
		skillPlayer_ = skillPlayer;
		List<TBDViewAgent> agents = new List<TBDViewAgent>();
		agents.Add(skillPlayer.GetCastAgent());
		// The caster is the only agent when isCast is true; otherwise the list is replaced by the
		// skill's targets.
		if (!isCast)
		{
			agents = skillPlayer.GetTargetAgents();
		}

		if (isInside)
		{
			GameObject teamObj = TBViewBattleData.GetInstance().GetTeamAnchorForEffect(agents[0].IsAttack());
			var effectObj = NGUITools.AddChild(teamObj, preEffect);
			effectObj.SetActive(true);
			effectObj.AddComponent<EffectDelayActive>();

			// disWhenCenter moves the effect against the first agent's forward direction; 0 leaves
			// it at the anchor.
			Vector3 pos = teamObj.transform.position - agents[0].GetForward(true) * disWhenCenter;
			effectObj.transform.position = pos;
			SetLayer(effectObj);
			MountAnimProp(effectObj, skillPlayer);
		}
		else
		{
			foreach (var agent in agents)
			{
				var mountObj = agent.GetMountEffectObj(mountKey);

				if (mountObj == null)
				{
					BJDebug.LogCR("mount obj is null could not find " + mountKey);
					continue;
				}

				if (preEffect != null)
				{
					var effectObj = NGUITools.AddChild(mountObj, preEffect);
					effectObj.SetActive(true);
					effectObj.AddComponent<EffectDelayActive>();
					SetLayer(effectObj);

					MountAnimProp(effectObj, skillPlayer);
				}
			}
		}
		yield return new WaitForSeconds(finishTime);
	}

	private void SetLayer(GameObject effectObj)
	{
		int curLayer = skillPlayer_.GetLayer();
		effectObj.layer = curLayer;
		NGUITools.SetChildLayer(effectObj.transform, curLayer);
	}

	protected void MountAnimProp(GameObject effectObj, TBDSkillPlayer skillPlayer)
	{
		effectObj.AddComponent<TBLayerChangeProp>();
	}
}
