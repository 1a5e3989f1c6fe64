/*
 * Drives the result panel for a single summon. The constructor looks up its widgets by name on the
 * behavior, hooks the retry and confirm buttons, and hides the reward item template and the
 * eidolon info panel. Refresh then picks one of three reveals. A new eidolon plays its effect,
 * music and quality frame, and shows the bottom buttons when the eidolon controller signals. A
 * duplicate eidolon plays its effect, then a transform animation that ends in the normal reward
 * item. Otherwise the reward item is shown at once. Closing or retrying hands control back to the
 * summon item controller and ends the UI root.
 */
namespace Base
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using UnityEngine;

   public class SingleSummonPanelController
   {
     public GameObject retryBtn;
     public GameObject buyInfoObj;
     /// <summary>
     /// Filled in the constructor, slot 0 from buy_PR and slot 1 from buy_gain, then refreshed
     /// together by BJUtility.RefreshTextPair.
     /// </summary>
     public BJLanguageTextPair[] texts = new BJLanguageTextPair[2];
     public GameObject confirmBtn;

     /// <remarks>
     /// (while)重试标签
     /// </remarks>
     public BJLanguageTextPair retryLab;

     /// <remarks>
     /// (while)确认标签
     /// </remarks>
     public BJLanguageTextPair confirmLab;
     public UILabel buyClassLab;
     public UILabel buyValLab;

     /// <summary>
     /// UI root whose End() closes this panel from both button handlers.
     /// </summary>
     protected UIComponent mRoot;
     protected SummonItemController mSummonCtrl;
     protected LSharpBehavior mBehavior;
     protected GameObject mItemObj;
     protected GameObject bottomBtn;
     protected KnapsackIconView mItemViewCtrl;
     protected GameObject mEidolonInfoPanel;
     public GameObject itemParent;
     /// <summary>
     /// Set to null by DestroyEidolonInfoPanel, so nothing on this instance may use it after the
     /// panel has been confirmed or retried.
     /// </summary>
     protected EidolonInfoController mEidolonCtrl;
     protected SummonReward mInReward;

     public SingleSummonPanelController(LSharpBehavior behavior)
     {
       mBehavior = behavior;
       mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

       retryLab = mBehavior.GetTextPair("summon_retry_key");
       confirmLab = mBehavior.GetTextPair("summon_confirm_key");

       retryBtn = mBehavior.GetCtrl("summon_retry_btn");
       confirmBtn = mBehavior.GetCtrl("summon_confirm_btn");

       itemParent = mBehavior.GetCtrl("reward_mount_obj");
       bottomBtn = mBehavior.GetCtrl("single_summon_bottom_buttons");
       mItemObj = mBehavior.GetCtrl("pre_reward_item_obj");
       // mItemObj is a hidden template: GetRewardItem passes it with itemParent to
       // SummonRewardItemController.Create and reuses its local position.
       mItemViewCtrl = mItemObj.GetComponent<KnapsackIconView>();

       mEidolonInfoPanel = mBehavior.GetCtrl("eidolon_info_panel");
       mEidolonCtrl = BaseBehavior.GetControllerObj<EidolonInfoController>(mEidolonInfoPanel);

       retryLab.Refresh();
       confirmLab.Refresh();

       // Both start hidden; SummonByEffect shows the eidolon panel, and GetRewardItem builds the
       // visible reward from the template.
       mItemObj.SetActive(false);
       mEidolonInfoPanel.SetActive(false);

       UIEventListener.Get(retryBtn).onClick = OnReSummonOneTime;
       UIEventListener.Get(confirmBtn).onClick = OnClosePanel;

       texts[0] = mBehavior.GetTextPair("buy_PR");
       texts[1] = mBehavior.GetTextPair("buy_gain");
       buyClassLab = mBehavior.GetLabel("buy_class");
       buyValLab = mBehavior.GetLabel("buy_val");
       buyInfoObj = mBehavior.GetCtrl("buy_info");
       BJUtility.RefreshTextPair(texts);
     }

     /// <summary>
     /// mSummonCtrl must be stored before the birth site lookup below and before SummonByEffect,
     /// since both go through its module controller. The branches are tried in order: hasEidolon
     /// first, then a non-empty exitEidolinId list, then the plain reward, which reads
     /// normalRewards[0].
     /// </summary>
     public void Refresh(SummonReward inReward, SummonItemController summonCtrl)
     {
       ShowBuyReward(inReward);
       
       mSummonCtrl = summonCtrl;
       mInReward = inReward;

       mEidolonCtrl.SetBirthSite(mSummonCtrl.moduleController.GetSummonEidolonSite());

       if (inReward.hasEidolon)
       {
         // The music starts one second later in a coroutine on the behavior, so it runs alongside
         // the effect started below.
         mBehavior.StartCoroutine(PlayEidolonMusic(inReward.eidolonItems[0].GetEidolonID()));

         SetQuality(inReward.eidolonItems[0].GetEidolonID());
         // The bottom buttons stay hidden until the eidolon controller fires WaitCallBack, which
         // SummonByEffect wires to SetBottomBtn. Each Refresh adds another subscription to that
         // event and to closeEidolonCallBack.
         bottomBtn.SetActive(false);
         SummonByEffect(SetBottomBtn, inReward.eidolonItems[0].GetEidolonID());
         mEidolonCtrl.closeEidolonCallBack += DestroyEidolonInfoPanel;
         EidolonManager.GetInstance().SetIsWaitLotTip(false);
       }
       else if (inReward.exitEidolinId.Count > 0)
       {
         // TransformStoneAnim runs when the eidolon controller fires WaitCallBack. Independently
         // of that, the coroutine below hides the eidolon panel after 3 seconds and clears the
         // wait flag.
         SummonByEffect(TransformStoneAnim, inReward.exitEidolinId[0]);
         SetQuality(inReward.exitEidolinId[0]);
         mBehavior.StartCoroutine(WaitOnCloseEidolonPanel(3));
       }
       else
       {
         GetRewardItem();
         EidolonManager.GetInstance().SetIsWaitLotTip(false);
       }
     }

     /// <summary>
     /// The sprite name is the EidolonQuality enum name of the config's quality value. A missing
     /// config hides the sprite, and a missing sprite leaves everything unchanged.
     /// </summary>
     private void SetQuality(int eidolonId)
     {
       UISprite qua = mBehavior.GetSprite("eidolon_list_item_quality_sprite");

       if (qua != null)
       {
         if (EidolonManager.GetInstance().GetEidolonConfig(eidolonId) != null)
         {
           qua.spriteName = ((EidolonQuality)EidolonManager.GetInstance().GetEidolonConfig(eidolonId).GetQuality()).ToString();
           qua.MakePixelPerfect();
         }
         else
         {
           qua.gameObject.SetActive(false);
         }
       }
     }

     private IEnumerator PlayEidolonMusic(int item)
     {
       yield return new WaitForSeconds(1);
       // For id 1002 the path is Audio/sound_eidolon/player1002Sound.
       string path = "Audio/sound_eidolon/player" + item + "Sound";
       AudioManager.GetInstance().PlayEidolonMusic(path, true, false, null);
     }

     /// <summary>
     /// Only the first item of the extra purchase reward is shown. With no buy reward or an empty
     /// item list, the whole buy info block is hidden.
     /// </summary>
     public void ShowBuyReward(SummonReward inRewards)
     {
       var buyReward = inRewards.GetBuyReward();
       if (buyReward == null || buyReward.GetItems().Count <= 0)
       {
         buyInfoObj.SetActive(false);
         return;
       }

       buyInfoObj.SetActive(true);

       KnapsackItem tmpItem = buyReward.GetItems()[0];

       ItemPriceConfig tmpPriceConfig = WarehouseManager.GetInstance().GetItemPriceConfig(tmpItem.GetItemType());
       // Quality 0 sets the label colour when the item type has no price config.
       int tmpQuality = 0;
       if (tmpPriceConfig != null)
       {
         tmpQuality = tmpPriceConfig.GetQuality();
       }

       buyClassLab.color = GlobalConfig.GetInstance().GetQualityColor(tmpQuality);

       buyClassLab.text = KnapsackManager.GetInstance().GetItemName(tmpItem.GetItemType());

       // An item with offset 5 reads x5.
       buyValLab.text = "x" + tmpItem.GetOffset().ToString();
     }

     private void SummonByEffect(SystemDelegate.VoidDelegate callBack, int id)
     {

       // The effect is created on the module's eidolon birth site, and the effect object then
       // becomes the eidolon controller's birth site, replacing the one set in Refresh.
       GameObject effectObj = SummonEffectFactory.GetInstance().CreateEidolonEffect(id, mSummonCtrl.moduleController.GetSummonEidolonSite());
       mEidolonCtrl.SetBirthSite(effectObj);

       mEidolonInfoPanel.SetActive(true);
       mBehavior.StartCoroutine(mEidolonCtrl.RefreshEidolonInfo(id, false));
       // callBack is added, not assigned, so the eidolon controller's WaitCallBack decides when
       // the next stage (bottom buttons or stone transform) begins.
       mEidolonCtrl.WaitCallBack += callBack;
       mEidolonCtrl.SetExitBtnActive(false);
     }

     /// <summary>
     /// Clears everything under the eidolon birth site, including the summon effect, and drops the
     /// eidolon controller reference.
     /// </summary>
     private void DestroyEidolonInfoPanel()
     {
       BJUtility.PurgeChildren(mSummonCtrl.moduleController.GetSummonEidolonSite(), false, false);
       mEidolonCtrl = null;
     }

     private void TransformStoneAnim()
     {
       mBehavior.StartCoroutine(PlayAnim());
     }

     IEnumerator PlayAnim()
     {
       // The factory returns the transform effect's duration. The wait keeps the birth site
       // contents in place until that effect has played.
       float timeNode = SummonEffectFactory.GetInstance().CreateTransformItemEffect(mBehavior.gameObject);
       yield return new WaitForSeconds(timeNode);
       BJUtility.PurgeChildren(mSummonCtrl.moduleController.GetSummonEidolonSite(), false, false);

       GetRewardItem();
     }

     private void GetRewardItem()
     {
       // Requires mInReward.normalRewards to hold at least one entry; only the first is shown.
       SummonRewardItemController rewardItem = SummonRewardItemController.Create(mItemObj, itemParent, mInReward.normalRewards[0]);
       rewardItem.PlaySingleSummonAnim();
       rewardItem.SetPos(mItemObj.transform.localPosition);
     }

     // 等待关闭界面
     IEnumerator WaitOnCloseEidolonPanel(float time)
     {
       yield return new WaitForSeconds(time);
       mEidolonInfoPanel.SetActive(false);
       EidolonManager.GetInstance().SetIsWaitLotTip(false);
     }

     /// <summary>
     /// Restores the summon screen (blur, animation, visibility), clears the eidolon site and
     /// refreshes the tips. It then releases this panel in the summon item controller, so the next
     /// single summon loads a new one, and ends the UI root.
     /// </summary>
     public void OnClosePanel(GameObject go)
     {
       mSummonCtrl.moduleController.OpenBlur(true);
       mSummonCtrl.moduleController.RecoveredAni();
       DestroyEidolonInfoPanel();
       mSummonCtrl.moduleController.ShowThis();

       // 刷新摄神界面的tips
       mSummonCtrl.moduleController.RefreshAllSummonTips();

       // 清除单抽界面
       mSummonCtrl.CleanSingleItem();
       mRoot.End();
     }

     public void OnReSummonOneTime(GameObject go)
     {
       mSummonCtrl.moduleController.OpenBlur(true);
       mSummonCtrl.moduleController.RecoveredAni();

       // 不能免费召唤，添加tip
       if (!mSummonCtrl.CanSummon(PumpCountType.onePump))
       {
         // Without enough resources the summon screen is simply shown again. Otherwise blur is
         // switched off and another single pump is started.
         mSummonCtrl.moduleController.ShowThis();
       }
       else
       {
         mSummonCtrl.moduleController.OpenBlur(false);
         mSummonCtrl.Pump(PumpCountType.onePump,true);
       }
       // Cleanup runs on both paths, after any new pump has been requested.
       DestroyEidolonInfoPanel();

       // 清除单抽界面
       mSummonCtrl.CleanSingleItem();

       mSummonCtrl.moduleController.RefreshAllSummonTips();

       mRoot.End();
     }

     /// <summary>
     /// WaitCallBack target for a new eidolon. It shows the bottom buttons and marks guide
     /// readiness, after the buttons' TweenPosition finishes when one is attached, or at once when
     /// none is.
     /// </summary>
     public void SetBottomBtn()
     {
       bottomBtn.SetActive(true);

       TweenPosition tweenPos = bottomBtn.GetComponent<TweenPosition>();

       if (tweenPos != null)
       {
         tweenPos.SetOnFinished(new EventDelegate.Callback(GoGuide));
       }
       else
       {
         GoGuide();
       }
     }

     public void GoGuide()
     {
       GuidePause.SetReady(mBehavior.gameObject, true);
     }
   }
}
