/*
 * Keeps a scene-wide singleton that holds skill GameObjects by name, which TBDSkillViewFactory
 * checks before asset bundles when it resolves a skill prefab. Awake publishes the instance and
 * creates a marker object named "TBDSkill". AddSkillObj rebuilds the child list and lookup for a
 * role, then renames the marker after that role. GetSkillObj returns null for names it does not
 * hold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EditorSkillOnPlaying : MonoBehaviour
{
	public static EditorSkillOnPlaying instance;

	public bool AllSave;

	public List<GameObject> skillObjs = new List<GameObject>();

	public Dictionary<string, GameObject> dic = new Dictionary<string, GameObject>();

	public GameObject mSkillStartNameGo;

	public int mRoid;

	public string SKILL_PREFAB_PATH = "Assets/ResInner/skill/0prefab/";

	public string SKILL_SET_PATH = "Assets/Res/precached/effect/_battle/player_skill/";

	private void Awake()
	{
		// The factory's editor lookup runs only while this is non-null, so the lookup is skipped
		// when no such component has woken in the scene.
		instance = this;
		mSkillStartNameGo = new GameObject("TBDSkill");
	}

	public void AddSkillObj(int[] gos, int roldid)
	{
		// Destroy is deferred to the end of the frame, so childCount does not shrink during the
		// loop and every child is visited by index.
		for (int i = 0; i < transform.childCount; i++)
		{
			Destroy(transform.GetChild(i).gameObject);
		}
		skillObjs.Clear();
		dic.Clear();
		for (int i = 0; i < gos.Length; i++)
		{
			string path = SKILL_PREFAB_PATH + "TBDSkill" + gos[i] + ".prefab";
			GameObject prefab = null;
			if (prefab == null)
			{
				continue;
			}
			GameObject go = NGUITools.AddChild(gameObject, prefab);
			go.name = go.name.Replace("(Clone)", string.Empty);
			skillObjs.Add(go);
			dic.Add(go.name, go);
		}
		for (int i = 0; i < gos.Length; i++)
		{
			string cameraPath = SKILL_PREFAB_PATH + "TBDSkill" + gos[i] + "_camera.prefab";
			GameObject cameraPrefab = null;
			if (cameraPrefab == null)
			{
				continue;
			}
			GameObject cameraGo = NGUITools.AddChild(gameObject, cameraPrefab);
			cameraGo.name = cameraGo.name.Replace("(Clone)", string.Empty);
			skillObjs.Add(cameraGo);
			dic.Add(cameraGo.name, cameraGo);
		}
		mRoid = roldid;
		// For example, roldid 70001 renames the marker to "TBDSkill70001".
		mSkillStartNameGo.name = "TBDSkill" + roldid;
	}

	public int GetRoid()
	{
		return mRoid;
	}

	public GameObject GetSkillObj(string skillName)
	{
		// A miss returns null so that the factory moves on to its container and direct-load
		// fallbacks.
		if (dic.ContainsKey(skillName))
		{
			return dic[skillName];
		}
		return null;
	}
}
