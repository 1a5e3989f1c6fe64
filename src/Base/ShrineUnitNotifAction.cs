/*
 * Tracks eidolons guarding a shrine and the experience they build over time. From the
 * "shrineInfos" array in the unit's extra JSON it takes the earliest guardBeginTime among occupied
 * slots. It turns the minutes since then into an empty, have or max state and schedules a
 * coroutine to recompute after the computed wait. Selecting the shrine in a non-empty state sends
 * a gain request; the reply updates eidolon data with experience tips, credits currency, hides the
 * reward icons and stores the returned shrineInfos as the new extra info.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    public class ShrineUnitNotifAction
    {
        LSharpBehavior mBeh;
        UnitController mUnit;

        GameObject mRewardIcon;
        GameObject mMaxRewardIcon;

        Coroutine mPlayCorountine;

        private long mLatestTime;
        int mUnitMin;
        int mUnitLimit;
        int mExpPerUnit;
        int mMaxMinute;
        int mUnitSecond;
        float mNextGainWaitSecond;
        /// <summary>
        /// Holds the eidolons changed by the latest gain reply, keyed by eidolon ID. It is filled
        /// in GainRewardSuccess and cleared once the changes are applied.
        /// </summary>
        private Dictionary<int, EidolonInfo> changeInfoMap = new Dictionary<int, EidolonInfo>();

        public ShrineUnitNotifAction(LSharpBehavior behavior)
        {
            mBeh = behavior;
            mUnit = mBeh.gameObject.GetComponent<UnitController>();
            mUnit.AddBuildingDele(OnUnitBuilding);
            mUnitMin = GlobalConfig.GetInstance().GetShrineUnitMin();
            mUnitLimit = GlobalConfig.GetInstance().GetShrineUnitLimit();
            mExpPerUnit = GlobalConfig.GetInstance().GetShrineExpPerUnit();
            // Example: a 30 minute unit with limit 4 gives a 120 minute cap and a 1800 second unit
            // length.
            mMaxMinute = mUnitMin * mUnitLimit;
            mUnitSecond = mUnitMin * 60;
            mRewardIcon = mBeh.GetCtrl("BuildRewardIcon");
            mMaxRewardIcon = mBeh.GetCtrl("BuildMaxRewardIcon");
        }

        private void OnUnitBuilding()
        {
            mUnit.AddSelectDele(OnGetReward);
            mUnit.AddStateChangeDele(OnUnitStateChange);
            mUnit.AddChangeUnitExtraDele(OnChangeUnitExtraInfo);
            ResetTipData();
        }

        IEnumerator OnUpdatePerSecond(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            ResetTipData();
        }

        void OnChangeUnitExtraInfo()
        {
            ResetTipData();
        }

        void OnUnitStateChange(int rewardStateInt)
        {
            RewardState state = (RewardState)rewardStateInt;
            if (state == RewardState.empty)
            {
                mRewardIcon.SetActive(false);
                mMaxRewardIcon.SetActive(false);
            }else
            {
                mRewardIcon.SetActive(true);
                mMaxRewardIcon.SetActive(state == RewardState.max);
            }
        }

        private void OnGetReward(UnitController unit)
        {
            if (mUnit.GetRewardState() == RewardState.empty) return;

            SocketNetCommand comm = new SocketNetCommand(mUnit, NetProtocol.ON_SHRINE_GAIN, 
                GainRewardSuccess);
            comm.AddField("buildingId", mUnit.GetUnitId());
            SocketManager.GetInstance().Send(comm);
        }

        private void GainRewardSuccess(JsonValue jsonData)
        {
            // A reply without changeEidolonInfo returns here, before currency, icons or extra info
            // are touched.
            if (jsonData.Get("changeEidolonInfo").IsNull())
            {
                return;
            }

            JsonValue jsonArray = jsonData.Get("changeEidolonInfo");

            for (int i = 0; i < jsonArray.GetLength(); i++)
            {
                EidolonInfo info = new EidolonInfo();
                info.Init(jsonArray.Get(i));
                // A repeated eidolon ID overwrites the earlier entry, so each eidolon gets at most
                // one tip.
                changeInfoMap[info.GetEidolonID()] = info;
            }
            TipRewardAndRefreshEidolonData();

            //领取奖励
            RewardInfo info2 = new RewardInfo(jsonData);
            RewardManager.GetInstance().ProcessCurrency(info2, true, false);

            JsonValue extraInfo = new JsonValue();
            extraInfo.Add("shrineInfos", jsonData.Get("shrineInfos"));
            // The icons are hidden directly through the state-change handler rather than through
            // SetRewardState.
            OnUnitStateChange((int)RewardState.empty);
            mUnit.SetUnitExtraInfo(extraInfo);
        }

        private void TipRewardAndRefreshEidolonData()
        {
            foreach (KeyValuePair<int,EidolonInfo> pair in changeInfoMap)
            {
                EidolonInfo oldInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(pair.Key);
                int oldExp = oldInfo.GetExp();
                // The tip shows the gain relative to the locally stored exp, so the old info must
                // be read before AddEidolonInfo replaces it.
                int newExp = pair.Value.GetExp() - oldExp;
                // Entries whose exp went down are stored but not shown.
                if (newExp >= 0)
                {
                    BasicWidgetFactory.GetInstance().CreateEidolonExpTip(newExp, pair.Key, false);
                }
                EidolonManager.GetInstance().AddEidolonInfo(pair.Value);
            }
            changeInfoMap.Clear();
        }

        private void ResetTipData()
        {
            JsonValue buildingExtraInfo = mUnit.GetUnitInfo().GetExtraJson();
            if (buildingExtraInfo == null)
            {
                return;
            }
            if (buildingExtraInfo.Get("shrineInfos").IsNull())
            {
                return;
            }

            JsonValue jsonArray = buildingExtraInfo.Get("shrineInfos");

            long min = -1;
            for (int i = 0; i < jsonArray.GetLength(); i++)
            {
                // An eidolonId of 0 marks an empty slot and is left out. If every slot is empty,
                // min stays -1, which RefreshState treats as empty with no wait.
                if (jsonArray.Get(i).Get("eidolonId").GetInt() == 0)
                {
                    continue;
                }
                long eidolonTime = jsonArray.Get(i).Get("guardBeginTime").GetLong();
                if (min < 0 || min > eidolonTime)
                {
                    min = eidolonTime;
                }
            }

            mLatestTime = min;
            RewardState state = RewardState.empty;

            // The state is only recomputed once the earliest start time is not in the future.
            // Otherwise no state is set here, and mNextGainWaitSecond keeps its earlier value for
            // the check below.
            if (mLatestTime <= GameManager.GetInstance().GetCurrentTime())
            {
                state = RefreshState();
                mUnit.SetRewardState(state);
            }

            if (mNextGainWaitSecond <= 0)
            {
                return;
            }
            // No further timer runs once the shrine is at max.
            if (state == RewardState.max)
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
            mPlayCorountine = mUnit.StartCoroutine(OnUpdatePerSecond(mNextGainWaitSecond));
        }

        RewardState RefreshState()
        {
            if (mLatestTime == -1)
            {
                mNextGainWaitSecond = 0;
                return RewardState.empty;
            }
            long now = GameManager.GetInstance().GetCurrentTime();
            long totalSecUTime = now - mLatestTime;
            // Minutes are whole, so 150 seconds counts as 2.
            int totalMin = int.Parse((totalSecUTime / 60).ToString());
            // Example: with a 30 minute unit and a 120 minute cap, 130 minutes is max, 45 minutes
            // is have and 10 minutes is empty.
            if (totalMin >= mMaxMinute)
            {
                mNextGainWaitSecond = 0;
                return RewardState.max;
            }
            else if (totalMin >= mUnitMin && totalMin < mMaxMinute)
            {
                if (totalMin == mUnitMin)
                {
                    mNextGainWaitSecond = mUnitSecond;
                }
                else
                {
                    // Example: 50 minutes elapsed with 1800 second units gives 3000 % 1800, a 1200
                    // second wait. At exactly one unit of minutes, the wait is a whole unit.
                    mNextGainWaitSecond = totalSecUTime % mUnitSecond;
                }
                return RewardState.have;
            }

            // Before the first unit, the wait is the rest of that unit, so 600 seconds elapsed
            // leaves 1200.
            mNextGainWaitSecond = mUnitSecond - totalSecUTime;
            return RewardState.empty;
        }
    }
}
