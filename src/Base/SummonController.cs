/*
 * Controls one summon option in the summon list. Create binds the controller to a list item
 * prefab, and Init links it to a Summon and the module controller, fills the cost icon, title and
 * drop tip, and starts a timer that refreshes the free-summon tip. A click checks resources, plays
 * the module's reverse tweens and then triggers Summon.SummonEidolonAndItem, whose callback
 * SummonOnNet sends the ON_SUMMONACTION request. OnGetResultFromSever builds the SummonReward,
 * starts the free cooldown when nothing was charged, opens the single or multi result panel and
 * refreshes the guaranteed-drop text.
 */
namespace Base
{
   using System;
   using System.Collections.Generic;
   using UnityEngine;

   public class SummonController
   {
     // 召唤模块--父类
     public SummonModuleController moduleController;
     /// <summary>
     /// Set in Init. Almost every member reads it, so Init must run before anything else.
     /// </summary>
     protected Summon summon_;
     protected bool currentSendFree;
     protected bool mIsCanFree = false;

     protected BJLanguageTextPair summonTitle;
     protected BJLanguageTextPair summonTips;
     public GameObject tenObj, typeObj;
     public GameObject effectObj;
     protected KnapsackItemController costItem;
     protected KnapsackItem mCostItemType;
     protected GameObject mSelectBorder;

     protected JsonValue exitEidolonJson;  // 添加了重复幻兽
     public UILabel summonDropDescLab;

     /// <summary>
     /// Local copy of the summon's available free count, taken in Init and decremented on each
     /// accepted click. RefreshEffect and UpdateTips read this copy, not the Summon's value.
     /// </summary>
     private int availableFreeCount = 0;   // 可用的每日免费召唤次数

     protected SingleSummonPanelController mSingleItem;
     protected MultiSummonPanelController mMultiSummon;
     private LSharpBehavior mBehavior;

     private const string DATEFORMATE = "HH:mm:ss";
     private PumpType mPumpType;
     /// <summary>
     /// Gate for timer-driven tip updates: UpdateTips clears it once the cooldown is over, and
     /// OnGetResultFromSever sets it again.
     /// </summary>
     protected bool enableRefreshTips_ = true;
     private Timer mTimer;

     public SummonController(LSharpBehavior behavior)
     {
       mBehavior = behavior;
       summonTitle = mBehavior.GetTextPair("summon_one_coin_title");
       summonTitle.Refresh();

       summonTips = mBehavior.GetTextPair("summon_count_time_tip");

       mSelectBorder = mBehavior.GetCtrl("select_border");

       GameObject costObj = mBehavior.GetCtrl("summon_cost_item_icon");

       costItem = BaseBehavior.GetControllerObj<KnapsackItemController>(costObj);

       typeObj = mBehavior.GetCtrl("summon_type_icon");
       // Clicks on the type icon go through OnClickSummonItem.
       UIEventListener.Get(typeObj).onClick = OnClickSummonItem;
       effectObj = mBehavior.GetCtrl("summon_effect");
       summonDropDescLab = mBehavior.GetLabel("summon_drop_desc");
     }

     public static SummonController Create(GameObject prefab, Summon inSummon, SummonModuleController controller)
     {
       SummonController summonController = BaseBehavior.GetControllerObj<SummonController>(prefab);
       summonController.Init(inSummon, controller);
       return summonController;
     }

     protected void Init(Summon inSummon, SummonModuleController controller)
     {
       moduleController = controller;
       // 得到该召唤物品在摄神界面中的登记
       int currentSummonItemLevel = moduleController.GetListCount();
       // 修改gameobject的name，方便摄神创建时区分
       mBehavior.gameObject.name = string.Format("summon_list_item{0}", currentSummonItemLevel);

       summon_ = inSummon;
       mIsCanFree = summon_.GetSummonConfig().IsFree();
       // Routes Summon.SummonEidolonAndItem to SummonOnNet, so every click that gets past the
       // checks becomes a network request.
       summon_.summonCallback = SummonOnNet;

       // 获取免费次数
       availableFreeCount = summon_.GetSummonAvailableFreeCount();

       RewardInfo tmpRewardInfo = summon_.GetSummonCost();
       List<KnapsackItem> items = tmpRewardInfo.GetCostItems();

       // Requires the cost reward to list at least one item; only the first is shown and used for
       // the paid tip.
       mCostItemType = items[0];
       costItem.Refresh(mCostItemType, false, false);
       summonTitle.label.text = LanguageManager.GetInstance().GetText(summon_.GetSummonTitleTipKey());

       // The drop tip is a format string whose {0} receives the number of summons left before the
       // guaranteed drop.
       summonDropDescLab.text = string.Format(LanguageManager.GetInstance().GetText(summon_.GetSummonDropDesc()), summon_.GetSummonAfterCount());

       // RefreshItem runs on each timer tick and calls UpdateTips, which also stops this timer
       // when no countdown is needed.
       mTimer = Timer.Create(mBehavior.gameObject, RefreshItem);
       mTimer.StartTimer();

       RefreshEffect();
     }

