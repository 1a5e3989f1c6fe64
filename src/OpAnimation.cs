/*
 * Plays a staggered rise-in over a list of objects. PlayerAnim first calls Disappear on each
 * object's LSharpBehavior. A coroutine then walks the list from last to first: every DELAY seconds
 * it calls Show and tweens the object up from OFFEST_Y to y 0. After a further DURATION it marks
 * itself finished and snaps every object's local y to 0, and IsFinish lets callers poll for that
 * end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpAnimation : MonoBehaviour
{
	private IEnumerator ShowObj(List<GameObject> gameObjects)
	{
		this.mIsFinish = false;
		// Walks backwards, so the last object moves first; with 3 objects and DELAY 0.02 they
		// start at 0.02, 0.04 and 0.06 s.
		for (int i = gameObjects.Count; i > 0; i--)
		{
			yield return new WaitForSeconds(this.DELAY);
			// Null or inactive entries are skipped but still cost one DELAY wait.
			if (gameObjects[i - 1] != null && gameObjects[i - 1].active)
			{
				LSharpBehavior sBehavior = gameObjects[i - 1].GetComponent<LSharpBehavior>();
				if (sBehavior != null)
				{
					sBehavior.CallMethod("Show", true);
				}
				this.AddAnimScript(gameObjects[i - 1], gameObjects[i - 1].transform.localPosition);
			}
		}
		yield return new WaitForSeconds(this.DURATION);
		this.mIsFinish = true;
		// Sets y to 0 on every entry, including inactive ones that were never tweened.
		this.ResumePos(gameObjects);
		yield break;
	}

	private void ResumePos(List<GameObject> gameObjects)
	{
		foreach (GameObject gameObject in gameObjects)
		{
			gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, 0f, gameObject.transform.localPosition.z);
		}
	}

	private void AddAnimScript(GameObject obj, Vector3 pos)
	{
		TweenPosition tweenPosition = obj.GetComponent<TweenPosition>();
		if (tweenPosition == null)
		{
			tweenPosition = obj.AddComponent<TweenPosition>();
		}
		tweenPosition.ResetToBeginning();
		tweenPosition.Play();
		tweenPosition.from.y = this.OFFEST_Y;
		tweenPosition.to.y = 0f;
		// x is pinned to its current value so only y moves.
		tweenPosition.from.x = pos.x;
		tweenPosition.to.x = pos.x;
		tweenPosition.duration = this.DURATION;
	}

	public void PlayerAnim(List<GameObject> gameObjects)
	{
		this.BeforePlayHiddenGames(gameObjects);
		base.StartCoroutine(this.ShowObj(gameObjects));
	}

	public bool IsFinish()
	{
		return this.mIsFinish;
	}

	private void BeforePlayHiddenGames(List<GameObject> gameObjects)
	{
		foreach (GameObject gameObject in gameObjects)
		{
			LSharpBehavior component = gameObject.GetComponent<LSharpBehavior>();
			if (component != null)
			{
				component.CallMethod("Disappear", true);
			}
		}
	}

	public float OFFEST_Y = -200f;

	public float DELAY = 0.02f;

	public float DURATION = 0.2f;

	/// <summary>
	/// Starts true, so IsFinish reports finished before any animation has run.
	/// </summary>
	private bool mIsFinish = true;
}
