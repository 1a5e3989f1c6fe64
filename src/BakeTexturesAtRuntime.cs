/*
 * Shows an on-screen button that bakes the target's texture atlases into a new results asset and
 * material, then rebuilds the child mesh baker's combined mesh from the texture baker's objects.
 */
using UnityEngine;

public class BakeTexturesAtRuntime : MonoBehaviour {
	public GameObject target;
	private float elapsedTime = 0f;

	void OnGUI() {				
		GUILayout.Label("Time to bake textures: " + elapsedTime);
		if (GUILayout.Button("Combine textures & build combined mesh")) {
			MB3_MeshBaker mb = target.GetComponentInChildren<MB3_MeshBaker>();
			MB3_TextureBaker tb = target.GetComponent<MB3_TextureBaker>();
			tb.textureBakeResults = ScriptableObject.CreateInstance<MB2_TextureBakeResults>();
			tb.resultMaterial = new Material(Shader.Find("Diffuse"));
			
			var timeStart = Time.realtimeSinceStartup;
			tb.CreateAtlases();
			// Only CreateAtlases is timed, so the label leaves out the mesh rebuild that follows.
			elapsedTime = Time.realtimeSinceStartup - timeStart;
			mb.ClearMesh();
			mb.textureBakeResults = tb.textureBakeResults;
			mb.AddDeleteGameObjects(tb.GetObjectsToCombine().ToArray(), null, true);
			mb.Apply();

		}
	}
}
