/*
 * Builds the honor battle reward panel. Create loads the panel asset and gets the controller bound
 * to it. The constructor caches the widgets, wires the exit button and the open-animation
 * callback, and fills in the localized titles. When the open animation finishes, Init fills the
 * bet grid from a config table and the rank grid from the reward JSON. LoadRewardJson must
 * therefore be called before the animation ends.
 */
using UnityEngine;

namespace Base
{
	public class BattleOfHonorAwardController
	{
        private const string GUI_PATH = "BattleOfRewardAwardPanel";
        
        private LSharpBehavior mBehavior;
		private UIComponent mRoot;
		private GameObject mExitBtn;
		private UILabel mainTitle;
		private UILabel betTitle;
		private UILabel rankTitle;
        private UILabel worldPvpTypeLab;
        private UILabel betCostLab;
		private UILabel rewardLab;
        private GameObject betGrid;
        private GameObject rankGrid;
        private GameObject prefab;
        private JsonValue rewardJson;
        private string EIDOLON_AWARD_CONFIG_FILE_NAME = "GameConfigWorldPvpBet";
        /// <summary>
        /// The order of these keys is the order of the rank rows; each entry is used both as a key
        /// into rewardJson and as the text passed to SetTypeLab.
        /// </summary>
        private string[] TYPE_STRING = { "qualifier", "into16", "16Into8", "8Into4", "4Into2", "2Into1" };

        public BattleOfHonorAwardController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
			mExitBtn = mBehavior.GetCtrl("exit_btn");
			mainTitle = mBehavior.GetLabel("standardtitle_label");
			betTitle = mBehavior.GetLabel("BetRewardTitle");
			rankTitle = mBehavior.GetLabel("RankRewardTitle");
            worldPvpTypeLab = mBehavior.GetLabel("worldPvpType");
            betCostLab = mBehavior.GetLabel("betCostLab");
            rewardLab = mBehavior.GetLabel("rewardLab");
            betGrid = mBehavior.GetCtrl("Bet_grid");
            rankGrid = mBehavior.GetCtrl("RankGrid");
            prefab = mBehavior.GetCtrl("BetAwardItem");

            UIEventListener.Get(mExitBtn).onClick = OnExit;
            
            // Defers building the reward rows until the panel's open animation has finished, so
            // Init runs once the panel is shown.
            mBehavior.GetComponent<UIComponent>().openAction.onFinish.Add(new EventDelegate(new EventDelegate.Callback(OpenAniFinish)));

            // 控件赋值
			mainTitle.text = LanguageManager.GetInstance().GetText("battle_of_honor_reward_title");
			betTitle.text = LanguageManager.GetInstance().GetText("bet_reward_title");
			rankTitle.text = LanguageManager.GetInstance().GetText("battle_of_honor_rank_title");
            worldPvpTypeLab.text = LanguageManager.GetInstance().GetText("battle_of_honor_type");
            betCostLab.text = LanguageManager.GetInstance().GetText("bet_cost_lab");
            rewardLab.text = LanguageManager.GetInstance().GetText("bet_reward_lab");
        }

        public static BattleOfHonorAwardController Create()
        {
            GameObject rewardPanel = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            BattleOfHonorAwardController rewardCtrl = BaseBehavior.GetControllerObj<BattleOfHonorAwardController>(rewardPanel);
            return rewardCtrl;
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadRewardJson(JsonValue json)
        {
            // Only keeps the reference; Init reads it for each of the six rank rows, so it has to
            // be set before the open animation finishes.
            rewardJson = json;
        }


        public void OpenAniFinish() 
		{
            Init();
		}

        public void Init()
        {
            // 读取表，根据表里的配置决定生成几个奖励预制体
            JsonValue bet = BJUtility.LoadJsonConfig(EIDOLON_AWARD_CONFIG_FILE_NAME).Get("root");
            JsonValue value;
            // Builds one bet item per element of the config's "root" array; an empty array leaves
            // the bet grid empty.
            for (int i = 0;i < bet.GetLength();i ++)
            {
                value = bet.Get(i);
                BattleOfHonorRewardItem.Create(prefab, betGrid, value ,true);
            }
            // Asks the NGUI grid to lay out the new children, which were added without
            // positioning.
            betGrid.GetComponent<UIGrid>().repositionNow = true;

            // Builds one rank row per stage key, in TYPE_STRING order.
            for (int j = 0;j < TYPE_STRING.Length; j ++)
            {
                BattleOfHonorRewardItem item = BattleOfHonorRewardItem.Create(prefab, rankGrid, rewardJson.Get(TYPE_STRING[j]),false);
                item.SetTypeLab(TYPE_STRING[j]);
            }
            rankGrid.GetComponent<UIGrid>().repositionNow = true;
        }
        
		private void OnExit(GameObject go)
		{
            // Closes the panel through the UIComponent that was cached in the constructor.
            mRoot.End();
        }

      
	}
}
