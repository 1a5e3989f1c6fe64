/*
 * Keeps the player's mailbox in memory as system, backstage-system and personal lists, filled from
 * server mail JSON and cached per player in a local file. Mail JSON arrives through the
 * RESPONSE_EVENT listener, the load request that fetch_player_info triggers, or the cache. All of
 * it passes through AppendMailInfoByJson, which filters each entry, caps list sizes and sends push
 * notices to other managers through broadcasts before resorting and recounting for the mail badge.
 * Marriage notices go into a queue mirrored to a per-player file, and a coroutine shows them one
 * dialog at a time. Init must run first and Clear undoes its listeners. Every Find goes through
 * the static searchMailId, which must be set just before the lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Base
{
    /// <summary>
    /// Only the latest instance is kept: constructing another calls Destroy on the previous one and
    /// replaces the static reference that GetInstance returns.
    /// </summary>
    public class MailManager : IBaseManager
    {
        // 系统消息和玩家消息
        private const int MAIL_MIN_TYPE = 1;
        /// <summary>
        /// Entries whose type lies outside 1..5000 are skipped by AppendMailInfoByJson; recharge
        /// mail is handled before this range check runs.
        /// </summary>
        private const int MAIL_MAX_TYPE = 5000;
        /// <summary>
        /// Event name broadcast with the mail's contentDes when an activity-receive-state push
        /// notice arrives.
        /// </summary>
        public const string ACTIVITY_RECEIVE_STATE_CHANGE = "activity_receive_state_change";
        public static class MailEvent
        {
            /// <summary>
            /// Broadcast by UpdateMailSort after every resort and recount, so listeners read lists
            /// that are already sorted.
            /// </summary>
            public const string MAIL_DATA_UPDATE = "mail_data_update";
        }

        /// <summary>
        /// Starts as a fixed key. LoadMailCache replaces it with loginId + "Mail_Cache_Data" +
        /// gpId, and SaveMailData writes to whatever value it holds at the time.
        /// </summary>
        private string MAIL_LOCAL_DATA = "Mail_Cache_Data";
        /// <summary>
        /// Only stored and returned through SetClearSelectMailIndex and GetClearSelecMailIndex; no
        /// code in this class acts on it.
        /// </summary>
        private bool isClear = false;
        private int noReadSystemBackstageMailCount_ = 0;//未读的系统后台的邮件数
        private int noGetSystemBackstageMailCount_ = 0;//未接收的系统后台的邮件数

        /// <summary>
        /// These counters are rebuilt from the lists only by UpdateNoReadMailCount, so they lag
        /// behind SetReadMail, SetRecvMail and deletions until the next recount.
        /// </summary>
        private int noReadSystemMailCount_ = 0;//未读的系统邮件数
        private int noGetSystemMailCount_ = 0;//未接收的系统邮件数
        private int noReadPersonMailCount_ = 0;//未读的玩家邮件数
        private int sendNoFriendMailCount_ = 0;// 可以发送新邮件的玩家数

        /// <summary>
        /// Capped at systemMsgMaxCount; when full, the last entry is evicted before a new one is
        /// added.
        /// </summary>
        private List<MailInfo> systemMails_ = new List<MailInfo>();
        /// <summary>
        /// Shares the systemMsgMaxCount cap and the same eviction rule as systemMails_.
        /// </summary>
        private List<MailInfo> systemBackstageMails_ = new List<MailInfo>();
        /// <summary>
        /// Capped at playerMsgMaxCount, but new personal mail is dropped once the list is full
        /// rather than evicting an old entry.
        /// </summary>
        private List<MailInfo> personalMails_ = new List<MailInfo>();
        /// <summary>
        /// Each push notice is appended here while its handler runs and is removed at the end of
        /// the same loop iteration.
        /// </summary>
        private List<MailInfo> systemPushNews_ = new List<MailInfo>();

        /// <summary>
        /// Null until the first constructor runs.
        /// </summary>
        private static MailManager instance_ = null;
        /// <summary>
        /// Newest mail createTime, set by SetLastSendTime. It is restored from the cache, written
        /// back to it by SaveMailData, and exposed by GetLastSendTime.
        /// </summary>
        private long lastTime_ = 0;

        /// <summary>
        /// FIFO queue of marriage entries holding fromGpId, fromName, fromIcon, fromLevel and type
        /// (3021 proposal, 3022 proposal reply, 3023 divorce). Index 0 is the entry the dialog
        /// shows, and every dialog outcome removes index 0.
        /// </summary>
        private List<JsonValue> mMarryMaills = new List<JsonValue>();

        /// <summary>
        /// False while a marriage dialog is open. Each dialog outcome sets it back to true so the
        /// coroutine can show the next head.
        /// </summary>
        private bool isCanCreateMarryBox = true;

        /// <summary>
        /// Prevents a second WaitCreatMarriageBox coroutine from starting: it is cleared when one
        /// starts and restored when it exits.
        /// </summary>
        private bool isCanDo = true;

        /// <summary>
        /// Makes ReadMarriageJson merge the saved file only once, and only after a gpId is known.
        /// </summary>
        private bool isFirstAdd = true;


        /// <summary>
        /// The answer value that OnAccept sends and OnSuccess branches on.
        /// </summary>
        private int accept = 1;
        /// <summary>
        /// Replaces any earlier instance. Destroy is empty, so the old instance stays registered
        /// with whatever listeners it added.
        /// </summary>
        public MailManager(LSharpBehavior behavior)
        {
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;
        }

        /// <summary>
        /// Returns null before any MailManager has been constructed.
        /// </summary>
        public static MailManager GetInstance()
        {
            return instance_;
        }

        /// <summary>
        /// Compares the hero level with config sendMsgOpenLevel. For example, with a limit of 10,
        /// level 9 shows the tip and returns false, and level 10 returns true. int.Parse throws if
        /// the config value is not an integer.
        /// </summary>
        public bool IsCanSendMsg()
        {
            int level = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("sendMsgOpenLevel"));
            if (HeroManager.GetInstance().GetHeroInfo().GetLevel() < level)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("send_msg_mini_level_tip"), true);
                return false;
            }
            else
            {
                return true;
            }
        }

        private void Destroy()
        {
        }

        /// <summary>
        /// Coroutine that registers with MonitorManager and the two event listeners, then yields
        /// once. Clear removes the same two listeners.
        /// </summary>
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            // Player info arriving triggers the full mail load request.
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", SendGetMailDataRequest);

            // Every RESPONSE_EVENT payload is scanned for msgs and msgList arrays, so any server
            // response can carry new mail.
            EventNotificationCenter.GetInstance().AddListener<int, JsonValue>("RESPONSE_EVENT", AppendMailInfo);
            yield return 0;
        }

        /// <summary>
        /// The first time a gpId is available, merges the saved marriage queue from file
        /// MarriageMsg_&lt;gpId&gt; into mMarryMaills. It then starts the dialog coroutine if the
        /// queue is non-empty and no coroutine is running.
        /// </summary>
        private void ReadMarriageJson()
        {
            if (isFirstAdd)
            {
                // Returning before isFirstAdd is cleared means the load is retried on the next
                // response once gpId is set.
                if( PlayerInfo.GetInstance().GetGpId()==null)
                {
                    return;
                }
                isFirstAdd = false;
                //检查字段是否存在
                JsonValue json = BJUtility.ReadJsonFromFile("MarriageMsg_"+ PlayerInfo.GetInstance().GetGpId());
                if (null != json)
                {

                    JsonValue msgJson = json.Get("msg");
                    if (!msgJson.IsNull())
                    {
                        for (int i = 0; i < msgJson.GetLength(); i++)
                        {
                           // An entry is skipped only when both fromGpId and type match a queued
                           // entry. For example, a queued {fromGpId 5, type 3021} blocks a file
                           // entry {5, 3021} but lets {5, 3022} through.
                           bool isExit= mMarryMaills.Exists(g=>g.Get("fromGpId").GetInt()== msgJson.Get(i).Get("fromGpId").GetInt()&& g.Get("type").GetInt() == msgJson.Get(i).Get("type").GetInt());
                            if (!isExit)
                            {
                                mMarryMaills.Add(msgJson.Get(i));
                            }
                         }
                    }
                }
                // Nested inside the isFirstAdd branch, so this start check runs only on the call
                // that loads the file.
                if (isCanDo)
                {
                    if (mMarryMaills.Count > 0)
                    {
                        isCanDo = false;
                        GameManager.GetInstance().StartCoroutine(WaitCreatMarriageBox());
                    }
                }
            }
        }

        /// <summary>
        /// Queues a proposal (type 3021) built from FriendInfo unless a proposal from the same uid
        /// is already queued. The file is rewritten the next time a dialog outcome removes the
        /// head.
        /// </summary>
        public void AddMarriageMsg(FriendInfo info)
        {
            bool isExit = mMarryMaills.Exists(g => g.Get("fromGpId").GetInt() == info.uid && g.Get("type").GetInt() == 3021);
            if (!isExit)
            {
                JsonValue jv = new JsonValue();
                jv.Add("fromGpId", info.uid);
                jv.Add("fromName", info.nickName);
                jv.Add("fromIcon", info.iconId);
                jv.Add("fromLevel", info.level);
                jv.Add("type", 3021);
                mMarryMaills.Add(jv);
                if (isCanDo)
                {
                    if (mMarryMaills.Count > 0)
                    {
                        isCanDo = false;
                        GameManager.GetInstance().StartCoroutine(WaitCreatMarriageBox());
                    }
                }
            }
        }

        /// <summary>
        /// This rewrites the whole queue each time, so the file mirrors mMarryMaills after every
        /// add or removal; Clear empties the queue on returning to login and leaves the file.
        /// </summary>
        public void WriteMarriageJsonToFile()
        {
       
            JsonValue json = new JsonValue();
            JsonValue msgJson = JsonValue.Array();
            json.Add("msg", msgJson);
            for (int i = 0; i < mMarryMaills.Count; i++)
            {
                msgJson.Add(mMarryMaills[i]);
            }
            // The file key uses the gpId current at call time, so each player's queue lives in its
            // own file.
            BJUtility.WriteJsonToFile(json, "MarriageMsg_"+ PlayerInfo.GetInstance().GetGpId());
        }

        /// <summary>
        /// 回到登陆界面清空战斗数据等处理
        /// </summary>
        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
            ResetMail();
            mMarryMaills.Clear();
            // Unsubscribes the listeners Init added, so no RESPONSE_EVENT or fetch_player_info
            // reaches this instance until Init runs again.
            EventNotificationCenter.GetInstance().RemoveListener<int, JsonValue>("RESPONSE_EVENT", AppendMailInfo);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", SendGetMailDataRequest);
        }
        /// <summary>
        /// 加载本地邮件数据
        /// </summary>
        private void LoadMailCache()
        {
            // Resetting first keeps cached mail from merging into another session's lists.
            ResetMail();
            try
            {
                // The cache key combines login id and gpId, so each account and player pair gets
                // its own file.
                MAIL_LOCAL_DATA = SessionManager.GetInstance().GetLoginId() + "Mail_Cache_Data" + PlayerInfo.GetInstance().GetGpId();
                JsonValue json = BJUtility.ReadJsonFromFile(MAIL_LOCAL_DATA);
                if (null == json)
                {
                    return;
                }
                // The stored gpId must equal the current one. A file written for player A is
                // logged and ignored when player B loads.
                if (json.Get("gpId").GetString().Equals(PlayerInfo.GetInstance().GetGpId()))
                {
                    lastTime_ = json.Get("lastTime").GetLong();
                    BJDebug.Log("mail cache lastTime = " + lastTime_);
                    // Cached entries go through the same filtering as server mail, so entries that
                    // expired since saving, or that exceed the current caps, are dropped again.
                    AppendMailInfoByJson(json.Get("msgs"));
                    AppendMailInfoByJson(json.Get("msgList"));
                }
                else
                {
                    BJDebug.Log("no player mail cache!prePlayer=" + json.Get("gpId").GetString() + " nowPlayer=" + PlayerInfo.GetInstance().GetGpId());
                }
            }
            catch (Exception e)
            {
                // Any exception while reading or parsing is only logged, leaving the lists empty
                // as ResetMail left them.
                BJDebug.Log("Exception:mail local data json is not exsist," + e.Message);
            }
        }

        /// <summary>
        /// 把邮件数据转成json数据，并缓存在本地
        /// </summary>
        public void SaveMailData()
        {
            // Without a gpId nothing is written, since the cache is keyed and checked by gpId.
            if (PlayerInfo.GetInstance().GetGpId() == null)
            {
                return;
            }
            JsonValue json = new JsonValue();
            json.Add("gpId", PlayerInfo.GetInstance().GetGpId());
            json.Add("lastTime", lastTime_);
            JsonValue mailJsonArr = JsonValue.Array();
            // All three lists share one msgs array. On load, AppendMailInfoByJson routes each
            // entry back to its list by type. Push notices are not saved.
            json.Add("msgs", mailJsonArr);
            foreach (MailInfo mailInfo in systemBackstageMails_)
            {
                mailJsonArr.Add(mailInfo.ToJson());
            }
            foreach (MailInfo mailInfo in systemMails_)
            {
                mailJsonArr.Add(mailInfo.ToJson());
            }
            foreach (MailInfo mailInfo in personalMails_)
            {
                mailJsonArr.Add(mailInfo.ToJson());
            }

            BJUtility.WriteJsonToFile(json, MAIL_LOCAL_DATA);
        }
        /// <summary>
        /// 重置邮件信息
        /// </summary>
        private void ResetMail()
        {
            // Clears all four lists but leaves the counters and lastTime_ untouched.
            systemMails_.Clear();
            systemBackstageMails_.Clear();
            personalMails_.Clear();
            systemPushNews_.Clear();
        }

        /// <summary>
        /// 系统邮件最大数量
        /// </summary>
        public int GetSystemMaxMailCount()
        {
            // Parsed from config on every call; AppendMailInfoByJson calls it for each system or
            // backstage mail added. int.Parse throws on a non-numeric value.
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("systemMsgMaxCount"));
        }

        /// <summary>
        /// 玩家邮件最大数量
        /// </summary>
        public int GetPersonalMaxMailCount()
        {
            // Read from config on every call, like the system limit.
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("playerMsgMaxCount"));
        }
        /// <summary>
        /// 邮件最大存留天数
        /// </summary>
        public int GetMaxMailReserve()
        {
            // Parsed from config msgMaxReserveDay on every call.
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("msgMaxReserveDay"));
        }
        /// <summary>
        /// 获取未读的系统邮件数量
        /// </summary>
        public int GetNoReadSystemMailCount()
        {
            return noReadSystemMailCount_;
        }
        /// <summary>
        /// 获取未领取的系统邮件数量
        /// </summary>
        public int GetNoGetSystemMailCount()
        {
            return noGetSystemMailCount_;
        }
        /// <summary>
        /// 获取未读的系统后台邮件数量
        /// </summary>
        public int GetNoReadSystemBackstageMailCount()
        {
            return noReadSystemBackstageMailCount_;
        }

        /// <summary>
        /// 获取未领取的系统后台邮件数量
        /// </summary>
        public int GetNoGetSystemBackstageMailCount()
        {
            return noGetSystemBackstageMailCount_;
        }

        /// <summary>
        /// 获取未读的玩家邮件数量
        /// </summary>
        public int GetNoReadPersonMailCount()
        {
            return noReadPersonMailCount_;
        }
        /// <summary>
        /// 获取未读的邮件数量
        /// </summary>
        public int GetNoReadMailCount()
        {
            // Sums only the three unread counters; unclaimed attachments are not included. The
            // values are those from the last UpdateNoReadMailCount.
            return noReadSystemBackstageMailCount_ + noReadSystemMailCount_ + noReadPersonMailCount_;
        }
        /// <summary>
        /// 更新未读和未领取的邮件数量
        /// </summary>
        public void UpdateNoReadMailCount()
        {
            // All five counters are zeroed and rebuilt from the current lists, so repeated calls
            // never accumulate.
            noReadSystemMailCount_ = 0;
            noReadPersonMailCount_ = 0;
            noGetSystemMailCount_ = 0;
            noGetSystemBackstageMailCount_ = 0;
            noReadSystemBackstageMailCount_ = 0;
            foreach (MailInfo mailInfo in systemBackstageMails_)
            {
                if (!mailInfo.isRead)
                {
                    noReadSystemBackstageMailCount_++;
                }
            }
            foreach (MailInfo mailInfo in systemMails_)
            {
                if (!mailInfo.isRead)
                {
                    noReadSystemMailCount_++;
                }
            }
            foreach (MailInfo mailInfo in personalMails_)
            {
                if (!mailInfo.isRead)
                {
                    noReadPersonMailCount_++;
                }
            }
            // Unclaimed attachments are counted only for backstage and system mail; personal mail
            // attachments never add to a counter.
            foreach (MailInfo mailInfo in systemBackstageMails_)
            {
                if (mailInfo.hasAttachment && !mailInfo.isRecv)
                {
                    noGetSystemBackstageMailCount_++;
                }
            }
            foreach (MailInfo mailInfo in systemMails_)
            {
                if (mailInfo.hasAttachment && !mailInfo.isRecv)
                {
                    noGetSystemMailCount_++;
                }
            }


            // The mail badge is on if any counter is positive. For example, two unread system
            // mails, one with an unclaimed attachment, give noRead 2 and noGet 1, so the broadcast
            // carries true.
            if (noReadSystemMailCount_ > 0 || noReadPersonMailCount_ > 0 || noGetSystemMailCount_ > 0 || noGetSystemBackstageMailCount_ > 0|| noReadSystemBackstageMailCount_ > 0)
            {
                EventNotificationCenter.GetInstance().Broadcast<int, bool, bool>(
                    "disappear_and_iconNotif", (int)UIType.Mail, true, true);
            }
            else
            {
                EventNotificationCenter.GetInstance().Broadcast<int, bool, bool>(
                    "disappear_and_iconNotif", (int)UIType.Mail, true, false);
            }
        }

        /// <summary>
        /// 获取可以发送新邮件的玩家数
        /// </summary>
        public int GetCanSendNoFriendMailCount()
        {
            return sendNoFriendMailCount_;
        }

        /// <summary>
        /// 加载邮件数据
        /// </summary>
        /// <param name="json"></param>
        public void LoadMailData(JsonValue json)
        {
            // Response handler for the full load request. Appending comes before SetLastSendTime
            // so lastTime_ reflects the mail just received.
            AppendMailInfoByJson(json.Get("msgs"));
            AppendMailInfoByJson(json.Get("msgList"));
            SetLastSendTime();
        }

        /// <summary>
        /// 请求邮件数据
        /// </summary>
        /// <param name="json"></param>
        private void SendGetMailDataRequest(JsonValue json)
        {
            // Marked as a config request, with lastTime sent as 0 instead of lastTime_.
            SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_LOAD_MAILL_INFO, LoadMailData);
            netCommand.SetIsConfigRequest(true);
            netCommand.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            netCommand.AddField("lastTime", 0);

            SocketManager.GetInstance().Send(netCommand);
        }

        /// <summary>
        /// 获取最新邮件数据
        /// </summary>
        public void SendGetNewMailRequest()
        {
            // The callback only refreshes lastTime_ from the current lists and logs the reply; it
            // does not parse mail from it.
            SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_GET_NEW_MAIL, (json) =>
            {
                SetLastSendTime();
                BJDebug.Log(JsonUtility.ToStringForJS(json));
            });
            netCommand.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            SocketManager.GetInstance().Send(netCommand);
        }
    
        /// <summary>
        /// 添加邮件数据
        /// </summary>
        /// <param name="code"></param>
        /// <param name="json"></param>
        public void AppendMailInfo(int code, JsonValue json)
        {
            // Loading the saved queue first matters: a marriage push in this batch calls
            // WriteMarriageJsonToFile, which would overwrite the saved file before it had been
            // read.
            ReadMarriageJson();
            AppendMailInfoByJson(json.Get("msgs"));
            AppendMailInfoByJson(json.Get("msgList"));
        }

        /// <summary>
        /// 获取所有邮件数据
        /// </summary>
        public List<MailInfo> GetAllMailData()
        {
            // Builds a new list in the order system, personal, backstage. Changing the returned
            // list leaves the stored lists alone, but the MailInfo objects are shared.
            List<MailInfo> inAllMailInfos = new List<MailInfo>();
            inAllMailInfos.AddRange(systemMails_);
            inAllMailInfos.AddRange(personalMails_);
            inAllMailInfos.AddRange(systemBackstageMails_);
            return inAllMailInfos;
        }
        /// <summary>
        /// 获取系统邮件数据
        /// </summary>
        public List<MailInfo> GetSystemMailData()
        {
            // Returns the live list, so callers that modify it change the manager's state.
            return systemMails_;
        }
        /// <summary>
        /// 获取系统后台邮件数据
        /// </summary>
        public List<MailInfo> GetSystemBackstageMailData()
        {
            return systemBackstageMails_;
        }

        /// <summary>
        /// 获取玩家邮件数据
        /// </summary>
        public List<MailInfo> GetPersonalMailData()
        {
            return personalMails_;
        }

        /// <summary>
        /// 获取系统推送邮件
        /// </summary>
        public List<MailInfo> GetSystemPushNews()
        {
            return systemPushNews_;
        }

        /// <summary>
        /// 删除邮件
        /// </summary>
        /// <param name="inId"></param>
        public void DeleteMailById(string inId)
        {
            // Searches system, then backstage, then personal mail, and removes only the first
            // match. Counters are not recomputed here.
            searchMailId = inId;
            MailInfo mailInfo = systemMails_.Find(equalWithMailId);
            if (null != mailInfo)
            {
                systemMails_.Remove(mailInfo);
                return;
            }
            mailInfo = systemBackstageMails_.Find(equalWithMailId);
            if (null != mailInfo)
            {
                systemBackstageMails_.Remove(mailInfo);
                return;
            }
            mailInfo = personalMails_.Find(equalWithMailId);
            if (null != mailInfo)
            {
                personalMails_.Remove(mailInfo);
            }
        }
        /// <summary>
        /// 根据索引和邮件类型删除邮件
        /// </summary>
        public void DeleteMailByIndexAndType(string id, MailInfo.MailType inType, bool deleteAttachment = false)
        {
            // With deleteAttachment true, a matching mail is removed only if it has an attachment.
            // For example, id "7" with no attachment stays; with deleteAttachment false it is
            // removed either way. Other mail types remove nothing.
            searchMailId = id.ToString();
            if (inType == MailInfo.MailType.SystemBackstageMail)
            {
                if (systemBackstageMails_.Count > 0)
                {
                    MailInfo mailInfo = systemBackstageMails_.Find(equalWithMailId);
                    if (null != mailInfo)
                    {
                        if (deleteAttachment)
                        {
                            if (mailInfo.hasAttachment)
                            {
                                systemBackstageMails_.Remove(mailInfo);
                            }
                        }
                        else
                        {
                            systemBackstageMails_.Remove(mailInfo);
                        }
                    }
                }
            }
            else if (inType == MailInfo.MailType.SystemMail)
            {
                if (systemMails_.Count > 0)
                {
                    MailInfo mailInfo = systemMails_.Find(equalWithMailId);
                    if (null != mailInfo)
                    {
                        if (deleteAttachment)
                        {
                            if (mailInfo.hasAttachment)
                            {
                                systemMails_.Remove(mailInfo);
                            }
                        }
                        else
                        {
                            systemMails_.Remove(mailInfo);
                        }
                    }
                }
            }
            else if (inType == MailInfo.MailType.PersonalMail)
            {
                if (personalMails_.Count > 0)
                {
                    MailInfo mailInfo = personalMails_.Find(equalWithMailId);
                    if (null != mailInfo)
                    {
                        if (deleteAttachment)
                        {
                            if (mailInfo.hasAttachment)
                            {
                                personalMails_.Remove(mailInfo);
                            }
                        }
                        else
                        {
                            personalMails_.Remove(mailInfo);
                        }
                    }
                }
            }          
        }

        /// <summary>
        /// 用Json数据中的信息添加邮件信息
        /// </summary>
        /// <param name="json"></param>
        private void AppendMailInfoByJson(JsonValue json)
        {
            // A null array is ignored. An empty array still falls through to the resort and badge
            // update at the end.
            if (null == json)
            {
                return;
            }
            JsonValue mailJson = null; 

            for (int i = 0; i < json.GetLength(); i++)
            {
                mailJson = json.Get(i);
                int mailType = mailJson.Get("type").GetInt();
                // The current time is read per entry and used for the expiry check below.
                long currTime = GameManager.GetInstance().GetCurrentTime();

                //邮箱充值邮件
                if (mailType == (int)MailInfo.MailType.SystemBackstageRechargeMail)
                {
                    // Recharge mail is never stored. It may show a reward tip, adjusts marriage
                    // weekly pay, broadcasts charge and VIP events, records a stat, processes
                    // currency, then skips to the next entry.
                    RewardInfo rewardInfo = new RewardInfo(mailJson);
                    if(rewardInfo.GetItems().Count > 0 || rewardInfo.GetHeroEquipmentItems().Count > 0 || rewardInfo.GetEidolonItems().Count > 0)
                    {
                        GameObject rewardTip = RewardTipController.Create(rewardInfo);
                        RewardTipController controller = rewardTip.GetControllerObj<RewardTipController>();
                        controller.SetNameText("buy_success_tip_title");
                    }
                    JsonValue contentJson = JsonUtility.ToObjectFromJS(mailJson.Get("content").GetString());
                    if (contentJson.HasKey("vipScore"))
                    {
                        int vipScore = contentJson.Get("vipScore").GetInt();
                        // Only an increase is added. For example, a content vipScore of 500
                        // against a current 300 adds 200 to weeklyPayMoney; 300 or less adds
                        // nothing.
                        if (VipManager.GetInstance().GetVipScore() < vipScore)
                        {
                            MarriageManager.GetInstance().weeklyPayMoney += vipScore - VipManager.GetInstance().GetVipScore();
                        }
                    }
                    EventNotificationCenter.GetInstance().Broadcast("charge_success");
                    EventNotificationCenter.GetInstance().Broadcast<JsonValue>("vip_info_update", JsonUtility.ToObjectFromJS(mailJson.Get("content").GetString()));
                    StatManager.GetInstance().OnStat(StatType.PayConfirm, JsonUtility.ToObjectFromJS(mailJson.Get("content").GetString()));
                    RewardManager.GetInstance().ProcessCurrency(mailJson, false, false);
                    continue;
                }

                if (mailType < MAIL_MIN_TYPE || mailType > MAIL_MAX_TYPE)
                {
                    continue;
                }
                // An entry is dropped when the current time is past vaildEndTime. With time 1000,
                // an end of 999 is skipped and an end of 1000 is kept.
                if (currTime > mailJson.Get("vaildEndTime").GetLong())
                {
                    continue;
                }
                // The msgId is checked against all four lists so the same mail delivered by the
                // cache, a load and a response is added once.
                searchMailId = mailJson.Get("msgId").GetString();
                if (systemBackstageMails_.Find(equalWithMailId) != null ||
                    systemMails_.Find(equalWithMailId) != null ||
                    personalMails_.Find(equalWithMailId) != null ||
                    systemPushNews_.Find(equalWithMailId) != null)
                {
                    continue;
                }
                MailInfo mailInfo = new MailInfo(mailJson);
                // Mail from a blacklisted sender is dropped before any list sees it.
                if (FriendManager.GetInstance().IsInBlackList(mailInfo.fromUid))
                {
                    continue;
                }
                if (mailInfo.mailType == MailInfo.MailType.SystemBackstageMail)
                {
                    // Eviction removes the last element. After the previous call's sort that is
                    // the lowest-ranked mail, but entries appended earlier in this batch are
                    // unsorted. Example: with a cap of 50 and 50 stored, index 49 is removed and
                    // the new mail makes 50.
                    if (systemBackstageMails_.Count >= GetSystemMaxMailCount())
                    {
                        systemBackstageMails_.RemoveAt(systemBackstageMails_.Count - 1);
                    }
                    systemBackstageMails_.Add(mailInfo);
                }
                else if (mailInfo.mailType == MailInfo.MailType.SystemMail)
                {
                    if (systemMails_.Count >= GetSystemMaxMailCount())
                    {
                        systemMails_.RemoveAt(systemMails_.Count - 1);
                    }
                    systemMails_.Add(mailInfo);
                }
                else if (mailInfo.mailType == MailInfo.MailType.PersonalMail)
                {
                    // A full personal list silently ignores new mail.
                    if (personalMails_.Count < GetPersonalMaxMailCount())
                    {
                        personalMails_.Add(mailInfo);
                    }
                }
                else
                {
                    // Any other type is treated as a push notice: it is kept briefly for the
                    // duplicate check and dispatched by type below.
                    systemPushNews_.Add(mailInfo);
                    if (mailType == (int)MailInfo.MailType.SystemPushMonthCardChangeMail)//月卡变化通知
                    {
                        JsonValue monthCardJson = JsonUtility.ToObjectFromJS(mailJson.Get("content").GetString());
                        MonthCardInfo monthCard = new MonthCardInfo();
                        monthCard.Init(monthCardJson);
                        VipManager.GetInstance().SetMonthCardInfo(monthCard);
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemPushActivityChange)
                    {
                        if (mailType == (int)MailInfo.MailType.SystemPushActivityChange)
                        {
                            EventNotificationCenter.GetInstance().Broadcast("request_activity_update");
                        }
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemPushActivityReceiveStateChange)
                    {
                        if (mailType == (int)MailInfo.MailType.SystemPushActivityReceiveStateChange)
                        {
                            EventNotificationCenter.GetInstance().Broadcast<string>(ACTIVITY_RECEIVE_STATE_CHANGE, mailInfo.contentDes);
                        }
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemPushAchieveGetChange)
                    {
                        EventNotificationCenter.GetInstance().Broadcast<JsonValue>("achieve_value_changed", mailJson.Get("content"));
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemPushArenaFightChange)
                    {
                        // Sets the arena tip flag and tells listeners to show the arena marker.
                        ArenaManager.GetInstance().IsShowTip = true;
                        EventNotificationCenter.GetInstance().Broadcast<bool>("arena_unit_tip", true);
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemPushFriendRequest)
                    {
                        // Marks a new friend request, turns on the friend button marker and asks
                        // for the request list to refresh.
                        EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", (int)UIType.Friend, true);
                        FriendManager.hasNewRequest = true;
                        EventNotificationCenter.GetInstance().Broadcast("need_refresh_friend_request");
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemPushFriendDonateChange)
                    {
                        EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", (int)UIType.FriendSupport, true);
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemPushActivityDesChange)
                    {
                        EventNotificationCenter.GetInstance().Broadcast<string>("other_activity_notif_update", mailInfo.contentDes);
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemPushNorPrAcCurValChange)//不断的消息通知
                    {
                        EventNotificationCenter.GetInstance().Broadcast<JsonValue>("np_activity_cur_value_update", mailJson.Get("content"));
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemPushMainTaskValChange)
                    {
                        EventNotificationCenter.GetInstance().Broadcast<JsonValue>("main_task_value_update", JsonUtility.ToObjectFromJS(mailJson.Get("content").GetString()));
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemPushGuildChange)//公会系统消息
                    {
                        // The guild notice carries no data itself; it triggers a request whose
                        // reply is handled by GetGuildSysSuccess.
                        SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_GET_GUILD_SYS_MAIL, GetGuildSysSuccess);
                        netCommand.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
                        SocketManager.GetInstance().Send(netCommand);
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemPushRobChange)//金矿系统广播推送
                    {
                        // Sets the rob reward tip flag before broadcasting rob_reward_notif.
                        RobManager.GetInstance().SetRobIsShowRewardTip(true);
                        EventNotificationCenter.GetInstance().Broadcast<bool>("rob_reward_notif", true);
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemPushInvitationClose)
                    {
                        // A panel found by this name is cancelled before a new one is created from
                        // this mail's JSON.
                        if (GameObject.Find("TopInvitationPanel(Clone)") != null)
                        {
                            GameObject topInvitationObj = GameObject.Find("TopInvitationPanel(Clone)");
                            topInvitationObj.GetControllerObj<TopInvitationCtrl>().OnCancel(null);
                        }
                        TopInvitationCtrl.Create(mailJson);
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemPushHonorHeroChange)//战灵通知
                    {
                        // The content string is parsed once and shared by the broadcast and the
                        // unlock panel.
                        JsonValue recourse = JsonUtility.ToObjectFromJS(mailJson.Get("content").GetString());
                        EventNotificationCenter.GetInstance().Broadcast<JsonValue>("hero_honor_state_change", recourse);
                        HonorUnlockPanelCtr.Create(recourse);
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemPushMarriageCouple)//求婚
                    {
                        JsonValue marriageJson = JsonUtility.ToObjectFromJS(mailJson.Get("content").GetString());
                        // A proposal is tagged type 3021, queued, written to file, and triggers
                        // the dialog coroutine if it is not already running.
                        marriageJson.Add("type", 3021);
                        mMarryMaills.Add(marriageJson);
                        WriteMarriageJsonToFile();
                        if (isCanDo)
                        {
                            isCanDo = false;
                            GameManager.GetInstance().StartCoroutine(WaitCreatMarriageBox());
                        }
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemPushMarriageReplyCouple)//求婚返回
                    {
                        JsonValue marriageJson = JsonUtility.ToObjectFromJS(mailJson.Get("content").GetString());
                        marriageJson.Add("type", 3022);
                        // On isAccept 1, marriage state is set locally and title type 1 is
                        // requested. Either way the reply is queued so the player sees a success
                        // or failure dialog.
                        if (marriageJson.Get("isAccept").GetInt() == 1)
                        {
                            PlayerInfo.GetInstance().CoupleName_ = marriageJson.Get("fromName").GetString();
                            MarriageManager.GetInstance().isMarried = true;
                            // The marriage time is written only when still 0, so an existing value
                            // is kept.
                            if (MarriageManager.GetInstance().mMarriedTime == 0)
                            {
                                MarriageManager.GetInstance().mMarriedTime = mailInfo.createTime;
                            }
                            MarriageManager.GetInstance().mCouple = marriageJson.Get("fromGpId").GetInt();
                            SendType(1);
                        }
                        mMarryMaills.Add(marriageJson);
                        WriteMarriageJsonToFile();
                        if (isCanDo)
                        {
                            isCanDo = false;
                            GameManager.GetInstance().StartCoroutine(WaitCreatMarriageBox());
                        }
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemMarriageRedPacketsChange)//红包
                    {
                        // Sets MoneyPacket to 1 for this notice.
                        MarriageManager.GetInstance().MoneyPacket = 1;
                    }
                    else if (mailType == (int)MailInfo.MailType.SystemMarriageDivorce)//离婚
                    {
                        // Divorce clears the marriage flag and couple name, requests title type 0,
                        // and queues a type 3023 dialog.
                        MarriageManager.GetInstance().isMarried = false;
                        SendType(0);
                        PlayerInfo.GetInstance().CoupleName_ = string.Empty;
                        JsonValue marriageJson = JsonUtility.ToObjectFromJS(mailJson.Get("content").GetString());
                        marriageJson.Add("type", 3023);
                        mMarryMaills.Add(marriageJson);
                        WriteMarriageJsonToFile();
                        if (isCanDo)
                        {
                            isCanDo = false;
                            GameManager.GetInstance().StartCoroutine(WaitCreatMarriageBox());
                        }
                    }
                    else
                    {
                        // Any push type not listed above has its currency processed.
                        RewardManager.GetInstance().ProcessCurrency(mailJson, false, false);
                    }
                    // Removes the notice appended at the start of this branch, assuming no handler
                    // above added to systemPushNews_.
                    systemPushNews_.RemoveAt(systemPushNews_.Count - 1);
                }
            }
            // Runs once per batch: resort, recount with a badge broadcast, a MAIL_DATA_UPDATE
            // event, then the bottom-bar notifier.
            UpdateMailSort();
            UpdateNotifUi();
        }

        /// <summary>
        /// This polls once per second for at most about 22 rounds. Each round it shows the head of
        /// the queue only when no dialog is open (isCanCreateMarryBox) and a base panel is on top
        /// of the UI stack. The queue empties only through the dialog callbacks and Clear. If items
        /// remain when the loop times out, they wait until another marriage event restarts the coroutine.
        /// </summary>
        private IEnumerator WaitCreatMarriageBox()
        {
            // c counts rounds. The check c > 20 runs before each round, so rounds run with c =
            // 0..20, which is 21 rounds of a frame plus one second each.
            int c = 0;
            while (true)
            {
                if (c > 20)
                {
                    break;
                }
                // In a Unity coroutine, yielding a plain value waits one frame before the
                // one-second wait.
                yield return 1;
                yield return new WaitForSeconds(1.0f);
                c++;
                if (mMarryMaills.Count > 0)
                {
                    if (isCanCreateMarryBox && UIManager.GetInstance().PeakUIComponent() != null && UIManager.GetInstance().PeakUIComponent().isBasePanel)
                    {
                        // Only the head is shown. It stays queued, and isCanCreateMarryBox, now
                        // false, stops it from being shown again until an outcome handler removes
                        // it.
                        CreatMarriageBox(mMarryMaills[0]);
                    }
                }
                else
                {
                    break;
                }

                  
            }
            // Lets the next marriage event start a new coroutine.
            isCanDo = true;
          
        }

        /// <summary>
        /// Marks a dialog as open, then chooses by type. 3021 shows accept and refuse buttons, 3022
        /// shows a success or failure notice, and any other type shows the divorce notice. The text
        /// uses fromName.
        /// </summary>
        private void CreatMarriageBox(JsonValue marryJson)
        {
            isCanCreateMarryBox = false;

            int fromGpId = marryJson.Get("fromGpId").GetInt();
         
            string fromName = marryJson.Get("fromName").GetString();

            int fromIcon = marryJson.Get("fromIcon").GetInt();
            
            int fromLevel = marryJson.Get("fromLevel").GetInt();
              
            int type = marryJson.Get("type").GetInt();
            

            if (type == 3021)
            {
                TalraTo.ConfirmDlg.CreateConfirm(OnAccept, OnRefuse,
                    string.Format(LanguageManager.GetInstance().GetText("apply_propose_tip"), fromName),
                    LanguageManager.GetInstance().GetText("propose_tip"),
                    LanguageManager.GetInstance().GetText("accept_propose_lab"),
                    LanguageManager.GetInstance().GetText("refuse_propose_lab"));
            }
            else if (type == 3022)
            {
               // Reads the head directly; the coroutine passed that same head as marryJson.
               var isAccept= mMarryMaills[0].Get("isAccept").GetInt() == 1 ? true : false;

                var dlg = TalraTo.ConfirmDlg.CreateConfirm(
                (path) =>
                {

                    // The single button removes the head, rewrites the file and lets the coroutine
                    // show the next entry.
                    mMarryMaills.RemoveAt(0);
                    WriteMarriageJsonToFile();
                    isCanCreateMarryBox = true;
                }, null,
               isAccept ? 
                 string.Format(LanguageManager.GetInstance().GetText("propose_success_tip"), fromName):
                 string.Format(LanguageManager.GetInstance().GetText("propose_fail_tip"), fromName),
                 LanguageManager.GetInstance().GetText("p_r_title_bar_label"),
                 LanguageManager.GetInstance().GetText("dialog_button_enter"),
                 LanguageManager.GetInstance().GetText("dialog_button_enter")
                );
                dlg.HideInfoCloseBtn();
            }
            else
            {
               var dlg= TalraTo.ConfirmDlg.CreateConfirm(
               (path) =>
               {

                   // Same outcome as the reply dialog: drop the head, persist, reopen.
                   mMarryMaills.RemoveAt(0);
                   WriteMarriageJsonToFile();
                   isCanCreateMarryBox = true;
               }, null,
                 string.Format(LanguageManager.GetInstance().GetText("divorce_msg_tip"), fromName),
                 LanguageManager.GetInstance().GetText("p_r_title_bar_label"),
                 LanguageManager.GetInstance().GetText("dialog_button_enter"),
                 LanguageManager.GetInstance().GetText("dialog_button_enter")
                 );
           
                dlg.HideInfoCloseBtn();
            }
        }

        /// <summary>
        /// Sends an accept for the head's sender. The head stays queued and isCanCreateMarryBox
        /// stays false until OnSuccess or OnFaill runs, so no other dialog appears meanwhile.
        /// </summary>
        private void OnAccept(GameObject go)
        {
            accept = 1;

            if (MarriageManager.GetInstance().isMarried)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("propose_fail_for_married"), true);
                // When already married, the head is dropped here and no answer is sent.
                mMarryMaills.RemoveAt(0);
                WriteMarriageJsonToFile();
                isCanCreateMarryBox = true;
                accept = 0;
                return;
            }

            SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_DEAL_PROPOSE_REQUEST, OnSuccess, OnFaill);
            // The target is the head's fromGpId, so the head must still be queued when this runs.
            netCommand.AddField("targetGpId", mMarryMaills[0].Get("fromGpId").GetInt());
            netCommand.AddField("isAccept", accept);

            SocketManager.GetInstance().Send(netCommand);
        }

        /// <summary>
        /// Marriage state is copied from the head before RemoveAt(0), because the couple id and
        /// name come from that entry. Here the marriage time is set to the current time
        /// unconditionally.
        /// </summary>
        private void OnSuccess(JsonValue json)
        {
            if (accept == 1)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("SuccessfulMarriage"), true);
                RewardManager.GetInstance().ProcessCurrency(json, false, false);
                MarriageManager.GetInstance().isMarried = true;
                MarriageManager.GetInstance().mMarriedTime = GameManager.GetInstance().GetCurrentTime();
                MarriageManager.GetInstance().mCouple = mMarryMaills[0].Get("fromGpId").GetInt();
                PlayerInfo.GetInstance().CoupleName_ = mMarryMaills[0].Get("fromName").GetString();
                mMarryMaills.RemoveAt(0);
                WriteMarriageJsonToFile();
                isCanCreateMarryBox = true;
                SendType(1);
            }
            else
            {
                mMarryMaills.RemoveAt(0);
                WriteMarriageJsonToFile();
                isCanCreateMarryBox = true;
            }            
        }

        /// <summary>
        /// Sends the title change only when it differs from the local TitleType_. The local value
        /// is updated in the response callback, not when the request is sent.
        /// </summary>
        private static void SendType(int type)
        {
           if(PlayerInfo.GetInstance().TitleType_!=type)
            {
                SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_SET_TITLE_TYPE, (jon) =>
                {
                    PlayerInfo.GetInstance().TitleType_ = type;
                });
                netCommand.AddField("type", type);

                SocketManager.GetInstance().Send(netCommand);
            }
        }

        /// <summary>
        /// Codes 9602 and 9604 show their own tips and other codes show none. Every failure drops
        /// the head so the queue can advance.
        /// </summary>
        private void OnFaill(JsonValue json)
        {
            if ( json.Get("sc").GetInt()== 9602)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("propose_send_fail_for_target_married"), true);
            }
            else if (json.Get("sc").GetInt() == 9604)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("PreposeExpired"), true);
            }
            mMarryMaills.RemoveAt(0);
            WriteMarriageJsonToFile();
            isCanCreateMarryBox = true;
        }

        /// <summary>
        /// The head's fromGpId is read before RemoveAt(0). The refusal is sent and the head dropped
        /// at once, without waiting for the empty reply callback.
        /// </summary>
        private void OnRefuse(GameObject go)
        {
            SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_DEAL_PROPOSE_REQUEST, (json) =>
            {
            });
            netCommand.AddField("targetGpId", mMarryMaills[0].Get("fromGpId").GetInt());
            netCommand.AddField("isAccept",0);
            SocketManager.GetInstance().Send(netCommand);
            mMarryMaills.RemoveAt(0);
            WriteMarriageJsonToFile();
            isCanCreateMarryBox = true;
        }

        /// <summary>
        /// A null reply is ignored. The eidolon and hero sections are applied only when present;
        /// guild skills and team info are then refreshed and a weak tip is shown. For example, a
        /// reply without eidolonInfo skips only the eidolon update.
        /// </summary>
        public void GetGuildSysSuccess(JsonValue json)
        {
            if (json == null)
            {
                return;
            }
            if (json.Get("eidolonInfo") != null && !json.Get("eidolonInfo").IsNull())
            {
                EidolonManager.GetInstance().NetLoadInfo(json);
            }
            if (json.Get("hero") != null && !json.Get("hero").IsNull())
            {
                HeroInfo info = new HeroInfo(json);
                HeroManager.GetInstance().HeroInfoPropChange(info);
            }
            GuildManager.GetInstance().OnGetGuildSkillInfoSuccess(json);
            AttackTeamInfo infoTeam = new AttackTeamInfo();
            infoTeam.Init(json, true);
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("guild_change"), true);
        }

        /// <summary>
        /// 更新底部按钮的提示UI
        /// </summary>
        public void UpdateNotifUi()
        {
            bool showMail = systemMails_.Count > 0 ? true : false;
            // Uses the counters from the UpdateNoReadMailCount that UpdateMailSort ran just before
            // this call.
            bool showNotifMail = noReadSystemBackstageMailCount_ > 0 || noReadSystemMailCount_ > 0 || noReadPersonMailCount_ > 0 || noGetSystemMailCount_ > 0 || noGetSystemBackstageMailCount_ > 0 ? true : false;

            // The badge broadcast is sent only while a base panel controller instance exists.
            if (BasePanelController.GetInstance() != null)
            {
                EventNotificationCenter.GetInstance().Broadcast<int, bool, bool>("disappear_and_iconNotif", (int)UIType.Mail, true, showNotifMail);
            }
        }

        //-------------------------------- region mail option -----------------------------------------
        private static string searchMailId = string.Empty;
        /// <summary>
        /// Compares against the static searchMailId, which every Find caller must set first. A
        /// lookup nested between that set and the Find would redirect the search.
        /// </summary>
        private static bool equalWithMailId(MailInfo mailInfo)
        {
            return mailInfo.mailId == searchMailId;
        }

        /// <summary>
        /// 发送已读邮件的请求
        /// </summary>
        public void SendReadMailRequest(MailInfo inMailInfo)
        {
            // Already-read mail sends nothing. Otherwise the local read flag is set only after the
            // server replies, and counters are not recomputed.
            if (inMailInfo.isRead)
            {
                return;
            }        
            SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_READ_MAIL, (json) =>
            {
                BJDebug.Log("已读：" + inMailInfo.title);
                SetReadMail(inMailInfo);
            });
            netCommand.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            netCommand.AddField("msgId", inMailInfo.mailId);
            SocketManager.GetInstance().Send(netCommand);
        }

        /// <summary>
        /// 设置已读邮件
        /// </summary>
        /// <param name="inMailInfo"></param>
        public void SetReadMail(MailInfo inMailInfo)
        {
            // Looks up the stored entry by the passed mail's type and id. Types other than the
            // three stored kinds match nothing, leaving the call without effect.
            searchMailId = inMailInfo.mailId;

            MailInfo mailInfo = null;
            if (inMailInfo.mailType == MailInfo.MailType.SystemBackstageMail)
            {
                mailInfo = systemBackstageMails_.Find(equalWithMailId);
            }
            else if (inMailInfo.mailType == MailInfo.MailType.SystemMail)
            {
                mailInfo = systemMails_.Find(equalWithMailId);
            }
            else if (inMailInfo.mailType == MailInfo.MailType.PersonalMail)
            {
                mailInfo = personalMails_.Find(equalWithMailId);
            }
            if (null != mailInfo)
            {
                mailInfo.isRead = true;
            }
        }

        /// <summary>
        /// 设置已领取邮件
        /// </summary>
        /// <param name="inMailInfo"></param>
        public void SetRecvMail(MailInfo inMailInfo)
        {
            // Only mail with an attachment is updated, and it is marked both read and received. A
            // mail without an attachment keeps its flags.
            searchMailId = inMailInfo.mailId;
            MailInfo mailInfo = null;
            if (inMailInfo.mailType == MailInfo.MailType.SystemBackstageMail)
            {
                mailInfo = systemBackstageMails_.Find(equalWithMailId);
            }
            else if (inMailInfo.mailType == MailInfo.MailType.SystemMail)
            {
                mailInfo = systemMails_.Find(equalWithMailId);                
            }
            else if (inMailInfo.mailType == MailInfo.MailType.PersonalMail)
            {
                mailInfo = personalMails_.Find(equalWithMailId);
            }
            if (null != mailInfo && mailInfo.hasAttachment)
            {
                mailInfo.isRead = true;
                mailInfo.isRecv = true;
            }          
        }
        //---------------------------------- endregion mail option ------------------------------

        public int SystemMailSortCompare(MailInfo x, MailInfo y)
        {
            // Orders unread before read. Among equal read state, attachment before none; among two
            // with attachments, unreceived before received; then newer mailTime first. Example: an
            // unread mail with no attachment sorts before a read one with an attachment.
            if (!x.isRead && y.isRead)
                return -1;
            else if (x.isRead == y.isRead)
            {
                if (x.hasAttachment && !y.hasAttachment)
                    return -1;
                else if (x.hasAttachment == y.hasAttachment)
                {
                    if (x.hasAttachment&&y.hasAttachment)
                    {
                        if (!x.isRecv&&y.isRecv)
                             return -1;
                        else if (x.isRecv &&!y.isRecv)
                            return 1;
                    }
                    if (x.isRead == y.isRead)
                    {
                        if (x.mailTime.CompareTo(y.mailTime) > 0)
                            return -1;
                    }
                }

            }
            return 1;
        }

        public int PersonMailSortCompare(MailInfo x, MailInfo y)
        {
            // Orders unread before read, then newer mailTime first.
            if (!x.isRead && y.isRead)
                return -1;
            else if (x.isRead == y.isRead)
            {
                if (x.mailTime.CompareTo(y.mailTime) > 0)
                    return -1;
            }
            return 1;
        }

        /// <summary>
        /// Push notices are not sorted. Counting comes after sorting so the recount and
        /// MAIL_DATA_UPDATE both see the final order.
        /// </summary>
        public void UpdateMailSort()
        {
            systemMails_.Sort(SystemMailSortCompare);
            systemBackstageMails_.Sort(SystemMailSortCompare);
            personalMails_.Sort(PersonMailSortCompare);

            UpdateNoReadMailCount();
            EventNotificationCenter.GetInstance().Broadcast(MailEvent.MAIL_DATA_UPDATE);
        }

        /// <summary>
        /// 保存最近时间记录
        /// </summary>
        private void SetLastSendTime()
        {
            // Finds the createTime of each list's newest mail by mailTime and keeps the largest.
            // The lists are sorted in place by mailTime, which replaces their read and attachment
            // order until UpdateMailSort runs.
            long pLastTime = 0;
            if (personalMails_.Count > 0)
            {
                List<MailInfo> mailList = personalMails_;
                mailList.Sort(MailTimeSort);
                // The aliases point at the stored lists, so this sort reorders personalMails_
                // itself.
                pLastTime = mailList[0].createTime;
            }
            if (systemBackstageMails_.Count > 0)
            {
                List<MailInfo> mailList2 = systemBackstageMails_;
                mailList2.Sort(MailTimeSort);
                if (pLastTime < mailList2[0].createTime)
                {
                    pLastTime = mailList2[0].createTime;
                }
            }
            if (systemMails_.Count > 0)
            {
                List<MailInfo> mailList3 = systemMails_;
                mailList3.Sort(MailTimeSort);
                if (pLastTime < mailList3[0].createTime)
                {
                    // Example: personal head 100, backstage head 150 and system head 120 give
                    // pLastTime 150; since 120 < 150, lastTime_ becomes 150.
                    lastTime_ = mailList3[0].createTime;
                }
                else
                {
                    lastTime_ = pLastTime;
                }
            }
            else if (pLastTime != 0)
            {
                lastTime_ = pLastTime;
            }
            else
            {
                // With no mail, or with every head createTime 0 and no system mail, the current
                // time is used instead.
                lastTime_ = GameManager.GetInstance().GetCurrentTime();
            }
            //邮件最近时间请求发送 end
        }

        /// <summary>
        /// Descending by mailTime, so index 0 is the newest mail.
        /// </summary>
        private int MailTimeSort(MailInfo x, MailInfo y)
        {
            if (x.mailTime.CompareTo(y.mailTime) > 0)
                return -1;
            return 1;
        }

        /// <summary>
        /// Returns the value from the last SetLastSendTime or cache load, or 0 before either has
        /// run.
        /// </summary>
        public long GetLastSendTime()
        {
            return lastTime_;
        }

        /// <summary>
        /// Stores a flag for UI callers that this class never reads itself.
        /// </summary>
        public void SetClearSelectMailIndex(bool val)
        {
            isClear = val;
        }

        public bool GetClearSelecMailIndex()
        {
            return isClear;
        }
    }
}
