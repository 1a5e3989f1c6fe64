/*
 * Builds vertical boundary lines on a grid map from JSON 0/1 rows, scanning down columns instead
 * of along rows, and draws each one as a scaled prefab instance. The constructor runs InitMapInfo,
 * which transposes the rows into per-column lists. It then runs InitStandLineInfo, which turns
 * each column's runs of 1s into MapLine node ids and adjusts them, and finally DrawStandLine. Node
 * ids use row-major numbering, so one step along a column adds mapXCount.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawLandStandLineController : MonoBehaviour {
    private int mapYCount;
    private int mapXCount;
    private MapNav landMapNav;
    /// <summary>
    /// Maps each column index to that column's 0/1 values, ordered by rowIndex after the JSON rows
    /// are reversed.
    /// </summary>
    Dictionary<int, List<int>> standLineData = new Dictionary<int, List<int>>();
    Dictionary<int, List<MapLine>> standLineDataMap = new Dictionary<int, List<MapLine>>();
    GameObject mObjs;
    GameObject mStandObj;
    public DrawLandStandLineController(MapNav map, string data, GameObject objs, GameObject standObj) {
        landMapNav = map;
        mapXCount = landMapNav.nodesXCount;
        mapYCount = landMapNav.nodesYCount;
        mObjs = objs;
        mStandObj = standObj;

        InitMapInfo(data);
        InitStandLineInfo();
        DrawStandLine();
    }

    void InitMapInfo(string data)
    {
        JsonValue jo = JsonUtility.ToObjectFromJS(data);

        int rowIndex = 0;
        for (int i = jo.GetLength(); i > 0; i--)
        {
            List<int> cacheList = new List<int>();
            JsonValue tmpJ = jo.Get(i - 1);
            for (int j = 0; j < tmpJ.GetLength(); j++)
            {
                // Column lists are created only while reading the first row, so no later row may
                // have more entries than that row.
                if (rowIndex == 0)
                {
                    standLineData[j] = new List<int>();
                }

                standLineData[j].Add(tmpJ.Get(j).GetInt());
            }

            rowIndex++;
        }
    }

    public int GetNodeId(int rowIndex, int colIndex)
    {
        int nodeId = mapXCount * rowIndex + colIndex;
        return nodeId;
    }

    void InitStandLineInfo()
    {
        // Keys 0..Count-1 all exist, because InitMapInfo creates them in sequence.
        for (int i = 0; i < standLineData.Count; i++)
        {
            GetLineDataState state = GetLineDataState.normal;
            List<MapLine> lineList = new List<MapLine>();
            int listIndex = 0;
            for (int j = 0; j < standLineData[i].Count; j++)
            {
                // Column i, row j. Example with mapXCount 7 and column 2 values [0,1,1,0]: row 1
                // starts a line at node 9, row 2 makes its length 2, and the 0 at row 3 (node 23)
                // closes it at 23 - 7 = 16.
                int nodeId = GetNodeId(j, i);
                if (standLineData[i][j] == 1)
                {
                    //开始竖线
                    if (state == GetLineDataState.normal)
                    {
                        MapLine line = new MapLine();
                        line.StartNode = nodeId;
                        // EndNode starts equal to StartNode, so a run that opens on the last row
                        // already has a valid end without a closing step.
                        line.EndNode = nodeId;
                        line.LineLength = 1;
                        lineList.Add(line);
                        standLineDataMap[i] = lineList;
                        state = GetLineDataState.start;
                    }
                    else if (state == GetLineDataState.start)
                    {
                        standLineDataMap[i][listIndex].LineLength += 1;
                        if (j >= standLineData[i].Count - 1)
                        {
                            standLineDataMap[i][listIndex].EndNode = nodeId;
                            state = GetLineDataState.end;
                        }
                    }
                    else if (state == GetLineDataState.end)
                    {
                        MapLine line = new MapLine();
                        line.StartNode = nodeId;
                        line.EndNode = nodeId;
                        line.LineLength = 1;
                        lineList.Add(line);
                        standLineDataMap[i] = lineList;
                        listIndex++;
                        state = GetLineDataState.start;
                    }
                }
                else
                {
                    if (state == GetLineDataState.start)
                    {
                        // Subtracting mapXCount steps back one row, to the last 1 of the run.
                        standLineDataMap[i][listIndex].EndNode = nodeId - mapXCount;
                        state = GetLineDataState.end;
                    }
                }
            }
        }
        AdjustStandLineData();
    }

    /// <summary>
    /// Applies the same adjustment as the horizontal drawer, but over columns. A column whose total
    /// length is below the previous entry's becomes a flipped copy of column key-1, and the last
    /// entry is also copied, flipped, to key+1. The map is replaced after the loop because the
    /// dictionary cannot gain keys mid-enumeration.
    /// </summary>
    void AdjustStandLineData()
    {
        int lastIndex = 0;
        Dictionary<int, List<MapLine>> cacheLineDataMap = new Dictionary<int, List<MapLine>>();
        int l = 0;
        foreach (KeyValuePair<int, List<MapLine>> loop in standLineDataMap)
        {
            int n = 0;
            for (int m = 0; m < loop.Value.Count; m++)
            {
                n += loop.Value[m].LineLength;
            }
            cacheLineDataMap[loop.Key] = loop.Value;
            if (n < lastIndex && standLineDataMap.ContainsKey(loop.Key - 1))
            {
                cacheLineDataMap[loop.Key] = ChangeLineOffset(standLineDataMap[loop.Key - 1]);
            }
            lastIndex = n;

            if (l >= standLineDataMap.Count - 1)
            {
                cacheLineDataMap[loop.Key + 1] = ChangeLineOffset(standLineDataMap[loop.Key]);
            }
            l++;
        }

        standLineDataMap = cacheLineDataMap;
    }

    List<MapLine> ChangeLineOffset(List<MapLine> lineList)
    {
        // Copies every line into a new MapLine with IsBottom false; the source lines stay
        // untouched.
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

    void DrawStandLine()
    {
        foreach (KeyValuePair<int, List<MapLine>> loop in standLineDataMap)
        {
            for (int i = 0; i < loop.Value.Count; i++)
            {
                CreateStandLine(loop.Value[i]);

            }
        }
    }

    public void CreateStandLine(MapLine standLine)
    {
        // Each run becomes one child instance of mObjs; its end positions come from MapNav
        // children named "node" followed by the id, which must exist.
        GameObject lineObj = NGUITools.AddChild(mObjs, mStandObj);
        Vector3 startNodeV3 = landMapNav.transform.Find("node" + standLine.StartNode).gameObject.transform.position;
        Vector3 endNodeV3 = landMapNav.transform.Find("node" + standLine.EndNode).gameObject.transform.position;
        lineObj.transform.position = (startNodeV3 + endNodeV3) / 2f;
        // Shifted half a tile along x from the midpoint, toward -x when IsBottom and toward +x
        // otherwise.
        Vector3 vec = standLine.IsBottom ? new Vector3(landMapNav.tileSize / 2f, 0, 0) : new Vector3(-landMapNav.tileSize / 2f, 0, 0);
        lineObj.transform.position = lineObj.transform.position - vec;
        lineObj.transform.localScale = new Vector3(0.05f, standLine.LineLength, 1f);   // 0.05f is lineObj's width
        lineObj.transform.rotation = mStandObj.transform.rotation;
    }
}
