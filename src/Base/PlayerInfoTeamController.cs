/*
 * Builds a panel showing a player's team as two rows of slot icons. Create loads the panel,
 * parents it under the given transform and passes the team and teamInfo arrays from the reply to
 * SetTeam; the close button destroys the panel.
 */
using UnityEngine;

namespace Base
{
    public class PlayerInfoTeamController
    {
        private const string GUI_PATH = "PlayerInfoTeamPanel";

        private LSharpBehavior mBehavior;
        private GameObject mTeamFrontParent;
        private GameObject mTeamBackParent;
        private GameObject mTeamItem;
        private GameObject mCloseBtn;

        public PlayerInfoTeamController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mTeamFrontParent = mBehavior.GetCtrl("team_front_grid");
            mTeamBackParent = mBehavior.GetCtrl("team_back_grid");
            mTeamItem = mBehavior.GetCtrl("embattle_icon");
            mCloseBtn = mBehavior.GetCtrl("close_btn");
            UIEventListener.Get(mCloseBtn).onClick = OnClose;
        }

        public static PlayerInfoTeamController Create(JsonValue json, Transform parent, int playerType)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NGUIUtility.SetParent(go, parent.gameObject);
            PlayerInfoTeamController ctrl = BaseBehavior.GetControllerObj<PlayerInfoTeamController>(go);
            ctrl.SetTeam(json.Get("team"), json.Get("teamInfo"));
            return ctrl;
        }

        private void SetTeam(JsonValue teamJson, JsonValue teamInfoJson)
        {
            BJUtility.ClearChild(mTeamFrontParent);
            BJUtility.ClearChild(mTeamBackParent);
            // Icons are cleared first so a repeat call does not stack them; if either array is
            // missing or JSON null, both grids are left empty.
            if (teamJson == null || teamJson.IsNull() || teamInfoJson == null || teamInfoJson.IsNull())
            {
                return;
            }
            // teamInfo holds rows only for filled slots, so infoRow advances separately from i.
            // Example: team [101,0,205,0,0,330] puts 101 (row 0), an empty slot and 205 (row 1) in
            // front, then two empties and 330 (row 2) in back.
            int infoRow = 0;
            for (int i = 0; i < teamJson.GetLength(); i++)
            {
                // Slots 0 to 2 go to the front grid, every later slot to the back.
                GameObject parent = i < 3 ? mTeamFrontParent : mTeamBackParent;
                int modelId = teamJson.Get(i).GetInt();
                if (modelId == 0)
                {
                    PlayerInfoEmbattleIconCtrl.Create(mTeamItem, parent, 0, 0, 0, 0, 0);
                }
                else
                {
                    JsonValue info = teamInfoJson.Get(infoRow);
                    PlayerInfoEmbattleIconCtrl.Create(mTeamItem, parent, modelId, info.Get("level").GetInt(), info.Get("star").GetInt(), info.Get("nature").GetInt(), info.Get("runesLevel").GetInt());
                    infoRow++;
                }
            }
            // repositionNow asks each NGUI grid to lay out its new children.
            mTeamFrontParent.GetComponent<UIGrid>().repositionNow = true;
            mTeamBackParent.GetComponent<UIGrid>().repositionNow = true;
        }

        private void OnClose(GameObject go)
        {
            GameObject.Destroy(mBehavior.gameObject);
        }
    }
}
