/*
 * Holds references to objects, textures and materials listed for preloading; isGlobalLoad makes
 * Awake keep its object across scene loads.
 */
using UnityEngine;

// 持有需要预加载的资源引用，可设置为全局常驻
public class PreLoadResource : MonoBehaviour
{
    public bool isGlobalLoad = false;
    public GameObject[] preLoadObjs;
    public Texture[] preLoadTexs;
    public Material[] preLoadMats;

    void Awake()
    {
        if (isGlobalLoad)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
