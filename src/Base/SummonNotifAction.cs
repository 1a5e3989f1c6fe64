/*
 * Shows the summon building's notification when a free summon is ready. From the "summonInfo"
 * array and the server "time" in the unit's extra JSON, it finds the shortest remaining wait until
 * a free summon. It marks the state have when one is ready now; otherwise it schedules a coroutine
 * that sets have when the wait ends. Each state change toggles the "view_notify" object and, one
 * frame later, broadcasts the summon navigation red-dot flag.
 */
using UnityEngine;
using System.Collections;

namespace Base
{
    public class SummonNotifAction
    {
        //召唤红点图标
        public GameObject canSummonSign;
        public GameObject canSummonNotify;
        LSharpBehavior mBehavior;
        UnitController mUnit;

        Coroutine mPlayCorountine;

        private float mScrollWaitFreeTime;
        private float mDiamondWaitFreeTime;
        /// <summary>
        /// A value of -1 means no summon mode has a free wait, 0 means one is ready, and a positive
        /// value is the seconds left.
        /// </summary>
        long mLatestTime = -1;

        private long mCanSummonWaitTime;

        public SummonNotifAction(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
            Init();
        }

        void InitModel()
        {
            mUnit = mBehavior.GetComponent<UnitController>();
            canSummonSign = mBehavior.GetCtrl("CanSummonSign");
        }

        void ListenerEvent()
        {
            mUnit.AddBuildingDele(OnUnitBuilding);
        }

        void Init()
        {
            mScrollWaitFreeTime = SummonManager.GetInstance().GetSummonInfoes()[(int)SummonMode.SUMMON_MODE_SCROLL].canFreeSummonTime;
            mDiamondWaitFreeTime = SummonManager.GetInstance().GetSummonInfoes()[(int)SummonMode.SUMMON_MODE_DIAMOND].canFreeSummonTime;
        }

        private void OnUnitBuilding()
        {
            mUnit.AddSelectDele(OnNotify);
            mUnit.AddStateChangeDele(OnUnitStateChange);
            mUnit.AddChangeUnitExtraDele(OnChangeUnitExtraInfo);
            Refresh();
        }

        /// <summary>
        /// Selecting the unit re-applies the current state, which refreshes the notify object and
        /// the broadcast.
        /// </summary>
        void OnNotify(UnitController unit)
        {
            OnUnitStateChange((int)mUnit.GetRewardState());
        }

        IEnumerator SummonBtnNotify(bool val)
        {
            // Yielding once delays the broadcast by a frame.
            yield return 0;
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", (int)NavigationIdConfig.SUMMON, val);
        }

        void OnUnitStateChange(int rewardStateInt)
        {
            RewardState state = (RewardState)rewardStateInt;
            bool isShow = state != RewardState.empty;

            canSummonNotify = mBehavior.GetCtrl("view_notify");
            if (canSummonNotify != null)
            {
                canSummonNotify.SetActive(isShow);
            }
            mBehavior.StartCoroutine(SummonBtnNotify(isShow));
        }

        void OnChangeUnitExtraInfo()
        {
            Refresh();
        }

        IEnumerator OnWaitSummon(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            mUnit.SetRewardState(RewardState.have);
        }

        void Refresh()
        {
            JsonValue buildingExtraInfo = mUnit.GetUnitInfo().GetExtraJson();
            if (buildingExtraInfo == null)
            {
                return;
            }
            if (buildingExtraInfo.Get("summonInfo").IsNull())
            {
                return;
            }
            if (buildingExtraInfo.Get("time").IsNull())
            {
                return;
            }

            long serverTime = buildingExtraInfo.Get("time").GetLong();

            JsonValue jsonArray = buildingExtraInfo.Get("summonInfo");
            long min = -1;
            for (int i = 0; i < jsonArray.GetLength(); i++)
            {
                long waitFreeTime = jsonArray.Get(i).Get("waitFreeTime").GetLong();
                // A waitFreeTime of -1 marks a mode with no free summon, so that mode is skipped.
                if (waitFreeTime == -1)
                {
                    continue;
                }
                // Example: server time 1000, waitFreeTime 300 and now 1200 leave 100 seconds. If
                // now is 1400, the result clamps to 0, meaning ready.
                long tempTime = serverTime + waitFreeTime - GameManager.GetInstance().GetCurrentTime();
                if (tempTime < 0)
                {
                    tempTime = 0;
                }
                if (min < 0 || min > tempTime)
                {
                    min = tempTime;
                }
            }
            mLatestTime = min;
            RewardState state = RefreshState();
            mUnit.SetRewardState(state);

            // No timer is started when a summon is already ready or no mode has a wait.
            if (mCanSummonWaitTime <= 0)
            {
                return;
            }
            if (state == RewardState.have)
            {
                return;
            }
            PlayCoroutine();
        }

        void PlayCoroutine()
        {
            if (mPlayCorountine != null)
            {
                mUnit.StopCoroutine(mPlayCorountine);
            }
            mPlayCorountine = mUnit.StartCoroutine(OnWaitSummon(mCanSummonWaitTime));
        }

        RewardState RefreshState()
        {
            // Example: a min of 100 gives empty with a 100 second timer, 0 gives have, and -1
            // gives empty with no timer.
            if (mLatestTime > 0)
            {
                mCanSummonWaitTime = mLatestTime;
                return RewardState.empty;
            }else if (mLatestTime == 0)
            {
                mCanSummonWaitTime = 0;
                return RewardState.have;
            }
            mCanSummonWaitTime = 0;
            return RewardState.empty;
        }
    }
}
