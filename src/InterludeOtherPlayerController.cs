/*
 * Represents another player's avatar, reusing the NPC click flow: clicking walks the local player
 * up to the avatar and opens a player info panel instead of starting navigation. The hero model is
 * loaded under model according to the manager's isFakeHide and dontInitOtherPlayer flags. It is
 * reloaded with equipment when the equipment list changes, and the head tip shows the player's
 * nickname and guild. When randomMove is on, the avatar wanders to random points within the map
 * clamp at random intervals.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class InterludeOtherPlayerController : InterludeNpcController
{
	public GameObject mount;
    public GameObject model;
	public HeroModel heroModel;
	public FriendInfo friendInfo;
	public InterludeHeadTipController headTip;
     

    /// <summary>
    /// Rotates the new child 180 degrees on Y. mModelId must be set before RefreshModel runs,
    /// because loading uses it.
    /// </summary>
    public static InterludeOtherPlayerController Create(GameObject preItem, GameObject parent, int modelId)
    {
        var item = NGUITools.AddChild(parent, preItem);
        item.transform.localRotation = Quaternion.Euler(0, 180 , 0);

        var ctrl = item.GetComponent<InterludeOtherPlayerController>();      
        ctrl.mModelId = modelId;      
        ctrl.RefreshModel();


        return ctrl;
    }

    int mModelId;
    bool isCreateModel = false;


    /// <summary>
    /// In fake-hide mode the model is toggled: it is cleared when present and dontInitOtherPlayer
    /// is set, and loaded when absent and the flag is clear. Outside that mode it is only ever
    /// loaded, never cleared. Loading passes a null equipment list and sets scale 150.
    /// </summary>
    public void RefreshModel()
    {
        if (InterludeManager.Instance.isFakeHide)
        {
            if (isCreateModel && InterludeManager.dontInitOtherPlayer)
            {
                BJUtility.ClearChild(model);
                isCreateModel = false;

            }
            else if (!isCreateModel && !InterludeManager.dontInitOtherPlayer)
            {
                var heroModel = CharactorFactory.GetInstance().LoadHero(mModelId, null, model);
                var unitGo = heroModel.gameObject;
                unitGo.transform.localScale = new Vector3(150, 150, 150);
                unitGo.transform.localRotation = Quaternion.Euler(0.0f, 0, 0.0f);
                this.heroModel = heroModel;
                _mAnimator = unitGo.GetComponent<Animator>();
                InterludeManager.CleanModel(unitGo, true);
               
                InterludeManager._SetLayerIncludeChild(unitGo.transform);
                isCreateModel = true;
            }
        }
        else
        {
            if (!isCreateModel && !InterludeManager.dontInitOtherPlayer)
            {
                var heroModel = CharactorFactory.GetInstance().LoadHero(mModelId, null, model);
                var unitGo = heroModel.gameObject;
                unitGo.transform.localScale = new Vector3(150, 150, 150);
                unitGo.transform.localRotation = Quaternion.Euler(0.0f, 0, 0.0f);
                this.heroModel = heroModel;
                _mAnimator = unitGo.GetComponent<Animator>();
                InterludeManager.CleanModel(unitGo, true);

                InterludeManager._SetLayerIncludeChild(unitGo.transform);
                isCreateModel = true;
            }
        }
    }
	/// <summary>
	/// equipmentIds must be a JSON array. Its ints are copied in order into the list passed to the
	/// other overload.
	/// </summary>
	public void RefreshInfo(JsonValue infoJ, int followerId,bool isFriend)
	{
		FriendInfo tempInfo = new FriendInfo(infoJ);
		List<int> tempList = new List<int>();
		JsonValue equipmentIdsJ = infoJ.Get("equipmentIds");
        tempInfo.isFriend = isFriend;

        for (var i = 0; i < equipmentIdsJ.GetLength(); i++)
		{
			tempList.Add(equipmentIdsJ.Get(i).GetInt());
		}
        RefreshInfo(tempList,followerId,tempInfo);
	}
	List<int> _equipList = new List<int>();
	public void RefreshInfo(List<int> equipList,int followerId,FriendInfo newInfo)
	{
        // A hidden avatar that has no model gets follower 0 instead of followerId.
        if(InterludeManager.Instance.isFakeHide && !isCreateModel)
        {
            RefreshFollower(0);
        }
        else
        {
            RefreshFollower(followerId);
        }

		// This reload does not change isCreateModel, and _equipList keeps a reference to the list
		// passed in. On the first call _equipList is empty, so an empty incoming list triggers no
		// reload.
		if(CheckEquipChanged(equipList))
		{
			var heroModel = CharactorFactory.GetInstance().LoadHero(mModelId, equipList, model);
			var unitGo = heroModel.gameObject;			
			unitGo.transform.localScale = new Vector3(150, 150, 150);
			unitGo.transform.localRotation = Quaternion.Euler(0.0f, 0, 0.0f);
			this.heroModel = heroModel;
			_mAnimator = unitGo.GetComponent<Animator>();			
			InterludeManager.CleanModel(unitGo, true);			
			InterludeManager._SetLayerIncludeChild(unitGo.transform);
			_equipList = equipList;
		}

		friendInfo = newInfo;
		// Passing honor 0 clears any honor icon the tip was showing.
		headTip.Init(friendInfo.nickName,friendInfo.mGuildName,0);
	}
	/// <summary>
	/// Replaces the base behaviour completely, so no base-panel check happens. The ray shooter is
	/// disabled before the info panel opens with friendInfo.
	/// </summary>
	public override void OpenJumpPanel()
	{
        InterludeManager.Instance.mShooter.forceDisable = true;
        BasePanelController.GetInstance().InterludeOtherPlayer.Refresh(friendInfo);
		BasePanelController.GetInstance().InterludeOtherPlayer.mObj.SetActive(true);
	}

    public bool randomMove = false;
    float currentSpaceTime = 0;

    float timeCount = 0;

    /// <summary>
    /// When both counters are zero, no interval is pending: that frame picks one from the
    /// configured [min, max] pair without advancing time. Later frames add deltaTime. For example,
    /// with a 3 s interval the move starts on the first frame past 3 s, both counters reset, and a
    /// new interval is chosen on the next frame.
    /// </summary>
    protected override void UpdateOperate()
    {
        if (!randomMove || 
            (InterludeManager.Instance != null && !InterludeManager.Instance.mCamera.enabled))
            return;
        if (currentSpaceTime == 0 && timeCount == 0)
        {
            currentSpaceTime = UnityEngine.Random.Range(GlobalConfig.GetInstance().mainSceneOtherPlayerRandomMoveSpaceTime[0],
                                                                    GlobalConfig.GetInstance().mainSceneOtherPlayerRandomMoveSpaceTime[1]
                                                                    );
        }
        else
        {
            timeCount += Time.deltaTime;
            if (timeCount > currentSpaceTime)
            {
                currentSpaceTime = 0;
                timeCount = 0;
                MoveToMapPos(GetRandomPos(), null);
            }
        }
    }

    Vector2 GetRandomPos()
    {
        // mapPosClamp holds the x range in its x and y components and the y range in z and w.
        float x = UnityEngine.Random.Range(InterludeRayShooter.mapPosClamp.x, InterludeRayShooter.mapPosClamp.y);
        float y = UnityEngine.Random.Range(InterludeRayShooter.mapPosClamp.z, InterludeRayShooter.mapPosClamp.w);

        return new Vector2(x, y);
    }


    /// <summary>
    /// Compares by count and membership only, so order is ignored. For example, [1,2] against [2,1]
    /// counts as unchanged, while [1,2] against [1,3] counts as changed.
    /// </summary>
    bool CheckEquipChanged(List<int> equipList)
	{
		if(_equipList.Count != equipList.Count)
		{
			return true;
		}
		else
		{
			for (var i = 0; i < equipList.Count; i++)
			{
				if(_equipList.Contains(equipList[i]) == false)
				{
					return true;
				}
			}
		}
		return false;
	}
}
