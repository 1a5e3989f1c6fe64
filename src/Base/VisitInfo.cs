/*
 * Parses a visited player's profile JSON into a name, an icon, the opened land types, buildings
 * keyed by id, eidolons keyed by id, the team layout and the hero data. Each building is also
 * passed to VisitManager, which removes that building's nodes from the shared free-node map. That
 * map must therefore already hold a list for the building's land type.
 */
using System.Collections.Generic;

namespace Base
{
	public class VisitInfo
	{
		private string name_;
		private int icon_;
		private HeroInfo visitHeroInfo_;
		private EmbattleInfo visitEmbattleInfo_;
		private List<string> visitLandTypes_ = new List<string>();
		private Dictionary<string, UnitInfo> visitUnitInfos_ = new Dictionary<string, UnitInfo>();
		private Dictionary<int,EidolonInfo> eidolonIndoMap_ = new Dictionary<int, EidolonInfo>();

		public VisitInfo(JsonValue json)
		{
			name_ = json.Get ("name").GetString ();
			icon_ = json.Get ("icon").GetInt ();

			JsonValue landInfoJson = json.Get ("landInfo");
			for (int i = 0; i < landInfoJson.Get ("openLands").GetLength (); i ++) {
				visitLandTypes_.Add (landInfoJson.Get ("openLands").Get (i).GetString ());
			}
			JsonValue unitJson =  landInfoJson.Get ("homeBuildings");
			for (int i = 0; i < unitJson.GetLength (); i++) {
				UnitInfo unitInfo = new UnitInfo (unitJson.Get (i));

				// A repeated id overwrites the earlier entry; the same holds for the eidolon ids
				// below.
				visitUnitInfos_ [unitInfo.GetId ()] = unitInfo;
				VisitManager.GetInstance ().RefreshCanPutMap (unitInfo);
			}

			JsonValue eidolonJson =  json.Get("eidolonInfo");
			for (int i = 0; i < eidolonJson.GetLength (); i++) {
				EidolonInfo eidolonInfo = new EidolonInfo ();
				eidolonInfo.Init (eidolonJson.Get (i));
				eidolonIndoMap_ [eidolonInfo.GetEidolonID ()] = eidolonInfo;
			}

			visitEmbattleInfo_ = new EmbattleInfo (json.Get ("teamInfo"));

			// The hero data is read from the whole profile object rather than from a sub-object.
			visitHeroInfo_ = new HeroInfo (json);
		}

		public int GetIcon()
		{
			return icon_;
		}

		public EmbattleInfo GetEmbattleInfo()
		{
			return visitEmbattleInfo_;
		}

		public string GetName()
		{
			return name_;
		} 

		public HeroInfo GetVisitHeroInfo()
		{
			return visitHeroInfo_;
		}

		public List<string> GetLandTypes()
		{
			// Returns the stored list itself, so changes made by callers affect this object.
			return visitLandTypes_;
		}

		public Dictionary<string,UnitInfo> GetUnitInfos()
		{
			return visitUnitInfos_;	
		}

		public Dictionary<int,EidolonInfo> GetEidolonInfoMap()
		{
			return eidolonIndoMap_;
		}

		/// <summary>
		/// Throws KeyNotFoundException for an id that is not in the profile.
		/// </summary>
		public EidolonInfo GetEidolonInfoById(int eidolonId)
		{
			return eidolonIndoMap_ [eidolonId];
		}
	}
}
