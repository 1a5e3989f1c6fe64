/*
 * Drives the results panel of a time-limited summon. The constructor looks up its widgets and
 * opens a 3D scene, and Create loads the panel and calls Refresh, which branches on whether one
 * reward or many came back. The single path shows an eidolon effect, a transform-to-stone
 * animation or a plain item. The multi path is a coroutine that stops on each eidolon, or on each
 * stone whose count matches its transform number, until the continue object is tapped and clears
 * mIsWaitEidolon. Retry and confirm hand the stored callback false or true; confirm also tears
 * down the 3D scene and ends the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
/*限时抽卡*/
namespace Base
{
    public class TimeLimitLotteryController
    {
        /// <summary>
        /// Source of every control, label and text pair fetched in the constructor, and the host on
        /// which all coroutines here run.
        /// </summary>
        protected LSharpBehavior mBehavior;
        /// <summary>
        /// Ended by OnClosePanel after the callback fires.
        /// </summary>
        protected UIComponent mRoot;
        public GameObject retryBtn, confirmBtn;
        public BJLanguageTextPair retryLab, confirmLab;
        public GameObject normalItemObj,btns;
        public GameObject eidolonObj, continueObj, ediolonInfoObj;
        public UILabel buyClassLab, buyValLab;
        public GameObject buyInfoObj;
        protected GameObject iconItemPrefab;
        public GameObject oneObjParent, tenObjParent;
        public UILabel summonContinueLabel;
        /// <summary>
        /// Filled from "buy_PR" and "buy_gain" and refreshed together through
        /// BJUtility.RefreshTextPair.
        /// </summary>
        public BJLanguageTextPair[] texts = new BJLanguageTextPair[2];
        /// <summary>
        /// Set and cleared only through HandContinueObj; while true, WaitLoadTenReward spins one
        /// frame at a time instead of moving to the next reward.
        /// </summary>
        protected bool mIsWaitEidolon = false;
        /// <summary>
        /// Fetched lazily in WaitLoadTenReward and set to null by DestroyEidolonInfoPanel, so the
        /// next reveal fetches it again.
        /// </summary>
        EidolonInfoController eidolonShowCtrl;
        /// <summary>
        /// Stone item built by GetRewardItem(item) after a transform animation; OnContinueSummon
        /// destroys it.
        /// </summary>
        public SummonRewardItemController mTempEidolonStone;
        /// <summary>
        /// Set only by WaitLoadOneReward; the parameterless GetRewardItem reads normalRewards[0]
        /// from it.
        /// </summary>
        protected SummonReward mInReward;

        Summon3DController m3DController;
        protected EidolonInfoController mEidolonCtrl;
        public TimeLimitLotteryController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            retryLab = mBehavior.GetTextPair("summon_retry_key");
            confirmLab = mBehavior.GetTextPair("summon_confirm_key");
            retryBtn = mBehavior.GetCtrl("summon_retry_btn");
            confirmBtn = mBehavior.GetCtrl("summon_confirm_btn");
            normalItemObj = mBehavior.GetCtrl("pre_reward_item_obj");
            btns = mBehavior.GetCtrl("summon_bottom_btns");

            eidolonObj = mBehavior.GetCtrl("eidolon_item_icon_obj");
            ediolonInfoObj = mBehavior.GetCtrl("eidolon_info_panel");
            summonContinueLabel = mBehavior.GetLabel("summon_continue_lab");

            // ediolonInfoObj must already be fetched here, since this controller is taken from
            // that object.
            mEidolonCtrl = BaseBehavior.GetControllerObj<EidolonInfoController>(ediolonInfoObj);

            retryLab.Refresh();
            confirmLab.Refresh();
            continueObj = mBehavior.GetCtrl("summon_continue");
            // Stays hidden until an eidolon reveal calls HandContinueObj(true).
            continueObj.SetActive(false);
            UIEventListener.Get(continueObj).onClick = OnContinueSummon;