     /// <summary>
     /// 刷新摄神界面中是否需要effect的显示
     /// </summary>
     public void RefreshEffect()
     {
       if (effectObj != null)
       {
         // This value stands only for non-free configs; free configs overwrite it below.
         effectObj.SetActive(CanSummon(false));
         int mMaxFreeCount = summon_.GetSummonMaxFreeCount();
         
         if (mIsCanFree)       // 如果可以免费
         {
           if(mMaxFreeCount == 0)           // 没有每日免费次数限制， 无限次，做CD类tip
           {
             // With no daily limit, an expired cooldown (exactly 0) is enough on its own.
             effectObj.SetActive(CanSummon(false)
             || mIsCanFree && summon_.canFreeSummonTime == 0 );
           }
           else
           {
             // && binds tighter than ||, so affordability alone is enough. Otherwise the cooldown
             // must be 0 and the local free counter above 0. For example, limit 3, cooldown 0, 0
             // uses left and not affordable gives a hidden effect.
             effectObj.SetActive(CanSummon(false)          // 有消耗获得幻兽石/金币/钻石时
             || mIsCanFree && summon_.canFreeSummonTime == 0     // 或者有可用免费且没有CD时
             && availableFreeCount > 0);
           }
         }
       }
     }

     /// <summary>
     /// 点击召唤按钮：资源不足时提示，否则播放动画后开始召唤
     /// </summary>
     /// <param name="obj"></param>
     public void OnClickSummonItem(GameObject obj)
     {
       // Other object names, including the type icon's own, leave mPumpType as it was.
       if(obj.name == "one_pump_btn")
       {
         mPumpType = PumpType.OnePump;
       }else if(obj.name == "ten_pump_btn")
       {
         mPumpType = PumpType.TenPump;
       }

       // When resources are short, a weak tip is raised for each cost item not held in sufficient
       // amount, and the click ends without a request.
       if (!CanSummon())
       {
         foreach (KnapsackItem item in summon_.GetSummonCost().GetCostItems())
         {
           if (!KnapsackManager.GetInstance().IsItemEnough(item))
           {
             BasicWidgetFactory.GetInstance().CreateWeakTip(GlobalConfig.GetKnapsackNotEnoughTip(item.GetItemType(), true), true);
           }
         }
         return;
       }

       // ReverseTweens receives OnClickSummonImpl as its callback, and that callback is what sends
       // the request.
       moduleController.ReverseTweens(OnClickSummonImpl);

       // Decremented on every click that passes CanSummon, free or paid, before the server
       // replies.
       availableFreeCount--;
       UpdateTips();
     }

     /// <summary>
     /// 获取该召唤物品的花费信息
     /// </summary>
     /// <returns></returns>
     public KnapsackItem GetCostItemType()
     {
       return mCostItemType;
     }

     /// <summary>
     /// 该召唤物品被选中
     /// </summary>
     /// <param name="flag"></param>
     public void OnSelect(bool flag)
     {
       mSelectBorder.SetActive(flag);
     }

     /// <summary>
     /// 点击召唤按钮后，播放动画
     /// 动画播放完成后播放召唤逻辑
     /// </summary>
     public void OnClickSummonImpl()
     {
       summon_.SummonEidolonAndItem();
     }

     public bool IsFreeCurrent()
     {
       return summon_.summonState == Summon.SummonState.FREE_SUMMON;
     }

     /// <summary>
     /// 非协程回调函数
     /// </summary>
     /// <param name="inSummonType"></param>
     /// <param name="isFree"></param>
     protected void SummonOnNet(int inSummonType,int isFree)
     {
       // Marks a pending lottery tip; the single result panel clears it when its reveal ends.
       EidolonManager.GetInstance().SetIsWaitLotTip(true);
       SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_SUMMONACTION, OnGetResultFromSever);
       command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
       command.AddField("type", inSummonType);
       command.AddField("isFree",isFree);
       SocketManager.GetInstance().Send(command);
     }

