/*
 * Dialog for exchanging item 3081 into a target item. Create loads the panel and Init records the
 * target and parent controller, reads the parent eidolon's quality, binds confirm and fills the
 * static and dynamic parts. Four OperateBtn instances change middleNum by ±1 or ±5, clamped to [0,
 * maxNum], and RefreshMiddle re-enables the buttons. Confirm sends the amount. The response
 * handler processes the rewards, resets the selection and refreshes the parent.
 */
using UnityEngine;

namespace Base
{
    public class MegnaStoneExchangeController
    {
        #region MemberValues
        /// <summary>
        /// 道具名字
        /// </summary>
        private const string ITEM_NAME = "MegnaStoneExchangePanel";

        private LSharpBehavior mBehavior;

        private UILabel titleTxt;
        private UILabel confirmTxt;
        /// <summary>
        /// 达到目标时候提示
        /// </summary>
        private UILabel megnaStoneExchangeTip;

        private UILabel leftNumTip;
        private UILabel rightNumTip;
        private UILabel middleNumTip;

        private KnapsackItemController megnaItem;
        private KnapsackItemController targetItem;

        private GameObject confirmBtn;

        /// <summary>
        /// 品质
        /// </summary>
        private int quality;

        /// <summary>
        /// 中间数字
        /// </summary>
        private int middleNum = 0;

        /// <summary>
        /// Upper bound for middleNum: the owned count of item 3081, integer-halved when quality is
        /// 5 or more.
        /// </summary>
        private int maxNum = 0;

        /// <summary>
        /// 目标魔纹Id
        /// </summary>
        private int mTargetId;

        private OperateBtn subBtn;
        private OperateBtn sub5Btn;
        private OperateBtn plusBtn;
        private OperateBtn plus5Btn;

        /// <summary>
        /// 父亲控制器
        /// </summary>
        private EidolonAdvanceController parentCtrl;

        #region 按钮操作项
        /// <summary>
        /// Wraps one step button with optional "normal" and "disabled" children and a signed step
        /// amount.
        /// </summary>
        private class OperateBtn
        {
            private Transform btnObj;
            private MegnaStoneExchangeController parentController;
            private GameObject normalObj;
            private GameObject disableObj;
            private int btnOperateNum;
            public OperateBtn(MegnaStoneExchangeController controller, Transform btn, int operateNum)
            {
                btnObj = btn;
                btnOperateNum = operateNum;
                parentController = controller;
                Transform tmpTrans = btn.Find("normal");
                if (tmpTrans != null)
                {
                    normalObj = tmpTrans.gameObject;
                }
                tmpTrans = btn.Find("disabled");
                if (tmpTrans != null)
                {
                    disableObj = tmpTrans.gameObject;
                }
                UIEventListener.Get(btnObj.gameObject).onClick = OnOperate;
            }

            /// <summary>
            /// 设置生效状态
            /// </summary>
            /// <param name="newState"></param>
            public void SetActive(bool newState)
            {

                // Either child may be absent. The BoxCollider is required, and turning it off is
                // what blocks clicks.
                if (normalObj != null)
                {
                    normalObj.SetActive(newState);
                }
                if (disableObj != null)
                {
                    disableObj.SetActive(!newState);
                }
                btnObj.GetComponent<BoxCollider>().enabled = newState;
            }

            private void OnOperate(GameObject noUse)
            {
                // Clamps the new value into [0, maxNum]. Example with maxNum 7: 3 + 5 = 8 becomes
                // 7, and 3 - 5 = -2 becomes 0. With maxNum 0, a plus press gives 1, which is at
                // least 0, so the value stays 0.
                int oldMiddleNum = parentController.middleNum;
                int newMiddleNum = oldMiddleNum + btnOperateNum;
                if (newMiddleNum <= 0)
                {
                    parentController.middleNum = 0;
                }
                else if (newMiddleNum >= parentController.maxNum)
                {
                    parentController.middleNum = parentController.maxNum;
                }
                else
                {
                    parentController.middleNum = newMiddleNum;
                }
                parentController.RefreshMiddle();
            }
        }
        #endregion

        #endregion

        #region MemberMethods
        public MegnaStoneExchangeController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            titleTxt = mBehavior.GetLabel("titleTxt");
            confirmTxt = mBehavior.GetLabel("confirmTxt");
            megnaStoneExchangeTip = mBehavior.GetLabel("megnaStoneExchangeTip");
            // Hidden by default. ResetAndRefreshInfo shows it only for quality 5 or higher.
            megnaStoneExchangeTip.gameObject.SetActive(false);
            leftNumTip = mBehavior.GetLabel("leftRemain");
            rightNumTip = mBehavior.GetLabel("rightRemain");
            middleNumTip = mBehavior.GetLabel("select_num_label");

            megnaItem = BaseBehavior.GetControllerObj<KnapsackItemController>(mBehavior.GetCtrl("megnaItem"));
            targetItem = BaseBehavior.GetControllerObj<KnapsackItemController>(mBehavior.GetCtrl("targetItem"));
            confirmBtn = mBehavior.GetCtrl("confirmBtn");
            // The sign of the amount decides the direction. These buttons share the clamp in
            // OnOperate.
            subBtn = new OperateBtn(this, mBehavior.GetCtrl("sub_btn").transform, -1);
            sub5Btn = new OperateBtn(this, mBehavior.GetCtrl("sub5_btn").transform, -5);
            plusBtn = new OperateBtn(this, mBehavior.GetCtrl("plus_btn").transform, 1);
            plus5Btn = new OperateBtn(this, mBehavior.GetCtrl("plus5_btn").transform, 5);
        }

