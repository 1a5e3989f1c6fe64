/*
 * Drives the monster suit detail panel: a suit name, a nature description, a change-shape
 * description, four skill icons and a strengthen property list. Create only instantiates and
 * parents the prefab, so the caller must call Init(suitId) once. Init builds the BLL, creates the
 * four SkillItemControllers and the BattlePropView. Refresh(suitId) later reloads the BLL and
 * updates those same objects in place. Calling Refresh before Init fails on the null BLL and on
 * the empty skill array.
 */
using UnityEngine;

namespace Base{ 
	public class HeroMonsterDetailController {
		private const string MONSTER_DETAIL_PATH = "HeroInfo_MonsterDetail_Obj";

		/// <summary>
		/// Five localised text pairs, filled in InitModel.
		/// </summary>
		public BJLanguageTextPair[] textpairs = new BJLanguageTextPair[5];
		public UILabel suitNameLab;
		public UILabel natureDescLab;
		public UILabel changeShapeDescLab;

		public GameObject changeShapeSkillSite;
		/// <summary>
		/// The two passive skill icon sites; their count decides how many passive items
		/// InitPassivitySkills creates.
		/// </summary>
		public GameObject[] passivitySkills = new GameObject[2];
		public GameObject mainSkillSite;
		public GameObject passivitySkillSite;
		public GameObject suitStrengthenPropSite;
		public GameObject suitPropListObj;
		public GameObject propTable;

		private HeroMonsterDetailBLL mMonsterDetailBLL;
		private LSharpBehavior mBehavior;

		private BattlePropView mBattlePropView;

		/// <summary>
		/// Slot order: 0 is the change-shape skill, 1 the main skill, 2 and 3 the passive skills.
		/// RefreshSkill depends on this order.
		/// </summary>
		private SkillItemController[] mSkillItems = new SkillItemController[0];

		public HeroMonsterDetailController(LSharpBehavior behavior){
			mBehavior = behavior;
			InitModel ();
		}

		private void InitModel(){
			textpairs[0] = mBehavior.GetTextPair ("HeroInfo_MonsterShapePR_Label");
			textpairs[1] = mBehavior.GetTextPair ("HeroInfo_MonsterMainSkillTitle_Label");
			textpairs[2] = mBehavior.GetTextPair ("HeroInfo_MonsterAttackSkill_Label");
			textpairs[3] = mBehavior.GetTextPair ("HeroInfo_MonsterPropDesc_Label");
			textpairs[4] = mBehavior.GetTextPair ("HeroInfo_MonsterPropPR_Label");

			suitNameLab = mBehavior.GetLabel ("HeroInfo_MonsterPropTitle_Label");
			natureDescLab = mBehavior.GetLabel ("HeroInfo_MonsterDetailDesc_Label");
			changeShapeDescLab = mBehavior.GetLabel ("HeroInfo_MonsterChangeShapeDesc_Label");

			suitPropListObj = mBehavior.GetCtrl ("HeroInfo_MonsterPropList_Obj");
			passivitySkills [0] = mBehavior.GetCtrl ("HeroInfo_MonsterattackSkillOne_Sprite");
			passivitySkills [1] = mBehavior.GetCtrl ("HeroInfo_MonsterattackSkillTwo_Sprite");

			changeShapeSkillSite = mBehavior.GetCtrl ("HeroInfo_MonsterChangeShapeSkill_Sprite");
			mainSkillSite = mBehavior.GetCtrl ("HeroInfo_MonsterMainSkillIconBg_Sprite");
			passivitySkillSite = mBehavior.GetCtrl ("HeroInfo_MonsterAttackSkillSite_Obj");
			propTable = mBehavior.GetCtrl ("PrePropListTable");
		}

		public static HeroMonsterDetailController Create(GameObject parent)
		{
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject (MONSTER_DETAIL_PATH);
			NGUIUtility.SetParent (obj, parent);
			HeroMonsterDetailController controller = BaseBehavior.GetControllerObj<HeroMonsterDetailController> (obj);
			return controller;
		}

