using UnityEngine;

/// <summary>
/// Short access to the resource manager; it is created on first use and kept across scene loads.
/// </summary>
public class ioo
{
    private static ResourceManager resourceManager_;

    public static ResourceManager resourceManager
    {
        get
        {
            if (resourceManager_ == null)
            {
                GameObject go = new GameObject("ResourceManager");
                Object.DontDestroyOnLoad(go);
                resourceManager_ = go.AddComponent<ResourceManager>();
            }
            return resourceManager_;
        }
    }
}
