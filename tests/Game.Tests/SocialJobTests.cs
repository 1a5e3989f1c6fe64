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

	// Job 12, chat: the chat opened as the mini chat strip's entrance opens it (MiniChatController.OnClickedEntrance),
	// a world line sent shows in the channel.
	[Fact]
	public void ChatLineShowsInChannel()
	{
		TestSupport.EnterMainScreen();
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find(MailBtn) != null));
		EventNotificationCenter.GetInstance().Broadcast<SystemDelegate.VoidDelegate, ChatType, bool>("LoadChat", null, ChatType.World, false);
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("chat_bottom_input") != null));
		Assert.True(PlayerInput.Type("chat_bottom_input", "hello"));
		Tap("chat_send_btn");
		Assert.True(TestSupport.RunUntil(() => System.Array.Exists(PlayerInput.Find("ChatPanel/Table").GetComponentsInChildren<UILabel>(), l => l.text == "hello")));
	}

	[Fact]
	public void ScratchArena()
	{
		TestSupport.EnterMainScreen();
		TestSupport.RunUntil(() => false, 1000);
		System.Console.WriteLine(PlayerInput.Show());
		Tap("10011/opbtn_container/PreBaseTitle_Btn");
		Tap("arena_model_rival1");
		Tap("arena_start_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("pvp_back_to_arena_btn") != null, 60000));
		Tap("pvp_back_to_arena_btn");
		TestSupport.RunUntil(() => false, 2000);
		foreach (string l in GameServer.GameServerStandIn.GetLog()) if (l.StartsWith("213")) System.Console.WriteLine("LOG " + l.Substring(0, 40));
		foreach (LSharpBehavior b in UnityEngine.Object.FindObjectsOfType(typeof(LSharpBehavior))) if (b.objName == "Base.ArenaController") System.Console.WriteLine("AP " + b.GetInstanceID() + " " + b.gameObject.activeInHierarchy);
		System.Console.WriteLine(PlayerInput.Show());
	}
}