            UIEventListener.Get(retryBtn).onClick = OnReSummonTenTime;
            UIEventListener.Get(confirmBtn).onClick = OnClosePanel;
            oneObjParent = mBehavior.GetCtrl("one_reward_obj");
            tenObjParent = mBehavior.GetCtrl("ten_reward_obj");
            texts[0] = mBehavior.GetTextPair("buy_PR");
            texts[1] = mBehavior.GetTextPair("buy_gain");
            buyClassLab = mBehavior.GetLabel("buy_class");
            buyValLab = mBehavior.GetLabel("buy_val");
            buyInfoObj = mBehavior.GetCtrl("buy_info");
            BJUtility.RefreshTextPair(texts);
            summonContinueLabel.text = LanguageManager.GetInstance().GetText("multi_summon_continue_lab");
            // Runs last, and Refresh needs the m3DController it creates for its birth site.
            Init3DScene();

        }
        /// <summary>
        /// Stored by Refresh; retry invokes it with false, close with true.
        /// </summary>
        protected SystemDelegate.BoolDelegate callback_;
        /// <summary>
        /// Loads the panel prefab, takes its controller and fills it at once, so the returned
        /// controller is already showing the rewards.
        /// </summary>
        public static TimeLimitLotteryController Create(SummonReward tmpSummonReward,JsonValue json,  SystemDelegate.BoolDelegate callback)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject("TimeLimitLotteryPanel");
            TimeLimitLotteryController ctrl = BaseBehavior.GetControllerObj<TimeLimitLotteryController>(go);
            ctrl.Refresh(tmpSummonReward, json, callback);

