/*
 * Drives one entry of a trusteeship list whose confirm button either opens a purchase panel or
 * spends one potion item, depending on the PPType passed to Create. Create instantiates the prefab
 * under a parent, fetches the controller that the constructor has already bound to the entry's
 * labels, button and click listener, and then calls Init, which sets mState and fills the texts.
 * OnGet branches on mState: state 1 goes to CreateBuyPP, and states 2 and 3 send a use request
 * over the socket whose reply returns to UseItemSucceed or UseItemFail. After a successful use the
 * shared label on StartTrusteeshipController is rewritten, and the button is disabled once the
 * stack reaches zero.
 */
using System;
using Random = UnityEngine.Random;
using UnityEngine;
using Newtonsoft.Json;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using Debug = UnityEngine.Debug;

namespace Base
{
    public class StartTrusteeshipItemController
    {
        /// <summary>
        /// Behaviour on the entry prefab; every widget below is looked up through it by name in the
        /// constructor.
        /// </summary>
        LSharpBehavior mBehavior;
        UIComponent mRoot;
        UILabel titleLabel;
        UILabel messageLabel;
        UILabel label;
        UILabel btnLab_;
       
        GameObject ensureBtn;
        UISprite sprite;

        /// <summary>
        /// Selects the entry's role: 0 for PPType.none, 1 for buying, 2 for the MINIPP item and 3
        /// for the MAXPP item. It is set only in Init and read by OnGet, RefreshALL and
        /// UseItemSucceed.
        /// </summary>
        private int mState;

        /// <summary>
        /// Local copies of the MINIPP and MAXPP item counts, captured at the end of Init. OnGet
        /// decrements them as it sends each use request, and shows the decremented number before
        /// the server replies.
        /// </summary>
        int remainlowNum;
        int remainhighNum;
        int pp;

        /// <summary>
        /// Last remaining/total purchase text; for example, RemainTimes 2 and TotalTimes 5 give
        /// "2/5".
        /// </summary>
        string value;

        protected short buyCommandID_;
        protected bool haveHighPpUse = false;
        protected bool haveLowPpUse = false;

        private SystemDelegate.VoidDelegate notifDel = null;

        /// <summary>
        /// Binds widgets by name and hooks the confirm button. mState is still 0 here, so clicks do
        /// nothing until Init has run.
        /// </summary>
        public StartTrusteeshipItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            btnLab_ = mBehavior.GetLabel("startTrusteeship_confirm");
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            titleLabel = mBehavior.GetLabel("titleLabel");
            messageLabel = mBehavior.GetLabel("remain_timce_label");
            ensureBtn = mBehavior.GetCtrl("comfirm_btn");
            label = mBehavior.GetLabel("message_label");
            sprite = mBehavior.GetSprite("pp_sprite");
            AddListener();
        }

        /// <summary>
        /// Instantiates preObj as a child of parent, then initialises the controller attached to
        /// the new object for the given type. Init has to follow construction because the
        /// constructor does not receive the type.
        /// </summary>
        public static StartTrusteeshipItemController Create(GameObject preObj, GameObject parent,PPType type)
        {
            GameObject itemObj = NGUITools.AddChild(parent, preObj);
            StartTrusteeshipItemController controller = BaseBehavior.GetControllerObj<StartTrusteeshipItemController>(itemObj);
            controller.Init(type);
            return controller;
        }

        /// <summary>
        /// While RemainTimes is above zero, this opens the purchase panel through reflection,
        /// passing the buy info and the PP currency type. At zero it opens the no-times tip
        /// instead, with the current buy count as its text.
        /// </summary>
        public void CreateBuyPP()
        {
            CoinPpInfo ppInfo = PlayerInfo.GetInstance().GetBuyPpInfo();
            if (ppInfo.RemainTimes > 0)
            {
                RefEnv.Instance.CallStatic("Base.BuyMoneyPanelController", "Create",
                new Type[] { typeof(CoinPpInfo), typeof(int) }, new object[] { ppInfo, Constant.CURRENCY_TYPE_PP });
            }
            else
            {
                string tipText = ppInfo.CurBuyTimes.ToString();
                string title = "buy_money_pp_title_label";
                RefEnv.Instance.CallStatic("Base.BuyMoneyNoTimesTipController", "Create",
                new Type[] { typeof(string), typeof(string) }, new object[] { tipText, title });
            }
        }

