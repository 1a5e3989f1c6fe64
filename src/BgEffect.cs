using UnityEngine;

/// <summary>
/// Point and time come from the constructor; upDir is never set by it.
/// </summary>
internal class TronTrailSection
{
	public Vector3	point;		// where the section came from
	public Vector3	upDir;		// the facing of the section at the time
	public float	time;		// the creation time of the section

	public TronTrailSection()
	{
	}
	public TronTrailSection( Vector3 p, float t )
	{
		point	= p;
		time	= t;
	}
};

public class WeaponTrailCtrl : MonoBehaviour {
	public float timeToTweenTo;
	public float fadeInTime 							= 0f;
	public float startTime = 0;
	void Start()
	{
		// Needs a WeaponTrail on the same GameObject, or this call throws.
		WeaponTrail trail = this.gameObject.GetComponent<WeaponTrail>();
		trail.StartTrail(timeToTweenTo, fadeInTime);
		startTime = Time.time;
	}

	// Update is called once per frame
	void Update () {
		WeaponTrail trail = this.gameObject.GetComponent<WeaponTrail>();
		// The trail only moves forward while its time is positive.
		if(trail.time >0.0f){
				// Iterate up to the previous frame's time first, then update for the current
				// frame.
				trail.Itterate( Time.time - Time.deltaTime );
			              
				// Update trail for current frame
					trail.UpdateTrail( Time.time, Time.deltaTime );
		}
	}
}
