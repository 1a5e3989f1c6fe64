using UnityEngine;

public class MB_ExampleMover : MonoBehaviour {
	public int axis = 0;
	// Update is called once per frame
	void Update () {
		Vector3 newPos = new Vector3(5f,5f,5f);
		// Only the chosen axis swings between -5 and 5; the other two stay at 5. axis must be 0 to
		// 2, or the Vector3 indexer throws.
		newPos[axis] = newPos[axis]*Mathf.Sin(Time.time);
		transform.position = newPos;
	}
}
