/*
 * Reads one achievement's progress from a JSON object. The task id is read every time; the current
 * value and the value array are read only when those fields are not null, and otherwise stay 0 and
 * an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementInfo
{
	private int mAchieveTaskId;

	private int mCurrentValue;

	private List<int> mCurrentArrayValue = new List<int>();

	public AchievementInfo ()
	{
	}

	public void Init (JsonValue jsonData)
	{
		mAchieveTaskId = jsonData.Get ("achieveTaskId").GetInt();

		if(!jsonData.Get("currentValue").IsNull())
		{
			mCurrentValue = jsonData.Get ("currentValue").GetInt();
		}

		if (!jsonData.Get("currentArrayValue").IsNull())
		{
			for (int i = 0; i < jsonData.Get("currentArrayValue").GetLength(); i++)
			{
				mCurrentArrayValue.Add (jsonData.Get("currentArrayValue").Get(i).GetInt());
			}
		}
	}

	public int GetTaskId()
	{
		return mAchieveTaskId;
	}

	public int GetCurrentValue()
	{
		return mCurrentValue;
	}

	/// <summary>
	/// An empty array is returned as null, so callers get either null or a list with at least one
	/// value.
	/// </summary>
	public List<int> GetCurrentArrayValue()
	{
		if (mCurrentArrayValue == null)
			return null;
		if (mCurrentArrayValue.Count == 0)
			return null;
		return mCurrentArrayValue;
	}
}
