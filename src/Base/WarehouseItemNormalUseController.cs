/*
 * Runs the panel for using a chosen number of one item type. Create loads the panel prefab, and
 * Init wires the buttons, stores the type and builds the header before Refresh reads the owned
 * count and unit price for that type. The minus, plus and max buttons keep the chosen count
 * between 1 and the owned count by switching each button's normal look, disabled look and collider
 * together. Every count change goes through RefreshSelectNum. Confirming sends the type and count
 * to the server; success applies the returned currency, reports to actSellItemSuccess and closes,
 * while failure shows a tip and closes.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using ICSharpCode.SharpZipLib.Zip;
using ResInfo = System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Collections.Generic.Dictionary<System.IO.FileInfo, long>>>;
namespace Base
{
    public class WarehouseItemNormalUseController
    {
        private const string GUI_PATH = "WarehouseItemNormalUsePanel";

        public GameObject subtractlBtnObj = null;
        public GameObject addBtnObj = null;
        public GameObject maxBtnObj = null;
        public GameObject affirmSellBtnObj = null;
        public UILabel selectNumLabel = null;

        public BJLanguageTextPair selectText = null;
        public BJLanguageTextPair affirmSellText = null;

        public GameObject subtractlBtnNormal = null;
        public GameObject subtractlBtnDisabled = null;
        public GameObject addBtnNormal = null;
        public GameObject addBtnDisabled = null;
        public GameObject maxBtnNormal = null;
        public GameObject maxBtnDisabled = null;
        public GameObject exitBtn_ = null;

        public int mType;
        /// <summary>
        /// The chosen count starts at 1 and stays at least 1, because the minus button is disabled
        /// whenever the count reaches 1.
        /// </summary>
        public int mBuyKnapsackItemNum = 1;
        public int mIsHeroEquipment;
        public int mSellUnitPriceNum;
        /// <summary>
        /// Unit price times the chosen count, recomputed on each count change.
        /// </summary>
        public int mGetTotalPricesNum;
        public GuildStandItemHeadInfoController mItemHeadInfoController;

        public UIComponent mRoot;
        public LSharpBehavior mBehavior;

        public Action<int> onClose;
        public System.Action<int, int> actSellItemSuccess;
        public WarehouseItemNormalUseController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }
        public static WarehouseItemNormalUseController Create(int type)
        {
            GameObject newObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            WarehouseItemNormalUseController comp = BaseBehavior.GetControllerObj<WarehouseItemNormalUseController>(newObj);
            comp.Init(type);

            return comp;
        }

        public void Init(int type)
        {
            // Controls are looked up and listeners attached before mType is set; the header
            // controller and Refresh both use mType, so it must be assigned before them.
            InitModle();
            AddListener();

            mType = type;
            mItemHeadInfoController = new GuildStandItemHeadInfoController(mBehavior, mType);
            Refresh();
        }
        public void InitModle()
        {
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            subtractlBtnObj = mBehavior.GetCtrl("wis_subtractl_btn");
            addBtnObj = mBehavior.GetCtrl("wis_add_btn");
            maxBtnObj = mBehavior.GetCtrl("wis_max_btn");
            affirmSellBtnObj = mBehavior.GetCtrl("wis_affirm_sell_btn");
            exitBtn_ = mBehavior.GetCtrl("exitBtn");

            subtractlBtnNormal = mBehavior.GetCtrl("subtractl_btn_normal");
            subtractlBtnDisabled = mBehavior.GetCtrl("subtractl_btn_disabled");
            addBtnNormal = mBehavior.GetCtrl("add_btn_normal");
            addBtnDisabled = mBehavior.GetCtrl("add_btn_disabled");
            maxBtnNormal = mBehavior.GetCtrl("max_btn_normal");
            maxBtnDisabled = mBehavior.GetCtrl("max_btn_disabled");

            selectNumLabel = mBehavior.GetLabel("wis_select_num_label");

            selectText = mBehavior.GetTextPair("wis_select_use_label");
            affirmSellText = mBehavior.GetTextPair("wis_affirm_use_btn_label");

            UIEventListener.Get(exitBtn_).onClick = OnExitPanel;
        }

        public void AddListener()
        {
            UIEventListener.Get(subtractlBtnObj).onClick = OnClickSubtractlBtn;
            UIEventListener.Get(addBtnObj).onClick = OnClickAddBtn;
            UIEventListener.Get(maxBtnObj).onClick = OnClickMaxBtn;
            UIEventListener.Get(affirmSellBtnObj).onClick = OnClickAffirmUseBtn;
        }

        private void Refresh()
        {
            // The count starts at 1, so minus starts disabled.
            subtractlBtnNormal.SetActive(false);
            subtractlBtnDisabled.SetActive(true);
            subtractlBtnObj.GetComponent<Collider>().enabled = false;
            // With exactly one owned, 1 is already the maximum, so plus and max are disabled too;
            // any other owned count leaves those buttons as they are.
            if (KnapsackManager.GetInstance().GetItemNum(mType) == 1)
            {
                addBtnNormal.SetActive(false);
                addBtnDisabled.SetActive(true);
                maxBtnNormal.SetActive(false);
                maxBtnDisabled.SetActive(true);
                addBtnObj.GetComponent<Collider>().enabled = false;
                maxBtnObj.GetComponent<Collider>().enabled = false;
            }

            mSellUnitPriceNum = WarehouseManager.GetInstance().GetItemPrice(mType);
            // The total starts equal to one unit's price, matching the count of 1.
            mGetTotalPricesNum = mSellUnitPriceNum;
            RefreshSelectNum();
            selectText.Refresh();
            affirmSellText.Refresh();
        }

        private void RefreshSelectNum()
        {
            // Example: 3 chosen out of 10 owned shows "3/10", and a unit price of 20 gives a total
            // of 60.
            selectNumLabel.text = string.Format("{0}/{1}", mBuyKnapsackItemNum, KnapsackManager.GetInstance().GetItemNum(mType));
            mGetTotalPricesNum = mSellUnitPriceNum * mBuyKnapsackItemNum;
        }

        /// <summary>
        /// 点击减号
        /// </summary>
        /// <param name="go"></param>
        public void OnClickSubtractlBtn(GameObject go)
        {
            // Leaving the maximum re-enables plus and max before the decrement; for example, with
            // 5 owned, going from 5 to 4 turns them back on.
            if (mBuyKnapsackItemNum == KnapsackManager.GetInstance().GetItemNum(mType))
            {
                addBtnNormal.SetActive(true);
                addBtnDisabled.SetActive(false);

                maxBtnNormal.SetActive(true);
                maxBtnDisabled.SetActive(false);
                addBtnObj.GetComponent<Collider>().enabled = true;
                maxBtnObj.GetComponent<Collider>().enabled = true;
            }

            mBuyKnapsackItemNum--;

            // Reaching 1 disables minus, which is what stops the count from falling below 1.
            if (mBuyKnapsackItemNum == 1)
            {
                subtractlBtnNormal.SetActive(false);
                subtractlBtnDisabled.SetActive(true);
                subtractlBtnObj.GetComponent<Collider>().enabled = false;
            }
            RefreshSelectNum();
        }

        /// <summary>
        /// 点击加号
        /// </summary>
        /// <param name="go"></param>
        public void OnClickAddBtn(GameObject go)
        {
            mBuyKnapsackItemNum++;
            // Any count above 1 allows minus again; for example, with 3 owned, going from 1 to 2
            // enables minus, and going from 2 to 3 disables plus and max.
            if (mBuyKnapsackItemNum > 1)
            {
                subtractlBtnNormal.SetActive(true);
                subtractlBtnDisabled.SetActive(false);
                subtractlBtnObj.GetComponent<Collider>().enabled = true;
            }

            if (mBuyKnapsackItemNum == KnapsackManager.GetInstance().GetItemNum(mType))
            {
                addBtnNormal.SetActive(false);
                addBtnDisabled.SetActive(true);

                maxBtnNormal.SetActive(false);
                maxBtnDisabled.SetActive(true);
                addBtnObj.GetComponent<Collider>().enabled = false;
                maxBtnObj.GetComponent<Collider>().enabled = false;
            }
            RefreshSelectNum();
        }

        /// <summary>
        /// 点击最大按钮
        /// </summary>
        /// <param name="go"></param>
        public void OnClickMaxBtn(GameObject go)
        {
            // Jumps straight to the owned count and sets all three buttons to match the top of the
            // range.
            mBuyKnapsackItemNum = KnapsackManager.GetInstance().GetItemNum(mType);
            subtractlBtnNormal.SetActive(true);
            subtractlBtnDisabled.SetActive(false);

            addBtnNormal.SetActive(false);
            addBtnDisabled.SetActive(true);

            maxBtnNormal.SetActive(false);
            maxBtnDisabled.SetActive(true);
            subtractlBtnObj.GetComponent<Collider>().enabled = true;
            addBtnObj.GetComponent<Collider>().enabled = false;
            maxBtnObj.GetComponent<Collider>().enabled = false;
            RefreshSelectNum();
        }

        /// <summary>
        /// 点击确认使用
        /// </summary>
        /// <param name="go"></param>
        public void OnClickAffirmUseBtn(GameObject go)
        {
            // The request carries only the item type and the chosen count; the result arrives in
            // UseItemSucceed or UseItemFail.
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_USE_PPPOTION,
                UseItemSucceed, UseItemFail);
            cmd.AddField("materialType", mType);
            cmd.AddField("num", mBuyKnapsackItemNum);
            SocketManager.GetInstance().Send(cmd);
        }

        public void UseItemSucceed(JsonValue json)
        {
            // Currency changes from the response are applied before listeners hear of the use, and
            // the panel is ended last.
            RewardManager.GetInstance().ProcessCurrency(json);
            if (actSellItemSuccess != null)
            {
                actSellItemSuccess(mType, mBuyKnapsackItemNum);
            }
            mRoot.End();

        }

        private void UseItemFail(JsonValue jsonData)
        {
            // On failure the panel still closes, and actSellItemSuccess is not called.
            WeakTipController.Create(LanguageManager.GetInstance().GetText("use_item_fail"), true);
            mRoot.End();
        }

        private void OnExitPanel(GameObject go)
        {
            // onClose is given the item type before the panel ends; it is called only from the
            // exit button, not on the success or failure paths.
            if (onClose != null)
            {
                onClose(mType);
            }
            mRoot.End();
        }
    }
}
