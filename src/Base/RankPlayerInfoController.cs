/*
 * Opens a ranked player's detail panel: Create loads it and Init fills name, level and combat
 * power from the rank entry, then nests a team panel built from the second JSON under the
 * team_info_pos anchor. The close button destroys the panel root.
 */
using UnityEngine;

namespace Base
{
    public class RankPlayerInfoController
    {
        private const string GUI_PATH = "RankPlayerInfoPanel";

        private LSharpBehavior mBehavior;
        private UILabel mNameLabel;
        private UILabel mLvLabel;
        private UILabel mCombatLabel;
        private GameObject mTeamPos;
        private GameObject mCloseBtn;

        public RankPlayerInfoController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mNameLabel = mBehavior.GetLabel("name_label");
            mLvLabel = mBehavior.GetLabel("level_label");
            mCombatLabel = mBehavior.GetLabel("combat_label");
            mTeamPos = mBehavior.GetCtrl("team_info_pos");
            mCloseBtn = mBehavior.GetCtrl("close_btn");
            UIEventListener.Get(mCloseBtn).onClick = OnClose;
        }

        public static RankPlayerInfoController Create(JsonValue rankJson, JsonValue infoJson, int playerType)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            RankPlayerInfoController ctrl = BaseBehavior.GetControllerObj<RankPlayerInfoController>(go);
            ctrl.Init(rankJson, infoJson, playerType);
            return ctrl;
        }

        private void Init(JsonValue rankJson, JsonValue infoJson, int playerType)
        {
            mNameLabel.text = rankJson.Get("name").GetString();
            // Level 35 shows as LV.35; string concatenation converts the int.
            mLvLabel.text = "LV." + rankJson.Get("level").GetInt();
            // Combat power is read as a long, so values past the int range still display.
            mCombatLabel.text = rankJson.Get("battleCombat").GetLong().ToString();
            // infoJson must carry the team and teamInfo arrays that
            // PlayerInfoTeamController.Create reads.
            PlayerInfoTeamController.Create(infoJson, mTeamPos.transform, playerType);
        }

        private void OnClose(GameObject go)
        {
            GameObject.Destroy(mBehavior.gameObject);
        }
    }
}
