using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Replaces the materials under a GameObject by matching shader name, keeping each material's own
/// main texture.
/// </summary>
public class MaterialReplaceByShader{

    public Shader targetShader;
    public Material matToReplaced;
    public GameObject go;
    List<Renderer> rendererList = new List<Renderer>();

    public static MaterialReplaceByShader CreateMatToReplaced(GameObject go,Shader targetShader, Material matToReplaced){
        MaterialReplaceByShader replacer = new MaterialReplaceByShader ();
        replacer.targetShader = targetShader;
        replacer.matToReplaced = matToReplaced;
        replacer.go = go;
        replacer.ChangeShader ();
        return replacer;
    }
	
    /// <summary>
    /// 将go下所有使用targetShader的材质替换为matToReplaced的设置，并保留原主贴图
    /// </summary>
    private void ChangeShader()
    {
		//找到所有的renderer
		Renderer[] rendererArray = go.GetComponentsInChildren<Renderer>();
		foreach (var renderer in rendererArray)
		{
			//遍历该renderer中所有的material
			for (int i = 0; i < renderer.materials.Length; i++)
			{
				//名字相同，则替换。（不要拿shader直接比较，不可靠）
				if (renderer.materials[i].shader.name == targetShader.name)
				{
					Texture mainTexture = renderer.materials[i].mainTexture;//记录原材质的主贴图

					// Renderer.materials returns a copy of the array, so the element is set on
					// that copy, which is then assigned back to the renderer.
					Material[] materials = renderer.materials;
					materials[i] = new Material(matToReplaced.shader);
					materials[i].shader = matToReplaced.shader;  //这步主要是为了从unity原始shader继承一些渲染队列等其它参数
					materials[i].CopyPropertiesFromMaterial(matToReplaced); //将matToReplaced中有的属性复制
					materials[i].mainTexture = mainTexture;
					renderer.materials = materials;
				}
			}
		}

    }
	
	
}
