/*
 * Drives the dark cave ranking panel. The constructor looks up its widgets by name, and Init
 * refreshes the localized headings and fills the player's name, level and best floor from
 * PlayerInfo, HeroManager and DarkCaveManager. Init also defers the rank request to the root's
 * "NextFrame" event. SendGetRankList asks for the first 50 entries, and the reply goes to
 * SetRankList, which stores the ranks array and gives the endless list a count and OnInitItem to
 * bind rows by index. Rows call back into LoadArenaRankMenu to open the detail menu.
 */
using UnityEngine;
using Base;




namespace Base
{
    public class DarkCaveRankController
    {
        /// <summary>
        /// Prefab name that Create loads through AssetBundleLoad.
        /// </summary>
        const string GUI_PATH = "DarkCaveRankPanel";

        LSharpBehavior mBehavior;
        UIComponent mRoot;

        BJLanguageTextPair arenaRankTitle;
        BJLanguageTextPair arenaRankRanknow;
        BJLanguageTextPair arenaRankRanktop;

        UILabel heroName;
        UILabel heroLevel;
        UILabel heroRank;
        UILabel heroTopRank;

        UIEndlessList endlessList;
        UIGrid rankGrid;

        /// <summary>
        /// Row template that the endless list clones for each visible row; hidden once data
        /// arrives.
        /// </summary>
        GameObject mPreRankItemObj;

        public GameObject mHeroInfoDetail;
        public GameObject mHeroInfoDetailMenu;
        /// <summary>
        /// Detail menu, hidden in Init and shown by LoadArenaRankMenu.
        /// </summary>
        GameObject arenaRankMenu_;
        /// <summary>
        /// Keeps the "ranks" array so OnInitItem can index it after the reply has been handled.
        /// </summary>
        JsonValue rankList_;

        //================================
        // 构造函数
        //================================
        public DarkCaveRankController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            arenaRankTitle = mBehavior.GetTextPair("darkCave_standardtitle_label");
            arenaRankTitle.key = ArenaLanguageString.GetInstance().arena_rank_title;

            arenaRankRanknow = mBehavior.GetTextPair("darkCave_inforank_label");
            arenaRankRanknow.key = ArenaLanguageString.GetInstance().arena_rank_ranknow;

            arenaRankRanktop = mBehavior.GetTextPair("darkCave_infotoprank_label");
            // The record heading uses a dark cave key, while the title and current-rank headings
            // reuse arena strings.
            arenaRankRanktop.key = DarkCaveLanguageKey.dark_cave_pass_record_label.ToString();

            heroName = mBehavior.GetLabel("darkCave_infoname_label");
            heroLevel = mBehavior.GetLabel("darkCave_infolevelvalue_label");
            heroRank = mBehavior.GetLabel("darkCave_inforankvalue_label");
            heroTopRank = mBehavior.GetLabel("darkCave_infotoprankvalue_label");
            endlessList = mBehavior.GetCtrl("darkCave_content_endlessview").GetComponent<UIEndlessList>();
            rankGrid = mBehavior.GetGrid("darkCave_rankcontent_grid");

            mPreRankItemObj = mBehavior.GetCtrl("darkCave_rankitem_go");

            arenaRankMenu_ = mBehavior.GetCtrl("darkCaveRankMenu");
            Init();
        }

        //================================
        // 创建排行榜控制器
        //================================
        public static DarkCaveRankController Create()
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            DarkCaveRankController ctrl = BaseBehavior.GetControllerObj<DarkCaveRankController>(obj);
            ctrl.Init();
            return ctrl;
        }

        void Init()
        {
            LanguageTextPairInit();
            InitHeroRankInfo();
            // The request waits until the root raises "NextFrame"; the listener is keyed by this
            // behaviour's instance id.
            mRoot.AddEventListener("NextFrame", NextFrame, mBehavior.GetInstanceID().ToString());
            arenaRankMenu_.gameObject.SetActive(false);
        }        
        
        void NextFrame(GameObject go)
        {
            SendGetRankList();
        }

        void LanguageTextPairInit()
        {
            arenaRankTitle.Refresh();
            arenaRankRanknow.Refresh();
            arenaRankRanktop.Refresh();
        }

        void InitHeroRankInfo()
        {
            heroName.text = PlayerInfo.GetInstance().GetName();
            heroLevel.text = HeroManager.GetInstance().GetLevel().ToString();
            // Shows -1 if the server has not yet sent "maxCaveId" to the manager.
            heroTopRank.text = DarkCaveManager.GetInstance().GetMyRecordNum().ToString();
        }

        void SetRankList(JsonValue json)
        {
            mPreRankItemObj.SetActive(false);
            rankList_ = json.Get("ranks");
            int dataCount = rankList_.GetLength();
            // The player's own rank comes from the "rank" field of the same reply, outside the
            // list.
            int selfRank = json.Get("rank").GetInt();
            heroRank.text = selfRank.ToString();

            // rankList_ is set just above, before the list starts calling OnInitItem, which reads
            // it.
            endlessList.Init(OnInitItem, dataCount, mPreRankItemObj);
        }

        public void LoadArenaRankMenu(JsonValue json, GameObject parentObj)
        {
            ArenaRankMenu rankCtrl = BaseBehavior.GetControllerObj<ArenaRankMenu>(arenaRankMenu_);
            // Opens the arena-type info menu for the clicked row's "gpId", anchored to the
            // parentObj the row passes in.
            rankCtrl.Init(json.Get("gpId").GetString(), InfoType.info_arena, parentObj);
            arenaRankMenu_.SetActive(true);
        }

        public void SendGetRankList()
        {
            SocketNetCommand net = new SocketNetCommand(mBehavior, NetProtocol.DARK_CAVE_LOAD_RANK, SetRankList);
            net.AddField("start", 0);
            // Always requests the fixed window from 0 with 50 entries.
            net.AddField("num", 50);
            SocketManager.GetInstance().Send(net);
        }

        void OnInitItem(GameObject go, int realIndex)
        {
            DarkCaveRankItem rankItemCtrl = BaseBehavior.GetControllerObj<DarkCaveRankItem>(go);
            // realIndex picks the JSON entry and is also passed to the row, which displays it as
            // rank realIndex + 1.
            rankItemCtrl.Init(rankList_.Get(realIndex), this, realIndex);
        }
    }
}
