/*
 * Drives the flower-gifting panel of a player zone. It lists each flower action from
 * WarehouseManager as a selectable grid item, lets the player pick a send count, and shows how
 * many of that item they hold and the diamond price before sending the gift to the zone owner's
 * gpId. Init builds the grid once and then selects the first entry. Select resets the count to 1
 * and caches the action id, item type and held count, which OnCountNum, OnSend and ConfirmSend all
 * read. When the count exceeds the held items, OnSend runs a diamond check and a cost dialog
 * before ConfirmSend; on success the parent controller adds the flowers and plays an effect.
 */
namespace Base
{
	using System.Collections.Generic;
	using UnityEngine;

	public class FlowerObjController
	{
		private LSharpBehavior mBehavior;
		private UILabel mFlowerItemName;
		private UILabel mFlowerItemDes;
		private UILabel mWisSelectLabel;
		private UILabel mWisSelectNumLabel;
		private UILabel mItemNumLab;
		private UILabel mItemNumValue;
		private UILabel mCostDiamondValue;
		private UILabel mCostDiamondLab;
		private UILabel mConfirmSendBtnLab;
		private UILabel mFlowerReturnBtnLab;
		private GameObject mSubtractlBtn;
		private GameObject mAddBtn;
		private GameObject mFLowerReturnBtn;
		private GameObject mSendBtn;
		private GameObject mGrid;
		private GameObject mPreItem;
		private GameObject mSubNormalObj;
		private GameObject mSubDisObj;
		private GameObject mAddNormalObj;
		private GameObject mAddDisObj;
		private GameObject[] mFlowerItems;
		private MainZonePanelCtr mParentctr;
		/// <summary>
		/// Keyed by grid position (0, 1, ...) in the order the flower actions were enumerated, not
		/// by action id.
		/// </summary>
		private Dictionary<int, UIToggle> mToggles = new Dictionary<int, UIToggle>();
		/// <summary>
		/// Flower actions from WarehouseManager; Select and the price code look entries up by the
		/// id parsed from an item's name.
		/// </summary>
		private Dictionary<int, ZoneAction> mFlowerActions = new Dictionary<int, ZoneAction>();
		private int mType;
		/// <summary>
		/// How many of the selected flower item the player holds; refreshed in Select and again
		/// after a successful send.
		/// </summary>
		private int mItemNum;
		/// <summary>
		/// Id of the selected action, used as the key into mFlowerActions and sent as the request's
		/// id field.
		/// </summary>
		private int mCurId;
		private int mSendItemNum = 1;//最少赠送数
		private string mAddFlowerValueString;
		/// <summary>
		/// Guards the one-time grid build in Init.
		/// </summary>
		private bool isFirst = true;

		public FlowerObjController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mFlowerItemName = mBehavior.GetLabel("FlowerItemName");
			mFlowerItemDes = mBehavior.GetLabel("FlowerItemDes");
			mWisSelectLabel = mBehavior.GetLabel("wis_select_label");
			mWisSelectNumLabel = mBehavior.GetLabel("wis_select_num_label");
			mItemNumLab = mBehavior.GetLabel("ItemNumLab");
			mItemNumValue = mBehavior.GetLabel("ItemNumValue");
			mCostDiamondValue = mBehavior.GetLabel("CostDiamondValue");
			mCostDiamondLab = mBehavior.GetLabel("CostDiamondLab");
			mConfirmSendBtnLab = mBehavior.GetLabel("ConfirmSendBtnLab");
			mFlowerReturnBtnLab = mBehavior.GetLabel("FlowerReturnBtnLab");
			mSubtractlBtn = mBehavior.GetCtrl("wis_subtractl_btn");
			mAddBtn = mBehavior.GetCtrl("wis_add_btn");
			mFLowerReturnBtn = mBehavior.GetCtrl("FlowerReturnBtn");
			mSendBtn = mBehavior.GetCtrl("ConfirmSendBtn");
			mGrid = mBehavior.GetCtrl("FlowerGrid");
			mPreItem = mBehavior.GetCtrl("FlowerItem");
			mSubNormalObj = mBehavior.GetCtrl("subtractl_btn_normal");
			mSubDisObj = mBehavior.GetCtrl("subtractl_btn_disabled");
			mAddNormalObj = mBehavior.GetCtrl("add_btn_normal");
			mAddDisObj = mBehavior.GetCtrl("add_btn_disabled");

