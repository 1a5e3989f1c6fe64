/*
 * Launch switches on and Stop switches off every GameObject in particles, so the effects play or
 * stop by their active state.
 */
using UnityEngine;

public class ParticleLauncher : MonoBehaviour {

	public int id;

	public GameObject[] particles = new GameObject[]{};
	
	 public void Stop()
	 {
         foreach (GameObject particle in particles)
		 {
			particle.SetActive(false);
         }
     }
	
	public void Launch() 
	{
		foreach (GameObject particle in particles)
		{
			particle.SetActive(true);     
		}
    }
}
