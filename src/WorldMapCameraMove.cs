using UnityEngine;

/// <summary>
/// Keeps the camera over the player while stopping before its view would pass the map edges.
/// </summary>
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
		float x2 = this.plane.transform.localScale.x;
		float z2 = this.plane.transform.localScale.z;
		float num = x * x2;
		float num2 = z * z2;
		// Border layout is (top z, bottom z, left x, right x); for a 10x10 mesh at scale 2 this is
		// (10, -10, -10, 10).
		this.mapBorder = new Vector4(num2 / 2f, -num2 / 2f, -num / 2f, num / 2f);
		// The camera's half view size comes from the viewport centre and corner at depth 0,
		// measured on the world x and z axes.
		Vector3 vector = base.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
		Vector3 vector2 = base.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0f));
		this.halfCameraWidth = vector.x - vector2.x;
		this.halfCameraHeight = vector.z - vector2.z;
		// The half diagonal of the view is passed to WorldMapManager.SetActiveOffset.
		float distance = Mathf.Sqrt(this.halfCameraWidth * this.halfCameraWidth + this.halfCameraHeight * this.halfCameraHeight);
		WorldMapManager.Instance.SetActiveOffset(distance);
	}

	private void Update()
	{
		Vector3 position = this.player.transform.position;
		Vector3 position2 = base.transform.position;
		position.y = this.y;
		// Each axis follows the player only while the player is more than half a view from both
		// edges on that axis; otherwise the camera holds its position on that axis.
		if (Mathf.Abs(this.mapBorder.x - position.z) > this.halfCameraHeight && Mathf.Abs(this.mapBorder.y - position.z) > this.halfCameraHeight)
		{
			position2 = new Vector3(position2.x, this.y, position.z);
		}
		if (Mathf.Abs(this.mapBorder.z - position.x) > this.halfCameraWidth && Mathf.Abs(this.mapBorder.w - position.x) > this.halfCameraWidth)
		{
			position2 = new Vector3(position.x, this.y, position2.z);
		}
		base.transform.position = position2;
	}
}