			mWisSelectLabel.text = LanguageManager.GetInstance().GetText("select_send_flower_num");
			mItemNumLab.text = LanguageManager.GetInstance().GetText("signIn_item_tip_num_label1");
			mCostDiamondLab.text = LanguageManager.GetInstance().GetText("rebirth_cost_lab")+":";
			mConfirmSendBtnLab.text = LanguageManager.GetInstance().GetText("ConfirmSendBtnLab");
			mFlowerReturnBtnLab.text = LanguageManager.GetInstance().GetText("basic_return");
			mAddFlowerValueString = LanguageManager.GetInstance().GetText("AddFlowerValueString");
			// Both count buttons share one handler, which tells them apart by GameObject name.
			UIEventListener.Get(mAddBtn).onClick = OnCountNum;
			UIEventListener.Get(mSubtractlBtn).onClick = OnCountNum;
			UIEventListener.Get(mSendBtn).onClick = OnSend;
			UIEventListener.Get(mFLowerReturnBtn).onClick = OnReturn;
		}

		public void Init(MainZonePanelCtr parentctr)
		{
			mParentctr = parentctr;
			// Grid items are built only on the first Init; later calls reuse them and just
			// reselect the first entry.
			if (isFirst) {
				isFirst = false;
				BJUtility.PurgeChildren (mGrid, false, false);
				mFlowerActions = WarehouseManager.GetInstance ().GetFlowerActions ();
				mFlowerItems = new GameObject[mFlowerActions.Count];
				// i is the grid position shared by mToggles and mFlowerItems.
				int i = 0;
				foreach (KeyValuePair<int, ZoneAction> pair in mFlowerActions) {
					GameObject go = NGUITools.AddChild (mGrid, mPreItem);
					go.SetActive (true);
					KnapsackIconView iconView = go.GetComponentInChildren<KnapsackIconView> ();
					// The icon shows the type of the first cost item, the same item Select treats
					// as the flower being sent.
					iconView.Refresh (pair.Value.costinfo.GetCostItems () [0].GetItemType (), false);
					// The action id is stored as the item's name so OnSelect can parse it back.
					go.name = pair.Value.id.ToString ();
					mToggles [i] = go.GetComponent<UIToggle> ();
					mFlowerItems [i] = go;
					UIEventListener.Get (go).onClick = OnSelect;
					i++;
				}
				mGrid.GetComponent<UIGrid> ().repositionNow = true;
			}
			// With no flower actions nothing is selected, and mCurId stays at its default of 0.
			if (mFlowerItems.Length > 0) {
				mToggles [0].value = true;
				mToggles [0].Start ();
				OnSelect (mFlowerItems [0]);
			}
		}

		private void OnSelect(GameObject go)
		{
			int id = int.Parse (go.name);
			Select (id);
		}

		private void Select(int id)
		{
			// Changing flower resets the count to 1, matching the label set below.
			mSendItemNum = 1;
			mCurId = id;
			mType = mFlowerActions [id].costinfo.GetCostItems () [0].GetItemType ();

			mFlowerItemName.text = KnapsackManager.GetInstance ().GetItemName (mType);
			mFlowerItemDes.text = string.Format (
				LanguageManager.GetInstance ().GetText ("AddFlowerValueString_" + id), 
				mFlowerActions [id].intimacy, mFlowerActions [id].popularity, mFlowerActions [id].flower
			);
			mWisSelectNumLabel.text = "1";
			mItemNum = KnapsackManager.GetInstance ().GetItemNum (mType);
			mItemNumValue.text = mItemNum.ToString ();
			// With none held, a single flower costs costMoney diamonds; with any held, the default
			// count of 1 is covered and the price shows 0.
			mCostDiamondValue.text = mItemNum == 0 ?mFlowerActions [id].costMoney.ToString () : "0";
		}

