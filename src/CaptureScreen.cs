/*
 * Screenshot helper reached through a static Instance: Capture starts a coroutine that saves the
 * full screen as a JPG under the persistent data path and passes the texture and file path to a
 * callback.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class CaptureScreen : MonoBehaviour
{
	public delegate void CaptureDelegate(Texture2D tex, string file);

	public static CaptureScreen Instance;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void Capture(CaptureDelegate callback, string fileName)
	{
		StartCoroutine(DoCapture(callback, fileName));
	}

	private IEnumerator DoCapture(CaptureDelegate callback, string fileName)
	{
		// Waiting for end of frame lets ReadPixels read the finished frame.
		yield return new WaitForEndOfFrame();
		Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();
		string file = Path.Combine(Application.persistentDataPath, fileName);
		File.WriteAllBytes(file, tex.EncodeToJPG());
		if (callback != null)
		{
			callback(tex, file);
		}
	}
}
