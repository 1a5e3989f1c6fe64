/*
 * Builds the build-selection panel. It fills the labels of three tabs, then creates one
 * BuildItemController row per open unit, into the building list for building type 1 or the
 * ornament list for type 0. It also creates one row per land into the land list, repositioning
 * each grid after filling it. The guide is held not ready from construction until the building
 * list's item animation finishes. Rows are given this controller so that a confirmed build can end
 * the whole panel through OnClosePanel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class SelBulidPlaneController 
	{
		/// <summary>
		/// 底框
		/// </summary>
		public GameObject preBuildItem;
		public GameObject preOrnamentItem;
		public GameObject preLandItem;

		public GameObject landList;

		public GameObject ornamentList;
		public GameObject buildList;
        public BJLanguageTextPair buildTitleNameText;

        public UILabel tab1Lab;

        public UILabel tab1UnLab;

        public UILabel tab2Lab;

        public UILabel tab2UnLab;

        public UILabel tab3Lab;

        public UILabel tab3UnLab;

        public UIScrollView landView;


		private bool  isLandView;

		private UIComponent mRoot;
		private LSharpBehavior mBehavior;

		public SelBulidPlaneController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			// Marked not ready first; GoToGuide sets it ready once the building list animation
			// completes.
			GuidePause.SetReady(mBehavior.gameObject,false);
			InitModel();
			Init();
		}

		public void InitModel()
		{
			mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            buildList =  mBehavior.GetCtrl("build_list_obj");
            landList = mBehavior.GetCtrl("land_list_obj");
            ornamentList = mBehavior.GetCtrl("build_ornament_list_obj");
            preBuildItem = mBehavior.GetCtrl("pre_build_item_obj");
            buildTitleNameText = mBehavior.GetTextPair("build_title_name_label");
            buildTitleNameText.Refresh();
            this.tab1Lab = mBehavior.GetLabel("title_tab1_label");
            // The selected and unselected labels of each tab get the same localized text.
            tab1Lab.text = LanguageManager.GetInstance().GetText (LanguageUnitKey.Unit_Shop_Build_Btn.ToString());
            this.tab1UnLab = mBehavior.GetLabel("title_unSeltab1_label");
            tab1UnLab.text = LanguageManager.GetInstance().GetText (LanguageUnitKey.Unit_Shop_Build_Btn.ToString());
            tab2Lab = mBehavior.GetLabel("title_tab2_label");
            tab2Lab.text = LanguageManager.GetInstance().GetText (LanguageUnitKey.Unit_Shop_Land_Btn.ToString());
            this.tab2UnLab = mBehavior.GetLabel("title_unSeltab2_label");
            tab2UnLab.text = LanguageManager.GetInstance().GetText (LanguageUnitKey.Unit_Shop_Land_Btn.ToString());
            this.tab3Lab = mBehavior.GetLabel("title_tab3_label");
            tab3Lab.text = LanguageManager.GetInstance().GetText (LanguageUnitKey.Unit_Shop_Oranment_Btn.ToString());
            this.tab3UnLab = mBehavior.GetLabel("title_unSeltab3_label");
            tab3UnLab.text = LanguageManager.GetInstance().GetText (LanguageUnitKey.Unit_Shop_Oranment_Btn.ToString());
	
		}

		private void Init()
		{
			// Units, ornaments and lands are created in that order, each into its own grid.
			GuidePause.AddReadyComponent(mBehavior.gameObject);
			InitUnits();
			InitOrnaments();
			InitLands();

		}

		private void InitUnits()
		{
			// Iterates a copy of the map's keys. Configs that are not open are skipped, and only
			// building type 1 becomes a normal unit row.
			foreach(string unitType in new List<string> (UnitManager.GetInstance().GetUnitMap().Keys))
            {
                UnitConfig config = UnitManager.GetInstance().GetUnitConfig(unitType);
                if (config.GetIsOpen() == false) continue;
                    
                if(config.GetBuildingType() == 1)
                    {
                        BaseShopUnit unit = new ShopNormalUnit();
                        unit.SetConfig(config);
                        BuildItemController con =  BuildItemController.Create(preBuildItem, buildList.gameObject);
                        con.Init(unit);
                        con.SetParentContreoller(this);
                    }
			}
			buildList.gameObject.GetComponent<UIGrid>().Reposition();
            // Only the building list is recorded and checked for an item animation; without a
            // UIListItemAnim the guide stays not ready.
            mBehavior.RecordUI(buildList.transform, true);
			UIListItemAnim anim = buildList.gameObject.GetComponent<UIListItemAnim>();


			if(anim !=null)
			{
                anim.SetFinishDel(GoToGuide);
			}
		}


		private void GoToGuide()
		{
			GuidePause.SetReady(mBehavior.gameObject,true);

		}




		private void InitOrnaments()
		{
			foreach(string unitType in new List<string>(UnitManager.GetInstance().GetUnitMap().Keys))
			{
                UnitConfig config = UnitManager.GetInstance().GetUnitConfig(unitType);
                if (config.GetIsOpen() == false) continue;

                // Building type 0 becomes an ornament row, made from the same row prefab as
                // buildings.
                if(config.GetBuildingType() == 0)
                    {
                        BaseShopUnit unit = new ShopOrnamentUnit();
                        unit.SetConfig(config);
                        BuildItemController con =BuildItemController.Create(preBuildItem, ornamentList.gameObject);
                        con.Init(unit);
                        con.SetParentContreoller(this);
                    }
			}
			ornamentList.gameObject.GetComponent<UIGrid>().Reposition();

		}

		private void InitLands()
		{
			// Lands are not filtered by GetIsOpen; every entry of the land map gets a row.
			foreach(string landType in new List<string>(UnitManager.GetInstance().GetLandMap().Keys))
			{
                UnitConfig config = UnitManager.GetInstance().GetLandInfoByLandType(landType);
                
                BaseShopLand shopLand = new BaseShopLand();
                shopLand.SetConfig(config);
                
                BuildItemController con =BuildItemController.Create(preBuildItem, landList.gameObject);
                con.Init(shopLand);
                con.SetParentContreoller(this);
			}
            landList.gameObject.GetComponent<UIGrid>().Reposition();
		}

		/// <summary>
		/// The config argument is not read; only the list object decides the land-view flag.
		/// </summary>
		public void ShowBuildItem(GameObject listObj, UnitConfig unitConfig)
		{
			DragViewFix(listObj);
		}


		public void OnClosePanel()
		{
			mRoot.End();
		}

		private void DragViewFix(GameObject obj)
		{
			// Matches by object name: only a list named like the land list sets the flag, and any
			// other name clears it.
			if(obj.name.Equals(landList.name))
			{
				isLandView = true;
			}else
			{
				isLandView = false;
			}

		}

		public bool GetIsLandView()
		{
			return isLandView;
		}
	}
}
