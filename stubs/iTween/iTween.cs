// Stand-in for iTween: MoveTo/RotateTo tweens added to the target as a component, moved in the player loop; oncomplete sent by SendMessage.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string mType;
	Hashtable mArgs;
	float mTime = 1f;
	float mDelay = 0f;
	float mRunTime = 0f;
	bool mLinear = false;
	bool mIsLocal = false;
	bool mOrientToPath = false;
	Vector3 mFrom;
	Vector3 mTo;
	Vector3[] mPath;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hashTable = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2) hashTable.Add(args[i], args[i + 1]);
		return hashTable;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }

	public static void Stop(GameObject target)
	{
		foreach (iTween item in target.GetComponents<iTween>()) Destroy(item);
	}

	public static Vector3 PointOnPath(Transform[] path, float percent)
	{
		Vector3[] points = new Vector3[path.Length];
		for (int i = 0; i < path.Length; i++) points[i] = path[i].position;
		return PointOnPath(points, percent);
	}

	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path.Length == 1) return path[0];
		Vector3[] pts = new Vector3[path.Length + 2];
		System.Array.Copy(path, 0, pts, 1, path.Length);
		pts[0] = pts[1] + (pts[1] - pts[2]);
		pts[pts.Length - 1] = pts[pts.Length - 2] + (pts[pts.Length - 2] - pts[pts.Length - 3]);
		int numSections = pts.Length - 3;
		int currPt = Mathf.Min(Mathf.FloorToInt(percent * numSections), numSections - 1);
		if (currPt < 0) currPt = 0;
		float u = percent * numSections - currPt;
		Vector3 a = pts[currPt];
		Vector3 b = pts[currPt + 1];
		Vector3 c = pts[currPt + 2];
		Vector3 d = pts[currPt + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	public static void PutOnPath(GameObject target, Transform[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}

	public static void PutOnPath(Transform target, Transform[] path, float percent)
	{
		target.position = PointOnPath(path, percent);
	}

	/// <summary>
	/// Draws nothing in this stub, unlike iTween, which draws the path's curve with Gizmos.
	/// </summary>
	public static void DrawPath(Transform[] path, Color color) { }

	static void Launch(GameObject target, Hashtable args, string type)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.mType = type;
		tween.mArgs = args;
		// Only time and delay set the timing here; iTween's speed argument, which it uses in place
		// of time, is ignored by this stub.
		if (args.Contains("time")) tween.mTime = System.Convert.ToSingle(args["time"]);
		if (args.Contains("delay")) tween.mDelay = System.Convert.ToSingle(args["delay"]);
		if (args.Contains("islocal")) tween.mIsLocal = (bool)args["islocal"];
		if (args.Contains("orienttopath")) tween.mOrientToPath = (bool)args["orienttopath"];
		// Every ease type other than linear plays as easeOutExpo in this stub, while iTween
		// applies the named curve; with no easetype given, both use easeOutExpo.
		if (args.Contains("easetype")) tween.mLinear = string.Equals(args["easetype"].ToString(), "linear", System.StringComparison.OrdinalIgnoreCase);
	}

	void Start()
	{
		Transform t = transform;
		if (mType == "move")
		{
			mFrom = mIsLocal ? t.localPosition : t.position;
			if (mArgs.Contains("path"))
			{
				object path = mArgs["path"];
				Vector3[] points;
				if (path is Transform[])
				{
					Transform[] trans = (Transform[])path;
					points = new Vector3[trans.Length];
					for (int i = 0; i < trans.Length; i++) points[i] = trans[i].position;
				}
				else points = (Vector3[])path;
				if (mFrom == points[0]) mPath = points;
				else
				{
					mPath = new Vector3[points.Length + 1];
					mPath[0] = mFrom;
					System.Array.Copy(points, 0, mPath, 1, points.Length);
				}
				mTo = points[points.Length - 1];
			}
			else mTo = mArgs["position"] is Transform ? ((Transform)mArgs["position"]).position : (Vector3)mArgs["position"];
		}
		else
		{
			mFrom = mIsLocal ? t.localEulerAngles : t.eulerAngles;
			mTo = mArgs["rotation"] is Transform ? ((Transform)mArgs["rotation"]).eulerAngles : (Vector3)mArgs["rotation"];
			for (int i = 0; i < 3; i++)
			{
				float diff = mTo[i] - mFrom[i];
				if (diff > 180f) mFrom[i] += 360f;
				else if (diff < -180f) mFrom[i] -= 360f;
			}
		}
	}

	void Update()
	{
		if (mDelay > 0f)
		{
			mDelay -= Time.deltaTime;
			return;
		}
		mRunTime += Time.deltaTime;
		bool done = mTime <= 0f || mRunTime >= mTime;
		float percent = done ? 1f : mRunTime / mTime;
		Apply(mLinear ? percent : EaseOutExpo(percent));
		if (done)
		{
			Destroy(this);
			if (mArgs.Contains("oncomplete"))
			{
				GameObject receiver = mArgs.Contains("oncompletetarget") ? (GameObject)mArgs["oncompletetarget"] : gameObject;
				object param = mArgs.Contains("oncompleteparams") ? mArgs["oncompleteparams"] : null;
				receiver.SendMessage((string)mArgs["oncomplete"], param, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void Apply(float percent)
	{
		Transform t = transform;
		if (mType == "move")
		{
			Vector3 pos = mPath != null ? PointOnPath(mPath, percent) : mFrom + (mTo - mFrom) * percent;
			if (mOrientToPath && mPath != null && percent < 1f) t.LookAt(PointOnPath(mPath, Mathf.Min(percent + 0.05f, 1f)));
			if (mIsLocal) t.localPosition = pos;
			else t.position = pos;
		}
		else
		{
			Vector3 rot = mFrom + (mTo - mFrom) * percent;
			if (mIsLocal) t.localRotation = Quaternion.Euler(rot);
			else t.rotation = Quaternion.Euler(rot);
		}
	}

	static float EaseOutExpo(float value)
	{
		return -Mathf.Pow(2f, -10f * value) + 1f;
	}
}
