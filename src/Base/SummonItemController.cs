/*
 * Drives one summon card on the summon screen. It fills labels from a Summon and its config,
 * decides whether the card is unlocked, and shows either a free-draw count or a cooldown
 * countdown. It also sends single or ten draws to the server. A click runs Pump, which checks
 * CanSummon and sends the request. PumpSuccess applies the reward and refreshes the free-draw and
 * guarantee text from the reply, then, after an optional delay, hides the module and opens the
 * single or multi result panel. summonAni, ShowCard and the Reverce methods animate the card
 * around a draw, using mOriVector as the rest position.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Base
{
    public class SummonItemController
    {

        private LSharpBehavior mBehavior;

        private UILabel mTitleLab;
        private UILabel mTitleLab_1;


        private UILabel mMsgLab;

        private GameObject mOnePumpBtn;
        private UILabel mOnePumpBtnLab;
        private UILabel mOnePumpBtnGrayLab;
        private GameObject mOneCostParent;
        private UILabel mOnePumpMsgLab;

        private GameObject mTenPumpBtn;
        private UILabel mTenPumpBtnLab;
        private UILabel mTenPumpBtnGrayLab;
        private GameObject mTenCostParent;
        private UILabel mTenPumpMsgLab;

        private GameObject mCostItem;

        private GameObject mFreeTimeObj;
        private UILabel mFreeTimeTitleLab;
        private UILabel mFreeTimeValLab;
        private GameObject mCountdownObj;
        private UILabel mCountdownTitleLab;
        private UILabel mCountdownValLab;

        private GameObject mLockObj;
        private UILabel mLockLab;

        private Summon mSummon;
        /// <summary>
        /// True when the next single draw is free. Only RefreshCostMsgDisc sets or clears it;
        /// CanSummon reads it to skip the cost check, and Pump reads it to fill the isFree field.
        /// </summary>
        private bool mIsFree;

        /// <summary>
        /// Reply part from the last successful draw, handed to the multi-draw panel when that panel
        /// is created.
        /// </summary>
        private JsonValue mExitEidolonJson;

        /// <summary>
        /// Seconds left on the countdown; RefreshCountdownTime subtracts one on each tick.
        /// </summary>
        private float mWaitTime = 0;
        private Timer mTimer;

        public SummonModuleController moduleController;

        protected SingleSummonPanelController mSingleSummonPanel;
        protected MultiSummonPanelController mMultiSummonPanel;

        public GameObject tenObj;

        /// <summary>
        /// Whether the player's VIP level or hero level meets the config limits. When false, both
        /// buttons only show mOpenLinitMsg.
        /// </summary>
        private bool mIsOpen;
        private string mOpenLinitMsg = string.Empty;

        private GameObject mTimeObj;

        /// <summary>
        /// Rest position of the card, taken from the position tween's target with x and y truncated
        /// to whole numbers and z forced to 0. The animations start from it and return to it.
        /// </summary>
        private Vector3 mOriVector;
        private GameObject mBackCard;
        private GameObject mNormalCard;
        private TweenPosition mTweenPos;
        private TweenRotation mTweenRot;
        private GameObject mEffectObj;

        /// <summary>
        /// Set in Init when the config's extend level limit is not -1. mIsExtendMode only takes
        /// effect while this is true.
        /// </summary>
        private bool mIsCanExtend;
        private bool mIsExtendMode;

        /// <summary>
        /// Copied from Pump's argument. When true, the result panel opens without the module's
        /// summon animation or the delay.
        /// </summary>
        private bool mIsGain;

        /// <summary>
        /// Remembers whether summonAni hid mTimeObj, so ShowCard and ReverceAni can restore its
        /// visibility.
        /// </summary>
        private bool mIsTimeCloseForAni;

        /// <summary>
        /// Looks up every widget by name in the behaviour's hierarchy, hides the card back, and
        /// wires both buttons to their draw handlers. UnClockItem later rewires the buttons to the
        /// lock tip if the item is locked.
        /// </summary>
        public SummonItemController(LSharpBehavior behaviour)
        {
            mBehavior = behaviour;

            mTitleLab = mBehavior.GetLabel("item_title_lab");
            mTitleLab_1 = mBehavior.GetLabel("item_title_lab_1");

            mMsgLab = mBehavior.GetLabel("item_disc_lab");

            mOnePumpBtn = mBehavior.GetCtrl("one_pump_btn");
            mOnePumpBtnLab = mBehavior.GetLabel("one_pump_btn_lab");
            mOnePumpBtnGrayLab = mBehavior.GetLabel("one_pump_btn_lab_gray");
            mOnePumpMsgLab = mBehavior.GetLabel("one_pump_msg_lab");
            mOneCostParent = mBehavior.GetCtrl("one_pump_const_parent");

            mTenPumpBtn = mBehavior.GetCtrl("ten_pump_btn");
            mTenPumpBtnLab = mBehavior.GetLabel("ten_pump_btn_lab");
            mTenPumpBtnGrayLab = mBehavior.GetLabel("ten_pump_btn_lab_gray");
            mTenPumpMsgLab = mBehavior.GetLabel("ten_pump_msg_lab");
            mTenCostParent = mBehavior.GetCtrl("ten_pump_const_parent");

            mCostItem = mBehavior.GetCtrl("cost_item");

            mFreeTimeObj = mBehavior.GetCtrl("item_free_time_obj");
            mFreeTimeTitleLab = mBehavior.GetLabel("free_time_titile_lab");
            mFreeTimeValLab = mBehavior.GetLabel("free_time_val_lab");
            mCountdownObj = mBehavior.GetCtrl("item_countdown_time_obj ");
            mCountdownTitleLab = mBehavior.GetLabel("countdown_time_titile_lab");
            mCountdownValLab = mBehavior.GetLabel("countdown_time_val_lab");

            mLockObj = mBehavior.GetCtrl("item_lock_obj");
            mLockLab = mBehavior.GetLabel("lock_lab");
            mTimeObj = mBehavior.GetCtrl("item_time_obj");
            
            mBackCard = mBehavior.GetCtrl("item_back_bg");
            mBackCard.SetActive(false);
            mNormalCard = mBehavior.GetCtrl("item_normal");
            mTweenPos = mBehavior.GetComponent<TweenPosition>();
            mTweenRot = mBehavior.GetComponent<TweenRotation>();
            mOriVector = new Vector3((int)mTweenPos.to.x, (int)mTweenPos.to.y, 0);
            mEffectObj = mBehavior.GetCtrl("UI_zhaohuan_kapai");

            UIEventListener.Get(mOnePumpBtn).onClick = OnClickOnePump;
            UIEventListener.Get(mTenPumpBtn).onClick = OnClickTenPump;


        }

        /// <summary>
        /// Gets the controller attached to the prefab's behaviour and fills it. Init supplies the
        /// Summon that every other method reads, so cards need to come through this path.
        /// </summary>
        public static SummonItemController Create(GameObject prefab, Summon inSummon, SummonModuleController controller)
        {
            SummonItemController controllerObj = BaseBehavior.GetControllerObj<SummonItemController>(prefab);
            controllerObj.Init(inSummon, controller);
            return controllerObj;
        }

        private void Init(Summon inSummon, SummonModuleController controller)
        {
            mSummon = inSummon;
            moduleController = controller;

            mIsCanExtend = mSummon.GetSummonConfig().GetExtendLevelLimit() == -1 ? false : true;
           
            mTitleLab.text = LanguageManager.GetInstance().GetText(mSummon.GetSummonConfig().GetTitleKey()) + (mIsCanExtend ? "I" : string.Empty);
            mTitleLab_1.text = mTitleLab.text;
            mOnePumpBtnLab.text = LanguageManager.GetInstance().GetText("summon_pump_one"); 
            mTenPumpBtnLab.text = LanguageManager.GetInstance().GetText("summon_pump_ten");
            mOnePumpBtnGrayLab.text = mOnePumpBtnLab.text;
            mTenPumpBtnGrayLab.text = mTenPumpBtnLab.text;

            // Either limit alone unlocks the item. For example, VIP 0 against a limit of 3 still
            // opens the item if the hero is level 30 against a limit of 20.
            if (PlayerInfo.GetInstance().GetVipLevel() >= mSummon.GetSummonConfig().GetVipLimit() ||
                HeroManager.GetInstance().GetLevel() >= mSummon.GetSummonConfig().GetLevelLimit())
            {
                mIsOpen = true;
            }
            else
            {
                mIsOpen = false;
            }

            // Order matters here. UnClockItem runs last because, for a locked item, it blanks the
            // free-time labels that RefreshCostMsgDisc has just filled.
            InitCostIcon();
            RefreshMsgDisc(mSummon.GetDropFlag());
            RefreshCostMsgDisc(mSummon.canFreeSummonTime);
            UnClockItem(mIsOpen);
        }

        /// <summary>
        /// Clones the mCostItem template once per cost option for the single and ten draws, showing
        /// only the first cost item of each option. It then hides the template and lets each grid
        /// lay out its children.
        /// </summary>
        private void InitCostIcon()
        {
            for (int i = 0; i < mSummon.GetSummonCost(1).Length; i++)
            {
                GameObject tempObj = KnapsackItemController.Create(mCostItem, mOneCostParent, mSummon.GetSummonCost(1)[i].GetCostItems()[0], false);
                KnapsackItemController tempController = BaseBehavior.GetControllerObj<KnapsackItemController>(tempObj);
                tempController.RefreshSmallAtlas();
            }
            for (int i = 0; i < mSummon.GetSummonCost(10).Length; i++)
            {
                GameObject tempObj = KnapsackItemController.Create(mCostItem, mTenCostParent, mSummon.GetSummonCost(10)[i].GetCostItems()[0], false);
                KnapsackItemController tempController = BaseBehavior.GetControllerObj<KnapsackItemController>(tempObj);
                tempController.RefreshSmallAtlas();
            }

            // The template stays in the hierarchy as the source for the clones, so it is hidden
            // and kept.
            mCostItem.SetActive(false);
            mOneCostParent.GetComponent<UIGrid>().Reposition();
            mTenCostParent.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Click handler used while the item is locked; shows the limit message built in
        /// UnClockItem.
        /// </summary>
        private void OnClickTip(GameObject go)
        {
            WeakTipController.Create(mOpenLinitMsg, true);
        }

        private void OnClickOnePump(GameObject go)
        {
            Pump(PumpCountType.onePump);
        }

        private void OnClickTenPump(GameObject go)
        {
            Pump(PumpCountType.tenPump);
        }

        /// <summary>
        /// Shared entry point for the button clicks and for outside callers; isGain true skips the
        /// summon animation later on. The module is locked before the cost check runs.
        /// </summary>
        public void Pump(PumpCountType type, bool isGain = false)
        {
            mIsGain = isGain;
            moduleController.SetLock();
            if (!CanSummon(type))
            {
                return;
            }

            EidolonManager.GetInstance().SetIsWaitLotTip(true);
            SocketNetCommand summon = new SocketNetCommand(NetProtocol.ON_SUMMONACTION, PumpSuccess);
            // Extend mode is sent as 1 only when the item can extend and the mode is on; otherwise
            // it is sent as 0.
            summon.AddField("isExtend", mIsCanExtend ? (mIsExtendMode ? 1 : 0) : 0);
            summon.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            summon.AddField("type", mSummon.GetSummonConfig().GetSummonType());
            // The free flag is only sent with a single draw. A ten draw always reports 0, even
            // while a free single draw is ready.
            int tempIsFree = mIsFree ? 1 : 0;
            int dropNum = type == PumpCountType.onePump ? 1 : 10;
            if (dropNum != 1)
            {
                tempIsFree = 0;
            }
            summon.AddField("dropNum", dropNum);
            summon.AddField("isFree", tempIsFree);
            SocketManager.GetInstance().Send(summon);

        }

        /// <summary>
        /// Server reply handler for a draw. It applies the reward, and starts the free cooldown
        /// when the reply carried no cost items, meaning the draw used the free slot. It then
        /// attaches any extra purchase reward and updates this item from its matching entry in
        /// extra.summonInfo. Finally it hands the reward on to the result panels.
        /// </summary>
        private void PumpSuccess(JsonValue json)
        {
            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/zhaohuan2");
            mExitEidolonJson = json.Get("addExistEidolons");
           
            SummonReward summonReward = new SummonReward(json);
            summonReward.AddSummonReward();
            bool isPaid = DecCashOrDiamond(summonReward.GetCostItems());
            if (!isPaid)
            {
                mSummon.StartFreeCD();
            }


            if (!json.Get("extraRewardInfo").IsNull())
            {
                summonReward.SetBuyReward(RewardInfo.CreateRewardInfo(json.Get("extraRewardInfo")));
            }

            JsonValue summonInfoJson = json.Get("extra").Get("summonInfo");
            // Only the entry whose type equals this item's summon type is used. The loop stops at
            // the first match and leaves the item unchanged if nothing matches.
            for (int i = 0; i < summonInfoJson.GetLength(); i++)
            {
                JsonValue tempJson = json.Get("extra").Get("summonInfo").Get(i);
                if (tempJson.Get("type").GetInt() == mSummon.GetSummonConfig().GetSummonType())
                {
                    mSummon.SetAvailableFreeCount(tempJson.Get("availableFreeCount").GetInt());
                    RefreshMsgDisc(tempJson.Get("dropFlag").GetInt());
                    RefreshCostMsgDisc(tempJson.Get("waitFreeTime").GetFloat());
                    break;
                }
            }


            OnGetSummonObjects(summonReward);

        }

        /// <summary>
        /// Returns true only when the cost list is non-null and non-empty. It changes no balances;
        /// it only tells PumpSuccess whether the draw was paid for.
        /// </summary>
        private bool DecCashOrDiamond(List<KnapsackItem> costs)
        {
            bool isReturn = false;
            if (costs != null)
            {
                isReturn = costs.Count > 0;
            }
            return isReturn;
        }

        /// <summary>
        /// A single draw while mIsFree is set passes with no check. Otherwise the cost options for
        /// the draw count are tried in order, and the search stops at the first option
        /// RewardManager reports as affordable. On failure it shows a tip, then opens one of two
        /// panels. With a single option it opens the item source panel; otherwise it opens a buy
        /// dialog for the first cost item of the last option.
        /// </summary>
        public bool CanSummon(PumpCountType type)
        {
            bool enough = false;
            RewardInfo[] target = null;
            if (type == PumpCountType.onePump)
            {
                if (mIsFree)
                {
                    return true;
                }
            }

            target = mSummon.GetSummonCost((int)type);
            for (int i = 0; i < target.Length; i++)
            {
                for (int j = 0; j < target[i].GetCostItems().Count; j++)
                {
                    enough = RewardManager.GetInstance().IsKnapsackEnough(target[i].GetCostItems()[j]);
                }
                if(enough)
                {
                    break;
                }
            }

            if (enough == false)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_props"), true);
                if (target.Length == 1)
                {
                    GetPathPanelController.Create(target[0].GetCostItems()[0].GetItemType());
                }
                else
                {
                    KnapsackBuyFactory.GetInstance().CreateBuyInfo(target[target.Length - 1].GetCostItems()[0].GetItemType());
                }
                
            }

            return enough;
        }

        /// <summary>
        /// Shows how many draws remain until the guaranteed drop. With a cycle of 10 and dropCount
        /// 23, the position in the cycle is 3 and count is 10 - 3 - 1 = 6. The description key is
        /// chosen for 6, and the number shown is 7.
        /// </summary>
        private void RefreshMsgDisc(int dropCount)
        {
            int allCount = mSummon.GetSummonConfig().GetMustDropTime();
            int i = dropCount % allCount;
            int count = allCount - i - 1;
            mMsgLab.text = string.Format(LanguageManager.GetInstance().GetText(mSummon.GetDescKey(count)), "[ADDF40FF]" + (count+1) + "[-]");
        }

        /// <summary>
        /// Switches the single-draw area between the free layout (waitTime 0 after truncation) and
        /// the countdown layout, then always resets the ten-draw cost line. When free draws have a
        /// nonzero maximum and none are left, mIsFree is forced off at the end, whichever branch
        /// ran.
        /// </summary>
        private void RefreshCostMsgDisc(float waitTime)
        {
            // Fractions are dropped, so any wait under one second counts as zero and shows the
            // free layout.
            waitTime = (int)waitTime;
            if (waitTime == 0)
            {
                // The countdown must stop here, or RefreshCountdownTime would keep rewriting the
                // label.
                if(mTimer != null)
                {
                    mTimer.StopTimer();
                }
              
                mIsFree = true;
                mOnePumpMsgLab.gameObject.transform.localPosition = new Vector3(0, -71, 0);
                mOnePumpMsgLab.text = LanguageManager.GetInstance().GetText("summon_free_tip");
                mOneCostParent.SetActive(false);
                mCountdownObj.SetActive(false);
                mFreeTimeObj.SetActive(true);
                mFreeTimeTitleLab.text = LanguageManager.GetInstance().GetText("sumon_free_til");
                mFreeTimeValLab.text = string.Format("{0}/{1}", mSummon.GetSummonAvailableFreeCount(), mSummon.GetSummonMaxFreeCount());

                // With a maximum of 0, the time area is hidden, but only on unlocked items.
                if(mSummon.GetSummonMaxFreeCount() == 0)
                {
                    if (mIsOpen)
                    {
                        mTimeObj.SetActive(false);
                    }
                }
                else if (mSummon.GetSummonAvailableFreeCount() <= 0)
                {
                    // Once the free draws are used up, the single draw goes back to showing its
                    // cost line and cost icons.
                    mOnePumpMsgLab.gameObject.transform.localPosition = new Vector3(-21, -71, 0);
                    mOnePumpMsgLab.text = LanguageManager.GetInstance().GetText("summon_cost_line");
                    // Type 1 keeps the cost icons but shows no cost text. The same rule applies in
                    // the countdown branch and to the ten draw.
                    if(mSummon.GetSummonConfig().GetSummonType() == 1)
                    {
                        mOnePumpMsgLab.text = string.Empty;
                    }
                    mOneCostParent.SetActive(true);
                }

            }
            else
            {
                mTimeObj.SetActive(true);
                mOnePumpMsgLab.gameObject.transform.localPosition = new Vector3(-21, -71, 0);
                mOnePumpMsgLab.text = LanguageManager.GetInstance().GetText("summon_cost_line");
                mOneCostParent.SetActive(true);
                mFreeTimeObj.SetActive(false);
                mCountdownObj.SetActive(true);
                mCountdownTitleLab.text = LanguageManager.GetInstance().GetText("summon_coutdown_til");
                mCountdownValLab.text = "00:00:00";
                if (mSummon.GetSummonConfig().GetSummonType() == 1)
                {
                    mOnePumpMsgLab.text = string.Empty;
                }
                // When free draws exist but none remain, the used-up branch of the free layout is
                // reused instead of a countdown. That call sets mIsFree true, and the assignment
                // after this block clears it again.
                if (mSummon.GetSummonMaxFreeCount() > 0 && mSummon.GetSummonAvailableFreeCount() == 0)
                {
                    RefreshCostMsgDisc(0);
                }
                else
                {
                    SetCountdownTime(waitTime);
                }
                mIsFree = false;


            }

            mTenPumpMsgLab.text = LanguageManager.GetInstance().GetText("summon_cost_line");
            mTenCostParent.SetActive(true);
            if (mSummon.GetSummonConfig().GetSummonType() == 1)
            {
                mTenPumpMsgLab.text = string.Empty;
            }

            if (mSummon.GetSummonMaxFreeCount() > 0 && mSummon.GetSummonAvailableFreeCount() == 0)
            {
                mIsFree = false;
            }
        }

        /// <summary>
        /// Ignored until the hero reaches the config's extend level, and only applied to extendable
        /// items. It swaps the icon sprite and the I/II title suffix. It also toggles the two
        /// effect objects when the card has them.
        /// </summary>
        public void SetExtendMode(bool isExtendMode)
        {
            if (mSummon.GetSummonConfig().GetExtendLevelLimit() > HeroManager.GetInstance().GetLevel())
            {
                return;
            }

            if(mIsCanExtend)
            {
                mIsExtendMode = isExtendMode;
                mBehavior.GetSprite("icon").spriteName = isExtendMode ? "zh_jl_03dj" : "zh_jl_02gj";
                mTitleLab.text = LanguageManager.GetInstance().GetText(mSummon.GetSummonConfig().GetTitleKey()) + (isExtendMode ? "II" : "I");
                mTitleLab_1.text = mTitleLab.text;

                if (mBehavior.GetCtrl("summon_item_diamond_effect_hu") != null)
                {
                    mBehavior.GetCtrl("summon_item_diamond_effect_hu").SetActive(isExtendMode);
                    mBehavior.GetCtrl("summon_item_diamond_effect_bing").SetActive(!isExtendMode);
                }
            }

        }

        /// <summary>
        /// Sets mIsOpen and the lock overlay. It then gives both buttons either their normal
        /// sprites, labels and draw handlers, or the grey versions with the tip handler. The lock
        /// message depends on which limits are positive; when neither is, mOpenLinitMsg keeps its
        /// earlier value.
        /// </summary>
        private void UnClockItem(bool isUnClock)
        {
            mIsOpen = isUnClock;
            mLockObj.SetActive(!isUnClock);

            if(isUnClock)
            {
                mOnePumpBtn.GetComponent<UISprite>().spriteName = "common_xinlan1";
                mTenPumpBtn.GetComponent<UISprite>().spriteName = "common_xinhuang";
                mOnePumpBtnLab.gameObject.SetActive(true);
                mTenPumpBtnLab.gameObject.SetActive(true);
                mOnePumpBtnGrayLab.gameObject.SetActive(false);
                mTenPumpBtnGrayLab.gameObject.SetActive(false);
                UIEventListener.Get(mOnePumpBtn).onClick = OnClickOnePump;
                UIEventListener.Get(mTenPumpBtn).onClick = OnClickTenPump;
            }
            else
            {
                mOnePumpBtn.GetComponent<UISprite>().spriteName = "common_xinhui_1";
                mTenPumpBtn.GetComponent<UISprite>().spriteName = "common_xinhui_1";
                mOnePumpBtnLab.gameObject.SetActive(false);
                mTenPumpBtnLab.gameObject.SetActive(false);
                mOnePumpBtnGrayLab.gameObject.SetActive(true);
                mTenPumpBtnGrayLab.gameObject.SetActive(true);
                UIEventListener.Get(mOnePumpBtn).onClick = OnClickTip;
                UIEventListener.Get(mTenPumpBtn).onClick = OnClickTip;

                mFreeTimeTitleLab.text = string.Empty;
                mFreeTimeValLab.text = string.Empty;

                SummonConfig tempConfig = mSummon.GetSummonConfig();
                if (tempConfig.GetLevelLimit() > 0 && tempConfig.GetVipLimit() > 0)
                {
                    // When both limits are present, the text receives the VIP limit first, then
                    // the level limit.
                    mOpenLinitMsg = string.Format(LanguageManager.GetInstance().GetText("summon_limit_tip"), tempConfig.GetVipLimit(), tempConfig.GetLevelLimit());
                }
                else if(tempConfig.GetLevelLimit() > 0 && tempConfig.GetVipLimit() <= 0)
                {
                    mOpenLinitMsg = string.Format(LanguageManager.GetInstance().GetText("hero_promote_notEnough"),  tempConfig.GetLevelLimit());
                }
                else if (tempConfig.GetLevelLimit() <= 0 && tempConfig.GetVipLimit() > 0)
                {
                    mOpenLinitMsg = string.Format(LanguageManager.GetInstance().GetText("summon_open_limit"), tempConfig.GetVipLimit());
                }
                mLockLab.text = mOpenLinitMsg;
            }

        }

        /// <summary>
        /// The timer is created for the first countdown and reused; it is stopped before starting so
        /// it begins from a clean state.
        /// </summary>
        private void SetCountdownTime(float time)
        {
            // mWaitTime holds whole seconds left, which the timer's callback counts down.
            mWaitTime = time;
            if (mTimer == null)
            {
                mTimer = Timer.Create(mBehavior.gameObject, RefreshCountdownTime);
            }
            mTimer.StopTimer();
            mTimer.StartTimer();
        }

        /// <summary>
        /// Each tick removes one second and ignores the time argument. At zero or below, the timer
        /// stops and the free layout is shown. Otherwise the remainder is split into hours, minutes
        /// and seconds and zero-padded. For example, 3725 becomes 3724, giving 1 hour with 124
        /// left, then 2 minutes and 4 seconds, shown as 01:02:04.
        /// </summary>
        private void RefreshCountdownTime(float time)
        {
            mWaitTime -= 1;
            int total = (int)mWaitTime;
            if (total <= 0)
            {
                mTimer.StopTimer();
                mWaitTime = 0;
                RefreshCostMsgDisc(mWaitTime);
                return;
            }
            int h = total / 3600;
            total %= 3600;
            int m = total / 60;
            total %= 60;
            int s = total;
            string tempH = h.ToString();
            string tempM = m.ToString();
            string tempS = s.ToString();

            // Hours are padded but not capped, so 100 hours or more show three digits.
            if(h < 10)
            {
                tempH = "0" + tempH;
            }

            if(m < 10)
            {
                tempM = "0" + tempM;
            }

            if(s < 10)
            {
                tempS = "0" + tempS;
            }

            mCountdownValLab.text = tempH + ":" + tempM + ":" + tempS;
        }

        /// <summary>
        /// A normal draw asks the module to play its summon animation for this type and waits 1.5
        /// seconds before showing the result panel. A draw started with isGain opens the panel at
        /// once.
        /// </summary>
        private void OnGetSummonObjects(SummonReward inSummonReward)
        {
            if(!mIsGain)
            {
                moduleController.SummonAni(mSummon.GetSummonConfig().GetSummonType());
                mBehavior.StartCoroutine(CreateSummonOnj(inSummonReward, 1.5f));
            }
            else
            {
                mBehavior.StartCoroutine(CreateSummonOnj(inSummonReward, .0f));
            }
            
        }

        /// <summary>
        /// After the delay, the module's blur is turned off and the module is hidden, then the
        /// panel for a single or ten draw opens.
        /// </summary>
        private IEnumerator CreateSummonOnj(SummonReward inSummonReward, float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            
            moduleController.OpenBlur(false);
            moduleController.HideThis();
            inSummonReward.PrintRewardInfo();
            if (inSummonReward.isSingle)
            {
                LoadOneSummonPanel(inSummonReward);
            }
            else
            {
                LoadTenSummonPanel(inSummonReward);
            }
        }

        /// <summary>
        /// Opens only when no single panel is held. CleanSingleItem clears the reference so the
        /// next draw can open one again.
        /// </summary>
        private void LoadOneSummonPanel(SummonReward inSummonReward)
        {

            if (mSingleSummonPanel == null)
            {
                GameObject prefab = AssetBundleLoad.Instance.CreateGameObject("single_summon_panel");
                mSingleSummonPanel = BaseBehavior.GetControllerObj<SingleSummonPanelController>(prefab);
                mSingleSummonPanel.Refresh(inSummonReward, this);
            }
        }

        private void LoadTenSummonPanel(SummonReward inSummonReward)
        {
            if (mMultiSummonPanel == null)
            {
                GameObject prefab = AssetBundleLoad.Instance.CreateGameObject("multi_summon_panel");
                mMultiSummonPanel = BaseBehavior.GetControllerObj<MultiSummonPanelController>(prefab);
                // The multi panel also receives the addExistEidolons part saved in PumpSuccess,
                // and its object is kept in tenObj.
                mMultiSummonPanel.Refresh(inSummonReward, this, mExitEidolonJson);
                tenObj = prefab;
            }
        }

        public void CleanSingleItem()
        {
            mSingleSummonPanel = null;
        }

        public void CleanMultiItem()
        {
            mMultiSummonPanel = null;
        }

        public LSharpBehavior GetBehavior()
        {
            return mBehavior;
        }

        /// <summary>
        /// Called for every card when a draw starts. Input is blocked, the time area and the
        /// guarantee text are hidden, and the card rises 40 units in 0.3 seconds. The card whose
        /// type matches selectId shows its effect and flies up after 1 second. The other cards flip
        /// over and show their back.
        /// </summary>
        public void summonAni(int selectId)
        {
            mOnePumpBtn.GetComponent<BoxCollider>().enabled = false;
            mTenPumpBtn.GetComponent<BoxCollider>().enabled = false;

            // The previous visibility is stored so that ShowCard and ReverceAni can restore it.
            if (mTimeObj.activeSelf)
            {
                mTimeObj.SetActive(false);
                mIsTimeCloseForAni = true;
            }
            else
            {
                mIsTimeCloseForAni = false;
            }

            mMsgLab.gameObject.SetActive(false);
            if (selectId != mSummon.GetSummonConfig().GetSummonType())
            {
                mTweenRot.PlayForward();
                mBehavior.StartCoroutine(HideCard());
                
            }
            else
            {
                mEffectObj.SetActive(true);
                mBehavior.StartCoroutine(FlyOut(1.0f));
               
            }

            mTweenPos.from = mOriVector;
            mTweenPos.to = new Vector3(mOriVector.x, mOriVector.y + 40, mOriVector.z);
            mTweenPos.duration = .3f;
            mTweenPos.ResetToBeginning();
            mTweenPos.PlayForward();
        }

        /// <summary>
        /// Returns the card at once to its rest state. It restores the original position, resets
        /// the rotation tween only if the card is rotated, and shows the front. It also brings back
        /// the hidden parts and makes the buttons clickable again.
        /// </summary>
        public void ReverceAni()
        {
            mEffectObj.SetActive(false);
            this.mBehavior.transform.localPosition = mOriVector;
            mTweenPos.from = mOriVector;
            if(!this.mBehavior.gameObject.transform.localRotation.eulerAngles.Equals(Vector3.zero))
            {
                mTweenRot.ResetToBeginning();
            }
            mTweenPos.ResetToBeginning();
            mNormalCard.SetActive(true);
            mBackCard.SetActive(false);
            mTimeObj.SetActive(mIsTimeCloseForAni);
            mMsgLab.gameObject.SetActive(true);
            mOnePumpBtn.GetComponent<BoxCollider>().enabled = true;
            mTenPumpBtn.GetComponent<BoxCollider>().enabled = true;
        }

        /// <summary>
        /// Plays both tweens backwards from wherever they currently stand. This gives an animated
        /// return, unlike ReverceAni's instant reset.
        /// </summary>
        public void ReverceAniT()
        {
            mTweenRot.PlayReverse();
            mTweenPos.PlayReverse();
        }

        /// <summary>
        /// Restores the front and the controls as ReverceAni does, but leaves position and rotation
        /// as they are.
        /// </summary>
        public void ShowCard()
        {
            mNormalCard.SetActive(true);
            mBackCard.SetActive(false);
            mTimeObj.SetActive(mIsTimeCloseForAni);
            mMsgLab.gameObject.SetActive(true);
            mOnePumpBtn.GetComponent<BoxCollider>().enabled = true;
            mTenPumpBtn.GetComponent<BoxCollider>().enabled = true;
        }
        /// <summary>
        /// Swaps the front for the back halfway through the rotation tween, so the face changes
        /// mid-flip.
        /// </summary>
        private IEnumerator HideCard()
        {
            yield return new WaitForSeconds(mTweenRot.duration / 2.0f);
            mNormalCard.SetActive(false);
            mBackCard.SetActive(true);

        }

        /// <summary>
        /// Starts from where the rising tween ended and moves the card 1750 units above its rest
        /// position in 0.2 seconds.
        /// </summary>
        private IEnumerator FlyOut( float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            mTweenPos.from = mTweenPos.to;
            mTweenPos.ResetToBeginning();
            mTweenPos.to = new Vector3(mOriVector.x, mOriVector.y + 1750, mOriVector.z);
            mTweenPos.duration = .2f;
            mTweenPos.PlayForward();
        }

    }
}
