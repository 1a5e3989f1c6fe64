/*
 * Works out, for one character's AwakeInfo, which awake types can be raised and whether any can.
 * It stores a per-type flag array and broadcasts "awake_tip_change" only when that state changes
 * between calls. AwakeManager calls CheckTips and then reads IsTip and GetEidolonID.
 */
using System.Collections.Generic;

namespace Base
{
	public class AwakeTipHandler
	{
		private AwakeInfo mInfo;
		private EidolonInfo eInfo;
		private bool mIsTip;
		private string mAwakeCanUpStr;
		/// <summary>
		/// Keyed by the character id only, so it holds at most this handler's one entry.
		/// </summary>
		private Dictionary<int, bool[]> mAwakeCanUpMap = new Dictionary<int, bool[]>();
		private string mStateStr;

		public AwakeTipHandler(AwakeInfo info)
		{
			mInfo = info;
		}

		/// <summary>
		/// type is 1-based, so type 1 reads flag index 0. It returns false until CheckTips has run
		/// once.
		/// </summary>
		public bool IsThisTypeTip(int type, int id)
		{
			if (mAwakeCanUpMap.ContainsKey(id))
			{
				return mAwakeCanUpMap[id][type-1];
			}
			return false;
		}

		public bool IsTip()
		{
			NavigationStepData nav_data = NavigationDataManager.instance.GetNavPathConfig(10032);
			// While the guide step for navigation config 10032 exists and isn't fulfilled, no tip
			// is shown, whatever the cached flag says.
			if (nav_data != null && !GuideCondition.IsFulfil(nav_data.conditionConfig, false))
			{
				return false;
			}
			return mIsTip;
		}

		public void CheckTips()
		{
			mIsTip = CanAwakeUp();
			string state = ToStateString();
			// mStateStr starts null, so the first CheckTips always broadcasts.
			if (!state.Equals(mStateStr))
			{
				EventNotificationCenter.GetInstance().Broadcast("awake_tip_change", mInfo.GetId());
				mStateStr = state;
			}
		}

		/// <summary>
		/// If the character is an eidolon with tips turned off, it returns false and keeps the
		/// earlier flags and string. Otherwise it checks each type from 1 to GetCount() with
		/// isCanUp and records a 0/1 flag per type. The result is true when any flag is set.
		/// </summary>
		private bool CanAwakeUp()
		{
			eInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mInfo.GetId());
			if (eInfo != null)
			{
				if (!eInfo.IsTipOpen())
				{
					return false;
				}
			}
			bool isTip = false;
			mAwakeCanUpStr = string.Empty;
			int canAwakeType = 0;
			bool[] canUpType = new bool[mInfo.GetCount()];
			for (int n = 0; n < canUpType.Length; n ++)
			{
				canUpType[n] = false;
			}
			for (int i = 0; i < mInfo.GetCount(); i ++)
			{
				canAwakeType = i + 1;
				isTip |= mInfo.isCanUp(canAwakeType);
				if (mInfo.isCanUp(canAwakeType))
				{
					canUpType[i] = true;
				}
			}
			for (int i = 0; i < canUpType.Length; i++)
			{
				mAwakeCanUpStr += (canUpType[i] ? 1 : 0).ToString();
			}

			mAwakeCanUpMap[mInfo.GetId()] = canUpType;
			return isTip;
		}

		/// <summary>
		/// eInfo is set by CanAwakeUp, so this returns 0 before the first CheckTips and for ids
		/// with no eidolon info, such as the hero.
		/// </summary>
		public int GetEidolonID()
		{
			if(eInfo != null)
			{
				return eInfo.GetEidolonID();
			} else {
				return 0;
			}

		}

		/// <summary>
		/// Per-type flags followed by the overall flag. For example, four types with types 1 and 3
		/// raisable give "1010" + "1" = "10101".
		/// </summary>
		private string ToStateString()
		{
			string awakeTip = mAwakeCanUpStr + (mIsTip ? 1 : 0).ToString();
			return awakeTip;
		}
	}
}
