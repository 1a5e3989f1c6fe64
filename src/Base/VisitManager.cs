/*
 * Keeps the visit state, and the most recently constructed instance becomes the singleton. Init
 * loads each land type's free node ids from GameConfigLand. OnVisit requests the target's profile.
 * On success it builds a VisitInfo, which removes occupied nodes from that map, and then loads the
 * visit scene with the current scene recorded as the one to return to.
 */
using System.Collections.Generic;

namespace Base
{
	public class VisitManager
	{
		private const short GET_OTHER_PROFILE_REQ_COMMAND = 20008;

		private static VisitManager instance_;
		private VisitInfo visitInfo_;
		private string targetGpId_;
		private Dictionary<string,List<int>> landCanPutMap_ = new Dictionary<string, List<int>>();

		public VisitManager (LSharpBehavior behavior)
		{
			if (instance_ != null) {
				instance_.Destroy ();
			}
			instance_ = this;
		}

		void Destroy ()
		{

		}

		public static VisitManager GetInstance ()
		{
			return instance_;
		}

		public void Init ()
		{
			JsonValue json = BJUtility.LoadJsonConfig("GameConfigLand").Get("root");
			for (int i = 0; i < json.GetLength (); i++) {
				UnitConfig config = new UnitConfig (json.Get (i));
				landCanPutMap_ [config.GetLandType ()] = config.GetCanPutList ();
			}
		}

		public void Clear ()
		{

		}

		public void NetLoadInfo ()
		{
			
		}

		public void RefreshCanPutMap(UnitInfo unitInfo)
		{
			UnitConfig landConfig = unitInfo.GetLandConfig ();
			UnitConfig unitConfig = unitInfo.GetUnitConfig ();
			int nodeId = unitInfo.GetNodeId ();
			// Nodes are numbered row by row: with 10 land columns, node 23 is in row 2, column 3.
			int row = nodeId / landConfig.GetLandCol ();
			int col = nodeId - row * landConfig.GetLandCol ();

			// Removes every node the unit covers. For example, a unit 2 columns wide and 3 rows
			// tall placed at node 23 removes rows 2 to 4, columns 3 to 4, from the land's list.
			for (int i = 0; i < unitConfig.GetCol (); i++) {
				for (int j = 0; j < unitConfig.GetRow (); j++) {
					int id = landConfig.GetNodeId (row + j, col + i);
					// The land type must already be in landCanPutMap_ from Init, or the indexer
					// throws KeyNotFoundException.
					if (landCanPutMap_ [unitInfo.GetLandType ()].Contains (id)) {
						landCanPutMap_ [unitInfo.GetLandType ()].Remove (id);;
					}
				}
			}
		}

		public Dictionary<string,List<int>> GetLandCanPutMap()
		{
			return landCanPutMap_;
		}

		public void OnVisit(string targetGpId)
		{
			targetGpId_ = targetGpId;
			SocketNetCommand netCommand = new SocketNetCommand (GET_OTHER_PROFILE_REQ_COMMAND, SuccessGetPlayerInfo);
			netCommand.AddField ("targetGpId", targetGpId);
			SocketManager.GetInstance().Send(netCommand);
		}

		private void SuccessGetPlayerInfo(JsonValue jsonData)
		{
			visitInfo_ = new VisitInfo (jsonData.Get ("gameProfile"));
			SkipVisitScene ();
		}

		private void SkipVisitScene()
		{
			VisitPlayerScene scene = new VisitPlayerScene ();
			scene.Init();
			scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
			HTSceneManager.GetInstance().LoadScene(scene);
		}

		public VisitInfo GetVisitInfo()
		{
			return visitInfo_;
		}

		public string GetTarGetGpId()
		{
			return targetGpId_;
		}
	}
}
