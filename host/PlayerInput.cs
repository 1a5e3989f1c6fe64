// The player's typed input: `tap <path>`, `type <path> <text>` and `show` lines from stdin, acted on while frames run.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public static class PlayerInput
{
	static readonly ConcurrentQueue<string> sLines = new ConcurrentQueue<string>();
	static Thread sReader;
	static string sLine;
	static GameObject sSeen;
	static float sGiveUp, sNext;
	static HashSet<GameObject> sScreens = new HashSet<GameObject>();

	// An object's path from its scene root, or the end of one (a name) that one active object has.
	public static GameObject Find(string path) { return Find(path, out _); }

	static GameObject Find(string path, out string why)
	{
		List<string> named = new List<string>();
		GameObject found = null;
		foreach (Transform t in Roots().SelectMany(All))
		{
			string p = Path(t);
			if (p == path) { why = null; return t.gameObject; }
			if (p.EndsWith("/" + path)) { named.Add(p); found = t.gameObject; }
		}
		why = named.Count == 1 ? null : named.Count == 0 ? "[Input] " + path + " is not there" : "[Input] " + path + " names " + string.Join(", ", named);
		return named.Count == 1 ? found : null;
	}

	// A finger's tap, as NGUI's UICamera sends it: press, release, click.
	public static bool Tap(string path)
	{
		GameObject go = Find(path, out string why);
		if (go == null) { Console.WriteLine(why); return false; }
		UICamera.Notify(go, "OnPress", true);
		UICamera.Notify(go, "OnPress", false);
		UICamera.Notify(go, "OnClick", null);
		return true;
	}

	public static bool Type(string path, string text)
	{
		UIInput input = Find(path, out string why)?.GetComponent<UIInput>();
		if (input == null) { Console.WriteLine(why ?? "[Input] " + path + " has no UIInput"); return false; }
		input.value = text;
		return true;
	}

	// Each open screen, its active labels (path: text) and its buttons (objects a tap reaches).
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject screen in Screens())
		{
			sb.AppendLine(Path(screen.transform));
			foreach (Transform t in All(screen.transform))
			{
				UILabel label = t.GetComponent<UILabel>();
				if (label != null) sb.AppendLine("\tlabel " + Path(t) + ": " + label.text.Replace("\n", "\\n"));
				if (t.GetComponents<MonoBehaviour>().Any(IsButton)) sb.AppendLine("\tbutton " + Path(t));
			}
		}
		return sb.ToString();
	}

	// The host's part, once a frame: report screens that opened, then take and act on the typed lines.
	public static void Frame(bool fast)
	{
		if (sReader == null)
		{
			sReader = new Thread(() => { string line; while ((line = Console.ReadLine()) != null) sLines.Enqueue(line); }) { IsBackground = true };
			sReader.Start();
		}
		HashSet<GameObject> screens = new HashSet<GameObject>(Screens());
		float now = Time.unscaledTime;
		foreach (GameObject go in screens) if (!sScreens.Contains(go)) { Console.WriteLine("[Screen] " + Path(go.transform)); sNext = Math.Max(sNext, now + 1f); }
		sScreens = screens;
		// The frames settle once no request waits for its reply, the login waits for the player, no scene loads and no screen opened for a second.
		LoginManager login = LoginManager.GetInstance();
		if (ExecutionManager.GetInstance() != null && ExecutionManager.GetInstance().HasTask() || login != null && login.GetState() != LoginState.Idle && login.GetState() != LoginState.Login
			|| HTSceneManager.GetInstance() != null && HTSceneManager.GetInstance().IsLoadingScene())
			sNext = Math.Max(sNext, now + 1f);

		if (sLine == null && now >= sNext && sLines.TryDequeue(out sLine))
		{
			Console.WriteLine("> " + sLine);
			sGiveUp = now + 20f;
		}
		if (sLine != null && Act(sLine, now >= sGiveUp))
		{
			sLine = null;
			sNext = now + 1f;
		}
		if (fast && (sLine != null || now < sNext)) Thread.Sleep(2);
	}

	// A line acts once its object has been there a frame (so its Start has run; `show`: once a screen is open), or when the wait is over.
	static bool Act(string line, bool giveUp)
	{
		string[] words = line.Trim().Split(' ', 2);
		string path = words.Length > 1 ? words[1].Trim() : "", text = "";
		if (words[0] == "show")
		{
			if (!giveUp && !Screens().Any()) return false;
			Console.Write(Show());
			return true;
		}
		if (words[0] == "type" && path.Contains(' ')) { text = path.Substring(path.IndexOf(' ') + 1); path = path.Remove(path.IndexOf(' ')); }
		if (words[0] != "tap" && words[0] != "type" || path == "")
		{
			Console.WriteLine("[Input] lines: tap <path>, type <path> <text>, show");
			return true;
		}
		GameObject go = Find(path);
		if (!giveUp && (go == null || go != sSeen)) { sSeen = go; return false; }
		sSeen = null;
		if (words[0] == "tap") Tap(path);
		else Type(path, text);
		return true;
	}

	static IEnumerable<GameObject> Screens()
	{
		return Roots().SelectMany(ScreensUnder);
	}

	// A screen: an object with a UIPanel, or a child of UI_Root (UIRoot) or of its UI camera; what is under it is its own.
	static IEnumerable<GameObject> ScreensUnder(Transform t)
	{
		Transform p = t.parent;
		if (t.GetComponent<UIRoot>() == null && t.GetComponent<UICamera>() == null
			&& (t.GetComponent<UIPanel>() != null || p != null && (p.GetComponent<UIRoot>() != null || p.GetComponent<UICamera>() != null)))
			return new[] { t.gameObject };
		return t.Cast<Transform>().Where(c => c.gameObject.activeInHierarchy).SelectMany(ScreensUnder);
	}

	static bool IsButton(MonoBehaviour c)
	{
		if (c is UIEventListener l) return l.onClick != null;
		for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			if (t.GetMember("OnClick", MemberTypes.Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Length > 0) return true;
		return false;
	}

	static IEnumerable<Transform> Roots()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(go => go.transform.parent == null).Select(go => go.transform);
	}

	static IEnumerable<Transform> All(Transform t)
	{
		return new[] { t }.Concat(t.Cast<Transform>().Where(c => c.gameObject.activeInHierarchy).SelectMany(All));
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}
