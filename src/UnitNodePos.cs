/*
 * Bakes tile node positions into bytes and rebuilds them. BuildMeshToBytes scans each child named
 * in mapNavs for objects named "node" plus a number. For each node it writes the number as a
 * string and the local x and z as floats, and it stores each map's node count in mapNodeCounts.
 * BuildBytesToMesh reads the same sequence back and instantiates preTileNodeObj under each map's
 * MapNav child. So mapNavs must keep the order and contents used when writing.
 */
using System;
using System.IO;

using UnityEngine;

public class UnitNodePos : MonoBehaviour
{

    public GameObject preTileNodeObj;

    public string[] mapNavs;

    /// <summary>
    /// Public fields stay serialized; HideInInspector only hides the bytes in the Inspector.
    /// </summary>
    [HideInInspector]
    public byte[] meshNodes;

    public int[] mapNodeCounts;

    GameObject[] mObjPool;

    public void BuildMeshToBytes()
    {
        MemoryStream ms = new MemoryStream();
        mapNodeCounts = new int[mapNavs.Length];
        int i = 0;

        using (BinaryWriter writer = new BinaryWriter(ms))
        {
            foreach (var t in mapNavs)
            {
                int nodeCount = BuildNodesToBytes(t, writer);
                mapNodeCounts[i++] = nodeCount;
            }
            meshNodes = ms.ToArray();
        }
        ms.Close();
    }

    public void BuildBytesToMesh()
    {
        float preTime = Time.realtimeSinceStartup;
        MemoryStream ms = new MemoryStream(meshNodes, false);

        using (BinaryReader reader = new BinaryReader(ms))
        {
            for (int i = 0; i < mapNodeCounts.Length; i++)
            {
                int count = mapNodeCounts[i];
                GameObject navObj = FindObjBJUtility.FindChild(this.gameObject, mapNavs[i]);
                navObj = navObj.transform.Find("MapNav").gameObject;

                for (int j = 0; j < count; j++)
                {
                    string name = reader.ReadString();
                    //pos
                    float x = reader.ReadSingle();
                    float z = reader.ReadSingle();
                    // A name such as "node17" was written as "17" and becomes idx 17; a
                    // non-numeric suffix makes Convert.ToInt32 throw.
                    int id = System.Convert.ToInt32(name);

                    BuildNodeObj(navObj, id, x, z);

                }
            }
        }
        ms.Close();

        BJDebug.Log(Time.realtimeSinceStartup + " build mesh node " + (Time.realtimeSinceStartup - preTime));
    }

    public void RemoveMapNav()
    {
        foreach (var t in mapNavs)
        {
            GameObject navObj = FindObjBJUtility.FindChild(this.gameObject, t);
            navObj = navObj.transform.Find("MapNav").gameObject;
            BJUtility.PurgeChildren(navObj, true, true);
        }
    }

    private void BuildNodeObj(GameObject parent, int id, float x, float z)
    {
        GameObject go = GameObject.Instantiate(preTileNodeObj);
        go.transform.parent = parent.transform;
        var tileNode = go.GetComponent<TileNode>();
        tileNode.idx = id;
        go.name = "node" + id;
        go.transform.localPosition = new Vector3(x, 0, z);
    }


    private int BuildNodesToBytes(string mapNavKey, BinaryWriter writer)
    {
        GameObject g = FindObjBJUtility.FindChild(this.gameObject, mapNavKey);

        // The true argument includes inactive objects, and the search covers the whole subtree,
        // the map object itself included.
        Transform[] trans = g.GetComponentsInChildren<Transform>(true);
        int count = 0;
        foreach (Transform t in trans)
        {
            if (t.gameObject.name.StartsWith("node", StringComparison.Ordinal))
            {
                Debug.Log("build the " + t.gameObject.name);
                // BinaryWriter prefixes the string with its length, which ReadString in
                // BuildBytesToMesh relies on.
                writer.Write(t.gameObject.name.Substring(4));
                //pos
                writer.Write(t.localPosition.x);
                writer.Write(t.localPosition.z);

                ++count;
            }
        }
        return count;
    }
}
