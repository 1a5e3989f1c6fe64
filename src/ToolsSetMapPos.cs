using UnityEngine;

public class ToolsSetMapPos : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        MapNav mapNav = GetComponent<MapNav>();
        int x = mapNav.nodesXCount;
        int y = mapNav.nodesYCount;
        int dx = x / 2;
        int dy = y / 2;
        // Index of the middle node (row dy, column dx); it is moved to the origin and raised slightly.
        int id = (x * dy + dx);
        print(id);
        transform.position -= GameObject.Find("node" + id).transform.localPosition;
        transform.position += new Vector3(0, 0.1f, 0);
	}
}
