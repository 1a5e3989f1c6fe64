/*
 * Restarts every particle system and legacy Animation under this object, inactive ones included,
 * either looping or playing once. Start plays them once, and both modes can also be run from the
 * context menu.
 */
using UnityEngine;

public class ParticleAndAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {
		PlayOnce();
	}
	
	[ContextMenu("Play Loop")]
	public void PlayLoop () {
		var particles = GetComponentsInChildren<ParticleSystem>(true);
		foreach(var particle in particles){
			particle.loop = true;
			particle.Play();
		}
		
		var anims = GetComponentsInChildren<Animation>(true);
		foreach(var anim in anims){
			anim.wrapMode = WrapMode.Loop;
			anim.Play ();
		}
	}
	
	[ContextMenu("Play Once")]
	public void PlayOnce () {
		var particles = GetComponentsInChildren<ParticleSystem>(true);
		foreach(var particle in particles){
			particle.loop = false;
			particle.Play();
		}
		
		var anims = GetComponentsInChildren<Animation>(true);
		foreach(var anim in anims){
			anim.wrapMode = WrapMode.Once;
			anim.Play ();
		}
	}
	
}
