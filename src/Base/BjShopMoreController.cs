/*
 * Builds a recharge panel that fetches a goods list from the server and shows one item per
 * eligible good, next to a row of four payment options where one is marked selected at a time. The
 * constructor wires every control by name, registers click handlers, selects the first option, and
 * subscribes to a NextFrame event. That event sends the goods request. Its reply fills data_,
 * schedules downContainer to be disabled one coroutine step later, and rebuilds the grid. The shop
 * type is static, so SetShopType must run before the panel is created, and each item controller
 * receives both that type and this instance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class BjShopMoreController
    {
        public UILabel titleLabel;
        public UIWidget downContainer;
        public UIGrid container;
        public GameObject preMonthCard;
        public GameObject preNormalItem;

        private UIComponent root_;
        private LSharpBehavior behavior_;
        private Camera mCamera;
        private GameObject mExitBtn;
        private GameObject mExitBg;

        /// <summary>
        /// Accumulates every good parsed from server replies, and RefreshDown rebuilds the grid
        /// from this list. Entries are only added here, never removed.
        /// </summary>
        private List<GoodsInfo> data_ = new List<GoodsInfo>();
        private List<GameObject> firstPayRewards_ = new List<GameObject>();
        private List<WebGoodItemController> goodsControllers_ = new List<WebGoodItemController>();
        /// <summary>
        /// Static, so a type set on the payment form before this panel exists is read by this
        /// instance and by every later one until it is changed. Before any set it holds the enum's
        /// default zero value.
        /// </summary>
        private static ThirdShopType mShopType = default(ThirdShopType);
        /// <summary>
        /// Code of the selected payment option. It starts at 1, which is the value OnDtac sets
        /// during construction, and each option handler overwrites it.
        /// </summary>
        private int payType = 1;
        //  切換支付平台
        private UILabel thirdPayTitleLabel;
        private GameObject dtacPayObj;
        private GameObject dtacPaySelectObj;
        private GameObject dtacCashCardPayObj;
        private GameObject dtacCashCardPaySelectObj;
        private GameObject otherPayObj;
        private GameObject otherPaySelectObj;
        private GameObject trueMoneyPayObj;
        private GameObject trueMoneyPaySelectObj;
        public static void SetShopType(ThirdShopType type)
        {
            mShopType = type;
        }

        public BjShopMoreController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        /// <summary>
        /// Resolves every control through the behaviour's name lookups, so a renamed prefab child
        /// breaks the text assignments and listener hookups that follow. The call to OnDtac(null)
        /// at the end works because the handler ignores its argument, and it makes the first option
        /// appear selected before any click.
        /// </summary>
        public void InitStart()
        {
            root_ = behavior_.gameObject.GetComponent<UIComponent>();
            mCamera = UIManager.GetInstance().camera3D;
            titleLabel = behavior_.GetLabel("vip_title");
            titleLabel.text = LanguageManager.GetInstance().GetText("more_recharge_title");
            downContainer = behavior_.GetWidget("down_container_widget");
            container = behavior_.GetGrid("down_container_grid");
            preMonthCard = behavior_.GetCtrl("web_good_obj");
            mExitBtn = behavior_.GetCtrl("ReturnButton");
            mExitBg = behavior_.GetCtrl("exit_bg");
            thirdPayTitleLabel = behavior_.GetLabel("third_pay_title");
            thirdPayTitleLabel.text = LanguageManager.GetInstance().GetText("select_third_pay_ment");
            dtacPayObj = behavior_.GetCtrl("dtac_obj");
            dtacPaySelectObj = behavior_.GetCtrl("dtac_selected_obj");
            dtacCashCardPayObj = behavior_.GetCtrl("dtac_cash_card_obj");
            dtacCashCardPaySelectObj = behavior_.GetCtrl("dtac_cash_card_selected_obj");
            otherPayObj = behavior_.GetCtrl("other_pay_obj");
            otherPaySelectObj =  behavior_.GetCtrl("other_pay_selected_obj");
            trueMoneyPayObj = behavior_.GetCtrl("true_money_obj");
            trueMoneyPaySelectObj = behavior_.GetCtrl("true_money_selected_obj");
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mExitBg).onClick = OnExit;

            UIEventListener.Get(dtacPayObj).onClick = OnDtac;
            UIEventListener.Get(dtacCashCardPayObj).onClick = OnDtacCashCard;
            UIEventListener.Get(trueMoneyPayObj).onClick = OnTrueMoney;
            UIEventListener.Get(otherPayObj).onClick = OnOtherPay;
            // Init only subscribes to NextFrame, so the goods request waits for that event instead
            // of firing from the constructor.
            Init();
            OnDtac(null);
        }

        private void Init()
        {
            root_.AddEventListener("NextFrame", NextFrame, behavior_.GetInstanceID().ToString());
        }

        private void NextFrame(GameObject go)
        {
            RequestGoods();
        }

        private void RequestGoods()
        {
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_GET_GOODS, RequestGoodsSuccess);
            cmd.SetHost(PlatformMetaData.Instance.slbHost);
            cmd.SetPort(PlatformMetaData.Instance.slbPort);
            cmd.UseSign();
            // One particular shop type sends the literal "web" as storeId. Every other type sends
            // its enum member name through ToString.
            cmd.AddField("storeId", mShopType == ThirdShopType.xsolla ? "web" : mShopType.ToString());
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Parses each entry of the reply's goods array into a GoodsInfo and appends it to data_.
        /// Goods from an earlier reply are not cleared here, so a second reply adds to them before
        /// the grid is rebuilt.
        /// </summary>
        private void RequestGoodsSuccess(JsonValue jsonData)
        {
            // Only starts the coroutine, so the widget is disabled a step after this handler
            // finishes, not before the parsing below.
            RefreshTablePos();
            JsonValue goodsList = jsonData.Get("goods");
            for (int i = 0; i < goodsList.GetLength(); i++)
            {
                GoodsInfo goodsInfo = new GoodsInfo();
                goodsInfo.Init(goodsList.Get(i));
                data_.Add(goodsInfo);
            }

            RefreshDown();
        }

        /// <summary>
        /// Empties the grid through BJUtility.ClearChild and clears goodsControllers_ before
        /// cloning the hidden template once per good that passes the filters below.
        /// </summary>
        private void RefreshDown()
        {
            BJUtility.ClearChild(container.gameObject);

            goodsControllers_.Clear();
            preMonthCard.SetActive(false);

            foreach (GoodsInfo goodsInfo in data_)
            {
                // Goods whose type is above 1000 are never listed in this panel.
                if(goodsInfo.GetType() > 1000)
                    continue;
                if(goodsInfo.GetType() == 2 || goodsInfo.GetType() == 3)
                {
                    //月卡、至尊卡从配置里获取
                    if(int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("diamond_card_is_open")) == 0)
                        continue;
                    // A type 2 good is hidden while a month card is held and its end-time value
                    // parses above 3. For example, 5 hides the good and 3 keeps it listed.
                    if(goodsInfo.GetType() == 2 && VipManager.GetInstance().HasCard(CardType.monthCard) && 
                        int.Parse(VipManager.GetInstance().GetMonthCardInfo().GetEndTime()) > 3)
                        continue;
                    // A type 3 good is hidden whenever the final card is held, with no end-time
                    // check.
                    if(goodsInfo.GetType() == 3 && VipManager.GetInstance().HasCard(CardType.finalCard))
                        continue;
                }

                // The template was deactivated above, so each clone starts inactive and has to be
                // switched on.
                GameObject checkItem = NGUITools.AddChild(container.gameObject, preMonthCard);
                checkItem.SetActive(true);
                // Each item controller receives the good, this panel, and the shop type that is
                // current when the grid is rebuilt.
                WebGoodItemController goodsController = BaseBehavior.GetControllerObj<WebGoodItemController>(checkItem);
                goodsController.Init(goodsInfo, this, mShopType);
                goodsControllers_.Add(goodsController);
            }

            // Lays out the newly added children. Without this call the clones keep the template's
            // position.
            container.Reposition();
        }

        /// <summary>
        /// Ends the root UIComponent, the same as OnExit, and is public so code holding this
        /// controller can close the panel.
        /// </summary>
        public void ExitPanel()
        {
            root_.End();
        }

        private void RefreshTablePos()
        {
            behavior_.StartCoroutine(DelayCloseContainer());
        }

        /// <summary>
        /// Yields once before disabling downContainer, so the widget stays enabled through the step
        /// in which the goods reply is handled.
        /// </summary>
        private IEnumerator<int> DelayCloseContainer()
        {
            yield return 1;
            downContainer.enabled = false;
        }

        /// <summary>
        /// Both the return button and the exit background route here.
        /// </summary>
        private void OnExit(GameObject go)
        {
            root_.End();
        }

        // 切换DTAC
        private void OnDtac(GameObject go)
        {
            // Each option handler sets payType and shows only its own selection marker while
            // hiding the other three, which keeps exactly one marker visible.
            payType = 1;
            dtacPaySelectObj.gameObject.SetActive(true);
            dtacCashCardPaySelectObj.gameObject.SetActive(false);
            trueMoneyPaySelectObj.gameObject.SetActive(false);
            otherPaySelectObj.gameObject.SetActive(false);
        }
        // 切换DTAC卡充配置
        private void OnDtacCashCard(GameObject go)
        {
            payType = 341;
            dtacPaySelectObj.gameObject.SetActive(false);
            dtacCashCardPaySelectObj.gameObject.SetActive(true);
            trueMoneyPaySelectObj.gameObject.SetActive(false);
            otherPaySelectObj.gameObject.SetActive(false);
        }
        // 切换truemoney
        private void OnTrueMoney(GameObject go)
        {
            payType = 340;
            dtacPaySelectObj.gameObject.SetActive(false);
            dtacCashCardPaySelectObj.gameObject.SetActive(false);
            trueMoneyPaySelectObj.gameObject.SetActive(true);
            otherPaySelectObj.gameObject.SetActive(false);
        }
        // 切换其他支付方式
        private void OnOtherPay(GameObject go)
        {
            payType = 331;
            dtacPaySelectObj.gameObject.SetActive(false);
            dtacCashCardPaySelectObj.gameObject.SetActive(false);
            trueMoneyPaySelectObj.gameObject.SetActive(false);
            otherPaySelectObj.gameObject.SetActive(true);
        }
        /// <summary>
        /// Returns the code of the last selected option. It is 1 until another option is clicked.
        /// </summary>
        public int GetPayType()
        {
            return payType;
        }
    }
}
