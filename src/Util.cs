/*
 * Looks up a child by name or path under a GameObject's transform, giving null if either is
 * missing.
 */
using UnityEngine;

public class Util
{
    public static GameObject Child(GameObject go, string name)
    {
        if (go == null)
        {
            return null;
        }
        Transform child = go.transform.Find(name);
        return child == null ? null : child.gameObject;
    }
}
