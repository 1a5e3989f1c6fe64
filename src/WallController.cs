/*
 * Trigger probe for LandConfigTool: on each stay callback it records the names of Tile-layer
 * objects it overlaps. After as many callbacks as the map has nodes, it hands over the map data
 * and removes itself.
 */
using UnityEngine;

public class WallController : MonoBehaviour {

	private int stayCount;
	private MapNav mapNav_;

	static public WallController Create(GameObject wallObj, MapNav maps) {
		WallController wall = wallObj.AddComponent<WallController>();
		wall.Init(maps);
		return wall;
	}

	private void Init(MapNav maps) {
		mapNav_ = maps;
	}

	private int GetMapNodeCount() {
		int xCount = mapNav_.nodesXCount;
		int yCount = mapNav_.nodesYCount;
		return xCount * yCount;
	}

	void OnTriggerStay(Collider other) {
		// The count limit is nodesXCount times nodesYCount. Destroy is deferred to the end of the
		// frame, so the rest of this call still runs.
		if (stayCount >= GetMapNodeCount()) {
			LandConfigTool.GetInstance().GetMapData(mapNav_);
			gameObject.GetComponent<Collider>().isTrigger = false;
			Destroy(gameObject.GetComponent<Rigidbody>());
			Destroy(this);
			LandConfigTool.GetInstance().SetStart();
		}
		// Each Tile-layer object name is added at most once.
		if (LayerMask.NameToLayer("Tile") == other.gameObject.layer && !LandConfigTool.GetInstance().str.Contains(other.gameObject.name)) {
			LandConfigTool.GetInstance().str.Add(other.gameObject.name);
		}
		stayCount++;
	}
}
