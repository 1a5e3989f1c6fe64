/*
 * Holds one slot machine event as read from the server's JSON, with getters for the panel. Only
 * the slot and free spin counts have setters, since the controller updates them from each spin
 * reply.
 */
using UnityEngine;
namespace Base
{
    public class OneArmBanditInfo
    {
        private int eventId;// int 活动ID
        private long startTime; //long 开始时间，用于判断活动是否满足要求
        private long endTime; //long 结束时间，用于判断活动是否满足要求
        private int price; //int 一次抽奖的费用
        private int count; //int 需要抽奖的次数
        private int rewardRatio; //int 每一次抽奖需要几个宝石
        private int slotAvailableCount; //int 没有刷过会变化的可用次数
        private int slotCount; //int 特权月卡次数
        private int hasFreeCount; //int 已经领取的免费次数
        private int canReceive;

        /// <summary>
        /// Reads every field once from the event JSON; startTime comes from "beginTime" and
        /// canReceive from "recvRecord".
        /// </summary>
        public OneArmBanditInfo(JsonValue json)
        {
            eventId = json.Get("eventId").GetInt();
            startTime = json.Get("beginTime").GetLong();
            endTime = json.Get("endTime").GetLong();
            price = json.Get("price").GetInt();
            count = json.Get("count").GetInt();
            rewardRatio = json.Get("rewardRatio").GetInt();
            slotAvailableCount = json.Get("slotAvailableCount").GetInt();
            slotCount = json.Get("slotCount").GetInt();
            hasFreeCount = json.Get("hasFreeCount").GetInt();
            canReceive = json.Get("recvRecord").GetInt();
        }

        public int GetEventId()
        {
            return eventId;
        }

        public long GetStartTime()
        {
            return startTime;
        }

        public long GetEndTime()
        {
            return endTime;
        }

        public int GetPrice()
        {
            return price;
        }

        public int GetCount()
        {
            return count;
        }

        public int GetRewardRatio()
        {
            return rewardRatio;
        }

        public int GetSlotAvailableCount()
        {
            return slotAvailableCount;
        }
        /// <summary>
        /// Called with the count returned by each spin so the next RefreshUI shows the new total.
        /// </summary>
        public void SetSlotAvailableCount(int count)
        {
            this.slotAvailableCount = count;
        }

        public int GetSlotCount()
        {
            return slotCount;
        }

        public int GetHasFreeCount()
        {
            return hasFreeCount;
        }
        public void SetHasFreeCount(int count)
        {
            hasFreeCount = count;
        }
        public int GetCanReceive()
        {
            return canReceive;
        }
    }
}