     protected void OnGetResultFromSever(JsonValue tmpJsonValue)
     {
       // Re-enables the timer-driven tip refresh, since the cooldown may restart below.
       enableRefreshTips_ = true;

       summon_.UpdateCycleCount();

       exitEidolonJson = tmpJsonValue.Get("addExistEidolons");

       SummonReward tmpSummonRewardInfo = new SummonReward(tmpJsonValue);
       tmpSummonRewardInfo.AddSummonReward();

       // needCD is true when the reply lists any cost items. The free cooldown restarts only when
       // nothing was charged, and StartFreeCD checks the free state again.
       bool needCD = DecCashOrDiamond(tmpSummonRewardInfo.GetCostItems());
       if (!needCD)
       {
         summon_.StartFreeCD();
       }

       JsonValue buyReward = tmpJsonValue.Get("extraRewardInfo");
       // extraRewardInfo is optional; when present it becomes the reward's buy reward.
       if (!buyReward.IsNull())
       {
         tmpSummonRewardInfo.SetBuyReward(RewardInfo.CreateRewardInfo(tmpJsonValue.Get("extraRewardInfo")));
       }

       OnGetSummonObjects(tmpSummonRewardInfo);

       moduleController.RefreshSummonEffect();

       RefreshDesc(tmpJsonValue);
     }

     private void RefreshDesc(JsonValue json)
     {
       JsonValue tmpSummonInfoJson = json.Get("extra").Get("summonInfo");

       for (int i = 0; i < tmpSummonInfoJson.GetLength(); i++)
       {
         JsonValue tmpJson = tmpSummonInfoJson.Get(i);

         int type = tmpJson.Get("type").GetInt();

         int dropFlag = tmpJson.Get("dropFlag").GetInt();  // 1代表已经获取，0代表这次召唤没达到次数

         // Summons left before the guaranteed drop. With mustDropTime 10, dropFlag 0 gives 10 - 1
         // = 9, and dropFlag 1 gives 10 - 2 = 8. mustDropTime must be nonzero, as integer modulo
         // by zero throws DivideByZeroException.
         int ct = summon_.GetSummonConfig().GetMustDropTime() - (dropFlag + 1) % summon_.GetSummonConfig().GetMustDropTime(); //计算剩余次数

         string tmpDesc = summon_.GetDescKey(ct);

         // Every entry is computed, but only the one whose type matches this summon is stored.
         if (type == summon_.GetSummonType())
         {
           summon_.SetSummonDropDesc(tmpDesc);
           summon_.SetSummonAfterCount(ct);
         }
       }

       // The label is rewritten even when no entry matched, from the stored key and count.
       summonDropDescLab.text = string.Format(LanguageManager.GetInstance().GetText(summon_.GetSummonDropDesc()), summon_.GetSummonAfterCount());
     }

     public string GetSummonRewardTip()
     {
       return summon_.GetSummonTip();
     }

     public LSharpBehavior GetBehavior() { return mBehavior; }

     void RefreshItem(float time)
     {
       UpdateTips();
     }

