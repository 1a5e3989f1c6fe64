/*
 * Builds the end-of-battle panel for PVP arena fights and fills it from the battle's extended JSON
 * data. Create instantiates the panel, attaches it to the UI anchor and calls Init. Init caches
 * every label, text pair, control and layout marker position, then picks the live-result path
 * (RefreshUI) or the replay path (RefreshRecordUI). Both paths use Refresh for the player's own
 * name, icon and static captions, and SetObjPos to move the button, rank and reward groups into
 * their win or lose layout. The coin reward is counted up by a coroutine running on the owning
 * behaviour, and the arena and replay buttons lead back to navigation or the battle scene handler.
 */
using UnityEngine;
using System.Collections;

namespace BattleUI
{
    /// <summary>
    /// PVP战斗结束面板的控制对象
    /// </summary>
    public class PVPBattleEndController
    {
        /// <summary>
        /// Asset name of the panel prefab that Create instantiates.
        /// </summary>
        protected const string PVPBATTLEEND_PATH = "pvpBattleEndPanel";
        //退出按钮
        protected const string PVP_UI_CITY = "battle_ui_back_to_city";
        //再次挑战按钮
        protected const string PVP_UI_ARENA = "battle_ui_confirm";
        //重玩
        protected const string PVP_UI_RESTART = "battle_ui_replay";

        /// <summary>
        /// Init looks up the arena and replay buttons by these names to attach their click
        /// handlers.
        /// </summary>
        protected const string PVP_CITY_BTN = "pvp_back_to_city_btn";
        protected const string PVP_ARENA_BTN = "pvp_back_to_arena_btn";
        protected const string PVP_RESTART_BTN = "pvp_battle_ui_replay_btn";
        //当前排名
        protected const string PVP_BATTLE_END_CUR_TEXT = "arena_rank_ranknow";
        /// <summary>
        /// Both refresh paths write the current rank into this label; the next one holds the rank
        /// change.
        /// </summary>
        protected const string PVP_BATTLE_END_CUR_VALUE = "battle_end_current_value";

        protected const string PVP_BATTLE_END_CUR_UP_VALUE = "battle_end_current_up_value";
        //历史最高排名
        protected const string PVP_END_HIS_TEXT = "arena_rank_ranktop";

        protected const string PVP_END_HIS_MAX_VALUE = "battle_end_history_max_value";
        //奖励
        protected const string PVP_END_REWARD_TEXT = "battle_ui_reward";

        /// <summary>
        /// Label that coinAdd counts up to the first reward's amount; the record branch without
        /// targetInfo sets it straight to 0.
        /// </summary>
        protected const string PVP_END_REWARD_VALUE = "pvp_battle_coin_num_label";
        //胜利背景图片
        protected const string PVP_END_WIN_BG = "pvp_battle_win_bg";
        //失败背景
        protected const string PVP_END_LOSE_BG = "pvp_battle_lose_bg";

        /// <summary>
        /// These four names are the same as the win and lose background names above, so the defend
        /// and attack objects are looked up by the same names as winObj_ and loseObj_.
        /// </summary>
        protected const string PVP_LOSE_DEFEND_OBJ = "pvp_battle_lose_bg";
        protected const string PVP_LOSE_ATTACK_OBJ = "pvp_battle_lose_bg";

        protected const string PVP_WIN_DEFEND_OBJ = "pvp_battle_win_bg";
        protected const string PVP_WIN_ATTACK_OBJ = "pvp_battle_win_bg";
        //我的头像框
        protected const string PVP_LEFT_ICON = "left_head_icon";
        //敌人头像框
        protected const string PVP_RIGHT_ICON = "right_head_icon";    

        protected const string PVP_LEFT_NAME = "left_name_label";
        protected const string PVP_RIGHT_NAME = "right_name_label";

        protected const string PVP_LEFT_LEVEL = "left_level_label";
        protected const string PVP_RIGHT_LEVEL = "right_level_label";

