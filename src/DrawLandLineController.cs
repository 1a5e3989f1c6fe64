/*
 * Builds horizontal boundary lines on a grid map from a JSON array of 0/1 rows and draws each one
 * as a scaled prefab instance. The constructor does the whole job at once. InitLineInfo turns each
 * row's runs of 1s into MapLine start and end node ids. AdjustLineData replaces or duplicates rows
 * as copies drawn on the other side of their nodes. DrawLine places one instance per MapLine
 * between the MapNav's named node transforms. Node ids are row-major, computed from the map's x
 * node count.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// IsBottom starts true; ChangeLineOffset sets it false, which makes CreateLine offset the line to
/// the other side of its nodes.
/// </summary>
public class MapLine {
    int mStartNode;
    public int StartNode {
        get { return mStartNode; }
        set { mStartNode = value; }
    }
    int mEndNode;
    public int EndNode {
        get { return mEndNode; }
        set { mEndNode = value; }
    }
    /// <summary>
    /// Number of nodes in the run, used directly as the drawn line's y scale.
    /// </summary>
    int mLineLength;
    public int LineLength
    {
        get { return mLineLength; }
        set { mLineLength = value; }
    }

    bool mIsBottom = true;
    public bool IsBottom
    {
        get { return mIsBottom; }
        set { mIsBottom = value; }
    }
}

public class DrawLandLineController : MonoBehaviour {
    private int mapYCount;
    private int mapXCount;
    private MapNav landMapNav;
    Dictionary<int, List<MapLine>> lineDataMap = new Dictionary<int, List<MapLine>>();
    GameObject mObjs;
    GameObject mLineObj;
    /// <summary>
    /// Runs parse, adjust and draw during construction; mapXCount must be set before parsing
    /// because GetNodeId depends on it.
    /// </summary>
    public DrawLandLineController(MapNav map, string data, GameObject objs, GameObject lineObj) {
        landMapNav = map;
        mapXCount = landMapNav.nodesXCount;
        mapYCount = landMapNav.nodesYCount;
        mObjs = objs;
        mLineObj = lineObj;

        InitLineInfo(data);
        DrawLine();
    }

    /// <summary>
    /// 初始化横线数据
    /// 
    /// 
    /// mLineData[0] = [0,0,0,0,0,0,0] -> y=1
    /// mLineData[1] = [0,0,0,0,0,0,0] -> y=2
    /// mLineData[2] = [0,0,0,1,1,0,0] -> y=3
    /// mLineData[3] = [1,1,0,0,0,0,0] -> y=4
    /// mLineData[4] = [1,1,0,0,0,0,0] -> y=5
    /// mLineData[5] = [0,0,0,1,1,0,0] -> y=6
    /// 
    /// 1 -> 有横线， 0 -> 没有横线
    /// 
    /// [0,-------n]
    /// 
    /// </summary>
    void InitLineInfo(string data)
    {
        JsonValue jo = JsonUtility.ToObjectFromJS(data);

        int rowIndex = 0;
        // JSON rows are read last to first, so the last JSON row becomes rowIndex 0; only rows
        // holding at least one 1 get a map entry.
        for (int i = jo.GetLength(); i > 0; i--)
        {
            JsonValue josub = jo.Get(i - 1);
            GetLineDataState state = GetLineDataState.normal;
            List<MapLine> lineList = new List<MapLine>();
            int listIndex = 0;

            for (int j = 0; j < josub.GetLength(); j++)
            {
                // Example with mapXCount 7 and row [0,0,0,1,1,0,0] at rowIndex 2: column 3 starts
                // a line at node 17, column 4 raises its length to 2, and the 0 at column 5 closes
                // it with EndNode 18.
                int nodeId = GetNodeId(rowIndex, j);
                if (josub.Get(j).GetInt() == 1)
                {
                    //开始横线
                    if (state == GetLineDataState.normal)
                    {
                        MapLine line = new MapLine();
                        line.StartNode = nodeId;
                        line.LineLength = 1;
                        lineList.Add(line);
                        lineDataMap[rowIndex] = lineList;
                        state = GetLineDataState.start;
                    }
                    else if (state == GetLineDataState.start)
                    {
                        lineDataMap[rowIndex][listIndex].LineLength += 1;
                        // A run reaching the last column gets its EndNode here and switches to
                        // end, so the check after the loop does not fire for it.
                        if (j >= josub.GetLength() - 1)
                        {
                            lineDataMap[rowIndex][listIndex].EndNode = nodeId;
                            state = GetLineDataState.end;
                        }
                    }
                    else if (state == GetLineDataState.end)
                    {
                        MapLine line = new MapLine();
                        line.StartNode = nodeId;
                        line.LineLength = 1;
                        lineList.Add(line);
                        lineDataMap[rowIndex] = lineList;
                        // listIndex advances so that later length increments hit the newly opened
                        // line.
                        listIndex++;
                        state = GetLineDataState.start;
                    }
                }
                else
                {
                    if (state == GetLineDataState.start)
                    {
                        lineDataMap[rowIndex][listIndex].EndNode = nodeId - 1;
                        state = GetLineDataState.end;
                    }
                }
            }
            // Covers a run that opens on the last column: it never reached the increment branch,
            // so its EndNode is set here.
            if (state == GetLineDataState.start)
            {
                lineDataMap[rowIndex][listIndex].EndNode = GetNodeId(rowIndex, josub.GetLength() - 1);
            }

            rowIndex++;
        }

        AdjustLineData();
    }

    void AdjustLineData()
    {
        // Walks rows in the dictionary's enumeration order, comparing each row's total line length
        // with the previous entry's total. A shorter row is replaced by a flipped copy of row
        // key-1, and the last entry is also copied, flipped, to key+1. Example: with keys 3 and 4
        // totalling 2 and 1, row 4 becomes a flipped copy of row 3, and a flipped copy of the
        // original row 4 lands at key 5.
        int lastIndex = 0;
        Dictionary<int, List<MapLine>> cacheLineDataMap = new Dictionary<int, List<MapLine>>();
        int l = 0;
        foreach (KeyValuePair<int, List<MapLine>> loop in lineDataMap)
        {
            int n = 0;
            for (int m = 0; m < loop.Value.Count; m++)
            {
                n += loop.Value[m].LineLength;
            }
            cacheLineDataMap[loop.Key] = loop.Value;
            if (n < lastIndex && lineDataMap.ContainsKey(loop.Key - 1))
            {
                // Only rows with at least one line are in the map, so row key-1 may be absent.
                cacheLineDataMap[loop.Key] = ChangeLineOffset(lineDataMap[loop.Key - 1]);
            }
            lastIndex = n;

            if (l >= lineDataMap.Count - 1)
            {
                cacheLineDataMap[loop.Key + 1] = ChangeLineOffset(lineDataMap[loop.Key]);
            }
            l++;
        }

        // The map is swapped only after the loop, because a dictionary cannot gain keys while it
        // is being enumerated.
        lineDataMap = cacheLineDataMap;
    }

    List<MapLine> ChangeLineOffset(List<MapLine> lineList)
    {
        // Copies each line into a new MapLine with IsBottom false, leaving the source row's
        // objects unchanged.
        List<MapLine> cacheList = new List<MapLine>();
        foreach (MapLine line in lineList)
        {
            MapLine newLine = new MapLine();
            newLine.IsBottom = false;
            newLine.StartNode = line.StartNode;
            newLine.EndNode = line.EndNode;
            newLine.LineLength = line.LineLength;
            cacheList.Add(newLine);
        }

        foreach (MapLine line in cacheList)
        {
            line.IsBottom = false;
        }
        return cacheList;
    }

    void DrawLine()
    {
        foreach (KeyValuePair<int, List<MapLine>> loop in lineDataMap)
        {
            for (int i = 0; i < loop.Value.Count; i++)
            {
                CreateLine(loop.Value[i]);

            }
        }
    }

    public void CreateLine(MapLine line)
    {
        // Each MapLine becomes one child instance of mObjs; both end nodes must exist as MapNav
        // children named "node" followed by the id.
        GameObject lineObj = NGUITools.AddChild(mObjs, mLineObj);
        Vector3 startNodeV3 = landMapNav.transform.Find("node" + line.StartNode).gameObject.transform.position;
        Vector3 endNodeV3 = landMapNav.transform.Find("node" + line.EndNode).gameObject.transform.position;
        lineObj.transform.position = (startNodeV3 + endNodeV3) / 2f;
        // The line moves half a tile along z from the midpoint of its end nodes, toward -z when
        // IsBottom and toward +z otherwise; tileSize 2 shifts it by 1.
        Vector3 vec = line.IsBottom ? new Vector3(0, 0, landMapNav.tileSize / 2f) : new Vector3(0, 0, -landMapNav.tileSize / 2f);
        lineObj.transform.position = lineObj.transform.position - vec;
        lineObj.transform.localScale = new Vector3(0.05f, line.LineLength, 1f);   // 0.05f is line's width
        lineObj.transform.rotation = mLineObj.transform.rotation;
    }

    public int GetNodeId(int rowIndex, int colIndex)
    {
        // Row-major numbering: with mapXCount 7, row 2 column 3 is node 17.
        int nodeId = mapXCount * rowIndex + colIndex;
        return nodeId;
    }
}
