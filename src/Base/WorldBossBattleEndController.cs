/*
 * Creates and fills the panel shown at the end of a world boss battle. Create instantiates the
 * panel prefab under the UI anchor, takes this controller from it and calls Init. Init caches the
 * labels and sprites, sets the fixed texts, wires the back button and finally calls RefreshUI with
 * the battle's extended data. RefreshUI writes the damage and rank. When reward data is present,
 * it builds item icons for the first two reward entries and, when present, a third. The back
 * button leaves the battle and ends the root component.
 */
using UnityEngine;

namespace Base
{
    public class WorldBossBattleEndController
    {
        private LSharpBehavior mBehaviour;
        private UIComponent mRoot;

        protected WorldBossBattleSceneHandler mHandler;

        /// <summary>
        /// Prefab name passed to CreateGameObject in Create.
        /// </summary>
        protected const string PVPBATTLEEND_PATH = "WorldBossBattleEndPanel";
        protected GameObject mGameObject;

        /// <summary>
        /// Control name of the back button that is wired to OnArena.
        /// </summary>
        protected const string PVP_ARENA_BTN = "pvp_back_to_arena_btn";

        /// <summary>
        /// Keys of the text pairs for the best and current rank captions, refreshed once in Init.
        /// </summary>
        protected const string PVP_END_HIS_TEXT = "arena_rank_ranktop";
        protected const string PVP_BATTLE_END_CUR_TEXT = "arena_rank_ranknow";
        protected BJLanguageTextPair curText_;
        protected BJLanguageTextPair hisText_;

        private UILabel mLeftNameLabel;
        private UILabel mLeftLevelLabel;
        private UISprite mLeftHeadIcon;
        private UILabel mBattleEndHistoryMaxValue;
        private UILabel mBattleEndCurrentValue;
        private UILabel mBattleEndCurrentUpValue;
        private GameObject mBattleEndCurrentUpSprite;
        private UISprite mRightHeadIcon;
        private UILabel mRightNameLabel;
        private UILabel mBattleUiReward;
        private UILabel mArenaRankDamageNow;
        private UILabel mbattleEndDamageValue;

        private UISprite mCoinIcon;
        private UILabel mPvpBattleCoinNumLabel;

        private UISprite mPvpPointIcon;
        private UILabel mPvpBattlePointNumLabel;

        private UISprite mPvpPointHuoDong;
        private UILabel mPvpBattleHuoDongNumLabel;

        /// <summary>
        /// Icon views created by RefreshUI for reward entries 0, 1 and 2; they stay null when no
        /// reward data is present, and mIconView2 also stays null when fewer than three entries
        /// exist.
        /// </summary>
        public KnapsackIconView mIconView;
        public KnapsackIconView mIconView1;
        public KnapsackIconView mIconView2;

        /// <summary>
        /// Only stores the behaviour; all control lookups happen later in Init, so a controller is
        /// usable only after Init has run, as Create arranges.
        /// </summary>
        public WorldBossBattleEndController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
        }

        /// <summary>
        /// 创建pvp BattleEnd界面
        /// </summary>
        /// <param name="handler">战斗结果Handler</param>
        /// <returns>pvp evaluation界面对象</returns>
        public static WorldBossBattleEndController Create(WorldBossBattleSceneHandler handler)
        {
            GameObject battleEnd = AssetBundleLoad.Instance.CreateGameObject(PVPBATTLEEND_PATH);
            NGUIUtility.SetParent(battleEnd, UIManager.GetInstance().GetUIAnchor());
            // The controller comes from the instantiated panel, so its behaviour's controls are
            // the ones looked up by the Init call that follows.
            WorldBossBattleEndController controller = BaseBehavior.GetControllerObj<WorldBossBattleEndController>(battleEnd);
            controller.Init(battleEnd, handler);
            return controller;
        }
        protected void Init(GameObject obj, WorldBossBattleSceneHandler handler)
        {
            mGameObject = obj;
            mHandler = handler;
            mRoot = mBehaviour.GetComponent<UIComponent>();
            GameObject btnBack = mBehaviour.GetCtrl(PVP_ARENA_BTN);
            mLeftNameLabel = mBehaviour.GetLabel("left_name_label");
            mLeftLevelLabel = mBehaviour.GetLabel("left_level_label");
            mLeftHeadIcon = mBehaviour.GetSprite("left_head_icon");

            mRightHeadIcon = mBehaviour.GetSprite("right_head_icon");
            mRightNameLabel = mBehaviour.GetLabel("right_name_label");

            mBattleUiReward = mBehaviour.GetLabel("battle_ui_reward");

            mBattleEndHistoryMaxValue = mBehaviour.GetLabel("battle_end_history_max_value");
            mBattleEndCurrentValue = mBehaviour.GetLabel("battle_end_current_value");
            mBattleEndCurrentUpValue = mBehaviour.GetLabel("battle_end_current_up_value");
            mBattleEndCurrentUpSprite = mBehaviour.GetCtrl("battle_end_current_up_sprite");

            // Each text pair is refreshed immediately so that its caption shows as soon as the
            // panel appears.
            curText_ = mBehaviour.GetTextPair(PVP_BATTLE_END_CUR_TEXT);
            curText_.Refresh();
            hisText_ = mBehaviour.GetTextPair(PVP_END_HIS_TEXT);
            hisText_.Refresh();

            mBattleUiReward.text = LanguageManager.GetInstance().GetText("pillage_award_title_text");

            mArenaRankDamageNow = mBehaviour.GetLabel("arena_rank_damagenow");
            mArenaRankDamageNow.text = LanguageManager.GetInstance().GetText("boss_rank_panel_boss_demage_label");

            mCoinIcon = mBehaviour.GetSprite("coin_icon");
            mPvpBattleCoinNumLabel = mBehaviour.GetLabel("pvp_battle_coin_num_label");

            mPvpPointIcon = mBehaviour.GetSprite("pvp_point_icon");
            mPvpBattlePointNumLabel = mBehaviour.GetLabel("pvp_battle_point_num_label");

            mPvpPointHuoDong = mBehaviour.GetSprite("pvp_point_huodong");
            mPvpBattleHuoDongNumLabel = mBehaviour.GetLabel("pvp_battle_huodong_num_label");

            mbattleEndDamageValue = mBehaviour.GetLabel("battle_end_damage_value");
            UIEventListener.Get(btnBack).onClick = OnArena;
            // Runs last because RefreshUI writes into the labels and sprites cached above.
            RefreshUI(TBBattleContext.GetInstance().GetBattleExtendData());

        }
        public void OnArena(GameObject o)
        {
            // Breaks off the battle first, then ends the panel's root component.
            BattleHandleManager.GetInstance().OnBreakGame();
            mRoot.End();
        }

