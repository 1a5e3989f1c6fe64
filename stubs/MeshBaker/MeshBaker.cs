// Stand-in for MeshBaker (MB3_MeshBaker, MB3_TextureBaker, MB2_TextureBakeResults): hold their settings and objects; plain, nothing is baked.
using System.Collections.Generic;
using UnityEngine;

public class MB2_TextureBakeResults : ScriptableObject
{
}

public class MB3_TextureBaker : MonoBehaviour
{
	public MB2_TextureBakeResults textureBakeResults;
	public Material resultMaterial;
	public List<GameObject> objsToMesh = new List<GameObject>();

	public List<GameObject> GetObjectsToCombine() { return objsToMesh; }

	public void CreateAtlases() { }
}

public class MB3_MeshBaker : MonoBehaviour
{
	public MB2_TextureBakeResults textureBakeResults;

	readonly List<GameObject> mObjects = new List<GameObject>();

	public void ClearMesh() { mObjects.Clear(); }

	/// <summary>
	/// Always returns true here, whereas Mesh Baker returns false when the objects can't be added.
	/// </summary>
	public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
	{
		if (deleteGOs != null) foreach (GameObject go in deleteGOs) mObjects.Remove(go);
		if (gos != null) mObjects.AddRange(gos);
		return true;
	}

	public void Apply() { }
}
