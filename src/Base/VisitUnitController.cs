/*
 * Builds the visited player's base scene in a fixed order. First it creates one land controller
 * per opened land type, then it places each building at its node on its land. Last, it loads the
 * hero and eidolons through MainSceneLoadRole with visit flags. Lands must come first because each
 * building looks up its land controller by land type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
	public class VisitUnitController
	{
		public const string MAINLAND = "Mainland";

		private LSharpBehavior behavior_;
		private VisitInfo visitInfo_;
		private Dictionary<string, LandController> landControllerMap_ = new Dictionary<string, LandController>();

		public VisitUnitController (LSharpBehavior behavior)
		{
			behavior_ = behavior;
			InitStart ();
		}

		public void InitStart ()
		{
			visitInfo_ = VisitManager.GetInstance ().GetVisitInfo ();

			ShowVisitLand ();
			ShowVisitUnit ();
			ShowRole ();
		}

		private void ShowRole ()
		{
			VisitParam param = new VisitParam ();
			param.HeroId = visitInfo_.GetVisitHeroInfo ().GetCharactorId ();
			// The role loader gets the shared free-node map, already trimmed by the visited
			// player's buildings.
			param.CanPutMap = VisitManager.GetInstance().GetLandCanPutMap();
			// Copies the eidolon ids into a new list.
			param.EidolonList = new List<int> (visitInfo_.GetEidolonInfoMap ().Keys);
			param.LandData = visitInfo_.GetLandTypes ();
			param.LandControllerMap = landControllerMap_;
			param.IsVisit = true;
			MainSceneLoadRole.CreateOnVisit (behavior_.gameObject, param);
		}

		private void ShowVisitLand ()
		{
			List<string> LandGrids = visitInfo_.GetLandTypes ();
			foreach (string grid in LandGrids) {
				GameObject lands = Util.Child (MainSceneRes.GetInstance ().mainLands, grid);
				LandController landController = LandController.Create (grid, lands);
				landControllerMap_ [grid] = landController;
			}
		}

		private void ShowVisitUnit ()
		{
			Dictionary<string,UnitInfo> unitInfoMap = visitInfo_.GetUnitInfos ();
			foreach (UnitInfo unitInfo in unitInfoMap.Values) {
				// A building whose land type was not opened throws KeyNotFoundException here.
				LandController landController = landControllerMap_ [unitInfo.GetLandType ()];
				GameObject unitGo = landController.GetNode (unitInfo.GetNodeId ());
				UnitController.Create (unitInfo.GetId (), unitGo, unitInfo.GetUnitType ());
			}
		}
	}
}
