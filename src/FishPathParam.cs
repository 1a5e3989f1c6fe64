/*
 * Produces a randomized swim route from an iTweenPath. The node list is optionally reversed,
 * shifted so it starts at a random point inside the matching BoxCollider, and flattened to a given
 * height.
 */
using UnityEngine;
using System.Collections.Generic;

public class FishPathParam : MonoBehaviour
{
    public iTweenPath itweenPath;

    public BoxCollider range;

    public BoxCollider revertRange;

    public bool isPermitRevert = true;

    public Vector3[] GetPath(float y)
    {
        Vector3[] nodes;

        BoxCollider targetRange;

        // Reversal is a 50/50 choice: the int Range(0, 2) returns 0 or 1. The choice is forced off
        // when isPermitRevert is false.
        bool isRevert = Random.Range(0, 2) > 0;

        if (!isPermitRevert)
        {
            isRevert = false;
        }

        if (!isRevert)
        {
            targetRange = range;
            nodes = itweenPath.nodes.ToArray();
        }
        else
        {
            targetRange = revertRange;
            // Reverses a copied list, so the shared itweenPath.nodes keeps its order for later
            // calls.
            List<Vector3> nodesList = itweenPath.nodes.GetRange(0, itweenPath.nodes.Count);

            nodesList.Reverse();
            nodes = nodesList.ToArray();
        }

        Vector3 randomPos = judgePosition(targetRange);

        // Every node is shifted by the same offset, which keeps the path's shape. Example: first
        // node (5,0,0) and random point (1,0,2) move a node at (8,0,3) to (4,0,5).
        Vector3 offset = randomPos - nodes[0];

        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i] += offset;
            
            Vector3 curNode = nodes[i];
            
            // Each node's height is overwritten with y, so the offset's y component has no effect.
            curNode.y = y;
            
            nodes[i] = curNode;
        }

        return nodes;
    }

    /// <summary>
    /// 计算出一个随机点
    /// </summary>
    private Vector3 judgePosition(BoxCollider curRange)
    {
        // Adds the collider's local center to its transform position without applying rotation or
        // scale, then picks a point within the box's X and Z extents at height 0.
        Vector3 newVector = curRange.center + curRange.transform.position;
        
        newVector.x += Random.Range(-curRange.size.x / 2, curRange.size.x / 2);
        
        newVector.z += Random.Range(-curRange.size.z / 2, curRange.size.z / 2);
        
        newVector.y = 0;
        
        return newVector;
    }
}
