/*
 * Drives one row of the achievement list. Init stores the config and the parent controller, binds
 * the UI references and click handlers, then fills the row: reward slots, name and explanation
 * text, progress numbers, and which button is visible. Reward slots are clones of a template item
 * kept in delayObjList for reuse, and a coroutine fills them one per frame. Claiming sends a
 * network request guarded by isCanClick; on success the manager's data is updated and the parent
 * rebuilds the whole list.
 */
using Base;
using HTMLEngine;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
public class AchievementItemController
{
    public GameObject achievementIconParent;
    public GameObject rewardParent;
    public GameObject getBtnObj;
    public GameObject departureToBtnObj;
    public GameObject explainNumObj;
    public UISprite achievementIconDepth;
    public UILabel achievementNameLabel;
    public UILabel explainLabel;
    public UILabel explainNumLabel;
    public BJLanguageTextPair awardText;
    public BJLanguageTextPair getText;
    public BJLanguageTextPair departureToText;
	NavigationStepData mData;

	/// <summary>
	/// Unpacking constants for targetValue. For taskId 16, 2015 gives story id 2015 % 1000 = 15 and
	/// difficulty 2015 / 1000 = 2. For taskId 66, 305 gives step 305 / 100 = 3 and star 305 % 100 =
	/// 5.
	/// </summary>
	const int mHeroStoryBaseNum = 1000;
	const int mHeroStarStepBaseNum = 100;

	private GameObject preTaskItemObj = null;
	AchievementConfig mConfig;
	AchievementController mAchieveCon;
	int mCurValue;
	int mTargetValue;
	string mText = string.Empty;
	string mTitleText = string.Empty;
	bool mIsTo = true;
	List<GameObject> delayObjList = new List<GameObject>();
	private bool isCanClick = true;
	LSharpBehavior mBehavior;

	public AchievementItemController(LSharpBehavior behavior)
	{
		mBehavior = behavior;
	}

	public void Start ()
	{

	}

	public void Init (AchievementController achieveCon, AchievementConfig config, GameObject obj)
	{
		mConfig = config;
		mAchieveCon = achieveCon;
		InitModel ();

		preTaskItemObj = obj;
		mBehavior.gameObject.name = "achievement_" + mConfig.GetId();

		InitInfo ();
	}
	
	public void InitModel()
	{
		achievementIconParent = mBehavior.GetCtrl ("achieve_item_iconPraent");
		rewardParent = mBehavior.GetCtrl("achieve_item_reward_grid");
		getBtnObj = mBehavior.GetCtrl("achieve_item_getBtn");
		departureToBtnObj = mBehavior.GetCtrl("achieve_item_departureTo_Btn");
		explainNumObj = mBehavior.GetCtrl("achieve_item_explain_num_obj");
		achievementIconDepth = mBehavior.GetSprite("achieve_item_iconTest");
		achievementNameLabel = mBehavior.GetLabel("achieve_item_name_label");
		explainLabel =mBehavior.GetLabel("achieve_item_explain_label");
		explainNumLabel = mBehavior.GetLabel("achieve_item_explain_num_label");
		awardText = mBehavior.GetTextPair("achieve_item_reward_label");
		getText = mBehavior.GetTextPair("achieve_item_get_label");
		departureToText = mBehavior.GetTextPair("achieve_item_departureTo_label");

		// Plain assignment replaces any earlier handler, so running InitModel again on a reused
		// row does not stack clicks.
		UIEventListener.Get (getBtnObj).onClick = OnClickGet;
        UIEventListener.Get(departureToBtnObj).onClick = OnClickDepartureTo;
	}

    private void InitInfo()
    {
        Refresh();
    }

