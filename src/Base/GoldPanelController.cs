/*
 * Gold-mine panel. It sets the gold request id, title and build type before the base init, then
 * loads slot data and production settings from the current unit's extra JSON. Current coin is the
 * stored amount plus elapsed seconds times the per-second rate, capped at the maximum, and a
 * coroutine redraws it each second until the cap. After collecting, the new settings are written
 * back into the unit's extra JSON and the count restarts from zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SystemDelegate;

namespace Base
{
   /// <summary>
   /// 精灵照顾界面
   /// </summary>
   public class GoldPanelController : DispatchBasePanelController
   {
      private const string GOLDMINE_VIP_OPEN_LIST = "goldMineVipOpenList";
      float mCurNum = 0f;
      float mInitNum = 0f;
      float mRate = 0f;
      int mRateSeconds = 0;
      float mUnitSecondProduction = 0f;
      long mStartTime = 0;
      /// <summary>
      /// True while RefreshCurCoin runs, so collecting does not start a second loop.
      /// </summary>
      bool mRefreshing = false;
      System.Collections.SortedList mUnits = new System.Collections.SortedList();

      public GoldPanelController(LSharpBehavior behavior) 
      {
         behavior_=behavior;
         Init();
      }

      public void Init()
      {
         InitStart(DispatchEidolonManager.GetInstance().GetPreGold());	 // 通过父类的初始化
         InitInfo();
      }
      
      public override void InitStart(string str)
      {
         commnadNum_=NetProtocol.ON_GOLD_GET_COIN;	// 此界面的请求id
         titleStr_="GoldPanel_title";	// 设置标题的值
			buildType_ = 86104.ToString ();
         base.InitStart(str);
      }

      public void InitInfo()
      {
         UnitController controller=UnitViewManager.GetInstance().GetCurUnit();
         UnitInfo unitInfo=controller.GetUnitInfo();
         buildId_=unitInfo.GetId();
         LoadDisInfoSuccess(unitInfo.GetExtraJson());
         SetPreNextActive();
         titleLab_.text=LanguageManager.GetInstance().GetText("GoldPanel_title")+unitInfo.GetExtraName();
      }

      public override void LoadDisInfoSuccess(JsonValue jsonData)
      {
         // 根据域名 创建精灵照顾列表项
         CreateEidolonList(jsonData.Get("goldMineInfos"),GOLDMINE_VIP_OPEN_LIST,DispatchEidolonManager.GetInstance().GetPreGold());

          //最大生成量
         maxNumValue_=GlobalConfig.GetInstance().GetGoldParam().goldMineMaxAccumulateCoin;
         RefreshParam(jsonData);

         // 设置界面最大数量
         maxNumLabel_.Refresh(maxNumValue_.ToString());
         // 设置界面每小时生产量
         curVateValueLabel_.Refresh(mRate.ToString());

         // 开启更新当前产生量
         behavior_.StartCoroutine(RefreshCurCoin()); // 开启计算当前数量协成;
      }

      private void RefreshParam(JsonValue jsonData)
      {
         mInitNum = jsonData.Get("accumulateCoin").GetFloat();
         mStartTime = jsonData.Get("time").GetLong();
         mRate = jsonData.Get("rate").GetFloat();
         mRateSeconds = GlobalConfig.GetInstance().GetGoldParam().goldMineUnitSeconds;
         // rate is the output per mRateSeconds: 3600 over 3600 seconds gives 1 coin per second.
         mUnitSecondProduction = mRate / mRateSeconds;
      }

      private void RefreshCurNum()
      {
         long gap = GameManager.GetInstance().GetCurrentTime() - mStartTime;
         // For example, 100 stored at 1 per second with 50 seconds elapsed gives 150, which is
         // capped at maxNumValue_.
         float diff = mUnitSecondProduction * (gap * 1f);
         mCurNum = mInitNum + diff;
         if (mCurNum >= maxNumValue_)
         {
            mCurNum = maxNumValue_;
         }
         
         curNumValueLabel_.text = mCurNum.ToString();

      }

      // 每秒更新产生量
      private IEnumerator RefreshCurCoin()
      {
         mRefreshing = true;
         // The loop ends once the cap is reached; GetGoodsSuccess restarts it if it has stopped.
         while(mCurNum<maxNumValue_)
         {
            RefreshCurNum();
            yield return new WaitForSeconds(1.0f);
         }
         mRefreshing = false;
      }

      /// <summary>
      /// 协议处理
      /// </summary>
      public override void GetGoodsSuccess(JsonValue jsonData)
      {
         base.GetGoodsSuccess(jsonData);
         // 刷新UnitExtra
         RefreshUnitExtra(jsonData);
         //刷新参数
         RefreshParam(jsonData);
         // The count restarts at 0 after collecting, and the next tick recomputes it from the new
         // settings.
         mCurNum = 0f;
         curNumValueLabel_.text = mCurNum.ToString();
         if (!mRefreshing)
         {
            behavior_.StartCoroutine(RefreshCurCoin());
         }
      }

      private void RefreshUnitExtra(JsonValue jsonData)
      {
         UnitController controller=UnitViewManager.GetInstance().GetCurUnit();
         JsonValue jsonValue = controller.GetUnitInfo().GetExtraJson();
         // These are written back so InitInfo reads the new production state when the panel opens
         // again.
         jsonValue.Add("accumulateCoin",jsonData.Get("accumulateCoin").GetInt());
         jsonValue.Add("rate",jsonData.Get("rate").GetInt());
         jsonValue.Add("time",jsonData.Get("time").GetInt());
         controller.SetUnitExtraInfo(jsonValue);
      }


   }
}