		private void OnCountNum(GameObject go)
		{
			if (go.name == "wis_add_btn") {
				mSendItemNum++;
			} else if(go.name == "wis_subtractl_btn"){
				mSendItemNum--;
			}
			// Only a lower bound is kept: the count never drops below 1, and nothing here caps it.
			if (mSendItemNum <= 0) {
				mSendItemNum = 1;
			}
			mWisSelectNumLabel.text = mSendItemNum.ToString ();
			// The price covers the whole count once it exceeds what is held, e.g. holding 2 with
			// costMoney 10: a count of 2 shows 0, a count of 3 shows 30.
			int num = mSendItemNum - mItemNum;
			if (num > 0) {
				mCostDiamondValue.text = (mFlowerActions [mCurId].costMoney * mSendItemNum).ToString ();
			} else {
				mCostDiamondValue.text = "0";
			}

		}

		private void OnReturn(GameObject go)
		{
			mParentctr.ShowRight (true);
		}

		private void OnSend(GameObject go)
		{
			// Same test as the price display: diamonds are involved only when the count exceeds
			// the held amount.
			if (mSendItemNum - mItemNum > 0) {
				int diamondNum = KnapsackManager.GetInstance ().GetDiamond ();
				// Stops with a tip if the player cannot afford costMoney times the count;
				// otherwise the cost dialog calls ConfirmSend when confirmed.
				if (diamondNum < mFlowerActions [mCurId].costMoney * mSendItemNum) {
					WeakTipController.Create (LanguageManager.GetInstance ().GetText ("store_diamond_insufficient"));
					return;
				}
				string tip = LanguageManager.GetInstance ().GetText ("send_flower_cost_tip");
				CostDialogController.CreateNew (tip, mFlowerActions [mCurId].costMoney * mSendItemNum, ConfirmSend, (int)SceneType.WISH_BUY_DIAMOND).SetAutoClose (true);

			}else{
				// Enough items are held, so the request goes out without a dialog.
				ConfirmSend (go);
			}
		}

		private void ConfirmSend(GameObject go)
		{
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.SEND_FLOWER_EVENT_ID, SuccessSend,FailSend);
			cmd.AddField ("id", mCurId);
			cmd.AddField ("num", mSendItemNum);
			cmd.AddField ("targetGpId", mParentctr.mConfig.GetGpid());
			// Recomputed at send time with the same count-versus-held test, so it agrees with what
			// the panel displayed.
			cmd.AddField ("isCostMoney", mSendItemNum - mItemNum > 0 ? 1 : 0);
			SocketManager.GetInstance ().Send (cmd);
		}

		private void FailSend(JsonValue json)
		{
			WeakTipController.Create (LanguageManager.GetInstance ().GetText ("send_flower_fail"));
		}

		private void SuccessSend(JsonValue json)
		{
			// Currency changes from the reply are applied before the held count is read back from
			// KnapsackManager.
			RewardManager.GetInstance ().ProcessCurrency (json, false);
			WeakTipController.Create (LanguageManager.GetInstance ().GetText ("send_flower_success"));
			mItemNum = KnapsackManager.GetInstance ().GetItemNum (mType);
			mItemNumValue.text = mItemNum.ToString ();
			// mSendItemNum is not reset, so the price below is recomputed for the same count
			// against the new held amount.
			mParentctr.AddFlower (mCurId,mSendItemNum);
			int num = mSendItemNum - mItemNum;
			if (num > 0) {
				mCostDiamondValue.text = (mFlowerActions [mCurId].costMoney * mSendItemNum).ToString ();
			} else {
				mCostDiamondValue.text = "0";
			}
			mParentctr.CreateFlowerEffect (mCurId);
		}
	}
}
