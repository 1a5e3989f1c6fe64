/*
 * Keeps the state of a time-limited event: reward tiers, one merged extra reward and score-keyed
 * boxes loaded from a config, plus the event window and the time of the player's last free use
 * taken from server messages. The constructor replaces any earlier instance and subscribes to
 * player-info and response events, and Init fills the lists once. SyncTime stores the window and
 * starts a timer whose callback, RefreshFreeTime, checks the free-use cooldown against the current
 * time. It broadcasts a UI notification only when the free state flips. The getters hand out the
 * live collections held in the fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    public class TimeLimitWarriorManager : IBaseManager
    {
        private const string CONFIG_NAME = "GameConfigRewardNewEidolonInfo";
        private long startTime;
        private long endTime;
        /// <summary>
        /// Only REWARD-type entries go here, ordered by SortData after loading.
        /// </summary>
        private List<TimeLimitWarriorData> rewardData = new List<TimeLimitWarriorData>();
        /// <summary>
        /// Holds ADDITIONREWARD entries only between loading and CombineData, which merges them
        /// into additionReward and then empties this list.
        /// </summary>
        private List<TimeLimitWarriorData> additionRewardList = new List<TimeLimitWarriorData>();
        private RewardInfo additionReward;
        /// <summary>
        /// Box items keyed by the entry's startValue; a second box entry with the same startValue
        /// makes Dictionary.Add throw during Init.
        /// </summary>
        private Dictionary<int, List<KnapsackItem>> boxData = new Dictionary<int, List<KnapsackItem>>();
        /// <summary>
        /// Box scores already claimed, filled from player info without duplicates and emptied by
        /// Clear.
        /// </summary>
        public List<int> receivedBoxScore = new List<int>();
        /// <summary>
        /// Server time of the last free use; the free state turns on once the current time reaches
        /// this plus the configured cooldown.
        /// </summary>
        private long freeTime;
        private Timer timer;

        private static TimeLimitWarriorManager instance_ = null;
        private LSharpBehavior mBehavior;
        /// <summary>
        /// The free state last broadcast, kept so RefreshFreeTime only notifies on a change.
        /// </summary>
        private bool isFree = false;

        public TimeLimitWarriorManager(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            // Unhooks the previous instance's event listeners so only the newest instance reacts
            // to them.
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", InitFreeTime);
            EventNotificationCenter.GetInstance().AddListener<int, JsonValue>("RESPONSE_EVENT", SyncTime);
        }

        public static TimeLimitWarriorManager GetInstance()
        {
            return instance_;
        }

        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", InitFreeTime);
            EventNotificationCenter.GetInstance().RemoveListener<int, JsonValue>("RESPONSE_EVENT", SyncTime);
        }

        /// <summary>
        /// Registers with MonitorManager before loading, so the registration stays even when the
        /// config is missing and the coroutine ends early. Each config entry goes to one bucket by
        /// its type, and entries of any other type are dropped.
        /// </summary>
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            JsonValue json = BJUtility.LoadJsonConfig(CONFIG_NAME);
            if (JsonUtility.IsNull(json))
            {
                yield break;
            }
            json = json.Get("root");
            for (int i = 0; i < json.GetLength(); i++)
            {
                TimeLimitWarriorData data = new TimeLimitWarriorData();
                data.Init(json.Get(i));
                if (data.type == ((int)TimeLimitEidolonRewardType.ADDITIONREWARD))
                {
                    additionRewardList.Add(data);
                }
                else if (data.type == ((int)TimeLimitEidolonRewardType.REWARD))
                {
                    rewardData.Add(data);
                }
                else if (data.type == ((int)TimeLimitEidolonRewardType.BOX))
                {
                    boxData.Add(data.startValue, data.reward.GetItems());
                }
            }
            // Sorting and merging run only after every entry has been bucketed.
            SortData();
            CombineData();
            yield return 1;
        }

        private void InitFreeTime(JsonValue json)
        {
            // Merges the record list into receivedBoxScore, so a score such as 300 that arrives
            // twice is kept once.
            if (json.HasKey("newEidolonEventRewardRecored"))
            {
                for (int i = 0, cnt = json.Get("newEidolonEventRewardRecored").GetLength(); i < cnt; i++)
                {
                    int boxScore = json.Get("newEidolonEventRewardRecored").Get(i).GetInt();

                    if (!receivedBoxScore.Contains(boxScore))
                    {
                        receivedBoxScore.Add(boxScore);
                    }
                }
            }
            // Without this key, freeTime keeps its earlier value, which is zero before any player
            // info.
            if (json.Get("newEidolonEventLastFreeTime") != null)
            {
                freeTime = json.Get("newEidolonEventLastFreeTime").GetLong();
            }
        }
        private void RefreshFreeTime(float time)
        {
            // Example: with freeTime 1000 and a cooldown of 300, the player counts as free from
            // current time 1300 on; at 1299 the else branch keeps or clears the flag.
            if (GameManager.GetInstance().GetCurrentTime() >= freeTime + GlobalConfig.GetInstance().newEidolonEventFreeTimeCd)
            {
                if (!isFree)
                {
                    isFree = true;
                    // Notification 10070 carries the new free flag to the UI.
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10070, isFree);
                }
            }
            else
            {
                if (isFree)
                {
                    isFree = false;
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10070, isFree);
                }
            }
        }

        private void SortData()
        {
            // Entries of a lower type come first. Among REWARD entries, one whose range lies
            // wholly above another sorts after it, so 101–200 follows 1–100, while overlapping
            // ranges compare as equal.
            rewardData.Sort((a, b) =>
            {
                if (a.type < b.type)
                {
                    return -1;
                }
                else if(a.type > b.type)
                {
                    return 1;
                }

                if (a.type == ((int)TimeLimitEidolonRewardType.REWARD))
                {
                    if (a.startValue > b.endValue)
                    {
                        return 1;
                    }
                    else if (a.endValue < b.startValue)
                    {
                        return -1;
                    }
                }
                else if (a.type == ((int)TimeLimitEidolonRewardType.BOX))
                {
                    if (a.startValue > b.endValue)
                    {
                        return -1;
                    }
                    else if (a.endValue < b.startValue)
                    {
                        return 1;
                    }
                }

                return 0;
            });
        }

        private void CombineData()
        {
            // Starts from an empty RewardInfo and folds every addition entry's reward into it.
            additionReward = new RewardInfo();
            foreach (var data in additionRewardList)
            {
                additionReward.CombineOtherReward(data.reward);
            }
            additionRewardList.Clear();
        }

        public void Clear()
        {
            // Empties the loaded tiers, the boxes and the claimed scores; additionReward and the
            // event times are left as they are.
            MonitorManager.GetInstance().Remove(this);
            rewardData.Clear();
            boxData.Clear();
            receivedBoxScore.Clear();
        }

        public List<TimeLimitWarriorData> GetRewardData()
        {
            return rewardData;
        }

        public Dictionary<int, List<KnapsackItem>> GetBoxData()
        {
            return boxData;
        }

        public RewardInfo GetAdditionReward()
        {
            return additionReward;
        }

        public int GetRewardType()
        {
            // Needs at least one reward tier that holds at least one item, or the indexing throws.
            // Example: an item type of 12345 keeps its last three digits, 345, and yields 70345.
            int id = rewardData[0].reward.GetItems()[0].GetItemType();
            int type = (id % 1000) + 70000;
            return type;
        }

        public void SyncTime(int code, JsonValue json)
        {
            // Both keys must be present; otherwise the stored window and the timer stay as they
            // were.
            if (json.Get("neeBeginTime") != null && json.Get("neeEndTime") != null)
            {
                startTime = json.Get("neeBeginTime").GetLong();
                endTime = json.Get("neeEndTime").GetLong();

                if (IsActiveOpen())
                {
                    // The timer is created only on a sync that finds the event open while no timer
                    // exists yet.
                    if (timer == null)
                    {
                        timer = Timer.Create(mBehavior.gameObject, RefreshFreeTime);
                        timer.StartTimer();
                    }
                }
                else
                {
                    // Outside the window the timer is stopped, but the field still holds it.
                    if (timer != null)
                    {
                        timer.StopTimer();
                    }
                }
            }
        }

        public long GetEndTime()
        {
            return endTime;
        }

        public bool IsActiveOpen()
        {
            // Both bounds are exclusive: a current time equal to startTime or to endTime counts as
            // closed.
            if (startTime < GameManager.GetInstance().GetCurrentTime() && endTime > GameManager.GetInstance().GetCurrentTime())
            {
                return true;
            }

            return false;
        }
    }
}