        private void AddListener()
        {
            UIEventListener.Get(ensureBtn).onClick = OnGet;
        }

        private void OnGet(GameObject go)
        {
            if (mState == 0)
            {
            }
            else if (mState == 1)
            {
                CreateBuyPP();
            }
            else if (mState == 2)
            {
                // Guard on the local count, so that a count of zero sends nothing even if the
                // button can still be clicked.
                if (remainlowNum > 0)
                {
                    remainlowNum--;
                    messageLabel.text = remainlowNum.ToString();
                    // Each click consumes exactly one item; the reply is routed to UseItemSucceed
                    // or UseItemFail.
                    SocketNetCommand request = new SocketNetCommand(NetProtocol.ON_USE_PPPOTION, UseItemSucceed, UseItemFail);
                    request.AddField("materialType", Constant.CURRENCY_TYPE_MINIPP);
                    request.AddField("num", 1);
                    SocketManager.GetInstance().Send(request);
                }
            }
            else if (mState == 3)
            {
                if (remainhighNum > 0)
                {
                    remainhighNum--;
                    messageLabel.text = remainhighNum.ToString();
                    SocketNetCommand request = new SocketNetCommand(NetProtocol.ON_USE_PPPOTION, UseItemSucceed, UseItemFail);
                    request.AddField("materialType", Constant.CURRENCY_TYPE_MAXPP);
                    request.AddField("num", 1);
                    SocketManager.GetInstance().Send(request);
                }
            }
        }

        /// <summary>
        /// Re-reads the purchase info and rewrites the counter in the same remaining/total form
        /// that the buy state uses in Init.
        /// </summary>
        public void BuyRefresh()
        {
            CoinPpInfo ppInfo = PlayerInfo.GetInstance().GetBuyPpInfo();
            value = ppInfo.RemainTimes.ToString() + "/" + ppInfo.TotalTimes().ToString();
            messageLabel.text = value;
        }

        /// <summary>
        /// Entry points for re-checking stock from outside. They update only the button and the
        /// availability flags, not the message label.
        /// </summary>
        public void LowRefresh()
        {
            HaveLowPp();
        }

        public void HighRefresh()
        {
            HaveHighPp();
        }