        /// <summary>
        /// Marker controls whose local positions Init copies into the win and lose Vector3 fields;
        /// SetObjPos later moves the four groups named by BTN_PARENT, CURRENT_OBJ, HISTORY_OBJ and
        /// REWARD_OBJ onto those positions.
        /// </summary>
        protected const string WIN_BTN_POS = "win_btn_pos";
        protected const string LOSE_BTN_POS = "lose_btn_pos";
        protected const string WIN_REWARD_POS = "win_reward_pos";
        protected const string LOSE_REWARD_POS = "lose_reward_pos";
        protected const string WIN_CURRENT_POS = "win_current_pos";
        protected const string LOSE_CURRENT_POS = "lose_current_pos";
        protected const string WIN_HISTORY_POS = "win_history_pos";
        protected const string LOSE_HISTORY_POS = "lose_history_pos";
        protected const string BTN_PARENT = "buttons_parent";
        protected const string CURRENT_OBJ = "battle_end_current_obj";
        protected const string HISTORY_OBJ = "battle_end_history_obj";
        protected const string REWARD_OBJ = "pvp_win_reward_obj";

        /// <summary>
        /// Sprite and label for reward entries after the first; RefreshUI keeps the sprite hidden
        /// unless the reward array has at least two entries.
        /// </summary>
        protected const string PVP_POINT_ICON = "pvp_point_icon";
        protected const string PVP_POINT_NUM = "pvp_battle_point_num_label";


        protected GameObject mGameObject;
        /// <summary>
        /// Text pairs for the arena button (index 0) and the replay button (index 1), refreshed
        /// together by RefreshButtonTips.
        /// </summary>
        protected BJLanguageTextPair[] mButtons = new BJLanguageTextPair[2]; // 0-arena 1-restart
        protected BJLanguageTextPair curText_;
        protected BJLanguageTextPair hisText_;
        protected BJLanguageTextPair battleRewardText_;

        protected UILabel curValueLab_;
        protected UILabel upValueLab_;
        protected UILabel hisValueLab_;
        protected UILabel battleRewardNum_;

        protected UILabel leftName;
        protected UILabel rightName;
        protected UILabel leftLevel;
        protected UILabel rightLevel;

        protected GameObject winObj_;
        protected GameObject loseObj_;
        protected GameObject defendLostObj;
        protected GameObject attackLostObj;
        protected GameObject defendWinObj;
        protected GameObject attackWinObj;

        protected GameObject leftIon;
        protected GameObject rightIcon;
        /// <summary>
        /// Behaviour that owns the panel; every control lookup goes through it, and it hosts the
        /// coinAdd coroutine.
        /// </summary>
        protected LSharpBehavior mBehaviour;
        protected PVPBattleSceneHandler mHandler;
        protected UIComponent mRoot;

        /// <summary>
        /// Layout targets captured once in Init from the marker controls, so moving the markers in
        /// the prefab changes where SetObjPos places each group.
        /// </summary>
        protected Vector3 winBtnPos;
        protected Vector3 loseBtnPos;
        protected Vector3 winRewardPos;
        protected Vector3 loseRewardPos;
        protected Vector3 winCurrentPos;
        protected Vector3 loseCurrentPos;
        protected Vector3 winHistoryPos;
        protected Vector3 loseHistoryPos;
        protected GameObject btnParent;
        protected GameObject historyObj;
        protected GameObject currentObj;
        protected GameObject rewardObj;

        protected UISprite pointSprite;
        protected UILabel pointNum;
        /// <summary>
        /// Only stores the behaviour; no control is looked up yet, so the lookup fields stay empty
        /// until Create has run Init.
        /// </summary>
        public PVPBattleEndController(LSharpBehavior behavior)
        {
            mBehaviour = behavior;
        }

        /// <summary>
        /// Instantiates the panel prefab, parents it under the UI anchor, fetches the controller
        /// bound to the new object and runs Init with the handler, which also fills the panel
        /// before the controller is returned.
        /// </summary>
        public static PVPBattleEndController Create(PVPBattleSceneHandler handler)
        {
            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(PVPBATTLEEND_PATH);
            NGUIUtility.SetParent(panelObj, UIManager.GetInstance().GetUIAnchor());
            PVPBattleEndController controller = BaseBehavior.GetControllerObj<PVPBattleEndController>(panelObj);
            controller.Init(panelObj, handler);

            return controller;
		}

        /// <summary>
        /// Leaves the battle for the arena page. It hides the camera node when the camera manager
        /// and its node exist, closes all open UI, opens the ArenaPanel page and switches back to
        /// the main scene music.
        /// </summary>
        public void OnArena(GameObject o)
        {
            if (CameraManager.GetInstance() != null &&
                CameraManager.GetInstance().cameraNode != null)
                CameraManager.GetInstance().cameraNode.SetActive(false);

            JsonValue goArray = JsonValue.Array();
            goArray.Add("ArenaPanel");
            UIManager.GetInstance().CloseAllUI(false, true);
            NavigationManager.Instance.OpenPage(goArray);

            AudioManager.GetInstance().ChangeToMainScenceMusic();
        }

