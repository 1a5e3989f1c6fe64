using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs submitted NetCallables on worker threads and hands each result to its handler in Update,
/// on the main thread. Blocking commands run one at a time, in the order they were submitted; a
/// task leaves the queue before its handler runs, so HasTask is false in the last handler.
/// </summary>
public class ExecutionManager : MonoBehaviour
{
	protected class ExecutionTask
	{
		public NetCallable callable;
		public NetCallableHandler handler;
		public System.Threading.Tasks.Task<NetResponse> future;
	}

	private static ExecutionManager instance_;

	protected List<ExecutionTask> tasks_ = new List<ExecutionTask>();

	public static ExecutionManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = Create<ExecutionManager>();
		}
		return instance_;
	}

	protected static T Create<T>() where T : ExecutionManager
	{
		GameObject go = new GameObject(typeof(T).Name);
		DontDestroyOnLoad(go);
		return go.AddComponent<T>();
	}

	public void Init()
	{
		tasks_.Clear();
	}

	public void Clear()
	{
		tasks_.Clear();
	}

	public bool HasTask()
	{
		return tasks_.Count > 0;
	}

	public void SubmitAndManage(NetCallable callable, NetCallableHandler handler)
	{
		ExecutionTask task = new ExecutionTask();
		task.callable = callable;
		task.handler = handler;
		tasks_.Add(task);
		StartTasks();
	}

	protected virtual bool IsSerial()
	{
		return true;
	}

	void StartTasks()
	{
		for (int i = 0; i < tasks_.Count; i++)
		{
			ExecutionTask task = tasks_[i];
			if (task.future == null)
			{
				NetCallable callable = task.callable;
				task.future = System.Threading.Tasks.Task.Run(() => callable.Call());
			}
			if (IsSerial())
			{
				break;
			}
		}
	}

	void Update()
	{
		for (int i = 0; i < tasks_.Count; )
		{
			ExecutionTask task = tasks_[i];
			if (task.future == null || !task.future.IsCompleted)
			{
				if (IsSerial())
				{
					break;
				}
				i++;
				continue;
			}

			tasks_.RemoveAt(i);
			StartTasks();
			NetResponse response = task.future.Result;
			if (response != null)
			{
				task.handler.SuccessCallback(response);
			}
			else
			{
				task.handler.FailCallback();
			}
		}
	}
}