        /// <summary>
        /// Shows a localized weak tip; the local count already decremented in OnGet is left
        /// unchanged.
        /// </summary>
        private void UseItemFail(JsonValue json)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("use_item_fail"), true);
        }

        /// <summary>
        /// The currency changes in the reply are applied first, so the counts read afterwards
        /// already include the potion just used. For example, holding 40 of a maximum of 100 writes
        /// "40/100" to the shared label.
        /// </summary>
        private void UseItemSucceed(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            if (mState == 2)
            {
                StartTrusteeshipController.mNowPPLabel.text = KnapsackManager.GetInstance().GetItemNum(Constant.CURRENCY_TYPE_PP) + "/" + KnapsackManager.GetInstance().GetMaxPp();
                HaveLowPp();
            }
            else if (mState == 3)
            {
                StartTrusteeshipController.mNowPPLabel.text = KnapsackManager.GetInstance().GetItemNum(Constant.CURRENCY_TYPE_PP) + "/" + KnapsackManager.GetInstance().GetMaxPp();
                HaveHighPp();
            }
        }

        /// <summary>
        /// When no MAXPP items remain, this disables both the UIButton visuals and its BoxCollider,
        /// so the button stops receiving clicks; otherwise it only records that an item is
        /// available.
        /// </summary>
        private void HaveHighPp()
        {
            if (KnapsackManager.GetInstance().GetItemNum(Constant.CURRENCY_TYPE_MAXPP) == 0)
            {
                ensureBtn.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
                ensureBtn.GetComponent<BoxCollider>().enabled = false;
                haveHighPpUse = false;
            }
            else
            {
                haveHighPpUse = true;
            }
        }

        /// <summary>
        /// Same check as HaveHighPp, applied to the MINIPP item.
        /// </summary>
        private void HaveLowPp()
        {
            if (KnapsackManager.GetInstance().GetItemNum(Constant.CURRENCY_TYPE_MINIPP) == 0)
            {
                ensureBtn.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
                ensureBtn.GetComponent<BoxCollider>().enabled = false;
                haveLowPpUse = false;
            }
            else
            {
                haveLowPpUse = true;
            }
        }

        /// <summary>
        /// mState is set before RefreshALL because RefreshALL chooses its texts from mState. The
        /// three counts at the end are captured for every type, including none.
        /// </summary>
        void Init(PPType type)
        {
            if (type == PPType.buyPp)
            {
                mState = 1;

                CoinPpInfo ppInfo = PlayerInfo.GetInstance().GetBuyPpInfo();
                value = ppInfo.RemainTimes.ToString() + "/" + ppInfo.TotalTimes().ToString();
                messageLabel.text = value;

                RefreshALL();
                label.text = LanguageManager.GetInstance().GetText("trusteeship_remaintimcs");
            }
            else if (type == PPType.miniPp)
            {
                mState = 2;
                RefreshALL();
                messageLabel.text = KnapsackManager.GetInstance().GetItemNum(Constant.CURRENCY_TYPE_MINIPP).ToString();
                label.text = LanguageManager.GetInstance().GetText("trusteeship_num");
            }
            else if (type == PPType.maxPp)
            {
                mState = 3;
                RefreshALL();
                messageLabel.text = KnapsackManager.GetInstance().GetItemNum(Constant.CURRENCY_TYPE_MAXPP).ToString();
                label.text = LanguageManager.GetInstance().GetText("trusteeship_num");
            }
            else if (type == PPType.none)
            {
                mState = 0;
            }
            remainlowNum = int.Parse(KnapsackManager.GetInstance().GetItemNum(Constant.CURRENCY_TYPE_MINIPP).ToString());
            remainhighNum = int.Parse(KnapsackManager.GetInstance().GetItemNum(Constant.CURRENCY_TYPE_MAXPP).ToString());
            pp = int.Parse(KnapsackManager.GetInstance().GetItemNum(Constant.CURRENCY_TYPE_PP).ToString());
        }

        /// <summary>
        /// Rewrites the button caption, title and counter for the current mState. For the item
        /// states it also disables the button when the stack is empty, and state 0 leaves the
        /// widgets untouched.
        /// </summary>
        public void RefreshALL()
        {
            if(mState == 0)
            {
            }
            else  if (mState == 1)
            {
                btnLab_.text = LanguageManager.GetInstance().GetText("growth_fund_btn_lab");
                titleLabel.text = LanguageManager.GetInstance().GetText("trusteeship_buypp");

                CoinPpInfo ppInfo = PlayerInfo.GetInstance().GetBuyPpInfo();
                value = ppInfo.RemainTimes.ToString() + "/" + ppInfo.TotalTimes().ToString();
                messageLabel.text = value;
            }
            else if (mState == 2)
            {
                btnLab_.text = LanguageManager.GetInstance().GetText("warehouse_title_use");
                messageLabel.text = KnapsackManager.GetInstance().GetItemNum(Constant.CURRENCY_TYPE_MINIPP).ToString();
                titleLabel.text = LanguageManager.GetInstance().GetText("trusteeship_lowpp");
                if (KnapsackManager.GetInstance().GetItemNum(Constant.CURRENCY_TYPE_MINIPP) == 0)
                {
                    ensureBtn.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
                    ensureBtn.GetComponent<BoxCollider>().enabled = false;
                }
            }
            else if (mState == 3)
            {
                btnLab_.text = LanguageManager.GetInstance().GetText("warehouse_title_use");
                messageLabel.text = KnapsackManager.GetInstance().GetItemNum(Constant.CURRENCY_TYPE_MAXPP).ToString();
                titleLabel.text = LanguageManager.GetInstance().GetText("trusteeship_highpp");
                if (KnapsackManager.GetInstance().GetItemNum(Constant.CURRENCY_TYPE_MAXPP) == 0)
                {
                    ensureBtn.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
                    ensureBtn.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }
    }
}
