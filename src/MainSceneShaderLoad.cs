/*
 * When assets come from asset bundles, rebinds every material on the listed objects to the shader
 * found by the same name at runtime.
 */
using UnityEngine;

public class MainSceneShaderLoad : MonoBehaviour {
	
	public Renderer[] renderers;
	
	public GameObject[] gos;
	
	void Start () {
		if (PlatformMetaData.Instance.isUseAssetBundle)
		{
			ResetShaderImpl ();
		}
	}
	
	void ResetShaderImpl ()
	{
		foreach( GameObject go in gos)
		{
			if(go == null)
			{
				continue;
			}
			Renderer[] rs = go.GetComponentsInChildren<Renderer>();
			foreach(Renderer r in rs)
			{
				// Reading materials gives per-renderer material copies, so the change stays off
				// shared material assets.
				foreach(Material m in r.materials)
				{
					string name = m.shader.name;
					m.shader = Shader.Find(name);
				}
			}
		}
	}
}
