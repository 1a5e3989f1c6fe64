/*
 * Panel that lets the player worship or encourage guild members once each, within a daily
 * allowance. On construction it copies the guild member list and asks the server for today's
 * remaining count and the ids already worshipped or encouraged. The reply fills that state, and
 * Refresh draws the count and a recycled list of member rows. A row's click picks encouraging
 * (member level not above the hero's) or worshipping (member above), sends the request, and on
 * success records the member, lowers the count and redraws.
 */
using System.Collections.Generic;
using SystemDelegate;
using UnityEngine;

namespace Base
{
public class GuildWorshipIncentiveController
{
    private const string GUI_PATH = "GuildWorshipIncentivePanel";
    private LSharpBehavior mBehavior;
    private UIComponent mRoot;

    private BaseStandWindowUiController uiController;
    private GuildStandEndlessListController endlessListController;
    
    private GameObject mPreItem;

    private List<GuildMemberInfo> mGuildMemberInfo;
    private UILabel mTodayCanUseCount;
    
	/// <summary>
	/// Remaining actions for today as reported by the server, decremented locally after each
	/// success.
	/// </summary>
	private int mTodayUseCounts;
	/// <summary>
	/// Ids of members already worshipped or encouraged; rows for these ids hide their button.
	/// </summary>
	private List<string> mUsedMember;
    /// <summary>
    /// Target of the request in flight, recorded into mUsedMember when the success reply arrives.
    /// </summary>
    private string mTempGpid;
    /// <summary>
    /// Set once the remaining count reaches zero, after which it hides every row's button; nothing
    /// here sets it back to false.
    /// </summary>
    private bool mIsHideAllBtn;

    public GuildWorshipIncentiveController(LSharpBehavior behavior)
    {
        mBehavior = behavior;
        mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

        uiController = new BaseStandWindowUiController(mBehavior, GuildLanguageString.GetInstance().guild_title_worshipincentive);
        uiController.actOnClose = OnClose;

        endlessListController = new GuildStandEndlessListController(mBehavior);
        
        mPreItem = mBehavior.GetCtrl("guild_worshipincentiveitem_go");
        mPreItem.SetActive(false);
        mTodayCanUseCount = mBehavior.GetLabel("guild_todayusecount_label");

        Init();
    }

    public static GuildWorshipIncentiveController Create()
    {
        GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
        GuildWorshipIncentiveController cs = obj.GetControllerObj<GuildWorshipIncentiveController>();
        return cs;
    }

    public void Start()
    {
    }

    private void Init()
    {
        mIsHideAllBtn = false ;
        mUsedMember = new List<string> ();
        mGuildMemberInfo = new List<GuildMemberInfo>();
        List<GuildMemberInfo> list = GuildManager.GetInstance().GetGuildMemberList();
        // Copies the manager's list in the same order, so the panel holds its own list; the
        // manager's list must have at least one member.
        mGuildMemberInfo.AddRange(list.GetRange(1, list.Count - 1));
        mGuildMemberInfo.Insert(0, list[0]);
        SendGetBaseInfo();
    }

    public void Refresh()
    {
        mTodayCanUseCount.text = GuildCommonFunc.GetTextFromKeyArgs(GuildLanguageString.GetInstance().guild_title_today_can_worshipincentivecounts, mTodayUseCounts.ToString());
        if (mTodayUseCounts == 0)
        {
            mIsHideAllBtn = true;   
        }

        // The endless list builds rows only for visible indexes and calls OnInitItem for each, so
        // every redraw re-applies the used ids and the hide flag.
        endlessListController.endlessList.Init(OnInitItem, mGuildMemberInfo.Count, mPreItem);
    }

    private void OnInitItem(GameObject go, int realIndex)
    {
        GuildWorshipIncentiveItemController controller = go.GetControllerObj<GuildWorshipIncentiveItemController>();

        controller.Refresh(mGuildMemberInfo[realIndex], mUsedMember, mIsHideAllBtn);
        // Each row reports its clicks back with its member info.
        controller.actOnClick = OnClick;
    }

    private void SendGetBaseInfo()
    {
        SocketNetCommand cmd = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_GET_WORSHIPINCENTIIVE_INFO,
            GetBaseInfo, GetBaseInfoFail);
        SocketManager.GetInstance().Send(cmd);
    }

    private void GetBaseInfo(JsonValue jsonValue)
    {
		mTodayUseCounts = jsonValue.Get("availableCount").GetInt();
		// Both server lists are merged into one set of used ids, since either action uses up a
		// member for today.
		GetUsedMember (jsonValue.Get ("worshippedGpIds"));
		GetUsedMember (jsonValue.Get ("encouragedGpIds"));
        Refresh();
    }

    public void GetBaseInfoFail(JsonValue jsonValue)
    {
		WeakTipController.Create (LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().tip_get_worshipincentiveinfo_fail), true);
    }

	private void GetUsedMember(JsonValue jsonValue)
	{
		// A field that is not an array adds nothing.
		if (!jsonValue.IsArray ())
			return;
		for (int i = 0; i < jsonValue.GetLength (); i++)
		{
			mUsedMember.Add (jsonValue.Get(i).GetString());
		}
	}

    private void OnClick(GuildMemberInfo memberInfo)
    {
        mTempGpid = memberInfo.GetId();
        // This is the same level comparison the row uses to choose its button title, so the
        // request matches what the button says.
        if (memberInfo.GetLevel() <= HeroManager.GetInstance().GetHeroInfo().GetLevel())
        {
            SendIncentive(mTempGpid);
        }
        else
        {
            SendWorship(mTempGpid);
        }
    }

    private void SendIncentive(string targetGpid)
    {
        SocketNetCommand cmd = new SocketNetCommand (mBehavior, NetProtocol.ON_GUILD_INCENTIVE, WorshipOrIncentive, IncentiveFail);
		cmd.AddField ("targetGpId", targetGpid);
        SocketManager.GetInstance().Send(cmd);
    }

    private void IncentiveFail(JsonValue jsonValue)
    {
        WeakTipController.Create(GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().guild_title_incentive) + GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().guild_title_fail), true);
    }

    private void SendWorship(string targetGpid)
    {
        SocketNetCommand cmd = new SocketNetCommand (mBehavior, NetProtocol.ON_GUILD_WORSHIP, WorshipOrIncentive, WorshipFail);
        cmd.AddField ("targetGpId", targetGpid);
        SocketManager.GetInstance().Send(cmd);
    }

    private void WorshipFail(JsonValue jsonValue)
    {
        WeakTipController.Create(GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().guild_title_worship) + GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().guild_title_fail), true);
    }

    /// <summary>
    /// Shared success handler for both the worship and the encourage request.
    /// </summary>
    private void WorshipOrIncentive(JsonValue jsonValue)
    {
        RewardManager.GetInstance().ProcessCurrency(jsonValue, true, false);
        mUsedMember.Add (mTempGpid);
		mTodayUseCounts--;
        Refresh();
    }


    private void OnClose()
    {
        mRoot.End();
    }


}
}