        /// <summary>
        /// Delegates to BaseBattleSceneHandler's static replay action, as the pillage panel does.
        /// </summary>
        public void OnReplay(GameObject o)
        {
            BaseBattleSceneHandler.OnReplay();
        }

        public void OnCity(GameObject o)
        {
            BaseBattleSceneHandler.OnCity();
        }

        /// <summary>
        /// Caches every control used later, wires the button handlers, then fills the panel. All
        /// lookups must come before the refresh calls, because RefreshUI, RefreshRecordUI and
        /// SetObjPos read these fields and the captured positions.
        /// </summary>
        protected void Init(GameObject obj, PVPBattleSceneHandler handler)
        {
            mGameObject = obj;
            mHandler = handler;
            mRoot = mBehaviour.GetComponent<UIComponent>();
            mButtons[0] = mBehaviour.GetTextPair(PVP_UI_ARENA);
            mButtons[1] = mBehaviour.GetTextPair(PVP_UI_RESTART);
            curText_ = mBehaviour.GetTextPair(PVP_BATTLE_END_CUR_TEXT);
            hisText_ = mBehaviour.GetTextPair(PVP_END_HIS_TEXT);
            battleRewardText_ = mBehaviour.GetTextPair(PVP_END_REWARD_TEXT);
            curValueLab_ = mBehaviour.GetLabel(PVP_BATTLE_END_CUR_VALUE);
            upValueLab_ = mBehaviour.GetLabel(PVP_BATTLE_END_CUR_UP_VALUE);
            hisValueLab_ = mBehaviour.GetLabel(PVP_END_HIS_MAX_VALUE);
            battleRewardNum_ = mBehaviour.GetLabel(PVP_END_REWARD_VALUE);
            winObj_ = mBehaviour.GetCtrl(PVP_END_WIN_BG);
            loseObj_ = mBehaviour.GetCtrl(PVP_END_LOSE_BG);
            defendLostObj = mBehaviour.GetCtrl(PVP_LOSE_DEFEND_OBJ);
            attackLostObj = mBehaviour.GetCtrl(PVP_LOSE_ATTACK_OBJ);
            defendWinObj = mBehaviour.GetCtrl(PVP_WIN_DEFEND_OBJ);
            attackWinObj = mBehaviour.GetCtrl(PVP_WIN_ATTACK_OBJ);

            leftIon = mBehaviour.GetCtrl(PVP_LEFT_ICON);
            rightIcon = mBehaviour.GetCtrl(PVP_RIGHT_ICON);
            leftName = mBehaviour.GetLabel(PVP_LEFT_NAME);
            rightName = mBehaviour.GetLabel(PVP_RIGHT_NAME);
            leftLevel = mBehaviour.GetLabel(PVP_LEFT_LEVEL);
            rightLevel = mBehaviour.GetLabel(PVP_RIGHT_LEVEL);

            pointSprite = mBehaviour.GetSprite(PVP_POINT_ICON);
            pointNum = mBehaviour.GetLabel(PVP_POINT_NUM);

            // Each marker must exist in the prefab, since its transform is read at once; only its
            // local position is kept, not the marker object.
            winBtnPos = mBehaviour.GetCtrl(WIN_BTN_POS).transform.localPosition;
            loseBtnPos = mBehaviour.GetCtrl(LOSE_BTN_POS).transform.localPosition;
            winCurrentPos = mBehaviour.GetCtrl(WIN_CURRENT_POS).transform.localPosition;
            loseCurrentPos = mBehaviour.GetCtrl(LOSE_CURRENT_POS).transform.localPosition;
            winHistoryPos = mBehaviour.GetCtrl(WIN_HISTORY_POS).transform.localPosition;
            loseHistoryPos = mBehaviour.GetCtrl(LOSE_HISTORY_POS).transform.localPosition;
            winRewardPos = mBehaviour.GetCtrl(WIN_REWARD_POS).transform.localPosition;
            loseRewardPos = mBehaviour.GetCtrl(LOSE_REWARD_POS).transform.localPosition;
            btnParent = mBehaviour.GetCtrl(BTN_PARENT);
            currentObj = mBehaviour.GetCtrl(CURRENT_OBJ);
            rewardObj = mBehaviour.GetCtrl(REWARD_OBJ);
            historyObj = mBehaviour.GetCtrl(HISTORY_OBJ);

            // The first button looked up is the arena button, which is wired to OnArena.
            GameObject cityBtn = mBehaviour.GetCtrl(PVP_ARENA_BTN);
            GameObject restartBtn = mBehaviour.GetCtrl(PVP_RESTART_BTN);
            UIEventListener.Get(cityBtn).onClick = OnArena;
            UIEventListener.Get(restartBtn).onClick = OnReplay;

            // In record mode RefreshRecordUI handles saved data that may lack targetInfo by
            // reading flat keys; otherwise the live data goes straight to RefreshUI.
            if (mHandler.IsRecordMode())
            {
                RefreshRecordUI(TBBattleContext.GetInstance().GetBattleExtendData());
            }
            else
            {
                RefreshUI(TBBattleContext.GetInstance().GetBattleExtendData());
            }
        
            RefreshButtonTips();
        }

