/*
 * Keeps a list of tile nodes forcibly linked to this object. LinkWith skips any node already in
 * the list, so the list holds no duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

// 强制关联的两个节点
public class TNEForcedLink : MonoBehaviour
{
    public List<TileNode> links = new List<TileNode>();

    public void LinkWith(TileNode node)
    {
        if (!links.Contains(node))
        {
            links.Add(node);
        }
    }
}
