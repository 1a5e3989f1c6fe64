/*
 * Runs the eidolon rebirth panel: it adds up what the selected eidolon's experience, awakening,
 * star advancement, rune steps and talent levels consumed, shows that as a preview of returned
 * items, and sends the rebirth request to the server. Init resets the totals and runs the Count
 * methods, which write into mBaseMatList, mRuneMatList, mRuneMatPerfectList and mCoin. ProcessData
 * then picks the lists for the current mode (perfect or normal), converts them to JSON, and starts
 * the RefreshItems coroutine, which builds the item icons a few per frame. The rebirth button
 * checks the balance of item 1002 against the mode's cost and opens a confirm dialog that leads to
 * RequestData. SuccessRequest updates the local managers, broadcasts refresh events, and closes
 * the panel after a delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using SystemDelegate;

namespace Base
{
    /// <summary>
    /// The two static Create overloads instantiate the panel prefab and fetch this controller from
    /// it. The string overload opens the equipment tab with an item already selected. The int
    /// overload initialises the panel with an eidolon and a parent controller.
    /// </summary>
    public class EidolonRebirthController
    {
        private const string EIDOLON_REBIRTH_PATH = "EidolonRebirthPanel";                  //路径

        /// <summary>
        /// This is the denominator for mCoinDeratingRate in normal mode. A rate of 300 keeps
        /// 700/1000 of the coin total, so 50000 becomes 35000.
        /// </summary>
        private const int COIN_REDUCE_RATE = 1000;                                          //金钱消耗比例1000,

        /// <summary>
        /// Maps item type to count, filled by the exp, awakening and advancement counts.
        /// ProcessData also stores the coin total here under type 1001. A new dictionary is created
        /// in Init and in ClearEidolonObj, so totals never carry over between eidolons.
        /// </summary>
        private Dictionary<int, int> mBaseMatList;                                          //基础材料列表
        /// <summary>
        /// Holds the rune costs returned in normal mode. It contains only the steps that pass the
        /// rate check in CountRuneMat, so it is always a subset of mRuneMatPerfectList.
        /// </summary>
        private Dictionary<int, int> mRuneMatList;                                          //升星符文材料列表
        /// <summary>
        /// Holds the cost of every rune step, shown in perfect mode. Its key set also decides
        /// whether CountRuneMat adds to or assigns mRuneMatList entries.
        /// </summary>
        private Dictionary<int, int> mRuneMatPerfectList;                                   //重生完美状态下升星符文材料列表
        private Dictionary<int, int> mItemQualityList;                                      //升星符文品级列表
        /// <summary>
        /// This field is static, so it is shared by every instance and by the static
        /// Create(string). OnExplain reads it to choose the help text.
        /// </summary>
        public static int mTabState = (int)TableState.EIDOLON_STATE;                                         //当前状态值

        private BJLanguageTextPair mSelectOklab;                                            //转生状态劳动价值label
        private BJLanguageTextPair mSelectEidolonBtnLab;                                    //选择伙伴label
        private BJLanguageTextPair mRebirthBtnLab;                                          //按钮label
        private BJLanguageTextPair mRebirthMatTitleLab;                                     //转生材料label
        private BJLanguageTextPair mRuneMatLab;                                             //升星符文material label

        private UILabel mCostValLab;                                                        //花费值label
        /// <summary>
        /// Set in CountAwakeMaterial from the awake data of mEidolonId.
        /// </summary>
        private AwakeInfo info_;                                                             //觉醒信息                                                                                         
        private int mFirstEidolonId;                                                        //首个伙伴Id                                                                    
        /// <summary>
        /// Zero means no eidolon is selected. OnRebirthBtn shows a tip and OnSelectPerfect does
        /// nothing while it is zero.
        /// </summary>
        private int mEidolonId;                                                             //现在选择伙伴ID
        private LSharpBehavior mBehavior;                                                  //behavior
        private EidolonInfo mEidolonInfo;                                                   //伙伴信息
        /// <summary>
        /// Holds the config of the star currently being summed in CountAdvMaterial. It is set back
        /// to null after each star.
        /// </summary>
        private EidolonAdvanceStarConfig eidolonAdvanceStarConfig_;                         //进阶列表

        public PromoteController mParentController;                                         //转生控制器
        private EquipmentRecycleController mEquipRecycleCtr;                                //装备分解控制器
        private ArtifactRebirthController mArtifactReCtr;                                   //神器转生控制器

        private GameObject mCostObj;                                                        //钱obj
        private GameObject mEidolonTab;                                                     //伙伴tabobj
        private GameObject mArtifactTab;                                                    //神器tabobj
        private GameObject mEquipTab;                                                       //装备tabobj
        private GameObject mModelPos;                                                       //模型显示点
        private GameObject mBaseMatGrid;                                                    //基础材料animation显示点                 
        private GameObject mRuneMatGrid;                                                    //升星符文animation显示点
        private GameObject mPreItem;                                                        //预设道具
        private GameObject mExplainBtn;                                                     //说明按钮
        private GameObject mSelectBtn;                                                      //选择完全重生
        private GameObject mSelectEidolonBtn;                                               //选择伙伴
        private GameObject mRebirthBtn;                                                     //重生按钮
        private GameObject mSelsctOkSprite;                                                 //背景sprite
        private GameObject mMaskObj;                                                        //遮罩obj
        private GameObject mBaseSprite;                                                     //基础材料背景
        private GameObject mRuneSprite;                                                     //符文背景
        private GameObject mEquipObj;                                                       //装备回收obj
        private UITable mTable;
        private GameObject mAddEidolonSpriteBtn;
        private GameObject mEidolonRebirthPanelChongshengEffect;
        private ListIsNullTipControl mNoneTipCtr;

        /// <summary>
        /// A long sum of the coin spent on stars, rune steps and talents. It is cast to int when
        /// ProcessData stores it under type 1001.
        /// </summary>
        private long mCoin;                                                                 //转生返回铜币
        private int mTalentNum;                                                             //天赋点数
        /// <summary>
        /// A per-thousand reduction applied against COIN_REDUCE_RATE in normal mode only.
        /// </summary>
        private int mCoinDeratingRate;                                                      //金钱衰减
        private int mNormalCost;                                                            //普通重生花费
        private int mPerfectCost;                                                           //完美重生花费

        private JsonValue mBaseRewardJson = new JsonValue();                                //基础材料json
        private JsonValue mRuneRewardJson = new JsonValue();
        /// <summary>
        /// Parsed as an array of [low, high, rate] triples, which CountRuneMat matches against each
        /// rune's step.
        /// </summary>
        private JsonValue mRuneReduceInfo = new JsonValue();                                //符文返回算法

        /// <summary>
        /// Defaults to perfect mode, matching the check sprite set active in the constructor.
        /// OnSelectPerfect toggles it.
        /// </summary>
        private bool isPerfect = true;                                                      //是否完全重生

        /// <summary>
        /// Maps exp item type to the experience that one item gives, filled once from config in the
        /// constructor.
        /// </summary>
        private Dictionary<int, int> mExpData = new Dictionary<int, int>();                             //经验丹对应经验表
        /// <summary>
        /// Holds the mExpData keys sorted by exp value, largest first, so CountExpMaterial can
        /// break experience down greedily.
        /// </summary>
        private int[] mExpKeys;                                                                 //排序用
        private int mExpAddVale;                                                            //额外返回经验值

        private UIComponent mRoot;

        /// <summary>
        /// Looks up every control by name on the behaviour, wires click handlers, and reads the
        /// cost, rate and exp configs. Init is not called here, so the panel starts with nothing
        /// selected.
        /// </summary>
        public EidolonRebirthController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mEquipRecycleCtr = BaseBehavior.GetControllerObj<EquipmentRecycleController>(mBehavior.GetCtrl("equipment_obj"));
            mArtifactReCtr = BaseBehavior.GetControllerObj<ArtifactRebirthController>(mBehavior.GetCtrl("artifact_tab_obj"));
            // Gives the equipment recycle controller a callback, so it can reset this panel's
            // eidolon display.
            mEquipRecycleCtr.clearEidolonObj = ClearEidolonObj;

            mCostObj = mBehavior.GetCtrl("cost_obj");
            mAddEidolonSpriteBtn = mBehavior.GetCtrl("select_eidolon_btn_sprite");
            mTable = mBehavior.GetTabel("eidolon_rebirth_table");
            mBaseSprite = mBehavior.GetCtrl("EidolonInfo_Base");
            mRuneSprite = mBehavior.GetCtrl("EidolonInfo_Rune");

            mEidolonTab = mBehavior.GetCtrl("eidolon_rebirth_tab");
            mArtifactTab = mBehavior.GetCtrl("artifact_reborn_tab");
            mEquipTab = mBehavior.GetCtrl("Equipment_recycle_tab");

            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            mSelectOklab = mBehavior.GetTextPair("rebirth_select_ok_lab");
            mSelectEidolonBtnLab = mBehavior.GetTextPair("select_eidolon_btn_label");
            mRebirthBtnLab = mBehavior.GetTextPair("rebirth_btn_label");
            mRebirthMatTitleLab = mBehavior.GetTextPair("eidolon_rebirth_top_title_label");
            mRuneMatLab = mBehavior.GetTextPair("eidolon_rune_mat_label");
            mCostValLab = mBehavior.GetLabel("rebirth_cost_value");

            mEquipObj = mBehavior.GetCtrl("equipment_tab_obj");
            mMaskObj = mBehavior.GetCtrl("mask_obj");
            mModelPos = mBehavior.GetCtrl("eidolon_info_info_model_obj_site");
            mBaseMatGrid = mBehavior.GetCtrl("base_material_grid");
            mRuneMatGrid = mBehavior.GetCtrl("rune_material_grid");
            mPreItem = mBehavior.GetCtrl("baseContentItem");
            mSelectBtn = mBehavior.GetCtrl("perfect_rebirth_btn");
            mSelectEidolonBtn = mBehavior.GetCtrl("select_eidolon_btn");
            mExplainBtn = mBehavior.GetCtrl("explain_btn");
            mRebirthBtn = mBehavior.GetCtrl("rebirth_btn");
            mSelsctOkSprite = mBehavior.GetCtrl("select_ok_sprite");
            mEidolonRebirthPanelChongshengEffect = mBehavior.GetCtrl("EidolonRebirthPanel_chongsheng_effect");
            // Shows the check sprite to match the default mode. The material backgrounds stay
            // hidden until ProcessData has something to show.
            mSelsctOkSprite.SetActive(isPerfect);
            mBaseSprite.SetActive(false);
            mRuneSprite.SetActive(false);

            RefreshLab();
            UIEventListener.Get(mExplainBtn).onClick = OnExplain;
            UIEventListener.Get(mSelectBtn).onClick = OnSelectPerfect;
            UIEventListener.Get(mSelectEidolonBtn).onClick = OnSelectEidolon;
            UIEventListener.Get(mAddEidolonSpriteBtn).onClick = OnSelectEidolon;
            UIEventListener.Get(mRebirthBtn).onClick = OnRebirthBtn;

            UIEventListener.Get(mEidolonTab).onClick = OnClickEidolonTab;
            UIEventListener.Get(mArtifactTab).onClick = OnClickArtifactTab;

            // int.Parse throws if any of these three config values is missing or not numeric.
            mNormalCost = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("eidolonRebornCostMoney"));
            mPerfectCost = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("eidolonPerfectRebornCostMoney"));
            mCoinDeratingRate = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("eidolonRebornCoinReduceRate"));
            mRuneReduceInfo = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("eidolonRebornRuneReduceInfo"));
            var expTypeInfo = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("eidolonExpTypeInfo"));
            // A duplicate type in the config overwrites the earlier exp value.
            for (int i = 0; i < expTypeInfo.GetLength(); ++i)
            {
                mExpData[expTypeInfo.Get(i).Get("type").GetInt()] = expTypeInfo.Get(i).Get("exp").GetInt();
            }
            // A bubble sort of the keys by exp value, descending. For exp values {A:100, B:1000,
            // C:10}, the keys end as [B, A, C].
            mExpKeys = new int[mExpData.Count];
            mExpData.Keys.CopyTo(mExpKeys, 0);
            for (int i = 0; i < mExpKeys.Length; i++)
            {
                for (int j = 0; j < mExpKeys.Length - 1; j++)
                {
                    // Adjacent keys swap when the left one's exp is smaller, so larger values move
                    // toward the front on each pass.
                    if (mExpData[mExpKeys[j]] < mExpData[mExpKeys[j+1]])
                    {
                        int swapKey = mExpKeys[j + 1];
                        mExpKeys[j + 1] = mExpKeys[j];
                        mExpKeys[j] = swapKey;
                    }
                }
            }
            // The cost row stays hidden until Init selects an eidolon.
            mCostObj.SetActive(false);

            // mEidolonId still holds its default of zero at construction, so this shows the
            // empty-list tip, creating it on first use.
            if (mEidolonId == 0)
            {
                if (mNoneTipCtr != null)
                {
                    mNoneTipCtr.ShowTip();
                }
                else
                {
                    mNoneTipCtr = ListIsNullTipControl.Create(LanguageManager.GetInstance().GetText("none_tip_lab"),
                        mBehavior.GetCtrl("runeContentDragCollider"), true);
                }
            }
        }
        /// <summary>
        /// Returns the panel to the no-selection state: it clears the model and both grids, shows
        /// the add button, and resets the totals and lists. It is called by the equipment recycle
        /// controller and by OnClickArtifactTab. isPerfect and mCostObj keep their current state.
        /// </summary>
        public void ClearEidolonObj()
        {
            mEidolonId = 0;
            mBaseSprite.SetActive(false);
            mRuneSprite.SetActive(false);
            BJUtility.PurgeChildren(mModelPos, false, false);
            BJUtility.PurgeChildren(mBaseMatGrid, false, false);
            BJUtility.PurgeChildren(mRuneMatGrid, false, false);
            mAddEidolonSpriteBtn.SetActive(true);
            mCoin = 0;
            mTalentNum = 0;
            mBaseMatList = new Dictionary<int, int>();
            mRuneMatList = new Dictionary<int, int>();
            mRuneMatPerfectList = new Dictionary<int, int>();
        }
        /// <summary>
        /// If HeroManager finds a hero by this id, the shared tab state becomes ARTIFACT_EQUIP;
        /// otherwise it becomes MEDAL_EQUIP. The recycle controller then selects the item. Because
        /// mTabState is static, the choice persists for later panels.
        /// </summary>
        public static EidolonRebirthController Create(string equipId)
        {
            GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject(EIDOLON_REBIRTH_PATH);
            EidolonRebirthController controller = BaseBehavior.GetControllerObj<EidolonRebirthController>(gameObject);
            if (HeroManager.GetInstance().GetHeroInfoById(equipId) != null)
            {
                mTabState = (int)TableState.ARTIFACT_EQUIP_STATE;
            }
            else
            {
                mTabState = (int)TableState.MEDAL_EQUIP_STATE;
            }
            controller.mEquipObj.SetActive(true);
            controller.mEquipRecycleCtr.SelectOne(equipId);
            return controller;
        }
        /// <summary>
        /// Init runs before mParentController is assigned, so nothing reached from Init can rely on
        /// the parent controller.
        /// </summary>
        public static EidolonRebirthController Create(int eidolon, PromoteController parentcontroller)
        {
            GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject(EIDOLON_REBIRTH_PATH);
            EidolonRebirthController controller = BaseBehavior.GetControllerObj<EidolonRebirthController>(gameObject);
            controller.mFirstEidolonId = eidolon;
            controller.Init(eidolon);
            controller.mParentController = parentcontroller;
            return controller;
        }
        /// <summary>
        /// Ordering matters here: the grids and lists are cleared first so every Count method adds
        /// from zero. Otherwise, picking another eidolon would add to the previous totals. After
        /// the counts run, the model loads asynchronously and ProcessData builds the preview.
        /// </summary>
        public void Init(int eidolonId)
        {
            BJUtility.PurgeChildren(mModelPos, false, false);
            BJUtility.PurgeChildren(mBaseMatGrid, false, false);
            BJUtility.PurgeChildren(mRuneMatGrid, false, false);
            mCostObj.SetActive(true);
            mAddEidolonSpriteBtn.SetActive(false);
            mEidolonId = eidolonId;
            // The Count methods below all read from this info, so it must exist for eidolonId.
            mEidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
            eidolonAdvanceStarConfig_ = null;
            mCoin = 0;
            mTalentNum = 0;
            mBaseMatList = new Dictionary<int, int>();
            mRuneMatList = new Dictionary<int, int>();
            mRuneMatPerfectList = new Dictionary<int, int>();

            //计算返回值
            CountExpMaterial();
            CountAwakeMaterial();
            CountAdvMaterial();
            CountRuneMat();
            CountTalentMaterial();

            // The model loads under mModelPos in a coroutine. Its callback adjusts the render
            // queue relative to mCostValLab and fits the model for UI display. ProcessData below
            // does not wait for the load to finish.
            mBehavior.StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(mEidolonId, mModelPos, (GameObject go) =>
            {
                WidgetRenderQueueModifier.AddIfNull(go, mCostValLab, -8);
                CharactorFactory.GetInstance().AdaptToUIShow(go, false);
            }));

            ProcessData();
        }
        private void RefreshLab()
        {
            mSelectOklab.Refresh();
            mSelectEidolonBtnLab.Refresh();
            mRebirthBtnLab.Refresh();
            mRebirthMatTitleLab.Refresh();
            mRuneMatLab.Refresh();
        }
        private void OnSelectEidolon(GameObject go)
        {
            EidolonRebirthSelectControl.Create(this);
        }
        /// <summary>
        /// Requires a selected eidolon. It compares the pack count of item 1002 with the cost for
        /// the current mode and shows the not-enough tip if the count is short. Otherwise it opens
        /// a cost dialog whose confirm runs ConfirmRebirth, which leads to RequestData.
        /// </summary>
        private void OnRebirthBtn(GameObject go)
        {
            if (mEidolonId == 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("eidolon_rebirth_select_tip"), true);
                return;
            }
            // The item returned for type 1002 is used directly; its count is the balance checked
            // against the cost.
            KnapsackItem coinItem = KnapsackManager.GetInstance().GetPack().GetItem(1002);
            int coinNum = coinItem.GetNum();
            var costString = LanguageManager.GetInstance().GetText("rebirth_cost_tip_lab");
            var costValue = 0;
            if (isPerfect)
            {
                costValue = mPerfectCost;
                if (coinNum < costValue)
                {
                    WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(coinItem.GetItemType(), true), true);
                    return;
                }
            }
            else
            {
                costValue = mNormalCost;
                if (coinNum < costValue)
                {
                    WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(coinItem.GetItemType(), true), true);
                    return;
                }
            }
            // The dialog closes itself on confirm. The cost shown is the one checked above for the
            // current mode.
            CostDialogController.Create(costString, costValue, ConfirmRebirth, 1002).SetAutoClose(true);
        }
        private void ConfirmRebirth(GameObject go)
        {
            RequestData();
        }
        /// <summary>
        /// Toggles between perfect and normal rebirth and rebuilds the preview. It does nothing
        /// with no eidolon selected.
        /// </summary>
        private void OnSelectPerfect(GameObject go)
        {
            if (mEidolonId == 0)
            {
                return;
            }
            isPerfect = !isPerfect;
            mSelsctOkSprite.SetActive(isPerfect);
            ProcessData();
        }
        private void ProcessData()
        {
            // The RefreshItems started below takes a new version, which stops any earlier run at
            // its next check, so items from the previous mode do not end up in the cleared grids.
            isCreateItems = false;
            // Both grids are emptied and repositioned before the new mode's items are built, so
            // icons from the previous mode disappear immediately.
            BJUtility.PurgeChildren(mBaseMatGrid, false, false);
            BJUtility.PurgeChildren(mRuneMatGrid, false, false);
            mRuneMatGrid.GetComponent<UIGrid>().Reposition();
            mBaseMatGrid.GetComponent<UIGrid>().Reposition();

            if (isPerfect)
            {
                // The coin entry is written only when the coin total is nonzero. Assigning to key
                // 1001 replaces the other mode's value, so toggling modes never adds coin twice.
                if (mCoin != 0)
                {
                    // In perfect mode the full total is returned; the long is cast to int here.
                    mBaseMatList[1001] = (int)mCoin;
                }
                mBaseRewardJson = ToJson(mBaseMatList);
                mRuneRewardJson = ToJson(mRuneMatPerfectList);
                mCostValLab.text = mPerfectCost.ToString();
                // When both lists are empty, the empty-list tip is shown, created on first use.
                // Otherwise an existing tip is hidden.
                if (mBaseMatList.Count == 0 && mRuneMatPerfectList.Count == 0)
                {
                    if (mNoneTipCtr != null)
                    {
                        mNoneTipCtr.ShowTip();
                    }
                    else
                    {
                        mNoneTipCtr = ListIsNullTipControl.Create(LanguageManager.GetInstance().GetText("none_tip_lab"),
                            mBehavior.GetCtrl("runeContentDragCollider"), true);
                    }
                }
                else if (mNoneTipCtr != null)
                {
                    mNoneTipCtr.HintTip();
                }
            }
            else
            {
                if (mCoin != 0)
                {
                    // The product is computed in long before dividing. With mCoin 12345 and rate
                    // 200: 12345 × 800 / 1000 = 9876, since integer division drops the remainder.
                    mBaseMatList[1001] = (int)(mCoin * (COIN_REDUCE_RATE - mCoinDeratingRate) / COIN_REDUCE_RATE);
                }
                mBaseRewardJson = ToJson(mBaseMatList);
                mRuneRewardJson = ToJson(mRuneMatList);
                mCostValLab.text = mNormalCost.ToString();
                if (mBaseMatList.Count == 0 && mRuneMatList.Count == 0)
                {
                    if (mNoneTipCtr != null)
                    {
                        mNoneTipCtr.ShowTip();
                    }
                    else
                    {
                        mNoneTipCtr = ListIsNullTipControl.Create(LanguageManager.GetInstance().GetText("none_tip_lab"),
                            mBehavior.GetCtrl("runeContentDragCollider"), true);
                    }
                }
                else if (mNoneTipCtr != null)
                {
                    mNoneTipCtr.HintTip();
                }
            }
            // Both material backgrounds become visible once a preview exists, even if the lists
            // are empty.
            mBaseSprite.SetActive(true);
            mRuneSprite.SetActive(true);
            mBehavior.StartCoroutine(RefreshItems());
        }
        /// <summary>
        /// Only switches the shared tab state and shows the empty-list tip. The current selection
        /// is left unchanged.
        /// </summary>
        private void OnClickEidolonTab(GameObject go)
        {
            mTabState = (int)TableState.EIDOLON_STATE;
            if (mNoneTipCtr != null)
            {
                mNoneTipCtr.ShowTip();
            }
            else
            {
                mNoneTipCtr = ListIsNullTipControl.Create(LanguageManager.GetInstance().GetText("none_tip_lab"),
                    mBehavior.GetCtrl("runeContentDragCollider"), true);
            }
        }
        /// <summary>
        /// Leaving for the artifact tab clears the eidolon selection before the artifact controller
        /// initialises.
        /// </summary>
        private void OnClickArtifactTab(GameObject go)
        {
            mTabState = (int)TableState.ARTIFACT_STATE;
            ClearEidolonObj();
            mArtifactReCtr.Init();
        }
        /// <summary>
        /// Picks help text keys by the shared tab state. ARTIFACT_EQUIP and EQUIP share one text.
        /// ARTIFACT_STATE, like any unlisted state, falls to the default eidolon text.
        /// </summary>
        private void OnExplain(GameObject go)
        {
            string title;
            string content;
            switch (mTabState)
            {
                case (int)TableState.EIDOLON_STATE:
                    title = LanguageManager.GetInstance().GetText("rebirth_explain_title");
                    content = LanguageManager.GetInstance().GetText("rebirth_explain_desc");
                    break;
                case (int)TableState.ARTIFACT_EQUIP_STATE:
                case (int)TableState.EQUIP_STATE:
                    title = LanguageManager.GetInstance().GetText("equip_reborn_explain_title");
                    content = LanguageManager.GetInstance().GetText("equip_reborn_explain_desc");
                    break;
                case (int)TableState.MEDAL_EQUIP_STATE:
                    title = LanguageManager.GetInstance().GetText("medal_reborn_explain_title");
                    content = LanguageManager.GetInstance().GetText("medal_reborn_explain_desc");
                    break;
                case (int)TableState.FASHION_STATE:
                    title = LanguageManager.GetInstance().GetText("fashion_reborn_explain_title");
                    content = LanguageManager.GetInstance().GetText("fashion_reborn_explain_desc");
                    break;
                default:
                    title = LanguageManager.GetInstance().GetText("rebirth_explain_title");
                    content = LanguageManager.GetInstance().GetText("rebirth_explain_desc");
                    break;
            }
            ArenaExplainController.Create(title, content);
        }
        /// <summary>
        /// Sends the player id, the eidolon id and the mode as 1 for perfect or 0 for normal. The
        /// reply goes to SuccessRequest or Faill.
        /// </summary>
        private void RequestData()
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_EIDOLON_REBORN, SuccessRequest, Faill);
            var playerId = PlayerInfo.GetInstance().GetGpId();
            command.AddField("gpId", playerId);
            command.AddField("eidolonId", mEidolonId);
            command.AddField("isPerfectReborn", isPerfect ? 1 : 0);
            SocketManager.GetInstance().Send(command);
        }
        /// <summary>
        /// Status code 1323 shows the on-team tip; every other failure shows the generic rebirth
        /// failure tip.
        /// </summary>
        private void Faill(JsonValue json)
        {
            if (json.Get("sc").GetInt() == 1323)
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rebirth_on_team_tip"), true);
            else
                WeakTipController.Create(LanguageManager.GetInstance().GetText("reborn_faill_tip"), true);
        }
        /// <summary>
        /// Updates local state from the server reply, then closes the panel after a delay.
        /// </summary>
        private void SuccessRequest(JsonValue json)
        {
            // Turning the effect off then on restarts it each time a rebirth succeeds.
            if (mEidolonRebirthPanelChongshengEffect != null)
            {
                mEidolonRebirthPanelChongshengEffect.SetActive(false);
                mEidolonRebirthPanelChongshengEffect.SetActive(true);
            }
            // The mask stays up through the 1.6 second wait before Exit.
            mMaskObj.SetActive(true);
            // The eidolon is rebuilt from the reply and stored in the manager, so other panels
            // read the post-rebirth data.
            EidolonInfo eidolon = new EidolonInfo();
            eidolon.Init(json.Get("eidolon"));
            EidolonManager.GetInstance().AddEidolonInfo(eidolon);
            // Applies the currency changes carried in the reply.
            RewardManager.GetInstance().ProcessCurrency(json, false, false);
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");

            EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel", eidolon.GetEidolonID());
            // The awake data is rebuilt from the same eidolon JSON and stored under mEidolonId.
            AwakeInfo info = new AwakeInfo(json.Get("eidolon"));
            AwakeManager.GetInstance().RefreshLocalAwakeDic(info, mEidolonId);
            // The wait runs on GameManager rather than mBehavior. Exit inside it ends this panel's
            // root before the success panel is created.
            GameManager.GetInstance().StartCoroutine(Wait());
            EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel", eidolon.GetEidolonID());
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");

            //刷新缘分推荐
            List<EidolonFateInfo> fateInfo = EidolonManager.GetInstance().GetEidolonFateListByEidolonIdForDoubleDir(eidolon.GetEidolonID());
            // Collects every eidolon linked to the reborn one through its fate entries, both each
            // entry's id and its id array, without duplicates and excluding the reborn eidolon
            // itself. With reborn id 3 and entries {5:[7,3]} and {7:[3,9]}, the list is [5,7,9].
            // Each id then gets a handbook refresh.
            List<int> eidolonIdFateList = new List<int>();
            foreach (var fateinfofinal in fateInfo)
            {
                int tempId = fateinfofinal.GetEidolonID();
                if (!eidolonIdFateList.Contains(tempId) && tempId != eidolon.GetEidolonID())
                {
                    eidolonIdFateList.Add(tempId);
                }
                List<int> fateEidolonIdArray = fateinfofinal.GetTEidolonIdArray();
                foreach (var tempfate in fateEidolonIdArray)
                {
                    if (!eidolonIdFateList.Contains(tempfate) && tempfate != eidolon.GetEidolonID())
                    {
                        eidolonIdFateList.Add(tempfate);
                    }
                }
            }
            foreach (int tempId in eidolonIdFateList)
            {
                EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel", tempId);
            }
        }
        /// <summary>
        /// Waits 1.6 seconds, ends the panel, waits one more frame, then opens the success panel.
        /// </summary>
        private IEnumerator Wait()
        {
            yield return new WaitForSeconds(1.6f);
            Exit();
            yield return 0;
            EidolonRebirthSuccessPanCtr.Creat();
        }
        /// <summary>
        /// Set true when a build starts and false by ProcessData or by the end of the fade. A
        /// running build stops at its next check once this is false.
        /// </summary>
        bool isCreateItems = false;
        /// <summary>
        /// Each RefreshItems run takes the next value. A run whose saved version no longer matches
        /// stops at its next item.
        /// </summary>
        private int mRefreshVersion = 0;
        /// <summary>
        /// Hides the scroll panel, clones mPreItem into the base grid and then the rune grid,
        /// repositions, and fades the panel in. It yields a frame after items 0, 5, 10 and so on,
        /// so 12 items are spread over three frames.
        /// </summary>
        private IEnumerator RefreshItems()
        {
            int version = ++mRefreshVersion;
            isCreateItems = true;
            var panel = mBehavior.GetPanel("Rune_material_scroll_view");
            panel.alpha = 0;

            // The template is activated so its clones start active. It is deactivated again once
            // both grids are filled.
            mPreItem.SetActive(true);
            var baseReward = new RewardInfo();
            baseReward.InitRewardInfo(mBaseRewardJson);
            var mItemDatas = baseReward.GetItems();
            // Each clone is named 20 minus its item quality from the price config, or 17 when
            // there is no config. A quality of 5 gives the name "15".
            int random = 20;
            for (int i = 0; i < mItemDatas.Count; i++)
            {
                // Stops this run when ProcessData has begun a newer one, so two runs never fill
                // the same cleared grids.
                if (!isCreateItems || version != mRefreshVersion)
                {
                    yield break;
                }
                var go = GameObject.Instantiate(mPreItem);
                NGUIUtility.SetParent(go, mBaseMatGrid);
                KnapsackItemController itemController = BaseBehavior.GetControllerObj<KnapsackItemController>(go);
                itemController.Refresh(mItemDatas[i], false, false);
                if (WarehouseManager.GetInstance().GetItemPriceConfig(mItemDatas[i].GetItemType()) != null)
                {
                    go.name = (random - WarehouseManager.GetInstance().GetItemPriceConfig(mItemDatas[i].GetItemType()).GetQuality()).ToString();
                }
                else
                {
                    go.name = (random - 3).ToString();
                }
                if (i % 5 == 0)
                { 
                    yield return 0;
                }
            }

            baseReward = new RewardInfo();
            // The rune JSON is for the current mode, as chosen in ProcessData.
            baseReward.InitRewardInfo(mRuneRewardJson);
            mItemDatas.Clear();
            mItemDatas = baseReward.GetItems();
            for (int i = 0; i < mItemDatas.Count; i++)
            {
                if (!isCreateItems || version != mRefreshVersion)
                {
                    yield break;
                }

                var go = GameObject.Instantiate(mPreItem);
                NGUIUtility.SetParent(go, mRuneMatGrid);
                KnapsackItemController itemController = BaseBehavior.GetControllerObj<KnapsackItemController>(go);
                itemController.Refresh(mItemDatas[i], false, false);
                if (WarehouseManager.GetInstance().GetItemPriceConfig(mItemDatas[i].GetItemType()) != null)
                {
                    go.name = (random - WarehouseManager.GetInstance().GetItemPriceConfig(mItemDatas[i].GetItemType()).GetQuality()).ToString();
                }
                else
                {
                    go.name = (random - 3).ToString();
                }
                if (i % 5 == 0)
                {
                    yield return 0;
                }
            }
            mPreItem.SetActive(false);

            // The grids are repositioned now and again by the Reposition coroutine after a short
            // delay.
            mRuneMatGrid.GetComponent<UIGrid>().Reposition();
            mBaseMatGrid.GetComponent<UIGrid>().Reposition();
            mBehavior.StartCoroutine(Reposition());
            // An existing TweenAlpha on the panel is reused. Replacing onFinished leaves only this
            // delegate, which ends the build state and removes the tween after the one-second
            // fade.
            TweenAlpha tween = BJUtility.AddComponentIfNull<TweenAlpha>(panel.gameObject);
            tween.from = 0f;
            tween.to = 1f;
            tween.duration = 1f;
            EventDelegate fadeEndDelegate = new EventDelegate(delegate()
            {
                isCreateItems = false;
                UnityEngine.Object.Destroy(tween);
            });
            tween.onFinished = new List<EventDelegate>(new EventDelegate[] { fadeEndDelegate });
            tween.PlayForward();
        }
        /// <summary>
        /// Waits 0.1 seconds, repositions both grids, waits two frames, then repositions the outer
        /// table.
        /// </summary>
        private IEnumerator Reposition()
        {
            yield return new WaitForSeconds(0.1f);
            mRuneMatGrid.GetComponent<UIGrid>().Reposition();
            mBaseMatGrid.GetComponent<UIGrid>().Reposition();
            yield return 0;
            yield return 0;
            mTable.Reposition();
        }
        /// <summary>
        /// Breaks the eidolon's experience into exp items greedily, largest value first. With
        /// values 1000, 100 and 10 and exp 2350, the result is 2, 3 and 5 items. Any remainder
        /// below the smallest value is not returned.
        /// </summary>
        private void CountExpMaterial()
        {
            int exp = mEidolonInfo.GetExp();

            if (mEidolonInfo.GetExp() > 0 && mExpKeys.Length > 0)
            {
                for (int i = 0; i < mExpKeys.Length;++i)
                {
                    // Types whose value exceeds the remaining exp give zero items and are skipped.
                    if (exp / mExpData[mExpKeys[i]] > 0)
                    {
                        var tempInt = exp / mExpData[mExpKeys[i]];
                        var tempKnapsackList = KnapsackItem.Create(mExpKeys[i],tempInt , (int)KnapsackCategory.CATEGORY_ITEM);
                        // Assigns rather than adds, so this count replaces any earlier entry for
                        // the same type.
                        mBaseMatList[mExpKeys[i]] = exp / mExpData[mExpKeys[i]];
                        exp = exp % mExpData[mExpKeys[i]];
                    }
                }
            }
        }
        /// <summary>
        /// Sums the advancement costs of every star from 2 up to the current star, looked up by key
        /// "id_star". For star 4, these are id_2, id_3 and id_4; star 1 or lower adds nothing. Cost
        /// type 1001 goes to mCoin, and other types go to mBaseMatList.
        /// </summary>
        private void CountAdvMaterial()
        {
            // The indexer throws if mEidolonId is not in the eidolon map.
            EidolonConfig config = EidolonManager.GetInstance().GetEidolonMap()[mEidolonId];
            int start = 1;
            int end = mEidolonInfo.GetStar();
            int step = mEidolonInfo.GetStep();
            for (int i = start; i < end; i++)
            {
                string key = mEidolonId + "_" + (i + 1);
                eidolonAdvanceStarConfig_ = EidolonManager.GetInstance().GetEidolonAdvanceStarConfig(key);
                if (eidolonAdvanceStarConfig_ != null)
                {
                    foreach (var item in eidolonAdvanceStarConfig_.GetCostInfo())
                    {
                        if (item.GetItemType() == 1001)
                        {
                            mCoin += item.GetOffset();
                        }
                        else if (mBaseMatList.ContainsKey(item.GetItemType()))
                        {
                            mBaseMatList[item.GetItemType()] += item.GetOffset();
                        }
                        else if (item.GetOffset() != 0)
                        {
                            mBaseMatList[item.GetItemType()] = item.GetOffset();
                        }
                    }
                }
                eidolonAdvanceStarConfig_ = null;
            }
        }
        /// <summary>
        /// A rune id is its position × 100 plus its step, so id 307 is position 3, step 7. The cost
        /// of every step after the first, from 302 to 307, is summed. Every step goes into the
        /// perfect list. The normal list gets step s only when rate is 0 or s + rate &lt;= the
        /// current id. With rate 2, that is steps 302 to 305.
        /// </summary>
        private void CountRuneMat()
        {
            Dictionary<int, EidolonRuneInfo> runesInfo = mEidolonInfo.GetRuneInfo();
            foreach (var runeInfo in runesInfo.Values)
            {
                int curStepId = runeInfo.GetId();
                int position = runeInfo.GetId() / 100;
                int tempStep = curStepId - position * 100;
                // Defaults to 1 when no triple matches. The first triple whose bounds strictly
                // enclose the step, low < step < high, sets the rate.
                int rate = 1;
                for (int i = 0; i < mRuneReduceInfo.GetLength(); ++i)
                {
                    if (tempStep > mRuneReduceInfo.Get(i).Get(0).GetInt() && tempStep < mRuneReduceInfo.Get(i).Get(1).GetInt())
                    {
                        rate = mRuneReduceInfo.Get(i).Get(2).GetInt();
                        break;
                    }
                }
                for (int i = position * 100 + 1; i < curStepId; i++)
                {
                    EidolonRuneStepConfig config = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(i + 1);
                    // The coin for every step goes into the shared mCoin total. Normal mode
                    // reduces that total later in ProcessData, not here.
                    mCoin += config.costCoin;
                    var costlist = config.GetRunCostInfo();
                    for (int j = 0; j < costlist.Count; j++)
                    {
                        // Both lists branch on the perfect list's keys. The normal list holds only
                        // a subset of those keys, so this check also tells whether it might
                        // already have the type.
                        if (mRuneMatPerfectList.ContainsKey(costlist[j].GetItemType()))
                        {
                            if (rate == 0 || i + 1 + rate <= curStepId)
                            {
                                if (mRuneMatList.ContainsKey(costlist[j].GetItemType()))
                                {
                                    mRuneMatList[costlist[j].GetItemType()] += costlist[j].GetOffset();
                                }
                                else
                                {
                                    mRuneMatList[costlist[j].GetItemType()] = costlist[j].GetOffset();
                                }
                            }
                            mRuneMatPerfectList[costlist[j].GetItemType()] += costlist[j].GetOffset();
                        }
                        else if (costlist[j].GetOffset() != 0)
                        {
                            if (rate == 0 || i + 1 + rate <= curStepId)
                            {
                                mRuneMatList[costlist[j].GetItemType()] = costlist[j].GetOffset();
                            }
                            mRuneMatPerfectList[costlist[j].GetItemType()] = costlist[j].GetOffset();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For each gift, levels 1 through its current level are looked up. The amount of the first
        /// cost entry of each level is added to mCoin, whatever its item type. A level with no
        /// config adds 0. mTalentNum collects the total of all levels.
        /// </summary>
        private void CountTalentMaterial()
        {
            Dictionary<int, EidolonGiftInfo> giftList = mEidolonInfo.GetGiftInfo();
            foreach (var giftInfo in giftList.Values)
            {
                int talentLv = giftInfo.GetCurTalentLv();
                int cost;
                int giftType = giftInfo.GetGiftType();
                mTalentNum += talentLv;
                for (int i = 0; i < talentLv; i++)
                {
                    EidolonGiftPropConfig propConfig;
                    // The first iteration and the rest both look up level i + 1, so level 3 reads
                    // the configs for levels 1, 2 and 3.
                    if (i == 0)
                    {
                        propConfig = EidolonManager.GetInstance().GetEidolonGiftPropMapByKey(giftType, 1);
                    }
                    else
                    {
                        propConfig = EidolonManager.GetInstance().GetEidolonGiftPropMapByKey(giftType, (i + 1));
                    }
                    if (propConfig != null && propConfig.GetCostInfo()[0] != null)
                    {
                        cost = propConfig.GetCostInfo()[0].GetOffset();
                    }
                    else
                    {
                        cost = 0;
                    }
                    mCoin += cost;
                }
            }
        }
        /// <summary>
        /// Reads the five awakening levels in order: attack, armor, HP, magic attack, magic armor.
        /// For each attribute index 1 to 5, the costs of levels 1 through its level are added to
        /// mBaseMatList. An attack level of 2 reads configs (1,1) and (2,1).
        /// </summary>
        private void CountAwakeMaterial()
        {
            info_ = AwakeManager.GetInstance().GetCurItemDic(mEidolonId);
            var awakeTempInt = new int[5];

            awakeTempInt[0] = info_.GetAttackLevel();
            awakeTempInt[1] = info_.GetArmoLevel();
            awakeTempInt[2] = info_.GetHPLevel();
            awakeTempInt[3] = info_.GetMagicAttackLevel();
            awakeTempInt[4] = info_.GetMagicArmorLevel();
            for (int i = 0; i < 5; ++i)
            {
                for (int k = 1; k <= awakeTempInt[i]; k++)
                {
                    AwakeConfig tConfig = AwakeManager.GetInstance().GetAwakeCostMoney(k, i + 1);
                    if (tConfig != null)
                    {
                        var list = tConfig.GetCostJson();
                        // A config with two cost entries adds both; any other count adds only the
                        // first entry. As elsewhere, zero amounts never create new keys.
                        if (list.Count == 2)
                        {
                            if (mBaseMatList.ContainsKey(list[0].GetItemType()))
                            {
                                mBaseMatList[list[0].GetItemType()] = mBaseMatList[list[0].GetItemType()] + list[0].GetOffset();
                            }
                            else if (list[0].GetOffset() != 0)
                            {
                                mBaseMatList[list[0].GetItemType()] = list[0].GetOffset();
                            }
                            if (mBaseMatList.ContainsKey(list[1].GetItemType()))
                            {
                                mBaseMatList[list[1].GetItemType()] = mBaseMatList[list[1].GetItemType()] + list[1].GetOffset();
                            }
                            else if (list[1].GetOffset() != 0)
                            {
                                mBaseMatList[list[1].GetItemType()] = list[1].GetOffset();
                            }
                        }
                        else
                        {
                            if (mBaseMatList.ContainsKey(list[0].GetItemType()))
                            {
                                mBaseMatList[list[0].GetItemType()] = mBaseMatList[list[0].GetItemType()] + list[0].GetOffset();
                            }
                            else if (list[0].GetOffset() != 0)
                            {
                                mBaseMatList[list[0].GetItemType()] = list[0].GetOffset();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Produces a JSON array of {type, num} objects in the dictionary's enumeration order,
        /// which RewardInfo reads in RefreshItems. An empty dictionary gives an empty array.
        /// </summary>
        private JsonValue ToJson(Dictionary<int, int> list)
        {
            var returnJson = JsonValue.Array();
            int[] keys = new int[list.Keys.Count];
            list.Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; ++i)
            {
                var tempJson = new JsonValue();
                tempJson.Add("type", keys[i]);
                tempJson.Add("num", list[keys[i]]);
                returnJson.Add(tempJson);
            }
            return returnJson;
        }
        /// <summary>
        /// Ends the panel through its root UIComponent. It is called from Wait after a successful
        /// rebirth.
        /// </summary>
        private void Exit()
        {
            mRoot.End();
        }
    }
}
