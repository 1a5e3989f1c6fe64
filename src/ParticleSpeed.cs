/*
 * On Start, sets one playback speed on this object's particle system and on every particle system
 * below it.
 */
using UnityEngine;

public class ParticleSpeed : MonoBehaviour {
	public float playbackSpeed = 0.5f;

	// Use this for initialization
	void Start () {
		gameObject.GetComponent<ParticleSystem>().playbackSpeed = playbackSpeed;

		// The results also include this object's own system, so the root is assigned a second
		// time.
		ParticleSystem[] ps = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem et in ps)
		{
			et.playbackSpeed = playbackSpeed;
		}
	}

	void SetSpeedRate()
	{
	}
}
