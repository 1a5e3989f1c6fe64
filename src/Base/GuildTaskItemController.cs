/*
 * Shows one guild task row: its icon, title, progress as "current/target", description, reward
 * icons, and one of three action states. Create clones the row prefab under a parent and passes
 * the config and the owning GuildTaskController to Init, which binds widgets in InitModel and then
 * runs Refresh. Refresh reads progress from GuildManager, fills the labels, starts the reward-icon
 * coroutine, looks up navigation data and picks the button state. Claiming a reward sends a
 * network command whose success handler asks the owning GuildTaskController to refresh its items,
 * while the departure button starts navigation with the data found in Refresh.
 */
using System.Collections;
using SystemDelegate;
using UnityEngine;

namespace Base
{
public class GuildTaskItemController
{
    private LSharpBehavior mBehavior;
    private GuildTaskController mGuildTaskController;
    private GuildTaskConfig mConfig;
    private UISprite mGuildTaskItemIconTest;
    private UILabel mGuildTaskItemNameLabel;
    private UILabel mGuildTaskItemExplainNumLabel;
    private UILabel mGuildTaskItemExplainLabel;
    private UILabel mGuildTaskItemRewardLabel;
    private UILabel mGuildTaskItemGetLabel;
    private UILabel mGuildTaskItemDepartureToLabel;
    /// <summary>
    /// Prefab for each reward icon, loaded once in InitModel and cloned by RefreshReward.
    /// </summary>
    private GameObject preTaskItemObj;

    public GameObject rewardParent;
    public GameObject getBtnObj;
    public GameObject departureToBtnObj;
    public GameObject alreadyFinishObj;
    /// <summary>
    /// Progress shown in the row, clamped to the task's target so it never exceeds it.
    /// </summary>
    private int mTargetValue;
    private NavigationStepData mData;

    public GuildTaskItemController(LSharpBehavior behavior)
    {
        mBehavior = behavior;
    }

    public static GuildTaskItemController Create(GameObject parent, GameObject preItem, GuildTaskConfig config, GuildTaskController sTask)
    {
        GameObject thisGo = NGUITools.AddChild(parent, preItem);
        // The task id is appended to the clone's name, so each row's name carries its own task id.
        thisGo.name = thisGo.name + config.GetTaskId();
        thisGo.SetActive(true);
        // The controller comes from the cloned object rather than being constructed here; Init
        // must run before the row is used because it sets mConfig, which Refresh reads.
        GuildTaskItemController cs = thisGo.GetControllerObj <GuildTaskItemController>();
        cs.Init(config, sTask);
        return cs;
    }

    private void Init(GuildTaskConfig config, GuildTaskController sTask)
    {
        mConfig = config;
        // mConfig is set before InitModel because InitModel ends by calling Refresh.
        mGuildTaskController = sTask;
        InitModel();
    }

    /// <summary>
    /// Lets an existing row take a new or updated config and redraw everything, including the
    /// reward icons and button state.
    /// </summary>
    public void RefreshConfig(GuildTaskConfig config)
    {
        mConfig = config;
        Refresh();
    }

    private void InitModel()
    {
        mGuildTaskItemIconTest = mBehavior.GetSprite("guild_task_item_iconTest");
        mGuildTaskItemNameLabel = mBehavior.GetLabel("guild_task_item_name_label");
        mGuildTaskItemExplainNumLabel = mBehavior.GetLabel("guild_task_item_explain_num_label");
        mGuildTaskItemExplainLabel = mBehavior.GetLabel("guild_task_item_explain_label");
        mGuildTaskItemRewardLabel = mBehavior.GetLabel("guild_task_item_reward_label");
        mGuildTaskItemGetLabel = mBehavior.GetLabel("guild_task_item_get_label");
        mGuildTaskItemDepartureToLabel = mBehavior.GetLabel("guild_task_item_departureTo_label");
        preTaskItemObj = AssetBundleLoad.Instance.LoadObject<GameObject>("BaseGuildTaskKnapsackItem", ".prefab");
        rewardParent = mBehavior.GetCtrl("guild_task_item_reward_grid");

        getBtnObj = mBehavior.GetCtrl("guild_task_item_getBtn");
        alreadyFinishObj = mBehavior.GetCtrl("guild_task_item_already_finish_obj");
        UIEventListener.Get(getBtnObj).onClick = OnClickGet;

        departureToBtnObj = mBehavior.GetCtrl("guild_task_item_departureTo_Btn");
        UIEventListener.Get(departureToBtnObj).onClick = OnClickDepartureTo;
        Refresh();
    }