        protected void RefreshUI(JsonValue json)
        {

            mbattleEndDamageValue.text = json.Get("damage").ToString();

            mBattleEndCurrentValue.text = json.Get("rank").GetString();
            // The rank-up sprite and value are always hidden on this panel.
            mBattleEndCurrentUpSprite.gameObject.SetActive(false);
            mBattleEndCurrentUpValue.gameObject.SetActive(false);
            // Without reward data no icons are created and the reward labels keep their prefab
            // text. With reward data, entries 0 and 1 are read unconditionally.
            if (!json.Get("rewardJsonMessage").IsNull())
            {
                // The icon is built on the coin slot's object from the entry's type, and its count
                // goes into the matching label.
                mIconView = KnapsackManager.GetInstance().CreateIconBgView(json.Get("rewardJsonMessage").Get(0).Get("type").GetInt(), mCoinIcon.gameObject, false, false);
                // Draws the icon 4 depth levels above its slot sprite, so it renders on top of it;
                // for example, a slot at depth 10 gives an icon at depth 14, sized 63 by 63.
                mIconView.SetDepth(mCoinIcon.GetComponent<UISprite>().depth + 4);
                mIconView.RefreshSize(63, 63);
                mPvpBattleCoinNumLabel.text = json.Get("rewardJsonMessage").Get(0).Get("num").GetString();


                // The second reward entry goes into the point slot in the same way as the first.
                mIconView1 = KnapsackManager.GetInstance().CreateIconBgView(json.Get("rewardJsonMessage").Get(1).Get("type").GetInt(), mPvpPointIcon.gameObject, false, false);
                mIconView1.SetDepth(mPvpPointIcon.GetComponent<UISprite>().depth + 4);
                mIconView1.RefreshSize(63, 63);
                mPvpBattlePointNumLabel.text = json.Get("rewardJsonMessage").Get(1).Get("num").GetString();


                // A third entry is optional. With a length of 3 or more the extra slot and its
                // label are shown and filled from entry 2. With exactly 2 entries both are hidden.
                if (json.Get("rewardJsonMessage").GetLength() > 2)
                {
                    if (json.Get("rewardJsonMessage").Get(2) != null)
                    {
                        mPvpPointHuoDong.gameObject.SetActive(true);
                        mPvpBattleHuoDongNumLabel.gameObject.SetActive(true);

                        mIconView2 = KnapsackManager.GetInstance().CreateIconBgView(json.Get("rewardJsonMessage").Get(2).Get("type").GetInt(), mPvpPointHuoDong.gameObject, false, false);
                        // The depth is taken from the point slot sprite, not from the extra slot
                        // sprite the icon is created on.
                        mIconView2.SetDepth(mPvpPointIcon.GetComponent<UISprite>().depth + 4);
                        mIconView2.RefreshSize(63, 63);
                        mPvpBattleHuoDongNumLabel.text = json.Get("rewardJsonMessage").Get(2).Get("num").GetString();
                    }
                    else
                    {
                        mPvpPointHuoDong.gameObject.SetActive(false);
                        mPvpBattleHuoDongNumLabel.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // Fewer than three entries: the extra slot and its count label are hidden so
                    // that no stale icon or count is shown.
                    mPvpPointHuoDong.gameObject.SetActive(false);
                    mPvpBattleHuoDongNumLabel.gameObject.SetActive(false);
                }


            }



        }

    }
}
