/*
 * Animates the move between consecutive fights. On each battle start it scrolls the scene object
 * to that battle's target point, runs the attacking team to its position, then puts both sides in
 * the stand state. Start must run first: it resets the scene and both team anchors to their origin
 * points and registers the start and finish callbacks on the player model. Later battles shift
 * both anchors by the offset the scene moved, so they keep their place relative to the scene. At
 * the end, living attackers play victory before all view agents are hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TBDNormalAttackAnimation : MonoBehaviour {

	public UnityEngine.GameObject attackOriginPos;
	public UnityEngine.GameObject defenceOriginPos;

	public UnityEngine.GameObject attackTargetPos;
	public UnityEngine.GameObject defenceTargetPos;

	public UnityEngine.GameObject []sceneTargetPos;
	public UnityEngine.GameObject sceneOrignPos;


	public UnityEngine.GameObject sceneObj;
	public float mRunTime = 3.0f;
	public float victorytime = 3.0f;

	private TBDPlayerModel model;
	private int mBattleIndex = -1;

	private Vector3 mSceneMoveVector;
	protected bool mMoveEnd;
	protected Vector3 mDefendTargetPos;

	// Use this for initialization
	void Start () {
		sceneObj.transform.position = sceneOrignPos.transform.position;
		model = TBViewBattleData.GetInstance().playerModel;
		model.AddStartBattleDel(StartBattleAnimationImpl, false);
		model.AddFinishGameDel(OnAllBattleEnd, true, 0);
		SetStartPos(true);
		SetStartPos(false);
		// Cached defend position, and each later battle adds the scene offset to it instead of
		// reading the anchor.
		mDefendTargetPos = GetAnchorObj (false).transform.position;
	}

	private IEnumerator StartBattleAnimationImpl(int i) {

		mBattleIndex = i;
		SetAttackActive(true);
		mMoveEnd = false;
		// The offset is measured before the tween starts, from the scene's current position to
		// this battle's target, and sceneTargetPos needs an entry for every battle index.
		mSceneMoveVector =  sceneTargetPos[mBattleIndex].transform.position -sceneObj.transform.position;
		MoveTo(sceneObj, sceneTargetPos[mBattleIndex].transform.position, mRunTime);

		MoveViewAgent(true);
		// Waits the full run time so the stand state is set as the tweens arrive.
		yield return new WaitForSeconds( mRunTime);
		SetViewAgentStandState(true);
		SetDefendsActive(true);

			// Defenders are placed instantly rather than tweened, after the defend anchor is
			// shown.
			MoveViewAgent(false);
			SetViewAgentStandState(false);
		yield break;
	}

	private IEnumerator OnAllBattleEnd() {

		if(TriggleVictory()) {
			// The victory wait only happens when at least one attacker is alive.
			yield return new WaitForSeconds( victorytime);
		}
		TBDPlayerModel.GetInstance().SetAllViewAgentVisiable(false);
		yield return 0;
	}

	private void MoveViewAgent(bool isAttack) {
		if (isAttack) {
			SetViewAgentRunState (isAttack);
		}
		UnityEngine.GameObject anchorObj = GetAnchorObj(isAttack);
		UnityEngine.Vector3 targetPosObj = GetTargetPosObj(isAttack).transform.position;
		// Battle 0 uses the fixed target point, and from battle 1 on, targets are offsets from
		// current positions. With a scene offset of (10,0,0), an attack anchor at (2,0,0) tweens
		// to (12,0,0), and the defend position advances by (10,0,0).
		if(mBattleIndex >= 1 ) {
			targetPosObj = mSceneMoveVector + anchorObj.transform.position;
			if( !isAttack ) {
				mDefendTargetPos += mSceneMoveVector;
				targetPosObj = mDefendTargetPos;
				anchorObj.transform.position = targetPosObj+Vector3.zero;
			}
		}

		// Only attackers are tweened, while the defend anchor was moved above or stays at its
		// origin for battle 0.
		if (isAttack) {
			MoveTo(anchorObj, targetPosObj, mRunTime);
		}
	}

	private void MoveTo(UnityEngine.GameObject target, Vector3 targetPos, float time) {
		// Linear easing keeps the anchor speed matched to the scene tween of the same duration.
		iTween.MoveTo (target, iTween.Hash ("position", targetPos, "time", time, "easetype", "linear"));
	}

	private void SetStartPos(bool isAttack) {
		GameObject anchorObj = GetAnchorObj(isAttack);
		anchorObj.transform.position = GetOriginPosObj(isAttack).transform.position;
	}

	private GameObject GetTargetPosObj(bool isAttack) {
		return isAttack ? attackTargetPos : defenceTargetPos;
	}

	private GameObject GetOriginPosObj(bool isAttack) {
		return isAttack ? attackOriginPos : defenceOriginPos;
	}

	private GameObject GetAnchorObj(bool isAttack) {
		return isAttack ? TBViewBattleData.GetInstance().attackAnchor : TBViewBattleData.GetInstance().defendAnchor;
	}

	
	private void SetViewAgentRunState(bool isAttack) {
		SetViewAgentAnimationState(isAttack, TBBattleAnimTrigger.run.ToString());
	}
	
	private void SetViewAgentStandState(bool isAttack) {
		SetViewAgentAnimationState(isAttack, TBBattleAnimTrigger.stand.ToString());
	}
	
	private void SetViewAgentAnimationState(bool isAttack, string animationName) {
		List<TBDViewAgent> viewAgentList = model.GetAllViewAgent(isAttack);
		foreach(TBDViewAgent viewAgent in viewAgentList) {
			// Dead agents are hidden instead of animated.
			if(viewAgent.GetAgentInfo().IsDead()) {
				viewAgent.gameObject.SetActive(false);
				continue;
			}
			viewAgent.GetAnimAgent().Triggle(animationName);
		}
	}

	protected void SetDefendsActive(bool active) {
		GetAnchorObj(false).SetActive(active);
	}

	protected void SetAttackActive(bool active) {
		GetAnchorObj(true).SetActive(active);
	}

	protected bool TriggleVictory() {
		bool v = false;
		List<TBDViewAgent> viewAgentList = model.GetAllViewAgent(true);
		foreach(TBDViewAgent viewAgent in viewAgentList) {
			if(viewAgent.GetAgentInfo().IsDead()) {
				continue;
			}

			// Each living attacker's bar is hidden before its victory trigger.
			viewAgent.barObj.SetActive(false);
			viewAgent.GetAnimAgent().Triggle(TBBattleAnimTrigger.victory.ToString());
			v = true;
		}
		return v;
	}

}
