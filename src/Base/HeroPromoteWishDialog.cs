/*
 * Shows the confirmation dialog for activating a hero promotion wish. Create loads the prefab, and
 * Init must follow with a refresh callback because Init supplies the promote BLL that the cost
 * display and the confirm handler read. Confirming checks the BLL and sends the add-wish request.
 * On success it credits currency, restarts the wish refresh time, calls the callback and closes.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
    public class HeroPromoteWishDialog
    {
        /// <summary>
        /// Prefab name passed to the asset loader in Create.
        /// </summary>
        public const string PROMOTE_WISH_NAME = "Hero_Promote_Wish_Dialog";

        public UISprite costType;
        public UILabel costVal;
        public UIButton confirmBtn;
        public UIButton cancelBtn;
        public GameObject propItem;
        private HeroPromoteBLL mPromoteBLL;
        private LSharpBehavior mBehavior;
        private VoidDelegate mRefreshTextDel;
        /// <summary>
        /// Five localized labels, filled in InitModel and refreshed together by the constructor.
        /// </summary>
        public BJLanguageTextPair[] texts = new BJLanguageTextPair[5];
        private UIComponent mRoot;

        /// <summary>
        /// Controls must be looked up before listeners are attached and text pairs refreshed, which
        /// is why the steps run in this order.
        /// </summary>
        public HeroPromoteWishDialog(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            InitModel();
            ListenerEvent();
            BJUtility.RefreshTextPair(texts);
        }

        private void InitModel()
        {
            mRoot = mBehavior.GetComponent<UIComponent>();
            propItem = mBehavior.GetCtrl("wish_prop_item");
            costType = mBehavior.GetSprite("cost_priceIcon");
            costVal = mBehavior.GetLabel("cost_price_label");
            cancelBtn = mBehavior.GetBtn("cancle_btn");
            confirmBtn = mBehavior.GetBtn("comfirm_btn");

            texts[0] = mBehavior.GetTextPair("cost_title_label");
            texts[1] = mBehavior.GetTextPair("content_tip_lab");
            texts[2] = mBehavior.GetTextPair("confirm_title");
            texts[3] = mBehavior.GetTextPair("cost_cancel");
            texts[4] = mBehavior.GetTextPair("cost_confirm_tip");
        }

        private void ListenerEvent()
        {
            UIEventListener.Get(cancelBtn.gameObject).onClick = OnClose;
            UIEventListener.Get(confirmBtn.gameObject).onClick = OnActiveWish;
        }

        public static HeroPromoteWishDialog Create()
        {
            GameObject root = AssetBundleLoad.Instance.CreateGameObject(PROMOTE_WISH_NAME);
            HeroPromoteWishDialog dialog = BaseBehavior.GetControllerObj<HeroPromoteWishDialog>(root);
            return dialog;
        }

        /// <summary>
        /// Stores the callback to run after a successful wish, takes the promote BLL, then draws
        /// the wish prop and cost.
        /// </summary>
        public void Init(VoidDelegate refreshTextDel)
        {
            mRefreshTextDel = refreshTextDel;
            mPromoteBLL = HeroDataManager.GetInstance().GetHeroPromoteBLL();
            RefreshText();
        }

        /// <summary>
        /// Stops with a tip when the BLL forbids wishing; otherwise sends the add-wish request with
        /// the player's gpId.
        /// </summary>
        private void OnActiveWish(GameObject go)
        {
            if (IsCannotWish())
            {
                return;
            }
            SocketNetCommand netComand = new SocketNetCommand(NetProtocol.ON_PROMOTE_ADD_WISH, SuccessWish, FailWish);
            netComand.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            SocketManager.GetInstance().Send(netComand);
        }

        private void SuccessWish(JsonValue json)
        {
            RewardInfo reward = new RewardInfo(json);
            RewardManager.GetInstance().ProcessCurrency(reward, true, false);

            mPromoteBLL.ActiveWishRefresTime();
            mRefreshTextDel();
            OnClose(null);
        }

        /// <summary>
        /// Shows the failure tip using the name of the language key.
        /// </summary>
        private void FailWish(JsonValue json)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageHeroInfoKey.hero_promote_fail_wish.ToString(), true);
        }

        private bool IsCannotWish()
        {
            if (mPromoteBLL.IsCannotWish())
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(mPromoteBLL.CannotWishTip(), true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the wish prop item and shows the cost. The cost type's string form becomes the
        /// sprite name and the cost number becomes the label text.
        /// </summary>
        public void RefreshText()
        {
            BattlePropItemController.Create(propItem, mBehavior.gameObject, mPromoteBLL.GetWishProp(), mPromoteBLL.GetWishPropVal(), true).RefreshAddProp();
            costType.spriteName = mPromoteBLL.GetWishCostType().ToString();
            costVal.text = mPromoteBLL.GetWishCostNum().ToString();
        }
        /// <summary>
        /// Ends the dialog through its UIComponent when one was found; otherwise destroys the game
        /// object directly.
        /// </summary>
        public void OnClose(GameObject go = null){
		if(mRoot != null){
			mRoot.End();
		}
		else{
			GameObject.Destroy(mBehavior.gameObject);
		}
	}
    }
}
