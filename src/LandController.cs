/*
 * Wraps a land prefab. Create attaches the land id to the LandController already on the object and
 * destroys its cloud; the other methods expose the land's nodes and floor.
 */
using UnityEngine;

public class LandController : MonoBehaviour
{
	public GameObject floor;                    // Reference to the floor.
	public GameObject container;
	public GameObject lineObjs;
	public GameObject cloud;                // Reference to the cloud.
	public string NODE_PR = "node";

	private string landId_;


	public static LandController Create(string landId, GameObject landObj){
		LandController landController = landObj.GetComponent<LandController>();
		landController.landId_ = landId;
		landController.Init();
		return landController;
	}

	private void Init(){
		if(cloud != null){
			Destroy(cloud);
		}
	}

	public void ActiveNode(){
		// GetComponentsInChildren also returns the container's own Transform; any object with a
		// TileNode is expected to carry a BoxCollider.
		foreach(var transform in container.GetComponentsInChildren<Transform>()){
			if(transform.gameObject.GetComponent<TileNode>() != null){
			transform.gameObject.GetComponent<BoxCollider>().enabled = true;
			}
		}
	}

	public string GetLandType(){
		return landId_;
	}
	
	public GameObject GetNode(int node){
		// Looks up a direct child named NODE_PR plus the number, such as node12; if no such child
		// exists, reading .gameObject throws.
		return 	container.transform.Find(NODE_PR + node.ToString()).gameObject;
	}

	public GameObject GetFloorInLand(){
		return floor;
	}
}
