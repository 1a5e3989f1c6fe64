/*
 * Drives the result panel shown after a pillage battle. Create instantiates the panel and obtains
 * its controller, whose constructor has already looked up every control and wired the back, city
 * and replay buttons. Create then calls RefreshUI and plays a win or lose sound over paused music.
 * RefreshUI fills both players' names and icons and the opponent level from the battle's extended
 * data and refreshes the button texts. It then hands off to RefreshNormalUI for a fought attack or
 * RefreshRecordUI for a recorded defence, each showing its own result variant.
 */
using UnityEngine;

namespace BattleUI
{
    /// <summary>
    /// 抢劫战斗结果界面
    /// </summary>
    public class PillageBattleResultPanelController
    {
        protected const string UI_CITY = "battle_ui_back_to_city";
        protected const string UI_BACK = "battle_ui_confirm";
        protected const string UI_REPLAY = "battle_ui_replay";

        protected GameObject winObj;
        protected GameObject loseObj;
        protected GameObject backBtn;
        protected GameObject cityBtn;
        protected GameObject replayBtn;
        protected GameObject attackLostObj;
        protected GameObject defendLostObj;
        protected GameObject attackWinObj;
        protected GameObject defendWinObj;
        protected UILabel rightLevelLabel;	
        protected GameObject rightHead;
        protected UILabel rightName;
        protected UILabel leftLevelLabel;
        protected GameObject leftHead;
        protected UILabel leftName;
        protected UILabel awardTitleText;
        protected UILabel coinNumLabel; 

        protected LSharpBehavior mBehaviour;
        protected UIComponent mRoot;

        protected const string PILLAGE_BATTLEEND_PATH= "PillageBattleEndPanel";
        /// <summary>
        /// Text pairs for the city, back and replay buttons, in that order; RefreshUI skips any
        /// slot that is null.
        /// </summary>
        protected BJLanguageTextPair[] mButtons = new BJLanguageTextPair[3]; 

        /// <summary>
        /// Every lookup and click binding happens here, so RefreshUI can run as soon as the
        /// controller exists.
        /// </summary>
        public PillageBattleResultPanelController(LSharpBehavior behavior)
        {
            mBehaviour = behavior;
            winObj = mBehaviour.GetCtrl("pillage_battle_win_bg");
            loseObj = mBehaviour.GetCtrl("pillage_battle_lose_bg");
            coinNumLabel = mBehaviour.GetLabel("pillage_battle_coin_num_label");
            backBtn = mBehaviour.GetCtrl("pillage_back_btn");
            UIEventListener.Get(backBtn).onClick = OnBack;
            cityBtn = mBehaviour.GetCtrl("pillage_city_btn");
            UIEventListener.Get(cityBtn).onClick = OnCity;
            replayBtn = mBehaviour.GetCtrl("pillage_replay_btn");
            attackLostObj = mBehaviour.GetCtrl("pillage_lost_attack_obj");
            defendLostObj = mBehaviour.GetCtrl("pillage_lost_defend_obj");
            attackWinObj = mBehaviour.GetCtrl("pillage_attack_win_obj");
            defendWinObj = mBehaviour.GetCtrl("pillage_defend_win_obj"); 
            rightLevelLabel = mBehaviour.GetLabel("right_level_label");	
            rightHead = mBehaviour.GetCtrl("right_head_icon");
            rightName = mBehaviour.GetLabel("right_name_label");
            leftLevelLabel = mBehaviour.GetLabel("left_level_label");
            leftHead = mBehaviour.GetCtrl("left_head_icon");
            leftName = mBehaviour.GetLabel("left_name_label");
            awardTitleText = mBehaviour.GetLabel("pillage_award_title_text");

            UIEventListener.Get(replayBtn).onClick = OnReplay;
            mButtons[0] = mBehaviour.GetTextPair(UI_CITY);
            mButtons[1] = mBehaviour.GetTextPair(UI_BACK);
            mButtons[2] = mBehaviour.GetTextPair(UI_REPLAY);
        }

        /// <summary>
        /// Instantiates the panel under the UI anchor and fills it immediately. The controller's
        /// constructor has already bound the controls, and the sound chosen afterwards follows
        /// handler.IsWin().
        /// </summary>
        public static PillageBattleResultPanelController Create(PillageBattleSceneHandler handler)
        {
            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(PILLAGE_BATTLEEND_PATH);
            NGUIUtility.SetParent(panelObj, UIManager.GetInstance().GetUIAnchor());

            PillageBattleResultPanelController controller = 
                BaseBehavior.GetControllerObj<PillageBattleResultPanelController>(panelObj);

            controller.RefreshUI(handler);
            AudioManager.GetInstance().SetMusicPause(true);
            if (handler.IsWin())
            {
                AudioManager.GetInstance().PlaySoundEffect("Audio/music/win_battle_1");
            }
            else
            {
                AudioManager.GetInstance().PlaySoundEffect("Audio/music/lose_battle_b_1");
            }
            return controller;
        }

