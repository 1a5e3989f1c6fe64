/*
 * Base controller for an activity reward panel. Create loads a prefab variant named after the
 * event id, falling back to the plain name, adds it under a parent, gets the controller from the
 * new instance and hands it the event data and callbacks. Update caches the event data and its
 * config, then calls Refresh for subclasses. Claiming a reward sends one of two network requests
 * depending on the activity kind. The reply handler then marks the claimed target as received and
 * notifies listeners.
 */
using UnityEngine;
using SystemDelegate;
using Base;

namespace Base
{
public abstract class ActivityBaseContentController
{
	protected LSharpBehavior mBehavior;
	//主动活动统一结束委托
	public IntDelegate mEndActDel;
    public IntDelegate mGetRewardCallBack;
	protected ActivityEventData mActData;
	protected ActivityRewardData mConfig;

    /// <summary>
    /// Holds the target index of the most recent claim request, set by both send methods and read
    /// by GetRewardSuccess to know which target the reply refers to.
    /// </summary>
    protected int any;

	protected abstract void InitView();
	protected abstract void GetRewardSuccessCallBack();

	public ActivityBaseContentController(LSharpBehavior behavior)
	{
		mBehavior = behavior;
		// InitView runs inside the base constructor, before any derived constructor body, so
		// subclass fields set there are still unassigned.
		InitView();
	}

	public static ActivityBaseContentController Create(ActivityEventData actData,    
		GameObject parent, string goName, IntDelegate endActDel, IntDelegate getRewardDel)
	{
		// For example, goName "ActItem" with eventId 5 first tries "ActItem_5".
		GameObject go = AssetBundleLoad.Instance.LoadObject<GameObject>(goName + "_" + actData.eventId, ".prefab");
		if (go == null)
			go = AssetBundleLoad.Instance.LoadObject<GameObject>(goName, ".prefab");
		GameObject instance = NGUITools.AddChild(parent, go);
		ActivityBaseContentController behavior = BaseBehavior.GetControllerObj<ActivityBaseContentController>(instance);
		behavior.Update(actData, endActDel, getRewardDel);
		return behavior;
	}

	public void Update(ActivityEventData actData)
	{
		mActData = actData;
		mConfig = ActivityDataManager.instance.GetActivityConfig(actData.eventId);
		Refresh();
	}

    public void Update(ActivityEventData actData, IntDelegate endActDel, IntDelegate getRewardDel)
	{
		mActData = actData;
		mConfig = ActivityDataManager.instance.GetActivityConfig(actData.eventId);
		mEndActDel = endActDel;
        mGetRewardCallBack = getRewardDel;
		Refresh();
	}

	public GameObject GetGameObject()
	{
		return mBehavior.gameObject;
	}

	protected virtual void Refresh()
	{
	}

	public void ItemBtnCallBack(int targetIndex)
	{
		// Extra activities use a separate protocol whose fields are "type" and "id" rather than
		// "eventId" and "targetIndex".
		if (ActivityDataManager.instance.IsExtraAct(mActData.eventId))
		{
			SendExtraActGetReward(targetIndex);
		}
		else 
		{
			SendNormalGetReward(targetIndex);
		}
    }

	protected virtual void SendNormalGetReward(int targetIndex)
	{
		any = targetIndex;
		SocketNetCommand snc = new SocketNetCommand(NetProtocol.ACTIVITY_RECEIVE, GetRewardSuccess);
		snc.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
		snc.AddField("eventId", mConfig.eventId);
		snc.AddField("targetIndex", targetIndex);
		SocketManager.GetInstance().Send(snc);
	}

	protected virtual void SendExtraActGetReward(int targetIndex)
	{
		any = targetIndex;
		SocketNetCommand snc = new SocketNetCommand(NetProtocol.ACTIVITY_RECEIVE_STAND, GetRewardSuccess);
		snc.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
		snc.AddField("type", mConfig.eventId);
		snc.AddField("id", targetIndex);
		SocketManager.GetInstance().Send(snc);
	}

	public virtual void GetRewardSuccess(JsonValue json)
    {
		RewardInfo ri = new RewardInfo(json);
		int sc = json.Get("sc").GetInt();
		// Only sc 0 counts as success; any other code becomes a text key, so 3 shows "activity_3".
		if (sc == 0)
		{
			// Updates both the manager's cached target state and this panel's own received list.
			ActivityDataManager.instance.GetDataByEventId(mActData.eventId).FindDataByTargetIndex(any).recState = ActRecStateType.cantReceive_received;
			mActData.receivedId.Add(any);
			RewardManager.GetInstance().ProcessCurrency(ri, true , false);
			if (mGetRewardCallBack != null)
				mGetRewardCallBack(mActData.eventId);
			GetRewardSuccessCallBack();
		}
		else 
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("activity_" + sc), true);
		}
    }

	public virtual void OnClose()
	{
		if (mBehavior != null && mBehavior.gameObject != null)
		{
			mBehavior.gameObject.SetActive(false);
			// The object is hidden first because Destroy only takes effect at the end of the
			// frame.
			Object.Destroy(mBehavior.gameObject);
		}
	}
}
}
