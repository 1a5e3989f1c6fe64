/*
 * Holds one property's display strings as text: its name, current value, next value and maximum.
 */
using System;
using UnityEngine;

namespace Base
{
	public class FashionProp
	{
		/// <summary>
		/// 描述
		/// </summary>
		private string mPropKey;
		/// <summary>
		/// 基础值
		/// </summary>
		private string mPropVal;
		/// <summary>
		/// 基础值的变化值
		/// </summary>
		private string mPropNextVal;
		/// <summary>
		/// 最大值
		/// </summary>
		private string mPropMaxVal;

		public FashionProp()
		{
		}

		public void SetPropKey(string val)
		{
			mPropKey = val;
		}

		public void SetPropVal(string val)
		{
			mPropVal = val;
		}

		public void SetPropNextVal(string val)
		{
			mPropNextVal = val;
		}

		public void SetPropMaxVal(string val)
		{
			mPropMaxVal = val;
		}

		public string GetPropKey()
		{
			return mPropKey;
		}

		public string GetPropVal()
		{
			return mPropVal;
		}

		public string GetPropNextVal()
		{
			return mPropNextVal;
		}

		public string GetPropMaxVal()
		{
			return mPropMaxVal;
		}

		/// <summary>
		/// Parses the next and current values and returns their difference, for example "15" and
		/// "12" give 3; a null, non-numeric or out-of-range value returns 0 instead of throwing.
		/// </summary>
		public int GetLvUpDiffVal()
		{
			try
			{
				return int.Parse(mPropNextVal) - int.Parse(mPropVal);
			}
			catch(Exception e)
			{
				return 0;
			}
		}
    }
}
