/*
 * Holds the data of a summer recharge activity parsed from server JSON. SummerDayChargeConfig
 * copies the event id, the time window, the daily amounts and raw JSON blocks. It keeps the claim
 * record both as raw JSON and as a list of ints that SetEcvRecordList extends. SummerDayChargeInfo
 * parses one exchange entry into a count limit and lists of cost and reward items.
 */
using System.Collections.Generic;

namespace Base
{
    /// <summary>
    /// 夏日充值配置
    /// </summary>
    public class SummerDayChargeConfig
    {

        private int eventId;//"eventId trigger="int" desc="活动id" 
        private long startTime;//"beginTime trigger="long" desc="开始时间"
        private long endTime;//"endTime trigger="long" desc="结束时间"
        private int dailyPrice;//"dailyPrice trigger="int" desc="每日获得的赐福金"
         private JsonValue totalPayInfo; //totalPayInfo 活动期间充值总额信息
         private JsonValue extraInfo;    //extraInfo   附加奖励领取信息
        private int dailyPayPrice;//"dailyPayPrice trigger="int" desc="每日累计充值,领取条件"
        private int dayCount;//"dayCount trigger="int" desc="累计天数,领取条件"

        public SummerDayChargeConfig(JsonValue json)
        {
            eventId = json.Get("eventId").GetInt();
            startTime = json.Get("beginTime").GetLong();
            endTime = json.Get("endTime").GetLong();
            dailyPrice = json.Get("dailyPrice").GetInt();
            totalPayInfo = json.Get("totalPayInfo");
            extraInfo = json.Get("extraInfo");
            dailyPayPrice = json.Get("dailyPayPrice").GetInt();
            dayCount = json.Get("dayCount").GetInt();
            // The record array is copied into recvRecordList as it is, duplicates included. The
            // list already exists because field initializers run before the constructor body.
            recvRecord = json.Get("recvRecord");
            for (int i = 0; i < recvRecord.GetLength(); i++)
            {
                recvRecordList.Add(recvRecord.Get(i).GetInt());
            }
            canReceive = json.Get("canReceive").GetInt();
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
        public int GetDailyPrice()
        {
            return dailyPrice;
        }
        public JsonValue GetTotalPayInfo()
        {
            return totalPayInfo;
        }
        public JsonValue GetExtraInfo()
        {
            return extraInfo;
        }
        public int GetDailyPayPrice()
        {
            return dailyPayPrice;
        }
        public int GetDayCount()
        {
            return dayCount;
        }
        public JsonValue GetRecvRecord()
        {
            return recvRecord;
        }

        public int GetCanReceive()
        {
            return canReceive;
        }

        JsonValue recvRecord;//"recvRecord trigger="int[]" desc="领取记录"
        int canReceive;//"canReceive trigger="int" desc="领取次数"


        List<int> recvRecordList = new List<int>();

        /// <summary>
        /// Replaces the raw record but only appends ids the list lacks, so the list never shrinks.
        /// A list of [1,2] with a new record of [2,3] becomes [1,2,3], while GetRecvRecord returns
        /// [2,3].
        /// </summary>
        public void SetEcvRecordList(JsonValue json)
        {
            this.recvRecord = json.Get("recvRecord");
            for (int i = 0; i < recvRecord.GetLength(); i++)
            {
                if (!recvRecordList.Contains(recvRecord.Get(i).GetInt()))
                {
                    recvRecordList.Add(recvRecord.Get(i).GetInt());
                }
            }
        }

        /// <summary>
        /// Returns the live list, so callers see later additions, and changes they make affect this
        /// config.
        /// </summary>
        public List<int> GetEcvRecordList()
        {
            return recvRecordList;
        }
    }

    public class SummerDayChargeInfo
    {
        public int id;
        public int limite;
        public List<KnapsackItem> costItems = new List<KnapsackItem>();
        public List<KnapsackItem> RewardItems = new List<KnapsackItem>();
        public SummerDayChargeInfo() { }
        public void Init(JsonValue json)
        {
            id = json.Get("id").GetInt();
            // limite is read from the count field.
            limite = json.Get("count").GetInt();

            // Unlike RankRewardData, costInfo and rewardInfo are read directly as JSON arrays.
            JsonValue cos = json.Get("costInfo");
            JsonValue rew = json.Get("rewardInfo");

            // Entries are appended without clearing, so calling Init twice on one instance adds
            // them again. The third KnapsackItem.Create argument is always 0 here.
            for (int i = 0; i < cos.GetLength(); i++)
            {
                int type = cos.Get(i).Get("type").GetInt();
                int num = cos.Get(i).Get("num").GetInt();
                KnapsackItem item = KnapsackItem.Create(type, num, 0);

                costItems.Add(item);
            }

            for (int j = 0; j < rew.GetLength(); j++)
            {
                int type = rew.Get(j).Get("type").GetInt();
                int num = rew.Get(j).Get("num").GetInt();
                KnapsackItem item = KnapsackItem.Create(type, num, 0);

                RewardItems.Add(item);
            }

        }
    }
}
