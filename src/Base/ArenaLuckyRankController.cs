/*
 * Runs the lucky hero rank panel. Create loads the panel prefab and binds this controller. The
 * constructor finds the widgets and fills the fixed titles. After the open animation ends, it
 * builds one row per index, with the previous day's entry on the left and today's on the right,
 * both from ArenaManager. Those lists are filled by the arena info reply, so it has to arrive
 * before the panel opens.
 */
using UnityEngine;
namespace Base
{
	public class ArenaLuckyRankController
	{
		private const string GUI_PATH = "ArenaLuckyRankPanel";
       
        private LSharpBehavior mBehavior;
        private BJLanguageTextPair bigTitle;
        private BJLanguageTextPair lastRankTitle;
        private BJLanguageTextPair personTitle;
        private UILabel leftRewardTitle;  
        private BJLanguageTextPair todayRankTitle;
        private UILabel rightRewardTitle;
        private GameObject preItem;
        private UIGrid grid;
        private UILabel bottomTip;

        public ArenaLuckyRankController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            bigTitle = mBehavior.GetTextPair("arena_lucky_rank_title");
            lastRankTitle = mBehavior.GetTextPair("last_lucky_rank_title");
            personTitle = mBehavior.GetTextPair("lucky_rank_person_title");
            leftRewardTitle = mBehavior.GetLabel("leftRewardTitle");
            todayRankTitle = mBehavior.GetTextPair("current_lucky_rank_title");
            rightRewardTitle = mBehavior.GetLabel("rightRewardTitle");
            preItem = mBehavior.GetCtrl("preItem");
            grid = mBehavior.GetGrid("itemGrid");
            bottomTip = mBehavior.GetLabel("bottomTip");

            BaseUIInit();
            // Rows are built through OpenAniFinish after the open animation, not in the
            // constructor.
            mBehavior.GetComponent<UIComponent>().openAction.onFinish.Add(new EventDelegate(OpenAniFinish));
        }

        public static ArenaLuckyRankController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            ArenaLuckyRankController ctrl = BaseBehavior.GetControllerObj<ArenaLuckyRankController>(go);
            return ctrl;
        }

        private void OpenAniFinish()
        {
            Init();
        }

        public void Init()
        {
            CreateItem();
        }

        /// <summary>
        /// Initializes a row for index realIndex; with no previous-day data the left entry is
        /// passed as null, so that side shows the empty text.
        /// </summary>
        private void OnInitItem(GameObject go, int realIndex)
        {
            ArenaLuckyRankItemController ctrl = BaseBehavior.GetControllerObj<ArenaLuckyRankItemController>(go);
            if (ArenaManager.GetInstance().CheckLuckyIsHasLastDay())
            {
                ctrl.Init(ArenaManager.GetInstance().GetLuckyInfoByTypeAndIndex(realIndex, false), ArenaManager.GetInstance().GetLuckyInfoByTypeAndIndex(realIndex, true));
            }
            else
            {
                ctrl.Init(null, ArenaManager.GetInstance().GetLuckyInfoByTypeAndIndex(realIndex, true));
            }
        }

        private void CreateItem()
        {
            // Row count is the longer list: 3 previous-day and 5 today entries give 5 rows, and
            // rows 3 and 4 get a null left entry.
            int totalCount = ArenaManager.GetInstance().GetLuckyScrollerTotalCount();
            // The template is switched on so clones start active, because Instantiate copies the
            // active state, and it is switched off again afterwards so it does not appear as a
            // row.
            NGUITools.SetActive(preItem, true);
            for (int i = 0; i < totalCount; i++)
            {
                ArenaLuckyRankItemController ctrl = ArenaLuckyRankItemController.Create(preItem, grid.gameObject);
                ArenaLuckyInfo rightInfo = ArenaManager.GetInstance().GetLuckyInfoByTypeAndIndex(i, true);
                ArenaLuckyInfo leftInfo = ArenaManager.GetInstance().GetLuckyInfoByTypeAndIndex(i, false);
                ctrl.Init(leftInfo, rightInfo);
            }
            NGUITools.SetActive(preItem, false);
            // Lays out the newly added children in the grid.
            grid.Reposition();
        }

        private void BaseUIInit()
        {
            bigTitle.Refresh();
            lastRankTitle.Refresh();
            personTitle.Refresh();
            leftRewardTitle.text = LanguageManager.GetInstance().GetText("luck_rank_reward_title");
            todayRankTitle.Refresh();
            rightRewardTitle.text = LanguageManager.GetInstance().GetText("luck_rank_reward_title");
            // The tip format string receives the constant 22 as its only argument.
            bottomTip.text = string.Format(LanguageManager.GetInstance().GetText("luck_rank_bottom_tip"), 22);
        }

    }
}