        protected void OnEnd()
        {
        	mRoot.End();
        }

        /// <summary>
        /// Refreshes the button tips.
        /// </summary>
        protected void RefreshButtonTips()
        {
            // Init fills both slots before this runs; the loop calls Refresh on each entry without
            // a null check, so both must be set.
            foreach(BJLanguageTextPair button in mButtons)
            {
                button.Refresh();
			}
		}

        /// <summary>
        /// Fills the live-result view from the battle data. Opponent name, icon and level come from
        /// targetInfo and the player's level from HeroManager; then ranks, rank change and rewards
        /// are written, and the win or lose variant is laid out and shown according to
        /// mHandler.IsWin().
        /// </summary>
        protected void RefreshUI(JsonValue json)
        {
            Refresh();

            JsonValue targetInfo = json.Get("targetInfo");
            int currentIndex = json.Get("curRank").GetInt();
            int maxCurrentIndex = json.Get("historyRank").GetInt();

            rightName.text = targetInfo.Get("name").GetString();
            KnapsackIconView icon = rightIcon.GetComponent<KnapsackIconView>();
            icon.Refresh(targetInfo.Get("icon").GetInt(),false);
            leftLevel.text = HeroManager.GetInstance().GetHeroInfo().GetLevel().ToString();
            rightLevel.text = targetInfo.Get("level").GetString();

            // A lower number is a better rank, so the best rank shown is never worse than the
            // current one. For example, curRank 15 with historyRank 20 displays 15 for both.
            if (currentIndex < maxCurrentIndex)
            {
                maxCurrentIndex = currentIndex;
            }

            // Layout and visibility both follow the handler's result, even when this method is
            // reached from RefreshRecordUI.
            SetObjPos(mHandler.IsWin());

            if (mHandler.IsWin())
            {
                winObj_.SetActive(true);
                loseObj_.SetActive(false);
                attackWinObj.SetActive(true);
            }
            else
            {
                winObj_.SetActive(false);
                loseObj_.SetActive(true);
                attackLostObj.SetActive(true);
            }

            curValueLab_.text = currentIndex.ToString();
            hisValueLab_.text = maxCurrentIndex.ToString();
            upValueLab_.text = json.Get("addRank").GetInt().ToString();
            JsonValue pairs = json.Get("reward");
            // Hidden first, so it only appears when the loop below reaches a second reward entry.
            pointSprite.gameObject.SetActive(false);
            // Entry 0 is the coin reward, which is animated into battleRewardNum_. Every later
            // entry writes the same point sprite and label, so with three entries the third
            // overwrites the second. An empty array leaves the coin label as it was.
            for (int i = 0; i < pairs.GetLength(); i++)
            {
                if (i == 0)
                {
                    mBehaviour.StartCoroutine(coinAdd(pairs.Get(i).Get("num").GetInt()));
                }
                else
                {
                    pointSprite.gameObject.SetActive(true);
                    pointSprite.spriteName = pairs.Get(i).Get("type").GetString();
                    pointNum.text = pairs.Get(i).Get("num").GetString();
                }
            }
        }

