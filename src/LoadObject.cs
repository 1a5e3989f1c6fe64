/*
 * On start, creates the object named objectName through the asset-bundle loader and, when a parent
 * is set, reparents it with NGUIUtility.
 */
using UnityEngine;

public class LoadObject : MonoBehaviour
{
    public string objectName;
    public GameObject parent;

    void Start()
    {
        GameObject go = AssetBundleLoad.Instance.CreateGameObject(objectName);
        if (parent != null)
        {
            NGUIUtility.SetParent(go, parent);
        }
    }
}
