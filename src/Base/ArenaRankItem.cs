
/*
 * Drives one row of the arena ranking list. The constructor looks up the row's widgets, localizes
 * the power and menu labels and binds the detail button. Init fills the row from one rank JSON
 * entry and keeps that entry and the owning ArenaRankController. Pressing the button passes them
 * back through LoadArenaRankMenu.
 */
namespace Base{
public class ArenaRankItem
{
	public ArenaRankItem(LSharpBehavior behavior)
    {
        mBehavior = behavior;
		firstLab_ = mBehavior.GetSprite("arena_rank_level_first_label");
		secondLab_ = mBehavior.GetSprite("arena_rank_level_second_label");
		thirdLab_ = mBehavior.GetSprite("arena_rank_level_third_label");
        rank = mBehavior.GetLabel("arena_rankvalue_label");
		rank1 =  mBehavior.GetLabel("arena_rankvalue_label1");
		level = mBehavior.GetLabel("arena_ranklevelvalue_label");
		heroName = mBehavior.GetLabel("arena_rankname_label");

		mPowerLabel_ = mBehavior.GetTextPair("arena_rank_power_label");
		
		mDetailMenuLabel_ = mBehavior.GetTextPair("arena_detail_menu_label");

		mPowerLabel_.Refresh();
		// The colon is added after Refresh, so it follows the localized power text.
		mPowerLabel_.label.text = mPowerLabel_.label.text+":";

		mDetailMenuLabel_.Refresh ();

		powerValueLabel_ = mBehavior.GetLabel("arena_rank_powervalue_label");

		detailMenuBtn_ = mBehavior.GetCtrl ("arena_detail_menu_btn");

		// The handler reads mJson and ctrl_, which are set only in Init.
		UIEventListener.Get(detailMenuBtn_).onClick = InitRankInfoDetail;
    }

    public static ArenaRankItem Create(UnityEngine.GameObject preItem, UnityEngine.GameObject parent)
    {
        UnityEngine.GameObject itemObj = NGUITools.AddChild(parent, preItem);
        itemObj.SetActive(true);
        ArenaRankItem item =
            BaseBehavior.GetControllerObj<ArenaRankItem>(itemObj);

        // Unlike ArenaOpponentItemController.Create, this one does not call Init; the caller must
        // call it before the row is used.
        return item;
    }

    // Use this for initialization
    public void Start()
    {
        
    }

    public void Init(JsonValue json, ArenaRankController ctrl)
    {
        ctrl_ = ctrl;
        mJson = json;
        gpId_ = json.Get("gpId").ToString();
        rankValue = json.Get("arenaRank").GetInt();
		// Ranks 1 to 3 show only their own medal; rows are recycled, so the block for ranks above 3
		// switches them back off.
		if (rankValue == 1) 
		{
			rank.gameObject.SetActive (false);
			firstLab_.gameObject.SetActive (true);
			secondLab_.gameObject.SetActive (false);
			thirdLab_.gameObject.SetActive (false);
		} 
		else if (rankValue == 2) 
		{
			rank.gameObject.SetActive (false);
			firstLab_.gameObject.SetActive (false);
			secondLab_.gameObject.SetActive (true);
			thirdLab_.gameObject.SetActive (false);
		} 
		else if(rankValue == 3)
		{
			rank.gameObject.SetActive (false);
			firstLab_.gameObject.SetActive (false);
			secondLab_.gameObject.SetActive (false);
			thirdLab_.gameObject.SetActive (true);
		}else{
			// For ranks outside 1 to 3, both number labels get the same text; rank 25 shows "25"
			// in rank and in rank1.
			rank.text = rankValue.ToString();
			rank1.text = rank.text;
		}
        
		// For rank 0 or below, only the text is set and the visibility left from earlier use of
		// the row stays as it was.
		if(rankValue > 3)
		{
			rank.gameObject.SetActive(true);
			firstLab_.gameObject.SetActive(false);
			secondLab_.gameObject.SetActive(false);
			thirdLab_.gameObject.SetActive(false);
		}
        level.text = json.Get("level").ToString();
        heroName.text = json.Get("name").ToString();
        // The value is read as an int and then turned back into text, so it is shown as a plain
        // integer.
        powerValueLabel_.text = json.Get("battleCombat").GetInt().ToString();
		
    }

	private void InitRankInfoDetail(UnityEngine.GameObject go)
	{
        ctrl_.LoadArenaRankMenu(mJson, detailMenuBtn_);
        
    }

    LSharpBehavior mBehavior;
    string            gpId_;

    UILabel        rank;
	UILabel        rank1;
    UILabel        level;
    UILabel        heroName;
	UISprite        firstLab_;
	UISprite		secondLab_;
	UISprite		thirdLab_;

    BJLanguageTextPair mPowerLabel_;
    BJLanguageTextPair mDetailMenuLabel_;

    UILabel powerValueLabel_;


    UnityEngine.GameObject detailMenuBtn_;

    int praiseCount_;
    UnityEngine.GameObject arenaRankMenu_;
	int rankValue;
    JsonValue mJson;
    ArenaRankController ctrl_;
}
}
