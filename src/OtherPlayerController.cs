/*
 * Drives another player's avatar on the world map. When randomMove is set, it waits a random
 * interval and then walks the avatar toward a random NPC position. RefreshModel loads the hero
 * model under `model` once, using the id stored by Init, so Init must come first. RefreshInfo
 * turns server JSON into a FriendInfo and an equipment list, sets the follower, and pushes name,
 * guild, VIP, honor, title and couple data into the head tip attached when the model was created.
 */
using System.Collections.Generic;
using UnityEngine;

public class OtherPlayerController : PlayerLocalCtrl
{
	public GameObject mount;

	public GameObject model;

	public FriendInfo friendInfo;

	public HeroModel heroModel;

	public bool randomMove;

	private List<int> _equipList = new List<int>();

	private float currentSpaceTime;

	private float timeCount;

	private int mModelId;

	private bool isCreateModel;

	public void Init(int modelId)
	{
		this.mModelId = modelId;
	}

	private void Start()
	{
	}

	protected override void UpdateOperate()
	{
		if (!this.randomMove)
		{
			return;
		}
		if (WorldMapManager.Instance != null && !WorldMapManager.Instance.mainCamera.enabled)
		{
			return;
		}
		// Both counters at zero marks a new cycle: a wait time is drawn from the configured [min,
		// max] pair and this frame ends there. Later frames add up deltaTime until it exceeds the
		// wait, then reset both to zero and move to a random target from 1 to 8, since the integer
		// Random.Range excludes its upper bound.
		if (this.currentSpaceTime == 0f && this.timeCount == 0f)
		{
			this.currentSpaceTime = Random.Range(GlobalConfig.GetInstance().mainSceneOtherPlayerRandomMoveSpaceTime[0], GlobalConfig.GetInstance().mainSceneOtherPlayerRandomMoveSpaceTime[1]);
			return;
		}
		this.timeCount += Time.deltaTime;
		if (this.timeCount > this.currentSpaceTime)
		{
			this.currentSpaceTime = 0f;
			this.timeCount = 0f;
			WorldMapManager.Instance.MovePlayerToTargetNpcPos(Random.Range(1, 9), this);
		}
	}

	public void RefreshModel()
	{
		// While fake-hidden, no hero is loaded here; the children of `model` are cleared when
		// dontInitOtherPlayer is set, and otherwise only the created flag is raised.
		if (WorldMapManager.Instance.isFakeHide)
		{
			if (this.isCreateModel && WorldMapManager.dontInitOtherPlayer)
			{
				BJUtility.ClearChild(this.model);
				this.isCreateModel = false;
			}
			else if (!this.isCreateModel && !WorldMapManager.dontInitOtherPlayer)
			{
				this.isCreateModel = true;
			}
			return;
		}
		// This branch checks InterludeManager's flag, not WorldMapManager's, and runs only once
		// per created flag.
		if (!this.isCreateModel && !InterludeManager.dontInitOtherPlayer)
		{
			HeroModel heroModel = CharactorFactory.GetInstance().LoadHero(this.mModelId, null, this.model);
			GameObject gameObject = heroModel.gameObject;
			gameObject.name = "again";
			gameObject.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			gameObject.transform.localRotation = Quaternion.Euler(60f, 0f, 0f);
			gameObject.transform.localPosition = new Vector3(0f, 1f, 0f);
			this.heroModel = heroModel;
			Object.Destroy(gameObject.GetComponent<AgentMaterialController>());
			Object.Destroy(gameObject.GetComponent<PlayerModel>());
			base.SetHeadTip(PlayerHeadTip.Create(base.gameObject).gameObject);
			this.isCreateModel = true;
		}
	}

	public void RefreshInfo(JsonValue infoJ, int followerId, bool isFriend, int titleType)
	{
		FriendInfo friendInfo = new FriendInfo(infoJ);
		List<int> list = new List<int>();
		JsonValue jsonValue = infoJ.Get("equipmentIds");
		friendInfo.isFriend = isFriend;
		friendInfo.SetTitleType(titleType);
		for (int i = 0; i < jsonValue.GetLength(); i++)
		{
			list.Add(jsonValue.Get(i).GetInt());
		}
		this.RefreshInfo(list, followerId, friendInfo);
	}

	public void RefreshInfo(List<int> equipList, int followerId, FriendInfo newInfo)
	{
		// A fake-hidden avatar with no model gets follower 0 instead of the requested one.
		if (WorldMapManager.Instance.isFakeHide && !this.isCreateModel)
		{
			base.RefreshFollower(0);
		}
		else
		{
			base.RefreshFollower(followerId);
		}
		// The new list is stored only when it differs and a hero model exists; otherwise the old
		// list is kept.
		if (this.CheckEquipChanged(equipList) && this.heroModel != null)
		{
			this._equipList = equipList;
		}
		this.friendInfo = newInfo;
		if (this.headTip_ != null)
		{
			this.headTip_.GetComponent<PlayerHeadTip>().Refresh(this.friendInfo.heroId, this.friendInfo.nickName, this.friendInfo.mGuildName, this.friendInfo.mGuildDuty, this.friendInfo.mVipLevel, this.friendInfo.honorId, false, this.friendInfo.GetTitleType(), this.friendInfo.GetCoulpeName());
		}
	}

	/// <summary>
	/// Returns true on a count mismatch or on any new id missing from the stored list; order is
	/// ignored. For example, [1,2] against a stored [2,1] gives false, and [1,1] against a stored
	/// [1,2] also gives false, because each 1 is found.
	/// </summary>
	public bool CheckEquipChanged(List<int> equipList)
	{
		if (this._equipList.Count != equipList.Count)
		{
			return true;
		}
		foreach (int current in equipList)
		{
			if (!this._equipList.Contains(current))
			{
				return true;
			}
		}
		return false;
	}
}
