/*
 * Drives one cell of the dragon list. It binds the cell's widgets and shows an item icon for the
 * dragon. Each refresh switches between an owned layout (stars, level, dispatch sign, attention
 * dot) and an unowned one (a dimmed icon with a stone count, or a summon label), and records a
 * weight that the list uses to choose its initial selection. Init must run before any state
 * refresh because it creates the icon view. Clicks select the dragon through the owning
 * DragonListController; for a summonable dragon they also send a summon request, and the reply
 * updates DragonManager and redraws the cell.
 */
using UnityEngine;

namespace Base {
    public class DragonItemController {
        public UISprite dragonIcon;
        public UILabel dragonStarLab;
        public GameObject checkSign;
        public GameObject maskObj;
        public GameObject dispatchSign;
        public UILabel summlab;
        public GameObject notifyObj;
        public GameObject dragonLvSite;
        public UILabel dragonLevel;
 
		/// <summary>
		/// Replaced on each Refresh and after a successful summon.
		/// </summary>
		private DragonItemBLL mBLL;
		private LSharpBehavior mBehavior;
		private KnapsackIconView mView;
        /// <summary>
        /// Last weight passed to SetName; the list compares it across cells.
        /// </summary>
        private int mCurWeight;
        private DragonListController mListCtrl;

        public DragonItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }
			

        private void InitModel()
        {
            // The level background starts hidden and only NormalState shows it. The refresh
            // listener added at the end must be removed through OnDestroy.
            dragonIcon = mBehavior.GetSprite("dragon_icon_sprite");
            dragonStarLab = mBehavior.GetLabel("dragon_star_lab");
            checkSign = mBehavior.GetCtrl("dragon_checkedsign");
            maskObj = mBehavior.GetCtrl("dragon_mask_sprite");
            dispatchSign = mBehavior.GetCtrl("dragon_dispatched_sprite");
            summlab = mBehavior.GetLabel("dragon_summon_Lab");
            notifyObj = mBehavior.GetCtrl("dragon_notify_sprite");
            dragonLevel = mBehavior.GetLabel("dragon_lv_val");
            dragonLvSite = mBehavior.GetCtrl("dragon_lv_bg");
            dragonLvSite.SetActive(false);
            EventNotificationCenter.GetInstance().AddListener("drgon_item_refresh_info", RefreshItem);
        }

        private void RefreshItem() {
            RefreshStateInfo();
        }

        public void OnDestroy() {
            EventNotificationCenter.GetInstance().RemoveListener("drgon_item_refresh_info",RefreshItem);
        }

        private void ListenerEvent()
        {
            // Clicks pass in the clicked object, which OnCheckedMe uses to tell a real tap from a
            // call made in code.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnCheckedMe;
        }

        /// <summary>
        /// Instantiates the prefab under the parent, activates it and fetches the controller
        /// attached to it.
        /// </summary>
        public static DragonItemController Create(GameObject parent, GameObject preObj) {
            GameObject child = NGUITools.AddChild(parent, preObj);
            child.SetActive(true);
            DragonItemController ctrl = BaseBehavior.GetControllerObj<DragonItemController>(child);
            return ctrl;
        }

        public void Init(DragonItemBLL bll) {
            mBLL = bll;
            InitIconInfo();
            RefreshStateInfo();
        }

        public void SetListCtrl(DragonListController listCtrl) {
            mListCtrl = listCtrl;
        }

        private void InitIconInfo() {
			// The placeholder sprite is hidden and its parent hosts a knapsack icon built from the
			// dragon id; RefreshStateInfo depends on that view existing.
			GameObject parent = dragonIcon.transform.parent.gameObject;
            dragonIcon.gameObject.SetActive(false);
			mView = KnapsackManager.GetInstance().CreateIconBgView(mBLL.GetDragonId(), parent,false, false);
        }

