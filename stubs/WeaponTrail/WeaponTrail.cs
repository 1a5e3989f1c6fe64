// Stand-in for the WeaponTrail plug-in (WeaponTrail): holds its time; plain, no trail mesh.
using UnityEngine;

public class WeaponTrail : MonoBehaviour
{
	public float time = 0f;

	public void StartTrail(float timeToTweenTo, float fadeInTime)
	{
		time = timeToTweenTo;
	}

	public void Itterate(float itterateTime) { }

	public void UpdateTrail(float currentTime, float deltaTime) { }
}
