/*
 * Runs a group of skill item players under one Animation. Awake stops the animation and hides
 * every other item player below it. ExecuteImpl then arms each child, shows the group, plays the
 * animation and listens for the terminal event. It finishes after finishTime in manual mode;
 * otherwise it finishes once the animation has stopped and every active child reports finished, or
 * when the terminal event arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class TBDAnimCombineItemPlayer : TBDSkillItemPlayer
{
	//是否手动控管撤销
	public bool manual;
	
	//是否对所有动画都做了停止警告
	protected bool isTerminal = false;
	
	/// <summary>
	/// Animation on this object; Awake and ExecuteImpl both rely on it being present.
	/// </summary>
	protected Animation mAnim;
	
	public TBDAnimCombineItemPlayer()
	{
	}

	#region unity event

	void Awake()
	{
		mAnim = gameObject.GetComponent<Animation>();
		mAnim.Stop();
		
		// The true argument includes inactive children; this object's own player is skipped so it
		// is not hidden.
		TBDSkillItemPlayer[] itemPlayers = gameObject.GetComponentsInChildren<TBDSkillItemPlayer>(true);
		foreach (TBDSkillItemPlayer itemPlayer in itemPlayers)
		{
			if(itemPlayer == this)
			{
				continue;
			}
			
			itemPlayer.gameObject.SetActive(false);
		}
	}

	#endregion
	
	// Override
	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		BJDebug.Log("the time is start for anim combine " + Time.time);
		// The list includes this object, so ExecuteWhenEnable is called on it too.
		TBDSkillItemPlayer[] childItemPlayers = GetComponentsInChildren<TBDSkillItemPlayer>(true);
		foreach (TBDSkillItemPlayer childItemPlayer in childItemPlayers)
		{
			childItemPlayer.ExecuteWhenEnable(skillPlayer);
		}
		
		// Activation comes after the children are armed, so they are ready when the group shows.
		gameObject.SetActive(true);
		mAnim.Play();
		
		EventNotificationCenter.GetInstance().Broadcast("battle_skill_item_player_start");	
		// The listener stays registered until the coroutine finishes and is removed after the
		// wait.
		EventNotificationCenter.GetInstance().AddListener("battle_skill_terminal", TerminalPlay);
		
		if (manual)
		{
			yield return new WaitForSeconds(finishTime);
		} 
		else
		{
			//每帧检查自己和所有的TBDSkillItemPlayer是否结束，全部结束则结束
			float startTime = Time.time;

			while(!this.isTerminal)
			{
				// Waits one frame before each check.
				yield return 1;
				if(!this.mAnim.isPlaying)
				{
					// Fetched again on each check, so children added or destroyed since the start
					// are counted.
					childItemPlayers = GetComponentsInChildren<TBDSkillItemPlayer>(true);
					bool includeAllFinished = true;
					foreach (TBDSkillItemPlayer childItemPlayer in childItemPlayers)
					{
						// Only active children that are not finished hold the group open; inactive
						// or destroyed ones are ignored.
						if(childItemPlayer != null && childItemPlayer != this && childItemPlayer.gameObject.activeSelf && !childItemPlayer.IsFinish())
						{
							includeAllFinished = false;
							break;
						}
					}

					if(includeAllFinished)
					{
						isTerminal = true;
						break;
					}
				}
			}
		}

		// Runs on both paths, so the terminal listener is removed however the wait ended.
		EventNotificationCenter.GetInstance().RemoveListener("battle_skill_terminal", TerminalPlay);
	}
	
	/// <summary>
	/// Called by the terminal event: stops the animation and sets the flag that ends the wait loop
	/// on its next check.
	/// </summary>
	void TerminalPlay()
	{
		mAnim.Stop();
		isTerminal = true;
	}
}
