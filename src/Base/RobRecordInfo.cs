/*
 * A RobRecordInfo holds nothing: its constructor takes a record JSON and ignores it.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Base
{
	public class RobRecordInfo
	{
		
		public RobRecordInfo(JsonValue json)
		{
		}
	}
}
