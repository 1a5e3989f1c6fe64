// Stand-in for NGUI (NGUIDebug): logs to the engine's console.
using UnityEngine;

public class NGUIDebug : MonoBehaviour
{
	public static void Log(params object[] objs)
	{
		Debug.Log(string.Join(", ", objs));
	}
}