	private void Refresh()
	{
		awardText.Refresh ();
		getText.Refresh ();
		departureToText.Refresh ();

		achievementIconDepth.spriteName = mConfig.GetIcon().ToString();

		GameObject rewardObj;

		// The template is active while it is cloned so each AddChild copy starts active, and it is
		// hidden again once cloning ends.
		preTaskItemObj.SetActive (true);
		// Existing slots are reused and clones are made only for extra rewards; for example, with
		// 2 slots and 3 rewards, slots 0 and 1 are reactivated and one clone is added.
		for (int m = 0; m < mConfig.GetRewardInfo().Count; m ++ ) {
			if (m < delayObjList.Count) {
				delayObjList[m].SetActive (true);
				continue;
			}
			rewardObj = NGUITools.AddChild(rewardParent, preTaskItemObj);
			delayObjList.Add (rewardObj);
			delayObjList [m].SetActive (true);
		}

		// Slots beyond the reward count are hidden; with 4 slots and 2 rewards, slots 2 and 3 go
		// inactive.
		for (int i = mConfig.GetRewardInfo().Count; i < delayObjList.Count; i ++) {
			delayObjList [i].SetActive (false);
		}
		preTaskItemObj.SetActive (false);

		rewardParent.GetComponent<UIGrid>().repositionNow = true;

        mCurValue = AchievementManager.GetInstance().GetCurValue(mConfig);
        // Progress is capped at the target, so 12 of a target of 10 shows as 10.
        mCurValue = mCurValue >= mConfig.GetTargetValue() ? mConfig.GetTargetValue() : mCurValue;

		int guideID = (mConfig.GetTaskId() == 9 && StoryUIManager.GetInstance().CanGotoStory(mConfig.GetTargetValue()))
					? mConfig.GetTargetValue() : mConfig.GuideId();

        mData = NavigationDataManager.instance.GetNavPathConfig(guideID);

		// Unity cannot start coroutines on inactive objects, so for an inactive row the slots are
		// not refilled by this call.
		if (mBehavior.gameObject.activeInHierarchy)
		{
			mBehavior.StartCoroutine(DelayInitReward());
		}
        RefreshExplain();
    }
	
	/// <summary>
	/// Fills one reward slot per frame (yield of a plain value waits a frame), stopping at the
	/// reward count because later slots are hidden.
	/// </summary>
	IEnumerator DelayInitReward()
	{
		for (int i = 0; i < delayObjList.Count; i ++) {
            if (i >= mConfig.GetRewardInfo().Count) {
                yield break;
            }
            KnapsackItemController itemController = BaseBehavior.GetControllerObj<KnapsackItemController>(delayObjList[i]);
            itemController.Refresh(mConfig.GetRewardInfo()[i], false, false);
            itemController.RefreshSmallAtlas();
			yield return (1);
		}
	}
	
