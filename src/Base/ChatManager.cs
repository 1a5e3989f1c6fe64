/*
 * Keeps the game's chat history and turns it into NGUI display text. Non-private messages go into
 * a rolling list capped at GlobalConfig.ChatMaxCount, into per-channel containers and per-channel
 * sender lists, and into a per-player disk cache. Init subscribes to "fetch_chat_info" and
 * "RESPONSE_EVENT". Chat arrays that arrive before the first fetch are buffered. That fetch loads
 * the disk cache, and LoadChatInfos then replays the buffer. LoadChatInfos sends private messages
 * to FriendChatDataManager, stores the rest, and rebuilds the per-channel containers from the
 * rolling list. It also runs the send cooldown, link-word callbacks, queued marriage effects and
 * the blocked-sender list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class ChatManager : IBaseManager
    {
        /// <summary>
        /// Combined in GetMyPath into "ChatLocalData/User_&lt;gpId&gt;", so each player's cached
        /// messages sit in their own folder.
        /// </summary>
        private const string FOLDER_NAME = "ChatLocalData";
        private const string USER_FOLDER_NAME = "User_";
        /// <summary>
        /// Holds the most recently constructed manager; the constructor detaches the previous one's
        /// "LoadChat" listener before replacing it.
        /// </summary>
        private static ChatManager instance_;

        private LSharpBehavior behavior_;

        /// <summary>
        /// How many of the newest messages GetMiniChatData returns.
        /// </summary>
        public const int MINI_CHAT_COUNT = 3;
        /// <summary>
        /// Becomes true on each "fetch_chat_info"; otherwise it changes only through SetCanShow.
        /// </summary>
        private bool canShowChat = false;
        /// <summary>
        /// Blocked sender gpIds, used as a set (key equals value). It is filled from the friend
        /// blacklist and by AddshieldPlayerId, and GetDataWithoutShield filters on it.
        /// </summary>
        private Dictionary<string, string> mShieldDic;
        private string miniChatContent_ ;
        /// <summary>
        /// Per-channel message lists mirrored to disk by SaveDataToFile and loaded by
        /// InitLocalChatData; PrivateChat and Cross are never stored here.
        /// </summary>
        private Dictionary<ChatType, List<ChatInfo>> localDataCache = new Dictionary<ChatType, List<ChatInfo>>(new FastEnumIntEqualityComparer<ChatType>());

        /// <summary>
        /// The system message whose notice panel was last created; DumpNoticePanel compares against
        /// it by reference to skip a repeat of the same object.
        /// </summary>
        private ChatInfo mCurNoticeInfo = null;
        private GameObject mNoticeWeakPanel = null;
        private Coroutine mNoticePlayCorountine = null;
        /// <summary>
        /// Link key registered in Init; ShowContentText embeds it as
        /// "[url=OpenPlayerInfoUI|&lt;gpId&gt;]", so clicking a name calls OpenPlayerInfoUI with
        /// that gpId.
        /// </summary>
        public readonly string chat_open_playerInfoUI_key = "OpenPlayerInfoUI";

        /// <summary>
        /// Rolling list of all stored channels together; each time it exceeds a positive
        /// ChatMaxCount, index 0 is dropped. GetData(World) returns this list itself.
        /// </summary>
        List<ChatInfo> data_ = new List<ChatInfo>();

        /// <summary>
        /// Per-channel message containers keyed by (int)ChatType; WashData rebuilds them from data_
        /// after every network batch.
        /// </summary>
        Dictionary<int, ChatInfoContainer> mapData_ = new Dictionary<int, ChatInfoContainer>();

        /// <summary>
        /// Per-channel lists of recent senders, weighted by how often each has spoken; filled by
        /// AddToChatterData.
        /// </summary>
        Dictionary<int, ChatterInfoContainer> mapChatter_ = new Dictionary<int, ChatterInfoContainer>();
        /// <summary>
        /// Maps a link key to its handler; TriggerLinkWordHandle looks handlers up here.
        /// </summary>
        private Dictionary<string,Action<string>> mLinkWordMap = new Dictionary<string, Action<string>>();
        /// <summary>
        /// Set when a non-private message is stored and cleared by GetMiniChatData, so it flags
        /// messages the mini view has not read yet.
        /// </summary>
        bool hasNew_ = false;
        
        public ChatManager(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            // The old instance still listens for "LoadChat"; removing that listener stops it from
            // also opening a chat view once this instance takes over.
            if (instance_ != null)
            {
                instance_.Destroy();
            }

            instance_ = this;

            mShieldDic = new Dictionary<string, string>();

            // Subscribed in the constructor, not Init, and Clear does not remove it; only Destroy,
            // run when a newer manager is built, does.
            EventNotificationCenter.GetInstance().AddListener<SystemDelegate.VoidDelegate, ChatType, bool>("LoadChat",ChatInit);
        }

        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<SystemDelegate.VoidDelegate, ChatType, bool>("LoadChat", ChatInit);
        }

        public static ChatManager GetInstance()
        {
            return instance_;
        }

        /// <summary>
        /// Must run before any chat traffic. It creates empty containers for six channels, so
        /// lookups for those channels find an entry, then registers the network listeners and
        /// yields once.
        /// </summary>
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            LoadShieldList();

            mapData_[(int)ChatType.Cross] = new ChatInfoContainer();
            mapChatter_[(int)ChatType.Cross] = new ChatterInfoContainer();

            mapData_[(int)ChatType.World] = new ChatInfoContainer();
            mapChatter_[(int)ChatType.World] = new ChatterInfoContainer();

            mapData_[(int)ChatType.PrivateChat] = new ChatInfoContainer();
            mapChatter_[(int)ChatType.PrivateChat] = new ChatterInfoContainer();

            mapData_[(int)ChatType.Society] = new ChatInfoContainer();
            mapChatter_[(int)ChatType.Society] = new ChatterInfoContainer();

            mapData_[(int)ChatType.System] = new ChatInfoContainer();
            mapChatter_[(int)ChatType.System] = new ChatterInfoContainer();

            mapData_[(int)ChatType.IMPORTANT] = new ChatInfoContainer();
            mapChatter_[(int)ChatType.IMPORTANT] = new ChatterInfoContainer();


            // The first "fetch_chat_info" loads the disk cache; "RESPONSE_EVENT" carries any
            // server response, and AppendChat only acts on ones holding a "chat" array.
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_chat_info", LoadNetInfo);
            EventNotificationCenter.GetInstance().AddListener<int, JsonValue>("RESPONSE_EVENT", AppendChat);

            // Logs an error and keeps the old handler if the key already exists; Clear empties the
            // map, so Init can register it again afterwards.
            RegisterLinkWordMapHandler(chat_open_playerInfoUI_key,OpenPlayerInfoUI);

            yield return 1;
        }

        /// <summary>
        /// Copies the disk-cached World, Society and System lists, in that order, into data_ and
        /// mapData_. Called once from LoadNetInfo after InitLocalChatData.
        /// </summary>
        public void InitChatData()
        {
            if (data_ == null)
            {
                data_ = new List<ChatInfo>();
            }

            List<ChatInfo> worldList = GetChatLocalList(ChatType.World);
            foreach (ChatInfo info in worldList)
            {
                data_.Add(info);
                // The trim runs before the new item is sorted in, so it drops the lowest-ordered
                // older message. With ChatMaxCount 50, the 51st message added removes data_[0].
                // mapData_ still keeps trimmed messages until the next WashData.
                if (data_.Count > GlobalConfig.ChatMaxCount && GlobalConfig.ChatMaxCount > 0)
                {
                    data_.RemoveAt(0);
                }

                AddToClassifyData(info);

                // Sorting after every add keeps data_ ordered by ChatInfo's own comparison, so
                // index 0 is what the next trim removes.
                data_.Sort();
            }

            List<ChatInfo> societyList = GetChatLocalList(ChatType.Society);
            foreach (ChatInfo info in societyList)
            {
                data_.Add(info);
                if (data_.Count > GlobalConfig.ChatMaxCount && GlobalConfig.ChatMaxCount > 0)
                {
                    data_.RemoveAt(0);
                }

                AddToClassifyData(info);

                data_.Sort();
            }

            List<ChatInfo> systemList = GetChatLocalList(ChatType.System);
            foreach (ChatInfo info in systemList)
            {
                data_.Add(info);
                if (data_.Count > GlobalConfig.ChatMaxCount && GlobalConfig.ChatMaxCount > 0)
                {
                    data_.RemoveAt(0);
                }

                AddToClassifyData(info);

                data_.Sort();
            }
        }

        /// <summary>
        /// Undoes Init: it unsubscribes the network listeners and empties the link handlers,
        /// messages, disk cache copy, containers and sender lists. The container objects stay in
        /// their maps, emptied.
        /// </summary>
        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_chat_info", LoadNetInfo);
            EventNotificationCenter.GetInstance().RemoveListener<int, JsonValue>("RESPONSE_EVENT", AppendChat);
            mLinkWordMap.Clear();
            data_.Clear();
            localDataCache.Clear();
            ClearClassifyData();
            ClearChatterData();
        }

        /// <summary>
        /// Rebuilds localDataCache from the player's folder. Only files ending in ".json" (debug
        /// mode) or ".bjs" are read. Each file's "type" picks the channel. PrivateChat and Cross
        /// files are skipped, and a file replaces any list already cached for its channel.
        /// </summary>
        public void InitLocalChatData()
        {
            string folderName = BJUtility.GetWritablePath(GetMyPath());
            BJDebug.LogCG("---------------------------:" + folderName);
            if (System.IO.Directory.Exists(folderName))
            {
                string[] dirs = System.IO.Directory.GetFiles(folderName, "*", System.IO.SearchOption.TopDirectoryOnly);
                for (int i = 0; i < dirs.Length; i++)
                {
                    string lastType = string.Empty;
                    if (PlatformMetaData.Instance.isDebugMode)
                    {
                        lastType = ".json";
                    }
                    else
                    {
                        lastType = ".bjs";
                    }
                    // Group 1 captures the path from "ChatLocalData/User_<gpId>" up to, but not
                    // including, the extension.
                    string pattern = "(" + GetMyPath() + "[\\s\\S]*)" + lastType;
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern);
                    if (regex.IsMatch(dirs[i]))
                    {
                        // This relative path without the extension has the same shape as the one
                        // SaveDataToFile passes to WriteJsonToFile.
                        string path = regex.Match(dirs[i]).Groups[1].ToString();
                        JsonValue jsonData = BJUtility.ReadJsonFromFile(path);
                        ChatType type = (ChatType)jsonData.Get("type").GetInt();
                        if (type == ChatType.PrivateChat || type == ChatType.Cross)
                        {
                            continue;
                        }
                        List<ChatInfo> infos = new List<ChatInfo>();
                        JsonValue Jsons = jsonData.Get("data");
                        // Keeps at most localMsgMaxCount[type] entries, taken from the start of
                        // the file's array (oldest first, as SaveDataToFile writes them), and
                        // drops later entries with an ID already taken.
                        for (int j = 0; j < Jsons.GetLength() && j < GlobalConfig.GetInstance().localMsgMaxCount[type]; j++)
                        {
                            ChatInfo info = new ChatInfo();
                            info.Init(Jsons.Get(j));
                            if (!infos.Exists(g => g.GetID() == info.GetID()))
                            {
                                infos.Add(info);
                            }
                        }
                        localDataCache[type] = infos;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cached list object itself, so changing the result changes the cache. An
        /// unknown channel gets a new empty list that is not stored.
        /// </summary>
        public List<ChatInfo> GetChatLocalList(ChatType type)
        {
            List<ChatInfo> list = new List<ChatInfo>();
            if (localDataCache.ContainsKey(type))
            {
                list = localDataCache[type];
            }
            return list;
        }

        /// <summary>
        /// Adds one message to its channel's cache and rewrites that channel's whole file on every
        /// call. An ID already present is not added twice, but the file is still rewritten.
        /// </summary>
        public void SetAndSaveChatLocalList(ChatType type,ChatInfo content)
        {
            if (type == ChatType.PrivateChat || type == ChatType.Cross)
            {
                return;
            }
            if (localDataCache.ContainsKey(type))
            {
                if (!localDataCache[type].Exists(g => g.GetID() == content.GetID()))
                {
                    localDataCache[type].Add(content);
                }
                // Only one item is removed per call. With a cap of 30, a 31st unique message drops
                // index 0 and the list is back to 30.
                if (localDataCache[type].Count > GlobalConfig.GetInstance().localMsgMaxCount[type])
                {
                    localDataCache[type].RemoveAt(0);
                }
            }
            else
            {
                // The first message of a channel creates the list without any cap check.
                List<ChatInfo> list = new List<ChatInfo>();
                list.Add(content);
                localDataCache[type] = list;
            }
            SaveDataToFile(type);
        }

        /// <summary>
        /// Writes {"type": &lt;int&gt;, "data": [...]} in list order, the layout InitLocalChatData
        /// reads back. The player folder under the writable path is created first if missing.
        /// </summary>
        private void SaveDataToFile(ChatType type)
        {
            JsonValue Json = new JsonValue();
            Json.Add("type",(int)type);
            JsonValue jsons = JsonValue.Array();
            foreach (ChatInfo info in localDataCache[type])
            {
                jsons.Add(info.ToJson());
            }
            Json.Add("data", jsons);

            if (!System.IO.Directory.Exists(BJUtility.GetWritablePath(GetMyPath())))
            {
                System.IO.Directory.CreateDirectory(BJUtility.GetWritablePath(GetMyPath()));
            }
            BJUtility.WriteJsonToFile(Json, GetMyPath(type));
        }

        /// <summary>
        /// Adds each blacklisted friend's uid, as a string, to mShieldDic; assigning through the
        /// indexer lets repeated uids overwrite instead of throwing.
        /// </summary>
        public void LoadShieldList()
        {
            List<FriendInfo> mList = FriendManager.GetInstance().GetFriendBackList();
            for (int i = 0; i < mList.Count; i++)
            {
                mShieldDic[mList[i].uid.ToString()] = mList[i].uid.ToString();
            }
        }

        /// <summary>
        /// Handler for the "LoadChat" event. It creates the chat main view, attaches a
        /// ChatController, and passes it the close callback, the channel to open and the hide-other
        /// flag.
        /// </summary>
        public void ChatInit(SystemDelegate.VoidDelegate del, ChatType mChatType, bool mIsHideOther)
        {
            ChatMain.Create();
            ChatController chat = ChatController.Create(ChatMain.GetInstance().gameObject);
            chat.SetCloseCallBack(del);
            chat.SetChannel(mChatType,mIsHideOther);
        }

        #region ===================== Public Method ========================
        /// <summary>
        /// Starts from GetDisplayContent. If the content is wrapped in braces and parses to JSON
        /// with a "t" field, localized text replaces it. For example,
        /// {"t":&lt;Nightmare&gt;,"sd":5} looks up story 5's config and formats the sender name
        /// with story and floor names. The result is then colored by channel and panel state.
        /// </summary>
        public string GetMsgStr(ChatInfo data, ChatPanelState state)
        {
            string str = GetDisplayContent(data);
            if ((data.GetContent()[0] == '{') && (data.GetContent()[data.GetContent().Length - 1] == '}'))
            {
                JsonValue json = JsonUtility.ToObject(data.GetContent());
                if (!json.IsNull() && json.Get("t") != null)
                {
                    switch (json.Get("t").GetInt())
                    {
                        case (int)SendType.ChatTypeZone:
                            str = LanguageManager.GetInstance().GetText("chat_main_zone_tip");
                            break;
                        case (int)SendType.ChatTypeNightmare:
                            int storyId = json.Get("sd").GetInt();
                            NightmareConfig config = NightmareManager.GetInstance().GetConfigByStoryId(storyId);
                            string storyName = string.Empty;
                            string floorName = string.Empty;
                            // With no config for the story id, the story and floor names stay
                            // empty and the format string still runs.
                            if (config!=null)
                            {
                                storyName = LanguageManager.GetInstance().GetText(string.Format("nightmare_story_name_{0}",config.GetStoryType()));
                                floorName = LanguageManager.GetInstance().GetText(string.Format("floor_name_{0}",config.GetStoryLevel()));
                            }
                            str = string.Format(LanguageManager.GetInstance().GetText("night_mare_chat_content"), GetDisplayName(data),storyName, floorName);
                            break;
                    }
                }
            }
            // System messages and private messages from gpId "10000" are always wrapped in white.
            // Other private and channel messages get white only in the mini panel; elsewhere they
            // keep the label's own color.
            switch (data.GetChatType())
            {
                case ChatType.System:
                    str = GetColorString("FFFFFFFF", str);
                    break;
                case ChatType.PrivateChat:
                    if (data.GetFromGpId() == "10000")
                    {
                        str = GetColorString("FFFFFFFF", str);
                    }
                    else
                    {
                        if (state == ChatPanelState.mini)
                            str = GetColorString("FFFFFFFF", str);
                    }
                    break;
                default:
                    if (state == ChatPanelState.mini)
                        str = GetColorString("FFFFFFFF", str);
                    break;
            }
            return str;
        }

        /// <summary>
        /// Builds "&lt;channel tag&gt;&lt;name&gt;：&lt;message&gt;" with a full-width colon; each
        /// part is colored by its own method.
        /// </summary>
        public string GetChatStrByType(ChatPanelState state,ChatInfo info)
        {
            return GetChannelStr(info) + GetNameStr(info,state) + "：" + GetMsgStr(info, state);
        }
        
        /// <summary>
        /// The escaped sender name, wrapped in D2C1A6 only when shown in the mini panel.
        /// </summary>
        public string GetNameStr(ChatInfo data, ChatPanelState state)
        {
            string str = GetDisplayName(data);
            if (state == ChatPanelState.mini)
            {
                str = GetColorString("D2C1A6FF", str);
            }
            return str;
        }

        /// <summary>
        /// NGUI inline color markup: GetColorString("FFFFFFFF", "hi") gives "[FFFFFFFF]hi[-]".
        /// </summary>
        public string GetColorString(string color, string str)
        {
            return "[" + color + "]" + str + "[-]";
        }

        /// <summary>
        /// NGUIText.EscapeSymbols stops bracket markup typed into a player's name from being
        /// applied when the label renders it.
        /// </summary>
        private string GetDisplayName(ChatInfo data)
        {
            return NGUIText.EscapeSymbols(data.GetFromName());
        }

        /// <summary>
        /// Content of System messages and of messages from gpId "10000" is returned raw, so any
        /// markup in it renders; all other content is escaped.
        /// </summary>
        private string GetDisplayContent(ChatInfo data)
        {
            string content = data.GetContent();
            if (data.GetChatType() == ChatType.System || data.GetFromGpId() == "10000")
            {
                return content;
            }
            return NGUIText.EscapeSymbols(content);
        }

        /// <summary>
        /// Returns "[label] " in a per-channel color. Cross uses the sender's area name as the
        /// label, a private message from gpId "10000" gets the System label and color, and any
        /// other type gives the uncolored text "UnKonwn".
        /// </summary>
        public string GetChannelStr(ChatInfo data)
        {  
            string str = string.Empty;
            switch (data.GetChatType())
            {
                case ChatType.World:
                    str = LanguageManager.GetInstance().GetText("dialog_label_chat_type_1");
                    str = "[" + str + "] ";
                    str = GetColorString("03d63fff", str);
                    break;
                case ChatType.Society:
                    str = LanguageManager.GetInstance().GetText("dialog_label_chat_type_2");
                    str = "[" + str + "] ";
                    str = GetColorString("ffa304ff", str);
                    break;
                case ChatType.System:
                    str = LanguageManager.GetInstance().GetText("dialog_label_chat_type_3");
                    str = "[" + str + "] ";
                    str = GetColorString("ff1e33ff", str);
                    break;
                case ChatType.Cross:
                    str = data.GetAreaName();
                    str ="[" + str + "] ";
                    str = GetColorString("ff6666CC", str);
                    break;
                case ChatType.PrivateChat:
                    if (data.GetFromGpId() == "10000")
                    {
                        str = LanguageManager.GetInstance().GetText("dialog_label_chat_type_3");
                        str = "[" + str + "] ";
                        str = GetColorString("ff1e33ff", str);
                    }
                    else
                    {
                        str = LanguageManager.GetInstance().GetText("dialog_label_chat_type_4");
                        str = "[" + str + "] ";
                        str = GetColorString("fb83ffff", str);
                    }
                    break;
                default:
                    str = "UnKonwn";
                    break;
            }
            return str;
        }

        /// <summary>
        /// Processes one "chat" array from the server. Private messages from any gpId other than
        /// "10000" go to the friend chat system. Every other entry is stored in data_, the disk
        /// cache and the sender lists. After the loop data_ is sorted once and the per-channel
        /// containers are rebuilt.
        /// </summary>
        private void LoadChatInfos(JsonValue jsonData)
        {
            if (jsonData.IsNull())
            {
                return;
            }
            for (int i = 0; i < jsonData.GetLength(); i++)
            {
                JsonValue json = jsonData.Get(i);
                // Private messages from gpId "10000" fail this test and are stored like channel
                // messages.
                if (json.Get("type").GetInt() == (int)ChatType.PrivateChat&&json.Get("fromGpId").GetString()!="10000")
                {
                    // Only the immediately preceding private entry is compared (same sender name,
                    // content and time), so a repeat further back is processed again.
                    if (CheckIsTheSameJson(json))
                    {
                        continue;
                    }
                    lastChatInfo = json;
                    FriendData data;
                    bool hasNew;
                    String gpId = json.Get("fromGpId").GetString();
                    // ExchangeDialogJson turns the entry into friend-dialog JSON and returns the
                    // FriendData through out. The data is marked red, stored, and announced
                    // through three events that refresh the dialog and the red-dot indicators.
                    JsonValue content = FriendChatDataManager.ExchangeDialogJson(json, out data);
                    data.ResetIsRed(true);
                    FriendChatDataManager.GetInstance().SendOrReceiveMessage(gpId, content, data, out hasNew);
                    EventNotificationCenter.GetInstance().Broadcast("refresh_chat_after_fetch", content, hasNew, gpId);
                    EventNotificationCenter.GetInstance().Broadcast("notif_ui", 10006, FriendChatDataManager.GetInstance().BasePanelIsNeedRed()
                                                                                              || FriendManager.hasNewRequest);
                    EventNotificationCenter.GetInstance().Broadcast("receive_msg_and_refresh_red", data.gpId, true);
                }
                else
                {
                    ChatInfo info = new ChatInfo();
                    info.Init(json);

                    // Skips entries data_ already holds by ChatInfo's own equality, so they are
                    // not saved, counted or flagged as new again.
                    if (data_.Contains(info))
                    {
                        continue;
                    }
                    // Content "&marry<name1>#<name2>#<num>" is a marriage broadcast. For example,
                    // "&marryA#B#3" queues names A and B with number 3 and is replaced by the
                    // localized "key_chat_marray_msg". Content of exactly six characters is left
                    // as is.
                    if (info.GetContent().Length > 6)
                    {
                        string mMarry = info.GetContent().Substring(0, 6);
                        if (mMarry == "&marry")
                        {
                            string mName = info.GetContent().Replace(mMarry, string.Empty);
                            string[] names = mName.Split('#');
                            MarryName mData;
                            mData.name1 = names[0];
                            mData.name2 = names[1];
                            mData.num = int.Parse(names[2]);
                            marryList.Add(mData);
                            info.SetContent(string.Format(LanguageManager.GetInstance().GetText("key_chat_marray_msg"), mData.name1, mData.name2, mData.num));
                            // isCanDo is false while WaitCreatMarriageBox runs, so only one
                            // coroutine drains marryList at a time.
                            if (isCanDo)
                            {
                                isCanDo = false;
                                GameManager.GetInstance().StartCoroutine(WaitCreatMarriageBox());
                            }
                        }

                    }

                    // Saved to the disk cache before the ID check against data_, since the cache
                    // keeps its own ID check.
                    SetAndSaveChatLocalList(info.GetChatType(), info);

                    if (!data_.Exists(g => g.GetID() == info.GetID()))
                    {
                        data_.Add(info);
						// A notice panel is only created for System messages, and only while the
						// NoticeWeakPanel instance's object is active in the hierarchy.
						if (NoticeWeakPanel.GetInstance().mBehavior.gameObject.activeInHierarchy&&info.GetChatType() == ChatType.System)
                        {
                            DumpNoticePanel(info);
                        }
                    }

                    // At most one oldest message is dropped per appended entry.
                    if (data_.Count > GlobalConfig.ChatMaxCount && GlobalConfig.ChatMaxCount > 0)
                    {
                        data_.RemoveAt(0);
                    }

                    AddToChatterData(info.GetChatter());

                    hasNew_ = true;
                }
            }
            data_.Sort();

            // Rebuilds mapData_ from the trimmed data_, so messages dropped from data_ also leave
            // the per-channel containers.
            WashData();
        }

        /// <summary>
        /// True when no send cooldown is running; IsSendMessage clears it and the Update coroutine
        /// sets it again.
        /// </summary>
        private bool isStar = true;

        /// <summary>
        /// Drains marryList one entry per pass. Each pass waits one frame plus one second and exits
        /// as soon as the queue is empty. With count starting at 0 and the check before the waits,
        /// there are at most 21 passes. An effect is shown only while the top UI is a base panel
        /// and is followed by a 3.8 s gap. Entries left afterwards wait for the next marriage
        /// message to restart the coroutine.
        /// </summary>
        IEnumerator WaitCreatMarriageBox()
        {
            int count = 0;
            while (true)
            {
                if (count > 20)
                    break;
                yield return 1;
                yield return new WaitForSeconds(1);
                count++;
                if (marryList.Count > 0)
                {
                    if (isCanCreateMarryBox)
                    {
                        if (UIManager.GetInstance().PeakUIComponent() != null && UIManager.GetInstance().PeakUIComponent().isBasePanel)
                        {
                            mMarryEffectCtr = MarriedEffectCtr.Create(marryList[0].name1, marryList[0].name2);
                            mMarryEffectCtr.autoDestroy = true;
                            // The reference is dropped right after creation; autoDestroy lets the
                            // effect remove itself.
                            mMarryEffectCtr = null;
                            marryList.RemoveAt(0);
                            yield return new WaitForSeconds(3.8f); 
                        }
                    }

                }
                else
                    break;
            }
            // Lets the next marriage message start a new drain coroutine.
            isCanDo = true;
        }

        /// <summary>
        /// Names and number parsed from one "&amp;marry" message.
        /// </summary>
        public struct MarryName
        {
            public string name1;
            public string name2;
            public int num;
        }

        /// <summary>
        /// Marriage broadcasts waiting for their effect; entries are taken from index 0.
        /// </summary>
        List<MarryName> marryList = new List<MarryName>();

        bool isCanCreateMarryBox = true;

        /// <summary>
        /// True when no WaitCreatMarriageBox coroutine is running.
        /// </summary>
        bool isCanDo = true;

        /// <summary>
        /// True until the first "fetch_chat_info"; while it is true, AppendChat buffers chat arrays
        /// in delayJson.
        /// </summary>
        bool isFirst = true;

        MarriedEffectCtr mMarryEffectCtr = null;

        /// <summary>
        /// Last private-message JSON processed, used by CheckIsTheSameJson.
        /// </summary>
        private JsonValue lastChatInfo = null;

        private bool CheckIsTheSameJson(JsonValue json)
        {
            if (lastChatInfo == null)
            {
                return false;
            }
            if (json.Get("fromName").GetString() == lastChatInfo.Get("fromName").GetString() && json.Get("content").GetString() == lastChatInfo.Get("content").GetString() && json.Get("time").GetLong() == lastChatInfo.Get("time").GetLong())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows a notice panel with the ShowContentText line of a system message, unless this same
        /// ChatInfo object was the last one shown.
        /// </summary>
        private void DumpNoticePanel(ChatInfo notice)
        {
            if (mCurNoticeInfo == notice)
            {
                return;
            }
            NoticeWeakPanel waek = NoticeWeakPanel.Create(ShowContentText(notice));
            mNoticeWeakPanel = (waek.mBehavior.gameObject);
            mCurNoticeInfo = notice;
        }

        /// <summary>
        /// Seconds left on the send cooldown, read from "chatSpaceTime" when a cooldown starts.
        /// </summary>
        private float timer = 0;

        /// <summary>
        /// Whole seconds left, truncated; written every frame by the Update coroutine.
        /// </summary>
        private int timerInt=0;

        /// <summary>
        /// Returns whole seconds left plus one. With 2.4 s remaining, timerInt is 2 and this
        /// returns 3.
        /// </summary>
        public int GetTimerUpdate()
        {
            return timerInt+1;
        }

        /// <summary>
        /// Counts its parameter (not the field) down by unscaled frame time, so a zero
        /// Time.timeScale does not stall it. When the value drops below zero, sending is allowed
        /// again.
        /// </summary>
        IEnumerator Update(float timer)
        {
            while (timer >= 0)
            {
                timer -= Time.unscaledDeltaTime;
                timerInt = (int)timer;
                yield return null;
            }
            isStar = true;

        }

        /// <summary>
        /// With isGo true and no cooldown running, it starts a cooldown on behavior_ and returns
        /// false, since isStar has just been cleared. With isGo false it only reports whether
        /// sending is currently allowed.
        /// </summary>
        public bool IsSendMessage(bool isGo)
        {
            if (isGo)
            {
                if (isStar)
                {
                    isStar = false;
                    timer = GetInstance().GetChatSpaceTime();
                    behavior_.StartCoroutine(Update(timer));
                }
            }
            return isStar;
        }

        /// <summary>
        /// The first fetch loads the disk cache, then copies it into data_. Every fetch allows chat
        /// to show and replays any chat array buffered before it.
        /// </summary>
        private void LoadNetInfo(JsonValue jsonData)
        {
            if (isFirst)
            {
                isFirst = false;
                InitLocalChatData();
                InitChatData();
            }
            canShowChat = true;
            if (delayJson != null)
            {
                LoadChatInfos(delayJson);
                delayJson = null;
            }
        }

        /// <summary>
        /// Only the last array that arrives before the first fetch is kept; an earlier one is
        /// overwritten.
        /// </summary>
        private JsonValue delayJson = null;

        /// <summary>
        /// Handles every "RESPONSE_EVENT"; chatUpdate listeners are called only on this direct
        /// path, not when LoadNetInfo replays the buffer.
        /// </summary>
        private void AppendChat(int code, JsonValue jsonData)
        {
            if (!jsonData.Get("chat").IsNull())
            {
                if (isFirst)
                {
                    delayJson = jsonData.Get("chat");
                }
                else
                {
                    LoadChatInfos(jsonData.Get("chat"));
                    if (chatUpdate != null)
                    {
                        chatUpdate(); 
                    }
                }
            }
        }

        /// <summary>
        /// Multicast callbacks fired after a chat batch is stored and after a player is blocked.
        /// </summary>
        public SystemDelegate.VoidDelegate chatUpdate=null;

        public void AddChatUpdate(SystemDelegate.VoidDelegate del)
        {
            chatUpdate += del;
        }

        public void RemoveChatUpdate(SystemDelegate.VoidDelegate del)
        {
            chatUpdate -= del;
        }

        /// <summary>
        /// 注册带链接的单词的事件
        /// 链接的url参数格式为 ：key|params
        /// 例如 OpenPlayerInfoUI|122。
        /// </summary>
        public void RegisterLinkWordMapHandler(string key,Action<string> handler)
        {
            if (mLinkWordMap == null)
            {
                return;
            }

            // The first handler for a key wins; later registrations are logged and ignored until
            // the key is removed.
            if (mLinkWordMap.ContainsKey(key))
            {
                BJDebug.LogError("alrealy exist key:"+key+" dont add new key.");
                return;
            }

            mLinkWordMap.Add(key, handler);
        }

        public void RemoveLinkWordMapHandler(string key)
        {
            if (mLinkWordMap == null)
            {
                return;
            }
            
            if (mLinkWordMap.ContainsKey(key))
            {
                mLinkWordMap.Remove(key);
            }
        }

        /// <summary>
        /// Splits the url at the first '|'. "OpenPlayerInfoUI|7|x" gives key "OpenPlayerInfoUI" and
        /// params "7|x". With no '|', the whole string is the key and params is "". Unknown keys do
        /// nothing, and a null handler is removed from the map.
        /// </summary>
        public void TriggerLinkWordHandle(string urlParam)
        {
            int startIdx = urlParam.IndexOf('|');
            int right = urlParam.Length;
            string key = urlParam.Substring(0, startIdx==-1? right : startIdx);
            string realParams = urlParam.Substring(startIdx == -1 ? right : startIdx + 1);
            Action<string> action = null;
            if (mLinkWordMap.TryGetValue(key,out action))
            {
                if (action == null)
                {
                    RemoveLinkWordMapHandler(key);
                    return;
                }
                action(realParams);
            }
        }

        #endregion

        /// <summary>
        /// Link handler: loads the player info tip prefab and opens it for the clicked gpId in chat
        /// mode.
        /// </summary>
        private void OpenPlayerInfoUI(string gpId)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject("PreUIBasePlayerInfoTip");
            PlayerInfoController info = BaseBehavior.GetControllerObj<PlayerInfoController>(go);
            info.Init(gpId,InfoType.info_chat);
        }

        /// <summary>
        /// Empties every per-channel container and refills each from data_ in its current order.
        /// </summary>
        void WashData()
        {
            ClearClassifyData();
            foreach (ChatInfo info in data_)
            {
                AddToClassifyData(info);
            }
        }

        public List<ChatInfo> GetData()
        {
            return data_;
        }

        /// <summary>
        /// Static shortcut to the current instance's mini chat lines.
        /// </summary>
        public static List<string> GetMiniChatString()
        {
            return GetInstance().GetMiniChatContent();
        }

        /// <summary>
        /// Builds one "[color]【tag】name:content" line per message in data_; channel tags come from
        /// localized text, and Cross messages show the area name.
        /// </summary>
        public List<string> GetMiniChatContent()
        {
            List<string> chatContent = new List<string>();
            string mTag = string.Empty;
            string mColor = "FFFFFF";
            List<ChatInfo> list = GetInstance().GetData();
            foreach (ChatInfo info in list)
            {
                switch (info.GetChatType())
                {
                    case ChatType.World:
                        mTag = LanguageManager.GetInstance().GetText("dialog_label_chat_type_1");
                        mColor = "FFFFFF";
                        break;
                    case ChatType.Society:
                        mTag = LanguageManager.GetInstance().GetText("dialog_label_chat_type_2");
                        mColor = "13AC40";
                        break;
                    case ChatType.System:
                        mTag = LanguageManager.GetInstance().GetText("dialog_label_chat_type_3");
                        mColor = "F1F36D";
                        break;
                    case ChatType.Cross:
                        mTag = info.GetAreaName();
                        mColor = "FFFFFF";
                        break;
                }
                chatContent.Add("[" + mColor + "]【" + mTag + "】" + GetDisplayName(info) + ":" + GetDisplayContent(info));
                
            }
            return chatContent;
        }

        /// <summary>
        /// For World, returns the live data_ list, which holds every stored channel. Other channels
        /// get a copy of their container, or an empty list if none exists.
        /// </summary>
        public List<ChatInfo> GetData(ChatType chatType)
        {
            if (chatType == ChatType.World)
            {
                return GetData();
            }
            List<ChatInfo> ret = new List<ChatInfo>();
            if (mapData_.ContainsKey((int)chatType))
            {
                ret.AddRange(mapData_[(int)chatType].chatInfoList);
            }
            return ret;
        }

        /// <summary>
        /// Copies the channel's messages and drops those from blocked gpIds; i is stepped back
        /// after each removal so the element that shifts into that slot is also checked.
        /// </summary>
        public List<ChatInfo> GetDataWithoutShield(ChatType chatType)
        {
            List<ChatInfo> ret = new List<ChatInfo>();
            if (chatType == ChatType.World)
            {
                ret.AddRange(GetData());
            }
            else if (mapData_.ContainsKey((int)chatType))
            {
                ret.AddRange(mapData_[(int)chatType].chatInfoList);
            }
            for (int i=0;i<ret.Count;i++)
            {
                if (mShieldDic.ContainsKey(ret[i].GetFromGpId()))
                {
                    ret.RemoveAt(i);
                    i--;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns a copy of the channel's sender list, so sorting or editing it leaves mapChatter_
        /// unchanged.
        /// </summary>
        public List<ChatterInfo> GetChatterData(ChatType chatType)
        {
            List<ChatterInfo> ret = new List<ChatterInfo>();
            if (mapChatter_.ContainsKey((int)chatType))
            {
                ret.AddRange(mapChatter_[(int)chatType]);
            }
            return ret;
        }

        /// <summary>
        /// Creates the container on first use for channels Init did not set up.
        /// </summary>
        void AddToClassifyData(ChatInfo chat)
        {
            ChatInfoContainer container = null;
            if (mapData_.ContainsKey((int)chat.GetChatType()))
            {
                container = mapData_[(int)chat.GetChatType()];
            }
            else
            {
                container = new ChatInfoContainer();
                mapData_[(int)chat.GetChatType()] = container;
            }
            container.Add(chat);
        }

        /// <summary>
        /// Builds a notice line with the sender name as a link to the player info tip. System
        /// messages also underline the name and append the time; lines end with a newline.
        /// </summary>
        public string ShowContentText(ChatInfo content)
        {
            BJDebug.LogCR(content.GetAreaName());
            string msg;
            string mColor = "FFFFFF";
            string mTag = GetChannelStr(content);
            if (content.GetChatType() == ChatType.System)
            {
                msg = "[" + mColor + "]" + mTag + "[-][url=" +
                               GetInstance().chat_open_playerInfoUI_key + "|" + content.GetFromGpId() + "][u][D2C1A6]" +
                               GetDisplayName(content) +
                               "[-][/u][/url]:" + GetDisplayContent(content) + "[" + content.GetTimeStr() + "] \n";
            }
            else
            {
                msg = "[" + mColor + "]" + mTag + "[-][url=" +
                               GetInstance().chat_open_playerInfoUI_key + "|" + content.GetFromGpId() + "][D2C1A6]" +
                               GetDisplayName(content) +
                               "[-][/url]:" + GetDisplayContent(content) + "\n";
            }
            return msg;

        }

        /// <summary>
        /// Uses the list's Contains, so the match follows ChatterInfo's own equality and only
        /// searches the sender's channel.
        /// </summary>
        public bool HasChatterData(ChatterInfo chatter)
        {
            if (chatter == null)
            {
                return false;
            }
            List<ChatterInfo> list = null;
            if (mapChatter_.ContainsKey((int)chatter.GetChatType()))
            {
                list = mapChatter_[(int)chatter.GetChatType()];
                return list.Contains(chatter);
            }
            return false;
        }

        /// <summary>
        /// System senders and the local player are never tracked. A known sender (same gpId) gains
        /// weight and the list is re-sorted. A new sender at a positive ChatterMaxCount makes World
        /// drop index 0 and PrivateChat drop the last entry. For example, with a cap of 20, a 21st
        /// World sender removes index 0. Other channels drop nothing and can grow past the cap.
        /// </summary>
        public void AddToChatterData(ChatterInfo chatter)
        {
            if (chatter == null)
            {
                return;
            }

            if (chatter.GetChatType() == ChatType.System || chatter.GetGpId() == PlayerInfo.GetInstance().GetGpId())
            {
                return;
            }
            ChatterInfoContainer container = null;

            if (mapChatter_.ContainsKey((int)chatter.GetChatType()))
            {
                container = mapChatter_[(int)chatter.GetChatType()];
            }
            else
            {
                container = new ChatterInfoContainer();
                mapChatter_[(int)chatter.GetChatType()] = container;
            }

            ChatterInfo found = container.Find(item => item.GetGpId() == chatter.GetGpId());

            if (found != null)
            {
                found.IncWeight();
                container.Sort();
            }
            else
            {
                if (container.Count >= GlobalConfig.ChatterMaxCount && GlobalConfig.ChatterMaxCount > 0)
                {
                    switch (chatter.GetChatType())
                    {
                        case ChatType.World:
                            container.RemoveAt(0);
                            break;
                        case ChatType.PrivateChat:
                            container.RemoveAt(container.Count - 1);
                            break;
                    }
                }
                container.Add(chatter);
            }
        }
        
        /// <summary>
        /// Reports whether a message was stored since GetMiniChatData last ran.
        /// </summary>
        public bool HasNewChat()
        {
            return hasNew_;
        }

        /// <summary>
        /// Keeps "fromName:content" of the first entry in the response's "chat" array.
        /// </summary>
        public void SetMinChatInfo(JsonValue json)
        {
            JsonValue fromJson = json.Get("chat").Get(0);
            miniChatContent_ = fromJson.Get("fromName").GetString() + ":" + fromJson.Get("content").GetString();
        } 

        public string GetMiniChatInfoContent()
        {
            return miniChatContent_;
        }

        /// <summary>
        /// With more than MINI_CHAT_COUNT messages, it takes the newest ones, newest first: with 5
        /// messages it returns indices 4, 3, 2. With three or fewer, it copies them in list order.
        /// Reading also clears hasNew_.
        /// </summary>
        public List<ChatInfo> GetMiniChatData()
        {
            List<ChatInfo> ret = new List<ChatInfo>();
            if (data_.Count <= MINI_CHAT_COUNT)
            {
                ret.AddRange(data_);
            }
            else
            {
                for (int i = data_.Count - 1; i > data_.Count - MINI_CHAT_COUNT - 1; i--)
                {
                    ret.Add(data_[i]);
                }
            }
            hasNew_ = false;
            return ret;
        }

        /// <summary>
        /// Empties the Society sender list, keeping the list object in mapChatter_.
        /// </summary>
        public void ClearSocietyChatters()
        {
            BJDebug.Log("ClearSocietyChatters");
            if (mapChatter_.ContainsKey((int)ChatType.Society))
            {
                List < ChatterInfo > list = mapChatter_[(int)ChatType.Society];
                list.Clear();
            }
        }

        /// <summary>
        /// Keeps the containers in mapData_ and only empties their message lists.
        /// </summary>
        void ClearClassifyData()
        {
            foreach (ChatInfoContainer container in mapData_.Values)
            {
                container.chatInfoList.Clear();
            }
        }

        void ClearChatterData()
        {
            foreach (ChatterInfoContainer list in mapChatter_.Values)
            {
                list.Clear();
            }
        }

        public int GetChatMinLevelForWorld()//世界聊天最低等级
        {
            return GlobalConfig.GetInstance().GetGameIntByKey("minChatPlayerLevel", 0);
        }

        /// <summary>
        /// int.Parse throws if the configured value is not an integer string, unlike the world
        /// level, which falls back to 0.
        /// </summary>
        public int GetChatMinLevelForCross()//跨服聊天最低等级
        {
            int v = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("minCrossChatPlayerLevel"));

            return v;
        }

        /// <summary>
        /// float.Parse follows the current culture, so the configured text must use that culture's
        /// decimal separator.
        /// </summary>
        public float GetChatSpaceTime()//聊天发送间隔
        {
            return float.Parse(GlobalConfig.GetInstance().GetGameValueByKey("chatSpaceTime"));
        }

        public int GetCrossChatSpaceTime()//跨服聊天发送间隔
        {
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("crossChatTipSpace"));
        }

        public int GetCrossChatCost()//跨服聊天消耗钻石
        {
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("crossChatCostMoney"));
        }

        /// <summary>
        /// Lets UI code override the flag LoadNetInfo sets on each fetch.
        /// </summary>
        public void SetCanShow(bool isCan)
        {
            canShowChat = isCan;
        }

        public bool GetCanShow()
        {
            return canShowChat;
        }

        /// <summary>
        /// Blocks the sender locally even when the server blacklist is full (then only a tip is
        /// shown). int.Parse throws if id is not numeric. chatUpdate lets open views re-filter with
        /// the new block.
        /// </summary>
        public void AddshieldPlayerId(string id)
        {
            if (!IsContainShieldPlayerId(id))
                mShieldDic.Add(id, id);
            if (FriendManager.GetInstance().IsCanAddBlackList())
            {
                FriendManager.GetInstance().SendAddBlackList(int.Parse(id));
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("friend_blacklist_max_tip"), true);
            }
            if(chatUpdate != null)
            {
                chatUpdate();
            }
        }

        public bool IsContainShieldPlayerId(string str)
        {
            return mShieldDic.ContainsKey(str);
        }

        /// <summary>
        /// Appends the enum name, giving one file per channel, for example
        /// "ChatLocalData/User_42/World".
        /// </summary>
        private string GetMyPath(ChatType type)
        {
            return GetMyPath() + "/" + type.ToString();
        }

        /// <summary>
        /// Relative folder for the current player's cache; callers turn it into a full path with
        /// BJUtility.GetWritablePath.
        /// </summary>
        private string GetMyPath()
        {
            return FOLDER_NAME + "/" + USER_FOLDER_NAME + PlayerInfo.GetInstance().GetGpId();
        }
    }
}