		/// <summary>
		/// The BLL refresh comes first because the skill, text and property steps all read from it.
		/// </summary>
		public void Init(int suitId){
			mMonsterDetailBLL = new HeroMonsterDetailBLL ();
			mMonsterDetailBLL.Refresh (suitId);
			InitSkill ();
			RefreshSuitText ();
			InitSuitStrengthenProp ();
		}

		/// <summary>
		/// Creates the view on the first call and refreshes it on later calls, which lets Refresh
		/// reuse it through RefreshSuitStrengthProp.
		/// </summary>
		private void InitSuitStrengthenProp(){
			if (mBattlePropView == null) {
				mBattlePropView = BattlePropView.Create (suitPropListObj,propTable);
				mBattlePropView.Init (mMonsterDetailBLL.GetSuitStrengthenProp());
			} else {
				mBattlePropView.Refresh (mMonsterDetailBLL.GetSuitStrengthenProp());
			}
		}

		/// <summary>
		/// Builds the change-shape and main items, then the passive items from slot 2, re-lays out
		/// the passive grid, and finally calls RefreshHideLv on the change-shape item.
		/// </summary>
		private void InitSkill(){
			int maxStar = mMonsterDetailBLL.GetMaxStar ();
			mSkillItems = new SkillItemController[4];
			mSkillItems[0] = SkillItemController.Create(changeShapeSkillSite,mMonsterDetailBLL.GetChangeShapeSkill(),false,true);
			mSkillItems[1] = SkillItemController.Create(mainSkillSite,mMonsterDetailBLL.GetMainSkill(),false,true);
			InitPassivitySkills (2);
			passivitySkillSite.GetComponent<UIGrid> ().Reposition ();
			mSkillItems [0].RefreshHideLv ();
		}

		/// <summary>
		/// Passive site i goes to slot passivityIndex + i; with the start value 2 and two sites,
		/// these are slots 2 and 3.
		/// </summary>
		private void InitPassivitySkills(int passivityIndex){
            for (int i = 0; i < passivitySkills.Length; i++)
            {
				mSkillItems[passivityIndex] = SkillItemController.Create(passivitySkills[i],mMonsterDetailBLL.GetPassivitySkills()[i],false,true);
				passivityIndex++;
			}
		}
		
		/// <summary>
		/// Shows the panel first, then repeats Init's steps against the existing items and view.
		/// </summary>
		public void Refresh(int suitId)
		{
			ShowMe ();
			mMonsterDetailBLL.Refresh (suitId);
			RefreshSkill ();
			RefreshSuitText ();
			RefreshSuitStrengthProp ();
		}
		
		private void RefreshSuitStrengthProp(){
			InitSuitStrengthenProp ();
		}

		/// <summary>
		/// Updates the existing items in place, so it requires InitSkill to have filled all four
		/// slots.
		/// </summary>
		private void RefreshSkill()
		{
			int maxStar = mMonsterDetailBLL.GetMaxStar ();
			mSkillItems[0].RefreshSkill(mMonsterDetailBLL.GetChangeShapeSkill());
			mSkillItems[1].RefreshSkill(mMonsterDetailBLL.GetMainSkill());
			mSkillItems[2].RefreshSkill(mMonsterDetailBLL.GetPassivitySkills()[0]);
			mSkillItems[3].RefreshSkill(mMonsterDetailBLL.GetPassivitySkills()[1]);
			passivitySkillSite.GetComponent<UIGrid> ().Reposition ();
		}
		
		/// <summary>
		/// Public, but it still requires the BLL to have been refreshed.
		/// </summary>
		public void RefreshSuitText(){
			suitNameLab.text = mMonsterDetailBLL.GetSuitName();
			natureDescLab.text = mMonsterDetailBLL.GetNatureName ();
			changeShapeDescLab.text = mMonsterDetailBLL.GetChangeShapeSkillDesc ();
		}

		public void HideMe(){
			mBehavior.gameObject.SetActive (false);
		}

		public void ShowMe(){
			mBehavior.gameObject.SetActive (true);
		}
	}
}
