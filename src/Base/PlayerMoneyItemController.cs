/*
 * Shows the count of one currency or item from the knapsack on a widget and reacts to taps on it.
 * Init picks the widget objects and an effect prefix from the knapsack type, hooks the press and
 * add-button handlers, draws the value once and starts two coroutines. One coroutine attaches an
 * icon effect two frames later, and the other polls the count every half second. Pressing the item
 * opens a PpRecoverDetailsController panel that stays open until release; when that panel reports
 * a recovered unit, OnRefreshLabel raises the count and redraws. The add button leads to a
 * purchase flow chosen by type.
 */
using System.Collections;
using UnityEngine;
using BattleUI;

namespace Base{
	public class PlayerMoneyItemController
	{
        /// <summary>
        /// Suffix joined to effectPath to form the name of the effect prefab.
        /// </summary>
        private const string EFFECT_PATH = "_itemICON_effect";
		public UISprite costIcon = null;

        public UILabel costVal = null;
		public GameObject costAddBtn = null;
		public GameObject itemObj = null;
        public GameObject recoverDetailsParent = null;

        protected int mKnapsackType = 0;
        private int renderQueue = 2;
        private string effectPath = string.Empty;
        protected int buyType_ = 0;
        /// <summary>
        /// Set only when the panel has an add button; without one, Refresh returns at once and
        /// label updates come only from the polling loop.
        /// </summary>
        protected bool mCanRefresh = false;

        private PpRecoverDetailsController mPpCtrl = null;
        private CoinPpInfo mBuyInfo = null;

        private LSharpBehavior mBehavior;

        public PlayerMoneyItemController(LSharpBehavior behavior){
            mBehavior = behavior;
        }

        public void Init(int knapsackType){
            mKnapsackType = knapsackType;
            costIcon = mBehavior.GetSprite("cost_ItemIcon_Sprite");
            costVal = mBehavior.GetLabel("cost_ItemVal_Label");
            costAddBtn = mBehavior.GetCtrl("cost_ItemAdd_Sprite");

            // Types with no branch here keep itemObj null, so no press handler is attached and no
            // details panel can open for them; types that set no effectPath get no icon effect.
            if(mKnapsackType == 1004)
            {
                itemObj = mBehavior.GetCtrl("cost_ppItem_Obj");
                effectPath = "tili";
            }
            else if (mKnapsackType == 1002)
            {
                itemObj = mBehavior.GetCtrl("cost_DiamondItem_Obj");
                effectPath = "zuanshi";
            }
            else if (mKnapsackType == 1001)
            {
                itemObj = mBehavior.GetCtrl("cost_CoinItem_Obj");
                effectPath = "jinbi";
            }
            if(mKnapsackType == 3003){
                itemObj = mBehavior.GetCtrl("cost_SummonItem_Obj");
            }
            if(mKnapsackType == 1003){
                itemObj = mBehavior.GetCtrl("cost_GuildDevote_Obj");
                effectPath = "GuildDevote";
            }
            if(mKnapsackType == 1006){
                itemObj = mBehavior.GetCtrl("cost_HSItem_Obj");
                effectPath = "pai";
            }
            if(mKnapsackType == 3005){
                itemObj = mBehavior.GetCtrl("cost_PromoteStone_Obj");
                effectPath = "playerzuan";
            }
            if(mKnapsackType == 1008){
                itemObj = mBehavior.GetCtrl("cost_PointItem_Obj");
                effectPath = "xx";
            }
            if(mKnapsackType == 3032){
                itemObj = mBehavior.GetCtrl("cost_SummonSeniorItem_Obj");
            }
            if(mKnapsackType == 3033){
                itemObj = mBehavior.GetCtrl("cost_SummonSuperItem_Obj");
            }
            if(mKnapsackType == 3102)
            {
                itemObj = mBehavior.GetCtrl("cost_FashionClothesItem_Obj");
            }
            if(mKnapsackType == 3101)
            {
                itemObj = mBehavior.GetCtrl("cost_FashionWeaponItem_Obj");
            }
            if(mKnapsackType == 3031){
                itemObj = mBehavior.GetCtrl("cost_GuildCoin_Obj");
            }

            if (null != itemObj)
            {
                UIEventListener.Get(itemObj).onPress = OnPress;
            }

            recoverDetailsParent = mBehavior.GetCtrl("recoverDetailsParent");

            if(null != costAddBtn)
            {
                mCanRefresh = true;
                UIEventListener.Get(costAddBtn).onClick = OnClickRecharge;
            }

            Refresh();
            // The icon effect is added only when the add button is shown in the hierarchy.
            if(null != costAddBtn && costAddBtn.activeInHierarchy)
            {
                mBehavior.StartCoroutine(AddIconEffect());
            }

            mBehavior.StartCoroutine(UpdateImpl());
        }

