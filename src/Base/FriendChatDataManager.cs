/*
 * Keeps each chat contact's profile, last messages and last save time in memory, and mirrors every
 * contact to its own JSON file under a folder named after the logged-in player's id. The
 * constructor replaces any earlier instance and subscribes to two notifications. The first
 * player-info notification stores the player id and then loads all saved files, so the folder path
 * exists before it is read. Sending, receiving and profile updates rewrite the contact's file and
 * keep a most-recent-first contact list capped at GlobalConfig.maxRecentContactsCount. The red-dot
 * state of each contact is combined with pending friend requests into one UI notification.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Base
{
	public class FriendChatDataManager {

		const string FOLDER_NAME = "FriendChat/";
		const string USER_FOLDER_NAME = "ChatData_";

		#region instance

		private static FriendChatDataManager instance_;

		private LSharpBehavior mBehavior;
		
		/// <summary>
		/// An earlier instance is told to Destroy first, which unsubscribes its listeners, so only
		/// the newest manager reacts to the two notifications.
		/// </summary>
		public FriendChatDataManager(LSharpBehavior behavior)
		{		
			mBehavior = behavior;
			
			if(instance_ != null)
			{
				instance_.Destroy();
			}
			instance_ = this;	
			
			EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
			EventNotificationCenter.GetInstance().AddListener("refresh_chat_red", InitChatRed);
		}
		
		public static FriendChatDataManager GetInstance()
		{
			return instance_;
		}

		public void Destroy()
		{
			EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
			EventNotificationCenter.GetInstance().RemoveListener("refresh_chat_red", InitChatRed);
		}

		/// <summary>
		/// The friend limit levels are refreshed on every notification. The player id is stored and
		/// the files are loaded only on the first one, and in that order, because GetMyPath builds
		/// the folder from the stored id.
		/// </summary>
		private void NetLoadInfo(JsonValue jsonData)
		{
			if(jsonData.HasKey("addFriendLimitInfo"))
			{
				JsonValue dataInfo = jsonData.Get("addFriendLimitInfo");
				requestLimitLevel = dataInfo.Get("level").GetInt();
				msgLimitLevel = dataInfo.Get("msgLevel").GetInt();
			}
			
			if(isFirst)
			{
				PlayerInfo.GetInstance().SetGpId(jsonData.Get("gpId").GetString());

				Init();
				isFirst = false;
			}
		}
		
		#endregion
		
		#region data

		/// <summary>
		/// Cap on dialog entries kept per contact, both when loading a file and when adding a
		/// message.
		/// </summary>
		public const int MAX_MSG_PER_CONTACT	= 50;
		
		/// <summary>
		/// Contact ids ordered newest first; index 0 is the most recently saved contact.
		/// </summary>
		List<string> recentList
			= new List<string>();
		
		Dictionary<string, FriendData> dataCache
			= new Dictionary<string, FriendData>();
		
		Dictionary<string, List<JsonValue>> dialogCache
			= new Dictionary<string, List<JsonValue>>();

		/// <summary>
		/// Save time per contact, used to sort recentList on load and reused by saves that must not
		/// move the contact in the list.
		/// </summary>
		Dictionary<string, long> lastSaveTimeDic
			= new Dictionary<string, long>();

		public int requestLimitLevel;
		public int msgLimitLevel;

		bool isFirst = true;
		
		/// <summary>
		/// Reads every file in the player's folder, fills the caches, sorts the contacts and
		/// deletes those beyond the recent-contact cap. Nothing happens if the folder does not
		/// exist yet.
		/// </summary>
		private void Init()
		{
			string writingDir = BJUtility.GetWritablePath(GetMyPath());
			if(!Directory.Exists(writingDir)) return;
		
			string[] fileArray = Directory.GetFiles(writingDir);
			foreach(string path in fileArray)
			{
				string suffixStr = string.Empty;
				if(PlatformMetaData.Instance.isDebugMode)
				{
					suffixStr = ".json";
				}
				else
				{
					suffixStr = ".bjs";
				}
				// Debug builds use the .json suffix and other builds .bjs. Group 1 captures the
				// path from the player folder up to, but not including, the suffix, and that
				// relative path is handed to ReadJsonFromFile.
				string patternStr = "("+ GetMyPath() + "[\\s\\S]*)" + suffixStr;

				Regex r = new Regex(patternStr);
				if(r.IsMatch(path))
				{
					string gpId = r.Match(path).Groups[1] + "";
					
					JsonValue info = BJUtility.ReadJsonFromFile(gpId);
					JsonValue data = info.Get("data");
					FriendData mData = new FriendData(data);
					// The cache key is the gpId stored inside the file, not the file name.
					string gp = mData.gpId;
					
					dataCache[gp] = mData;
					
					JsonValue dialog = info.Get("dialog");
					List<JsonValue> dialogs = new List<JsonValue>();
					// Only the first MAX_MSG_PER_CONTACT entries are kept; saves put the newest
					// message at index 0.
					for(int i = 0; i < dialog.GetLength() && i < MAX_MSG_PER_CONTACT; i++)
					{
						dialogs.Add(dialog.Get(i));
					}
					dialogCache[gp] = dialogs;

					long lastSaveTime = info.Get("lastTime").GetLong();
					lastSaveTimeDic[gp] = lastSaveTime;
					recentList.Add(gp);
				}
			}

			// Newest lastTime goes first.
			recentList.Sort((string a, string b) => {
				return lastSaveTimeDic[b].CompareTo(lastSaveTimeDic[a]);
			});
			// The ids to drop are copied first, because RemoveARecentContact removes entries from
			// recentList while the loop would still be reading it.
			if(recentList.Count > GlobalConfig.maxRecentContactsCount)
			{
				List<string> willBeDeleteList = new List<string>();
				for(int i = GlobalConfig.maxRecentContactsCount; i < recentList.Count; i++)
				{
					willBeDeleteList.Add(recentList[i]);
				}
				foreach (string deletedId in willBeDeleteList) {
					RemoveARecentContact(deletedId);
				}
			}
		}
		
		private void Clear()
		{		
			recentList.Clear();
			dataCache.Clear();
			dialogCache.Clear();
		}
		#endregion
		
		#region static
		
		/// <summary>
		/// Maps a FriendInfo onto the JSON keys that FriendData reads. societyName is added only
		/// when the guild name is neither null nor empty.
		/// </summary>
		public static FriendData FriendInfoToFriendData(FriendInfo info)
		{		
			JsonValue data = new JsonValue();
			data.Add("gpId",				info.uid);
			data.Add("icon",				info.iconId);
			data.Add("level",				info.level);
			data.Add("battleCombat",		info.fightPower);
			data.Add("fromLastUpdateTime",	info.fromLastUpdateTime);
			data.Add("name",				info.nickName);			
			data.Add("hasPp",				info.hasPp);
			data.Add("hasRece",				info.getV);
			data.Add("hasGive",				info.sendV);
			data.Add("vipLevel",			info.mVipLevel);
			data.Add("arenaRank",			info.mRank);
			if (!string.IsNullOrEmpty(info.mGuildName))
			{
				data.Add("societyName",		info.mGuildName); 
			}
			data.Add("heroId",				info.heroId);
			data.Add("coupleName",			info.GetCoulpeName());
			
			FriendData mData = new FriendData(data);
			
			return mData;
		}

		#endregion

		#region dialog

		public List<JsonValue> GetDialog(
			string gpId)
		{
			if(dialogCache.ContainsKey(gpId))
			{
				return dialogCache[gpId];
			}
			return null;
		}

		public FriendData GetContactsData(
			string gpId)
		{
			if(dataCache.ContainsKey(gpId))
			{
				return dataCache[gpId];
			}
			return null;
		}

		public List<string> GetRecentList()
		{
			return recentList;
		}

		public bool GetFriendIsRed(
			string gpId)
		{
			if(dataCache.ContainsKey(gpId))
			{
				return dataCache[gpId].isRed;
			}
			return false;
		}

		/// <summary>
		/// While a contact's redLock is true, ChangeFriendDataRed leaves that contact's red state
		/// untouched.
		/// </summary>
		public void SetFriendDataLock(
			string gpId,
			bool newState)
		{
			if(dataCache.ContainsKey(gpId))
			{
				dataCache[gpId].redLock = newState;
			}
		}
		
		/// <summary>
		/// After a change, the combined flag is broadcast: true if any cached contact is red or
		/// FriendManager has a new request.
		/// </summary>
		public void ChangeFriendDataRed(
			string gpId, 
			bool newState)
		{
			if(dataCache.ContainsKey(gpId))
			{
				if(!dataCache[gpId].redLock)
				{
					dataCache[gpId].ResetIsRed(newState);
					
					EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 
						10006, BasePanelIsNeedRed() || FriendManager.hasNewRequest);
				}
			}
		}

		public bool BasePanelIsNeedRed()
		{
			foreach(FriendData data in dataCache.Values)
			{
				if(data.isRed)
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region old

		/// <summary>
		/// Turns an incoming message into the sender's profile (id, name, level, icon) and a dialog
		/// entry marked isSend false with the unescaped text and time.
		/// </summary>
		public static JsonValue ExchangeDialogJson(
			JsonValue jsonData,
			out FriendData data)
		{			
			string fromGpId = jsonData.Get("fromGpId").GetString();
			string fromName = jsonData.Get("fromName").GetString();
			int fromLevel = jsonData.Get("fromLevel").GetInt();
			int fromIcon = jsonData.Get("fromIcon").GetInt();
			string content = JsonUtility.UnEscapeJavascriptString(jsonData.Get("content").GetString());
			long time = jsonData.Get("time").GetLong();
			
			JsonValue temp = new JsonValue();
			temp.Add("gpId", fromGpId);
			temp.Add("name", fromName);
			temp.Add("level", fromLevel);
			temp.Add("icon", fromIcon);
			
			data = new FriendData(temp);
			
			temp = new JsonValue();
			temp.Add("isSend", false);
			temp.Add("time", time);
			temp.Add("txt", content);
			return temp;
		}

		/// <summary>
		/// An existing contact gets the message in front and its cached profile refreshed; a new
		/// contact gets a fresh one-entry dialog. The whole contact is then written to file, and
		/// the out flag tells whether the recent order changed.
		/// </summary>
		public void SendOrReceiveMessage(string targetGpid, JsonValue json, FriendData data, out bool recentListIsChanged)
		{
			if(dialogCache.ContainsKey(targetGpid))
			{
				List<JsonValue> list = dialogCache[targetGpid];
				
				list.Insert(0, json);
				
				dataCache[targetGpid].RefreshData(data);
				
				// Each call adds a single entry, so dropping the last one keeps the list at no
				// more than 50 entries.
				if(list.Count > MAX_MSG_PER_CONTACT)
				{
					list.Remove(list[list.Count - 1]);
				}
			}
			else
			{
				dataCache[targetGpid] = data;
				
				List<JsonValue> list = new List<JsonValue>();
				list.Add(json);
				dialogCache[targetGpid] = list;
			}
			
			JsonValue forSaveData = new JsonValue();
			
			forSaveData.Add("data", dataCache[targetGpid].ToJson());

			JsonValue dialogArray = JsonValue.Array();
			
			foreach(JsonValue val in dialogCache[targetGpid])
			{
				dialogArray.Add(val);
			}
			
			forSaveData.Add("dialog", dialogArray);
			
			SaveChatData(targetGpid, forSaveData, out recentListIsChanged);
		}

		/// <summary>
		/// Iterates over a copy, because each removal shrinks recentList.
		/// </summary>
		public void ClearAllRecentContact()
		{
			foreach (string gpId in new List<string>(recentList)) {
				RemoveARecentContact(gpId);
			}
		}

		/// <summary>
		/// The file, the recentList entry and the contact's entries in dataCache, dialogCache and
		/// lastSaveTimeDic are removed.
		/// </summary>
		public void RemoveARecentContact(string gpId)
		{
			if(recentList.Contains(gpId))
			{
                DeleteChatFile(gpId);

				recentList.Remove(gpId);
				dataCache.Remove(gpId);
				dialogCache.Remove(gpId);
				lastSaveTimeDic.Remove(gpId);
			}
			else
			{
				BJDebug.Log("∑(っ °Д °;)っ ！！！！ [Oops! Something is Wrong]：你想删除的对象并不存在，快查查怎么做到的。");
			}
		}

		/// <summary>
		/// Replaces, in memory only, the first received (isSend false) entry whose time string
		/// equals time; sent entries and unmatched times are left as they are.
		/// </summary>
		public void UpDataChatJson(string targetGpid, string time, JsonValue data)
		{
			if(dialogCache.ContainsKey(targetGpid))
			{
				int index = dialogCache[targetGpid].FindIndex(delegate (JsonValue g) {
					
					if (g.Get("isSend").GetBoolean()) {
						return false;
					}

					return g.Get("time").GetString() == time;
				});
				
				if(index >= 0)
				{
					dialogCache[targetGpid].RemoveAt(index);
					dialogCache[targetGpid].Insert(index, data);
				}
			}
		}
		/// <summary>
		/// Refreshes a cached contact's profile and rewrites its file with isResetRecentList false,
		/// so the stored lastTime and the list position stay as they were. Unknown ids are ignored.
		/// </summary>
		public void ReSaveData(string gpId, FriendData newData)
		{
			if(dataCache.ContainsKey(gpId))
			{
				dataCache[gpId].RefreshData(newData);
			}
			else
			{
				return;
			}
			
			JsonValue ret = new JsonValue();
			
			ret.Add("data", dataCache[gpId].ToJson());
			
			JsonValue dialogArray = JsonValue.Array();
			if(dialogCache.ContainsKey(gpId))
			{
				foreach(JsonValue val in dialogCache[gpId])
				{
					dialogArray.Add(val);
				}
			}
			
			ret.Add("dialog", dialogArray);

			bool recentListChanged;
			SaveChatData(gpId, ret, out recentListChanged, false);
		}

		/// <summary>
		/// With isResetRecentList true, the current time is stamped and the contact moves to index
		/// 0. Example: with list [A,B,C] and saving C, C is moved to the front and the flag is set;
		/// saving A leaves the list as it is and the flag false.
		/// </summary>
		public void SaveChatData(string gpId, JsonValue dataJson, out bool recentListChanged, bool isResetRecentList = true)
		{
			recentListChanged = false;

			if (isResetRecentList) {
				dataJson.Add("lastTime", GameManager.GetInstance().GetCurrentTime());
				lastSaveTimeDic[gpId] = GameManager.GetInstance().GetCurrentTime();
			} else {
				// lastSaveTimeDic must already hold gpId here, otherwise the dictionary lookup
				// throws.
				dataJson.Add("lastTime", lastSaveTimeDic[gpId]);
			}

			if(!Directory.Exists(BJUtility.GetWritablePath(GetMyPath())))
			{
				Directory.CreateDirectory(BJUtility.GetWritablePath(GetMyPath()));
			}
			
			BJUtility.WriteJsonToFile(dataJson, GetMyPath(gpId));

			if (isResetRecentList) {
				if(recentList.Contains(gpId))
				{
					if(recentList[0] == gpId)
					{
						recentListChanged = false;
					}
					else
					{
						recentListChanged = true;
						recentList.Remove(gpId);
						recentList.Insert(0, gpId);
					}
				}
				else
				{
					recentListChanged = true;
					recentList.Insert(0, gpId);
					// A new contact that pushes the list over the cap causes the file and list
					// entry of the last, oldest contact to be deleted.
					if(recentList.Count > GlobalConfig.maxRecentContactsCount)
					{
						DeleteChatFile(recentList[recentList.Count - 1]);
						recentList.Remove(recentList[recentList.Count - 1]);
					}
				}
			}
		}

		private void InitChatRed()
		{
			EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui",
				10006, BasePanelIsNeedRed() || FriendManager.hasNewRequest);
		}

		#endregion

		#region 文件路径
		/// <summary>
		/// Relative path FriendChat/ChatData_&lt;own id&gt;/&lt;contact id&gt;, resolved through
		/// BJUtility's writable path when read or written.
		/// </summary>
		public string GetMyPath(string gpId)
		{
			return FOLDER_NAME + USER_FOLDER_NAME + PlayerInfo.GetInstance().GetGpId() + "/" + gpId;
		}

		public string GetMyPath()
		{
			return FOLDER_NAME + USER_FOLDER_NAME + PlayerInfo.GetInstance().GetGpId();;
		}
		#endregion

		public void DeleteChatFile(string gpId)
		{
			BJUtility.RemoveSomeFile(GetMyPath(gpId));
		}
	}
}
