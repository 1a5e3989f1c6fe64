/*
 * Keeps one SummonConfig and one Summon per entry of the summon config file, and works out when
 * the next free draw becomes ready so that a UI notice can be raised. Init loads the configs. A
 * TASK_INIT event makes LoadNetNotif query the server, and the reply passes through
 * OnSuccessGetSummonInfo into CalculateNotifyTime, which restarts the WaitTimeNofity coroutine.
 * VipLevel records the VIP level at that reply, so UpdateSummonOpen can spot a VIP rise that
 * crosses a summon's limit. A new instance replaces the static one and removes the old one's
 * listeners.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Base
{
    public class SummonManager :  IBaseManager
    {
        private List<SummonConfig> summonConfigs_ = new List<SummonConfig>();
        private List<Summon> summonInfoes_ = new List<Summon>();

        private const string SUMMON_CONFIG_PATH = "GameConfigSummon";

        /// <summary>
        /// Starting value for the search in CalculateNotifyTime. Any smaller qualifying cooldown
        /// replaces it, so it is used as the wait only when no summon qualifies.
        /// </summary>
        private const float MAX_WATI_TIME = 2e+7f;
        private float mCanFreeTime;
        private LSharpBehavior behavior_;
        private Coroutine mPlayCorountine;

        private int VipLevel;

        private static SummonManager instance_ = null;

        /// <summary>
        /// Unsubscribing the previous instance first keeps a single set of event listeners alive.
        /// </summary>
        public SummonManager(LSharpBehavior behavior)
        {

            behavior_ = behavior;
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;
            EventNotificationCenter.GetInstance().AddListener("TASK_INIT", LoadNetNotif);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("vip_info_update", UpdateSummonOpen);
        }

        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("TASK_INIT", LoadNetNotif);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("vip_info_update", UpdateSummonOpen);
        }

        public static SummonManager GetInstance()
        {
            return instance_;
        }

        public static void ReleaseSummonManager()
        {
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = null;
        }

        /// <summary>
        /// Removes only the Summon list; the configs loaded by Init stay.
        /// </summary>
        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);

            summonInfoes_.Clear();
        }

        public List<Summon> GetSummonInfoes()
        {
            return summonInfoes_;
        }

        /// <summary>
        /// Copies server state onto the Summon whose type matches each reply entry. The cooldown is
        /// the server time plus the wait minus the local current time. With time 1000, wait 300 and
        /// current time 1100, it is 200.
        /// </summary>
        public void LoadSummonInfoes(JsonValue json)
        {
            long time = json.Get("time").GetLong();
            JsonValue summonInfoJson = json.Get("summonInfo");
            for (int i = 0; i < summonInfoJson.GetLength(); i++)
            {
                JsonValue jsonSummon = summonInfoJson.Get(i);

                int tempType = jsonSummon.Get("type").GetInt();
                long tempWaitFreeTime = jsonSummon.Get("waitFreeTime").GetLong();
                string tempDropDesc = jsonSummon.Get("nextDropDescKey").GetString();

                int tempAfterCount = jsonSummon.Get("affterCount").GetInt();
                int tempMaxFreecount = jsonSummon.Get("maxFreeCount").GetInt();
                int tempAvailableFreeCount = jsonSummon.Get("availableFreeCount").GetInt();
                long tempCoolDonwTime = time + tempWaitFreeTime - GameManager.GetInstance().GetCurrentTime();
                int tempDropIndex = jsonSummon.Get("dropFlag").GetInt();

                Summon tempSummon = GetSummonByType(tempType);
                tempSummon.SetSummonMaxFreeCount(tempMaxFreecount);
                tempSummon.SetAvailableFreeCount(tempAvailableFreeCount);
                tempSummon.canFreeSummonTime = tempCoolDonwTime;
                tempSummon.SetSummonDropDesc(tempDropDesc);
                tempSummon.SetSummonAfterCount(tempAfterCount);
                tempSummon.SetDropFlag(tempDropIndex);
            }
        }

        private void CalculateNotifyTime(JsonValue json)
        {
            mCanFreeTime = MAX_WATI_TIME;
            long time = json.Get("time").GetLong();
            JsonValue summonInfoJson = json.Get("summonInfo");
            for (int i = 0; i < summonInfoJson.GetLength(); i++)
            {
                // A summon is skipped only when both its VIP limit and its level limit are unmet.
                // The i-th local summon is paired with the i-th reply entry by position.
                if (summonInfoes_[i].GetSummonConfig().GetVipLimit() > PlayerInfo.GetInstance().GetVipLevel() 
                    && summonInfoes_[i].GetSummonConfig().GetLevelLimit() > HeroManager.GetInstance().GetLevel())
                {
                    continue;
                }


                JsonValue jsonSummon = summonInfoJson.Get(i);

                int tempType = jsonSummon.Get("type").GetInt();
                // Type 3 is left out unless the global config's summonExtreceIsShow is set.
                if(tempType == 3 && !GlobalConfig.GetInstance().summonExtreceIsShow)
                {
                    continue;
                }
                long tempWaitFreeTime = jsonSummon.Get("waitFreeTime").GetLong();

                int tempMaxFreecount = jsonSummon.Get("maxFreeCount").GetInt();
                int tempAvailableFreeCount = jsonSummon.Get("availableFreeCount").GetInt();
                long tempCoolDonwTime = time + tempWaitFreeTime - GameManager.GetInstance().GetCurrentTime();
                // A cooldown already over counts as 0 (a free draw ready); -1 marks no free-draw timer.
                if (tempWaitFreeTime != -1 && tempCoolDonwTime < 0)
                {
                    tempCoolDonwTime = 0;
                }

                // Keeps the smallest non-negative cooldown among summons whose maximum free count
                // is 0 or that still have free draws left.
                if (tempCoolDonwTime < mCanFreeTime && tempCoolDonwTime >= 0)
                {
                    if (tempMaxFreecount == 0)
                    {
                        mCanFreeTime = tempCoolDonwTime;
                    }
                    else if (tempAvailableFreeCount > 0)
                    {
                        mCanFreeTime = tempCoolDonwTime;
                    }
                }

            }

            // Any earlier wait is stopped, so only the newest cooldown drives the notice.
            if(mPlayCorountine != null)
            {                
                behavior_.StopCoroutine(mPlayCorountine);
            }
            mPlayCorountine = behavior_.StartCoroutine(WaitTimeNofity());
        }

        /// <summary>
        /// Sends notice 10012 as off at once, then as on after mCanFreeTime seconds.
        /// </summary>
        private IEnumerator WaitTimeNofity()
        {
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10012, false);
            yield return new WaitForSeconds(mCanFreeTime);
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10012, true);

        }

        /// <summary>
        /// Runs as a coroutine. It registers with the monitor and builds one Summon per config
        /// entry, each created with 0.
        /// </summary>
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            JsonValue json = BJUtility.LoadJsonConfig(SUMMON_CONFIG_PATH).Get("root");
            for (int i = 0; i < json.GetLength(); i++)
            {
                SummonConfig summonConfig = new SummonConfig(json.Get(i));
                summonConfigs_.Add(summonConfig);
                Summon tempSummon = Summon.CreateSummon(summonConfig, 0);
                summonInfoes_.Add(tempSummon);
            }
            yield return 1;
        }

         
        public void LoadNetNotif()
        {
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_GET_SUMMONINFO, OnSuccessGetSummonInfo);
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            cmd.SetBlockType(BlockType.no_mask);
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// The reply's extra part holds the time and summonInfo fields that CalculateNotifyTime
        /// reads.
        /// </summary>
        private void OnSuccessGetSummonInfo(JsonValue json)
        {
            VipLevel = PlayerInfo.GetInstance().GetVipLevel();
            CalculateNotifyTime(json.Get("extra"));
        }

        /// <summary>
        /// Returns the first Summon of the given type, or null when none matches.
        /// </summary>
        private Summon GetSummonByType(int inType)
        {
            foreach (Summon tempSummon in summonInfoes_)
            {
                if (tempSummon.GetSummonType() == inType)
                {
                    return tempSummon;
                }
            }

            return null;
        }

        /// <summary>
        /// Raises notice 10012 once if the new VIP level reaches a limit that the level stored at
        /// the last summon reply did not. The stored level is updated either way.
        /// </summary>
        private void UpdateSummonOpen(JsonValue json)
        {
            foreach(SummonConfig tempSummon in summonConfigs_)
            {
                if (VipLevel < tempSummon.GetVipLimit() 
                    && PlayerInfo.GetInstance().GetVipLevel() >= tempSummon.GetVipLimit())
                {
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10012, true);
                    break;
                }
            }

            VipLevel = PlayerInfo.GetInstance().GetVipLevel();
        }
    }
}
