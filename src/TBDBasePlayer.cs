/*
 * Plays battle events as on-screen effects, one at a time, as a coroutine chain run on the player
 * model. DoReceiveImpl picks a handler through SelectEventHandle and waits for the returned skill
 * player when one is needed. It then starts itself again on the next queued event, or drains the
 * pending drop events once the queue is empty. Listeners added in the constructor feed two side
 * paths: suit model swaps recorded by suit and embodiment events, and delayed death skills whose
 * completion is counted in waitSkillPlayerCount. OnDestory must be called to remove those
 * listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Base;

public class TBDBasePlayer
{
	/// <summary>
	/// Events waiting to play; each finished DoReceiveImpl dequeues one and starts a fresh
	/// coroutine for it.
	/// </summary>
	protected Queue<TBSkillEvent> eventQueue_ = new Queue<TBSkillEvent> ();
	protected bool isEffectPause_ = false;
	protected TBDPlayerModel model_;
	/// <summary>
	/// Death-skill players started by OnUnderattack that have not yet reported completion;
	/// DoReceiveImpl will not move on while this is above zero.
	/// </summary>
	protected int waitSkillPlayerCount = 0;
	protected bool mIsNeedWait = false;
	protected Queue<TBSkillEvent> dropEvents = new Queue<TBSkillEvent> ();
	protected Dictionary<int,TBSkillEvent> deadSkillEvents = new Dictionary<int, TBSkillEvent>();
	/// <summary>
	/// Model id recorded by suit and embodiment events for the next change_model_for_suit
	/// notification; -1 means it was already used. It starts at 1, so a notification before any
	/// such event swaps to model 1.
	/// </summary>
	protected int mSuitModelId = 1;

	public TBDBasePlayer (TBDPlayerModel model)
	{
		model_ = model;
		EventNotificationCenter.GetInstance ().AddListener<TBSkillEvent,TBEventInfo> ("SKILL_CAST_UI_EVENT", OnUnderattack);
		EventNotificationCenter.GetInstance ().AddListener<TBSkillEvent> ("change_model_for_suit", OnSuitModelChange);
	}

	protected virtual IEnumerator DoReceiveImpl (TBSkillEvent tbEvent)
	{

		mIsNeedWait = false;
		TBDSkillPlayer skillPlayer = null;
		EventNotificationCenter.GetInstance ().Broadcast ("PLAYING_EFFECT_EVENT", tbEvent, false);
		// Demo events play even during a guide; every other event yields frame by frame until the
		// guide ends.
		if (tbEvent.GetType () != TBEventType.demo && Base.GuideDataManager.GetInstance () != null){
			while(Base.GuideDataManager.GetInstance ().IsGuiding()){
				yield return 1;
			}
		}
		// A handler may throw after SelectEventHandle has already set mIsNeedWait, so the catch
		// clears it to skip the wait and let the chain continue.
		try {
			skillPlayer = SelectEventHandle (tbEvent);
		} catch (Exception exception) {
			Debug.Log ("[911] select Skill player error protection " + exception);
			if (skillPlayer != null && skillPlayer.gameObject != null) {
				UnityEngine.GameObject.Destroy (skillPlayer.gameObject);
			}
			skillPlayer = null;
			mIsNeedWait = false;
		}
		if (mIsNeedWait) {
			isEffectPause_ = true;
			while(!skillPlayer.IsFinish() || waitSkillPlayerCount > 0){
				yield return 1;
			}
			// If the next queued event has the same caster, the wait extends to the whole
			// animation (IsAllFinish), so that caster does not start mid-animation; a different
			// caster may begin as soon as IsFinish is true.
			if(eventQueue_.Count > 0 && !skillPlayer.IsAllFinish()){
				TBSkillEvent nextTestEvent = eventQueue_.Peek();
				if(nextTestEvent.GetCastId() == skillPlayer.GetCastId()){
					while(!skillPlayer.IsAllFinish()){
						yield return 1;
					}
				}
			}
			TBBattleContext.GetInstance().ResetSkillSpeedRate();
			isEffectPause_ = false;
			
		}
		EventNotificationCenter.GetInstance ().Broadcast ("PLAYING_EFFECT_EVENT", tbEvent, true);
		if (eventQueue_.Count > 0) {
			TBSkillEvent nextEvent = eventQueue_.Dequeue ();

			model_.StartCoroutine (DoReceiveImpl (nextEvent));
		} else if(dropEvents.Count > 0){
			HandlerDropEvent();
		}
	}
	
	/// <summary>
	/// Dispatches by event type to the caster's or target's view agent. Only skill, suitSkill,
	/// demo, buffPlay, postDefend and embodiment can return a skill player; the other cases act at
	/// once and leave mIsNeedWait false.
	/// </summary>
	protected TBDSkillPlayer SelectEventHandle (TBSkillEvent tbEvent)
	{
		TBEventType eventType = tbEvent.GetType ();
		TBDSkillPlayer skillPlayer = null;
		switch (eventType) {
		case TBEventType.skill:
			skillPlayer = model_.GetViewAgent (tbEvent.GetCastId ()).DoAttack (tbEvent);
			mIsNeedWait = true;
			break;
		 case TBEventType.suitSkill :
			PlaySuitSkill(tbEvent);
			TBDViewAgent suitAttackAgent = model_.GetViewAgent (tbEvent.GetCastId ());
			AgentProxy suitAgentProxy = suitAttackAgent.GetAgentProxy();
			mSuitModelId  = suitAgentProxy.GetModelId();
			skillPlayer = suitAttackAgent.DoSuitSkill(tbEvent);
				mIsNeedWait = true;
				break;
		case TBEventType.demo:
			skillPlayer = model_.GetViewAgent (tbEvent.GetCastId ()).DoDemo (tbEvent);
			mIsNeedWait = skillPlayer != null;
			break;
		case TBEventType.buffPlay :
		case TBEventType.postDefend:
			skillPlayer = model_.GetViewAgent (tbEvent.GetTarget ()).DoBuffPlay (tbEvent);
			mIsNeedWait = skillPlayer != null;
			break;
		case TBEventType.buffMount:
		case TBEventType.buffUnmount:
		case TBEventType.buffUpdate:
			model_.GetViewAgent (tbEvent.GetTarget ()).DoBuffMount (tbEvent);
			EventNotificationCenter.GetInstance ().Broadcast<TBSkillEvent, TBDViewAgent> ("BUFF_MOUNT_EVENT", tbEvent, model_.GetViewAgent(tbEvent.GetCastId()));
			break;
		case TBEventType.buffImmune:
			model_.GetViewAgent (tbEvent.GetTarget ()).DoBuffMount (tbEvent);
			EventNotificationCenter.GetInstance().Broadcast<TBSkillEvent> ("BUFF_IMMUNE_EVENT", tbEvent);
			break;
		case TBEventType.haloMount:
		case TBEventType.haloUnmount:
			bool teamMate = tbEvent.IsTeamMate ();
			List<TBDViewAgent> agentVec = model_.GetAllViewAgent (teamMate);
			foreach (TBDViewAgent viewAgent in agentVec) {
				viewAgent.DoBuffMount (tbEvent);
			}
			break;
		case TBEventType.die:
			TBDViewAgent dieAgent = model_.GetViewAgent (tbEvent.GetTarget ());
			dieAgent.DoDie (tbEvent);
			EventNotificationCenter.GetInstance ().Broadcast ("battle_agent_dead", dieAgent);
			break;
		case TBEventType.speical:
			model_.GetViewAgent (tbEvent.GetTarget ()).DoSpeicalBuffMount (tbEvent);
			break;
		case TBEventType.embodiment :
			PlaySuitSkill(tbEvent);
			TBDViewAgent transformAgent = model_.GetViewAgent (tbEvent.GetCastId ());
			AgentProxy transformAgentProxy = transformAgent.GetAgentProxy();
			mSuitModelId  = transformAgentProxy.GetModelId();
			skillPlayer = transformAgent.DoDemo (tbEvent);
			mIsNeedWait = skillPlayer != null;
			break;
		default:
			break;
		}
		return skillPlayer;
	}

	/// <summary>
	/// Swaps the caster's model to the recorded suit model, then marks the id used with -1, so
	/// later notifications do nothing until another suit or embodiment event records a new id.
	/// </summary>
	private void OnSuitModelChange(TBSkillEvent tbEvent)
	{
		if (mSuitModelId < 0)
		{
			return;
		}
		TBDViewAgent attackAgent = TBDPlayerModel.GetInstance().GetViewAgent(tbEvent.GetCastId());
		attackAgent.ChangePlayerObj(mSuitModelId);
		mSuitModelId = -1;

	}
	
	public virtual void OnDestory ()
	{
		EventNotificationCenter.GetInstance ().RemoveListener<TBSkillEvent,TBEventInfo> ("SKILL_CAST_UI_EVENT", OnUnderattack);
		EventNotificationCenter.GetInstance ().RemoveListener<TBSkillEvent> ("change_model_for_suit", OnSuitModelChange);
	}

	protected virtual void PlaySuitSkill(TBSkillEvent skillEvent)
	{

	}

	/// <summary>
	/// Drains every pending drop event. The event id is the drop id; when no drop has that id and
	/// the event is the last kill, the drop stored under -1 is used instead. The result, possibly
	/// null, goes to the caster's view agent.
	/// </summary>
	protected void HandlerDropEvent(){
		BattleDropManager dropManager = TBBattleContext.GetInstance ().GetDropManager ();
		while (dropEvents.Count > 0) {
			TBSkillEvent skillEvent = dropEvents.Dequeue ();
			int agentId = skillEvent.GetCastId ();
			int dropId = skillEvent.GetEventId ();
			BattleDrop battleDrop  = dropManager.GetBattleDrop (dropId);
			if (battleDrop == null && skillEvent.IsLastKill ()) {
				battleDrop = dropManager.GetBattleDrop (-1);
			}
			TBDViewAgent viewAgent = model_.GetViewAgent (agentId);
			viewAgent.HandlerDropEvent(battleDrop);
	}
}

	/// <summary>
	/// On the final hit against a target with a pending death skill, plays that skill once the
	/// shown hp plus the hit's hp change is zero or less. Example: view hp 30 and hp -50 give -20,
	/// so the skill plays and the entry is removed; with hp -20 the sum is 10 and the entry stays.
	/// </summary>
	protected void OnUnderattack(TBSkillEvent skillEvent, TBEventInfo eventInfo){
		if(eventInfo.isFinal && deadSkillEvents.ContainsKey(eventInfo.target)){
			TBDViewAgent viewAgent = model_.GetViewAgent(eventInfo.target);
			if(viewAgent == null){
				return;
			}
			if(viewAgent.GetCurrentViewHp() + eventInfo.hp > 0){
				return;
			}
			TBSkillEvent deadSkillEvent = deadSkillEvents[eventInfo.target];
			deadSkillEvents.Remove(eventInfo.target);
			TBDSkillPlayer skillPlayer = viewAgent.DoAttack(deadSkillEvent);
			// The callback lowers waitSkillPlayerCount again, releasing DoReceiveImpl's wait.
			skillPlayer.AddCompleteCallBack(SkillPlayerComplete);
			waitSkillPlayerCount ++;
		}
	}

	protected void SkillPlayerComplete(TBSkillEvent skillEvent){
		waitSkillPlayerCount --;
	}
}
