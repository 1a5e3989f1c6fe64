/*
 * Each frame while a skill player is set, applies scale and playerColor to the caster's or the
 * targets' player objects. Transforms and renderer materials are only touched when the value
 * differs from the one applied on the previous frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class TBDPropertyItemPlayer : TBDSkillItemPlayer
{
	public bool isCast;
	public Color playerColor = new Color(1, 1, 1, 1);
	public float scale = 1;
	private Color mLastColor = new Color();
	private float mLastScale = 1;

	public void Update()
	{
		if (skillPlayer_ == null || skillPlayer_.GetCastAgent().GetModel() == null)
		{
			return;
		}

		List<TBDViewAgent> agents = new List<TBDViewAgent>();
		agents.Add(skillPlayer_.GetCastAgent());
		if (!isCast)
		{
			agents = skillPlayer_.GetTargetAgents();
		}

		foreach (var agent in agents)
		{
			var playerTransform = agent.GetPlayerObj().transform;
			if (mLastScale != scale)
			{
				playerTransform.localScale = new Vector3(scale, scale, scale);
			}
			if (playerColor != mLastColor)
			{
				var renders = playerTransform.gameObject.GetComponentsInChildren<Renderer>();
				foreach (var renderer in renders)
				{
					renderer.material.SetColor("_Color", playerColor);
				}
			}
		}
		// These are stored after the loop so that every agent receives the change in the same
		// frame.
		mLastScale = scale;
		mLastColor = playerColor;
	}
}