        public void RefreshStateInfo() {
            // Alpha is reset first, so a cell dimmed earlier does not stay dimmed once it becomes
            // summonable or owned.
            mView.SetAlpha(1f);
            if(mBLL.IsOwned()) {
                NormalState();
                return;
            }
            if(mBLL.IsCanSummon()) {
                notifyObj.SetActive(true);
                SetName(mBLL.CanSummonWeight());
                summlab.text = LanguageManager.GetInstance().GetText("eidolon_list_can_summon_label"); 
            }else {
				mView.SetAlpha(0.3f);
                SetName(mBLL.StoneWeight());
                // Shows owned stones over needed stones, e.g. 3/10.
                summlab.text = mBLL.OwnStoneNum()
                    + "/"
                    + mBLL.UnlockCoseNum();
            }
            summlab.gameObject.SetActive(true);
            maskObj.SetActive(true);
        }

        private void NormalState() {
            // The attention dot shows when the dragon can advance or train.
            notifyObj.SetActive(mBLL.IsCanAdvance() || mBLL.IsCanTrain());
            maskObj.SetActive(false);
            summlab.gameObject.SetActive(false);
            if (mBLL.IsDispatchMe()) {
                SetName(mBLL.DispatchedWeight());
            }else {
                SetName(mBLL.NormalWeight());
            }
            dragonStarLab.text = BJUtility.CreateStar(mBLL.GetDragonStar(), "xx|");
            dispatchSign.SetActive(mBLL.IsDispatchMe());
            dragonLvSite.SetActive(true);
            dragonLevel.text = mBLL.GetDragonSpriteLevel().ToString();
        }

		public int GetDragonId() {
			return mBLL.GetDragonId();
		}

        /// <summary>
        /// Swaps in a fresh BLL, points the existing icon at that BLL's dragon and redraws.
        /// </summary>
        public void Refresh(DragonItemBLL bll) {
            mBLL = bll;
            if (mView != null)
            {
                mView.Refresh(mBLL.GetDragonId(), false);
            }
            RefreshStateInfo();
        }

        /// <summary>
        /// Always selects the dragon in the list. Only a real click (non-null go) on a summonable
        /// dragon also sends the summon request, so selections made from the list in code never
        /// summon.
        /// </summary>
        public void OnCheckedMe(GameObject go = null) {
            if (mListCtrl != null) {
                mListCtrl.OnShowDetail(mBLL.GetDragonId());
                if (go != null && mBLL.IsCanSummon())
                {
                    OnUnlock();
                }
            }
        }

        // 解锁龙王
        private void OnUnlock()
        {
            // SussessSummonDragon handles the server's reply.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_SUMMON_DRAGON, SussessSummonDragon);
            command.AddField("dragonId", mBLL.GetDragonId());
            SocketManager.GetInstance().Send(command);
        }

        public void SussessSummonDragon(JsonValue json) {
            // The returned DragonInfo is stored first, so the red-dot recheck and the fresh BLL
            // below see the dragon as owned. The reply's currency changes are then applied, the
            // cell is rebuilt, the reward display plays and the dragon is reselected.
            DragonInfo info = new DragonInfo(json.Get("dragon"));
            DragonManager.GetInstance().SetDragonInfo(info);
            DragonManager.GetInstance().NotifyDragon();
            RewardManager.GetInstance().ProcessCurrency(json, false, false);

            int id = mBLL.GetDragonId();
            mBLL = new DragonItemBLL();
            mBLL.RefreshData(id);
            Refresh(mBLL);

            RewardCharactorController.CreateDragon(mBLL.GetDragonId());
            mListCtrl.OnShowDetail(mBLL.GetDragonId());
        }

        public DragonItemBLL GetBLL() {
            return mBLL;
        }

        public void CheckShow()
        {
            checkSign.SetActive(true);
        }

        public void ResumeNoChecked()
        {
            checkSign.SetActive(false);
        }

        public void SetName(int weight) {
            // Names the cell's object after its weight and keeps the value for GetCurWeight.
            mBehavior.name = weight.ToString();
            mCurWeight = weight;
        }

        public int GetCurWeight() { return mCurWeight; }
    }
}
