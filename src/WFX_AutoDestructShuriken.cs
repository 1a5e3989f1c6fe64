/*
 * Checks the attached particle system every 0.1 seconds and destroys the object once no particles
 * remain alive, unless OnlyDeactivate is set.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (ParticleSystem))]
public class WFX_AutoDestructShuriken : MonoBehaviour {
	
	public bool OnlyDeactivate;
	
	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}

	IEnumerator CheckIfAlive ()
	{
		while(true) {
			yield return new WaitForSeconds(0.1f);
			if (!GetComponent<ParticleSystem> ().IsAlive(true)) {
				if (OnlyDeactivate) {
				}
					else {
						GameObject.Destroy(gameObject);
					}
					break;
			}
		}
	}    
}
