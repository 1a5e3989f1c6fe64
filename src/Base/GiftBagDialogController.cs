/*
 * Dialog that shows a set of reward items, lets the player pick one and set a use count, and hands
 * the choice to a caller-supplied delegate. Create loads the prefab, stores the delegate and item
 * type, and builds one icon per item from a hidden template in a grid. Each icon's select button
 * is renamed to its index so OnSelect can find it. The count model keeps the count between 1 and
 * MaxNum. Confirm passes the item type, selected index and count to the delegate and ends the
 * window, while the cancel button and the close zone only end it.
 */
namespace Base {
    using UnityEngine;
    using System.Collections.Generic;

    public class GiftBagDialogController {
        private const string DEFAULT_PREFAB_NAME = "GiftBagDialog";
        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;
        /// <summary>
        /// Upper bound for the use count; the max button sets the count to this value.
        /// </summary>
        public int MaxNum = 2000;
        /// <summary>
        /// 购买物品的数量，默认为1
        /// </summary> 
        private int mBuyItemNum = 1;
        protected UILabel mPriceNum;
        protected UISprite mPriceIcon;
        /// <summary>
        /// Unit price for the price label, which shows price times count. It stays 1 here, so the
        /// label equals the count.
        /// </summary>
        private int mItemBasePrice = 1;

        private GameObject mPreItem;
        
        protected UILabel mNumLab;
        protected GameObject mSub1Btn;
        protected GameObject mSub10Btn;
        protected GameObject mAdd1Btn;
        protected GameObject mAdd10Btn;
        protected GameObject mAddMaxBtn;
        /// <summary>
        /// Called on confirm with the gift item type, the index of the chosen reward in the list
        /// given to Create, and the count.
        /// </summary>
        public delegate void UseDelegate(int itemType, int selectType, int useNum);
        private UseDelegate mUseDelegate;


        protected UILabel Content;
        private UILabel mTitleLab;
        private UILabel mBtnLab;
        private UIGrid mTable;
        /// <summary>
        /// Index of the selected reward. It is 0 until a select button is clicked, which matches
        /// the default selection made in Refresh.
        /// </summary>
        private int mSelectIndex;
        GameObject[] Sbtns;
        private int mItemType;

        public GiftBagDialogController(LSharpBehavior behavior) {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mTitleLab = mBehavior.GetLabel("snap_up_exchange_title_lab");
            mTitleLab.text = LanguageManager.GetInstance().GetText("choose_reward_title");
            mBtnLab = mBehavior.GetLabel("snap_up_cost_confirm");
            mBtnLab.text = LanguageManager.GetInstance().GetText("confirm_use_btn_lab");
            mPriceIcon = mBehavior.GetSprite("cost_priceIcon");
            mPriceNum = mBehavior.GetLabel("cost_price_label");
            Content = this.mBehavior.GetLabel("SnapUpDesLab");
            mPreItem = this.mBehavior.GetCtrl("BaseItem");
            this.mTable = this.mBehavior.GetGrid("Table");
            GameObject confirmBtn = mBehavior.GetCtrl("comfirm_btn");
            GameObject cancleBtn = mBehavior.GetCtrl("cancle_btn");
            UIEventListener.Get(confirmBtn).onClick = OnClickConfirm;
            UIEventListener.Get(cancleBtn).onClick = OnClose;
            GameObject iconbg = mBehavior.GetCtrl("close_zone");
            UIEventListener.Get(iconbg).onClick = OnClose;

            this.InitCountModel();
        }
        /// <summary>
        /// The str argument becomes the description label. items must hold at least one entry,
        /// because the first one is selected by default.
        /// </summary>
        public static GiftBagDialogController Create(int itemType, List<KnapsackItem> items, UseDelegate confirmFun, string str = "") {
            GameObject _go = AssetBundleLoad.Instance.CreateGameObject(GiftBagDialogController.DEFAULT_PREFAB_NAME);
            GiftBagDialogController controller = BaseBehavior.GetControllerObj<GiftBagDialogController>(_go);
            controller.mUseDelegate = confirmFun;
            controller.Refresh(str,items);
            controller.mItemType = itemType;
            return controller;
        }

