/*
 * Shows a shrine building's slots and the experience their eidolons earn over time. At start, slot
 * data comes from the unit's extra JSON. LoadDisInfoSuccess builds the slot list and keeps each
 * occupied slot's guard start time. A per-frame coroutine turns those times into elapsed minutes,
 * a per-slot state and whether collecting is enabled. Collecting goes to GetGoodsSuccess, which
 * applies level and experience changes, shows gain tips and sends the same eidolons back with a
 * select command.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class ShrinePanelController : DispatchBasePanelController
    {
        private const string SHRINE_VIP_OPEN_LIST = "shrineVipOpenList";
        private const string SHRINE_DATA_ROOT = "shrineInfos";
        private const int SHRINE_DIS_NUM = 4;

        public BJLanguageTextPair getExpText_;
        public BJLanguageTextPair maxExpText_;
        public UILabel getExpValue_;
        public UILabel maxExpValue_;
        private JsonValue jsonList;
        private long time_;
        private int everyTime_;
        private int maxTimeNumber_;
        private int everyExp_;
        private int maxTime_;
        private int updateVersion_;

        public ShrinePanelController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart(DispatchEidolonManager.GetInstance().GetPreShrine());
        }

        public override void InitStart(string str)
        {
            // The title key and building type are set before the base call, so they are in place
            // when it runs.
            titleStr_ = "ShrinePanel_title";
            buildType_ = 86108.ToString();
            base.InitStart(str);
            getExpText_ = behavior_.GetTextPair("shrine_get_exp_text");
            maxExpText_ = behavior_.GetTextPair("shrine_max_exp_text");
            getExpValue_ = behavior_.GetLabel("shrine_get_exp_value");
            maxExpValue_ = behavior_.GetLabel("shrine_max_exp_value");
            Init();
        }

        void Init()
        {
            // LoadDisInfo starts DoUpdate, but that loop yields a frame before evaluating any
            // slot, so the settings read below are already set when it does.
            commnadNum_ = NetProtocol.ON_SHRINE_GAIN;
            buildId_=DispatchEidolonManager.GetInstance().GetCurUnitId();
            LoadDisInfo();
            everyExp_ = DispatchEidolonManager.GetInstance().GetShrineEveryUnitsExp();
            everyTime_ = DispatchEidolonManager.GetInstance().GetShrineEveryTimeGetExp();
            maxTimeNumber_ = DispatchEidolonManager.GetInstance().GetShrineMaxTimeGetExp();
            // Times are in minutes. For example, a gain every 60 minutes capped at 6 gains gives a
            // maxTime_ of 360.
            maxTime_ = maxTimeNumber_ * everyTime_;
            
            //初始化语言
            getExpText_.Refresh();
            maxExpText_.Refresh();
            getCoinBtnLabel_.Refresh();
            //设置说明
            getExpValue_.text = everyExp_.ToString();
            // Shows the cap as the number of gains times the experience per gain; for example, 6
            // times 10 gives 60.
            maxExpValue_.text = (maxTimeNumber_*everyExp_).ToString();

            titleLab_.text = LanguageManager.GetInstance().GetText(titleStr_) + UnitViewManager.GetInstance().GetCurUnit().GetUnitInfo().GetExtraName();
            SetPreNextActive();
        }

        void LoadDisInfo()
        {
            UnitInfo tmpUnitInfo =UnitManager.GetInstance().GetUnitInfo(buildId_);
            // Uses data already stored on the unit rather than a server request.
            LoadDisInfoSuccess(tmpUnitInfo.GetExtraJson());
        }

        public override void LoadDisInfoSuccess(JsonValue jsonData)
        {
            //获取到已放入的神像信息
            jsonList = JsonValue.Array();
            JsonValue tmpJsonList = jsonData.Get(SHRINE_DATA_ROOT);
            CreateEidolonList(tmpJsonList, SHRINE_VIP_OPEN_LIST, DispatchEidolonManager.GetInstance().GetPreShrine());
            //记录有神像的时间
            for (int i = 0; i < tmpJsonList.GetLength(); i++)
            {
                // Only occupied slots, those with a non-zero eidolonId, add a time, so indexes
                // into jsonList count occupied slots only.
                if(tmpJsonList.Get(i).Get("eidolonId").GetInt()==0)
                    continue;
                jsonList.Add(tmpJsonList.Get(i).Get("guardBeginTime").GetLong());
            }
            //开启时钟，特效
            SetCanOpenShrine(false);
            // A new coroutine is started on every load; the version bump ends the loop started by
            // the previous load.
            updateVersion_++;
            behavior_.StartCoroutine(DoUpdate());

        }

        /// <summary>
        /// Each frame, every occupied slot is recomputed as elapsed minutes = (now −
        /// guardBeginTime) / 60. For example, 7500 seconds gives 125 minutes, which with an
        /// everyTime_ of 60 and a maxTime_ of 360 puts the slot in expNotMax.
        /// </summary>
        IEnumerator DoUpdate()
        {
            int version = updateVersion_;
            while (true)
            {
                yield return 0;
                if (version != updateVersion_)
                    yield break;
                bool canOpen = false;
                for (int i = 0; i < jsonList.GetLength(); i++)
                {
                    time_ = GameManager.GetInstance().GetCurrentTime() - jsonList.Get(i).GetLong();
                    // The division is integer, so partial minutes are dropped; the ToString and
                    // Parse round trip turns the long into an int.
                    lastTime_ = int.Parse((time_ / 60).ToString());
                    if (lastTime_ >= everyTime_ && lastTime_ < maxTime_)
                    {
                        shrineState_ = ShrineExpState.expNotMax;
                        canOpen = true;
                    }
                    else if (lastTime_ >= maxTime_)
                    {
                        shrineState_ = ShrineExpState.expMax;

                        canOpen = true;
                    }
                    else
                    {
                        shrineState_ = ShrineExpState.noExp;
                    }
                    // lastTime_ and shrineState_ are fields, and they hold this slot's values at
                    // the moment RefreshShrineItem(i) is called.
                    RefreshShrineItem(i);
                }
                // Enabled when any slot has earned experience.
                SetCanOpenShrine(canOpen);
                
                
            }
        }

        public override void GetGoodsSuccess(JsonValue jsonData)
        {
                // The time list is rebuilt from the reply, skipping empty slots as the load does.
                // Unlike LoadDisInfoSuccess, this does not restart DoUpdate; the running loop
                // reads the new list on its next frame.
                jsonList = JsonValue.Array();
                JsonValue eidolonList = JsonValue.Array();
                //更新时间数据
                JsonValue tmpJsonList = jsonData.Get(SHRINE_DATA_ROOT);
                JsonValue tmpJsonEidolonChangeInfo = jsonData.Get("changeEidolonInfo");
                for (int i = 0; i < tmpJsonList.GetLength(); i++)
                {
                    if(tmpJsonList.Get(i).Get("eidolonId").GetInt()==0)
                        continue;
                    jsonList.Add(tmpJsonList.Get(i).Get("guardBeginTime").GetLong());
                }
                for (int i = 0; i < tmpJsonEidolonChangeInfo.GetLength(); i++)
                {
                    if (tmpJsonEidolonChangeInfo.Get(i).Get("eidolonId").GetInt() == 0)
                        continue;
                    EidolonInfo tmpEidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(tmpJsonEidolonChangeInfo.Get(i).Get("eidolonId").GetInt());
                    // The ids collected here are the ones sent back by ReDispatch.
                    eidolonList.Add(tmpEidolonInfo.GetEidolonID());
                    EidolonManager.GetInstance().SetEidolonLevel(tmpEidolonInfo.GetEidolonID(), tmpJsonEidolonChangeInfo.Get(i).Get("level").GetInt());
                     // The level is written through the manager, and experience is set on the
                     // looked-up info. The tip shows the gain as new minus old experience; for
                     // example, 120 to 180 shows 60.
                     int oldexp = tmpEidolonInfo.GetExp();
                     tmpEidolonInfo.SetExp(tmpJsonEidolonChangeInfo.Get(i).Get("exp").GetInt());
                     int newexp = tmpEidolonInfo.GetExp() - oldexp;
                     KnapsackItem tmpKnapsackItem = KnapsackItem.Create(tmpEidolonInfo.GetEidolonID(), newexp, 0);
                    BasicWidgetFactory.GetInstance().CreateKnapsackTip(tmpKnapsackItem, false, false);
                }
                //重发协议
                ReDispatch(eidolonList);
            
        }

        /// <summary>
        /// The parameter shadows the jsonList field and holds eidolon ids, not times.
        /// </summary>
        void ReDispatch(JsonValue jsonList)
        {
                // The reply goes to SendSuccess in this class.
                SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_SHRINE_SELECT,
                                               new SystemDelegate.NetDelegate(SendSuccess));
                command.AddField("buildingId", buildId_);
                command.AddField("eidolonIds", jsonList);
                SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Applies the reply's eidolon changes, then hands the whole reply to the building's unit
        /// controller as its extra info.
        /// </summary>
        public void SendSuccess(JsonValue jsonData)
        {
                ChangeEidolonInfo(jsonData);
                UnitController tmpUnitController = UnitViewManager.GetInstance().GetUnitControllerById(buildId_);
                tmpUnitController.SetUnitExtraInfo(jsonData);
        }

        void ChangeEidolonInfo(JsonValue json)
        {
            // A reply without changeEidolonInfo changes nothing.
            if(json.Get("changeEidolonInfo").IsNull()==true)
                return;
            for(int i=0;i<json.Get("changeEidolonInfo").GetLength();i++)
            {
                // Each entry becomes a new EidolonInfo that is passed to the manager, rather than
                // being written into the existing info as GetGoodsSuccess does.
                EidolonInfo tmpEidolonInfo = new EidolonInfo();
                tmpEidolonInfo.Init(json.Get("changeEidolonInfo").Get(i));
                EidolonManager.GetInstance().ChangeEidolonInfo(tmpEidolonInfo);
            }
        }



    }
}
