/*
 * Shows the shadow island leaderboard panel. The constructor binds the panel controls and
 * immediately requests the top 50 entries. The response fills the localized titles, the player's
 * rank and score, the player's rewards chosen by rank bracket from the reward config, and one row
 * for each ranked player. Both the exit button and the background close the panel.
 */
using UnityEngine;

namespace Base
{
    //暗影岛排行榜
    public class ShadowIslandRankController
    {
        private const string PANEL_NAME = "ShadowIslandRankPanel";

        private const string SHADOWISLAND_REWARD_FILE_NAME = "GameConfigShadowIslandReward";

        private const short SHADOW_ISLAND_RANK_CODE = 28408;//排行榜协议号

        private LSharpBehavior mBehavior;
        private UILabel mMyRankValLab;//我的排名数值
        private UILabel mMyScoreValLab;//我的积分数值

        private GameObject mMyRewardParent;//奖励父节点
        private GameObject mMyRewardItem;//奖励模板

        private GameObject mRankParent;//排行榜父节点
        private GameObject mRankItem;//排行榜子节点

        private GameObject mExitBtn;//退出按钮
        private GameObject mExitBg;//退出背景

        private UILabel mRankPanelTitle;
        private UILabel mMyRankTitle;
        private UILabel mMyScoreTitle;
        private UILabel mMyAwardTitle;
        private UILabel mRankScoreTitle;

        public ShadowIslandRankController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModol();
            // The request is sent from the constructor, so the panel fills only when the response
            // arrives; until then its labels keep the prefab text.
            SocketNetCommand mNetCmd = new SocketNetCommand(SHADOW_ISLAND_RANK_CODE, GetRankSuccess);
            mNetCmd.AddField("num", 50);
            SocketManager.GetInstance().Send(mNetCmd);

            
        }
        public static ShadowIslandRankController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            return BaseBehavior.GetControllerObj<ShadowIslandRankController>(go);
        }
        /// <summary>
        /// 初始化模型
        /// </summary>
        void InitModol()
        {
            mMyRankValLab = mBehavior.GetLabel("myRank_val_lab");
            mMyScoreValLab = mBehavior.GetLabel("myScore_val_lab");

            mMyRewardParent = mBehavior.GetCtrl("myAwardGoods_parent");
            mMyRewardItem = mBehavior.GetCtrl("reward_item_mount_obj");

            mRankParent = mBehavior.GetCtrl("message_parent");
            mRankItem = mBehavior.GetCtrl("message_item");

            mExitBtn = mBehavior.GetCtrl("exit_btn");
            mExitBg = mBehavior.GetCtrl("exit_bg");

            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mExitBg).onClick = OnExit;

            mRankPanelTitle = mBehavior.GetLabel("rank_title_lab");
            mMyRankTitle = mBehavior.GetLabel("myRank_lab");
            mMyScoreTitle = mBehavior.GetLabel("myScore_lab");
            mMyAwardTitle = mBehavior.GetLabel("myAward_title_lab");
            mRankScoreTitle = mBehavior.GetLabel("message_item_score_lab");
        }
        /// <summary>
        /// 获取排名信息
        /// </summary>
        /// <param name="json"></param>
        private void GetRankSuccess(JsonValue json)
        {
            Init(json);
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="json"></param>
        private void Init(JsonValue json)
        {
            mRankPanelTitle.text = LanguageManager.GetInstance().GetText("shadow_rank_panel_title");
            mMyRankTitle.text = LanguageManager.GetInstance().GetText("shadow_rank_my_rank_title");
            mMyScoreTitle.text = LanguageManager.GetInstance().GetText("shadow_rank_my_score_title");
            mMyAwardTitle.text = LanguageManager.GetInstance().GetText("shadow_rank_my_award_title");
            mRankScoreTitle.text = LanguageManager.GetInstance().GetText("shadow_rank_oppent_score_title");
            int rank = json.Get("rank").GetInt();
            // Ranks above 9999 show as 9999+: a rank of 12000 displays 9999+, while the reward
            // lookup still uses 12000.
            if (rank > 9999)
            {
                mMyRankValLab.text = "9999+";
            }
            else {
                mMyRankValLab.text = rank.ToString();
            }
            mMyScoreValLab.text = json.Get("score").GetString();

            int myRankForRewardInfo = json.Get("rank").GetInt();

            ShowMyAwards(myRankForRewardInfo);

            JsonValue json2 = json.Get("ranks");
            ShowRankMessage(json2);
        }
        /// <summary>
        /// 显示我的奖励
        /// </summary>
        /// <param name="Rank"></param>
        void ShowMyAwards(int Rank)
        {
            GameObject b = null;
            JsonValue jv = null;
            // Each config entry has an inclusive rank range, and the first entry that contains the
            // rank wins. With ranges 1-10 and 11-50, a rank of 10 picks the first entry.
            JsonValue jvdata = BJUtility.LoadJsonConfig(SHADOWISLAND_REWARD_FILE_NAME).Get("root");
            for (int i = 0; i < jvdata.GetLength(); i++)
            {
                JsonValue k = jvdata.Get(i);
                int rankStart = k.Get("rankStart").GetInt();
                int rankEnd = k.Get("rankEnd").GetInt();
                if (rankStart <= Rank && rankEnd >= Rank)
                {
                    // rewardInfo is stored as a JSON string and is parsed into an array here.
                    jv = JsonUtility.ToObjectFromJS(k.Get("rewardInfo").GetString());
                    break;
                }
            }
            if (jv == null)
            {
                // When no bracket matches, the template is hidden and no rewards are shown.
                mMyRewardItem.SetActive(false);
                return;
            }
            for (int j = 0; j < jv.GetLength(); j++)
            {
                JsonValue p = jv.Get(j);
                // Clones are made while the template is still active, so they stay visible after
                // it is hidden.
                GameObject go = NGUITools.AddChild(mMyRewardParent, mMyRewardItem);
                go.GetComponent<KnapsackIconView>().Refresh(p.Get("type").GetInt(), false);
                go.GetComponentInChildren<UILabel>().text = p.Get("num").GetString();
                // Type 1001 is the value the reward panel stores as coinType; that icon gets a
                // manual shift below.
                if (p.Get("type").GetInt() == 1001)
                {
                    b = go;
                }
            }
            mMyRewardItem.SetActive(false);
            mMyRewardParent.GetComponent<UIGrid>().Reposition();
            // Disabling the grid after one reposition keeps it from moving the shifted icon back.
            mMyRewardParent.GetComponent<UIGrid>().enabled = false;
            if (b != null)
            {
                // Moves that one icon 20 units to the left of its grid slot.
                b.transform.localPosition = new Vector3(b.transform.localPosition.x - 20f, b.transform.localPosition.y, b.transform.localPosition.z);
            }
            
        }
        private void ShowRankMessage(JsonValue json)
        {
            for (int i = 0; i < json.GetLength(); i++)
            {
                // Each row controller is built from one ranks entry, and the returned reference is
                // not kept.
                ShadowIsLandRankItemController controller = ShadowIsLandRankItemController.Create(mRankParent, mRankItem, json.Get(i));
            }
            // The template is hidden after cloning so that it does not show as an extra row.
            mRankItem.SetActive(false);
            mRankParent.GetComponent<UIGrid>().Reposition();
        }
        private void OnExit(GameObject go)
        {
            mBehavior.GetComponent<UIComponent>().End();
        }
    }
}
