/*
 * Shows the end-of-battle panel for a player battle. Create instantiates the prefab under the UI
 * anchor, gets the controller from it and calls Init. Init reads the battle JSON from the battle
 * context, fills one team grid with the attackers' first entry and the other with the defenders'
 * first entry, and sets the win and loss markers. The back button stops the battle view, hides the
 * camera node, restores the UI context, ends the panel and broadcasts battle_finish_enter.
 */
using UnityEngine;

namespace Base {
    public class PlayerBattleEndPanelCtr {
        private LSharpBehavior mBehaviour;
        private UIComponent mRoot;
        protected const string PVPBATTLEEND_PATH = "PlayerBattleEndPanel";
        protected const string PVP_ARENA_BTN = "pvp_back_to_arena_btn";
        private GameObject mLeftGrid_;
        private GameObject mLeftItem_;
        private GameObject mRightGrid_;
        private GameObject mRightItem_;
        private GameObject mLeftWinResult;
        private GameObject mLeftLossResult;
        private GameObject mRightWinResult;
        private GameObject mRightLossResult;
       
        public PlayerBattleEndPanelCtr(LSharpBehavior behaviour)
        {
            this.mBehaviour = behaviour;
            this.mRoot = mBehaviour.GetComponent<UIComponent>();
            GameObject backArenaBtn = mBehaviour.GetCtrl(PVP_ARENA_BTN);
            
            mLeftGrid_ = mBehaviour.GetCtrl("attack_team_member_parent");
            mLeftItem_ = mBehaviour.GetCtrl("attack_team_member_item");
            mRightGrid_ = mBehaviour.GetCtrl("defend_team_member_parent");
            mRightItem_ = mBehaviour.GetCtrl("defend_team_member_item");
            mLeftWinResult = mBehaviour.GetCtrl("left_win");
            mLeftLossResult = mBehaviour.GetCtrl("left_Loss");
            mRightWinResult = mBehaviour.GetCtrl("right_win");
            mRightLossResult = mBehaviour.GetCtrl("right_Loss");
            UIEventListener.Get(backArenaBtn).onClick = this.OnArena;

        }
        public static PlayerBattleEndPanelCtr Create(bool isAtkWin)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(PVPBATTLEEND_PATH);
            NGUIUtility.SetParent(go, UIManager.GetInstance().GetUIAnchor());
            PlayerBattleEndPanelCtr ctr = BaseBehavior.GetControllerObj<PlayerBattleEndPanelCtr>(go);
            // Init must follow construction, because the constructor only finds the grids and
            // markers and Init fills them.
            ctr.Init(isAtkWin);
            return ctr;
        }
        public void OnArena(GameObject o)
        {
            // The battle stops and the camera node is hidden before the UI context is recovered
            // and the panel ended. battle_finish_enter is broadcast last, after End has been
            // called.
            TBViewBattleData.GetInstance().StopBattle();

            if (CameraManager.GetInstance().cameraNode != null)
            {
                CameraManager.GetInstance().cameraNode.SetActive(false);
            }
            HTSceneManager.GetInstance().RecoveryUIContext();
            if (mBehaviour != null)
            {
                mBehaviour.GetComponent<UIComponent>().End();
            }
            EventNotificationCenter.GetInstance().Broadcast("battle_finish_enter");
        }
        public void Init(bool isAtkWin)
        {
            JsonValue battleData = TBBattleContext.GetInstance().GetJsonData();
            BJDebug.LogCG("-----------" + JsonUtility.ToString(battleData));
            // Both grids are emptied first so that a repeated Init does not stack more entries
            // onto old ones.
            BJUtility.PurgeChildren(mLeftGrid_, false, false);
            BJUtility.PurgeChildren(mRightGrid_, false, false);
            GameObject gridTemp = mLeftGrid_;
            GameObject itemTemp = mLeftItem_;

            GameObject gridTempRight = mRightGrid_;
            GameObject itemTempRight = mRightItem_;

            // The isAtkWin argument is overwritten here. A present isWin field above 0 means the
            // attackers won, and a missing, zero or negative value means they lost. For example,
            // isWin 1 yields true whatever the caller passed.
            if(battleData.Get("isWin").IsNull() == false && battleData.Get("isWin").GetInt() > 0)
            {
                isAtkWin = true;
            }
            else
            {
                isAtkWin = false;
            }
            Debug.Log("TBBattleContext.GetInstance().IsRevert():" + TBBattleContext.GetInstance().IsRevert());
            // When the context is reversed, attackers go into the right grid and defenders into
            // the left grid, and the win and loss markers below follow the same sides.
            if (TBBattleContext.GetInstance().IsRevert())
            {
                gridTemp = mRightGrid_;
                itemTemp = mRightItem_;

                gridTempRight = mLeftGrid_;
                itemTempRight = mLeftItem_;
            }
            Debug.Log(gridTemp.name);
            Debug.Log(gridTempRight.name);
            // Only element 0 of the attacks array and of the defends array is shown, each as a
            // single item.
            GvgBattleEndItemController.Create(gridTemp, itemTemp, battleData.Get("attacks").Get(0),0);
            GvgBattleEndItemController.Create(gridTempRight, itemTempRight, battleData.Get("defends").Get(0),0);
            // Both grids are flagged so UIGrid lays out the newly created items.
            mLeftGrid_.GetComponent<UIGrid>().repositionNow = true;
            mRightGrid_.GetComponent<UIGrid>().repositionNow = true;
            // Exactly one win marker and one loss marker are active: the winner's side shows a win
            // and the other side shows a loss.
            bool leftWin = isAtkWin != TBBattleContext.GetInstance().IsRevert();
            // Worked case: attackers win (true) in a reversed context (true), so leftWin is false
            // and the right side, which holds the attackers, shows the win. Without reversal,
            // leftWin simply equals isAtkWin.
            mLeftWinResult.gameObject.SetActive(leftWin);
            mRightWinResult.gameObject.SetActive(!leftWin);
            mLeftLossResult.gameObject.SetActive(!leftWin);
            mRightLossResult.gameObject.SetActive(leftWin);

        }
    }
}
