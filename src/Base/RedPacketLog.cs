/*
 * Holds one red packet log entry read from server JSON. It can format itself as a localized line
 * and write itself back to JSON with the same keys it reads.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public struct RedPacketLog
	{
		public string id;
		public long createAt;
		public string name;
		public int num;
		
		public void Init(JsonValue json)
		{
			this.id = json.Get("id").GetString();
			this.createAt = json.Get("createdAt").GetLong ();
			this.name = json.Get("targetName").GetString();
			this.num = json.Get("money").GetInt();
		}

		public string ToLogString()
		{
			// The age in seconds is the current time minus createAt, cast to int.
			// GetLanguageKeyFromSecond turns it into a text key and a count, which fill the time
			// string that leads the line, followed by the name and amount.
			int span = (int)(GameManager.GetInstance().GetCurrentTime() - createAt);
			KeyValuePair<string,int> pair = GuildCommonFunc.GetLanguageKeyFromSecond(span);
			string timeStr = string.Format(LanguageManager.GetInstance().GetText(pair.Key), pair.Value.ToString());
			return string.Format(LanguageManager.GetInstance().GetText("red_packet_log_string"), timeStr,name,num);
		}

		/// <summary>
		/// Writes the same keys Init reads, so a log passed through ToJson and then Init keeps its
		/// values.
		/// </summary>
		public JsonValue ToJson()
		{
			JsonValue json = new JsonValue();
			json.Add("id", id);
			json.Add("targetName", name);
			json.Add("money", num);
			json.Add("createdAt", createAt);
			return json;
		}
		
	}
}
