/*
 * Runs the arena ranking panel. Create loads the "ArenaRankPanel" prefab, resolves its controller
 * and calls Init, which localizes the titles, fills the player's own name, level, rank and top
 * rank, and hides the detail menu. On the root component's "NextFrame" event it requests the first
 * 50 ranks from the server. The reply goes to SetRankList, which hands the row count and the row
 * template to a UIEndlessList. The list then calls OnInitItem for each row it shows, binding an
 * ArenaRankItem to the JSON entry at that index. Rows call back into LoadArenaRankMenu to open the
 * detail menu for their player.
 */
using System.Text;
using UnityEngine;

namespace 	Base{
public class ArenaRankController
{
	private const string GUI_PATH = "ArenaRankPanel";
    private LSharpBehavior mBehavior;
    //根节点
    private UIComponent mRoot;

    //render res
    //arenaRank's title
    private BJLanguageTextPair arenaRankTitle;
    //my rank's rank
    private BJLanguageTextPair arenaRankRanknow;
    //my rank's top rank
    private BJLanguageTextPair arenaRankRanktop;

    //hero's name
    private UILabel heroName;
    //hero's level
    private UILabel heroLevel;
    //my rank's rank
    private UILabel heroRank;
    //my rank's top rank
    private UILabel heroTopRank;

    //arena rank's endless list
    private UIEndlessList endlessList;
    //arena rank's grid
    private UIGrid rankGrid;
    //共用的prefab
    private GameObject mPreRankItemObj;
    //hero info detail display
    public GameObject mHeroInfoDetail;
    /// <summary>
    /// Both mUIComponent and mRoot are set to the same UIComponent on the panel's root.
    /// </summary>
    public GameObject mHeroInfoDetailMenu;

    private GameObject arenaRankMenu_;

    /// <summary>
    /// The "ranks" array from the last server reply; OnInitItem indexes into it, so it must be set
    /// before the list is built.
    /// </summary>
    private JsonValue rankList_;
	UIComponent mUIComponent;

    public ArenaRankController(LSharpBehavior behavior)
    {
        mBehavior = behavior;
        mUIComponent = mBehavior.gameObject.GetComponent<UIComponent>();
        mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

        //arenaRank's title
        arenaRankTitle = mBehavior.GetTextPair("arena_standardtitle_label");
        arenaRankTitle.key = ArenaLanguageString.GetInstance().arena_rank_title;
        //my rank's rank
        arenaRankRanknow = mBehavior.GetTextPair("arena_inforank_label");
        arenaRankRanknow.key = ArenaLanguageString.GetInstance().arena_rank_ranknow;
        //my rank's top rank
        arenaRankRanktop = mBehavior.GetTextPair("arena_infotoprank_label");
        arenaRankRanktop.key = ArenaLanguageString.GetInstance().arena_rank_ranktop;

        heroName = mBehavior.GetLabel("arena_infoname_label");
        heroLevel = mBehavior.GetLabel("arena_infolevelvalue_label");
        heroRank = mBehavior.GetLabel("arena_inforankvalue_label");
        heroTopRank = mBehavior.GetLabel("arena_infotoprankvalue_label");

        endlessList = mBehavior.GetCtrl("arena_content_endlessview").GetComponent<UIEndlessList>();
        rankGrid = mBehavior.GetGrid("arena_rankcontent_grid");
        mPreRankItemObj = mBehavior.GetCtrl("arena_rankitem_go");
        mHeroInfoDetail = mBehavior.GetCtrl("arena_heroinfodetail_go");
        mHeroInfoDetailMenu = mBehavior.GetCtrl("arena_heroinfodetailmenu_go");
        arenaRankMenu_ = mBehavior.GetCtrl("ArenaRankMenu");
    }

    public static ArenaRankController Create()
    {
		GameObject itemObj =AssetBundleLoad.Instance.CreateGameObject (GUI_PATH);
        ArenaRankController ctrl = BaseBehavior.GetControllerObj<ArenaRankController>(itemObj);
        ctrl.Init();
        return ctrl;
    }

    // Use this for initialization
    public void Start()
    {

    }

    void Init()
    {
        LanguageTextPairInit();
        InitHeroRankInfo();

        // The instance ID is passed as the third argument along with the handler, and the rank
        // list request waits for this "NextFrame" event.
        mRoot.AddEventListener("NextFrame", NextFrame, mBehavior.GetInstanceID().ToString());

        // The menu starts hidden and is shown only by LoadArenaRankMenu.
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
        ArenaHeroInfo heroInfo = ArenaManager.GetInstance().GetArenaHeroInfo();
        heroName.text = heroInfo.GetHeroName();
        heroLevel.text = HeroManager.GetInstance().GetLevel().ToString();
        heroRank.text = heroInfo.GetHeroRank();
        heroTopRank.text = heroInfo.GetHeroTopRank();
    }

    void SetRankList(JsonValue json)
    {
        // The template is hidden because the endless list builds its rows from it.
        mPreRankItemObj.SetActive(false);
        rankList_ = json.Get("ranks");
        int count = rankList_.GetLength();
        // The list gets the row count from this reply; an empty "ranks" array gives a count of 0.
        endlessList.Init(OnInitItem,  count, mPreRankItemObj);
    }

    public void LoadArenaRankMenu(JsonValue json, GameObject parentObj)
    {
        ArenaRankMenu arenaRankMenuCtrl =  BaseBehavior.GetControllerObj<ArenaRankMenu>(arenaRankMenu_);

        // The menu is built for the clicked row's gpId, and parentObj is that row's detail button.
        arenaRankMenuCtrl.Init(json.Get("gpId").GetString(), InfoType.info_arena, parentObj);

        arenaRankMenu_.SetActive(true);
    }

    public void SendGetRankList()
    {
        SocketNetCommand command =new SocketNetCommand(mBehavior ,NetProtocol.ON_LOAD_ARENA_RANKLIST , SetRankList);
        // Requests entries starting at 0, 50 at most; the reply is routed to SetRankList.
        command.AddField("start", 0);
        command.AddField("num", 50);
        SocketManager.GetInstance().Send(command);
    }

    void OnInitItem(GameObject go, int realIndex)
    {
		ArenaRankItem item = BaseBehavior.GetControllerObj<ArenaRankItem> (go);
        // realIndex is the data index inside rankList_, passed on with this controller so the row
        // can open the detail menu.
        item.Init(rankList_.Get(realIndex), this);
    }
}
}
