/*
 * Fills one row of a fate list for an eidolon or for the player's hero. The row shows a title, the
 * current level, the activation state and a background sprite, then the bonus text and the
 * next-level requirement, plus two icon slots. The constructor looks up every label, sprite and
 * child by name once, and Init is called each time the row is filled. Init resets visibility, then
 * uses the hero fate tables through ShowHeroFateLv when the id equals the hero's character id.
 * Otherwise it uses the eidolon tables through ShowEidolonFateLv, or an inactive level-1 display
 * when the eidolon has no info, and LoadItem fills the icons last.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
	public class EidolonLotItemController
	{		
		/// <summary>
		/// Only caches controls and sets the fixed state captions, so Init must run before the row
		/// shows any fate data; the default text put in mLotInfoStateSet here is overwritten by
		/// several later branches.
		/// </summary>
		public EidolonLotItemController(LSharpBehavior behavior)
		{
			this.behavior_ = behavior;
			mTitleName = behavior_.GetLabel ("title_name");
			mTitleLv = behavior_.GetLabel ("title_lv");
			mTitleStateNameNo = behavior_.GetLabel ("title_state_name_no");
			mTitleStateNameAlready = behavior_.GetLabel ("title_state_name_already");
            mItemBg = behavior.GetSprite("item_bg");
            mTitleStateNameNo.text = LanguageManager.GetInstance().GetText("eidolon_lot_state_no");
            mTitleStateNameAlready.text = LanguageManager.GetInstance().GetText("eidolon_lot_state");
            mLotInfoName = behavior_.GetLabel("lot_info_name");
            mLotInfoBonuses = behavior_.GetLabel("lot_info_bonuses");
            mLotInfoBonuses1 = behavior_.GetLabel("lot_info_bonuses1");
			mLotInfoStateSet = behavior_.GetLabel ("lot_info_state_set");
			mLotInfoStateSet2 = behavior_.GetLabel ("lot_info_state_set2");
			mLotInfoStateSet3 = behavior_.GetLabel ("lot_info_state_set3");
			mLotInfoStateSet.text = LanguageManager.GetInstance ().GetText ("eidolon_lot_active_all_no");
			mItemParent = behavior_.GetCtrl ("info_lot_item_list");
			mItem = behavior_.GetCtrl ("eidolon_list_icon_item");
			mEidolonListIconItem_1 = behavior_.GetCtrl ("eidolon_list_icon_item_1");
			mEidolonListIconItem_2 = behavior_.GetCtrl ("eidolon_list_icon_item_2");
		}
		
		public void Init(int eidolonId, EidolonFateInfo ctrl)
		{
			mCtrl=ctrl;
			mEidolonId = eidolonId;
			// Renames the row's object after the fate id, so rows for different fates get
			// different names.
			behavior_.gameObject.name = "eidolon_info_lot_item_" + mCtrl.GetFateId ();
			mTitleName.text = LanguageManager.GetInstance ().GetText (ctrl.GetDesc());
			EidolonConfig eidolonConfig = EidolonManager.GetInstance ().GetEidolonConfig (mEidolonId);
			// All four state widgets are hidden first because a row that is initialised again may
			// still carry visibility from its previous fate; each branch below turns on only the
			// ones it needs.
			mTitleStateNameAlready.gameObject.SetActive (false);
			mTitleStateNameNo.gameObject.SetActive (false);
			mLotInfoStateSet.gameObject.SetActive (false);
			mLotInfoStateSet2.gameObject.SetActive (false);
			// The hero has no eidolon config, so the player's name is used instead; if neither
			// case holds, the name label keeps whatever text it had.
			if (eidolonConfig != null) {
				mLotInfoName.text = eidolonConfig.GetName();

			} else if (mEidolonId == HeroManager.GetInstance ().GetHeroInfo ().GetCharactorId ()) {
				mLotInfoName.text = PlayerInfo.GetInstance ().GetName ();
			}
			// The level label is hidden in both branches and only shown again by the Show methods
			// when a fate level record exists.
			if (mEidolonId == HeroManager.GetInstance ().GetHeroInfo ().GetCharactorId ()) {
				mTitleLv.gameObject.SetActive (false);
				FateLvInfo fateLvInfo_ = HeroManager.GetInstance ().GetHeroInfo ().GetFateLvInfoByFateId (mCtrl.GetFateId ().ToString ());
				ShowHeroFateLv (fateLvInfo_);
			} else {
				// The third state label is cleared only for eidolons here; for the hero it is set
				// inside ShowHeroFateLv.
				mLotInfoStateSet3.text = string.Empty;
				EidolonInfo eidolonInfo=EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
				mTitleLv.gameObject.SetActive (false);
				// No eidolon info means the fate is shown as not activated, with the level-1 bonus
				// as a preview.
				if (eidolonInfo != null) {
					FateLvInfo fateLvInfo_ = eidolonInfo.GetFateLvInfoByFateId (mCtrl.GetFateId ().ToString ());
					ShowEidolonFateLv (fateLvInfo_);
				} else {		
					mTitleStateNameAlready.gameObject.SetActive (false);
					mTitleStateNameNo.gameObject.SetActive (true);
                    mItemBg.spriteName = "jlyf_weijihuokuang";
					mLotInfoStateSet.gameObject.SetActive (true);
					mLotInfoStateSet2.gameObject.SetActive (false);
					// Level records are keyed as fate id, underscore, level, so fate 12 at level 1
					// reads "12_1".
					EidolonFateLevelInfo EidolonFateLevel=EidolonManager.GetInstance().GetEidolonFateLevelInfoById(mCtrl.GetFateId()+"_"+1);
                    // The first strengthen key picks a "battle_prop_" text that is put into the
                    // "eidolon_lot_bonuses" format; the numeric value goes to the second label
                    // with a leading plus.
                    mLotInfoBonuses.text = string.Format(LanguageManager.GetInstance().GetText("eidolon_lot_bonuses"), LanguageManager.GetInstance().GetText("battle_prop_" + EidolonFateLevel.strengthenInfoFirstKey()));
					mLotInfoBonuses1.text = "+" + EidolonManager.GetInstance().GetBonusesByJsonValue(EidolonFateLevel);    
				}
			}
			LoadItem ();
		}

		/// <summary>
		/// A null level record means the hero has not activated this fate, so the row shows the
		/// level-1 bonus and names the partner needed. Otherwise it shows the current level's
		/// bonus, then either the max-level text or the next level's star, star step and story star
		/// requirements.
		/// </summary>
		private void ShowHeroFateLv(FateLvInfo fateLvInfo_)
		{
			if (fateLvInfo_ == null) {
				mLotInfoStateSet.gameObject.SetActive (true);
				string Text = LanguageManager.GetInstance ().GetText ("hero_lot_active_all_no");
				JsonValue json_heroIds = JsonUtility.ToObject (mCtrl.GetTEidolonIds ());
				mTitleStateNameNo.gameObject.SetActive (true);
                mItemBg.spriteName = "jlyf_weijihuokuang";
				HeroFateLevelInfo HeroFateLevel=EidolonManager.GetInstance().GetHeroFateLevelInfoById(mCtrl.GetFateId()+"_"+1);
				// Only the first id in the fate's partner list is named; an id of 305 would give
				// the text key "dragon_305_name".
				mLotInfoStateSet.text = string.Format(Text, LanguageManager.GetInstance().GetText("dragon_"+json_heroIds.Get (0).GetString()+"_name"));
                mLotInfoBonuses.text = string.Format(LanguageManager.GetInstance().GetText("eidolon_lot_bonuses"), LanguageManager.GetInstance().GetText("battle_prop_" + HeroFateLevel.GetStrengthenInfo().GetKeys()[0]));
				mLotInfoBonuses1.text = "+"+ EidolonManager.GetInstance().GetHeroBonusesByJsonValue (HeroFateLevel);
			} else {
				mLotInfoStateSet3.text = "xx|";
				mTitleLv.gameObject.SetActive(true);
				mTitleStateNameAlready.gameObject.SetActive (true);
                mItemBg.spriteName = "jlyf_jihuokuang";
				// Reads the current and the next level record; at level 2 of fate 12 the keys are
				// "12_2" and "12_3", and a null next record means the current level is the last.
				HeroFateLevelInfo HeroFateLeve=EidolonManager.GetInstance().GetHeroFateLevelInfoById(fateLvInfo_.GetFateId()+"_"+fateLvInfo_.GetFateLevel());
				HeroFateLevelInfo HeroFateLeve2=EidolonManager.GetInstance().GetHeroFateLevelInfoById(fateLvInfo_.GetFateId()+"_"+(fateLvInfo_.GetFateLevel()+1));
                mLotInfoBonuses.text = string.Format(LanguageManager.GetInstance().GetText("eidolon_lot_bonuses"), LanguageManager.GetInstance().GetText("battle_prop_" + HeroFateLeve.GetStrengthenInfo().GetKeys()[0]));
				mLotInfoBonuses1.text = "+"+EidolonManager.GetInstance().GetHeroBonusesByJsonValue (HeroFateLeve);
				mTitleLv.text=string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"),HeroFateLeve.GetFateLevel());
				// At the last level the end text replaces the requirement, and the third state
				// label is emptied again.
				if (HeroFateLeve2 == null) {
					mLotInfoStateSet.gameObject.SetActive (true);
					mLotInfoStateSet.text=LanguageManager.GetInstance().GetText("eidolon_lot_active_all_end");
					mLotInfoStateSet3.text = string.Empty;
				} else {
					mLotInfoStateSet2.gameObject.SetActive (true);		
					mLotInfoStateSet2.text=string.Format(LanguageManager.GetInstance().GetText("hero_lot_active_all_desc"),HeroFateLeve2.GetStar(),HeroFateLeve2.GetStarStep(),HeroFateLeve2.GetStoryStar());
				}
			}
		}

		/// <summary>
		/// Same flow as ShowHeroFateLv but with the eidolon fate tables; the next-level requirement
		/// is written as a star name and a rune step name instead of hero star counts.
		/// </summary>
		private void ShowEidolonFateLv(FateLvInfo fateLvInfo_)
		{
			if (fateLvInfo_ == null) {
				mLotInfoStateSet.gameObject.SetActive (true);
				mTitleStateNameNo.gameObject.SetActive (true);
                mItemBg.spriteName = "jlyf_weijihuokuang";
				EidolonFateLevelInfo EidolonFateLevel=EidolonManager.GetInstance().GetEidolonFateLevelInfoById(mCtrl.GetFateId()+"_"+1);
                mLotInfoBonuses.text = string.Format(LanguageManager.GetInstance().GetText("eidolon_lot_bonuses"), LanguageManager.GetInstance().GetText("battle_prop_" + EidolonFateLevel.strengthenInfoFirstKey()));
				mLotInfoBonuses1.text = "+" + EidolonManager.GetInstance().GetBonusesByJsonValue(EidolonFateLevel);    
			} else {
				mTitleLv.gameObject.SetActive(true);
				mTitleStateNameAlready.gameObject.SetActive (true);
                mItemBg.spriteName = "jlyf_jihuokuang";
				EidolonFateLevelInfo EidolonFateLeve=EidolonManager.GetInstance().GetEidolonFateLevelInfoById(fateLvInfo_.GetFateId()+"_"+fateLvInfo_.GetFateLevel());
				EidolonFateLevelInfo EidolonFateLeve2=EidolonManager.GetInstance().GetEidolonFateLevelInfoById(fateLvInfo_.GetFateId()+"_"+(fateLvInfo_.GetFateLevel()+1));
                mLotInfoBonuses.text = string.Format(LanguageManager.GetInstance().GetText("eidolon_lot_bonuses"), LanguageManager.GetInstance().GetText("battle_prop_" + EidolonFateLeve.strengthenInfoFirstKey()));
				mLotInfoBonuses1.text = "+"+EidolonManager.GetInstance().GetBonusesByJsonValue (EidolonFateLeve);
				mTitleLv.text=string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"),EidolonFateLeve.GetFateLevel());
				if (EidolonFateLeve2 == null) {
					mLotInfoStateSet.gameObject.SetActive (true);
					mLotInfoStateSet.text=LanguageManager.GetInstance().GetText("eidolon_lot_active_all_end");
				} else {
					mLotInfoStateSet2.gameObject.SetActive (true);
					// The next level's star step is turned into a name by GetStarName, and its
					// rune step by GetRuneStepName.
					int star=EidolonFateLeve2.GetStarStep();
					mLotInfoStateSet2.text=string.Format(LanguageManager.GetInstance().GetText("eidolon_lot_active_all_desc"),GlobalConfig.GetInstance().GetStarName(star,true),GlobalConfig.GetInstance().GetRuneStepName(EidolonFateLeve2.GetRuneStep(),true));
				}
			}
		}
		public GameObject GetGameObject()
		{
			return behavior_.gameObject;
		}
		
		/// <summary>
		/// The first icon shows the row's own id with true as the flag, and the second shows the
		/// first id in the fate's partner list with false; only index 0 is read, so one partner
		/// icon is shown per row.
		/// </summary>
		private void LoadItem()
		{
			JsonValue obj=JsonUtility.ToObject(mCtrl.GetTEidolonIds());

			EidolonLotIconItemController eidolonLotIconItem= BaseBehavior.GetControllerObj<EidolonLotIconItemController>(mEidolonListIconItem_1);
            eidolonLotIconItem.Init(mEidolonId, true);
			
			EidolonLotIconItemController eidolonLotIconItem2= BaseBehavior.GetControllerObj<EidolonLotIconItemController>(mEidolonListIconItem_2);
			eidolonLotIconItem2.Init(obj.Get(0).GetInt(), false);
		}

        private UILabel mTitleName;
        private UILabel mTitleLv;
        private UILabel mTitleStateNameNo;
		private UILabel mTitleStateNameAlready;
		
		private UILabel mLotInfoName;
		private UILabel mLotInfoBonuses;
		private UILabel mLotInfoBonuses1;
		private UILabel mLotInfoStateSet;
		private UILabel mLotInfoStateSet2;
		private UILabel mLotInfoStateSet3;
        private UISprite mItemBg;


		/// <summary>
		/// The fate record set by Init, which ShowHeroFateLv and LoadItem read afterwards.
		/// </summary>
		private EidolonFateInfo mCtrl;      
		private int mEidolonId;        
        
		private GameObject mEidolonListIconItem_1;
		private GameObject mEidolonListIconItem_2;
        private GameObject mItemParent;
        private GameObject mItem;
        private List<EidolonLotIconItemController> mItemList = new List<EidolonLotIconItemController>();
        private List<int> mEidolonList = new List<int>();
		private LSharpBehavior behavior_;
	}
}
