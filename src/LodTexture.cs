/*
 * Holds a set of materials that SetMaterialToRender copies onto a renderer slot by slot, keeping
 * the renderer's existing material wherever mats is shorter or holds a null.
 */
using UnityEngine;

public class LodTexture : MonoBehaviour
{
    public Material[] mats;
    
    public void SetMaterialToRender(Renderer lodRenderer)
    {
        Material[] mat = new Material[lodRenderer.materials.Length];
        for (int i = 0; i < mat.Length; ++ i)
        {
            if (i >= mats.Length || mats[i] == null)
            {
                mat[i] = lodRenderer.materials[i];
            }
            else
            {
                mat[i] = mats[i];
            }
        }
        lodRenderer.materials = mat;
    }
}
