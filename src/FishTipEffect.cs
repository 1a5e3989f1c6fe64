/*
 * Shows feedback for a catch. Init must run before Start to store the score and scene. Start
 * launches PlayAnim, which plays the coin sound, spawns a score popup here and waits delayTime. In
 * scene 1 the object then rises by raiseOffset over raiseTime and flies to targetVec over time,
 * and the sequence's OnComplete calls Finish. In scene 2 Finish runs at once. Finish sets the flag
 * and destroys the object.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class FishTipEffect : MonoBehaviour 
{
	public float time = 0.7f;

	public Vector3 raiseOffset = new Vector3();

	public float raiseTime = 0.2f;

	public float delayTime = 0.7f;

	public Vector3 targetVec;

	public GameObject preCoinTxtTip;

	public GameObject iconObj;//图标

	public GameObject lightPar;

	public AudioClip coinSound;//音效

	private bool isFinish_;
    private int scoreAdd_;

	private int sceneId_;//场景

	public void Init(int scoreAdd, int sceneId)
	{
        scoreAdd_ = scoreAdd;
		sceneId_ = sceneId;

		if (sceneId_ == 1) 
		{
			// The icon and light effect show only in scene 1, the only scene that plays the
			// fly-to-target tween.
			iconObj.SetActive(true);
			lightPar.SetActive(true);
		}
		else if (sceneId_ == 2) 
		{
			iconObj.SetActive(false);
			lightPar.SetActive(false);
		}

	}

	public void Start()
	{
		isFinish_ = false;
		StartCoroutine(PlayAnim());
	}

	public IEnumerator PlayAnim()
	{
        AudioManager.GetInstance().PlaySound(coinSound);//音效
		
		GameObject coinTipObject = BJUtility.BuildPrefab(preCoinTxtTip, FishManager.GetInstance().GetToolHolder());
		coinTipObject.transform.position = transform.position;

		// The popup prefab's first child carries the label that shows the amount.
		NGUIUtility.SetLabelText(scoreAdd_.ToString(), coinTipObject.transform.GetChild(0));

		yield return new WaitForSeconds(delayTime);
		if (sceneId_ == 1) 
		{
			Vector3 toVec = transform.localPosition + raiseOffset;
			
			// Raise and flight run one after the other in a single Sequence, so Finish fires only
			// when the flight ends.
			Sequence sequence = new Sequence(new SequenceParms().OnComplete(new TweenDelegate.TweenCallback(Finish)));
			
			sequence.Append(HOTween.To(transform, raiseTime, new TweenParms().Prop("localPosition", toVec)));
			
			sequence.Append(HOTween.To(transform, time, new TweenParms().Prop("position", targetVec)));
			
			sequence.Play();
		}
		else if (sceneId_ == 2)
		{
			Finish();
		}
		
	}

	public bool IsFinish()
	{
		return isFinish_;
	}

	public void Finish()
	{
		isFinish_ = true;

		Destroy(gameObject);
	}
}
