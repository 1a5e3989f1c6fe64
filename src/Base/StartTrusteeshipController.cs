/*
 * Opens the auto-battle (trusteeship) setup panel. It builds three item rows from templates, for
 * buying, the low potion and the high potion, and shows the current amount of item 1004 against
 * its maximum. Resuming the panel refreshes the rows. The confirm button checks that at least 6 of
 * item 1004 are owned and that the story is not locked behind another main-line task. It then
 * sends a start-battle request. `BattleSuccess` handles the reply by loading the battle scene and
 * closing the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace Base
{
    public class StartTrusteeshipController
    {
        protected const string GUI_PATH = "StartTrusteeshipPanel";

        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;

        protected GameObject mBuyPPBtn;
        protected GameObject mStartTrusteeshipBtn;

        protected GameObject mUseLowPPPotionBtn;
        protected GameObject mUseHighPPPotionBtn;
        protected GameObject mTrusteeshipPanelCancleBtn;

        private List<StartTrusteeshipItemController> mItemList = new List<StartTrusteeshipItemController>();

        protected GameObject mGrid;

        protected GameObject mBuyItemPreGo;
        protected GameObject mUseLowItemPreGo;
        protected GameObject mUseHighItemPreGo;

        SystemDelegate.VoidDelegate notifDel;

        UILabel title;

        UILabel MessageLabel;
        UILabel BeginLabel;

        /// <summary>
        /// Static, so other code can update the amount text while the panel is open. It holds the
        /// label of the most recently built panel.
        /// </summary>
        public static UILabel mNowPPLabel;

        StartTrusteeshipItemController buyPpController;
        StartTrusteeshipItemController lowPpController;
        StartTrusteeshipItemController HighPpController;

        public static bool isAuto;



        public StartTrusteeshipController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // Marks the panel as not ready for `GuidePause`.
            GuidePause.SetReady(mBehavior.gameObject, false);
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            mGrid = mBehavior.GetCtrl("Grid");
            mStartTrusteeshipBtn = mBehavior.GetCtrl("startTrusteeship_comfirm_btn");
            mTrusteeshipPanelCancleBtn = mBehavior.GetCtrl("startTrusteeship_cancle_btn");

            mNowPPLabel = mBehavior.GetLabel("PP_label");
            mNowPPLabel.text = KnapsackManager.GetInstance().GetItemNum(1004) + "/" + KnapsackManager.GetInstance().GetMaxPp();
            UIEventListener.Get(mStartTrusteeshipBtn).onClick = OnClickStartTrusteeship;
            UIEventListener.Get(mTrusteeshipPanelCancleBtn).onClick = OnClickCancle;
            // `OnResume` is registered under this object's instance id as the key.
            mRoot.AddEventListener("OnResume", new GUIEvent.FrameDelegate(OnResume), mBehavior.gameObject.GetInstanceID().ToString());
            
            Init();
        }


        /// <summary>
        /// Returns null without loading the panel when navigation config 10119 exists and its
        /// condition is not met. A missing config does not block the panel.
        /// </summary>
        public static StartTrusteeshipController Create()
        {
            NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10119);
            if (data != null)
            {
                if (!GuideCondition.IsFulfil(data.conditionConfig, true))
                {
                    return null;

                }
            }



            GameObject gameObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            return BaseBehavior.GetControllerObj<StartTrusteeshipController>(gameObj);
        }

        /// <summary>
        /// All three rows are cloned from their templates into the grid before the templates are
        /// hidden, so the clones are not created hidden.
        /// </summary>
        private void Init()
        {
            mBuyItemPreGo = mBehavior.GetCtrl("TrusteeshipBuyItem");
            mUseLowItemPreGo = mBehavior.GetCtrl("TrusteeshipLowPpItem");
            mUseHighItemPreGo = mBehavior.GetCtrl("TrusteeshipHighPpItem");

            title = mBehavior.GetLabel("startTrusteeship_title_label");

            buyPpController = StartTrusteeshipItemController.Create(mBuyItemPreGo, mGrid, PPType.buyPp);
            

            MessageLabel = mBehavior.GetLabel("Message_label");
            BeginLabel = mBehavior.GetLabel("startTrusteeship_confirm_lab");
            
            lowPpController = StartTrusteeshipItemController.Create(mUseLowItemPreGo, mGrid, PPType.miniPp);
            

            HighPpController = StartTrusteeshipItemController.Create(mUseHighItemPreGo, mGrid, PPType.maxPp);

           

            mBuyItemPreGo.SetActive(false);
            mUseLowItemPreGo.SetActive(false);
            mUseHighItemPreGo.SetActive(false);
            languageName();
        }

        private void languageName()
        {
            title.text = LanguageManager.GetInstance().GetText("trusteeship_title");
            MessageLabel.text = LanguageManager.GetInstance().GetText("trusteeship_message");
            BeginLabel.text = LanguageManager.GetInstance().GetText("trusteeship_begin");
        }
        /// <summary>
        /// Each row has its own refresh method, matched to its type.
        /// </summary>
        private void OnResume(GameObject go)
        {
            buyPpController.BuyRefresh();
            lowPpController.LowRefresh();
            HighPpController.HighRefresh();
        }

        
        private void OnClickCancle(GameObject go)
        {
            mRoot.End();
        }

        /// <summary>
        /// With fewer than 6 of item 1004, only a tip is shown. Otherwise `isTrusteeship` is set
        /// before the story check. If the last opened story needs a main-line task other than the
        /// current one, the flag is cleared again and a confirm dialog opens. That early return
        /// also skips the SESSION_CHANGE broadcast.
        /// </summary>
        private void OnClickStartTrusteeship(GameObject go)
        {
            if (KnapsackManager.GetInstance().GetItemNum(1004) >= 6)
            {
                BattleUI.BattlePanelController.isTrusteeship = true;

                StoryUIManager.GetInstance().SetIsSmallOrBig(1);
                // Created before the story check, so `BattleSuccess` is registered only when the
                // request is sent.
                SocketNetCommand socketNet = new SocketNetCommand(NetProtocol.ON_START_BATTLE, BattleSuccess);

                StoryUIConfig last = StoryUIManager.GetInstance().GetLastOpenStoryConfig(1);

                    if (last.GetMainLineId() != 0 && MainTaskManager.GetInstance().GetCurrentTaskId() != last.GetMainLineId())
                    {
                        BattleUI.BattlePanelController.isTrusteeship = false;
                        string TipWord = LanguageManager.GetInstance().GetText("NeedToMainLineTaskString");
                        TalraTo.ConfirmDlg.CreateConfirm(yesB, null, TipWord);
                        return;
                    }

                socketNet.AddField("storyId", last.GetStoryId());
                Debug.Log(last.GetStoryId());
                SocketManager.GetInstance().Send(socketNet);
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_physical_power"), true);
            }
            EventNotificationCenter.GetInstance().Broadcast<JsonValue>("SESSION_CHANGE", ToSessionJson());
        }

        /// <summary>
        /// Accepting the dialog turns on the main-task hint and closes every open UI.
        /// </summary>
        private void yesB(GameObject go)
        {
            MainTaskTipController.isShowPoint = true;
            UIManager.GetInstance().CloseAllUI(true, true);
        }

        /// <summary>
        /// Always returns the same two values, isAuto 1 and isSpeedUp 2, whatever the panel state.
        /// </summary>
        public JsonValue ToSessionJson()
        {
            var tempJson = new JsonValue();

            tempJson.Add("isAuto", 1);
            tempJson.Add("isSpeedUp", 2);

            return tempJson;
        }


        /// <summary>
        /// Builds the assist list from the members of the first attack entry whose isAssist is 1,
        /// storing their connectId. It then loads a battle scene that returns to the current scene,
        /// and ends this panel.
        /// </summary>
        protected void BattleSuccess(JsonValue jsonData)
        {
            StatManager.GetInstance().OnStat(StatType.StartStoryBattle, jsonData);
            var battleParam = jsonData.Get("battleParam");
            BaseBattleSceneHandler.Wrap(battleParam);
            string battleSceneID = BattleSceneFactory.GetSceneName(TBBattleType.normalDungeonBattle, battleParam);

            //get assist list from server
            var monsters = battleParam.Get("attacks").Get(0).Get("members");
            List<int> assistList = new List<int>();
            for (int i = 0; i < monsters.GetLength(); i++)
            {
                if (monsters.Get(i).Get("isAssist").GetInt() == 1)
                {
                    assistList.Add(monsters.Get(i).Get("connectId").GetInt());
                }
            }
            StoryUIManager.GetInstance().SetAssistList(assistList);
            BattlePlayerScene player = new BattlePlayerScene(battleParam, battleSceneID);
            player.Init();
            player.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            player.SetBackUIState(SceneBackUIState.storeContent);
            HTSceneManager.GetInstance().LoadScene(player);
            
            mRoot.End();
        }
    }

}