            return ctrl;
        }

        /// <summary>
        /// Creates the 3D summon scene with blur off and all mask panels disabled; OnClosePanel
        /// turns blur back on before destroying the scene.
        /// </summary>
        private void Init3DScene()
        {
            Debug.Log("init 3d scene ");
            m3DController = Summon3DController.Create();
            m3DController.Init();
            m3DController.OpenBlur(false);
            UIManager.GetInstance().EnableAllMaskPanel(false);
        }

        public void Refresh(SummonReward inRewards, JsonValue json, SystemDelegate.BoolDelegate callback)
        {
            callback_ = callback;
            btns.SetActive(false);
            // Removes models left at the birth site by an earlier summon before anything new is
            // spawned there.
            BJUtility.PurgeChildren(m3DController.GetBirthSite(), false, false);
            if (inRewards.isSingle == true)
            {
                BJUtility.PurgeChildren(oneObjParent.gameObject, false, false);
                WaitLoadOneReward(inRewards);
            }
            else
            {
                BJUtility.PurgeChildren(tenObjParent.gameObject, false, false);
                // The coroutine runs only up to its first yield, so ShowBuyReward below executes
                // at once and the items start appearing a frame later.
                mBehavior.StartCoroutine(WaitLoadTenReward(inRewards, json));
                ShowBuyReward(inRewards);

            }
        }

        /// <summary>
        /// 单抽后创建的rewardPanle
        /// </summary>
        /// <param name="inReward"></param>
        public void WaitLoadOneReward(SummonReward inReward)
        {
            ShowBuyReward(inReward);
            mInReward = inReward;
            mEidolonCtrl.SetBirthSite(m3DController.GetBirthSite());
            btns.SetActive(false);
            ediolonInfoObj.SetActive(false);
            // Three cases: a new eidolon, a duplicate eidolon that becomes a stone
            // (exitEidolinId), or no eidolon at all.
            if (inReward.hasEidolon)
            {
                // The voice starts one second after the effect, through PlayEidolonMusic's delay.
                mBehavior.StartCoroutine(PlayEidolonMusic(inReward.eidolonItems[0].GetEidolonID()));
                // SetBottomBtn is added to mEidolonCtrl.WaitCallBack, so the bottom buttons appear
                // only when that controller fires its wait callback.
                SummonByEffect(SetBottomBtn, inReward.eidolonItems[0].GetEidolonID());
                mEidolonCtrl.closeEidolonCallBack += DestroyEidolonInfoPanel;//销毁场景中神灵模型
                EidolonManager.GetInstance().SetIsWaitLotTip(false);
            }
            else if (inReward.exitEidolinId.Count > 0)
            {

                // The duplicate's wait callback is TransformStoneAnim, and the info panel is
                // hidden again three seconds later by WaitOnCloseEidolonPanel.
                SummonByEffect(TransformStoneAnim, inReward.exitEidolinId[0]);
                mBehavior.StartCoroutine(WaitOnCloseEidolonPanel(3));
            }
            else
            {
                SetBottomBtn();
                GetRewardItem();
                EidolonManager.GetInstance().SetIsWaitLotTip(false);
            }
        }

        /// <summary>
        /// Shows the rewards one by one, 0.2 seconds apart, in the order of normalRewards, hiding
        /// the grid while an eidolon or stone is on screen.
        /// </summary>
        private IEnumerator WaitLoadTenReward(SummonReward inRewards, JsonValue json)
        {
            // Yielding a plain value waits one frame.
            yield return 1;
            foreach (KnapsackItem item in inRewards.normalRewards)
            {
                KnapsackGroup group = KnapsackManager.GetInstance().GetGroupId(item.GetItemType());

                if (IsEidolon(item))
                {
                    mBehavior.StartCoroutine(PlayEidolonMusic(item.GetItemType()));
                    this.tenObjParent.SetActive(false);
                    if (this.eidolonShowCtrl == null)
                    {
                        this.eidolonShowCtrl = BaseBehavior.GetControllerObj<EidolonInfoController>(ediolonInfoObj);
                    }
                    buyInfoObj.SetActive(false);
                    yield return mBehavior.StartCoroutine(CreateEidolonPanel(item.GetItemType(), item));
                    HandContinueObj(true);
                    // Held here until OnContinueSummon clears the flag through
                    // HandContinueObj(false).
                    while (this.mIsWaitEidolon)
                    {
                        yield return 1;
                    }
                    ShowBuyReward(inRewards);
                    // An eidolon is added to the grid as an icon, and continue skips the normal
                    // item creation below for it.
                    GameObject itemGo = EidolonBaseItemController.Create(eidolonObj, tenObjParent, item.GetItemType());
                    EidolonBaseItemController eidolonItem = BaseBehavior.GetControllerObj<EidolonBaseItemController>(itemGo);
                    SummonEffectFactory.GetInstance().CreateMultiItemEffect(itemGo);
                    if (eidolonShowCtrl != null)
                    {
                        eidolonShowCtrl.ExitPanel(null);
                    }
                    tenObjParent.GetComponent<UIGrid>().Reposition();
                    continue;
                }

                // Each id in json is an eidolon id; an item matching that eidolon's stone id gets
                // the reveal only when its count equals the eidolon's transform number, otherwise
                // break drops it through to a normal grid item.
                if (json != null)
                    for (int i = 0; i < json.GetLength(); ++i)
                    {
                        // Example: for json id 70012, GetEidolonStoneId gives 7012.
                        if (item.GetItemType() == GetEidolonStoneId(json.Get(i).GetInt()))
                        {
                            this.tenObjParent.SetActive(false);
                            EidolonConfig config_ = EidolonManager.GetInstance().GetEidolonConfig(json.Get(i).GetInt());
                            int limitNum = config_.GetTransformatNum();
                            if (item.GetOffset() != limitNum)
                                break;
                            if (this.eidolonShowCtrl == null)
                            {
                                this.eidolonShowCtrl = BaseBehavior.GetControllerObj<EidolonInfoController>(ediolonInfoObj);
                            }
                            buyInfoObj.SetActive(false);
                            // Because the item is a stone, not an eidolon, CreateEidolonPanel also
                            // plays the transform animation and builds mTempEidolonStone.
                            yield return mBehavior.StartCoroutine(CreateEidolonPanel(json.Get(i).GetInt(), item));
                            HandContinueObj(true);
                            while (this.mIsWaitEidolon)
                            {
                                yield return 1;
                            }
                            ShowBuyReward(inRewards);
                            if (eidolonShowCtrl != null)
                            {
                                eidolonShowCtrl.ExitPanel(null);
                            }
                            break;
                        }
                    }
                this.tenObjParent.SetActive(true);
                // Normal items, and matched stones after their reveal, both land here as a grid
                // item with the multi effect.
                SummonRewardItemController.Create(normalItemObj, tenObjParent, item).PlayMultiEffect();
                tenObjParent.GetComponent<UIGrid>().Reposition();
                ediolonInfoObj.SetActive(false);
                yield return new WaitForSeconds(0.2f);
            }
            // The buttons appear only after every reward has been placed.
            btns.SetActive(true);
            tenObjParent.SetActive(true);
            tenObjParent.GetComponent<UIGrid>().Reposition();
            yield return new WaitForSeconds(0.2f);
            EidolonManager.GetInstance().SetIsWaitLotTip(false);

        }
        /// <summary>
        /// Spawns the eidolon effect at the birth site, shows the info panel with the exit button
        /// hidden, and registers callBack to run when mEidolonCtrl fires WaitCallBack.
        /// </summary>
        private void SummonByEffect(SystemDelegate.VoidDelegate callBack, int id)
        {
           GameObject go = SummonEffectFactory.GetInstance().CreateEidolonEffect(id, m3DController.GetBirthSite());

            mEidolonCtrl.SetBirthSite(go);
            this.ediolonInfoObj.SetActive(true);
            mBehavior.StartCoroutine(mEidolonCtrl.RefreshEidolonInfo(id,false));
            mEidolonCtrl.WaitCallBack += callBack;

            mEidolonCtrl.SetExitBtnActive(false);
        }


        /// <summary>
        /// Only the first item of the buy reward is shown; with no reward or no items the block is
        /// hidden.
        /// </summary>
        public void ShowBuyReward(SummonReward inRewards)
        {
            RewardInfo buyInfo = inRewards.GetBuyReward();
            if (buyInfo == null || buyInfo.GetItems().Count <= 0)
            {
                buyInfoObj.SetActive(false);
                return;
            }

            buyInfoObj.SetActive(true);
            KnapsackItem item = buyInfo.GetItems()[0];
            ItemPriceConfig priceConfig = WarehouseManager.GetInstance().GetItemPriceConfig(item.GetItemType());
            // Stays 0 when the item has no price config, so the label takes the color of quality
            // 0.
            int quality = 0;
            if (priceConfig != null)
            {
                quality = priceConfig.GetQuality();
            }
            buyClassLab.color = GlobalConfig.GetInstance().GetQualityColor(quality);
            buyClassLab.text = KnapsackManager.GetInstance().GetItemName(item.GetItemType());
            // Example: a count of 5 shows "x5".
            buyValLab.text = "x" + item.GetOffset();
        }
        private bool IsEidolon(KnapsackItem item)
        {
            // Item types 70000 to 70999, both ends included, count as eidolons.
            return item.GetItemType() >= 70000 && item.GetItemType() <= 70999;
        }

        IEnumerator PlayEidolonMusic(int item)
        {
            yield return new WaitForSeconds(1f);
            // Example: id 70012 gives "Audio/sound_eidolon/player70012Sound".
            string path = "Audio/sound_eidolon/player" + item + "Sound";
            AudioManager.GetInstance().PlayEidolonMusic(path, true, false, null);
        }

        /// <summary>
        /// Shows the continue object, enables its collider, and sets the wait flag, all from the
        /// same value.
        /// </summary>
        private void HandContinueObj(bool val)
        {
            continueObj.SetActive(val);
            continueObj.GetComponent<BoxCollider>().enabled = (val);
            mIsWaitEidolon = val;
        }

        /// <summary>
        /// Works on its own local controller variable, not the field, waits three seconds for the
        /// effect, then shows the info panel.
        /// </summary>
        IEnumerator CreateEidolonPanel(int id, KnapsackItem item)
        {
           GameObject eidolonSite = SummonEffectFactory.GetInstance().CreateEidolonEffect(id, m3DController.GetBirthSite());
            EidolonInfoController eidolonShowCtrl = BaseBehavior.GetControllerObj<EidolonInfoController>(ediolonInfoObj);
            eidolonShowCtrl.closeEidolonCallBack += DestroyEidolonInfoPanel;//销毁场景中神灵模型
            eidolonShowCtrl.SetBirthSite(eidolonSite);//设置ModelController

            eidolonShowCtrl.RefreshSummonEidolon(id);
            yield return new WaitForSeconds(3);
            this.ediolonInfoObj.SetActive(true);
            if (!IsEidolon(item))
            {
                // For a stone, the reveal waits for the transform animation, which ends with the
                // stone item created.
                yield return PlayAnim(item);
            }
        }

        /// <summary>
        /// Waits as long as the factory reports for the transform effect, clears the birth site,
        /// then creates the stone for this item.
        /// </summary>
        private IEnumerator PlayAnim(KnapsackItem item)
        {
            float timeNode = SummonEffectFactory.GetInstance().CreateTransformItemEffect(mBehavior.gameObject);
            yield return new WaitForSeconds(timeNode);
            BJUtility.PurgeChildren(m3DController.GetBirthSite(), false, false);
            GetRewardItem(item);
        }
        private IEnumerator PlayAnim()
        {
            float timeNode = SummonEffectFactory.GetInstance().CreateTransformItemEffect(mBehavior.gameObject);
            yield return new WaitForSeconds(timeNode);
            BJUtility.PurgeChildren(m3DController.GetBirthSite(), false, false);
            GetRewardItem();
        }
        private void GetRewardItem(KnapsackItem item)
        {
            // Parented to the panel root rather than the grid, so it stays outside the ten-item
            // layout.
            mTempEidolonStone = SummonRewardItemController.Create(normalItemObj, mBehavior.gameObject, item);
            mTempEidolonStone.PlaySingleSummonAnim();
        }

        private void GetRewardItem()
        {
            SummonRewardItemController tmpItem = SummonRewardItemController.Create(normalItemObj, oneObjParent, mInReward.normalRewards[0]);
            tmpItem.PlaySingleSummonAnim();
            // Placed where the template item sits.
            tmpItem.SetPos(normalItemObj.transform.localPosition);
        }
        /// <summary>
        /// Hides the info panel and clears the lottery tip wait after the given seconds.
        /// </summary>
        IEnumerator WaitOnCloseEidolonPanel(float time)
        {
            yield return new WaitForSeconds(time);
            ediolonInfoObj.SetActive(false);
            EidolonManager.GetInstance().SetIsWaitLotTip(false);
        }
        /// <summary>
        /// Clears the 3D models and drops the cached controller.
        /// </summary>
        private void DestroyEidolonInfoPanel()
        {
            BJUtility.PurgeChildren(m3DController.GetBirthSite(), false, false);
            eidolonShowCtrl = null;
        }

        /// <summary>
        /// Keeps the last three digits and divides the rest by ten. Example: 70012 gives i = 12, id
        /// = 70000, then 7000, returning 7012.
        /// </summary>
        int GetEidolonStoneId(int id)
        {
            int i = id % 1000;
            id -= i;
            id /= 10;
            return id + i;
        }
        /// <summary>
        /// Starts the stone animation and shows the buttons at once, without waiting for the
        /// animation.
        /// </summary>
        void TransformStoneAnim()
        {
            mBehavior.StartCoroutine(PlayAnim());
            this.SetBottomBtn();
        }
        public void SetBottomBtn()
        {
            btns.SetActive(true);
        }
        /// <summary>
        /// Removes any stone shown after a reveal, hides the info panel and releases the wait in
        /// WaitLoadTenReward.
        /// </summary>
        void OnContinueSummon(GameObject go)
        {
            if (mTempEidolonStone != null)
            {
                mTempEidolonStone.DestroyMe();
            }
            this.ediolonInfoObj.SetActive(false);
            HandContinueObj(false);
        }


        /// <summary>
        /// Passes false to signal a repeat summon.
        /// </summary>
        void OnReSummonTenTime(GameObject go)
        {
            if (callback_ != null)
                callback_(false);
        }
        /// <summary>
        /// Restores blur and clears models before destroying the scene, then tells the caller the
        /// panel closed and ends it.
        /// </summary>
        void OnClosePanel(GameObject go)
        {
           
            m3DController.OpenBlur(true);
            DestroyEidolonInfoPanel();
            Destory3DSummon();
            if (callback_ != null)
                callback_(true);
            mRoot.End();
        }

        /// <summary>
        /// Skips teardown when no 3D controller exists.
        /// </summary>
        void Destory3DSummon()
        {
            if (m3DController != null)
                m3DController.DestoryMe();
        }
    }
}
