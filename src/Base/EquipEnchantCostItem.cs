/*
 * Drives one enchant-stone button that spends stones while it is held down. A press starts a
 * coroutine that, every GAP_TIME seconds, takes one stone from a local count, adds to a tally and
 * reports the stone type through the add callback. Releasing stops the coroutine and sends the
 * tally once through the net callback, as a one-entry map built by EquipEnchantData.ParseData.
 * Refresh must run before a press so that the type and the owned count are set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SystemDelegate;

namespace Base {
	public class EquipEnchantCostItem {
		public const string ENCHANT_COST_ITEM = "Equip_Enchant_Cost_Item";
		public const float GAP_TIME = 0.5f;
		private UISprite mIcon;
		private UILabel mNumLab;
		private LSharpBehavior mBehavior;
		private NetDelegate mEnchantOnNetDel;
		private int mType;
		private int mNum;
		private Coroutine mCorountine;
		private int mClickCount = 0;
		private UILabel expLab;
		private IntDelegate mAddDel;
		private GetPathPanelController mPathPanel;
		public EquipEnchantCostItem(LSharpBehavior behavior) {
			mBehavior = behavior;
			InitModel();
			ListenerEvent();
		}

		private void InitModel() {
			mIcon = mBehavior.GetSprite("Equip_Enchant_Cost_Icon");
			mNumLab = mBehavior.GetLabel("Equip_Enchant_num_lab");
			expLab = mBehavior.GetLabel("ExpLab");
		}

		private void ListenerEvent() {
			UIEventListener.Get(mBehavior.gameObject).onPress = OnEnchant;
		}

		public static EquipEnchantCostItem Create(GameObject parent) {
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject(ENCHANT_COST_ITEM);
			NGUIUtility.SetParent(obj, parent);
			EquipEnchantCostItem ctrl = BaseBehavior.GetControllerObj<EquipEnchantCostItem>(obj);
			return ctrl;
		}

		public void Refresh(int costType) {
			mType = costType;
			mNum = KnapsackManager.GetInstance().GetItemNum(mType);
			// Uses the atlas sprite named after the type when the atlas has one; otherwise
			// KnapsackIconView draws the icon.
			if (mIcon.atlas.GetListOfSprites().Contains(costType.ToString())) {
				mIcon.spriteName = costType.ToString();
			}
			else {
				mIcon.GetComponent<KnapsackIconView>().Refresh(costType, false);
			}
			mNumLab.text = mNum.ToString();
		}

		public void RefreshCostNum(int costNum) {
			mNumLab.text = costNum.ToString()+"/"+KnapsackManager.GetInstance().GetItemNum(mType).ToString();
		}
		public void ShowExpLab(string tt) {
			expLab.gameObject.SetActive(true);
			expLab.text = tt;
		}
		public void DisableCollider() {
			if (mBehavior.GetComponent<BoxCollider>() != null) {
				mBehavior.GetComponent<BoxCollider>().enabled = false;
			}
		}

		public void SetEnchantNetCallBack(NetDelegate callback) {
			mEnchantOnNetDel = callback;
		}

		public void SetAddCallBack(IntDelegate callback) {
			mAddDel = callback;
		}

		/// <summary>
		/// The first loop step runs at once. Holding for 1.2 s therefore counts stones at 0, 0.5
		/// and 1.0 s, and three stones are sent on release.
		/// </summary>
		public void OnEnchant(GameObject go, bool flag) {
			if (flag) {
				mCorountine = mBehavior.StartCoroutine(DoUpdate());
			}
			else {
				if (mCorountine != null) {
					mBehavior.StopCoroutine(mCorountine);
				}
				// Nothing is sent when the hold used no stones, for example when the count was
				// already 0.
				if (mClickCount <= 0) {
					return;
				}
				if (mEnchantOnNetDel != null) {
					Dictionary<int, int> map = new Dictionary<int, int>();
					map.Add(mType, mClickCount);
					JsonValue json = EquipEnchantData.ParseData(map);
					mEnchantOnNetDel(json);
				}
				mClickCount = 0;
			}
		}

		private void CreatePathPanel() {
			// The null check keeps only one path panel open. Its exit callback re-reads the owned
			// count and allows a new panel.
			if (mPathPanel == null) {
				mPathPanel = GetPathPanelController.Create(mType);
				mPathPanel.SetExitCallBack(()=>{
					Refresh(mType);
					mPathPanel = null;
				});
			}
		}

		private IEnumerator DoUpdate() {

			while (true) {
				// When no stones are left, the path panel is offered and the loop ends. Stones
				// already counted are still sent on release.
				if (mNum <= 0) {
					CreatePathPanel();					
					yield break;
					
				}
				mNum--;
				mClickCount++;
				mNumLab.text = mNum.ToString();
				if (mAddDel != null) {
					mAddDel(mType);
				}
				yield return new WaitForSeconds(GAP_TIME);
			}
		}

		public void OnDestory() {
			mEnchantOnNetDel = null;
			mAddDel = null;
			mBehavior = null;
			mCorountine = null;
		}
	}
}
