/*
 * Drives one opponent row in the arena list. Create clones a prefab under a parent, activates it
 * and wires the fight button in Init. SetOpponetInfo then fills the row from opponent JSON and
 * keeps the opponent's gpId. Clicking the fight button opens an ArenaEmbattleController aimed at
 * that gpId and at the rank shown in the row, so SetOpponetInfo must run before the button is
 * used.
 */
using UnityEngine;

namespace Base{
public class ArenaOpponentItemController
{
    #region render res zone

    private LSharpBehavior mBehavior;
    #endregion render res zone

    //对方竞技场ID

    private string targetGpId_;

    //对方姓名
    private UILabel targetName;
    //对方等级
    private UILabel targetLevel;
    //对方排名
    private UILabel targetRank;
    //对方战力
    private UILabel targetCombatPower;

    //对方头像
    private UISprite targetIcon;

    //对方排名字样
    private BJLanguageTextPair arena_main_opponent_rank;
    //对方战力字样
    private BJLanguageTextPair arena_main_opponent_combatpower;
    //战斗按钮字样
    private BJLanguageTextPair arena_main_opponent_fightbtn;

    //战斗按钮
    private GameObject mFightBtn;

    //对方模型
    private GameObject mArenaModel;

    /// <summary>
    /// Holds the KnapsackIconView that SetOpponetInfo refreshes with the opponent's icon id.
    /// </summary>
    protected GameObject iconParent_;

    private KnapsackIconView view_;

    private ArenaController arenaC_;


	public ArenaOpponentItemController(LSharpBehavior behavior){
        mBehavior = behavior;
        //对方姓名
        targetName = mBehavior.GetLabel("arena_opponentname_label");
        //对方等级
        targetLevel = mBehavior.GetLabel("arena_opponentlevel_label");
        //对方排名
        targetRank = mBehavior.GetLabel("arena_opponentrankvalue_label");
        //对方战力
        targetCombatPower = mBehavior.GetLabel("arena_opponentcombatpowervalue_label");

        //对方头像
        targetIcon = mBehavior.GetSprite("arena_opponenticon_sprite");

        //对方排名字样
        arena_main_opponent_rank = mBehavior.GetTextPair("arena_panel_item_rank_text");
        //对方战力字样
        arena_main_opponent_combatpower = mBehavior.GetTextPair("arena_opponentcombatpower_label");
        // The keys are set here and applied later by the Refresh calls in Init.
        arena_main_opponent_combatpower.key = ArenaLanguageString.GetInstance().arena_main_opponent_combatpower;
        //战斗按钮字样
        arena_main_opponent_fightbtn = mBehavior.GetTextPair("arena_opponentconfirm_label");
        arena_main_opponent_fightbtn.key = ArenaLanguageString.GetInstance().arena_main_opponent_fightbtn;

        //战斗按钮
        mFightBtn = mBehavior.GetCtrl("arena_opponentconfirm_btn");

        //对方模型
        mArenaModel = mBehavior.GetCtrl("arena_model");

        iconParent_ = mBehavior.GetCtrl("arena_opponenticon_sprite_bg");
	}

    public static ArenaOpponentItemController Create(GameObject preItem, GameObject parent, ArenaController arenaC)
    {
        // The clone is activated explicitly, so the prefab template itself can stay inactive.
        GameObject itemObj = NGUITools.AddChild(parent, preItem);
        itemObj.SetActive(true);
        ArenaOpponentItemController oAndon =
            BaseBehavior.GetControllerObj<ArenaOpponentItemController>(itemObj);
        // Init needs the controller that GetControllerObj resolves, so it can only run once the
        // clone exists.
        oAndon.Init(arenaC);
        return oAndon;
    }


	// Use this for initialization
	public void Start () 
	{
	
	}

    void Init(ArenaController arenaC)
    {
        arenaC_ = arenaC;
        // arena_main_opponent_rank gets no key from this class, so it refreshes with whatever key
        // its component already carries.
        arena_main_opponent_rank.Refresh();
        arena_main_opponent_combatpower.Refresh();
        arena_main_opponent_fightbtn.Refresh();
        
        // Assigning onClick replaces any earlier handler, so calling Init again does not add a
        // second one.
        UIEventListener.Get(mFightBtn).onClick = ReadyBattle;
    }

    public GameObject gameObject
    {
        get{ return mBehavior.gameObject;}
    }

    public void SetOpponetInfo(JsonValue opponentInfo)
    {
        targetGpId_ = opponentInfo.Get("gpId").ToString();
        targetName.text = opponentInfo.Get("name").ToString();
        targetLevel.text = opponentInfo.Get("level").ToString();
        targetRank.text = opponentInfo.Get("arenaRank").ToString();
        targetCombatPower.text = opponentInfo.Get("battleCombat").ToString();

		// The row is activated only once it has data.
		mBehavior.gameObject.SetActive (true);

        view_ = iconParent_.GetComponent<KnapsackIconView>();
        // The icon goes through KnapsackIconView using the JSON icon id.
        view_.Refresh(opponentInfo.Get("icon").GetInt(), false);
    }

    public string GetTargetGpId()
    {
        return targetGpId_;
    }

    public void ReadyBattle(UnityEngine.GameObject go)
    {
        ArenaEmbattleController arenaEmbattleController = ArenaEmbattleController.Create(arenaC_);
        arenaEmbattleController.SetTargetGpId(targetGpId_);
        // The rank comes from the label text that SetOpponetInfo wrote.
        arenaEmbattleController.SetTargetRank(targetRank.text);
        arenaEmbattleController.Init();
    }

	public UnityEngine.GameObject GetGameObject()
	{
        return mBehavior.gameObject;
	}
}
}
