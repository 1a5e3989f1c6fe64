/*
 * Runs a navigation path: a JSON array of step strings, each holding an object path, an optional
 * "(param)" and an optional ";code". OpenPage starts a coroutine that handles the steps in order.
 * For each step it finds the object, or, for a bare panel name, the open panel or a newly created
 * one. It then waits until GuidePause reports the object ready and triggers its event with the
 * parameter. Each step waits at least one frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NavigationManager : MonoBehaviour
{
	public static NavigationManager Instance
	{
		get
		{
			return NavigationManager.instance_;
		}
	}

	public void Awake()
	{
		NavigationManager.instance_ = this;
	}

	public void OpenPage(string path)
	{
		// Only string.Empty falls back to the built-in Path route; a null path passes on as is.
		if (path == string.Empty)
		{
			path = this.Path;
		}
		this.mJsonPath = JsonUtility.ToObjectFromJS(path);
		base.StartCoroutine(this.Execute());
	}

	private IEnumerator Execute()
	{
		GameObject go = null;
		JsonValue jsonPath = this.mJsonPath;
		int i = 0;
		while (i < jsonPath.GetLength())
		{
			JsonValue curPath = jsonPath.Get(i);
			string stepStr = curPath.GetString();
			this.mCode = this.GetCode(stepStr);
			string para = this.GetPara(stepStr);
			this.mPara = para;
			string s = this.GetPath(stepStr);
			BJDebug.LogCG("Para:" + this.mPara);
			BJDebug.LogCG("s:" + s);
			go = FindObjBJUtility.Find(s, true);
			yield return 0;
			// A step naming a panel then takes the open one (under the UI anchor), or else opens
			// it: the panel's prefab has its name.
			string panelName = s.Trim('/');
			// For example, "ArenaPanel/" trims to "ArenaPanel" and counts as a panel step, while
			// "ArenaPanel/02ArenaRank" keeps its slash and uses the Find result.
			if (panelName.IndexOf('/') < 0)
			{
				Transform panel = FindObjBJUtility.panelParent.Find(panelName);
				go = panel != null ? panel.gameObject : AssetBundleLoad.Instance.CreateGameObject(panelName);
			}
			// A step whose object is not found is skipped without notice, and the next step runs.
			if (go != null)
			{
				while (!GuidePause.IsUIReady(go))
				{
					BJDebug.Log("..........wait init obj.name = " + go.name);
					yield return 1;
				}
				FindObjBJUtility.TriggerEvent(go, para);
			}
			i++;
		}
		yield break;
	}

	public void OpenPage(JsonValue jsonPath)
	{
		this.mJsonPath = jsonPath;
		base.StartCoroutine(this.Execute());
	}

	/// <summary>
	/// Wraps one step string in a one-element JSON array without escaping it.
	/// </summary>
	public void OpenNav(string opStr)
	{
		this.OpenPage("[\"" + opStr + "\"]");
	}

	/// <summary>
	/// "ArenaPanel/02ArenaRank;21303" gives 21303, and a string with no ';' gives 0. int.Parse
	/// throws if the last part is not a number.
	/// </summary>
	public int GetCode(string str)
	{
		string[] array = str.Split(';');
		if (array.Length > 1)
		{
			return int.Parse(array[array.Length - 1]);
		}
		return 0;
	}

	/// <summary>
	/// The parameter counts only when ')' is the last character: "Btn(3)" gives "3" but "Btn(3);21"
	/// gives empty. "(Clone)" is treated as no parameter.
	/// </summary>
	public string GetPara(string str)
	{
		int openIndex = str.LastIndexOf("(");
		int closeIndex = str.LastIndexOf(")");
		if (openIndex != -1)
		{
			if (closeIndex + 1 < str.Length)
			{
				return string.Empty;
			}
			str = str.Substring(openIndex + 1, closeIndex - openIndex - 1);
			if (str == "Clone")
			{
				return string.Empty;
			}
			return str;
		}
		return string.Empty;
	}

	/// <summary>
	/// The path ends at the first '(', or else at the first ';': "ArenaPanel/;21300" gives
	/// "ArenaPanel/".
	/// </summary>
	public string GetPath(string str)
	{
		int endIndex = str.IndexOf("(");
		if (endIndex == -1)
		{
			endIndex = str.IndexOf(';');
		}
		if (endIndex != -1)
		{
			return str = str.Substring(0, endIndex);
		}
		return str;
	}

	private const char SEMICOLON = ';';

	private const string BRACE_LEFT = "(";

	private const string BRACE_RIGHT = ")";

	private int mCode;

	private JsonValue mJsonPath;

	private string mPara = string.Empty;

	public string Path = "[\"ArenaPanel/;21300\",\"ArenaPanel/02ArenaRank;21303\"]";

	private static NavigationManager instance_;
	public bool IsTest;

    private GuidePause mGuideBehavior;
}
