/*
 * A bullet that gets its map position by casting a camera ray onto the terrain, then flies a fixed
 * range toward a target and destroys its game object when the move ends.
 */
using UnityEngine;

public class InterludeBulletController : Interlude3DObjController
{
	public float yOffset;
	public float range;

	/// <summary>
	/// Assumes at least one child; only that child is raised by yOffset, and the root stays at the
	/// ground position.
	/// </summary>
	void Start ()
	{
		transform.GetChild (0).localPosition += new Vector3 (0, yOffset, 0);
	}

	public void InitMapPos (Vector3 worldPos)
	{
		worldPos.y = 0; // 避免子弹在高低不平的坐标上出现飘忽不定的情况
		Ray ray = new Ray (
            InterludeManager.Instance.mCamera.transform.position, 
            worldPos - InterludeManager.Instance.mCamera.transform.position);
        // Only hits tagged Interlude on an object named Terrain count, and hits above clampValue.x
        // are pulled to the clamp height and depth. With several terrain hits, the last one
        // processed wins; with none, mapPos is unchanged.
        RaycastHit[] hitInfos = Physics.RaycastAll (ray, 5000f);
        foreach (RaycastHit hitInfo in hitInfos) {
			if (hitInfo.transform.CompareTag ("Interlude") && hitInfo.transform.gameObject.name == "Terrain") {
				Vector3 hitPoint = hitInfo.point;
				if (hitPoint.y > InterludeRayShooter.clampValue.x) {
					hitPoint.y = InterludeRayShooter.clampValue.x;
					hitPoint.z = InterludeRayShooter.clampValue.y;
				}
				mapPos = InterludeManager.Instance.bgParent.InverseTransformPoint (hitPoint);
			}
		}
	}
	
	public void ShootTo (Vector3 realTargetPos)
	{
		transform.LookAt (realTargetPos);
		var dir = realTargetPos - transform.position;
		// Replaces the target with the point exactly range away in the same direction. For
		// example, from (0,0,0) toward (3,0,4) with range 10 gives (6,0,8).
		realTargetPos = transform.position + dir.normalized * range;
		Ray ray = new Ray (
            InterludeManager.Instance.mCamera.transform.position, 
            realTargetPos - InterludeManager.Instance.mCamera.transform.position);
		RaycastHit[] hitInfos = Physics.RaycastAll (ray, 5000f);
		foreach (RaycastHit hitInfo in hitInfos) {
			if (hitInfo.transform.CompareTag ("Interlude") && hitInfo.transform.gameObject.name == "Terrain") {
				Vector3 hitPoint = hitInfo.point;
				if (hitPoint.y > InterludeRayShooter.clampValue.x) {
					hitPoint.y = InterludeRayShooter.clampValue.x;
					hitPoint.z = InterludeRayShooter.clampValue.y;
				}
				MoveTo (hitPoint, Disable);
			}
		}
	}
	
	public void Disable ()
	{
		Destroy (gameObject);
	}
}