        /// <summary>
        /// Returns to the pillage entry: closes all UI, then opens a two-step page path,
        /// ConsortiumPanel followed by go_pillage_obj inside it.
        /// </summary>
        public void OnBack(GameObject go)
        {
            UIManager.GetInstance().CloseAllUI(false, true);

            JsonValue pagePath = JsonValue.Array();
            pagePath.Add("ConsortiumPanel");
            pagePath.Add("ConsortiumPanel/go_pillage_obj");
            NavigationManager.Instance.OpenPage(pagePath);
        }

        public void OnCity(GameObject go)
        {
            BaseBattleSceneHandler.OnCity();
        }

        public void OnReplay(GameObject go)
        {
            BaseBattleSceneHandler.OnReplay();
        }

        /// <summary>
        /// The opponent's icon id, level and name come from the battle's extended data, and the
        /// player's own name and icon from PlayerInfo. The player's level is left to the
        /// mode-specific method, since the two modes read it from different sources.
        /// </summary>
        public void RefreshUI(PillageBattleSceneHandler handler)
        {
            JsonValue json =TBBattleContext.GetInstance().GetBattleExtendData();
            KnapsackIconView Heroicon = rightHead.GetComponent<KnapsackIconView>();
            Heroicon.Refresh(json.Get("targetIconId").GetInt(),false);
            // Level labels get an LV prefix on the raw string value, so targetLevel 12 shows LV12.
            rightLevelLabel.text = "LV" + json.Get("targetLevel").GetString();
            rightName.text = json.Get("targetName").GetString();
            leftName.text = PlayerInfo.GetInstance().GetName();
            
            Heroicon = leftHead.GetComponent<KnapsackIconView>();
            Heroicon.Refresh(PlayerInfo.GetInstance().GetIcon(),false);

            foreach(var button in mButtons)
            {
                if (button != null)
                {
                    button.Refresh();
                }
            }

            if (handler.IsRecordMode())
            {
                RefreshRecordUI(handler, json);
            }
            else
            {
                RefreshNormalUI(handler, json);
            } 
        }

        /// <summary>
        /// Live attack: the player's level comes from HeroManager. A win shows rewardCoin and adds
        /// it to the local coin total, for example 500 held plus 120 reward sets 620. Each call on
        /// a win adds it again, so this must run once per result. A loss shows 0.
        /// </summary>
        protected void RefreshNormalUI(PillageBattleSceneHandler handler,JsonValue json)
        {
            leftLevelLabel.text = "LV" + HeroManager.GetInstance().GetHeroInfo().GetLevel().ToString();
            if (handler.IsWin())
            {
                winObj.SetActive(true);
                attackWinObj.SetActive(true);
                coinNumLabel.text = json.Get("rewardCoin").GetInt().ToString() ;
                int currentCoin =json.Get("rewardCoin").GetInt() +  KnapsackManager.GetInstance().GetCoin();
                KnapsackManager.GetInstance().SetCoin(currentCoin);
            }
            else
            {
                loseObj.SetActive(true);
                attackLostObj.SetActive(true);
                coinNumLabel.text =  "0";
            }
            awardTitleText.text = LanguageManager.GetInstance().GetText("pillage_award_title_text");
        }

        /// <summary>
        /// Recorded defence: uses the defend objects and a win or loss caption in place of the
        /// award title. Level and coin come from the record's myLevel and coin keys, and no coins
        /// are added locally.
        /// </summary>
        protected void RefreshRecordUI(PillageBattleSceneHandler handler, JsonValue json)
        {
            if (handler.IsWin())
            {
                winObj.SetActive(true);
                defendWinObj.SetActive(true); 
                awardTitleText.text = LanguageManager.GetInstance().GetText("pillage_defend_win_text");
            }
            else
            {
                loseObj.SetActive(true);
                defendLostObj.SetActive(true);
                awardTitleText.text = LanguageManager.GetInstance().GetText("pillage_defend_loss_text");
            }
            leftLevelLabel.text = "LV" + json.Get("myLevel").GetString();
            coinNumLabel.text = json.Get("coin").GetString();
        }
    }
}
