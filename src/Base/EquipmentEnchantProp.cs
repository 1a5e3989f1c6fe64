/*
 * Shows an equipment's enchant level, enchant properties and master-level properties read from
 * EquipEnchantData. Create instantiates the block under a given parent, and Refresh(equipId)
 * reloads the data and redraws it. The normal property rows are rebuilt from scratch each time,
 * while master rows are cached by property key and updated in place. Both tables are repositioned
 * at once and again two frames later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base{
	public class EquipmentEnchantProp 
	{
		public const string EQUIP_ENCHANT_PROP = "Equip_Enchant_Prop";
		private UILabel mlv;
		private UISprite mBg;
		private GameObject mPropObjs;
		private GameObject mMasterPropObjs;

		private UILabel mMasterLab;
		private UILabel mMasterVal;
		private LSharpBehavior mBehavior;
		private EquipEnchantData mData = new EquipEnchantData();
		private Dictionary<string, BattlePropItem> mProps = new Dictionary<string, BattlePropItem>();
		private Dictionary<string, BattlePropItem> mMasterProps = new Dictionary<string, BattlePropItem>();
		public EquipmentEnchantProp(LSharpBehavior behavior){
			mBehavior = behavior;
			InitModel();
		}

		private void InitModel(){
			mlv = mBehavior.GetLabel("EquipmentTip_EnchantLvVal_Obj");
            mPropObjs = mBehavior.GetCtrl("EquipmentTip_EnchantPropList_Table");
            mMasterPropObjs = mBehavior.GetCtrl("EquipmentTip_EnchantMasterPropList_Table");
			mBg = mBehavior.GetSprite("EquipmentTip_IntensifyPR_sprite");
			mMasterLab = mBehavior.GetLabel("EquipmentTip_EnchantstarMaster_lab");
			mMasterVal = mBehavior.GetLabel("StrengthenMaster_val");
		}

		public static EquipmentEnchantProp Create(GameObject parent){
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject(EQUIP_ENCHANT_PROP);
			NGUIUtility.SetParent(obj, parent);
			EquipmentEnchantProp ctr = BaseBehavior.GetControllerObj<EquipmentEnchantProp>(obj);
			return ctr;
		}


		public void Refresh(string equipId){
			mData.RefreshData(equipId);
			ShowView();
		}

		public void ShowView()
		{
			mlv.text = mData.GetLv().ToString();
			// The master level is formatted into a localized template and wrapped in parentheses.
			mMasterVal.text = "(" + string.Format(LanguageManager.GetInstance().GetText("strengthenMasterlevel"), (mData.GetMasterLv())) + ")";
			mMasterLab.text = LanguageManager.GetInstance().GetText("EquipmentTip_EnchantstarMaster_lab");
			RefreshProp();
			RefreshMasterProp();
		}

		/// <summary>
		/// Purges all existing rows before creating one BattlePropItem per current property.
		/// </summary>
		private void RefreshProp(){
            BJUtility.PurgeChildren(mPropObjs, false, false);
            foreach (KeyValuePair<string, string> item in mData.GetCurProps()){
                BattlePropItem bpi = BattlePropItem.Create(mPropObjs);
                bpi.Refresh(item.Key, item.Value);
            }
			mPropObjs.GetComponent<UITable>().Reposition();
			mBehavior.StartCoroutine(Repostion(mPropObjs));
		}

		/// <summary>
		/// Requests another table layout two frames after the immediate Reposition.
		/// </summary>
		private IEnumerator Repostion(GameObject go){
			yield return 0;
			yield return 0;
			go.GetComponent<UITable>().repositionNow = true;	
		}

		/// <summary>
		/// Rows are created only for keys not seen before; existing rows are refreshed with the new
		/// value.
		/// </summary>
		public void RefreshMasterProp(){
            foreach (KeyValuePair<string, string> item in mData.GetMasterProp()){
                if (!mMasterProps.ContainsKey(item.Key))
                {
                    BattlePropItem bpi = BattlePropItem.Create(mMasterPropObjs);
                    mMasterProps[item.Key] = bpi;
                }                
                mMasterProps[item.Key].Refresh(item.Key, item.Value);
			}
			mMasterPropObjs.GetComponent<UITable>().Reposition();
			mBehavior.StartCoroutine(Repostion(mMasterPropObjs));
		}

		/// <summary>
		/// Moves the block to (0, 140, 0), hides the master label and shrinks the background to a
		/// height of 180; it does not touch the data, so it is independent of Refresh.
		/// </summary>
		public void RefreshInWarehouse(){
			mBehavior.gameObject.transform.localPosition = new Vector3(0, 140, 0);
			mMasterLab.gameObject.SetActive(false);
			mBg.height = 180;
		}
	}
}
