/*
 * Keeps the camera over the player on a flat map and stops it at the map edges. Start measures the
 * map's half extents from the plane's mesh bounds times its scale, and measures the camera's half
 * view from two viewport points. It passes the view's half-diagonal to
 * WorldMapManager.SetActiveOffset. Each frame, Update follows the player separately on x and z and
 * holds the camera at its starting height.
 */
using UnityEngine;

public class WorldMapCameraMove : MonoBehaviour
{
	public GameObject player;

	public GameObject plane;

	private float y;

	private float mapWidth;

	private float mapHeight;

	private float halfCameraWidth;

	private float halfCameraHeight;

	private Vector4 mapBorder = Vector4.zero;

	private Vector4 cameraBorder = Vector4.zero;

	private void Start()
	{
		this.y = base.transform.position.y;
		float x = this.plane.GetComponent<MeshFilter>().mesh.bounds.size.x;
		float z = this.plane.GetComponent<MeshFilter>().mesh.bounds.size.z;
		float scaleX = this.plane.transform.localScale.x;
		float scaleZ = this.plane.transform.localScale.z;
		float sizeX = x * scaleX;
		float sizeZ = z * scaleZ;
		// The borders are packed as (top z, bottom z, left x, right x) around the origin, leaving
		// out the plane's position. A mesh 10 wide with scale 2 gives x from -10 to 10.
		this.mapBorder = new Vector4(sizeZ / 2f, -sizeZ / 2f, -sizeX / 2f, sizeX / 2f);
		Vector3 cornerPos = base.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
		Vector3 centerPos = base.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0f));
		this.halfCameraWidth = cornerPos.x - centerPos.x;
		this.halfCameraHeight = cornerPos.z - centerPos.z;
		float distance = Mathf.Sqrt(this.halfCameraWidth * this.halfCameraWidth + this.halfCameraHeight * this.halfCameraHeight);
		WorldMapManager.Instance.SetActiveOffset(distance);
	}

	private void Update()
	{
		Vector3 playerPos = this.player.transform.position;
		Vector3 cameraPos = base.transform.position;
		playerPos.y = this.y;
		// An axis follows the player only when the player is more than half a view away from both
		// borders on that axis. Otherwise the camera keeps its old coordinate there, so the view
		// never shows past the edge.
		if (Mathf.Abs(this.mapBorder.x - playerPos.z) > this.halfCameraHeight && Mathf.Abs(this.mapBorder.y - playerPos.z) > this.halfCameraHeight)
		{
			cameraPos = new Vector3(cameraPos.x, this.y, playerPos.z);
		}
		if (Mathf.Abs(this.mapBorder.z - playerPos.x) > this.halfCameraWidth && Mathf.Abs(this.mapBorder.w - playerPos.x) > this.halfCameraWidth)
		{
			cameraPos = new Vector3(playerPos.x, this.y, cameraPos.z);
		}
		base.transform.position = cameraPos;
	}
}
