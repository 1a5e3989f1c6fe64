/*
 * Tracks relic ore production in whole boxes and shows the reward and max signs. From the unit's
 * extra JSON (currProduction, startTime, rate) it adds the output earned since startTime and
 * converts the total to boxes to pick the empty, have or max state. It then computes the seconds
 * until the next state change and schedules a coroutine that repeats the whole refresh at that
 * moment. Selecting the unit with anything to collect sends a claim request; the reply credits
 * currency, empties the state and writes new production values back into the extra info.
 */
using UnityEngine;
using System.Collections;

namespace Base
{
    public class MacrotiaRelicNotifAction
    {
        public GameObject rewardSign;
        public GameObject maxSign;

        LSharpBehavior mBehavior;
        UnitController mUnit;

        //现有生产
        long mCurProduction;
        long mUnitProduce;

        //当前生产满箱子数量
        long mCurProductionBox;
        //最大生产容量
        int mMaxProdeceBox;
        /// <summary>
        /// Minutes per rate unit from config; the rate is divided by 60 times this value to get ore
        /// per second.
        /// </summary>
        int mUnitMin;
        //单位秒 产多少矿石
        int mUnitSecondProduce;

        long mStartTime;
        //生产速率
        int mRate;
        //下一个产出间隔
        float mNextGainWaitSecond;

        Coroutine mPlayCorountine;

        RewardState mCurState = RewardState.empty;

        public MacrotiaRelicNotifAction(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
            Init();
        }

        void ListenerEvent()
        {
            mUnit.AddBuildingDele(OnUnitBuilding);
        }

        void InitModel()
        {
            mUnit = mBehavior.GetComponent<UnitController>();
            rewardSign = mBehavior.GetCtrl("RewardSign");
            maxSign = mBehavior.GetCtrl("MaxSign");
        }

        void Init()
        {
            mMaxProdeceBox = GlobalConfig.GetInstance().GetMacrotiaRelicParam().macrotiaRelicMaxProduceNum;
            mUnitMin = GlobalConfig.GetInstance().GetMacrotiaRelicParam().macrotiaRelicProduceRateUnitMin;
            // One box holds 10000 units of production, and states and waits are measured against
            // this size.
            mUnitProduce = 10000;
        }

        private void OnUnitBuilding()
        {
            mUnit.AddSelectDele(OnGetReward);
            mUnit.AddStateChangeDele(OnUnitStateChange);
            mUnit.AddChangeUnitExtraDele(OnChangeUnitExtraInfo);

            RefreshData();
        }

        IEnumerator OnWaitTimeRefresh(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            //主动计时刷新数据
            RefreshData();
        }

        void OnChangeUnitExtraInfo()
        {
            RefreshData();
        }

        void OnUnitStateChange(int rewardStateInt)
        {
            RewardState state = (RewardState)rewardStateInt;
            if (state == RewardState.empty)
            {
                rewardSign.SetActive(false);
                maxSign.SetActive(false);
            }
            else
            {
                rewardSign.SetActive(true);
                maxSign.SetActive(state == RewardState.max);
            }
        }

        private void OnGetReward(UnitController unit)
        {
            // Both the have and max states send a claim; only empty returns early.
            if (mUnit.GetRewardState() == RewardState.empty) return;

            SocketNetCommand comm = new SocketNetCommand(mUnit, NetProtocol.ON_MACROTIA_GET_COIN, GainRewardSuccess);
            comm.AddField("buildingId", mUnit.GetUnitId());
            SocketManager.GetInstance().Send(comm);
        }

        private void GainRewardSuccess(JsonValue jsonData)
        {
            //领取奖励
            RewardInfo info = new RewardInfo(jsonData);
            RewardManager.GetInstance().ProcessCurrency(info, true, false);

            mUnit.SetRewardState(RewardState.empty);

            JsonValue buildExtraInfo = mUnit.GetUnitInfo().GetExtraJson();
            buildExtraInfo.Add("currProduction", jsonData.Get("currProduction").GetInt());
            buildExtraInfo.Add("rate", jsonData.Get("rate").GetInt());
            buildExtraInfo.Add("startTime", jsonData.Get("startTime").GetInt());
            mUnit.SetUnitExtraInfo(buildExtraInfo);
        }

