using Base;
using UnityEngine;
using Xunit;

[Collection("net")]
public class SocialJobTests
{
	const string MailBtn = "10007/opbtn_container/PreBaseTitle_Btn";

	// A typed line: it waits for its object, a frame on, then taps; the frames after it settle.
	static void Tap(string path)
	{
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find(path) != null), path);
		TestSupport.RunUntil(() => false, 300);
		PlayerInput.Tap(path);
		TestSupport.RunUntil(() => false, 500);
	}

	// The mail button's red dot (MailManager broadcasts it under UIType.Mail, the mail navigation id).
	static bool MailDot()
	{
		return PlayerInput.Find("10007/opbtn_container").transform.Find("opbtn_notif_site/opbtn_notif_icon").gameObject.activeSelf;
	}

	// Job 12, mail: the starting player's mail read and its attachment taken into the bag; then, with no mail left,
	// the mail button only tips (OpButton.OnClickBtn).
	// The red dot goes out once nothing is unread or left to take.
	[Fact]
	public void MailReadAndAttachmentTaken()
	{
		TestSupport.EnterMainScreen();
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find(MailBtn) != null));
		TestSupport.RunUntil(() => false, 500);
		Assert.True(MailDot());
		Tap(MailBtn);
		Tap("mail_item0");
		Assert.Equal("mail_title_label", PlayerInput.Find("mail_info_theme_label").GetComponent<UILabel>().text);
		Tap("mail_for_get_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("RewardTipPanel") != null));
		Assert.Equal(5, KnapsackManager.GetInstance().GetItemNum(1101));
		Assert.False(MailDot());

		PlayerInput.Tap(MailBtn);
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("WeakTipPanel") != null));
		Assert.Null(PlayerInput.Find("MailPanel"));
	}

	// Job 12, friends: the starting player's friend request accepted, the friend listed, a private line sent to it.
	[Fact]
	public void FriendAcceptedListedAndMessaged()
	{
		TestSupport.EnterMainScreen();
		Tap("10006/opbtn_container/PreBaseTitle_Btn");
		Tap("requestBtn");
		Tap("friend_three_btn");
		Tap("friendBtn");
		Assert.Equal("Ada", PlayerInput.Find("friendPreItem(Clone)/name").GetComponent<UILabel>().text);
		Tap("friendPreItem(Clone)");
		Assert.True(PlayerInput.Type("inputArea", "hello"));
		Tap("sendBtn");
		Assert.Equal("hello", PlayerInput.Find("rightDialogItem(Clone)/msgLabel").GetComponentInChildren<UILabel>().text);
	}
}
