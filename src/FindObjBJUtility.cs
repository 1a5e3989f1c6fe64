/*
 * Scene lookup helpers: find objects by slash path or child name, climb to the panel under the UI
 * anchor, reparent with a reset transform, and send a click.
 */
using UnityEngine;

public static class FindObjBJUtility
{
    public static Transform panelParent
    {
        get
        {
            return UIManager.GetInstance().GetUIAnchor().transform;
        }
    }

    public static GameObject Find(string path, bool activeOnly = true)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        // E.g. "/UIRoot/Panel/Button/" trims to "UIRoot/Panel/Button": root "UIRoot", child path
        // "Panel/Button".
        string trimmed = path.Trim('/');
        int index = trimmed.IndexOf('/');
        string rootName = index < 0 ? trimmed : trimmed.Substring(0, index);
        // The leading slash limits GameObject.Find to active root objects, so the root must be
        // active even when activeOnly is false; Transform.Find below also reaches inactive
        // children.
        GameObject root = GameObject.Find("/" + rootName);
        if (root == null)
        {
            return null;
        }
        GameObject go = root;
        if (index >= 0)
        {
            Transform child = root.transform.Find(trimmed.Substring(index + 1));
            go = child == null ? null : child.gameObject;
        }
        if (go != null && activeOnly && !go.activeInHierarchy)
        {
            return null;
        }
        return go;
    }

    public static GameObject GetComponentObj(string path)
    {
        GameObject go = Find(path, false);
        if (go == null)
        {
            return null;
        }
        Transform parent = panelParent;
        Transform trans = go.transform;
        while (trans.parent != null && trans.parent != parent)
        {
            trans = trans.parent;
        }
        // Returns the ancestor, or the object itself, whose parent is the UI anchor; null when the
        // chain never meets it.
        return trans.parent == parent ? trans.gameObject : null;
    }

    public static GameObject FindChild(this GameObject parent, string name)
    {
        if (parent == null)
        {
            return null;
        }
        // Includes inactive objects and the parent itself, which is skipped; the first match in
        // hierarchy order wins.
        Transform[] children = parent.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < children.Length; ++i)
        {
            if (children[i].name == name && children[i] != parent.transform)
            {
                return children[i].gameObject;
            }
        }
        return null;
    }

    public static void SetObjParent(GameObject obj, Transform parent)
    {
        obj.transform.parent = parent;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
        // Only this object's layer changes, not its children's.
        obj.layer = parent.gameObject.layer;
    }

    public static void TriggerEvent(GameObject go, string para = "")
    {
        if (go == null)
        {
            return;
        }
        UICamera.Notify(go, "OnClick", null);
    }
}