        void RefreshData()
        {
            JsonValue buildingExtraInfo = mUnit.GetUnitInfo().GetExtraJson();
            if (buildingExtraInfo == null) return;

            // RefreshCurTimeProduction adds onto this value, so it must be reloaded here on every
            // refresh or elapsed output would be counted twice.
            mCurProduction = buildingExtraInfo.Get("currProduction").GetLong();
            mStartTime = buildingExtraInfo.Get("startTime").GetLong();
            mRate = buildingExtraInfo.Get("rate").GetInt();

            //1 实时计算当前生产量
            RefreshCurTimeProduction();

            //2 计算当前生产量是否满箱
            RefreshCurState();

            //3 计算下一个产出间隔
            RefreshNextGainTime();

            //4 协程
            PlayCoroutine();
        }

        //1 实时计算当前生产量
        void RefreshCurTimeProduction()
        {
            long passTime = GameManager.GetInstance().GetCurrentTime() - mStartTime;
            // Integer division: rate 600 with mUnitMin 1 gives 10 per second. Any rate below 60
            // times mUnitMin gives 0, which later suppresses the timer.
            mUnitSecondProduce = mRate / (60 * mUnitMin);
            // Example: 300 seconds since startTime at 10 per second adds 3000 to currProduction.
            long tempCurProduction = passTime * mUnitSecondProduce;
            mCurProduction += tempCurProduction;
        }

        //2 计算是否满箱
        void RefreshCurState()
        {
            // Only whole boxes count, so 25000 production is 2 boxes.
            mCurProductionBox = mCurProduction / mUnitProduce;
            mCurState = RefreshState();
            mUnit.SetRewardState(mCurState);
        }

        //3 计算下一个产出间隔
        void RefreshNextGainTime()
        {
            // No timer is needed when the relic is full or produces nothing. A zero wait makes
            // PlayCoroutine return without scheduling.
            if (mCurState == RewardState.max || mRate <= 0 || mUnitSecondProduce <= 0)
            {
                mNextGainWaitSecond = 0;
                return;
            }

            long willProduce = 0;
            // With at least one box, the next change is reaching the maximum, so the gap is
            // measured to mMaxProdeceBox full boxes; when empty, it is measured to the first box.
            // Example: max 5, production 25000 and 10 per second leave 25000 to go, which is 2500
            // seconds.
            if (mCurState == RewardState.have)
            {
                willProduce = (mMaxProdeceBox * mUnitProduce - mCurProduction);
            }
            else
            {
                willProduce = (mUnitProduce - mCurProduction);
            }
            // The wait rounds up so the refresh fires after the box is complete. For example, 9995
            // left at 10 per second gives 999 with remainder 5, so the wait is 1000 seconds.
            long tempNextGainWaitSecond = willProduce / mUnitSecondProduce;
            if (willProduce % mUnitSecondProduce > 0)
            {
                tempNextGainWaitSecond ++;
            }
            mNextGainWaitSecond = tempNextGainWaitSecond;
        }

        void PlayCoroutine()
        {
            if (mNextGainWaitSecond <= 0)
            {
                return;
            }

            if (mPlayCorountine != null)
            {
                mUnit.StopCoroutine(mPlayCorountine);
            }
            mPlayCorountine = mUnit.StartCoroutine(OnWaitTimeRefresh(mNextGainWaitSecond));
        }

        RewardState RefreshState()
        {
            // At or above the maximum the state is max, from 1 up to one below the maximum it is
            // have, and 0 boxes is empty.
            if (mCurProductionBox >= mMaxProdeceBox)
            {
                return RewardState.max;
            }
            else if (mCurProductionBox > 0 && mCurProductionBox < mMaxProdeceBox)
            {
                return RewardState.have;
            }
            return RewardState.empty;
        }
    }
}