        private void Refresh(string str,List<KnapsackItem> items) {
            this.Content.text = str;
            this.Sbtns = new GameObject[items.Count];
            for (int i = 0; i < items.Count; i++) {
                GameObject _go = NGUITools.AddChild(this.mTable.gameObject, this.mPreItem);
                _go.SetActive(true);
                KnapsackIconView v = _go.GetComponent<KnapsackIconView>();
                v.Refresh(items[i].GetItemType(), true);
                // Copied into a local on each iteration, so each icon's click opens the get-path
                // panel for its own item type.
                int type = items[i].GetItemType();
                // Types strictly between 70000 and 70999 turn on the icon's e_bg child.
                if (type > 70000 && type < 70999) {
                    _go.transform.Find("e_bg").gameObject.SetActive(true);
                }
                UIEventListener.Get(_go).onClick = delegate (GameObject go) { GetPathPanelController.Create(type); };
                GameObject _gob = _go.transform.Find("SelectBtn").gameObject;
                // Renaming the button to its index lets OnSelect map a click back to a position.
                _gob.name = i.ToString();
                this.Sbtns[i] = _gob;
                UIEventListener.Get(_gob).onClick = OnSelect;
            }

            // Exactly two rewards get a cell width of 280.
            if (this.Sbtns.Length == 2) {
                this.mTable.cellWidth = 280;
            }
            this.mTable.repositionNow = true;
            // The template is hidden after cloning, so only the clones show.
            this.mPreItem.SetActive(false);
            this.OnSelect(this.Sbtns[0]);
        }

        /// <summary>
        /// Shows the check mark on the clicked button and hides it on all the others. Example:
        /// clicking button "1" of three sets mSelectIndex to 1.
        /// </summary>
        void OnSelect(GameObject go) {
            for (int i = 0; i < this.Sbtns.Length; i++) {
                if (i.ToString() == go.name) {
                    go.transform.Find("select_ok_sprite").gameObject.SetActive(true);
                    this.mSelectIndex = i;
                } else {
                    this.Sbtns[i].transform.Find("select_ok_sprite").gameObject.SetActive(false);
                }
            }

        }

        protected void OnClickConfirm(GameObject obj) {
            // Without a delegate, the dialog still closes.
            if (mUseDelegate != null) {
                mUseDelegate(this.mItemType,this.mSelectIndex,mBuyItemNum);
            }
            this.mRoot.End();
        }


        private void OnClose(GameObject go) {
            this.mRoot.End();
        }
        public void InitCountModel() {
            this.mNumLab = mBehavior.GetLabel("wis_select_num_label");
            this.mSub1Btn = mBehavior.GetCtrl("wis_sub_btn");
            this.mSub10Btn = mBehavior.GetCtrl("wis_sub10_btn");
            this.mAdd1Btn = mBehavior.GetCtrl("wis_add_btn");
            this.mAdd10Btn = mBehavior.GetCtrl("wis_add10_btn");
            this.mAddMaxBtn = mBehavior.GetCtrl("wis_add_max_btn");
            this.mNumLab.text = "1";
            UIEventListener.Get(this.mSub1Btn).onClick = this.OnCountNum;
            UIEventListener.Get(this.mSub10Btn).onClick = this.OnCountNum;
            UIEventListener.Get(this.mAdd1Btn).onClick = this.OnCountNum;
            UIEventListener.Get(this.mAdd10Btn).onClick = this.OnCountNum;
            UIEventListener.Get(this.mAddMaxBtn).onClick = this.OnCountNum;
        }


        /// <summary>
        /// Buttons are told apart by name. After +1, +10, -1, -10 or max, the count is clamped to
        /// the range 1 to MaxNum. Example: 5 minus 10 gives -5, which is clamped to 1; 1995 plus 10
        /// gives 2005, which is clamped to 2000.
        /// </summary>
        private void OnCountNum(GameObject go) {
            if (go.name == "wis_add_btn") {
                this.mBuyItemNum++;
            } else if (go.name == "wis_add10_btn") {
                this.mBuyItemNum += 10;
            } else if (go.name == "wis_sub_btn") {
                this.mBuyItemNum--;
            } else if (go.name == "wis_sub10_btn") {
                this.mBuyItemNum -= 10;
            } else if (go.name == "wis_add_max_btn") {
                this.mBuyItemNum = MaxNum;
            }
            if (this.mBuyItemNum <= 0) {
                this.mBuyItemNum = 1;
            } else if (this.mBuyItemNum > MaxNum) {
                this.mBuyItemNum = MaxNum;
            }
            this.mNumLab.text = this.mBuyItemNum.ToString();
            this.mPriceNum.text = (this.mItemBasePrice * this.mBuyItemNum).ToString();
        }
    }

}
