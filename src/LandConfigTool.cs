/*
 * Editor-style helper that turns a MapNav grid into land configuration. On-screen buttons enable
 * node colliders and wall triggers, print the 0/1 map string, hide and then destroy grid nodes
 * whose names are not in str, and build grid lines. GetMapData fills mapData from str, and both
 * the debug print and the line drawing read that shared string, so it has to be filled before
 * those steps give useful output. DrawLine and DrawVertical lay line objects along node groups and
 * rows; DrawVertical reads colCount_, which only DrawLine sets, so DrawLine has to run first. Node
 * ids are parsed from child names after a four-character prefix, matching the "node" + id lookups.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class LandConfigTool : MonoBehaviour {
	public string landType;
	public int landLevel;

	public MapNav landMapNav;
	public GameObject lineObjs;

	public GameObject preline;
	public GameObject preRowLine;
	public GameObject[] wallObjs;
	public bool needRestPos = true;

	/// <summary>
	/// Names of the grid nodes to keep: step three hides every other child, and GetMapData marks
	/// these nodes as 1.
	/// </summary>
	[HideInInspector]
	public List<string> str = new List<string>();

	/// <summary>
	/// Gates the step-two button; within this class only SetStart turns it on.
	/// </summary>
	private bool isStart = false;
	private static LandConfigTool instance_;
	private string mapData = string.Empty;
	/// <summary>
	/// Starts with a slash because DataWriteToConfig appends the path directly to
	/// Application.dataPath.
	/// </summary>
	private string LAND_CONFIG_PATH = "/Resources/Config/GameConfigLand.json";

	void Awake(){
		// A second instance logs an error but still replaces the stored one, so GetInstance
		// returns the last instance to wake.
		if (instance_)  
		{  
			Debug.LogError("Constructor twice!!!");  
		}  
		instance_ = this;
	}

	void OnGUI(){
		if(GUILayout.Button("第一步：启动（若才成功显示第二步）")){
			if(needRestPos){
				landMapNav.gameObject.AddComponent<ToolsSetMapPos>();
			}
			// Enables every node collider and turns the walls into kinematic triggers before any
			// later step.
			SetMapNavCollider();
			SetObjTrigger();
		}
		if(isStart){
			if(GUILayout.Button("第二步：Debug生成配置")){
				Debug.Log(mapData);
			}
		}
		// Hides every direct child of the map root whose name is not listed in str; step four then
		// removes the hidden ones.
		if(GUILayout.Button("第三步：隐藏不用的方格")){
			foreach(Transform trans in landMapNav.transform){
				if(!str.Contains(trans.gameObject.name)){
					trans.gameObject.SetActive(false);
				}
			}
		}
		if(GUILayout.Button("第四步：清除不用的方格")){
			ClearnLand();
		}
		if(GUILayout.Button("第五步：画网格")){
			// Both controllers receive the current mapData, which stays empty until GetMapData has
			// run.
			new DrawLandLineController(landMapNav,mapData,lineObjs,preline);
			new DrawLandStandLineController(landMapNav,mapData,lineObjs,preRowLine);
		}
	}

	public static LandConfigTool GetInstance(){
		return instance_;
	}

	//map node

	private Dictionary<int,GameObject> lineColMap_ = new Dictionary<int,GameObject>();
	/// <summary>
	/// Per group (node id divided by nodesYCount): the line length in nodes, the line position, and
	/// the first and last node ids, all keyed by the same group index as lineColMap_.
	/// </summary>
	private Dictionary<int,int> lineColLenMap_ = new Dictionary<int,int>();
	private Dictionary<int,Vector3> lineColPosMap_ = new Dictionary<int, Vector3>();
	private Dictionary<int,StartAndEndPos> lineColStartAndEndPos = new Dictionary<int, StartAndEndPos>();
	/// <summary>
	/// Number of distinct groups DrawLine found; DrawVertical walks groups 0 up to this count
	/// inclusive.
	/// </summary>
	private int colCount_ = 0;

	private int lineNum_ = 0;
	/// <summary>
	/// First node of the most recently started group; later nodes measure from it, so each group's
	/// nodes must appear consecutively among the map's children.
	/// </summary>
	private GameObject startlineObj_;
	private GameObject endLineObj_;
	
	private Dictionary<int,GameObject> lineRowMap_ = new Dictionary<int,GameObject>();
	/// <summary>
	/// Per row (node id modulo nodesYCount) counterparts of the column maps, filled by
	/// DrawVertical.
	/// </summary>
	private Dictionary<int,int> lineRowLenMap_ = new Dictionary<int,int>();
	private Dictionary<int,Vector3> lineRowPosMap_ = new Dictionary<int, Vector3>();
	private Dictionary<int,StartAndEndPos> lineRowStarAndEndPos = new Dictionary<int, StartAndEndPos>();
	/// <summary>
	/// For rows with a gap, the node ids bounding the run after the gap; breakRow lists those rows,
	/// possibly more than once.
	/// </summary>
	private Dictionary<int,StartAndEndPos> fillRow = new Dictionary<int,StartAndEndPos> ();
	private GameObject startRowLine_;
	private GameObject endRowLine_;
	private int lineRowIndex_ = 0;
	private List<int> breakRow = new List<int>();
	
	/// <summary>
	/// Builds one line per group in two passes: the first grows a line node by node, and the second
	/// evens out lengths and x positions against the previously enumerated group.
	/// </summary>
	private void DrawLine(){
		int x = landMapNav.nodesXCount;
		int y = landMapNav.nodesYCount;
		float addOffSet = landMapNav.tileSize / 2;
		int maxNodeId = 0;
		// maxNodeId ends as the id of the last child in hierarchy order, not necessarily the
		// largest id.
		foreach(Transform t in landMapNav.transform){
			maxNodeId = int.Parse(t.gameObject.name.Substring(4));
		}
		foreach(Transform trans in landMapNav.transform){
			int nodeId = int.Parse(trans.gameObject.name.Substring(4));
			// Example with nodesYCount 10: node 23 gives group 2, beginIndex 20 and index 3.
			int jungleIndex = nodeId / y;
			int beginIndex = jungleIndex * y;
			int index = nodeId - beginIndex;
			// The first node seen in a group starts a line of length 1 whose start and end are
			// both that node.
			if(!lineColMap_.ContainsKey(jungleIndex)){
				colCount_ ++;
				startlineObj_ = trans.gameObject;
				GameObject colLineObj = NGUITools.AddChild(lineObjs,preline);
				lineColMap_[jungleIndex] = colLineObj;
				lineColLenMap_[jungleIndex] = 1;
				lineColPosMap_[jungleIndex] = trans.position;
				StartAndEndPos startAndEnd = new StartAndEndPos();
				startAndEnd.Start = int.Parse(startlineObj_.gameObject.name.Substring(4));
				startAndEnd.End = int.Parse(startlineObj_.gameObject.name.Substring(4));
				lineColStartAndEndPos[jungleIndex] = startAndEnd;
			}else{
				endLineObj_ = trans.gameObject;
				Transform tr = lineColMap_[jungleIndex].transform;
				// Adds one unit of y scale per node, then pins x to 0.05 and z to 1, so the line
				// is as long as the group in nodes.
				tr.localScale += new Vector3(0,1,0);
				Vector3 scale = tr.localScale;
				tr.localScale = new Vector3(0.05f,scale.y,1);
				tr.rotation = preline.transform.rotation;
				// Centred between the group's first node and this node, then moved half a tile in
				// -z.
				tr.position = (startlineObj_.transform.position + endLineObj_.transform.position) / 2;
				StartAndEndPos startAndEnd = new StartAndEndPos();
				startAndEnd.Start = int.Parse(startlineObj_.gameObject.name.Substring(4));
				startAndEnd.End = int.Parse(endLineObj_.gameObject.name.Substring(4));
				lineColStartAndEndPos[jungleIndex] = startAndEnd;
				
				tr.position -= new Vector3(0,0,addOffSet);
				lineColPosMap_[jungleIndex] = tr.position;
				lineColLenMap_[jungleIndex] ++;
				// When this node is the last child, a copy of its group's line is placed one tile
				// further in +z to close the grid.
				if(nodeId == maxNodeId){
					GameObject res = NGUITools.AddChild(lineObjs,preline);
					res.transform.position = lineColMap_[jungleIndex].transform.position;
					res.transform.rotation = lineColMap_[jungleIndex].transform.rotation;
					res.transform.localScale = lineColMap_[jungleIndex].transform.localScale;
					res.transform.position += new Vector3(0,0,landMapNav.tileSize);
				}
			}
		}
		int lastLen = 0;
		Vector3 lastPos = new Vector3();
		StartAndEndPos lastStartAndEnd = new StartAndEndPos();
		bool hasLast = false;
		// No previous group exists yet for the first group, so it goes through the first branch.
		foreach(KeyValuePair<int,int> kvp in lineColLenMap_){
			// Compares each group with the one enumerated before it, using the row indexes of
			// their start and end nodes.
			StartAndEndPos crtStartAndEnd = lineColStartAndEndPos[kvp.Key];

			int crtStartIndex = GetRowByNode(crtStartAndEnd.Start,y);
			int lastStartIndex = GetRowByNode(lastStartAndEnd.Start,y);
			int crtEndIndex = GetRowByNode(crtStartAndEnd.End,y);
			int lastEndIndex = GetRowByNode(lastStartAndEnd.End,y);

			// When the two groups share a start row or an end row, the line takes the previous
			// length if that is at least as long, together with the previous x position; otherwise
			// it keeps its own length.
			if(crtStartIndex == lastStartIndex || crtEndIndex == lastEndIndex || !hasLast){
				//如果高度大于之前，那么扩展高度，位置待改变，如果高度小于之前，直接截取
				if(lastLen >= kvp.Value){
					lineColMap_[kvp.Key].transform.localScale = new Vector3(0.1f,lastLen,1);
					Vector3 linePos = lineColMap_[kvp.Key].transform.position;
					lineColMap_[kvp.Key].transform.position = new Vector3(lastPos.x,linePos.y,linePos.z);
				}else{
					lineColMap_[kvp.Key].transform.localScale = new Vector3(0.1f,kvp.Value,1);
				}
			}else{
				// Otherwise the line spans the union of both row ranges: previous rows 2..5 and
				// current rows 3..7 give min 2, max 7 and length 6, centred in x between the
				// extreme nodes.
				Vector3 startPos = new Vector3();
				Vector3 endPos = new Vector3();
				if(crtStartIndex < lastStartIndex){
					startPos = landMapNav.transform.Find("node" + crtStartAndEnd.Start).gameObject.transform.position;
				}else{
					startPos = landMapNav.transform.Find("node" + lastStartAndEnd.Start).gameObject.transform.position;
				}
				if(crtEndIndex > lastEndIndex){
					endPos = landMapNav.transform.Find("node" + crtStartAndEnd.End).gameObject.transform.position;
				}else{
					endPos = landMapNav.transform.Find("node" + lastStartAndEnd.End).gameObject.transform.position;
				}
				int minStartRow = Mathf.Min(crtStartIndex,lastStartIndex);
				int maxEndRow = Mathf.Max(crtEndIndex,lastEndIndex);
				lineColMap_[kvp.Key].transform.localScale = new Vector3(0.1f,maxEndRow - minStartRow + 1,1);
				Vector3 linePos = lineColMap_[kvp.Key].transform.position;
				lineColMap_[kvp.Key].transform.position = new Vector3(((startPos + endPos)/2).x,linePos.y,linePos.z);
			}
			lastLen = kvp.Value;
			lastPos = lineColPosMap_[kvp.Key];
			lastStartAndEnd = lineColStartAndEndPos[kvp.Key];
			hasLast = true;
		}
	}

	/// <summary>
	/// Builds one line per row index, running across groups until the first missing node; rows that
	/// have a later run also get a fill line.
	/// </summary>
	private void DrawVertical(){
		int y = landMapNav.nodesYCount;
		float addOffSet = landMapNav.tileSize / 2;
		int maxLineRow = 0;
		foreach(Transform trans in landMapNav.transform){
			int nodeId = int.Parse(trans.gameObject.name.Substring(4));
			int jungleIndex = nodeId / y;
			int beginIndex = jungleIndex * y;
			int index = nodeId - beginIndex;
			// Only the first child seen with a given row index starts that row's line and its
			// walk.
			if(!lineRowMap_.ContainsKey(index)){
				startRowLine_ = trans.gameObject;
				GameObject rowLineObj = NGUITools.AddChild(lineObjs,preRowLine);
				lineRowMap_[index] = rowLineObj;
				int crtLineRowLen = 0;
				int endValue = 0;
				bool isNotInBreak = false;
				StartAndEndPos breakStAndEndPos = new StartAndEndPos();
				// Walks nodeId, nodeId + y, nodeId + 2y and so on. endValue becomes the run length
				// at the first missing node and stays 0 if none is missing: with y 10, nodes 3, 13
				// and 23 present and 33 missing give endValue 3 and end node 23.
				for(int i = 0; i <= colCount_; i++){
					int crtNodeId = i*y + nodeId;
					if(landMapNav.transform.Find("node" + crtNodeId) != null){
						if(!isNotInBreak){
							if(endValue == 0){
								endRowLine_ = landMapNav.transform.Find("node" + crtNodeId).gameObject;
							}
							crtLineRowLen ++;
							breakStAndEndPos.End = crtNodeId;
						}else{
							// A node found after a gap marks the row as broken and sets the fill
							// line's start; a following present node sets its end.
							breakStAndEndPos.Start = crtNodeId;
							breakRow.Add(index);
							isNotInBreak = false;
						}
					}else{
						isNotInBreak = true;
						if(endValue == 0){
							endValue = crtLineRowLen;
						}
					}
				}

				fillRow[index] = breakStAndEndPos;
				lineRowLenMap_[index] = endValue;
				Transform tr = lineRowMap_[index].transform;
				// Length covers the first run only; thickness is 0.1.
				tr.localScale = new Vector3(0.1f,endValue,1);
				tr.rotation = preRowLine.transform.rotation;
				tr.position = (startRowLine_.transform.position + endRowLine_.transform.position) / 2;
				StartAndEndPos startAndEnd = new StartAndEndPos();
				startAndEnd.Start = int.Parse(startRowLine_.gameObject.name.Substring(4));
				startAndEnd.End = int.Parse(endRowLine_.gameObject.name.Substring(4));
				lineRowStarAndEndPos[index] = startAndEnd;
				// Moved half a tile in -x, the opposite side from the fill line below.
				tr.position -= new Vector3(addOffSet,0,0);
				lineRowPosMap_[index] = tr.position;

				if(index > maxLineRow){
					maxLineRow = index;
				}

				// The fill line covers the later run: its length is the group count from Start to
				// End inclusive, centred between them and shifted half a tile in +x.
				if(breakRow.Contains(index)){
					GameObject res = NGUITools.AddChild(lineObjs,preRowLine);
					StartAndEndPos stAndEndPos = fillRow[index];
					Vector3 stPos = landMapNav.transform.Find("node" + stAndEndPos.Start).gameObject.transform.position;
					Vector3 endPos = landMapNav.transform.Find("node" + stAndEndPos.End).gameObject.transform.position;
					res.transform.position = (stPos + endPos) / 2;
					res.transform.rotation = lineRowMap_[index].transform.rotation;
					res.transform.localScale = new Vector3(0.1f,GetColByNode(stAndEndPos.End ,y )  - GetColByNode(stAndEndPos.Start,y) + 1 ,1);
					res.transform.position += new Vector3(landMapNav.tileSize / 2,0,0);
				}
			}
		}

		// The highest row's line is copied one tile further in +x; no copy is made when the
		// highest row is 0.
		if(maxLineRow != 0){
			GameObject resObj = NGUITools.AddChild(lineObjs,preRowLine);
			resObj.transform.position = lineRowMap_[maxLineRow].transform.position;
			resObj.transform.rotation = lineRowMap_[maxLineRow].transform.rotation;
			resObj.transform.localScale = lineRowMap_[maxLineRow].transform.localScale;
			resObj.transform.position += new Vector3(landMapNav.tileSize,0,0);
		}

		int lastLen = 0;
		Vector3 lastPos = new Vector3();
		StartAndEndPos lastStartAndEnd = new StartAndEndPos();
		foreach(KeyValuePair<int,int> kvp in lineRowLenMap_){
			// Unlike DrawLine, each row compares with row key - 1. When that row is absent,
			// lastLen is 0, but lastPos and lastStartAndEnd keep the values from an earlier row.
			if(lineRowLenMap_.ContainsKey(kvp.Key - 1)){
				lastLen = lineRowLenMap_[kvp.Key - 1];
				lastPos = lineRowPosMap_[kvp.Key - 1];
				lastStartAndEnd = lineRowStarAndEndPos[kvp.Key - 1];
			}else{
				lastLen = 0;
			}
			StartAndEndPos crtStartAndEnd = lineRowStarAndEndPos[kvp.Key];

			int crtStartIndex = GetColByNode(crtStartAndEnd.Start,y);
			int lastStartIndex = GetColByNode(lastStartAndEnd.Start,y);
			int crtEndIndex = GetColByNode(crtStartAndEnd.End,y);
			int lastEndIndex = GetColByNode(lastStartAndEnd.End,y);
			// Broken rows always take the first branch, as do rows that share a start or end group
			// with the neighbouring row.
			if(crtStartIndex == lastStartIndex || crtEndIndex == lastEndIndex || breakRow.Contains(kvp.Key)){
				//如果高度大于之前，那么扩展高度，位置待改变，如果高度小于之前，直接截取
				if(lastLen >= kvp.Value){
					lineRowMap_[kvp.Key].transform.localScale = new Vector3(0.1f,lastLen,1);
					Vector3 linePos = lineRowMap_[kvp.Key].transform.position;
					lineRowMap_[kvp.Key].transform.position = new Vector3(linePos.x,linePos.y,lastPos.z);
				}else{
					lineRowMap_[kvp.Key].transform.localScale = new Vector3(0.1f,kvp.Value,1);
				}
			}else{
				// Otherwise the line spans both group ranges and is centred in z between the
				// extreme nodes, mirroring DrawLine on the other axis.
				Vector3 startPos = new Vector3();
				Vector3 endPos = new Vector3();
				if(crtStartIndex < lastStartIndex){
					startPos = landMapNav.transform.Find("node" + crtStartAndEnd.Start).gameObject.transform.position;
				}else{
					startPos = landMapNav.transform.Find("node" + lastStartAndEnd.Start).gameObject.transform.position;
				}
				if(crtEndIndex > lastEndIndex){
					endPos = landMapNav.transform.Find("node" + crtStartAndEnd.End).gameObject.transform.position;
				}else{
					endPos = landMapNav.transform.Find("node" + lastStartAndEnd.End).gameObject.transform.position;
				}
				int minStartRow = Mathf.Min(crtStartIndex,lastStartIndex);
				int maxEndRow = Mathf.Max(crtEndIndex,lastEndIndex);
				lineRowMap_[kvp.Key].transform.localScale = new Vector3(0.1f,maxEndRow - minStartRow + 1,1);
				Vector3 linePos = lineRowMap_[kvp.Key].transform.position;
				lineRowMap_[kvp.Key].transform.position = new Vector3(linePos.x,linePos.y,((startPos + endPos)/2).z);
			}
		}

	}

	//pos convert
	private int GetRowByNode(int nodeId,int yCount){
	   // Row index within a group: the remainder of nodeId by yCount, so 23 with 10 gives 3.
	   int jungleIndex = nodeId / yCount;
		int beginIndex = jungleIndex * yCount;
		int index = nodeId - beginIndex;
		return index;
	}

	private int GetColByNode(int nodeId,int yCount){
		// Group index: 23 with yCount 10 gives 2.
		return nodeId / yCount;
	}
	//set and get
	public void SetStart(){
		isStart = true;
	}

	private void SetMapNavCollider(){
		int index = 0;
		int x = landMapNav.nodesXCount;
		int y = landMapNav.nodesYCount;
		if(landMapNav.transform){
			foreach(Transform trans in landMapNav.transform){
				// Every direct child is expected to have a Collider; GetComponent returns null
				// otherwise, and this line throws.
				trans.GetComponent<Collider>().enabled = true;
				index ++;
			}
		}
	}
	private void SetObjTrigger(){
		foreach(GameObject go in wallObjs){
			// A kinematic Rigidbody without gravity lets the trigger collider raise trigger events
			// without physics moving the wall.
			go.AddComponent<Rigidbody>();
			go.GetComponent<Rigidbody>().useGravity = false;
			go.GetComponent<Rigidbody>().isKinematic = true;
			go.GetComponent<Collider>().isTrigger = true;
			WallController.Create(go,landMapNav);
		}
	}

	/// <summary>
	/// Rebuilds mapData from str as rows of 0/1 flags, x entries per row. Node ids count row by
	/// row, and rows fill the array from the bottom up: with x 2 and y 2, nodes 0 and 1 fill the
	/// last row and nodes 2 and 3 the first, so str holding node0 and node3 gives [[0,1],[1,0]].
	/// </summary>
	public void GetMapData(MapNav map){
		mapData = "[";
		int x = map.nodesXCount;
		int y = map.nodesYCount;
		int nodeIndex = 0;
		int[,] maps = new int[y,x];
		for(int i = 0;i < y;i ++){
			for(int j = 0;j < x;j ++){
				if(str.Contains("node" + nodeIndex.ToString())){
					maps[y - i - 1,j] = 1;
				}else{
					maps[y - i - 1,j] = 0;
				}
				nodeIndex++;
			}
		}

		for(int m = 0;m < maps.GetLength(0);m ++){
			mapData += "[";
			for(int n = 0;n < maps.GetLength(1);n ++){
				if(maps[m,n] == 0){
					mapData += "0,";
				}else{
					mapData += "1,";
				}
			}
			// Drops the comma after the row's last flag.
			mapData = mapData.Substring(0,mapData.Length - 1);
			mapData += "],";
		}

		// Drops the comma after the last row before closing the outer bracket.
		mapData = mapData.Substring(0,mapData.Length - 1);
		mapData += "]";
	}

	private void DataWriteToConfig(string jsonPath){
		// Builds a JSON object whose root array holds one entry made from the inspector fields and
		// the current mapData.
		JsonValue res = new JsonValue();
		JsonValue rootList = JsonValue.Array();
		rootList.Add(AddToJson(landType,landLevel,landMapNav.nodesXCount ,landMapNav.nodesYCount,mapData));
		res.Add("root",rootList);
		Debug.Log(Application.dataPath + jsonPath);
		BJUtility.WriteFile(Application.dataPath + jsonPath,JsonUtility.ToString(res));
	}

	/// <summary>
	/// col receives nodesXCount and row receives nodesYCount; data is passed as the mapData string,
	/// not as a nested array.
	/// </summary>
	private JsonValue AddToJson(string type,int level,int col,int row,string data){
		JsonValue res = new JsonValue();
		res.Add("type",type);
		res.Add("level",level);
		res.Add("col",col);
		res.Add("row",row);
		res.Add("data",data);
		return res;
	}

	private void ClearnLand(){
		// Destroy takes effect after the current update, so the children stay in place while this
		// loop enumerates them.
		foreach(Transform trans in landMapNav.transform){
			if(!trans.gameObject.activeSelf){
				Destroy(trans.gameObject);
			}
		}
	}


}
