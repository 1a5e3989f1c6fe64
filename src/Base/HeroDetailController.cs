/*
 * Drives the hero detail panel by binding NGUI widgets found by name on its LSharpBehavior and
 * filling them from a HeroDetailBLL: description, experience slider and text, one ShowPropItemNext
 * row per base battle stat, and current and next level labels. Create instantiates the panel
 * prefab, parents it and calls Init, which builds the BLL and does the first fill; RefreshDetail
 * later re-reads the data into the same widgets. Property rows are created once on the first fill
 * and kept in a dictionary keyed by property name, so later refreshes only re-initialise existing
 * rows. Two buttons open the task screen and the story map screen.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base{ 
	public class HeroDetailController{
		/// <summary>
		/// Prefab name that Create passes to AssetBundleLoad.
		/// </summary>
		private const string HERO_DETAIL_NAME = "HeroInfo_RightDetail_Obj";
		/// <summary>
		/// Codes returned by IsBaseBattleProp; MAXNUM (5) marks a property that is not one of the
		/// four base stats, so it gets no row and no growth text.
		/// </summary>
		private const int HERO_BASE_BATTLE_PROP_ATTACK = 1;
		private const int HERO_BASE_BATTLE_PROP_HP = 2;
		private const int HERO_BASE_BATTLE_PROP_PHYSICAL_DEF = 3;
		private const int HERO_BASE_BATTLE_PROP_MAGICAL_DEF = 4;
		private const int HERO_BASE_BATTLE_PROP_MAXNUM = 5;

		public UILabel heroDesc;
		public UILabel heroExpLab;
		public UISlider expSlider;
		public GameObject mPropGrid;
		public GameObject propTable;

		private GameObject TaskIconBtn;
		private GameObject copyIconBtn;
		private UILabel TaskIconBtnLab;
		private UILabel copyIconBtnLab;
		private UILabel levelTypeLabel;

		private HeroDetailBLL mDetailBLL;

		private BattlePropView mBattlePropView;
		private LSharpBehavior mBehavior;
		private GameObject mEidolonInfoItemPre;
		private UILabel LevelInfo;
		private UILabel NextLevelInfo;

		/// <summary>
		/// Property rows keyed by property name; empty until the first RefreshDetailText, which
		/// uses the empty state to decide between creating and re-initialising rows.
		/// </summary>
		private Dictionary<string, ShowPropItemNext> mRingPropItems = new Dictionary<string, ShowPropItemNext>();

		/// <summary>
		/// InitModel runs here, so widgets and click handlers are bound before Init; mDetailBLL
		/// stays null until Init runs.
		/// </summary>
		public HeroDetailController(LSharpBehavior behavior){
			mBehavior = behavior;
			InitModel();
		}

		/// <summary>
		/// Each widget is looked up by name; the two button captions and the level-type caption are
		/// localised with LanguageManager, using the widget name as the text key.
		/// </summary>
		private void InitModel(){
			heroDesc = mBehavior.GetLabel ("HeroInfo_RightDetailDesc_Label");
			expSlider = mBehavior.GetCtrl ("HeroInfo_RightPropExp_Slider").GetComponent<UISlider> ();
			mPropGrid = mBehavior.GetCtrl ("HeroInfo_RightPropList_Obj");
			heroExpLab = mBehavior.GetLabel ("HeroInfo_RightPropExpVal_Lab");
			propTable = mBehavior.GetCtrl ("PrePropListTable");
			mEidolonInfoItemPre = mBehavior.GetCtrl ("eidolon_info_detail_prop_item_obj");

			TaskIconBtn = mBehavior.GetCtrl ("eryTask_btn");
			copyIconBtn = mBehavior.GetCtrl ("copy_btn");
			TaskIconBtnLab = mBehavior.GetLabel ("eryTask_btn_lab");
			TaskIconBtnLab.text = LanguageManager.GetInstance ().GetText ("eryTask_btn_lab");
			copyIconBtnLab = mBehavior.GetLabel ("copy_btn_lab");
			copyIconBtnLab.text = LanguageManager.GetInstance ().GetText ("copy_btn_lab");

			LevelInfo = mBehavior.GetLabel ("level_label");
			NextLevelInfo = mBehavior.GetLabel ("nextLevel_label");
			levelTypeLabel = mBehavior.GetLabel ("level_type_label");
			levelTypeLabel.text = LanguageManager.GetInstance ().GetText ("level_type_label");
			UIEventListener.Get (TaskIconBtn).onClick = OnClickTaskIcon;
			UIEventListener.Get (copyIconBtn).onClick = OnClickCopyIcon;
		}
		/// <summary>
		/// Init is private and is only called here, so a controller obtained any other way has no
		/// BLL, and RefreshDetail then only shows the panel.
		/// </summary>
		public static HeroDetailController Create(GameObject parent)
		{
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject (HERO_DETAIL_NAME);
			NGUIUtility.SetParent (obj, parent);
			HeroDetailController controller = BaseBehavior.GetControllerObj<HeroDetailController> (obj);
			controller.Init();

			return controller;
		}

		private void Init()
		{
			mDetailBLL = new HeroDetailBLL ();
			mDetailBLL.RefreshDetailData ();
			RefreshDetailText ();
		}

		public void SetPanelDepth(int depthVal){
			// Does nothing when the behaviour's object has no UIPanel.
			UIPanel panel = mBehavior.GetComponent<UIPanel> ();
			if (panel != null) {
				panel.depth = depthVal;
			}
		}

		/// <summary>
		/// Requires mDetailBLL to exist and to have refreshed its data, since every value here is
		/// read from it.
		/// </summary>
		private void RefreshDetailText()
		{
			heroDesc.text = mDetailBLL.GetHeroDesc ();
			expSlider.value = mDetailBLL.GetExpSlider ();
			heroExpLab.text = mDetailBLL.GetExpText ();
			EidolonLevelConfig curLevelConfig = HeroManager.GetInstance ().GetLevel_StarConfig (mDetailBLL.GetInfo().GetCharactorId (), 1, mDetailBLL.GetInfo ().GetStar ());
			EidolonLevelConfig nextLevelConfig = HeroManager.GetInstance ().GetLevel_StarConfig (mDetailBLL.GetInfo().GetCharactorId (), 1, mDetailBLL.GetInfo ().GetStar ());
			// The first pass creates a row per base stat and repositions the grid; later passes
			// look rows up by the same keys, so the property map must contain the same base stats
			// each time, or the dictionary indexer throws KeyNotFoundException.
			if (mRingPropItems.Count == 0) {
				foreach (var item in mDetailBLL.GetBattleProp().GetPropMap()) {
					string addvalue = string.Empty;
					// For example, the key "attack" maps to code 1 and gets a row showing the ATK
					// growth, while an unrecognised key maps to 5 and is skipped.
					if(IsBaseBattleProp(item.Key) != HERO_BASE_BATTLE_PROP_MAXNUM){
						addvalue = GetAddValue (curLevelConfig, item);
						ShowPropItemNext mShowPropItem = ShowPropItemNext.Create(mEidolonInfoItemPre, mPropGrid, item.Key, item.Value,addvalue);
						mRingPropItems [item.Key] = mShowPropItem;
					}
				}
				mPropGrid.GetComponent<UIGrid> ().Reposition ();
			} else {
				foreach(var item in mDetailBLL.GetBattleProp().GetPropMap()){
					string addvalue = string.Empty;
					if(IsBaseBattleProp(item.Key) != HERO_BASE_BATTLE_PROP_MAXNUM){
						addvalue = GetAddValue (curLevelConfig, item);
						mRingPropItems [item.Key].Init (item.Key, item.Value,addvalue);
					}
				}
			}
			// The level labels read from HeroManager's hero info directly, not from the BLL. At
			// level 80 the next-level label shows "Max"; at level 12 it shows the localised prefix
			// followed by 13.
			LevelInfo.text = LanguageManager.GetInstance ().GetText ("eidolonLevel_Label") + HeroManager.GetInstance ().GetHeroInfo ().GetLevel ();
			if (HeroManager.GetInstance ().GetHeroInfo ().GetLevel () == 80) {
				NextLevelInfo.text = "Max";
			} else {
				NextLevelInfo.text = LanguageManager.GetInstance ().GetText ("eidolonLevel_Label") + (HeroManager.GetInstance ().GetHeroInfo ().GetLevel () + 1);
			}
		}

		/// <summary>
		/// Returns the growth value from the level config that matches the stat's code, as text;
		/// any other code yields an empty string.
		/// </summary>
		private string GetAddValue(EidolonLevelConfig cur,KeyValuePair<string,string> item){
			switch (IsBaseBattleProp(item.Key))
			{
			case HERO_BASE_BATTLE_PROP_ATTACK:
				return cur.GetATKGrowth().ToString();
			case HERO_BASE_BATTLE_PROP_HP:
				return cur.GetHPGrowth().ToString();
			case HERO_BASE_BATTLE_PROP_PHYSICAL_DEF:
				return cur.GetDEFGrowth().ToString();
			case HERO_BASE_BATTLE_PROP_MAGICAL_DEF:
				return cur.GetMagicDEFGrowth().ToString();
			case HERO_BASE_BATTLE_PROP_MAXNUM:
				return string.Empty;
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Compares the property name with BattlePropEnum member names; for example, "armor" gives
		/// 3 (physical defence) and "magicArmor" gives 4.
		/// </summary>
		private int IsBaseBattleProp(string prop){
			if (prop == BattlePropEnum.attack.ToString ())
				return HERO_BASE_BATTLE_PROP_ATTACK;
			if (prop == BattlePropEnum.armor.ToString ())
				return HERO_BASE_BATTLE_PROP_PHYSICAL_DEF;
			if (prop == BattlePropEnum.hp.ToString ())
				return HERO_BASE_BATTLE_PROP_HP;
			if (prop == BattlePropEnum.magicArmor.ToString ())
				return HERO_BASE_BATTLE_PROP_MAGICAL_DEF;
			return HERO_BASE_BATTLE_PROP_MAXNUM;
		}

		/// <summary>
		/// ShowMe runs first, so the panel becomes visible even when Init never ran; in that case
		/// nothing is refreshed.
		/// </summary>
		public void RefreshDetail()
		{
			ShowMe();

			if (mDetailBLL == null) {
				return;
			}
			mDetailBLL.RefreshDetailData ();
			RefreshDetailText ();
		}

		public void HideMe()
		{
			mBehavior.gameObject.SetActive (false);
		}

		public void ShowMe()
		{
			mBehavior.gameObject.SetActive (true);
		}

		/// <summary>
		/// Both click handlers ignore the clicked object and only open another screen.
		/// </summary>
		private void OnClickTaskIcon(GameObject go){
			TaskUIController.Create();
		}

		private void OnClickCopyIcon(GameObject go){
			StoryMapSelectController.Create();
		}
	}
}
