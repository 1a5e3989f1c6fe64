/*
 * Drives one reward box on the guild activity progress bar. Create clones the item under a parent
 * and calls Init, which reads the box's target score, shows it and places the box horizontally in
 * proportion to that score. RefreshState compares guild activity with the target and with the
 * claimed-box map to pick one of three looks: closed, opened or claimable. Clicking a claimable
 * box requests the reward from the server; otherwise the click opens the reward preview panel.
 */
using UnityEngine;
using Base;
namespace Base{
public class GuildDonateActiveController
{
	private LSharpBehavior mBehavior;

	private int mBoxId;
	private int mTargetScore;
	private bool mCanGain;

	private UISprite mBoxBtn;
	private UISprite mBoxBg;
	private UILabel mScoreLab;

	public GuildDonateActiveController(LSharpBehavior behavior)
	{
		mBehavior = behavior;
		InitModol ();
	}

	public static GuildDonateActiveController Create(GameObject parent,GameObject item,int boxId,float unitDes)
	{
		GameObject obj = NGUITools.AddChild (parent, item);
		GuildDonateActiveController Controller = BaseBehavior.GetControllerObj<GuildDonateActiveController> (obj);
		Controller.Init (boxId,unitDes);
		return Controller;
	}

	void InitModol()
	{
		mBoxBtn = mBehavior.GetSprite ("box_btn");
		mBoxBg = mBehavior.GetSprite ("box_bg");

		mScoreLab = mBehavior.GetLabel ("box_socre");
	}

	void Init(int boxId,float unitDes)
	{
		// Init does not call RefreshState, so a click opens the preview until RefreshState runs
		// and finds the box claimable.
		mCanGain = false;

		mBoxId = boxId;
		mTargetScore = GuildManager.GetInstance ().GetGuildActiveBoxById (boxId).GetScore ();
		mScoreLab.text = mTargetScore.ToString ();
		// The x position is unitDes times the score, truncated to int. For example, unitDes 2.5
		// and score 30 give x = 75.
		float position = unitDes * mTargetScore;
		mBehavior.transform.localPosition = new Vector3 ((int)position, mBehavior.transform.localPosition.y, mBehavior.transform.localPosition.z);

		UIEventListener.Get (mBoxBtn.gameObject).onClick = OnShowBox;
	}

	void OnShowBox(GameObject go)
	{
		if (!mCanGain) {
			GuildDonateActiveRewardController.Create(mBoxId);
		} else {
			SocketNetCommand command = new SocketNetCommand (NetProtocol.ON_GET_GUILD_DONATE_BOX, GainSuccess);
			command.AddField ("id", mBoxId);
			SocketManager.GetInstance ().Send (command);
		}
	}

	void GainSuccess(JsonValue json)
	{
		// The box is recorded as claimed before RefreshState runs, so the refresh switches it to
		// the opened look.
		GuildManager.GetInstance ().AddReciveActiveBoxMap (mBoxId);
		RefreshState ();
		RewardManager.GetInstance ().ProcessCurrency (json, true, false);
	}

	public void RefreshState()
	{
		int curActive = GuildManager.GetInstance ().GetGuildActive ();
		if (curActive < mTargetScore) {
			mBoxBtn.spriteName = "box_close";
			mBoxBg.spriteName = "hd_jindu_kedu_bg";
			mBoxBtn.gameObject.GetComponent<Animation>().enabled = false;
			mCanGain = false;
		} else {
			if (GuildManager.GetInstance ().GetReciveActiveBox ().ContainsKey (mBoxId)) {
				mBoxBtn.spriteName = "box_opened";
				mBoxBg.spriteName = "hd_jindu_kedu_bg";
				mBoxBtn.gameObject.GetComponent<Animation>().enabled = false;
				mBoxBtn.gameObject.GetComponent<BoxCollider>().enabled = false;
				mCanGain = false;
			} else {
				mBoxBtn.spriteName = "box_can_open";
				mBoxBg.spriteName = "hd_jindu_kedu_on_bg";
				mBoxBtn.gameObject.GetComponent<Animation>().enabled = true;
				mCanGain = true;
			}
		}
	}
}
}
