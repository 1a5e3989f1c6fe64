using Base;
using UnityEngine;
using Xunit;

[Collection("net")]
public class SocialJobTests
{
	const string MailBtn = "10007/opbtn_container/PreBaseTitle_Btn";
	const string ArenaBtn = "10011/opbtn_container/PreBaseTitle_Btn";

	// The mail button's red dot (MailManager broadcasts it under UIType.Mail, the mail navigation id).
	static bool MailDot()
	{
		return PlayerInput.Find("10007/opbtn_container").transform.Find("opbtn_notif_site/opbtn_notif_icon").gameObject.activeSelf;
	}

	// Mail: the starting player's mail read and its attachment taken into the bag; then, with no mail left,
	// the panel shows its no-mail tip and, once closed, the mail button only tips (OpButton.OnClickBtn).
	// The red dot goes out once nothing is unread or left to take.
	[Fact]
	public void MailReadAndAttachmentTaken()
	{
		TestSupport.EnterMainScreen();
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find(MailBtn) != null));
		TestSupport.RunUntil(() => false, 500);
		Assert.True(MailDot());
		TestSupport.Tap(MailBtn);
		TestSupport.Tap("mail_item0");
		Assert.True(TestSupport.RunUntil(() => TestSupport.Text("mail_info_theme_label") == "mail_title_label"));
		TestSupport.Tap("mail_for_get_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("RewardTipPanel") != null));
		Assert.Equal(5, KnapsackManager.GetInstance().GetItemNum(1101));
		Assert.True(TestSupport.RunUntil(() => !MailDot()));
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("MailPanel/no_mail_tip_obj") != null));
		TestSupport.Tap("exit_mail_button");

		PlayerInput.Tap(MailBtn);
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("WeakTipPanel") != null));
		Assert.Null(PlayerInput.Find("MailPanel"));
	}

	// Friends: the starting player's friend request accepted, the friend listed, a private line sent to it.
	[Fact]
	public void FriendAcceptedListedAndMessaged()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap("10006/opbtn_container/PreBaseTitle_Btn");
		TestSupport.Tap("requestBtn");
		TestSupport.Tap("friend_three_btn");
		TestSupport.Tap("friendBtn");
		Assert.True(TestSupport.RunUntil(() => TestSupport.Text("friendPreItem(Clone)/name") == "Ada"));
		TestSupport.Tap("friendPreItem(Clone)");
		Assert.True(TestSupport.RunUntil(() => TestSupport.Text("rightTopName") == "Ada"));
		Assert.True(PlayerInput.Type("inputArea", "hello"));
		TestSupport.Tap("sendBtn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("rightDialogItem(Clone)/msgLabel")?.GetComponentInChildren<UILabel>().text == "hello"));
	}

	// Chat: the guild's mini chat strip opens the chat (MiniChatController.OnClickedEntrance, ChatManager.ChatInit),
	// a line sent shows in the channel.
	[Fact]
	public void ChatLineShowsInChannel()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap("10026/opbtn_container/PreBaseTitle_Btn");
		TestSupport.Tap("GuildPanel/guild_applylisttab_go");
		TestSupport.Tap("guild_createguild_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Type("guild_nameinput_input", "mine")));
		TestSupport.Tap("guild_create_btn");
		TestSupport.Tap("chatEnterCollider");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Type("chat_bottom_input", "hello")));
		TestSupport.Tap("chat_send_btn");
		Assert.True(TestSupport.RunUntil(() => System.Array.Exists(PlayerInput.Find("ChatPanel/Table").GetComponentsInChildren<UILabel>(), l => l.text == "hello")));
	}

	// Arena: a rival challenged from the arena screen, the fight played through the battle scene, its end
	// panel showing the rival's rank taken.
	[Fact]
	public void ArenaFightTakesRivalsRank()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap(ArenaBtn);
		Assert.True(TestSupport.RunUntil(() => TestSupport.Text("arena_rankvalue_label") == "20"));
		TestSupport.Tap("arena_model_rival1");
		Assert.True(TestSupport.RunUntil(() => TestSupport.Text("arena_rightrank_label") == "13"));
		TestSupport.Tap("arena_start_btn");
		Assert.True(TestSupport.RunUntil(() => TestSupport.Text("battle_end_current_value") == "13", 60000));
	}

	// Harmless mistake: with no battle times left, starting a fight offers the code's cost dialog and sends nothing.
	[Fact]
	public void ArenaWithoutBattleTimesOffersPurchase()
	{
		TestSupport.EnterMainScreen();
		for (int i = 0; i < 5; i++)
		{
			SocketNetCommand fight = new SocketNetCommand(21301, json => { });
			fight.AddField("targetGpId", "107");
			SocketManager.GetInstance().Send(fight);
		}
		TestSupport.Tap(ArenaBtn);
		TestSupport.Tap("arena_model_rival1");
		TestSupport.Tap("arena_start_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("NewCostTipDialog") != null));
		Assert.Null(PlayerInput.Find("pvpBattleEndPanel"));
	}
}