     /// <summary>
     /// 更新“什么时候可以免费召唤的Tip”
     /// </summary>
     public void UpdateTips(bool enforce = false)
     {
       // enforce skips the gate. Without it, a cleared gate returns at once; otherwise the gate is
       // recomputed, and this call still runs once after the cooldown ends so the free tip gets
       // shown.
       if (!enforce)
       {
         if (!enableRefreshTips_)
         {
           return;
         }
         enableRefreshTips_ = summon_.UpdateTipEnable();
       }

       if (mIsCanFree) //免费召唤
       {
         // Truncated to whole units for display. The float itself drops by one per call below, so
         // the countdown moves one unit per timer tick.
         long freeTimeCounter = (long)summon_.canFreeSummonTime;

         int mMaxFreeCount = summon_.GetSummonMaxFreeCount();
         if (mMaxFreeCount == 0)     // 无限次有CD倒计时
         {
           if (freeTimeCounter <= 0)
           {
             summonTips.Replace(LanguageSummonKeys.summon_free_tip.ToString());
             RefreshEffect();
           }
           else
           {
             long tmpSecond = freeTimeCounter;
             // The counter becomes an offset from DateTime(0), 1 January of year 1, so Day starts
             // at 1 and extra days fold into the hour field. For example, 90061 s gives 2 January
             // 01:01:01, Day 2, so the text is 1 + 24 followed by :01:01, i.e. 25:01:01.
             DateTime tmpDate = new System.DateTime(0);
             tmpDate = tmpDate.AddSeconds(tmpSecond);
             int tmpDay = tmpDate.Day;

             string result = tmpDate.ToString(DATEFORMATE);
             if (tmpDay >= 1)
             {
               result = (tmpDate.Hour + (tmpDay - 1) * 24).ToString() + result.Substring(2);
             }

             summonTips.Refresh(result);
           }
           if (summon_.canFreeSummonTime > 0)
           {
             summon_.canFreeSummonTime -= 1;
           }
         }
         else   // 有限次数免费且有CD
         {
           // With no free uses left in the local counter, the countdown stops for good and the tip
           // is blank.
           if (availableFreeCount <= 0)
           {
             if (mTimer != null)
             {
               mTimer.StopTimer();
             }

             summonTips.label.text = string.Empty;
           }
           else
           {
             if (freeTimeCounter <= 0)
             {
               summonTips.Replace(LanguageSummonKeys.summon_free_tip.ToString());
               string txt = summonTips.label.text;
               // Appends the remaining daily uses, e.g. 2 left of 3 gives (2/3).
               txt = txt + "(" + availableFreeCount + "/" + mMaxFreeCount + ")"; 

               summonTips.label.text = txt;
               RefreshEffect();
             }
             else
             {
               long tmpSecond = freeTimeCounter;
               DateTime tmpDate = new System.DateTime(0);
               tmpDate = tmpDate.AddSeconds(tmpSecond);
               int tmpDay = tmpDate.Day;

               string result = tmpDate.ToString(DATEFORMATE);
               if (tmpDay >= 1)
               {
                 result = (tmpDate.Hour + (tmpDay - 1) * 24).ToString() + result.Substring(2);
               }

               summonTips.Refresh(result);
             }
             if (summon_.canFreeSummonTime > 0)
             {
               summon_.canFreeSummonTime -= 1;
             }
           }
         }
       }
       else   //非免费召唤
       {
         // Paid-only summons need no countdown, so the first tick stops the timer. The tip then
         // shows owned versus needed for the first cost item, e.g. have 3, need 10.
         if (mTimer != null)
         {
           mTimer.StopTimer();
         }

         int itemId = mCostItemType.GetItemType();
         int have = KnapsackManager.GetInstance().GetItemNum(itemId);
         int need = mCostItemType.GetOffset();

         if (summonTips.label != null)
         {
           summonTips.label.text = string.Format(
             LanguageManager.GetInstance().GetText("summon_cost_info_tip"), have, need);
         }
       }
     }

     /// <summary>
     /// 响应服务器返回的召唤物品
     /// </summary>
     private void OnGetSummonObjects(SummonReward inSummonReward)
     {
       // Hides the summon screen before the result panel is loaded.
       moduleController.HideThis();
       inSummonReward.PrintRewardInfo();
       if (inSummonReward.isSingle)
       {
         HandlerSingleReward(inSummonReward);//单次召唤的界面显示和操作
       }
       else
       {
         HandlerSMultiReward(inSummonReward);//10次召唤的界面显示和操作
       }
     }

     /// <summary>
     /// 消耗了金币还是砖石，如果false代表消耗的是幻兽石
     /// </summary>
     /// <param name="costs"></param>
     /// <returns></returns>
     private bool DecCashOrDiamond(List<KnapsackItem> costs)
     {
       // Returns true when the cost list is non-null and non-empty; a null or empty list means
       // nothing was charged.
       bool isStone = false;
       if (null != costs)
       {
         isStone = costs.Count > 0;
       }
       return isStone ;
     }

     /// <summary>
     /// 是否还够本摄神，主要是消耗栏的数据设置
     /// </summary>
     /// <returns></returns>
     public bool CanSummon(bool isTip = true)
     {
       bool isEnough = true;
       // A free state always passes. Otherwise a null result from IsKnapsackEnough means every
       // cost is covered, and isTip is passed through to control whether it raises tips.
       if (summon_.summonState == Summon.SummonState.COST_SUMMON)
       {
         isEnough = RewardManager.GetInstance().IsKnapsackEnough(summon_.GetSummonCost(), isTip, false) == null;
       }
       return isEnough;
     }

     private void HandlerSingleReward(SummonReward inSummonReward)
     {
       // A panel is created only when none is held; CleanSingleItem drops the reference so the
       // next single result loads a new prefab.
       if (mSingleItem == null)
       {
         GameObject prefab = AssetBundleLoad.Instance.CreateGameObject("single_summon_panel");
         mSingleItem = BaseBehavior.GetControllerObj<SingleSummonPanelController>(prefab);
       }
     }

     public void CleanSingleItem()
     {
       mSingleItem = null;
     }

     private void HandlerSMultiReward(SummonReward inSummonReward)
     {
       if (mMultiSummon == null)
       {
         GameObject prefab = AssetBundleLoad.Instance.CreateGameObject("multi_summon_panel");
         mMultiSummon = BaseBehavior.GetControllerObj<MultiSummonPanelController>(prefab);

         // tenObj keeps the multi panel's root object.
         tenObj = prefab;
       }
     }

     public void CleanMultiItem()
     {
       mMultiSummon = null;
     }
   }
}
