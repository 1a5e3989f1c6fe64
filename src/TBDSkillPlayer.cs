/*
 * Drives one skill cast. Init stores the caster and the event; Play seeds the remaining hp totals
 * from the event and runs the item players one after another; PostPlay then marks the cast
 * finished, fires the complete callbacks and destroys the object. Item players ask it for the
 * caster, targets, points and layer, and deduct hp as hits are shown. While alive it is counted in
 * the player model and forwards extra results from SKILL_CAST_UI_EVENT.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TBDSkillPlayer : MonoBehaviour, ISkillPlayer
{
	public TBDSkillItemPlayer[] skillPlayers = new TBDSkillItemPlayer[0];
	/// <summary>
	/// Holds the player started for attachEvent_; once this player is done, IsFinish waits on it.
	/// </summary>
	public TBDSkillPlayer attachSkillPlayer;

	protected int effectLayer_;
	protected TBDViewAgent cast_;
	protected TBSkillEvent skillEvent_;
	protected TBSkillEvent attachEvent_;

	protected bool isFinish_;
	protected bool isRunBackFinish_;
	/// <summary>
	/// remainHpOffset_ is the part of the event's total hp offset not yet shown; remainHpMap_ keeps
	/// the same amount for each target id.
	/// </summary>
	protected int remainHpOffset_;
	protected Dictionary<int, int> remainHpMap_ = new Dictionary<int, int>();

	protected TBDDelegate.OnSkillEventDel skillPlayerCompleteFunc;
	protected float skillSpeedRate_ = 1f;

	/// <summary>
	/// Extra result keys whose data is passed to the player model when a final hit of this skill is
	/// shown.
	/// </summary>
	protected string[] extraKeys_ = { "hurtConvertCure", "reboundhurt", "vampire", "attachCure" };

	public virtual void Init(TBDViewAgent cast, TBSkillEvent skillEvent)
	{
		cast_ = cast;
		skillEvent_ = skillEvent;
		effectLayer_ = gameObject.layer;

		attachEvent_ = skillEvent_.GetAttachEvent();
	}

	private void Awake()
	{
		// add skillplayer count
		var model = TBDPlayerModel.GetInstance();
		if (model != null)
		{
			model.AddSkillPlayerCount();
		}

		EventNotificationCenter.GetInstance().AddListener<TBSkillEvent, TBEventInfo>("SKILL_CAST_UI_EVENT", OnUnderattack);
	}

	private void OnDestroy()
	{
		var model = TBDPlayerModel.GetInstance();
		if (model != null)
		{
			model.SubSkillPlayerCount();
		}

		EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent, TBEventInfo>("SKILL_CAST_UI_EVENT", OnUnderattack);
	}

	private void OnUnderattack(TBSkillEvent skillEvent, TBEventInfo eventInfo)
	{
		// Hits from other skills are ignored; only events that skillEvent_ lists among its target
		// events are handled.
		if (skillEvent_ == null || !skillEvent_.HasTargetSkillEvent(skillEvent))
		{
			return;
		}
		foreach (var key in extraKeys_)
		{
			if (skillEvent.GetExtra(key) != null)
			{
				var revResult = skillEvent.GetExtra(key);

				var dataModel = TBDPlayerModel.GetInstance();
				// Partial hits are skipped; results are forwarded only for hits marked final.
				if (eventInfo.isFinal && dataModel != null)
				{
					dataModel.DoReceive(revResult);
				}
			}
		}
	}

	public virtual IEnumerator Play()
	{
		// Artifact casts first activate the caster model and wait one second, or zero when the
		// object name contains TBDSkillArtifactStart, then do the same setup as the normal branch.
		if (cast_.IsArtifact())
		{
            float waitTime = 1.0f;
            if (gameObject.name.Contains("TBDSkillArtifactStart"))
            {
                waitTime = 0.0f;
            }
            cast_.GetModel().gameObject.SetActive(true);
            yield return new WaitForSeconds(waitTime);

			isFinish_ = false;
			isRunBackFinish_ = false;
			remainHpOffset_ = skillEvent_.GetHpOffset();
			foreach (var e in skillEvent_.GetTargetDatas())
			{
				remainHpMap_[e.GetTarget()] = e.GetHpOffset();
			}

			// The item sequence runs as its own coroutine, so Play returns without waiting for the
			// skill to end; IsFinish reports when it has.
			StartCoroutine(PlaySkillItemPlayers());
			DoAttachSkillPlayer();
		}
		else
		{
			isFinish_ = false;
			isRunBackFinish_ = false;
			remainHpOffset_ = skillEvent_.GetHpOffset();
			foreach (var e in skillEvent_.GetTargetDatas())
			{
				remainHpMap_[e.GetTarget()] = e.GetHpOffset();
			}

			StartCoroutine(PlaySkillItemPlayers());
			DoAttachSkillPlayer();
			yield return 0;
		}
	}

	private void DelayPlay()
	{
		isFinish_ = false;
		isRunBackFinish_ = false;
		remainHpOffset_ = skillEvent_.GetHpOffset();
		foreach (var e in skillEvent_.GetTargetDatas())
		{
			remainHpMap_[e.GetTarget()] = e.GetHpOffset();
		}

		StartCoroutine(PlaySkillItemPlayers());
		DoAttachSkillPlayer();
	}

	public void CutDownHp(int agentId, int cutdown)
	{
		if (remainHpMap_.ContainsKey(agentId))
		{
			remainHpMap_[agentId] -= cutdown;
		}
	}

	public void CutDownHp(int cutdown)
	{
		remainHpOffset_ -= cutdown;
	}

	public int GetRemainHpOffset(int agentId)
	{
		if (remainHpMap_.ContainsKey(agentId))
		{
			return remainHpMap_[agentId];
		}

		return 0;
	}

	public virtual int GetRemainHpOffset()
	{
		return remainHpOffset_;
	}

	public bool IsFirstChangeHp()
	{
		if (skillEvent_ != null)
		{
			return remainHpOffset_ == skillEvent_.GetHpOffset();
		}

		return true;
	}

	public bool IsFinish()
	{
		// Once this player is done, an attached player must be done as well; before that, the
		// run-back flag set by BattleRunBack already counts as finished.
		if (isFinish_ && attachSkillPlayer != null)
		{
			return attachSkillPlayer.IsFinish();
		}

		return isFinish_ || isRunBackFinish_;
	}

	public bool IsAllFinish()
	{
		return isFinish_;
	}

	public TBDViewAgent GetCastAgent()
	{
		return cast_;
	}

	public int GetCastId()
	{
		if (cast_ != null)
		{
			return cast_.GetId();
		}

		return -9;
	}

	public Vector3 GetTargetPoint(bool isAoe = false, bool isPosition = false)
	{
		// Uses the first target agent. With AOE, whether from the skill or forced by the caller,
		// the point is that agent's team anchor, and isPosition selects the anchor variant for its
		// front flag.
		var agents = GetTargetAgents();
		var agent = agents[0];
		if (skillEvent_.IsAoe() || isAoe)
		{
			GameObject teamAnchor;
			if (isPosition)
			{
				teamAnchor = TBViewBattleData.GetInstance().GetTeamAnchorPosition(agent.IsAttack(), agent.GetIsFront());
			}
			else
			{
				teamAnchor = TBViewBattleData.GetInstance().GetTeamAnchor(agent.IsAttack());
			}

			return teamAnchor.transform.position;
		}

		return agent.GetAttackPoint();
	}

	public Vector3 GetCastPoint(bool isAoe = false)
	{
		var agent = GetCastAgent();
		if (skillEvent_.IsAoe() || isAoe)
		{
			var teamAnchor = TBViewBattleData.GetInstance().GetTeamAnchor(agent.IsAttack());
			return teamAnchor.transform.position;
		}

		return agent.GetAttackPoint();
	}

	public TBDViewAgent GetTargetAgent()
	{
		return GetViewAgent(skillEvent_.GetTarget());
	}

	public TBDViewAgent GetViewAgent(int id)
	{
		return TBViewBattleData.GetInstance().playerModel.GetViewAgent(id);
	}

	public List<TBDViewAgent> GetTargetAgents()
	{
		List<TBDViewAgent> agents = new List<TBDViewAgent>();
		// AOE events include every target id that resolves to a view agent, and single-target
		// events give at most one; ids that do not resolve are dropped, so the list can be empty.
		if (skillEvent_.IsAoe())
		{
			// aoe
			foreach (var tbe in skillEvent_.GetTargetDatas())
			{
				var agent = GetViewAgent(tbe.GetTarget());
				if (agent != null)
				{
					agents.Add(agent);
				}
			}
		}
		else
		{
			// single target
			var agent = GetViewAgent(skillEvent_.GetTarget());
			if (agent != null)
			{
				agents.Add(agent);
			}
		}

		return agents;
	}

	public bool IsMainSkillByName()
	{
		var name = gameObject.name;
		return name.EndsWith("9(Clone)");
	}

	public virtual TBSkillEvent GetSkillEvent()
	{
		return skillEvent_;
	}

	public void SetSkillSpeedRate(float skillSpeedRate)
	{
		this.skillSpeedRate_ = skillSpeedRate;
	}

	public float GetSkillSpeedRate()
	{
		return skillSpeedRate_;
	}

	public void SetLayer(string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		effectLayer_ = layer;
		// Other listeners are told the new layer; an unknown layer name gives -1 from NameToLayer.
		EventNotificationCenter.GetInstance().Broadcast("battle_change_layer", effectLayer_);
	}

	public int GetLayer()
	{
		return effectLayer_;
	}

	public void AddCompleteCallBack(TBDDelegate.OnSkillEventDel complete)
	{
		skillPlayerCompleteFunc += complete;
	}

	protected void BattleRunBack(float time)
	{
		// The time argument is not used; the flag lets IsFinish report done before PostPlay runs.
		isRunBackFinish_ = true;
	}

	protected virtual IEnumerator PostPlay()
	{
		// Subclasses that override PostPlay must set isFinish_ and destroy the object themselves,
		// as the combo player does.
		isFinish_ = true;
		if (skillPlayerCompleteFunc != null)
		{
			skillPlayerCompleteFunc(skillEvent_);
		}
		Destroy(gameObject);
		yield return 0;
	}

	// play item player is a coroutine for play, can not play to PlayerSkillPlayer.
	IEnumerator PlaySkillItemPlayers()
	{
		foreach (var player in skillPlayers)
		{
			// Each item is awaited, so the total duration is the sum of their runs, and PostPlay
			// starts only after the last one.
			yield return StartCoroutine(player.Execute(this));
		}

		yield return StartCoroutine(PostPlay());
	}

	protected void DoAttachSkillPlayer()
	{
		if (attachEvent_ != null)
		{
			// The returned player replaces the field, so IsFinish then tracks the one DoAttack
			// returns.
			attachSkillPlayer = cast_.DoAttack(attachEvent_, attachSkillPlayer);
		}
	}
}
