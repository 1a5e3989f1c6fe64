/*
 * Shows the end panel of a guild occupation battle. Craete loads the panel asset, attaches the
 * controller and picks the win or lose background from the result. The replay button hands off to
 * the battle scene handler. The back button hides the battle camera when it exists, closes all UI,
 * opens the GuildLandOccupyPanel page and switches to main-scene music.
 */
using Base;
using UnityEngine;

namespace BattleUI
{
    public class GuildOccupyEndPanelController
    {

        private const string PANEL_NAME = "GuildOccupyBattleEndPanel";

        private LSharpBehavior mBehavior;
        private GameObject mWinObj;
        private GameObject mLoseObj;
        private GameObject mReplayBtn;
        private GameObject mBackBtn;

        public GuildOccupyEndPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // Widget lookup and click wiring happen during construction, so they are in place
            // before Craete calls Init.
            InitModel();
        }

        public static GuildOccupyEndPanelController Craete(int result)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            GuildOccupyEndPanelController controller = go.GetControllerObj<GuildOccupyEndPanelController>();
            controller.Init(result);
            return controller;
        }

        private void InitModel()
        {
            mWinObj = mBehavior.GetCtrl("pvp_battle_win_bg");
            mLoseObj = mBehavior.GetCtrl("pvp_battle_lose_bg");
            mReplayBtn = mBehavior.GetCtrl("pvp_battle_ui_replay_btn");
            mBackBtn = mBehavior.GetCtrl("pvp_back_to_arena_btn");
            UIEventListener.Get(mReplayBtn).onClick = OnReplay;
            UIEventListener.Get(mBackBtn).onClick = OnBack;
        }

        private void Init(int result)
        {
            // Only 0 means defeat; any other value, such as 1 or -1, shows the win background.
            if (result == 0)
            {
                mWinObj.SetActive(false);
                mLoseObj.SetActive(true);
            }
            else {
                mWinObj.SetActive(true);
                mLoseObj.SetActive(false);
            }
        }

        private void OnReplay(GameObject go)
        {
            BaseBattleSceneHandler.OnReplay();
        }

        private void OnBack(GameObject go)
        {
            // Both the manager and its camera node are checked for null, so the back button still
            // works when no battle camera exists.
            if (CameraManager.GetInstance() != null && CameraManager.GetInstance().cameraNode != null)
            {
                CameraManager.GetInstance().cameraNode.SetActive(false);
            }

            // The page path is a one-element array with the panel name. All UI is closed before
            // that page is opened.
            JsonValue json = JsonValue.Array();
            json.Add("GuildLandOccupyPanel");
            UIManager.GetInstance().CloseAllUI(false, true);
            NavigationManager.Instance.OpenPage(json);
            AudioManager.GetInstance().ChangeToMainScenceMusic();
        }

    }
}
