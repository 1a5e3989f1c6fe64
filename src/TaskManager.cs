/*
 * Runs IEnumerator tasks that can be paused, resumed and stopped, on a hidden TaskManager object
 * created on first use and kept across scene loads. CreateTask only wraps the coroutine; nothing
 * runs until Start, which drives it through CallWrapper on the singleton. The wrapper advances the
 * inner enumerator step by step, passes its yielded values up, and raises Finished once when the
 * loop ends, with true only if Stop was called.
 */
using UnityEngine;
using System.Collections;

public class TaskManager : MonoBehaviour
{
	public class TaskState
	{
		public delegate void FinishedHandler(bool manual);
		public event FinishedHandler Finished;

		IEnumerator coroutine;
		bool running;
		bool paused;
		bool stopped;

		public TaskState(IEnumerator c)
		{
			coroutine = c;
		}

		public bool Running
		{
			get { return running; }
		}

		public bool Paused
		{
			get { return paused; }
		}

		public void Pause()
		{
			paused = true;
		}

		public void Unpause()
		{
			paused = false;
		}

		public void Start()
		{
			running = true;
			singleton.StartCoroutine(CallWrapper());
		}

		public void Stop()
		{
			// Takes effect at the wrapper's next loop check, so the step currently yielded still
			// completes first.
			stopped = true;
			running = false;
		}

		IEnumerator CallWrapper()
		{
			// Waits one frame first, so a Pause or Stop right after Start applies before the
			// task's first step.
			yield return null;
			IEnumerator e = coroutine;
			while (running)
			{
				if (paused)
				{
					yield return null;
				}
				else if (e != null && e.MoveNext())
				{
					// Each value the task yields is passed up to Unity, so waits inside the task
					// still apply.
					yield return e.Current;
				}
				else
				{
					running = false;
				}
			}

			FinishedHandler handler = Finished;
			if (handler != null)
			{
				handler(stopped);
			}
		}
	}

	static TaskManager singleton;

	public static TaskState CreateTask(IEnumerator coroutine)
	{
		if (singleton == null)
		{
			GameObject go = new GameObject("TaskManager");
			DontDestroyOnLoad(go);
			singleton = go.AddComponent<TaskManager>();
		}
		return new TaskState(coroutine);
	}
}