        public static MegnaStoneExchangeController Create(int targetId, EidolonAdvanceController parent)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(ITEM_NAME);
            MegnaStoneExchangeController mec = BaseBehavior.GetControllerObj<MegnaStoneExchangeController>(obj);
            // The behaviour's constructor has already cached the widgets by the time Init runs.
            mec.Init(targetId, parent);
            return mec;
        }

        /// <summary>
        /// 重新初始化并且刷新
        /// </summary>
        public void ResetAndRefreshInfo()
        {
            // Clears the selection and re-reads stock. Example: 9 owned at quality 5 gives maxNum
            // 4; at quality 4 it stays 9.
            middleNum = 0;
            maxNum = KnapsackManager.GetInstance().GetItemNum(3081);
            if (quality >= 5)
            {
                megnaStoneExchangeTip.gameObject.SetActive(true);
                maxNum = maxNum/2;
            }

            RefreshDynamicPart();
        }

        private void Init(int targetId, EidolonAdvanceController parent)
        {
            mTargetId = targetId;
            parentCtrl = parent;
            // If the config is missing, quality keeps its default of 0, so no halving happens and
            // the tip stays hidden.
            EidolonConfig eidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(parent.GetEidolonId());
            if (eidolonConfig != null)
            {
                quality = eidolonConfig.GetQuality();
            }
            // Order matters: static labels and icons are set before ResetAndRefreshInfo fills the
            // counts and button states.
            BindEvent();
            RefreshStaticPart();
            ResetAndRefreshInfo();
        }


        private void BindEvent()
        {
            UIEventListener.Get(confirmBtn).onClick = OnConfirm;
        }

        /// <summary>
        /// 刷新静态部分
        /// </summary>
        private void RefreshStaticPart()
        {
            titleTxt.text = LanguageManager.GetInstance().GetText("megna_stone_panel_title");
            confirmTxt.text = LanguageManager.GetInstance().GetText("confirm_title");
            megnaStoneExchangeTip.text = LanguageManager.GetInstance().GetText("megnaStoneExchangeTip");
            KnapsackItem megnaKnapsackItem = KnapsackItem.Create(3081, 1, 0);
            megnaItem.Refresh(megnaKnapsackItem, false, false);
            KnapsackItem targetKnapsackItem = KnapsackItem.Create(mTargetId, 1, 0);
            targetItem.Refresh(targetKnapsackItem, false, false);
        }

        /// <summary>
        /// 刷新动态部分
        /// </summary>
        private void RefreshDynamicPart()
        {
            RefreshUp();
            RefreshMiddle();
        }

        /// <summary>
        /// 刷新上半部，左右数字
        /// </summary>
        private void RefreshUp()
        {
            // Both sides use the same format text, filled with the owned count of 3081 and of the
            // target item.
            leftNumTip.text = string.Format(LanguageManager.GetInstance().GetText("have_something_num"), KnapsackManager.GetInstance().GetItemNum(3081));
            rightNumTip.text = string.Format(LanguageManager.GetInstance().GetText("have_something_num"), KnapsackManager.GetInstance().GetItemNum(mTargetId));
        }

        /// <summary>
        /// 刷新中间部分
        /// </summary>
        private void RefreshMiddle()
        {
            middleNumTip.text = middleNum.ToString();
            // Minus buttons are enabled only above 0, and plus buttons only below maxNum.
            subBtn.SetActive(middleNum > 0);
            sub5Btn.SetActive(middleNum > 0);
            plusBtn.SetActive(middleNum < maxNum);
            plus5Btn.SetActive(middleNum < maxNum);
        }


        /// <summary>
        /// 确认按钮点击
        /// </summary>
        private void OnConfirm(GameObject noUse)
        {
            // A zero selection sends nothing.
            if (middleNum == 0)
            {
                return;
            }
            // OnExchangeConfirm runs only when the server answers this command.
            SocketNetCommand commend = new SocketNetCommand(mBehavior, NetProtocol.ON_MEGNA_STONE_EXCHANGE, OnExchangeConfirm);
            commend.AddField("eidolonId", GetTargetId());
            commend.AddField("num", middleNum);
            SocketManager.GetInstance().Send(commend);
        }

        /// <summary>
        /// 获取目标魔纹ID
        /// </summary>
        /// <returns></returns>
        private int GetTargetId()
        {
            // Keeps the last three digits of the target id and adds 70000, e.g. 12345 gives 70345.
            return 70000 + (mTargetId % 1000);
        }


        /// <summary>
        /// 兑换成功
        /// </summary>
        /// <param name="json"></param>
        private void OnExchangeConfirm(JsonValue json)
        {
            // Rewards are processed first so that the reset re-reads updated counts. The parent is
            // then refreshed for its own eidolon id.
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            ResetAndRefreshInfo();
            parentCtrl.Default_Refresh(parentCtrl.GetEidolonId());
        }
        #endregion
    }
}
