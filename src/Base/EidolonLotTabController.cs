/*
 * Builds the fate tab of an eidolon info view. Create gets the controller from a prefab object and
 * runs Init, which loads the tab content prefab once. LoadItem then fills a grid with one
 * EidolonLotItemController row per fate. An id with no eidolon config that is not the hero's
 * character id gets no content. LoadItem can be called again with another id; it destroys the rows
 * it built before and creates new ones.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Base
{
    public class EidolonLotTabController
    {
        private const string TAB_PREFAB_NAME = "eidolon_info_lot_tab_content";
        private LSharpBehavior behavior_;
		
		private int mEidolonId;
		
        private GameObject mItemParent;
        private GameObject mItem;
        private List<EidolonLotItemController> mItemList = new List<EidolonLotItemController>();

        private bool mIsFirst = true;

        public EidolonLotTabController(LSharpBehavior behavior)
        {
            this.behavior_ = behavior;
        }
        public LSharpBehavior GetBeh()
        {
            return behavior_;
        }
		/// <summary>
		/// Init runs even for id 0, after which the whole tab object is hidden.
		/// </summary>
		public static EidolonLotTabController Create(int eidolonId, GameObject preObj)
        {
            var enigmaInfoTab = BaseBehavior.GetControllerObj<EidolonLotTabController>(preObj);
            enigmaInfoTab.Init(eidolonId);
            if (eidolonId == 0) {
				preObj.SetActive (false);
			}
            return enigmaInfoTab;
        }

		private void Init(int eidolonId)
        {
            // The guide is held while the tab content is built and released at the end, or before
            // the early return.
            GuidePause.SetReady(behavior_.gameObject, false);
            mEidolonId = eidolonId;
			// An unknown id that is not the hero builds nothing, and the guide pause is released
			// before returning so it is not left held.
			if(EidolonManager.GetInstance().GetEidolonConfig (mEidolonId) == null &&  mEidolonId != HeroManager.GetInstance ().GetHeroInfo ().GetCharactorId ()){
				GuidePause.SetReady(behavior_.gameObject, true);
				return;
			}
            // The content prefab is created only when no control of that name exists yet, so a
            // second Init does not add another copy. It is recorded with the behavior before
            // InitStart looks up its grid and row template by name.
            if (behavior_.GetCtrl(TAB_PREFAB_NAME) == null)
            {
                var go = AssetBundleLoad.Instance.CreateGameObject(TAB_PREFAB_NAME);
                NGUIUtility.SetParent(go, behavior_.gameObject);
                behavior_.RecordUI(go.transform, true);
                behavior_.SetTabDepth();
			}		
			InitStart ();
			LoadItem (eidolonId);
            GuidePause.SetReady(behavior_.gameObject, true);
        }

        private void InitStart()
        {
			mItemParent = behavior_.GetCtrl ("eidolon_info_lot_get_grid");
			mItem = behavior_.GetCtrl ("eidolon_info_lot_item");
		}

        public void LoadItem(int id)
		{
			this.mEidolonId = id;
			BJDebug.LogCG ("--------------------------------------");
			List<EidolonFateInfo> eidolonFateList=EidolonManager.GetInstance().GetEidolonFateListByEidolonId(this.mEidolonId);	
			int time=0;
			if (mItemList.Count > 0) {
				// Walks the list backwards so removing each entry does not shift the ones still to
				// visit; each row's object is hidden and destroyed before it leaves the list.
				for(int i=mItemList.Count-1;i>=0;i--){
					if (mItemList[i].GetGameObject () != null) {
						mItemList [i].GetGameObject ().SetActive (false);
						Object.Destroy (mItemList [i].GetGameObject ());
					}
					mItemList.Remove (mItemList [i]);
				}
			}
			foreach (EidolonFateInfo eidolonFate in eidolonFateList)
			{
				bool isBreak=true;
				EidolonConfig eidolonConfig_=EidolonManager.GetInstance().GetEidolonConfig(mEidolonId);//主角没有		
				// For a non-hero id without config every fate is skipped; this matches the check
				// in Init.
				if (eidolonConfig_ == null && mEidolonId != HeroManager.GetInstance ().GetHeroInfo ().GetCharactorId ()) {
					continue;
				}
				JsonValue obj=JsonUtility.ToObject(eidolonFate.GetTEidolonIds());
				// A fate is shown only when every partner id in its list has an eidolon config;
				// for the hero's id this test never skips a fate.
				for(int j=0;j<obj.GetLength();j++){
					eidolonConfig_=EidolonManager.GetInstance().GetEidolonConfig(obj.Get(j).GetInt());	
					if( eidolonConfig_ == null &&  mEidolonId != HeroManager.GetInstance ().GetHeroInfo ().GetCharactorId ()){
						isBreak=false;
						break;
					}
				}
				if(isBreak==false){
					continue;
				}
				// time counts the rows placed in this call, and new rows are cloned from the row
				// template under the grid.
				if(mIsFirst==false){
					if(time<mItemList.Count){
						mItemList [time].Init (mEidolonId,eidolonFate);
					}else{
	                GameObject ItemObj = NGUITools.AddChild(mItemParent, mItem);
	                ItemObj.SetActive(true);
	                EidolonLotItemController eidolonLotContr = BaseBehavior.GetControllerObj<EidolonLotItemController>(ItemObj);
	                eidolonLotContr.Init(mEidolonId, eidolonFate);
	                mItemList.Add(eidolonLotContr);
 	                }
				}else{
					GameObject ItemObj = NGUITools.AddChild(mItemParent, mItem);
	                ItemObj.SetActive(true);
	                EidolonLotItemController eidolonLotContr = BaseBehavior.GetControllerObj<EidolonLotItemController>(ItemObj);
	                eidolonLotContr.Init(mEidolonId, eidolonFate);
	                mItemList.Add(eidolonLotContr);
				}
				time++;
			}
			mIsFirst=false;
			// Asks the grid to lay out its children again after rows were added or destroyed.
			mItemParent.GetComponent<UIGrid>().repositionNow = true;
		}
	}
}
