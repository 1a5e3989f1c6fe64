/*
 * Holds one NPC's settings read from a JSON record and answers where the NPC stands, which way it
 * faces and whether it appears for a given mainline id. Init must run first, since every other
 * method reads the fields it fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NpcInfo
{
	public int modelId = 70001;

	public string npcName;

	public int id;

	public Vector2 npcPos;

	public string modelName;

	public float rotation;

	public string funcName;

	public string funcDescKey;

	public int jumpId;

	private List<int> npcShowList = new List<int>();

	public void Init(JsonValue infoJson)
	{
		this.modelId = infoJson.Get("modelId").GetInt();
		this.npcName = infoJson.Get("npcName").GetString();
		this.id = infoJson.Get("id").GetInt();
		this.funcDescKey = infoJson.Get("funcDesc").GetString();
		// initPos arrives as an escaped JSON string inside the record, so it is unescaped and
		// parsed a second time before x and y are read.
		JsonValue jsonValue = BJUtility.ToJsonValue(JsonUtility.UnEscapeJavascriptString(infoJson.Get("initPos").GetString()));
		this.npcPos.x = jsonValue.Get("x").GetFloat();
		this.npcPos.y = jsonValue.Get("y").GetFloat();
		this.modelName = infoJson.Get("modelName").GetString();
		this.rotation = infoJson.Get("defRotation").GetFloat();
		this.funcName = infoJson.Get("funcName").GetString();
		this.jumpId = infoJson.Get("jumpId").GetInt();
		this.npcShowList = this.InitShowList(infoJson.Get("isShow").GetString());
	}

	public Vector3 GetNpcWorldPos()
	{
		// The 2D map position maps onto the ground plane: x stays x, y becomes z, and height is 0.
		return new Vector3(this.npcPos.x, 0f, this.npcPos.y);
	}

	public Vector3 GetNpcPosOffset()
	{
		float angle = this.rotation;
		// Half a unit along the facing angle in degrees; for rotation 90 this gives about (0.5, 0,
		// 0), and for 0 it gives (0, 0, 0.5).
		float x = 0.5f * Mathf.Sin(angle * 3.14159274f / 180f);
		float z = 0.5f * Mathf.Cos(angle * 3.14159274f / 180f);
		return new Vector3(x, 0f, z);
	}

	private List<int> InitShowList(string JsonStr)
	{
		List<int> list = new List<int>();
		JsonValue jsonValue = JsonUtility.ToObjectFromJS(JsonStr);
		for (int i = 0; i < jsonValue.GetLength(); i++)
		{
			list.Add(jsonValue.Get(i).GetInt());
		}
		return list;
	}

	public bool IsShow(int mainlineId = -1)
	{
		// A list holding only 0 shows the NPC for every mainline id; otherwise the id must be in
		// the list, so the default -1 matches only if -1 was listed.
		return (this.npcShowList.Count == 1 && this.npcShowList[0] == 0) || this.npcShowList.Contains(mainlineId);
	}
}
