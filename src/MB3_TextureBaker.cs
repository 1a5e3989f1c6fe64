/*
 * Serializable holders for bake output: atlas textures with each material's rect and texture
 * property names, and a combined material with its source materials.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

[System.Serializable]
public class MB_AtlasesAndRects
{
    public Texture2D[] atlases;
    public Dictionary<Material, Rect> mat2rect_map;
    public string[] texPropertyNames;
}

[System.Serializable]
public class MB_MultiMaterial
{
    public Material combinedMaterial;
    public List<Material> sourceMaterials;
    public MB_MultiMaterial()
    {
        sourceMaterials = new List<Material>();
    }
}