    private void Refresh()
    {
        mTargetValue = GuildManager.GetInstance().GetGuildTaskInfoId(mConfig.GetTaskId()).GetDtv();
        mGuildTaskItemIconTest.spriteName = mConfig.GetIcon().ToString();
        mGuildTaskItemNameLabel.text = LanguageManager.GetInstance().GetText(mConfig.GetTitle());
        // Clamp example: progress 7 with a target of 5 becomes 5, so the label reads "5/5";
        // progress 3 stays 3 and reads "3/5".
        mTargetValue = mTargetValue >= mConfig.GetTargetValue() ? mConfig.GetTargetValue() : mTargetValue;
        mGuildTaskItemExplainNumLabel.text = string.Format("{0}/{1}", mTargetValue, mConfig.GetTargetValue());
        mGuildTaskItemExplainLabel.text = string.Format(LanguageManager.GetInstance().GetText(mConfig.GetContent()), mConfig.GetTargetValue());
        mGuildTaskItemRewardLabel.text = LanguageManager.GetInstance().GetText("guild_task_item_reward_label");
        mGuildTaskItemGetLabel.text = LanguageManager.GetInstance().GetText("guild_task_item_get_label");
        mGuildTaskItemDepartureToLabel.text = LanguageManager.GetInstance().GetText("guild_task_item_departureTo_label");
        // Reward icons are built asynchronously on the row's behaviour, so they appear a few
        // frames after the text.
        mBehavior.StartCoroutine(RefreshReward());
        mData = NavigationDataManager.instance.GetNavPathConfig(mConfig.GuideId());
        RefreshBtn();
    }

    private IEnumerator RefreshReward()
    {
        // Waits one frame before clearing the old icons and building new ones.
        yield return null;
        BJUtility.PurgeChildren(rewardParent, true, true);
        for (int i = 0; i < mConfig.GetRewardInfo().GetItems().Count; i++)
        {
            // One icon per reward item; the frames yielded around RefreshSmallAtlas let each new
            // icon initialise before its atlas is switched.
            GameObject iconObj = KnapsackItemController.Create(preTaskItemObj, rewardParent,mConfig.GetRewardInfo().GetItems()[i],false,false);
            yield return null;
            iconObj.GetComponent<LSharpBehavior>().CallMethod("RefreshSmallAtlas", true);
            yield return null;
        }
        // Repositioning runs only after every icon exists, so the grid lays out the full set once.
        rewardParent.GetComponent<UIGrid>().repositionNow = true;
    }

    private void RefreshBtn()
    {
        // Priority order: a claimed reward wins over reached progress, which wins over the default
        // of showing the departure button.
        if (GuildManager.GetInstance().DailyTaskIsGetCompleteReward(mConfig.GetTaskId()))
        {
            getBtnObj.SetActive(false);
            alreadyFinishObj.SetActive(true);
            departureToBtnObj.SetActive(false);
        }
        else if (mTargetValue >= mConfig.GetTargetValue())
        {
            // Because mTargetValue is clamped, this branch is reached exactly when progress equals
            // the target and the reward is not yet claimed.
            getBtnObj.SetActive(true);
            alreadyFinishObj.SetActive(false);
            departureToBtnObj.SetActive(false);
        }
        else
        {
            getBtnObj.SetActive(false);
            alreadyFinishObj.SetActive(false);
            departureToBtnObj.SetActive(true);
        }
    }

    public void OnClickGet(GameObject go)
    {
        SendGetAchievementReward();
    }

    public void SendGetAchievementReward()
    {
        // GetSucceed handles success, and no failure handler is passed.
        GuildNetCommand cmd = new GuildNetCommand(mBehavior, NetProtocol.ON_GET_GUILD_TASK_REWARD, GetSucceed, null);
        cmd.GetCommand().AddField("taskId", mConfig.GetTaskId());
        cmd.SendCommand();
    }

    public void GetSucceed(JsonValue json)
    {
        if (json != null)
        {
            // Currency is processed only when the response carries data, but the owning list is
            // refreshed either way.
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
        }
        mGuildTaskController.RefreshItem();
    }

    public void SetName(string str)
    {
        mBehavior.gameObject.name = str;
    }

    public void OnClickDepartureTo(GameObject go)
    {
        // Uses the navigation data found for the config's guide id during the last Refresh.
        NavigationDataManager.instance.StartNav(mData);
    }
}
}
