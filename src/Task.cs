/*
 * Wraps a TaskManager.TaskState built from a coroutine. It passes start, stop, pause and state
 * queries through to that state, and raises its own Finished event with the same manual flag.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;


	public class Task
	{
		public delegate void FinishedHandler(bool manual);
		public event FinishedHandler Finished;
		
		TaskManager.TaskState task;
		
		public Task(IEnumerator c, bool autoStart = true)
		{
			this.task = TaskManager.CreateTask(c);
			this.task.Finished += this.TaskFinished;
			
			// When autoStart is false, the coroutine waits until Start is called.
			if(autoStart)
				Start();	
		}
		
		public bool Running
		{
			get { return task.Running; }
		}

		public bool Paused
        {
			get { return task.Paused; }
		}

		public void Start()
		{
			task.Start();
		}
	
		public void Stop()
		{
			task.Stop();
		}
	
		public void Pause()
		{
			task.Pause();			
		}
	
		public void Unpause()
		{
			task.Unpause();	
		}
	
		void TaskFinished(bool manual)
		{
			if(Finished != null)
				Finished(manual);
		}

	}
