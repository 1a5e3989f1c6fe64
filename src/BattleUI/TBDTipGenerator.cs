/*
 * Shows floating battle text above one battle agent: heal and damage numbers, skill names, dodge,
 * crit, block and immune tips, and buff tips. The constructor instantiates the tip prefab under
 * TipGenerator and finds the tip templates. It subscribes to event-center events; artifact agents
 * get only the skill-cast event. It also starts a coroutine that calls SendTip every frame. GenTip
 * shows an hp change at once or queues it when delayHp is set, and SendTip releases the queue one
 * value per intervalTime. Every tip is made with TipController.Create plus a style index.
 * OnDestroy must be called to remove the listeners the constructor added.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace BattleUI
{
	public class TBDTipGenerator
	{
		public TBDViewAgent agent;
		public GameObject preTip;
		public GameObject preSkillTip;
		public GameObject preHurtTip;
        public GameObject preComboTip;
        public GameObject tipGeneratorObj;
		/// <summary>
		/// Minimum seconds between two queued hp numbers shown by SendTip.
		/// </summary>
		public float intervalTime = 0.3f;
		protected float flowTime;
		protected bool isPause;
		protected LSharpBehavior mBehaviour;    
        /// <summary>
        /// Set by the latest hit on this agent in GenTip and also read by SendTip, so queued
        /// numbers use the flag of the most recent event rather than the event they came from.
        /// </summary>
        private bool isRefrain_ = false;
		
		public TBDTipGenerator (LSharpBehavior behaviour)
		{
			// Order matters, because GenHurtSkillTip indexes this array by hurtType. 0 is set for
			// dodge and 1 for crit. 2 is set for block hurt, 3 by GenBuffImmuneTip, and 4 for
			// immune, with the immune count appended.
			tipKeys = new string[]{LanguageManager.GetInstance().GetText("battle_dodge_tip"),
				LanguageManager.GetInstance().GetText("battle_crit_tip"),
                LanguageManager.GetInstance().GetText("battle_hurt_dodge_tip"),
				LanguageManager.GetInstance().GetText("battle_immunity_tip"),
				LanguageManager.GetInstance().GetText("battle_hurt_immune_tip")};
            hpQueue = new Queue<int>();
            kindIds = new List<int>();
            castAgentIds = new List<int>();
            mBehaviour = behaviour;
            GameObject battleTips = AssetBundleLoad.Instance.CreateGameObject("BattleTipGenerator");
            tipGeneratorObj = mBehaviour.GetCtrl("TipGenerator");
            NGUIUtility.SetParent(battleTips, tipGeneratorObj);
            mBehaviour.RecordUI(mBehaviour.transform, false);
            preTip = mBehaviour.GetCtrl("tip");

            preSkillTip = mBehaviour.GetCtrl("skill_tip");
            preHurtTip = mBehaviour.GetCtrl("hurt_skill_tip");

			agent = mBehaviour.gameObject.GetComponent<TBDViewAgent>();
			// The templates stay hidden; TipController.Create activates each copy it makes.
			preTip.SetActive(false);
			preSkillTip.SetActive(false);
			EventNotificationCenter.GetInstance().AddListener<TBSkillEvent>("CAST_SKILL_EVENT", GenSkillTip);
			// OnDestroy repeats this check to remove the same listeners, so IsArtifact must give
			// the same answer at both times.
			if (!agent.IsArtifact()) {
				EventNotificationCenter.GetInstance().AddListener<TBSkillEvent, TBEventInfo>("SKILL_CAST_UI_EVENT", GenTip);
				EventNotificationCenter.GetInstance().AddListener<TBSkillEvent>("HURT_SKILL_EVENT", GenHurtSkillTip);
				EventNotificationCenter.GetInstance().AddListener<TBSkillEvent>("BUFF_IMMUNE_EVENT", GenBuffImmuneTip);
				EventNotificationCenter.GetInstance().AddListener<int, int, TBDViewAgent>("BUFF_KIND_BATTLE_EVENT", GenBuffKindTip);
			}
            BJUtility.ChangeLayer(tipGeneratorObj, "MapUI", true);
			// Runs for the life of mBehaviour and calls SendTip once per frame.
			mBehaviour.StartCoroutine(RefreshTimeShow());
		}
		protected string[] tipKeys;
		protected Queue<int> hpQueue;
        private List<int> kindIds;
        private List<int> castAgentIds;
		public void OnDestroy()
		{
			EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent>("CAST_SKILL_EVENT", GenSkillTip);
			if (!agent.IsArtifact()) {
				EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent, TBEventInfo>("SKILL_CAST_UI_EVENT", GenTip);
				EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent>("HURT_SKILL_EVENT", GenHurtSkillTip);
				EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent>("BUFF_IMMUNE_EVENT", GenBuffImmuneTip);
				EventNotificationCenter.GetInstance().RemoveListener<int, int, TBDViewAgent>("BUFF_KIND_BATTLE_EVENT", GenBuffKindTip);
			}
		}

        private void ChangeLayer(bool isRecovery)
        {
            // 如果不是恢复设置，那么就要调整更深的层级来覆盖血条等
            if (!isRecovery)
            {
                BJUtility.ChangeLayer(tipGeneratorObj, "BattleEffectUI", true);
            }
            else
            {
                BJUtility.ChangeLayer(tipGeneratorObj, "BattleUI", true);
            }
        }
		
		public void GenTip(TBSkillEvent skillEvent, TBEventInfo eventInfo)
		{
			if (agent.GetAgentProxy() == null) {
				return;
			}
			// A zero-hp event with noTipWhenZero, dodge or immune returns here, unless this agent
			// is the target of an absorb. A zero-hp event without those flags goes on and shows
			// "0" with style 0.
			if (eventInfo.hp == 0) {
				if (eventInfo.noTipWhenZero
				    || skillEvent.IsDodge() || skillEvent.IsImmune()) {
                    if (agent.GetId() == eventInfo.target)
                    {
                        if (skillEvent.IsAbsorb())
                        {
                            string absorbTipStr = LanguageManager.GetInstance().GetText("battle_absorb_tip");
                            TipController absorbTip = TipController.Create(tipGeneratorObj, preHurtTip, absorbTipStr);
                            absorbTip.SetLabStyleIndex(4);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
			        {
				        return;
                    }
                }
			}
			// Only the target of the event shows an hp number; the caster and other agents ignore
			// it.
			if (agent.GetId() == eventInfo.target) {
                if (skillEvent.IsAbsorb())
                {
                    string absorbTipStr = LanguageManager.GetInstance().GetText("battle_absorb_tip");
                    TipController absorbTip = TipController.Create(tipGeneratorObj, preHurtTip, absorbTipStr);
                    absorbTip.SetLabStyleIndex(4);
                }

                // A nature hurt type of 1 marks the hit as refrain; for a negative hp this selects
                // style 2 and the refrain label.
                this.isRefrain_ = skillEvent.GetNatureHurtType() == 1 ? true : false;
				if (!skillEvent.IsRevive()) {
					if (eventInfo.delayHp) {
						hpQueue.Enqueue(eventInfo.hp);
					} else {
                        bool isFrain = false;
						int hp= eventInfo.hp;
						// Example: hp 120 gives "+120" with style 1. hp -80 gives "-80" with style
						// 0, or style 2 with the refrain label when isRefrain_ is set.
						string newText = hp > 0 ? "+" + hp.ToString() : hp.ToString();                    
						int index = hp > 0 ? 1 : 0;
                        if (this.isRefrain_)
                        {
                            if (hp < 0)
                            {
                                index = 2;
                                isFrain = true;
                            }
                        }
                        // Uses the combo template when one is assigned, otherwise the plain tip
                        // template.
                        TipController tip = TipController.Create(tipGeneratorObj, preComboTip == null ? preTip : preComboTip, newText, isFrain);
						tip.SetLabStyleIndex(index);
					}
				}
			}
		}
		
		public void GenSkillTip(TBSkillEvent skillEvent)
		{
			if (agent.GetAgentProxy() == null || preSkillTip == null) {
				return;
			}
			string skillName = skillEvent.GetSkillName();
			// The skill name is shown only above the caster, and only when the name is non-empty.
			if (!string.IsNullOrEmpty(skillName) && agent.GetId() == skillEvent.GetCastId()) {
				TipController tip = TipController.Create(tipGeneratorObj, preSkillTip, skillName);                
			}
        }
		
		public void GenHurtSkillTip(TBSkillEvent skillEvent)
		{
			// -1 means no tip; the int overload ignores any value outside tipKeys.
			int hurtType = -1;
			if (skillEvent != null && agent.GetAgentProxy() != null) {
                if (skillEvent.IsImmune())
                {
                    if (skillEvent.GetTarget() == agent.GetId())
                    {
                        hurtType = 4;
                    }
                }
                else if (skillEvent.IsDodge()) {
					if (skillEvent.GetTarget() == agent.GetId()) {
						hurtType = 0;
					}
				} else {
					// When a hit is both crit and blocked, block (2) wins because it is checked
					// last.
					if (skillEvent.IsCrit() && skillEvent.GetTarget() == agent.GetId()) {
						hurtType = 1;
					}
					if (skillEvent.IsBlockHurt() && skillEvent.GetTarget() == agent.GetId()) {
						hurtType = 2;
					}
				}
				// Called even when this agent is not the target; hurtType then stays -1 and
				// nothing is shown.
				GenHurtSkillTip(hurtType, skillEvent);
			}
		}
		
		private IEnumerator DelayTimeShow(int hurtType, TBSkillEvent skillEvent)
		{
			yield return new WaitForSeconds(0.5f);
			GenHurtSkillTip(hurtType, skillEvent);
		}
		
		public void GenBuffImmuneTip(TBSkillEvent skillEvent)
		{
			int hurtType = -1;
			if (skillEvent != null && agent.GetAgentProxy() != null) {
                if (skillEvent.GetTarget() == agent.GetId())
                {
                    hurtType = 3;
                }
				// The immune tip is suppressed once the agent's displayed hp is 0 or below.
				if (agent.GetCurrentViewHp() > 0) {
					GenHurtSkillTip(hurtType, skillEvent);
				}
			}
		}
		
		public void GenBuffKindTip(int kindId, int castAgentId, TBDViewAgent castAgent)
		{
			// Artifact casts of kinds 110, 120, 130 and 140 are collected until their count
			// reaches the artifact's start skill count. Example: with a count of 3, the first two
			// calls return at the check below and the third shows the collected tips. The artifact
			// object is then hidden and the lists are cleared. Each generator keeps its own lists.
			if (castAgent != null && castAgent.IsArtifact()) {
				if (kindId == 110 || kindId == 120 || kindId == 130 || kindId == 140) {
					kindIds.Add(kindId);
					castAgentIds.Add(castAgentId);
					if (castAgent.GetArtifactInfo().GetStartSkillCount() > kindIds.Count) {
						return;
					}
					for (int i = 0; i < kindIds.Count; i++) {
						if (agent.GetId() == castAgentIds[i]) {
							// The localization key is "battle_buff_" plus the kind id, e.g. kind
							// 120 gives "battle_buff_120".
							string tipString = LanguageManager.GetInstance().GetText("battle_buff_" + kindIds[i]);
							TipController tip = TipController.Create(tipGeneratorObj, preHurtTip, tipString);
							tip.SetLabStyleIndex(4);
						}
					}
					castAgent.gameObject.SetActive(false);
					kindIds.Clear();
					castAgentIds.Clear();
				} else if (agent.GetId() == castAgentId) {
					string tipString = LanguageManager.GetInstance().GetText("battle_buff_" + kindId);
					TipController tip = TipController.Create(tipGeneratorObj, preHurtTip, tipString);
					tip.SetLabStyleIndex(4);
				}
			} else if (agent.GetId() == castAgentId) {
				string tipString = LanguageManager.GetInstance().GetText("battle_buff_" + kindId);
				TipController tip = TipController.Create(tipGeneratorObj, preHurtTip, tipString);
				tip.SetLabStyleIndex(4);
			}
		}
		
		private IEnumerator RefreshTimeShow()
		{
			while(true) {
				SendTip();
				yield return null;
			}
		}
		
		/// <summary>
		/// After a queued value is shown, isPause makes later frames add deltaTime until flowTime
		/// reaches intervalTime. The frame that resets the pause also shows the next value. With
		/// interval 0.3 at 60 fps, queued values appear about 18 frames apart.
		/// </summary>
		protected void SendTip()
		{
			if (isPause) {
				if (flowTime < intervalTime) {
					flowTime += Time.deltaTime;
					return;
				} else {
					flowTime = 0.0f;
					isPause = false;
				}
			}
			if (hpQueue.Count > 0) {
                bool isFrain = false;
				isPause = true;
				int hp = hpQueue.Dequeue();
				string newText = hp > 0 ? "+" + hp : hp.ToString();
				int index = hp > 0 ? 1 : 0;
                if (this.isRefrain_)
                {
                    if (hp < 0)
                    {
                        index = 2;
                        isFrain = true;
                    }
                }
                // Queued values always use preTip, even when GenTip would use preComboTip.
                TipController tip = TipController.Create(tipGeneratorObj, preTip, newText, isFrain);
				tip.SetLabStyleIndex(index);
			}
		}
		
		public void GenHurtSkillTip(int hurtType, TBSkillEvent skillEvent)
		{
			// The range check drops -1 and any unknown type. Crit (1) gets style 3, which also
			// raises the label 40 units; every other type gets style 4.
			if (hurtType >= 0 && hurtType < tipKeys.Length) {
				string tipString = tipKeys[hurtType];
				if (hurtType == 4) {
					tipString += skillEvent.GetImmuneNum();
				}
				TipController tip = TipController.Create(tipGeneratorObj, preHurtTip, tipString);
				tip.SetLabStyleIndex(hurtType == 1 ? 3 : 4);
			}
		}
	}
}
