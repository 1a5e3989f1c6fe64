/*
 * Keeps a list of Unity objects found by name. RecordUI walks a hierarchy and adds each
 * GameObject, skipping nulls and objects already listed.
 */
using System.Collections.Generic;
using UnityEngine;

public class BetterUI : BaseBehavior
{
    public List<Object> m_lstData = new List<Object>();

    // The latest entry of a name wins, so controls recorded from a new copy (RecordUI) are found before the old copy's.
    public Object Get(string name)
    {
        for (int i = m_lstData.Count - 1; i >= 0; --i)
        {
            Object obj = m_lstData[i];
            if (obj != null && obj.name == name)
            {
                return obj;
            }
        }
        return null;
    }

    public void Add(Object obj)
    {
        if (obj != null && !m_lstData.Contains(obj))
        {
            m_lstData.Add(obj);
        }
    }

    public void Remove(string name)
    {
        m_lstData.RemoveAll(obj => obj != null && obj.name == name);
    }

    public void Clear()
    {
        m_lstData.Clear();
    }

    public void RecordUI(Transform root, bool isReplace = false)
    {
        // Passing true includes inactive children, and the root itself is returned too.
        foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
        {
            if (isReplace)
            {
                // Under isReplace, children sharing a name leave only the last one walked, because
                // each removal also drops the sibling just added.
                Remove(t.name);
            }
            Add(t.gameObject);
        }
    }
}