        /// <summary>
        /// Replay variant: saved data that carries targetInfo reuses RefreshUI. Otherwise it reads
        /// flat keys (targetName, targetIconId, myRank, hisRank, myLevel, targetLevel, result,
        /// isRevert) and shows no reward.
        /// </summary>
        protected void RefreshRecordUI(JsonValue json)
        {
          
            // On the targetInfo branch RefreshUI calls Refresh again, setting the same player
            // name, icon and captions a second time.
            Refresh();
            if (json.HasKey("targetInfo"))
            {
                RefreshUI(json);
            }
            else
            {
                rightName.text = json.Get("targetName").GetString();
                KnapsackIconView icon = rightIcon.GetComponent<KnapsackIconView>();
                icon.Refresh(json.Get("targetIconId").GetInt(), false);

                curValueLab_.text = json.Get("myRank").GetString();
                hisValueLab_.text = json.Get("hisRank").GetString();
                upValueLab_.text = "0";
                battleRewardNum_.text = "0";
                leftLevel.text = json.Get("myLevel").GetString();
                rightLevel.text = json.Get("targetLevel").GetString();
                // A result of 1 counts as a win; any other value is treated as a loss. isRevert
                // chooses the defend objects over the attack ones.
                bool isWin = (json.Get("result").GetInt() == 1) ? true : false;
                bool isDefend = json.Get("isRevert").GetBoolean();
                SetObjPos(isWin);
                if (isWin)
                {
                    winObj_.SetActive(true);
                    loseObj_.SetActive(false);

                    if (isDefend)
                    {
                        defendWinObj.SetActive(true);
                    }
                    else
                    {
                        attackWinObj.SetActive(true);
                    }
                }
                else
                {
                    winObj_.SetActive(false);
                    loseObj_.SetActive(true);

                    if (isDefend)
                    {
                        defendLostObj.SetActive(true);
                    }
                    else
                    {
                        attackLostObj.SetActive(true);
                    }
                }
                // This branch shows no rewards, so the whole reward group is hidden, while
                // RefreshUI leaves it as it is.
                rewardObj.SetActive(false);
            }
        }
      
        /// <summary>
        /// Fills what every path shares: the player's name and icon from PlayerInfo and the
        /// current-rank, best-rank and reward captions.
        /// </summary>
        protected void Refresh()
        {
            leftName.text = PlayerInfo.GetInstance().GetName();
            KnapsackIconView leftIconComponent = leftIon.GetComponent<KnapsackIconView>();
            leftIconComponent.Refresh(PlayerInfo.GetInstance().GetIcon(), false);

            curText_.Refresh();
            hisText_.Refresh();
            battleRewardText_.Refresh();
        }
      
        /// <summary>
        /// Each call sets all four group positions, so a later call with the other flag fully
        /// switches the layout.
        /// </summary>
        protected void SetObjPos(bool isWin)
        {
            if (isWin)
            {
                btnParent.transform.localPosition = winBtnPos;
                historyObj.transform.localPosition = winHistoryPos;
                rewardObj.transform.localPosition = winRewardPos;
                currentObj.transform.localPosition = winCurrentPos;
            }
            else
            {
                btnParent.transform.localPosition = loseBtnPos;
                historyObj.transform.localPosition = loseHistoryPos;
                rewardObj.transform.localPosition = loseRewardPos;
                currentObj.transform.localPosition = loseCurrentPos;
            }
        }

        /// <summary>
        /// Counts the reward label up to num, one step per frame, in about 50 steps. The step is
        /// num/50 + 1, raised by one when it is a multiple of 5 (which covers multiples of 10), so
        /// it never ends in 0 or 5. For num 120 the step is 3, showing +0, +3 … +120 over 41
        /// frames. For num 200 the step 5 becomes 6, reaching 204 at i = 34, which is clamped to
        /// +200.
        /// </summary>
        IEnumerator coinAdd(int num)
        {
            int frameNum = 50;
            int increaseNum = num / frameNum + 1;

            if (increaseNum == 0 || increaseNum % 10 == 0 || increaseNum % 5 == 0)
            {
                ++increaseNum;
            }

            int textNum = 0;
            // The loop ends once the label has shown num. For num 0 or below the condition fails
            // at once and the label keeps its previous text.
            for (int i = 0; textNum < num; i++)
            {
                textNum = i * increaseNum;
                if (textNum > num)
                    textNum = num;
                battleRewardNum_.text = string.Format("+{0}", textNum);
                // Yielding a plain value makes Unity resume the coroutine on the next frame.
                yield return 1;
            }
        }
    }
}
