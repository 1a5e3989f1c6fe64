/*
 * Shows the visited player's defence team. The panel splits the team ids into front and back rows,
 * creates one item per id, and shows the hero's model and details when it opens. Clicking an item
 * sends its id back to the panel, which swaps the model and the labels. Ids up to 100 are treated
 * as the hero and ids from 70000 up as eidolons, read from the visit data held by VisitManager.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Base
{
	public class VisitEmbattleItemController
	{
		public UISprite icon;
		public UISprite natureIcon;
		public GameObject starParent;

		private LSharpBehavior behavior_;
		private int index_;
		private VisitEmbattlePanelController parentController_;
		private VisitInfo visitInfo_;

		public VisitEmbattleItemController(LSharpBehavior behavior)
		{
			behavior_ = behavior;
			// InitStart already calls ShowInfo while index_ is still 0; Init redraws later with
			// the real id.
			InitStart ();
		}

		public void InitStart()
		{
			icon = behavior_.GetSprite ("VisitEmbattle_TeamItemIcon_Sprite");
			natureIcon = behavior_.GetSprite ("VisitEmbattle_TeamItemNature_Sprite");
			starParent = behavior_.GetCtrl ("VisitEmbattle_TeamItemStars_Obj");

			UIEventListener.Get (behavior_.gameObject).onClick = OnShow;

			visitInfo_ = VisitManager.GetInstance ().GetVisitInfo ();
			ShowInfo ();
		}

		public static VisitEmbattleItemController Create(GameObject preObj,GameObject parent,int itemIndex)
		{
			GameObject itemObj = NGUITools.AddChild (parent, preObj);
			itemObj.SetActive (true);
			VisitEmbattleItemController controller = BaseBehavior.GetControllerObj<VisitEmbattleItemController> (itemObj);

			return controller;
		}

		public void Init(int itemIndex,VisitEmbattlePanelController parentController)
		{
			index_ = itemIndex;
			parentController_ = parentController;
			ShowInfo ();
		}

		private void ShowInfo()
		{
			icon.spriteName = index_.ToString ();
			EidolonConfig config =  EidolonManager.GetInstance ().GetEidolonConfig (index_);
			// An id of 100 or below hides the nature icon. Ids from 70000 up show the eidolon's
			// battle type by its enum name. Ids in between leave the icon as it was.
			if (index_ <= 100) {
				natureIcon.gameObject.SetActive (false);
			} else if (index_ >= 70000) {
				natureIcon.gameObject.SetActive (true);
				natureIcon.spriteName =  Enum.GetName (typeof(NatureType), (int)config.GetBattleType ());
			}
		}

		public void OnShow(GameObject go)
		{
			// 0 is the value before Init, when parentController_ is still unset, so such clicks
			// are ignored.
			if(index_ == 0)
			{
				return;
			}

			parentController_.ShowModelInfo (index_);
		}
	}

	public class VisitEmbattlePanelController
	{
		public GameObject teamTable;
		public GameObject frontTeamTable;
		public GameObject backTeamTable;
		public GameObject preTeamItem;
		public GameObject closeBtn;

		public GameObject modelParent;
		public UILabel lvLabel;
		public UILabel nameLabel;
		public UILabel battleTypeLabel;
		public GameObject starParent;

		private LSharpBehavior behavior_;
		private VisitInfo visitInfo_;
		private UIComponent root_;

		public VisitEmbattlePanelController(LSharpBehavior behavior)
		{
			behavior_ = behavior;
			InitStart ();
		}

		public void InitStart()
		{
			root_ = behavior_.GetComponent<UIComponent> ();
			visitInfo_ = VisitManager.GetInstance ().GetVisitInfo ();
			teamTable = behavior_.GetCtrl ("VisitEmbattle_Team_Table");
			frontTeamTable = behavior_.GetCtrl ("VisitEmbattle_FrontTeam_Table");
			backTeamTable = behavior_.GetCtrl ("VisitEmbattle_BackTeam_Table");
			preTeamItem = behavior_.GetCtrl ("VisitEmbattle_TeamItem_Obj");
			modelParent = behavior_.GetCtrl ("VisitEmbattle_DetailModel_Obj");
			closeBtn = behavior_.GetCtrl ("VisitEmbattle_TitleClose_Sprite");
			lvLabel = behavior_.GetLabel ("VisitEmbattle_DetailLv_Label");
			nameLabel = behavior_.GetLabel ("VisitEmbattle_DetailName_Label");
			battleTypeLabel = behavior_.GetLabel ("VisitEmbattle_DetailEdiolonType_Label");

			UIEventListener.Get (closeBtn).onClick = OnClose;

			ShowTeam ();
			// The panel shows the visited hero by default when it opens.
			ShowModelInfo (visitInfo_.GetVisitHeroInfo ().GetCharactorId ());
		}

		public void OnClose(GameObject go)
		{
			root_.End();
		}

		private void ShowTeam()
		{
			preTeamItem.SetActive (false);
			List<int> areaTeam = visitInfo_.GetEmbattleInfo ().GetAreaDefendTeam ();

			for(int i = 0;i < areaTeam.Count;i ++)
			{
				// The first half of the team, rounded down, goes to the front row: with 5 ids, 5 /
				// 2 = 2 go to the front and 3 go to the back.
				if (i < areaTeam.Count / 2) {
					VisitEmbattleItemController teamItemController = VisitEmbattleItemController.Create (preTeamItem, frontTeamTable, areaTeam [i]);
					teamItemController.Init (areaTeam [i], this);
				} else {
					VisitEmbattleItemController teamItemController = VisitEmbattleItemController.Create (preTeamItem, backTeamTable, areaTeam [i]);
					teamItemController.Init (areaTeam [i], this);
				}
			}
			// The two row tables are laid out before teamTable.
			frontTeamTable.GetComponent<UITable> ().Reposition ();
			backTeamTable.GetComponent<UITable> ().Reposition ();
			teamTable.GetComponent<UITable> ().Reposition ();
		}

		public void ShowModelInfo(int modelId)
		{
			// The previous model is cleared first, so only one model sits under modelParent.
			BJUtility.ClearChild (modelParent);
			GameObject go = AssetBundleLoad.Instance.CreateGameObject ("player" + modelId);
			// Passing false keeps the prefab's local transform relative to modelParent rather than
			// its world position.
			go.transform.SetParent (modelParent.transform, false);
			BJUtility.ChangeLayer (go, "GUI", true);
			GetInfo (modelId);
		}

		private void GetInfo(int id)
		{
			// The hero branch uses the visitor's own name and level and hides the battle type
			// label.
			if (id <= 100) {
				HeroInfo heroInfo_ = visitInfo_.GetVisitHeroInfo ();
				nameLabel.text = visitInfo_.GetName ();
				lvLabel.text = heroInfo_.GetLevel ().ToString ();
				battleTypeLabel.gameObject.SetActive (false);
			} else if (id >= 70000) {
				// GetEidolonInfoById indexes a dictionary, so an id missing from the visit data
				// throws KeyNotFoundException.
				EidolonInfo eidolonInfo = visitInfo_.GetEidolonInfoById (id);
				EidolonConfig config =  EidolonManager.GetInstance ().GetEidolonConfig (id);
				nameLabel.text =  LanguageManager.GetInstance().GetText(config.GetNickName ());
				lvLabel.text = eidolonInfo.GetLevel().ToString();

				battleTypeLabel.gameObject.SetActive (true);
				battleTypeLabel.text =  LanguageManager.GetInstance ().GetText (Enum.GetName (typeof(EidolonBattleType), (int)config.GetBattleType ()));
			}
		}
	}
}
