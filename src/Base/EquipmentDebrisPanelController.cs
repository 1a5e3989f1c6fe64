/*
 * Panel that turns fragments of one type into the matching equipment. The fragment type maps to an
 * equipment id, and a result of 0 ends the window at once. Refresh works out the cost per piece
 * and the most pieces the owned fragments can cover. The count buttons keep the chosen count
 * between 1 and that maximum, and the confirm button sends a compose request for that count. A
 * successful reply hands the rewards to RewardManager and closes the panel.
 */
namespace Base {
    using UnityEngine;

    public class EquipmentDebrisPanelController: WarehouseItemNormalUseController {
        private const string GUI_PATH = "EquipDebrisPanel";
        private LSharpBehavior mBehavior;
        private KnapsackIconView mView;
        private int mCostNum;
        /// <summary>
        /// Number of pieces the owned fragments can pay for, set in Refresh.
        /// </summary>
        private int MaxNum;
        /// <summary>
        /// Fragments needed per piece, taken from the first cost item of the equipment's compose
        /// cost.
        /// </summary>
        private int mPreCostItemNum;
        private int mEquipType;
        private int mItemNum;
        private UILabel mCostLab;

        public EquipmentDebrisPanelController(LSharpBehavior behavior) : base(behavior) {
            mBehavior = behavior;
            mCostLab = mBehavior.GetLabel("CostLab");
            mView = mBehavior.GetCtrl("CostItemIcon").GetComponent<KnapsackIconView>();
        }
        public static EquipmentDebrisPanelController Create(int type) {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            EquipmentDebrisPanelController controller = BaseBehavior.GetControllerObj<EquipmentDebrisPanelController>(obj);

            controller.Init(type);

            return controller;
        }

        public void Init(int type) {
            this.InitModle();
            mType = type;
            mEquipType = HeroManager.GetInstance().GetEquiIdByDebrisType(mType);
            // A fragment type with no equipment closes the window. Setup stops after End
            // is called.
            if (mEquipType == 0) {
                mRoot.End();
                return;
            }
            // The header shows the equipment, not the fragment.
            mItemHeadInfoController = new GuildStandItemHeadInfoController(mBehavior,mEquipType, null);
            this.Refresh();

            UIEventListener.Get(this.subtractlBtnObj).onClick = this.OnCountNum;
            UIEventListener.Get(this.addBtnObj).onClick = this.OnCountNum;
            UIEventListener.Get(this.maxBtnObj).onClick = this.OnCountNum;
            UIEventListener.Get(this.affirmSellBtnObj).onClick = this.OnClickAffirmBtn;
        }

        private void Refresh() {
            this.selectText.key = "EquipDebrisCompound";
            this.selectText.Refresh();
            mBuyKnapsackItemNum = 1;
            this.selectNumLabel.text = this.mBuyKnapsackItemNum.ToString();
            HeroEquipmentConfig config = HeroManager.GetInstance().GetEquipmentByType(mEquipType);
            mPreCostItemNum = config.GetComposeCostInfo().GetCostItems()[0].GetOffset();
            mItemNum = KnapsackManager.GetInstance().GetItemNum(mType);
            // Integer division. Example: 25 fragments at 10 each give 2, and the label reads 10/25
            // for one piece.
            MaxNum = mItemNum / mPreCostItemNum;

            this.mCostLab.text = (this.mPreCostItemNum * this.mBuyKnapsackItemNum).ToString() + '/' + mItemNum;
            this.mView.Refresh(mType, false);
        }

        private void OnClickAffirmBtn(GameObject go) {
           // Rejects a count the owned fragments cannot pay for, with a tip, and keeps the panel
           // open.
           if (mBuyKnapsackItemNum > MaxNum) {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("EquipmentDebrisNumNotEnough"), true);
                return;
           }

            HeroEquipmentConfig config = HeroManager.GetInstance().GetEquipmentByType(mEquipType);
            // The request names the equipment by suit id and category, not by fragment type.
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_EQUIP_DEBIRS, this.OnSuccess, this.OnFail);
            cmd.AddField("suitId", config.GetSuitId());
            cmd.AddField("category", config.GetCategory());
            cmd.AddField("num", mBuyKnapsackItemNum);
            SocketManager.GetInstance().Send(cmd);
        }

        private void OnSuccess(JsonValue json) {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            mRoot.End();
        }

        private void OnFail(JsonValue json) {
            // On failure, a count above the maximum shows a tip and keeps the panel open;
            // otherwise the panel closes.
            if (mBuyKnapsackItemNum > MaxNum) {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("EquipmentDebrisNumNotEnough"), true);
                return;
            }
            mRoot.End();
        }

        /// <summary>
        /// Buttons are told apart by GameObject name. After the change, the count is clamped first
        /// to at least 1, then to at most MaxNum, and both labels are rewritten to match.
        /// </summary>
        private void OnCountNum(GameObject go) {
            if (go.name == "wis_add_btn") {
                this.mBuyKnapsackItemNum++;
            } else if (go.name == "wis_subtractl_btn") {
                this.mBuyKnapsackItemNum--;
            } else if (go.name == "wis_max_btn") {
                mBuyKnapsackItemNum = MaxNum;
            }
            if (this.mBuyKnapsackItemNum <= 0) {
                this.mBuyKnapsackItemNum = 1;
            } else if (this.mBuyKnapsackItemNum > MaxNum) {
                this.mBuyKnapsackItemNum = MaxNum;
            }
            this.selectNumLabel.text = this.mBuyKnapsackItemNum.ToString();
            this.mCostLab.text = (this.mPreCostItemNum * this.mBuyKnapsackItemNum).ToString() + '/' + mItemNum;
        }

    }
}
