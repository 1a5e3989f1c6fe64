/*
 * 装备tip上的基础属性和升级大师加成的
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{

	/// <summary>
	/// Fills the base-property and strengthen-master parts of an equipment tip. Init must run
	/// before RefreshAdvProp, because it stores mEquipmentId and creates mEquipmentBll.
	/// </summary>
	public class EquipmentBasicProp
	{
		public const string EQUIP_BASIC_PROP = "EquipBasicProp";
		private HeroEquipTipBLL mEquipTipBLL;
		private EquipmentBLL mEquipmentBll;
		private HeroEquipmentInfo mEquipInfo;
		private MedalInfo mMedalInfo;
		private string mEquipmentId;
		private UILabel mAdvLab;
		private UILabel mStrengthenLevelLab;
		private UILabel mStrengthenValLab;
		private GameObject mPropItem;
		private GameObject mBaseProItem;
		private GameObject mPropSite;
		private GameObject mAdvPropSite;

		private GameObject mBg;
		private GameObject mBg1;

		private LSharpBehavior mBehavior;
		private UIGrid grid;

		public EquipmentBasicProp(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
		}

		/// <summary>
		/// Controls are found by name on mBehavior, so each one must exist when the constructor
		/// runs. The master label starts hidden until RefreshAdvProp shows it.
		/// </summary>
		public void InitModel()
		{
			mBg = mBehavior.GetCtrl("EquipmentTip_BaseBg_Sprite");
			mBg1 = mBehavior.GetCtrl("EquipmentTip_BaseBg_Sprite1");
			mAdvLab = mBehavior.GetLabel("EquipmentTip_Base_AdvVal");
			mStrengthenLevelLab = mBehavior.GetLabel("StrengthenMaster_level_lab");
			mStrengthenValLab = mBehavior.GetLabel("StrengthenMaster_val");
			mPropItem = mBehavior.GetCtrl("EquipmentTip_BasePropItem_Obj");
			mBaseProItem = mBehavior.GetCtrl("EquipmentTip_BasePropItem_Obj1");
			mPropSite = mBehavior.GetCtrl("BasicProp_Site");
			mAdvPropSite = mBehavior.GetCtrl("AdvProp_Site");
			// The grid is taken from the same control as mPropSite, so it lays out the base rows
			// that Init creates there.
			grid = mBehavior.GetGrid("BasicProp_Site");
			mStrengthenLevelLab.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Instantiates the EQUIP_BASIC_PROP prefab under parent and returns its controller without
		/// calling Init.
		/// </summary>
		public static EquipmentBasicProp Create(GameObject parent) 
		{
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject(EQUIP_BASIC_PROP);
			NGUIUtility.SetParent(obj, parent);
			EquipmentBasicProp controller = BaseBehavior.GetControllerObj<EquipmentBasicProp>(obj);
			return controller;
		}
		
		/// <summary>
		/// The id is looked up as hero equipment first and otherwise treated as a medal id. For
		/// equipment the label reads step over the HeroManager level, so step 3 and level 40 give
		/// "3/40"; a medal shows its level over its max level.
		/// </summary>
		public void Init(string equipId) 
		{
			mEquipmentId = equipId;
			mEquipTipBLL = new HeroEquipTipBLL();
			mEquipTipBLL.RefreshData (equipId);
			mEquipmentBll = new EquipmentBLL();
			mEquipmentBll.RefreshData(equipId);
			if(HeroManager.GetInstance().GetHeroInfoById(equipId) !=null)
			{
				mEquipInfo = HeroManager.GetInstance().GetHeroInfoById(equipId);
				mAdvLab.text = mEquipInfo.GetStep().ToString() + "/" + HeroManager.GetInstance().GetLevel();

			}
			else
			{
				mMedalInfo = MedalManager.GetInstance().GetMedalInfoById(equipId);
				mAdvLab.text = mMedalInfo.GetLevel().ToString() + "/" + MedalManager.GetInstance().GetMaxLevel(mMedalInfo.GetMedalId());
			}
			
			Dictionary<string, string> equipProps = mEquipmentBll.GetBasicProp();
			// Purging first means a repeated Init replaces the rows instead of adding to them.
			BJUtility.PurgeChildren(mPropSite, false, false);
			foreach (var item in equipProps)
			{
				HeroBasePropItemController go = HeroBasePropItemController.Create(mBaseProItem, mPropSite, item.Key, item.Value);
				go.propClass.text = go.propClass.text + "：";
			}
			grid.repositionNow = true;
		}
		
		/// <summary>
		/// The level comes from the role that FindRoleByEquip reports for this equipment. The texts
		/// are set for any id, but the level label is shown only for hero equipment. At level 0 it
		/// returns before purging, so rows from an earlier call stay.
		/// </summary>
		public void RefreshAdvProp()
		{
			if (HeroManager.GetInstance().GetHeroInfoById(mEquipmentId) !=null)
			{
				mStrengthenLevelLab.gameObject.SetActive(true);
			}

			int charic = HeroManager.GetInstance().FindRoleByEquip(mEquipmentId);
			int level = HeroManager.GetInstance().GetHeroAdvanceLevel(charic);
			string strength = LanguageManager.GetInstance().GetText("HeroInfo_StrengthenMasterLabel");
			mStrengthenLevelLab.text = strength + "：";
			mStrengthenValLab.text = "(" + string.Format(LanguageManager.GetInstance().GetText("strengthenMasterlevel"), level) +")";
			if (level == 0)
			{
				return;
			}
			BJUtility.PurgeChildren(mAdvPropSite, false, false);
			Dictionary<string, string> additiveProp = mEquipmentBll.GetIntensifyMasterProp(level);
			foreach (var item in additiveProp)
			{
				HeroBasePropItemController go = HeroBasePropItemController.Create(mPropItem, mAdvPropSite, item.Key, item.Value);
			}
			mAdvPropSite.GetComponent<UITable>().repositionNow = true;
			mBehavior.StartCoroutine(Repostion());
		}

		/// <summary>
		/// Each yield return 0 resumes on the next frame, so the table is repositioned again two
		/// frames after the rows were created.
		/// </summary>
		IEnumerator Repostion()
		{
			yield return 0;
			yield return 0;
			mAdvPropSite.GetComponent<UITable>().repositionNow = true;
		}

		/// <summary>
		/// Hides the first background sprite and shows the second.
		/// </summary>
		public void ShowUnDress()
		{
			mBg.SetActive(false);
			mBg1.SetActive(true);
		}
	}
}
