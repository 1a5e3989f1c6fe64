/*
 * Runs the stage-list panel for one nightmare story type. It shows a row per stage, the chosen
 * stage's drop rewards, a remaining-count display with a buy button, and Team and Challenge
 * buttons gated on the chosen stage being open. Create calls Init to store the type, and InitData
 * loads the stages only after the open animation finishes. InitLevelInfo builds or reuses rows and
 * picks a stage. Each row click goes to RefreshReward, which records the stage as mCurConfig and
 * in NightmareManager. Listeners added in the constructor are removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class NightmareLevelCtrl
    {
        private const string GUI_PATH = "NightmareLevelPanel";
        private const string BOSS_SPRITE_FORMAT = "stg_{0}";
        private LSharpBehavior mBehavior_;
        private UIComponent mRoot;
        private GameObject exitBtn_;
        private UILabel titleLabel;
        private UIGrid levelGridObj;
        private GameObject levelItemObj;
        private UILabel rewardTitleLabel;
        private UIGrid rewardGridObj;
        private GameObject rewardItemObj;
        private GameObject moleParent;
        private UISprite bossSprite;
        private GameObject teamBtnObj;
        private UILabel teamBtnLabel;
        private GameObject chanllengeBtnObj;
        private UILabel chanllengeBtnLabel;
        private UILabel comsumeNumLabel;
        private UILabel mRemainCount;
        private GameObject mAddRemainBtn;

        private UISprite mPanelTitleObj;

        /// <summary>
        /// Stage currently chosen. RefreshReward sets it, and the Team and Challenge buttons act on
        /// it.
        /// </summary>
        private NightmareConfig mCurConfig;

        private int mType;
        /// <summary>
        /// Stages of mType from NightmareManager; filled in InitData.
        /// </summary>
        private Dictionary<int, NightmareConfig> mDic = new Dictionary<int, NightmareConfig>();
        /// <summary>
        /// Stage to select on load. It starts as the Create argument, but InitLevelInfo overwrites
        /// it whenever some row is open.
        /// </summary>
        private NightmareConfig mFirstConfig;
        /// <summary>
        /// Row controllers keyed by story id. Rows are never destroyed, only hidden and reused.
        /// </summary>
        private Dictionary<int, NightmareLevelItemCtrl> mLevelItemDic = new Dictionary<int, NightmareLevelItemCtrl>();
        /// <summary>
        /// Reward cells created so far; they are named by position and reused across refreshes.
        /// </summary>
        private List<GameObject> rewardObjs = new List<GameObject>();

        public NightmareLevelCtrl(LSharpBehavior behavior)
        {
            mBehavior_ = behavior;
            mRoot = mBehavior_.GetComponent<UIComponent>();
            exitBtn_ = mBehavior_.GetCtrl("exit_btn");
            titleLabel = mBehavior_.GetLabel("nightmare_level_title_label");

            levelGridObj = mBehavior_.GetGrid("level_grid");
            levelItemObj = mBehavior_.GetCtrl("level_item_obj");

            rewardTitleLabel = mBehavior_.GetLabel("reward_title_label");
            rewardGridObj = mBehavior_.GetGrid("reward_table");
            rewardItemObj = mBehavior_.GetCtrl("reward_item");
            moleParent = mBehavior_.GetCtrl("mole_obj");

            bossSprite = mBehavior_.GetSprite("boss_sprite");

            teamBtnObj = mBehavior_.GetCtrl("team_btn");
            teamBtnLabel = mBehavior_.GetLabel("team_btn_label");

            chanllengeBtnObj = mBehavior_.GetCtrl("chanllenge_btn");
            chanllengeBtnLabel = mBehavior_.GetLabel("chanllenge_btn_label");

            comsumeNumLabel = mBehavior_.GetLabel("battle_consume_num_label");

            mPanelTitleObj = mBehavior_.GetSprite("panel_title_obj");

            mRemainCount = mBehavior_.GetLabel("remain_count_val");
            mAddRemainBtn = mBehavior_.GetCtrl("add_remain_count_btn");
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
            UIEventListener.Get(exitBtn_).onClick = ExitPanel;
            UIEventListener.Get(teamBtnObj).onClick = OnTeam;
            UIEventListener.Get(chanllengeBtnObj).onClick = OnChanllenge;
            UIEventListener.Get(mAddRemainBtn).onClick = OnAddCount;
            EventNotificationCenter.GetInstance().AddListener("refresh_nightmare_level_info", InitLevelInfo);
            EventNotificationCenter.GetInstance().AddListener("refresh_nightnare_count", RefreshCount);
            // InitData runs at the end of the open animation, so mType, set by Init right after
            // construction, is already in place when the stages load.
            mRoot.openAction.onFinish.Add(new EventDelegate(InitData));

            mRoot.AddEventListener("OnResume", OnResume, mBehavior_.gameObject.GetInstanceID().ToString());
        }

        public static NightmareLevelCtrl Create(int type, NightmareConfig firstConfig = null)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NightmareLevelCtrl c = go.GetControllerObj<NightmareLevelCtrl>();
            c.Init(type, firstConfig);
            return c;
        }

        private void RefreshCount()
        {
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
        }

        private void OnResume(GameObject go)
        {
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
        }

        private void OnAddCount(GameObject go)
        {
            string text = LanguageManager.GetInstance().GetText("nightmare_buy_count_tip");
            int cost = NightmareManager.GetInstance().GetBuyMoney();
            // The price is checked against the held amount of item 1002 before the cost dialog
            // opens, so Buy is reached only when the player can afford it at that moment.
            if (cost > KnapsackManager.GetInstance().GetItemNum(1002))
            {
                WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(1002, true), true);
                return;
            }
            CostDialogController.Create(text, cost, Buy, 1002).SetAutoClose(true);
        }

        void Buy(GameObject go)
        {
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_BUY_COUNT, OnBuySuccess, OnBuyFail);
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// The counters are increased locally rather than read from the reply; the label then shows
        /// the new remaining value.
        /// </summary>
        private void OnBuySuccess(JsonValue json)
        {
            NightmareManager.GetInstance().RewardRemainCount++;
            NightmareManager.GetInstance().BuyRewardCount++;
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
        }
        private void OnBuyFail(JsonValue json)
        {
            if (json.Get("sc").GetInt() == 8946)   //vip次数已用完          
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("nightmare_buy_count_vip_tip"), true);
            }
        }

        /// <summary>
        /// Removes the two listeners the constructor added; the event names here must match those
        /// strings exactly.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("refresh_nightmare_level_info", InitLevelInfo);
            EventNotificationCenter.GetInstance().RemoveListener("refresh_nightnare_count", RefreshCount);
        }


        private void Init(int type, NightmareConfig firstConfig = null)
        {
            mType = type;
            mFirstConfig = firstConfig;
        }

        //放置到openAction.onFinish后
        private void InitData()
        {
            rewardTitleLabel.text = LanguageManager.GetInstance().GetText("item_maby_drop_texp");
            teamBtnLabel.text = LanguageManager.GetInstance().GetText("team_btn_label");
            chanllengeBtnLabel.text = LanguageManager.GetInstance().GetText("hero_promote_panel_challengeBtn");

            titleLabel.text = LanguageManager.GetInstance().GetText(string.Format("nightmare_story_name_{0}", mType));
            mDic = NightmareManager.GetInstance().GetDicByType(mType);

            bossSprite.spriteName = string.Format(BOSS_SPRITE_FORMAT, mType);

            InitLevelInfo();
        }

        /// <summary>
        /// Also the handler for refresh_nightmare_level_info, so it must cope with running again.
        /// All rows are hidden first. Then each stage's row is found by its story-id name and
        /// re-initialised, or created and recorded.
        /// </summary>
        private void InitLevelInfo()
        {
            // The template is enabled while cloning so new rows start active, and it is hidden
            // again after the loop.
            levelItemObj.gameObject.SetActive(true);
            foreach (var c in mLevelItemDic.Values)
            {
                c.GetBehavior().SetActive(false);
            }

            foreach (var v in mDic)
            {
                Transform tf = levelGridObj.transform.Find(v.Value.GetStoryId().ToString());
                NightmareLevelItemCtrl c = null;

                if (tf)
                {
                    tf.gameObject.SetActive(true);
                    c = tf.gameObject.GetControllerObj<NightmareLevelItemCtrl>();
                    c.Init(v.Value, RefreshReward);
                }
                else
                {
                    c = NightmareLevelItemCtrl.Create(levelItemObj, levelGridObj.gameObject, v.Value, RefreshReward);
                    mLevelItemDic[v.Value.GetStoryId()] = c;
                }

                // mFirstConfig ends as the last open stage the loop visits, so the panel opens on
                // that stage. If no row is open, it keeps its previous value.
                if (mLevelItemDic[v.Value.GetStoryId()].GetIsOpen())//开启
                {
                    mFirstConfig = v.Value;
                }

            }
            levelItemObj.gameObject.SetActive(false);

            levelGridObj.Reposition();
            // On a refresh where the chosen stage is unchanged, RefreshReward returns at once, so
            // the rewards and highlight stay as they were.
            RefreshReward(mFirstConfig);
        }

        private void ResetSelect()
        {
            foreach (var v in mLevelItemDic)
            {
                v.Value.SetIconState(false);
            }
        }

        /// <summary>
        /// Moves the highlight to the chosen row, publishes the stage to NightmareManager, then
        /// fills the reward cells by position.
        /// </summary>
        public void RefreshReward(NightmareConfig config)
        {
            //再次单击同一item不刷新
            if (config == null || (mCurConfig != null && mCurConfig.GetStoryId() == config.GetStoryId())) return;
            mCurConfig = config;
            ResetSelect();
            mLevelItemDic[mCurConfig.GetStoryId()].SetIconState(true);
            NightmareManager.GetInstance().SetCurNightmareConfig(mCurConfig);

            // Cells are hidden first and reactivated by index. Example: a previous list of 5 drops
            // followed by one of 3 reuses cells 0 to 2 and leaves cells 3 and 4 hidden.
            foreach (var v in rewardObjs)
            {
                v.gameObject.SetActive(false);
            }

            rewardItemObj.SetActive(true);
            int index = 0;
            foreach (var v in config.GetShowDropInfo())
            {
                Transform tf = rewardGridObj.transform.Find(index.ToString());
                if (tf)
                {
                    tf.gameObject.SetActive(true);
                    KnapsackItemController c = tf.gameObject.GetControllerObj<KnapsackItemController>();
                    c.Refresh(v, false, false);
                }
                else
                {
                    GameObject go = KnapsackItemController.Create(rewardItemObj, rewardGridObj.gameObject, v, false, false);
                    go.name = index.ToString();
                    rewardObjs.Add(go);
                }
                index++;
            }
            rewardItemObj.SetActive(false);
            rewardGridObj.Reposition();
        }

        /// <summary>
        /// A stage is playable only if its id is not beyond the type's current story id and the
        /// hero meets its open level; NightmareLevelItemCtrl.Init uses the same test to unlock a
        /// row. Example: with current id 3002 and hero level 40, stage 3003 is rejected, and so is
        /// 3002 if it needs level 45.
        /// </summary>
        private void OnTeam(GameObject obj)
        {
            //1、未打副本          
            if (mCurConfig == null || mCurConfig.GetStoryId() > NightmareManager.GetInstance().GetCurStoryIdByType(mCurConfig.GetStoryType())
                || mCurConfig.GetOpenLevel() > HeroManager.GetInstance().GetLevel())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("heroStory_difficulity_no_clear"), true);
                return;
            }
            NightmareTeamListCtrl.Create(mCurConfig);
        }


        /// <summary>
        /// Same gate as OnTeam; stages that pass go to NightmareSingleEmbattlaUICtrl.
        /// </summary>
        private void OnChanllenge(GameObject obj)
        {
            //1、未打副本          
            if (mCurConfig == null || mCurConfig.GetStoryId() > NightmareManager.GetInstance().GetCurStoryIdByType(mCurConfig.GetStoryType())
                || mCurConfig.GetOpenLevel() > HeroManager.GetInstance().GetLevel())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("heroStory_difficulity_no_clear"), true);
                return;
            }

            NightmareSingleEmbattlaUICtrl.Create(mCurConfig);
        }

        public void ExitPanel(GameObject obj)
        {
            mRoot.End();
        }
    }
}
