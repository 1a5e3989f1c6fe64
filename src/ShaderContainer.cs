/*
 * Keeps shaders assigned in the Inspector and looks them up by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShaderContainer : MonoBehaviour
{
    public Shader[] shaderList;

    private Dictionary<string, Shader> mShaderMap = new Dictionary<string, Shader>();

    private void Awake()
    {
        foreach (Shader shader in shaderList)
        {
            // A later shader with the same name replaces an earlier one; before Awake runs, Find
            // returns null for every name.
            mShaderMap[shader.name] = shader;
        }
    }

    public Shader Find(string shaderName)
    {
        // Exact, case-sensitive match; unknown names return null.
        if (mShaderMap.ContainsKey(shaderName))
        {
            return mShaderMap[shaderName];
        }
        return null;
    }
}
