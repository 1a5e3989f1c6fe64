/*
 * Drives the panel that advances one rune to its next step, for either a companion (eidolon) or
 * the hero, chosen by the owning EidolonRunController's isHero flag. Init loads the current step
 * config under the rune id and the next step under id + 1, then ShowInfo fills the level
 * requirement, coin cost, icons, attribute rows and material rows. OnProduce checks materials,
 * coins, owner level and rune level, locks the button and sends the advance request.
 * ProduceSuccess moves mRuneId one step forward and replays a short effect before refreshing.
 * NextLoad cycles through the owner's runes that still have a next step, and SetBtnState recolours
 * the advance button whenever the tip event or OnResume fires.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Base
{
    /// <summary>
    /// Holds no MonoBehaviour state of its own: every widget is looked up through the
    /// LSharpBehavior passed to the constructor, so InitStart must run before Init or any display
    /// method.
    /// </summary>
    public class EidolonRuneAdvancePanelController
    {
        public GameObject produceBtn;           // 神格符文进阶
        public BJLanguageTextPair produceLab;
        public BJLanguageTextPair costLabel;

        public UISprite curRuneStepIcon;        // 当前符文图标
        public UISprite nextRuneStepIcon;       // 下一级符文图标

        public UILabel costNum_;                // 需要的金币数量

        public GameObject matParent;
        public GameObject preMat;
        public GameObject matMidObj;

        public GameObject exitBtn_;
        public GameObject discountValSite_;
        public GameObject discountCornerSite_;

        private const int MAT_CLASS = 5;
        private KnapsackItem curItem_;
        private UILabel costItemTitle;
        private UILabel windowName;
        private UILabel currentName;
        private UILabel nextName;
        private UILabel levelLimitText;
        private UILabel levelLimitVal;

        private GameObject propItem;            // 属性
        private GameObject curItemParent;       // 当前属性父节点
        private GameObject nextItemParent;      // 下一级属性父节点
        private GameObject exitBg;              // 关闭背景
        private GameObject exitBtn;             // 关闭按钮
        private UISprite btnSprite;
        private GameObject effectObj;

        private HeroInfo mOldHeroInfo = null;
        private EidolonInfo mOldEidolonInfo = null;
        private LSharpBehavior mBehavior;
        private int mRuneId = 0;
        /// <summary>
        /// Source of the owner identity (isHero, eidolon id, info objects) and the rune list that
        /// is refreshed after a successful advance; set by Init and read by nearly every method, so
        /// nothing but InitStart may run before Init.
        /// </summary>
        EidolonRunController mRuneController = null;

        /// <summary>
        /// Created lazily on the first ShowRuneAndAdvanced and reused on later refreshes and when
        /// NextLoad switches runes.
        /// </summary>
        RuneChipControl curControl = null;
        RuneChipControl NextControl = null;
        /// <summary>
        /// Recomputed by ShowRuneMats and SetCanProduce; false when any listed material is short or
        /// the discounted coin cost exceeds the player's coins.
        /// </summary>
        private bool mIsCanProduce = true;      // 材料是否足够
        /// <summary>
        /// Config of the step the rune advances to, keyed by mRuneId + 1; null means the rune is
        /// already at its last step.
        /// </summary>
        private EidolonRuneStepConfig mConfig;
        /// <summary>
        /// Config of the rune's current step, keyed by mRuneId itself.
        /// </summary>
        private EidolonRuneStepConfig mNowConfig;

        /// <summary>
        /// Attribute values of the current and next step, paired by position so the next-step rows
        /// can show the increase; each has room for two attributes.
        /// </summary>
        int[] curPropNum = new int[2];
        int[] nextPropNum = new int[2];

        List<EidolonRuneAdvanceMatController> advanceMatList_ = new List<EidolonRuneAdvanceMatController>(); // 需要的材料列表
        
        private UIComponent mRoot;
        private GameObject mLockSrcObj;
        private GameObject mBtnLeft;
        private GameObject mBtnRight;
        /// <summary>
        /// Debounce flag for the left and right buttons: cleared on a click and set again by
        /// UpdateBtn half a second later.
        /// </summary>
        private bool mClickNextLoad = true;
        /// <summary>
        /// Rebuilt on every NextLoad click; holds only the owner's rune ids whose id + 1 has a step
        /// config, so every entry can still be advanced.
        /// </summary>
        private List<int> mRuneIdList = new List<int>();
          
        /// <summary>
        /// Reddish tint used on the level-limit value and, with the same numbers written inline, on
        /// the coin cost when a requirement is not met.
        /// </summary>
        private Color notEnoughColor = new Color(1.0f,0.4745098f,0.40392157f,1.0f);
        private Color enoughColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);  
        public EidolonRuneAdvancePanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitStart();
        }
        private void InitStart()
        {
            mRoot = mBehavior.GetComponent<UIComponent>();
            costItemTitle = mBehavior.GetLabel("eidolon_rune_advance_title");
            windowName = mBehavior.GetLabel("eidolon_advance_title_text");
            exitBtn_ = mBehavior.GetCtrl("eidolon_rune_advance_exit_btn");
            mLockSrcObj = mBehavior.GetCtrl("rune_advance_lock_bg");
            produceBtn = mBehavior.GetCtrl("eidolon_rune_advance_produce_btn");
            levelLimitText = mBehavior.GetLabel("eidolon_rune_advance_need_level_label");
            levelLimitVal = mBehavior.GetLabel("eidolon_rune_level_limit_label");
            produceLab = mBehavior.GetTextPair("eidolon_rune_advance_produce_label");
            curRuneStepIcon = mBehavior.GetSprite("eidolon_rune_advance_cur_runestep_icon_sprite");
            nextRuneStepIcon = mBehavior.GetSprite("eidolon_rune_advance_next_runestep_icon_sprite");
            btnSprite = mBehavior.GetSprite("EidolonRuneAdvance_ProduceBg_Sprite");
            // The click handler runs OnProduce, which repeats all eligibility checks itself, so
            // the grey look set by SetBtnState does not by itself stop a request.
            UIEventListener.Get(produceBtn).onClick = OnProduce;
            effectObj = mBehavior.GetCtrl("EidolonRuneAdvance_effect");

            preMat = mBehavior.GetCtrl("eidolon_rune_advance_mat_obj");
            matParent = mBehavior.GetCtrl("eidolon_rune_mat_grid");
            costLabel = mBehavior.GetTextPair("eidolon_rune_cost_label");
            costNum_ = mBehavior.GetLabel("eidolon_rune_coin_cost_label");
            currentName = mBehavior.GetLabel("current_item_name_label");
            nextName = mBehavior.GetLabel("next_item_name_label");
            propItem = mBehavior.GetCtrl("current_item_prop_obj");
            curItemParent = mBehavior.GetCtrl("prop_current_parent");
            nextItemParent = mBehavior.GetCtrl("prop_next_parent");
            exitBg = mBehavior.GetCtrl("rune_advance_exit_bg");
            exitBtn = mBehavior.GetCtrl("eidolon_rune_advance_exit_btn");
            discountValSite_ = mBehavior.GetCtrl("eidolon_rune_discountval_site");
            discountCornerSite_ = mBehavior.GetCtrl("eidolon_rune_discountcorner_site");
            mBtnLeft = mBehavior.GetCtrl("btn_left");
            mBtnRight = mBehavior.GetCtrl("btn_right");
            windowName.text = LanguageManager.GetInstance().GetText("rune_title_lab");      // 标题
            costItemTitle.text = LanguageManager.GetInstance().GetText("rune_cost_title");   // 消耗
            UIEventListener.Get(exitBg).onClick = ExitPanel;
            UIEventListener.Get(exitBtn).onClick = ExitPanel;
            UIEventListener.Get(mBtnLeft).onClick = NextLoad;
            UIEventListener.Get(mBtnRight).onClick = NextLoad;

            // Registered here and removed in OnDestroy; the handler compares the broadcast id with
            // the current owner, so events for other owners are ignored.
            EventNotificationCenter.GetInstance().AddListener<int>("eidolon_tip_change", SetBtnState);
            mRoot.AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());
            
        }

        /// <summary>
        /// Re-evaluates the button colour when the panel regains focus. For the hero the hero's
        /// character id is passed, and SetBtnState only acts when that id equals the controller's
        /// eidolon id.
        /// </summary>
        private void OnResume(GameObject go)
        {
            if (mRuneController.isHero)
            {
                SetBtnState(HeroManager.GetInstance().GetHeroInfo().GetCharactorId());
            }
            else
            {
                SetBtnState(mRuneController.GetEidolonId());
            } 
        }

        /// <summary>
        /// Ends the panel without the broadcast that OnClose sends; OnDestroy sends that broadcast.
        /// </summary>
        private void ExitPanel(GameObject go) {
            mRoot.End();
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int>("eidolon_tip_change", SetBtnState);
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_click_created_prefab");
        }

        /// <summary>
        /// Switches the panel to the previous or next advanceable rune of the same owner, wrapping
        /// at both ends. Example: with three kept runes and the current one at index 0, the left
        /// button gives -1, which wraps to 2; the right button from index 2 gives 3, which wraps to
        /// 0.
        /// </summary>
        private void NextLoad(GameObject go) {
            if (mClickNextLoad) {
                mClickNextLoad = false;
                mRuneIdList.Clear();
                Dictionary<int, EidolonRuneInfo> riDict = new Dictionary<int, EidolonRuneInfo>();

                if (!mRuneController.isHero) {
                    EidolonInfo epInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mRuneController.GetEidolonId());
                    riDict = epInfo.GetRuneInfo();
                } else {
                    HeroInfo epInfo = HeroManager.GetInstance().GetHeroInfo();
                    riDict = epInfo.GetRuneInfo();
                }

                int idx = 0;
                int nowIdx = 0;
                // nowIdx takes the count of kept runes seen before the current rune, so it is the
                // position the current rune has, or would have, in mRuneIdList.
                foreach (int runeId in riDict.Keys) {
                    if (runeId == mRuneId) {
                        nowIdx = idx;
                    }
                    // A rune whose next id has no step config is at its maximum step and is left
                    // out of the cycle.
                    if (EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(runeId + 1) == null) {
                        continue;
                    }
                    mRuneIdList.Add(runeId);
                    idx++;
                }

                if (go == mBtnLeft) {
                    nowIdx--;
                    if (nowIdx < 0) {
                        nowIdx = mRuneIdList.Count - 1;
                    }
                } else if (go == mBtnRight) {
                    nowIdx++;
                    if (nowIdx > mRuneIdList.Count - 1) {
                        nowIdx = 0;
                    }
                }

                int id = mRuneIdList[nowIdx];
                Init(id, mRuneController);
                // Re-enables the arrows only after half a second, so rapid clicks cannot rebuild
                // the panel several times over.
                mBehavior.StartCoroutine(UpdateBtn());
            }
            
        }
        private IEnumerator UpdateBtn() {
            yield return new WaitForSeconds(0.5f);
            mClickNextLoad = true;
        }

        /// <summary>
        /// Instantiates the panel prefab under the shared panel parent, gets the controller bound
        /// to it and fills it for the given rune.
        /// </summary>
        public static EidolonRuneAdvancePanelController Create(int runeId, EidolonRunController runController)
        {
            // 常规方式
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject("EidolonRuneAdvance_Panel");
            FindObjBJUtility.SetObjParent(obj, FindObjBJUtility.panelParent);

            EidolonRuneAdvancePanelController epcrPanel = BaseBehavior.GetControllerObj<EidolonRuneAdvancePanelController>(obj);
            epcrPanel.Init(runeId, runController);

            return epcrPanel;
        }

        // 初始化面板相关
        public void Init(int runeId,EidolonRunController runController)
        {
            mRuneId = runeId;
            mRuneController = runController;
            int nowRuneLv;               // 当前符文等级
            
            if (runController.isHero)
            {
                nowRuneLv = HeroManager.GetInstance().GetHeroInfo().GetRuneLv();
            }
            else
            {
                nowRuneLv = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(runController.GetEidolonId()).GetRuneLv();
            }
            
            int nowCanAdvanceKey = mRuneId;           // 当前已经点击的可升阶的符文ID
            int nowRuneStep = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(nowCanAdvanceKey).GetStep();
            RuneItemInfo itemInfo = EidolonManager.GetInstance().GetRuneItemInfoByRuneId(nowCanAdvanceKey);
            mConfig = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(nowCanAdvanceKey + 1);        //下一个等级符文的配置
            BJDebug.Log("  runeId:" + nowCanAdvanceKey + "   configId:" + mConfig.GetId());
            mNowConfig = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(nowCanAdvanceKey);
            ShowInfo();
            SetBtnState(mRuneController.GetEidolonId()); 
        }
        // 刷新显示界面
        private void ShowInfo()
        {
            produceBtn.GetComponent<BoxCollider>().enabled = true;
            mLockSrcObj.SetActive(false);
            ShowRuneAndAdvanced();
            ShowRuneMats();
            
            produceLab.Refresh(); // 刷新合成文字
            costLabel.Refresh();  // 刷新消耗文字
        }

        int GetRuneStep(int key)
        {
            return EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(key).GetStep();
        }

        // 显示符文显示
        private void ShowRuneAndAdvanced()
        {
            EidolonRuneStepConfig nowConfig = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(mRuneId);
            if (mConfig == null || mBehavior.gameObject == null)
            {
                return;
            }
            levelLimitText.text = LanguageManager.GetInstance().GetText("eidolon_rune_advance_need_level_label");
            levelLimitVal.text = mConfig.GetLevel().ToString();
            //// 修改限制等级字段
            if (!mRuneController.isHero)
            {
                // If the owner's level is below the next step's level, the value is shown in red.
                // Otherwise RuneLvEnoughCanUp is asked, and on failure the label switches to the
                // step requirement, with the required value returned through lv.
                if (mConfig.GetLevel() > mRuneController.GetEidolonInfo().GetLevel())
                {
                    levelLimitVal.color = notEnoughColor;
                }
                else 
                {   
                    int lv = 0;
                    if (!mNowConfig.RuneLvEnoughCanUp(mRuneController.GetEidolonId(), out lv)) {
                        levelLimitText.text = LanguageManager.GetInstance().GetText("eidolon_rune_advance_need_step_label");
                        levelLimitVal.text = string.Format(LanguageManager.GetInstance().GetText("strengthenMasterlevel"), lv);
                        levelLimitVal.color = notEnoughColor;
                    } else {
                        levelLimitVal.color = enoughColor;
                    }
                }
            }
            else 
            {
                if (mConfig.GetLevel() > mRuneController.mHeroInfo.GetLevel())
                {
                    levelLimitVal.color = notEnoughColor;
                }
                else
                {
                    int lv;
                    if (!mNowConfig.RuneLvEnoughCanUp(mRuneController.GetEidolonId(), out lv))
                    {
                        levelLimitText.text = LanguageManager.GetInstance().GetText("eidolon_rune_advance_need_step_label");
                        levelLimitVal.text = string.Format(LanguageManager.GetInstance().GetText("strengthenMasterlevel"), lv);
                        levelLimitVal.color = notEnoughColor;
                    }
                    else
                    {
                        levelLimitVal.color = enoughColor;
                    }
                }
            }

            // Coin sufficiency is judged on the discounted cost, while the label below prints the
            // undiscounted costCoin; the discount widgets at discount id 1012 show the reduced
            // value next to it.
            if (!KnapsackManager.GetInstance().IsCoinEnough(GetCostCoin(true)))                // 金币是否足够      
            {
                costNum_.color = new Color(1.0f, 0.4745098f, 0.40392157f, 1.0f);
            }
            else
            {
                 costNum_.color = new Color(1.0f, 1.0f, 1.0f , 1.0f);
            }
           
            currentName.text = LanguageManager.GetInstance().GetText(nowConfig.GetName());
            costNum_.text = mConfig.costCoin.ToString();

            DisCountActivityFactory.GetInstance().CreateDiscountOnlyVal(discountValSite_, 1012, costNum_.width, mConfig.costCoin);
            DisCountActivityFactory.GetInstance().CreateCornerValMark(discountCornerSite_, 1012);

            // Both chip controls are created once per panel and only refreshed afterwards, so
            // switching runes does not stack new chips on the icons.
            if (curControl == null)
            {
                curControl = RuneChipControl.Create(curRuneStepIcon.gameObject, null);
            }
            
            RuneItemInfo itemInfo = EidolonManager.GetInstance().GetRuneItemInfoByRuneId(mNowConfig.GetId());

            curControl.RefreshRune(curRuneStepIcon.depth, itemInfo, true);
            if (NextControl == null)
            {
                NextControl = RuneChipControl.Create(nextRuneStepIcon.gameObject, null);
            }
            RuneItemInfo nextItemInfo = EidolonManager.GetInstance().GetRuneItemInfoByRuneId(mNowConfig.GetId() + 1);
            // The next-step icon and name change only when a rune item exists for the next id;
            // otherwise the previous contents stay.
            if (nextItemInfo != null)
            {
                NextControl.RefreshRune(nextRuneStepIcon.depth, nextItemInfo, true);
                nextName.text = LanguageManager.GetInstance().GetText(mConfig.GetName());
            }
            
            // The current list must be built before the next list: the next rows read curPropNum
            // to show how much each attribute rises.
            CreatePropItem(nowConfig.GetStrengthenInfo(), curItemParent, true);
            CreatePropItem(mConfig.GetStrengthenInfo(), nextItemParent, false);
        }

        /// <summary>
        /// Clears the parent grid and adds one row per attribute. For the current list the values
        /// are stored in curPropNum. For the next list they go into nextPropNum, and each row also
        /// gets the difference from the current value at the same position. Example: current 100
        /// and next 150 give "50". Because both arrays have length 2, the map may hold at most two
        /// entries.
        /// </summary>
        private void CreatePropItem(Dictionary<string, int> map, GameObject parentObj, bool isCur)
        {
            BJUtility.ClearChild(parentObj);

            int ys = 0;
            foreach (var v in map)
            {
                if (isCur)
                {
                    curPropNum[ys] = v.Value;
                }
                else 
                {
                    nextPropNum[ys] = v.Value;
                }
                // Formats the raw value through BattleExtraProp.JudgeRate for the attribute key
                // before display; the difference passed for next rows is the raw integer
                // difference.
                string num = BattleExtraProp.JudgeRate(v.Value.ToString(), v.Key);

                if (isCur)
                {
                    EidolonRunAdvancePropController.Create(parentObj, propItem, v.Key, num, isCur, string.Empty);
                }
                else {
                    EidolonRunAdvancePropController.Create(parentObj, propItem, v.Key, num, isCur, (nextPropNum[ys]-curPropNum[ys]).ToString());
                }
                
                ys++;
            }
            parentObj.GetComponent<UIGrid>().repositionNow = true;
        }

        // 显示符文升星所需的金币和材料
        private void ShowRuneMats()
        {
            if (advanceMatList_.Count > 0)
            {
                advanceMatList_.Clear();
            }
            List<KnapsackItem> itemListInfo = mConfig.GetRunCostInfo(); // 这个物品的获得信息
            BJDebug.Log(" mconfigid:" + mConfig.GetId() +"  cost:" +mConfig.GetRunCostInfo()[0].GetOffset());
            BJUtility.PurgeChildren(matParent, false, false);
            mIsCanProduce = true;
            for (int i = 0; i < itemListInfo.Count; i++)
            {
                if (itemListInfo[i].GetItemType() == 1001)
                {
                    continue;
                }
                // Each row receives this panel, which is how SetCanProduce can later be asked to
                // update eligibility for that row.
                EidolonRuneAdvanceMatController matItem = EidolonRuneAdvanceMatController.Create(preMat, matParent, itemListInfo[i], this);
                advanceMatList_.Add(matItem);

                if (!matItem.GetIsEnoughMat() || GetCostCoin(true) > KnapsackManager.GetInstance().GetCoin())
                {
                    mIsCanProduce = false;
                }
            }
            matParent.GetComponent<UIGrid>().repositionNow = true;
        }

        /// <summary>
        /// Cost of the next step; the discounted form applies discount id 1012 through
        /// DisCountActivityFactory to mConfig.costCoin.
        /// </summary>
        private int GetCostCoin(bool isDiscounted) {
            if (isDiscounted) {
                return DisCountActivityFactory.CalculateDiscountVal(1012, mConfig.costCoin);
            }
            return mConfig.costCoin;
        }

        // 是否可以升阶符文
        public void SetCanProduce(EidolonRuneAdvanceMatController item)
        {
            if (!advanceMatList_.Contains(item))
            {
                return;
            }
            mIsCanProduce = true;
            for (int i = 0; i < advanceMatList_.Count; ++i)
            {
                if (mConfig == null) {
                    mIsCanProduce = false;
                    break;
                }
                if (advanceMatList_[i] == item)
                {
                    advanceMatList_[i].SetIsEnoughMat(true);
                }
                if (!advanceMatList_[i].GetIsEnoughMat() || GetCostCoin(true) > KnapsackManager.GetInstance().GetCoin())
                {
                    mIsCanProduce = false;
                }
            }
        }

        /// <summary>
        /// Keeps the owner's info from before the request so ProduceSuccess can broadcast old and
        /// new battle attributes side by side.
        /// </summary>
        private void GetOldInfo()
        {
            if (mRuneController.isHero)
            {
                mOldHeroInfo = HeroManager.GetInstance().GetHeroInfo();
            }
            else 
            {
                mOldEidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mRuneController.GetEidolonId());
            }

        }

        // 符文升阶
        public void OnProduce(GameObject go)
        {
            GetOldInfo();

            if (!mIsCanProduce)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("coin_or_goods_not_enough_tip"), true);
                return;
            }
            if (!mRuneController.isHero) {
                if (mRuneController.GetEidolonInfo().GetLevel() < mConfig.GetLevel())
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("eidolon_rune_advance_level_limit"), true);
                    return;
                }
                if (mRuneController.GetEidolonInfo().GetRuneLv() < mRuneController.GetEidolonInfo().GetRuneInfoByRuneId(mRuneId).GetRuneLv()) {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("rune_has_no_yet_promotion"), true);
                    return;
                }
            } else {
                if (mRuneController.mHeroInfo.GetLevel() < mConfig.GetLevel())
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("eidolon_rune_advance_level_limit"), true);
                    return;
                }
                if (HeroManager.GetInstance().GetHeroInfo().GetRuneLv() < HeroManager.GetInstance().GetHeroInfo().GetRuneInfoByRuneId(mRuneId).GetRuneLv()) {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("rune_has_no_yet_promotion"), true);
                    return;
                }
            }

            
            int lv = 0;
            if (!mNowConfig.RuneLvEnoughCanUp(mRuneController.GetEidolonId(),out lv)) {
                BasicWidgetFactory.GetInstance().CreateWeakTip(string.Format(LanguageManager.GetInstance().GetText("eidolon_rune_step_limit"),lv), true);
                return;
            }


            // Disabling the collider and showing the lock overlay blocks repeat clicks until
            // ProduceFail, or the ShowInfo call at the end of the success effect, undoes both.
            produceBtn.GetComponent<BoxCollider>().enabled = false;
            mLockSrcObj.SetActive(true);
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_EIDOLON_ADVANCERUNE, ProduceSuccess,ProduceFail);
            command.AddField("eidolonId", mRuneController.GetEidolonId());
            command.AddField("runeId", mRuneId);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Applies the server reply: it updates currency, rebuilds the owner's info from the reply
        /// and broadcasts the attribute change. The hero branch hands RefreshEidolonInfo an empty
        /// EidolonInfo, since hero data lives in HeroManager.
        /// </summary>
        private void ProduceSuccess(JsonValue jsonData)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("advance_rune_success_tip"), false);
            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/runeeffect");
            RewardManager.GetInstance().ProcessCurrency(jsonData, false, false);
            if (!mRuneController.isHero)
            {
                EidolonInfo eidolonInfo = new EidolonInfo();
                eidolonInfo.Init(jsonData.Get("eidolon"));
                EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", mOldEidolonInfo.GetBattleProp().GetPropJson(), eidolonInfo.GetBattleProp().GetPropJson());
                EidolonManager.GetInstance().AddEidolonInfo(eidolonInfo);
                EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel", eidolonInfo.GetEidolonID());
                mRuneController.RefreshEidolonInfo(eidolonInfo);
            }
            else 
            {
                HeroInfo heroInfo = new HeroInfo(jsonData);
                EventNotificationCenter.GetInstance().Broadcast<JsonValue,JsonValue>("refresh_hero_prop", mOldHeroInfo.GetBattleJson(), heroInfo.GetBattleJson());
                HeroManager.GetInstance().HeroInfoPropChange(heroInfo);
                EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel", heroInfo.GetCharactorId());
                mRuneController.RefreshEidolonInfo(new EidolonInfo());
            }
            mRuneController.RefreshRuneList();
            // Steps the panel forward by one. Example: after advancing 3005, mNowConfig becomes
            // 3006 and mConfig 3007; if 3007 has no config, the max-step tip shows and the panel
            // closes, with the button still locked.
            mRuneId = mRuneId + 1;
            mConfig = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(mRuneId + 1);
            mNowConfig = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(mRuneId);
            if (mConfig == null) {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("eidolon_rune_advance_max_label"), true);
                OnClose(null);
                return;
            }
            mBehavior.StartCoroutine(WaitTime(jsonData));
            SetBtnState(mRuneController.GetEidolonId());
        }

        /// <summary>
        /// Unlocks the button and asks the socket layer to sync basic data again, so local state
        /// matches the server after the rejected request.
        /// </summary>
        private void ProduceFail(JsonValue jsonData)
        {
            produceBtn.GetComponent<BoxCollider>().enabled = true;
            mLockSrcObj.SetActive(false);
            SocketManager.GetInstance().SyncBasicData(null);
        }

        // 在符文图标播放一个动效
        private IEnumerator WaitTime(JsonValue jsonData)
        {
            GameObject effect = NGUITools.AddChild(mBehavior.gameObject, effectObj);
            for (int i = 0; i < advanceMatList_.Count; i++)
            {
                advanceMatList_[i].ShowItemEffect(curRuneStepIcon.gameObject);
            }
            effect.SetActive(true);
            if (effect != null)
            {
                yield return new WaitForSeconds(2.0f);
                GameObject.Destroy(effect);
            }
            ShowInfo();
        }

        public void Refresh() {
            mRuneController.RefreshRuneList();
        }

        // 关闭面板
        private void OnClose(GameObject go)
        {
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_click_created_prefab");
            mRoot.End();
        }

        /// <summary>
        /// Colours the advance button yellow when the rune can be advanced and grey otherwise, but
        /// only when id matches the current owner. With no tip handler, only the hero is handled,
        /// through HeroDataManager; any other owner keeps its colours. lvOverHero is set when the
        /// owner's rune level is below the rune's own level, and it forces grey.
        /// </summary>
        private void SetBtnState(int id) {
            if (btnSprite == null|| produceLab ==null) {
                return;
            }
            int lv = 0;
            if (mRuneController.GetEidolonId() == id)
            {
                EidolonInfoTipHandler tipHandler = EidolonManager.GetInstance().GetTipHandler(id);
                bool lvOverHero = false;
                if (tipHandler == null) {
                    if (id == HeroManager.GetInstance().GetHeroInfo().GetCharactorId()) {
                        if (HeroManager.GetInstance().GetHeroInfo().GetRuneLv() < HeroManager.GetInstance().GetHeroInfo().GetRuneInfoByRuneId(mRuneId).GetRuneLv())
                        {
                            lvOverHero = true;
                        }
                        if (HeroDataManager.GetInstance().IsRuneItemUp(mRuneId) && mNowConfig.RuneLvEnoughCanUp(mRuneController.GetEidolonId(), out lv) && !lvOverHero) {
                            btnSprite.spriteName = "btn_huang_1";
                            produceLab.label.effectColor = new Color(0.96862745f,0.87058824f,0.2901961f,1f);
                            produceLab.label.color = new Color(0.61960787f, 0.24313726f, 0.003921569f, 1f);
                            produceBtn.GetComponent<UIButton>().normalSprite = "btn_huang_1";
                        } else {
                            btnSprite.spriteName = "btn_gray";
                            produceLab.label.effectColor = new Color(0.58431375f, 0.5411765f, 0.48235294f, 1f);
                            produceLab.label.color = new Color(0.35686275f, 0.31764707f, 0.2784314f, 1f);
                            produceBtn.GetComponent<UIButton>().normalSprite = "btn_gray";
                        }
                    }
                    return;
                }
                if (EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mRuneController.GetEidolonId()).GetRuneLv() < mRuneController.GetEidolonInfo().GetRuneInfoByRuneId(mRuneId).GetRuneLv())
                {
                    lvOverHero = true;
                }
                if (tipHandler.IsRuneItemUp(mRuneId) && mNowConfig.RuneLvEnoughCanUp(mRuneController.GetEidolonId(), out lv) && !lvOverHero) {
                    btnSprite.spriteName = "btn_huang_1";
                    produceLab.label.effectColor = new Color(0.96862745f, 0.87058824f, 0.2901961f, 1f);
                    produceLab.label.color = new Color(0.61960787f, 0.24313726f, 0.003921569f, 1f);
                    produceBtn.GetComponent<UIButton>().normalSprite = "btn_huang_1";
                } else {
                    btnSprite.spriteName = "btn_gray";
                    produceLab.label.effectColor = new Color(0.58431375f, 0.5411765f, 0.48235294f, 1f);
                    produceLab.label.color = new Color(0.35686275f, 0.31764707f, 0.2784314f, 1f);
                    produceBtn.GetComponent<UIButton>().normalSprite = "btn_gray";
                }
            }

        }


    }
}
