/*
 * Tracks a gold mine's coin accumulation and flags when it is full. When the unit is built, it
 * hooks select, reward-state and extra-info callbacks. It then uses the unit's extra JSON to work
 * out how many seconds remain until the stored coin reaches the configured maximum. From that it
 * sets the reward state and schedules a coroutine that switches the state to max when the time
 * passes. Selecting a full mine sends a collect request; the reply plays a coin effect, empties
 * the state and writes fresh accumulateCoin, rate and time into the extra info.
 */
using UnityEngine;
using System.Collections;

namespace Base
{
    public class GoldUnitNotifAction
    {
        private LSharpBehavior mBeh;
        private UnitController mUnit;

        private GameObject mRewardIcon;
        private GameObject mMaxRewardIcon;

        /// <summary>
        /// Handle of the pending max-state timer, kept so a recalculation can stop the earlier
        /// timer before starting another.
        /// </summary>
        private Coroutine mPlayCorountine;

        int mMaxCoin;
        int mUnitSeconds;
        int mCurAccumulatCoin;
        int mRateAccumulateCoin;
        float mNextGainWaitSecond;
        long mRecordTime;
        private Transform goldEffectpos;

        public GoldUnitNotifAction(LSharpBehavior behavior)
        {
            mBeh = behavior;
            mUnit = mBeh.gameObject.GetComponent<UnitController>();
            mUnit.AddBuildingDele(OnUnitBuilding);
            mMaxCoin = GlobalConfig.GetInstance().GetGoldParam().goldMineMaxAccumulateCoin;
            mUnitSeconds = GlobalConfig.GetInstance().GetGoldParam().goldMineUnitSeconds;
            mRewardIcon = mBeh.GetCtrl("coinPrefab");
            mMaxRewardIcon = mBeh.GetCtrl("BuildMaxRewardIcon");
            goldEffectpos = mBeh.GetCtrl("goldCoinEffectPos").transform;
        }

        /// <summary>
        /// Select, state and extra-info callbacks are hooked from the building callback, not from
        /// the constructor.
        /// </summary>
        private void OnUnitBuilding()
        {
            mUnit.AddSelectDele(OnGetReward);
            mUnit.AddStateChangeDele(OnUnitStateChange);
            mUnit.AddChangeUnitExtraDele(OnChangeUnitExtraInfo);
            ResetTime();
        }

        IEnumerator OnUpdatePerSecond(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            mUnit.SetRewardState(RewardState.max);
        }

        void OnChangeUnitExtraInfo()
        {
            ResetTime();
        }

        void OnUnitStateChange(int rewardStateInt)
        {
            RewardState state = (RewardState)rewardStateInt;
            if (state == RewardState.empty)
            {
                mRewardIcon.SetActive(false);
                mMaxRewardIcon.SetActive(false);
            }
            else
            {
                mRewardIcon.SetActive(true);
                mMaxRewardIcon.SetActive(state == RewardState.max);
            }
        }

        private void OnGetReward(UnitController unit)
        {
            // Only a mine in the max state sends a request; any other state returns without
            // contacting the server.
            if (mUnit.GetRewardState() != RewardState.max) return;

            SocketNetCommand comm = new SocketNetCommand(mUnit, NetProtocol.ON_GOLD_GET_COIN, GainRewardSuccess);
            comm.AddField("buildingId", mUnit.GetUnitId());
            SocketManager.GetInstance().Send(comm);
        }

        private void GainRewardSuccess(JsonValue jsonData)
        {
            //播放特效
            RewardInfo info = new RewardInfo(jsonData);
            RewardManager.GetInstance().ProcessCurrency(info, true, false);

            GameObject prefab = AssetBundleLoad.Instance.LoadObject<GameObject>("GoldCoinEffect", ".prefab");
            GameObject coinObj = GameObject.Instantiate(prefab);
            coinObj.transform.parent = goldEffectpos;
            coinObj.transform.localPosition = Vector3.zero;
            coinObj.SetActive(true);

            mUnit.SetRewardState(RewardState.empty);

            // The reply's accumulateCoin, rate and time replace the keys that ResetTime reads, so
            // the next recalculation starts from the collected amounts.
            JsonValue buildExtraInfo = mUnit.GetUnitInfo().GetExtraJson();
            buildExtraInfo.Add("accumulateCoin", jsonData.Get("accumulateCoin").GetInt());
            buildExtraInfo.Add("rate", jsonData.Get("rate").GetInt());
            buildExtraInfo.Add("time", jsonData.Get("time").GetInt());
            mUnit.SetUnitExtraInfo(buildExtraInfo);
        }

        private void ResetTime()
        {
            JsonValue buildingExtraInfo = mUnit.GetUnitInfo().GetExtraJson();
            if (buildingExtraInfo == null)
            {
                return;
            }
            if (buildingExtraInfo.Get("accumulateCoin").IsNull())
            {
                return;
            }
            // Without a stored time, the current time becomes the start point of the accumulation.
            if (buildingExtraInfo.Get("time").IsNull())
            {
                mRecordTime = GameManager.GetInstance().GetCurrentTime();
            }
            else
            {
                mRecordTime = buildingExtraInfo.Get("time").GetLong();
            }

            mCurAccumulatCoin = buildingExtraInfo.Get("accumulateCoin").GetInt();
            mRateAccumulateCoin = buildingExtraInfo.Get("rate").GetInt();
            // With a zero or negative rate the coin never rises, so any pending timer is stopped
            // and the mine is shown empty. Returning here also keeps the division below away from
            // a zero rate.
            if (mRateAccumulateCoin <= 0)
            {
                if (mPlayCorountine != null)
                {
                    mUnit.StopCoroutine(mPlayCorountine);
                }

                mUnit.SetRewardState(RewardState.empty);
                return;
            }
            // Example: max 100, current 40, rate 20 and 60 unit seconds give a wait of 3 units,
            // which is 180 seconds. With the time recorded at 1000 and now at 1100, 80 seconds
            // remain. Integer division drops remainders, so rate 25 gives 2 units, not 2.4.
            int wait = (mMaxCoin - mCurAccumulatCoin) / mRateAccumulateCoin;
            long maxCoinWaitSecond = wait * mUnitSeconds;
            mNextGainWaitSecond = mRecordTime + maxCoinWaitSecond - GameManager.GetInstance().GetCurrentTime();
            // A non-positive remaining time means the maximum is already reached, so the state is
            // max at once. The coroutine is still started with that wait.
            RewardState state = RefreshState();
            mUnit.SetRewardState(state);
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
            if (mNextGainWaitSecond <= 0)
            {
                return RewardState.max;
            }
            return RewardState.empty;
        }
    }
}
