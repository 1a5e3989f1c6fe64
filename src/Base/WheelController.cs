/*
 * Spins the wheel object about its local X axis in 36-degree steps per plane, driven by a timer
 * tick. TurnWheel sets the target angle and starts the timer. Each tick moves the angle x toward
 * the target at 15 degrees until the last 360 degrees, then ever slower down to 5 degrees. After
 * every step, planes whose world z is greater than the wheel's are hidden. On reaching the target
 * it resets its state, calls the delegate set by SetDelegate and stops the timer.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class WheelController
	{
		private LSharpBehavior 			    mBehavior;

		private GameObject 					wheel;
		private List<GameObject> 			planes 						= new List<GameObject> ();

		/// <summary>
		/// Only set in SetRandomState, to 0, so every turn's target is measured from plane 0.
		/// </summary>
		private int 						currentPlaneId;
		private int 						targetPlaneId;
		/// <summary>
		/// A value of 1 is above the idle x of 0, so TimeTick does nothing until TurnWheel sets a
		/// real target.
		/// </summary>
		private int 						targetX = 1;
		private int 						x;
		private int 						offsetSpeed = 15;
		private int 						slowSpeed = 1;
		private bool 						IsTurn;
		private float 						worldPosZ;

		private SystemDelegate.VoidDelegate callBack_;
		private Timer						mTimer;

		public WheelController(LSharpBehavior behavior)
		{
			mBehavior = behavior;

			wheel = mBehavior.gameObject;
			worldPosZ = wheel.transform.position.z;
			for(int i = 0;i < wheel.transform.childCount;i ++)
			{
				planes.Add (wheel.transform.GetChild (i).gameObject);
			}
			SetRandomState ();
			SetShowPlanes ();
			InitTimeTick ();
		}

		void SetShowPlanes()
		{
			foreach(GameObject plane in planes)
			{
				if (plane.transform.position.z > worldPosZ)
				{
					plane.SetActive (false);
				}
				else
				{
					plane.SetActive (true);
				}
			}
		}

		private void SetRandomState()
		{
			currentPlaneId = 0;
			x = -currentPlaneId * 36;
			wheel.transform.localRotation = Quaternion.Euler (new Vector3 (x, 0, 0));
			x = 0;
		}

		public void TurnWheel(int target, int circle)
		{
			targetPlaneId = target;
			// Adds at least one full turn plus the extra circles, then 36 degrees per plane. For
			// example, target 3 and circle 1 from plane 0 gives -(360 + 360) - 3*36 = -828.
			targetX = -(360 + circle * 360) - ((targetPlaneId - currentPlaneId) * 36) ;
			IsTurn = true;
			// The visible rotation restarts from zero, matching x, which is 0 when idle.
			wheel.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
			mTimer.StartTimer ();
		}

		private void InitTimeTick()
		{
			mTimer = Timer.Create (mBehavior.gameObject, new Timer.TimeTickDel (TimeTick), 0, Time.deltaTime);
		}

		private void TimeTick(float time)
		{
			if(IsTurn)
			{
				if (x > targetX)
				{
					// Within the final 360 degrees the step is 15 minus a growing counter, so 14,
					// 13 and so on, never below 5.
					if (x <= targetX + 360)
					{
						offsetSpeed = 15 - slowSpeed;
						slowSpeed++;
						if(offsetSpeed < 5)
						{
							offsetSpeed = 5;
						}

						x -= offsetSpeed;
						if(x <= targetX)
						{
							// Clamping lands x exactly on targetX, so the next tick takes the
							// equality branch and finishes.
							x = targetX;
						}

						wheel.transform.localRotation = Quaternion.Euler (new Vector3 (x, 0, 0));
					}
					else if (x >= targetX + 360)
					{
						x -= offsetSpeed;
						wheel.transform.localRotation = Quaternion.Euler (new Vector3 (x, 0, 0));
					}

					SetShowPlanes ();
				}
				else if (x == targetX)
				{
					IsTurn = false;
					x = 0;
					targetX = 1;
					offsetSpeed = 15;
					slowSpeed = 1;

					if(callBack_ != null)
					{
						callBack_ ();
					}
					mTimer.StopTimer();
				}
			}
		}

		public bool GetIsTurn()
		{
			return IsTurn;
		}

		public void SetDelegate(SystemDelegate.VoidDelegate callBack)
		{
			callBack_ = callBack;
		}
	}

}