	private void RefreshExplain()
	{
		// mText fills the content placeholder and mTitleText fills the title. Named task types use
		// the looked-up name for both; the default case uses the raw number for content and an
		// empty title.
		switch (mConfig.GetTaskId ()) {
		case 9:
			mText = StoryUIManager.GetInstance().GetConfig(mConfig.GetTargetValue(), true).GetName();
			mTitleText = mText;
			break;
		case 16:
			int itemId = mConfig.GetTargetValue() % mHeroStoryBaseNum;
			int difficulity = mConfig.GetTargetValue() / mHeroStoryBaseNum;
			string difficulityStr = "heroStory_difficulity_" + difficulity;
			mText = LanguageManager.GetInstance().GetText(HeroStoryManager.GetInstance().GetHeroStoryConfigById(itemId).GetName()) + "(" +
					LanguageManager.GetInstance().GetText(difficulityStr) + ")";
			mTitleText = mText;
			break;
		case 18:
			mText = UnitManager.GetInstance().GetUnitConfig(mConfig.GetTargetValue().ToString()).GetName();
			mTitleText = mText;
			break;
		case 32:
			mText = EidolonManager.GetInstance().GetEidolonConfig(mConfig.GetTargetValue()).GetName();
			mTitleText = mText;
			break;
		case 33:
			mText = HeroManager.GetInstance().GetHeroSuitById(mConfig.GetTargetValue()).GetName();
			mTitleText = mText;
			break;
		default:
			mText = mConfig.GetTargetValue().ToString();
			mTitleText = string.Empty;
			break;
		}

		// Story tasks format content with "chapter-littleLevel" and the story name, and story type
		// 2 appends the "task_difficulty" text to both labels.
		if (mConfig.GetTaskId() == 9) {
			StoryUIConfig storyConfig = StoryUIManager.GetInstance().GetConfig(mConfig.GetTargetValue(), true);
			string targetStr = storyConfig.GetChapterId().ToString() + "-" + storyConfig.GetLittleLevelId().ToString();
			explainLabel.text = string.Format (LanguageManager.GetInstance().GetText(mConfig.GetContent()), targetStr, LanguageManager.GetInstance().GetText(mText));
			achievementNameLabel.text = string.Format (LanguageManager.GetInstance().GetText(mConfig.GetTitle()), LanguageManager.GetInstance().GetText(mTitleText));
			if (StoryUIManager.GetInstance().GetConfig(mConfig.GetTargetValue(), true).GetStoryType() == 2) {
				explainLabel.text = string.Format (LanguageManager.GetInstance().GetText(mConfig.GetContent()), targetStr, LanguageManager.GetInstance().GetText(mText)) + 
					LanguageManager.GetInstance().GetText("task_difficulty");
				achievementNameLabel.text = string.Format (LanguageManager.GetInstance().GetText(mConfig.GetTitle()), LanguageManager.GetInstance().GetText(mTitleText)) + LanguageManager.GetInstance().GetText("task_difficulty");
			}
		}else if (mConfig.GetTaskId() == 66)
		{
			int step = mConfig.GetTargetValue() / mHeroStarStepBaseNum;
			int star = mConfig.GetTargetValue() % mHeroStarStepBaseNum;
			explainLabel.text = string.Format (LanguageManager.GetInstance().GetText(mConfig.GetContent()), step, star);
            achievementNameLabel.text = string.Format(LanguageManager.GetInstance().GetText(mConfig.GetTitle()), step, star);   
		}
		else {
			explainLabel.text = string.Format (LanguageManager.GetInstance().GetText(mConfig.GetContent()), LanguageManager.GetInstance().GetText(mText));
            achievementNameLabel.text = string.Format(LanguageManager.GetInstance().GetText(mConfig.GetTitle()), LanguageManager.GetInstance().GetText(mTitleText));
		}
		
		mTargetValue = AchievementManager.GetInstance().GetTargetValue(mConfig);
        explainNumLabel.text = string.Format("{0}/{1}", mCurValue, mTargetValue);

		bool isShowNum = AchievementManager.GetInstance().IsShowExplainNum(mConfig);
		if (isShowNum)
		{
			explainNumObj.SetActive (true);
		}else 
		{
			explainNumObj.SetActive (false);
		}	
		
		
		// Reaching the target shows only the claim button. Otherwise, special tasks, and tasks
		// with a nonzero guide id, show the go button only if the guide condition holds. Other
		// tasks show neither button.
		if (mCurValue >= mTargetValue)
		{
			getBtnObj.SetActive(true);
			departureToBtnObj.SetActive(false);
		}
		else
        {
			//判断条件类型
            if (AchievementManager.GetInstance().IsSpecialTask(mConfig))
            {
                DataIsFulfil();
            }
            else
            {
                if (mConfig.GuideId() == 0)
                {
                    getBtnObj.SetActive(false);
                    departureToBtnObj.SetActive(false);
                }
                else
                {
                    DataIsFulfil();
                }
            }
		}
    }

    private void DataIsFulfil()
    {
		// Uses the mData chosen in Refresh, so this must run after it.
		bool isFulfil = GuideCondition.IsFulfil(mData.conditionConfig);
		if (isFulfil)
        {
            getBtnObj.SetActive(false);
            departureToBtnObj.SetActive(true);
        }
        else
        {
            getBtnObj.SetActive(false);
            departureToBtnObj.SetActive(false);
        }
	}

	public void OnClickGet(GameObject go)
	{
		SendGetAchievementReward ();
	}

	public void SendGetAchievementReward()
	{
		// Further sends are blocked until the success or failure callback re-enables clicking.
		if (isCanClick)
		{
			isCanClick = false;
			SocketNetCommand scmd = new SocketNetCommand(NetProtocol.ON_GET_ACHIEVEMENT_REWARD, GetSucceed, GetFail);
			scmd.AddField("id", mConfig.GetId());
			SocketManager.GetInstance().Send(scmd);
		}
	}

    public void GetSucceed(JsonValue json)
    {
		RewardManager.GetInstance().ProcessCurrency(json);
        // Applies the rewarded currency, updates the manager's record for this achievement, and
        // then has the parent rebuild every row.
        AchievementManager.GetInstance().DisposeAchievementInfo(mConfig);
        mAchieveCon.RefreshItem(false);
		isCanClick = true;
    }

    private void GetFail(JsonValue jsonData)
    {
        // On failure, basic data is resynced and clicking is allowed again.
        SocketManager.GetInstance().SyncBasicData(null);
        isCanClick = true;
    }

    public void OnClickDepartureTo(GameObject go)
	{
		// Navigates with the step data chosen by the last Refresh.
		NavigationDataManager.instance.StartNav(mData);
    }
}
}