        private IEnumerator AddIconEffect()
        {
            yield return 1;
            yield return 1;
            if(effectPath == string.Empty)
                yield break;
            
            GameObject go =  AssetBundleLoad.Instance.CreateGameObject(effectPath + EFFECT_PATH);
            NGUIUtility.SetParentToIdentity(go, costIcon.gameObject);
            if(null == go || null == costIcon.gameObject)
                yield break;
            WidgetRenderQueueModifier.AddIfNull(go, costIcon.gameObject.GetComponent<UIWidget>(), renderQueue);
        }

        /// <summary>
        /// Last count drawn on the label; the polling loop redraws only when the pack count differs
        /// from this value.
        /// </summary>
        private int mValue = 0;
        IEnumerator UpdateImpl()
        {
            while(true)
            {
                // Polls every 0.5 seconds for as long as the behaviour keeps the coroutine
                // running, whatever the value of mCanRefresh.
                yield return new WaitForSeconds(0.5f);
                if(mValue != GetValue()){
                    mValue = GetValue();
                    RefreshValue();
                }
            }
        }

        private void OnRefreshLabel()
        {
            KnapsackItem item = KnapsackManager.GetInstance().GetPack().GetItem(mKnapsackType);
            if (item != null) {
                // Writes one more than the cached count into the pack item, e.g. 59 becomes 60;
                // mValue is left unchanged here, so the polling loop picks up 60 on its next tick.
                item.SetNum(mValue + 1);
            }
            RefreshValue();
        }

        private void RefreshValue()
        {
            // Types 1004 and 1006 show the value over its cap, e.g. 45 with a cap of 120 gives
            // "45/120"; other types show just the count. N0 adds group separators for the current
            // culture, e.g. 12345 as "12,345".
            if(mKnapsackType == 1004)
            {
                costVal.text = string.Format("{0:N0}/{1:N0}", mValue, 
                                             KnapsackManager.GetInstance().GetMaxPp());
            }
            else if(mKnapsackType == 1006)
            {
            costVal.text = string.Format("{0:N0}/{1:N0}", mValue, 
                                         KnapsackManager.GetInstance().GetMaxHScost());
            }
            else
            {
                costVal.text = string.Format("{0:N0}", mValue);
            }
        }

        /// <summary>
        /// refreshAll also resets the icon sprite, whose name is the knapsack type as text, e.g.
        /// "1002".
        /// </summary>
        public void Refresh (bool refreshAll = true)
        {
            if(!mCanRefresh)
                return;

            if(refreshAll){
                costIcon.spriteName = mKnapsackType.ToString();
            }
            mValue = GetValue();
            RefreshValue();
        }

        /// <summary>
        /// Returns 0 when the pack holds no item of this type.
        /// </summary>
        private int GetValue() {
            KnapsackItem item = null;
            item = KnapsackManager.GetInstance().GetPack().GetItem(mKnapsackType);
            if (item != null) {
                return item.GetNum();
            }
            return 0;
        }

        protected void OnClickRecharge(GameObject go)
        {
            // Types 1004 and 1001 record a buy type before creating the buy info; 1002 opens the
            // VipPanel prefab instead; 3003 does nothing; any other type goes straight to the buy
            // factory.
            switch(mKnapsackType)
            {
                case 1004:
                    {
                        buyType_ = 1;
                        KnapsackBuyFactory.GetInstance().CreateBuyInfo(mKnapsackType);
                    }
                    break;
                case 1002:
                    {
                        AssetBundleLoad.Instance.CreateGameObject("VipPanel");
                    }
                    break;
                case 1001:
                        {
                            buyType_ = 2;
                            KnapsackBuyFactory.GetInstance().CreateBuyInfo(mKnapsackType);
                        }
                        break;
                case 3003:
                    break;
                default:
                    KnapsackBuyFactory.GetInstance().CreateBuyInfo(mKnapsackType);
                    break;
            }
        }

        void OnPress(GameObject go ,bool isPress)
        {
            // Each press creates a new details panel under recoverDetailsParent; release closes
            // the most recent one.
            if(isPress)
            {
                this.mPpCtrl = PpRecoverDetailsController.Create(recoverDetailsParent, mKnapsackType);
                this.mPpCtrl.onNotifyRefresh = OnRefreshLabel;
            }
            else
            {
                if(this.mPpCtrl != null)
                {
                    this.mPpCtrl.OnClose();
                }
            }
        }

	}
}
