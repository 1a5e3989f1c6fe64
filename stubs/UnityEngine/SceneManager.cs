// Stand-in for the Unity engine (UnityEngine.SceneManagement): loads complete on a later frame with no content.
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		internal string mName;
		internal int mIndex;

		public string name { get { return mName ?? ""; } }
		public int buildIndex { get { return mIndex; } }
	}

	public static class SceneManager
	{
		static Scene sActive = new Scene { mName = "SystemStartup", mIndex = 0 };

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Load(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Load(sceneName, mode); }

		/// <summary>
		/// Each load finishes on the next queued frame and brings in no objects from the scene, and
		/// buildIndex just counts single-mode loads, whereas Unity builds the scene's contents and
		/// takes buildIndex from the build settings.
		/// </summary>
		static AsyncOperation Load(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.sNextFrame.Add(() =>
			{
				if (mode == LoadSceneMode.Single)
				{
					Engine.DestroySceneObjects();
					sActive = new Scene { mName = sceneName, mIndex = sActive.mIndex + 1 };
				}
				Scene s = new Scene { mName = sceneName, mIndex = sActive.mIndex };
				op.Complete();
				sceneLoaded?.Invoke(s, mode);
				foreach (GameObject go in Engine.AllObjects())
					if (go.transform.parent == null && go.activeInHierarchy) go.BroadcastMessage("OnLevelWasLoaded", s.buildIndex, SendMessageOptions.DontRequireReceiver);
			});
			return op;
		}
	}
}

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		bool mDone;
		float mProgress;

		public bool isDone { get { return mDone; } }
		public float progress { get { return mProgress; } }
		public event Action<AsyncOperation> completed;

		internal void Complete()
		{
			mDone = true;
			mProgress = 1f;
			completed?.Invoke(this);
		}
	}
}
