/*
 * Starts a group of fish swimming: the group is placed at the path's first point, and each child
 * is tweened with iTween along a copy of the path shifted by its horizontal offset. The group
 * destroys itself when a child's tween completes. Subclasses may override StartSwim and
 * GetEmergeRate.
 */
using UnityEngine;
using System.Collections;

public class FishGroup : MonoBehaviour {
    public int id;
    public FishPathParam[] specialPaths;
    public float moveTime = 15f;
    public float lookTime = 0.2f;
    public virtual void StartSwim(FishPathParam pathParam, float depth, float sceneSpeedRate)
    {
        FishPathParam path = pathParam;
        if(specialPaths != null)
        {
            var newPaths = new FishPathParam[1 + specialPaths.Length];
            System.Array.Copy(specialPaths, newPaths, specialPaths.Length);
            newPaths[specialPaths.Length] = pathParam;
            // The given path joins the special ones and one is picked uniformly, so two special
            // paths give each of the three a one-in-three chance.
            path = newPaths[UnityEngine.Random.Range(0, newPaths.Length)];
        }
        var groupPath = path.GetPath(depth);
        transform.position = groupPath[0];
        foreach (Transform child in transform)
        {
            var childPath = GetChildPath(groupPath,child);
            // With moveTime 15 and sceneSpeedRate 2 the swim takes 30 seconds.
            Hashtable args = iTween.Hash("path", childPath, "time", moveTime * sceneSpeedRate, "orienttopath", true, "lookTime", lookTime, "easetype", "linear","oncomplete", "OnComplete", "oncompletetarget", gameObject);            
            iTween.MoveTo(child.gameObject, args);
        }
        var childColliders = transform.GetComponentsInChildren<BoxCollider>();
        foreach (var childcollider in childColliders)
        {
            if(childcollider.transform == transform)
            {
                continue;
            }
            // This is the world origin in the child's local space; its y becomes the collider
            // centre's y, and x and z are left as they were.
            var pointInLocal = childcollider.transform.InverseTransformPoint(0, 0, 0);
            var center = childcollider.center;
            center.y = pointInLocal.y;
            childcollider.center = center;
        }
    }

    public Vector3[] GetChildPath(Vector3[] path, Transform childTrans)
    {        
        var childPos = childTrans.localPosition;
        // Only the x and z of the child's offset are kept, so path point (5,0,3) with a child at
        // (1,2,-1) gives (6,0,2).
        childPos.y = 0;
        Vector3[] childPath = new Vector3[path.Length];
        for (int i = 0; i < path.Length; i++)
        {
            childPath[i] = path[i] + childPos;
        }
        return childPath;
    }

    public void OnComplete()
    {
        Destroy(gameObject);
    }

    public float GetZSize()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        return box.size.y;
    }

    public virtual int GetEmergeRate()
    {
        return 1;
    }
}
