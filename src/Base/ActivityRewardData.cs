/*
 * Models server-driven activity events and their reward tiers. ActivityEventData parses one event,
 * picks its name for the current language and builds an ActivityRewardItemData for each target.
 * Its methods classify the event's phase by time, decide whether a tier can be claimed, and pick
 * tiers by targetIndex from the recState each item carries. ActivityExtraInfo parses side data for
 * login, level and growth-fund rewards. It also requests the everybody-buy data over the socket
 * and fills it in when the reply arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receive types. type_0 allows claiming throughout beginTime..endTime; any other value allows it
/// only in endEventTime..endTime.
/// </summary>
public class ActivityReceiveType
{
    public const int type_0 = 0;
    public const int type_1 = 1;
    public const int type_2 = 2;
}
namespace Base
{
    public class ActivityEventData
    {
        public ActivityType type { get; set; }
        public ActivityRewardData config { get; set; }
        public int eventId { get; set; }
        public string name_en { get; set; }
        public string eventName { get; set; }
        public int receiveType { get; set; }
        public long beginTime { get; set; }
        public long endTime { get; set; }
        public long endEventTime { get; set; }
        public List<ActivityRewardItemData> ItemLst { get; set; }
        public string value { get; set; }
        public List<int> receivedId { get; set; }
        public JsonValue Json;

        public ActivityEventData() 
        {
            
        }

        public ActivityEventData(JsonValue json)
        {
            Json = json;
            eventId = json.Get("eventId").GetInt();
            // The config is used for the fallback title and passed to every item. When no
            // localized name matches, config must not be null.
            config = ActivityDataManager.instance.GetActivityConfig(eventId);
            JsonValue langs = json.Get("eventName");

            eventName = string.Empty;
            for (int i = 0; i < langs.GetLength(); i++)
            {
                string langStr = langs.Get(i).Get("lang").GetString();
                // Example: a "lang" of "en" matches the language suffix "_en".
                if (("_" + langStr).Equals(LanguageManager.GetInstance().GetLanguageSuffix()))
                {
                    eventName = langs.Get(i).Get("value").GetString();
                    break;
                }
            }
            // 名字为手动录入没有的话
            if (string.IsNullOrEmpty(eventName))
            {
                eventName = LanguageManager.GetInstance().GetText(config.activityKeyTitle);
            }
            int iType = json.Get("eventType").GetInt();
            // Any nonzero eventType is treated as newPlayer.
            if (iType == 0)
            {
                type = ActivityType.normal;
            }
            else
            {
                type = ActivityType.newPlayer;
            }
            receiveType = json.Get("receiveType").GetInt();
            beginTime = json.Get("beginTime").GetLong();
            endTime = json.Get("endTime").GetLong();
            endEventTime = json.Get("endEventTime").GetLong();
            value = json.Get("value").GetString();
            // An empty value becomes "0", so IsReachTarget parses it as 0.
            if (string.IsNullOrEmpty(value))
            {
                value = "0";
            }
            ItemLst = new List<ActivityRewardItemData>();
            receivedId = new List<int>();
            JsonValue recevInxs = json.Get("receivedIndexs");
            for (int i = 0; i < recevInxs.GetLength(); i++)
            {
                receivedId.Add(recevInxs.Get(i).GetInt());
            }
            JsonValue js = json.Get("targets");
            for (int i = 0; i < js.GetLength(); i++)
            {
                // Each item receives the event's current value and config to work out its own
                // state.
                ActivityRewardItemData d = new ActivityRewardItemData(js.Get(i), config, value);
                ItemLst.Add(d);
            }
        }

        public long GetCurrentTime()
        {
            // Without a GameManager the time is 0, so any event with a positive beginTime reads as
            // ready.
            if (GameManager.GetInstance() == null)
            {
                return 0;
            }
            return GameManager.GetInstance().GetCurrentTime();
        }

        public ActivityStateType GetActivityState()
        {
            // Example: begin 100, endEvent 200, end 300. A time of 150 gives begin, 250 gives
            // endEvent, 50 gives ready and 350 gives endReward.
            long e = GetCurrentTime();
            if (e > beginTime && e <= endEventTime)
            {
                return ActivityStateType.begin;
            }
            else if (e > endEventTime && e <= endTime)
            {
                return ActivityStateType.endEvent;
            }
            else if (e < beginTime)
            {
                return ActivityStateType.ready;
            }
            else
            {
                return ActivityStateType.endReward;
            }
        }

        public ActRecStateType GetReceiveState(int target)
        {
            // Uses the BJUtility timestamp rather than the GameManager time that GetActivityState
            // reads.
            long now = BJUtility.GetCurrentTimeStamp();
            // 永久
            if (receiveType == ActivityReceiveType.type_0)
            {
                // For type_0 the order is reached, then not yet claimed, then inside the window. A
                // claimed tier therefore reports received even after endTime.
                if (IsReachTarget(target))
                {
                    if (receivedId.IndexOf(target) == -1)
                    {
                        if (now >= beginTime && now <= endTime)
                        {
                            return ActRecStateType.canReceive;
                        }
                        else
                        {
                            return ActRecStateType.cantReceive_outTime;
                        }
                    }
                    else
                    {
                        return ActRecStateType.cantReceive_received;
                    }
                }
                else
                {
                    return ActRecStateType.cantReceive_noReach;
                }
            }
            //结束后
            else
            {
                // For the other types the window comes first. Outside endEventTime..endTime the
                // result is waitTime whatever the progress or claims.
                if (now >= endEventTime && now <= endTime)
                {
                    if (IsReachTarget(target))
                    {
                        if (receivedId.IndexOf(target) == -1)
                        {
                            return ActRecStateType.canReceive;
                        }
                        else
                        {
                            return ActRecStateType.cantReceive_received;
                        }
                    }
                    else
                    {
                        if (now >= endEventTime && now <= endTime)
                        {
                            return ActRecStateType.cantReceive_noReach;
                        }
                        else
                        {
                            return ActRecStateType.cantReceive_outTime;
                        }
                    }
                }
                else
                {
                    return ActRecStateType.cantReceive_waitTime;
                }
            }
        }

        //至少有一个可以领取
        public bool IsAtLeastOneCanReceive()
        {
            // Reads the recState stored on each item; it does not call GetReceiveState.
            for (int i = 0; i < ItemLst.Count; i++)
            {
                if (ItemLst[i].recState == ActRecStateType.canReceive)
                {
                    return true;
                }
            }
            return false;
        }

        //找到最小的一个可以领取的
        public ActivityRewardItemData GetMinCanReceiveData()
        {
            // Keeps the claimable item with the smallest targetIndex, or returns null when none is
            // claimable.
            ActivityRewardItemData data = null;
            for (int i = 0; i < ItemLst.Count; i++)
            {
                if (ItemLst[i].recState == ActRecStateType.canReceive)
                {
                    if (data == null || data.targetIndex > ItemLst[i].targetIndex)
                    {
                        data = ItemLst[i];
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// 是否已领过
        /// </summary>
        /// <returns></returns>
        private bool IsAlreadyReceived(int index)
        {
            return receivedId.Contains(index);
        }

        public ActivityRewardItemData FindDataByTargetIndex(int index)
        {
            // Returns null when no item has that index.
            return ItemLst.Find(d => d.targetIndex == index);
        }

        public int GetReachTargetNum()
        {
            // Counts every item not in the noReach state, so received, out-of-time and waiting
            // tiers all count as reached.
            int reachCount = 0;
            for (int i = 0; i < ItemLst.Count; i++)
            {
                if (ItemLst[i].recState != ActRecStateType.cantReceive_noReach)
                {
                    reachCount++;
                }
            }
            return reachCount;
        }

        public ActivityRewardItemData GetNowReachTarget()
        {
            // Example: indices 1 to 3 with only 2 and 3 reached gives item 2. With none reached it
            // falls back to the highest index, 3. An empty list gives null.
            ActivityRewardItemData data = null;
            ActivityRewardItemData last = null;
            for (int i = 0; i < ItemLst.Count; i++)
            {
                if (last == null || last.targetIndex < ItemLst[i].targetIndex)
                {
                    last = ItemLst[i];
                }
                if (ItemLst[i].recState != ActRecStateType.cantReceive_noReach)
                {
                    if (data == null || data.targetIndex > ItemLst[i].targetIndex)
                    {
                        data = ItemLst[i];
                    }
                }
            }
            if (data == null)
            {
                data = last;
                return data;
            }
            return data;
        }

        public ActivityRewardItemData GetNextReachTarget()
        {
            // Runs the same search as GetNowReachTarget, then steps back one index. Example: a
            // found index of 3 returns item 2, while index 1 returns item 1 itself. The result is
            // null if no item has the lower index.
            ActivityRewardItemData data = null;
            ActivityRewardItemData last = null;
            for (int i = 0; i < ItemLst.Count; i++)
            {
                if (last == null || last.targetIndex < ItemLst[i].targetIndex)
                {
                    last = ItemLst[i];
                }
                if (ItemLst[i].recState != ActRecStateType.cantReceive_noReach)
                {
                    if (data == null || data.targetIndex > ItemLst[i].targetIndex)
                    {
                        data = ItemLst[i];
                    }
                }
            }
            if (data == null)
            {
                data = last;
                return data;
            }
            if (data.targetIndex == 1)
            {
                data = FindDataByTargetIndex(data.targetIndex);
            }
            else
            {
                data = FindDataByTargetIndex(data.targetIndex - 1);
            }
            return data;
        }

        private bool IsReachTarget(int tIndex)
        {
            // The tier must exist, since its targetValue is read without a null check.
            int v = BJUtility.ParseStringToInt(value);
            string targetV = FindDataByTargetIndex(tIndex).targetValue;
            int[] ints = null;
            // A target of the form "low-high" is a range; otherwise it is a single threshold.
            if (targetV.Contains("-"))
            {
                string[] strs = targetV.Split('-');
                ints = new int[2];
                ints[0] = BJUtility.ParseStringToInt(strs[0]);
                ints[1] = BJUtility.ParseStringToInt(strs[1]);
            }
            if (ints == null)
            {
                // Any negative number fails the check. Example: a target of "10" is reached at a
                // value of 10 or more.
                if (v < 0 || BJUtility.ParseStringToInt(targetV) < 0)
                {
                    return false;
                }
                if (v >= BJUtility.ParseStringToInt(targetV))
                {
                    return true;
                }
            }
            else
            {
                if (v < 0 || ints[0] < 0 || ints[1] < 0)
                {
                    return false;
                }
                if (v >= ints[0])
                {
                    // An upper bound of 0 means no upper limit. Example: "10-20" with value 25 is
                    // false, while "10-0" with value 50 is true.
                    if (v <= ints[1] || ints[1] == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public class ActivityExtraInfo
    {
        /// <summary>
        /// Receive states as raw integers from the server, in the order sent.
        /// </summary>
        public List<int> LoginRewaradRecState = new List<int>();
        public List<int> GrowthFundRewaradRecState = new List<int>();
        public List<int> LevelRewaradRecState = new List<int>();
        public int TotalLoginCount;
        public long LoginRewardActEndTime;
        public int EveryBodyBuyCount;
        public List<int> EveryBodyBuyRecState = new List<int>();

        public ActivityExtraInfo(JsonValue json)
        {
            // The socket request is sent before the synchronous parsing below. EveryBodyBuyCount
            // and EveryBodyBuyRecState stay 0 and empty until Success handles the reply.
            SocketNetCommand command = new SocketNetCommand(21816, Success);
            command.SetIsBlock(false);
            SocketManager.GetInstance().Send(command);
            JsonValue levelRewaradschange = json.Get("levelRewardRecvStat");
            // Missing arrays are skipped, leaving the matching list empty.
            if (!levelRewaradschange.IsNull())
            {
                for (int i = 0; i < levelRewaradschange.GetLength(); i++)
                    LevelRewaradRecState.Add(levelRewaradschange.Get(i).GetInt());
            }
            TotalLoginCount = json.Get("totalLoginCount").GetInt();
            LoginRewardActEndTime = json.Get("newPlayerRewardEndTime").GetLong();
            JsonValue loginRewaradschange = json.Get("newPlayerRewardRecvStat");
            if (!loginRewaradschange.IsNull())
            {
                for (int i = 0; i < loginRewaradschange.GetLength(); i++)
                        LoginRewaradRecState.Add(loginRewaradschange.Get(i).GetInt());
            }
            JsonValue growthFundRewaradschange = json.Get("payBackRewardRecvStat");
            if (!growthFundRewaradschange.IsNull())
            {
                for (int i = 0; i < growthFundRewaradschange.GetLength(); i++)
                    GrowthFundRewaradRecState.Add(growthFundRewaradschange.Get(i).GetInt());
            }
        }

        private void Success(JsonValue json)
        {
            // Appends to EveryBodyBuyRecState without clearing it first.
            EveryBodyBuyCount = json.Get("buyCount").GetInt();
            JsonValue everyBodyBuyRecStat = json.Get("receJa");
            if (!everyBodyBuyRecStat.IsNull())
            {
                for (int i = 0; i < everyBodyBuyRecStat.GetLength(); i++)
                {
                    EveryBodyBuyRecState.Add(everyBodyBuyRecStat.Get(i).GetInt());
                }
            }
        }
    }
}
