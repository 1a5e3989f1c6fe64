/*
 * Fires bullets for a skill and then waits finishTime, which is also each bullet's flight time. In
 * inside mode, one bullet flies from the caster's mount to a team anchor. Otherwise each target
 * gets a bullet, flying from the caster to the target, or from the target's mount back to the
 * caster when reversed. An optional layer name then moves each bullet's objects to that layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TBDBulletItemPlayer : TBDSkillItemPlayer 
{
	public Vector3 offset = new Vector3(0, 0, 0);
	public bool isReconvert;
	public bool isInSide;
	public string effectMountID;
	public GameObject preBullet;
	public string layer;
	
	public TBDBulletItemPlayer()
	{
	}
	
	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		this.skillPlayer_ = skillPlayer;
		TBDViewAgent castAgent = skillPlayer.GetCastAgent();
		GameObject mountObj = castAgent.GetMountEffectObj(effectMountID);
		List<TBDViewAgent> targetAgents = skillPlayer.GetTargetAgents();
		//创建子弹
		if(isInSide)
		{
			// Only the first target's side picks the anchor, so the target list must not be empty.
			GameObject targetObj = TBViewBattleData.GetInstance().GetTeamAnchorForEffect(targetAgents[0].IsAttack());
			Vector3 insidePos = targetObj.transform.position;
			TBDBattleBullet bulletPlayer = TBDBattleBullet.Create(mountObj, offset, finishTime, insidePos, preBullet);
			SetBulletLayer(bulletPlayer);
		}
		else
		{
			TBDViewAgent target = null;
			foreach(TBDViewAgent perTarget in targetAgents)
			{
				// In reverse mode every bullet heads for the caster, starting from the current
				// target's mount.
				if(isReconvert)
				{
					target = castAgent;
					mountObj = perTarget.GetMountEffectObj(effectMountID);
				}
				else
				{
					target = perTarget;
				}
				
				// Passing finishTime as the shot time makes each bullet reach its end as the
				// item's wait ends.
				TBDBattleBullet bulletPlayer = TBDBattleBullet.Create(mountObj, offset, finishTime, target, preBullet);
				
				SetBulletLayer(bulletPlayer);
			}
		}
		
		// Waits as long as the bullets fly.
		yield return new WaitForSeconds(finishTime);
	}
	
	private void SetBulletLayer(TBDBattleBullet battleBullet)
	{
		GameObject bulletObj = battleBullet.gameObject;
		int effLayer = skillPlayer_.GetLayer();
		// The layer changes only when a name is set; otherwise the bullet keeps whatever layer it
		// already has.
		if(!string.IsNullOrEmpty(layer))
		{
			effLayer = LayerMask.NameToLayer(layer);
			NGUITools.SetLayer(bulletObj, effLayer);
		}
	}
}
