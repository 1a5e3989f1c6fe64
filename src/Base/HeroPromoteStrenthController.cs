/*
 * Drives the promote-strength selection panel opened before a hero star-promotion battle. Create
 * loads the panel prefab and runs Init. Init reads the stored advance-fail token and builds one
 * item per start config. Each item reports the chosen id through SetStrengthId. The challenge
 * button then either asks for a cost confirmation or goes straight to the promote request, and a
 * successful reply loads the battle scene and ends the panel. A non-empty fail token switches the
 * panel into retry mode and makes exiting ask for confirmation before the token is cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using SystemDelegate;

namespace Base
{
    public class HeroPromoteStrenthController
    {
        /// <summary>
        /// Prefab name handed to the asset loader in Create.
        /// </summary>
        private const string HERO_PROMOTE_STRENTH_PANEL = "HeroPromoteStrenthPanel";

        private UIComponent mRoot;
        private LSharpBehavior mBehaviour;

        private BJLanguageTextPair titleText;
        private BJLanguageTextPair descText;
        private BJLanguageTextPair challegeText;
        private BJLanguageTextPair cancerText;
        private BJLanguageTextPair embattleText;
        private BJLanguageTextPair challegeAgainText;
        private BJLanguageTextPair againBattleText;

        private GameObject strengthItem;
        private GameObject challegeBtn;
        private GameObject cancerBtn;
        private GameObject emBtn;
        private GameObject exitBtn;
        private GameObject itemParent;
        private GameObject challegeAgainBtn;

        private UIScrollView scrollView;

        private GameObject nextBtn;
        private GameObject upBtn;

        /// <summary>
        /// Token from an earlier failed advance, where empty means a first attempt. It decides
        /// which challenge button shows, which items are listed and whether exit needs a
        /// confirmation, and it is sent back with the promote request.
        /// </summary>
        private string failToken = string.Empty;
        /// <summary>
        /// Id of the chosen strength config. Item callbacks set it and cancel resets it to 0; it
        /// stays 0 until an item calls SetStrengthId.
        /// </summary>
        private int strengthId;
        /// <summary>
        /// Blocks a second promote request while one is pending. OnBattleCommand clears it and only
        /// Fail sets it again.
        /// </summary>
        private bool isCanBattle = true;

        private HeroPromoteBLL mPromoteBLL_;

        /// <summary>
        /// Looks up every label and control by name and wires the click handlers. Each text pair is
        /// refreshed right after lookup so its label shows localized text.
        /// </summary>
        public HeroPromoteStrenthController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
            mRoot = mBehaviour.gameObject.GetComponent<UIComponent>();

            titleText = mBehaviour.GetTextPair("hero_pomote_title_text");
            titleText.Refresh();
            descText = mBehaviour.GetTextPair("promote_dialog_desc");
            descText.Refresh();
            challegeText = mBehaviour.GetTextPair("promote_challege_text");
            challegeText.Refresh();
            cancerText = mBehaviour.GetTextPair("promote_strenth_cancer_text");
            cancerText.Refresh();
            embattleText = mBehaviour.GetTextPair("promote_embattle_text");
            embattleText.Refresh();
            challegeAgainText = mBehaviour.GetTextPair("promote_challege_again_text");
            challegeAgainText.Refresh();
            againBattleText = mBehaviour.GetTextPair("hero_promote_again_battle_tip");
            againBattleText.Refresh();

            strengthItem = mBehaviour.GetCtrl("promote_strenth_item");
            challegeBtn = mBehaviour.GetCtrl("promote_challege_comfirm_btn");
            cancerBtn = mBehaviour.GetCtrl("cancle_btn");
            emBtn = mBehaviour.GetCtrl("promote_embattle_btn");
            exitBtn = mBehaviour.GetCtrl("wish_close");
            itemParent = mBehaviour.GetCtrl("strenth_item_parent");
            challegeAgainBtn = mBehaviour.GetCtrl("promote_challege_aganin_btn");
            scrollView = mBehaviour.GetCtrl("promote_scrollView").GetComponent<UIScrollView>();

            nextBtn = mBehaviour.GetCtrl("icon_next");
            upBtn = mBehaviour.GetCtrl("icon_up");

            UIEventListener.Get(challegeBtn).onClick = OnStrenthBattle;
            UIEventListener.Get(cancerBtn).onClick = OnCancerStrenth;
            UIEventListener.Get(exitBtn).onClick = OnExit;
            UIEventListener.Get(emBtn).onClick = OnEmbattle;

            //滚动条移动结束触发的函数

            scrollView.onDragFinished = OnDragFinish;
        }

        /// <summary>
        /// Loads the panel and runs Init on its controller. Init reads shared hero state, so the
        /// panel reflects the token as it is when the panel opens.
        /// </summary>
        public static HeroPromoteStrenthController Create()
        {
            GameObject promoteStrenthPanel = AssetBundleLoad.Instance.CreateGameObject(HERO_PROMOTE_STRENTH_PANEL);
            HeroPromoteStrenthController controller = BaseBehavior.GetControllerObj<HeroPromoteStrenthController>(promoteStrenthPanel);
            controller.Init();
            return controller;
        }

        private void Init()
        {
            int costNum = 0;
            failToken = HeroManager.GetInstance().GetAdvanceFailToken();
            mPromoteBLL_ = HeroDataManager.GetInstance().GetHeroPromoteBLL();

            // With no token, the normal challenge button shows and the retry button and its tip
            // are hidden; with a token it is the reverse.
            if (failToken.Equals(string.Empty))
            {
                challegeAgainBtn.SetActive(false);
                challegeBtn.SetActive(true);
                againBattleText.label.gameObject.SetActive(false);
            }
            else
            {
                challegeBtn.SetActive(false);
                challegeAgainBtn.SetActive(true);
                againBattleText.label.gameObject.SetActive(true);
            }

            List<HeroPromoteStartConfig> startConfigs = HeroManager.GetInstance().GetPromoteStartConfig();
            foreach (HeroPromoteStartConfig config in startConfigs)
            {
                costNum = config.GetCostJson().Get(0).Get("num").GetInt();
                // In retry mode, configs whose first cost entry has num <= 0 are left out. A
                // config costing 0 therefore appears only on a first attempt, while one costing 50
                // appears in both modes.
                if (!failToken.Equals(string.Empty) && costNum <= 0)
                {
                    continue;
                }
                // Each item gets SetStrengthId as its selection callback.
                HeroPromoteStartItemController itemController = HeroPromoteStartItemController.Create(itemParent, strengthItem, config, SetStrengthId);
            }

            // Repositions the grid once all items are added, then hides both scroll arrows.
            itemParent.GetComponent<UIGrid>().repositionNow = true;
            OnDragFinish();
        }

        /// <summary>
        /// After a selection in retry mode, swaps the retry button for the normal challenge button
        /// and gives it the retry text. It does nothing without a token or when that button is
        /// already active, so repeated selections swap only once.
        /// </summary>
        private void SetChallegeBtnShow()
        {
            if (failToken.Equals(string.Empty) || challegeBtn.active)
            {
                return;
            }
            challegeAgainBtn.SetActive(false);
            challegeBtn.SetActive(true);
            challegeText.label.text = LanguageManager.GetInstance().GetText("promote_challege_again_text");
        }

        public void SetStrengthId(int id)
        {
            strengthId = id;
            SetChallegeBtnShow();
        }

        /// <summary>
        /// Reads num from the first cost entry of the selected config. For example, num 50 opens a
        /// cost dialog showing the tip prefix plus the description with '+' removed, a cost of 50
        /// and 1002 as the last argument, and confirming calls OnBattleCommand. A num of 0 or less
        /// sends the request at once.
        /// </summary>
        private void OnStrenthBattle(GameObject go)
        {
            HeroPromoteStartConfig startConfig = HeroManager.GetInstance().GetAdvanceStarConfigById(strengthId);
            int costNum = startConfig.GetCostJson().Get(0).Get("num").GetInt();
            if (costNum > 0)
            {


                string costDesc = startConfig.GetDesc();
                costDesc = costDesc.Replace("+", string.Empty);
                string costTip = LanguageManager.GetInstance().GetText("promote_cost_diamond_tip") + costDesc;
                CostDialogController costDialog = CostDialogController.Create(costTip, costNum, OnBattleCommand, 1002);
                costDialog.SetAutoClose(true);
            }
            else
            {
                OnBattleCommand(null);
            }
        }

        private void OnBattleCommand(GameObject go)
        {
            if (isCanBattle)
            {
                isCanBattle = false;
                // The hero info from before promotion is stored in HeroManager so results can be
                // compared after the battle.
                HeroManager.GetInstance().mOldAdvInfo = HeroManager.GetInstance().GetHeroInfo();
                // The request carries the fail token and the chosen strength id; SuccessPromote or
                // Fail handles the answer.
                SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_HERO_PROMOTE, SuccessPromote, Fail);
                netCommand.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
                netCommand.AddField("advanceFaildToken", failToken);
                netCommand.AddField("strengthId", strengthId);
                SocketManager.GetInstance().Send(netCommand);
            }
        }

        private void Fail(JsonValue json)
        {
            isCanBattle = true;
        }

        /// <summary>
        /// Credits the currency in the reply and builds the battle scene from its battleParam. It
        /// records the current scene and back-UI state for the return, resets the star battle
        /// result and advance flags, loads the battle and closes this panel.
        /// </summary>
        private void SuccessPromote(JsonValue jsonData)
        {
            RewardInfo rewardInfo = new RewardInfo(jsonData);
            RewardManager.GetInstance().ProcessCurrency(rewardInfo ,false, false);
            JsonValue battleParam = jsonData.Get("battleParam");
            BattlePlayerScene battleScene = GetBattleSceneParam(battleParam);
            battleScene.Init();

            battleScene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            battleScene.SetBackUIState(SceneBackUIState.storeContent);
            HeroManager.GetInstance().SetStarBattleResult(false);
            HeroManager.GetInstance().SetStarAdvance(false);
            HTSceneManager.GetInstance().LoadScene(battleScene);
            mRoot.End();
        }

        /// <summary>
        /// Wraps battleParam with the current star battle prop and the current and next star from
        /// the promote BLL, then picks the hero-advance-star scene name for it.
        /// </summary>
        private BattlePlayerScene GetBattleSceneParam(JsonValue battleParam)
        {
            HeroImproveBattleSceneHandler.Wrap(battleParam, mPromoteBLL_.IsAdvStarBattle(), mPromoteBLL_.GetCurBattleProp(), mPromoteBLL_.GetCurStar(), mPromoteBLL_.GetNextStar());
            string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.heroAdvanceStarBattle, battleParam);
            return new BattlePlayerScene(battleParam, sceneName);
        }

        /// <summary>
        /// Closes directly when there is no token. Otherwise it asks for confirmation, and only
        /// confirming clears the stored token and closes.
        /// </summary>
        private void OnExit(GameObject go)
        {
            if (failToken.Equals(string.Empty))
            {
                mRoot.End();
            }
            else
            {
                string promoteExitableTip = LanguageManager.GetInstance().GetText("exit_clear_fail_token_tip");
                TalraTo.ConfirmDlg.CreateConfirm(OnConfirmDigConfirm, null, promoteExitableTip);
            }
        }

        private void OnConfirmDigConfirm(GameObject go)
        {
            HeroManager.GetInstance().SetAdvanFailToken(string.Empty);
            mRoot.End();
        }

        private void OnEmbattle(GameObject go)
        {
            OwnEmbattleUIController.Create(0, true);
        }

        /// <summary>
        /// Clears the chosen id before taking the same exit path as the close button.
        /// </summary>
        private void OnCancerStrenth(GameObject go)
        {
            strengthId = 0;
            OnExit(null);
        }

        /// <summary>
        /// Hides both scroll arrows; runs after each drag ends and once at the end of Init.
        /// </summary>
        protected void OnDragFinish()
{
nextBtn.SetActive(false);
upBtn.SetActive(false);
}
    }
}
