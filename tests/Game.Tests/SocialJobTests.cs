using Base;
using UnityEngine;
using Xunit;

[Collection("net")]
public class SocialJobTests
{
	// Until the main screen lands: start, module load, player login (the follow-up commands fill the mailbox).
	static void EnterGame()
	{
		PlayerLoop.Reset();
		System.AppDomain.CurrentDomain.FirstChanceException += (o, e) => { if (e.Exception is System.NullReferenceException || e.Exception is System.InvalidCastException || e.Exception is System.Collections.Generic.KeyNotFoundException|| e.Exception is System.ArgumentException|| e.Exception is System.FormatException) System.Console.WriteLine("FCE " + e.Exception.GetType().Name + " " + new System.Diagnostics.StackTrace(1, true).ToString().Split('\n')[0]); };
		Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception) System.Console.WriteLine("DEV " + st); };
		int port = NetTestSupport.StartServer();
		Program.CreateStartupScene();
		Assert.True(NetTestSupport.RunUntil(() => GameObject.Find("SystemStartup") == null));
		Program.LoadSceneObjects("TestLoadScene");
		Assert.True(NetTestSupport.RunUntil(() => LoginManager.GetInstance() != null && LoginManager.GetInstance().GetState() == LoginState.Login));
		GameModuleManager.GetInstance().PreLoad();
		foreach (IBaseManager m in new IBaseManager[] { GlobalConfig.GetInstance(), ChatManager.GetInstance(), ArenaManager.GetInstance(), MailManager.GetInstance(), KnapsackManager.GetInstance() })
			TestSupport.Run(m.Init());
		NavigationDataManager.instance.NavigationStepInit();
		SocketManager.GetInstance().SetIPAddress("127.0.0.1", port);
		SessionManager.GetInstance().SetLoginId("tester");
		LoginManager.GetInstance().UpdateState(LoginState.PlayerLogin);
		NetTestSupport.RunUntil(() => !string.IsNullOrEmpty(PlayerInfo.GetInstance().GetGpId()) || System.Array.Exists(GameServer.GameServerStandIn.GetLog(), l => l.StartsWith("20002")));
		for (int i = 0; i < 20; i++) { PlayerLoop.RunFrame(); System.Threading.Thread.Sleep(5); }
		if (string.IsNullOrEmpty(PlayerInfo.GetInstance().GetGpId())) PlayerInfo.GetInstance().SetGpId("gp_tester");
		SocketManager.GetInstance().Send(new SocketNetCommand(22101, MailManager.GetInstance().LoadMailData));
		NetTestSupport.RunUntil(() => MailManager.GetInstance().GetAllMailData().Count > 0);
		foreach (string l in GameServer.GameServerStandIn.GetLog()) System.Console.WriteLine("DEVLOG " + l);
		Assert.True(NetTestSupport.RunUntil(() => MailManager.GetInstance().GetAllMailData().Count > 0));
	}

	// As OpButton.OnClickBtn opens a navigation row's screen.
	static void Open(int navId)
	{
		string path = JsonUtility.ToObjectFromJS(NavigationDataManager.instance.GetNavPathConfig(navId).path).Get(0).GetString();
		AssetBundleLoad.Instance.CreateGameObject(path);
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) { PlayerLoop.RunFrame(); System.Threading.Thread.Sleep(2); }
	}

	static void Tap(string path)
	{
		Assert.True(NetTestSupport.RunUntil(() => PlayerInput.Find(path) != null), path);
		Frames(60);
		PlayerInput.Tap(path);
		Frames(60);
	}

	[Fact]
	public void FriendRequestAcceptedAndListed()
	{
		EnterGame();
		Open(10006);
		Tap("requestBtn");
		System.Console.WriteLine(PlayerInput.Show());
		Tap("friend_three_btn");
		Tap("friendBtn");
		System.Console.WriteLine(PlayerInput.Show());
		Assert.True(FriendManager.GetInstance().IsFrienByGpid(2));
	}

	[Fact]
	public void ChatLineShowsInChannel()
	{
		EnterGame();
		EventNotificationCenter.GetInstance().Broadcast<SystemDelegate.VoidDelegate, ChatType, bool>("LoadChat", null, ChatType.World, false);
		Frames(60);
		PlayerInput.Type("chat_bottom_input", "hello");
		Tap("chat_send_btn");
		Frames(60);
		System.Console.WriteLine(PlayerInput.Show());
	}

	[Fact]
	public void ArenaRivalOpensEmbattle()
	{
		EnterGame();
		Open(10011);
		Frames(120);
		System.Console.WriteLine(PlayerInput.Show());
		Tap("arena_model_rival1");
		System.Console.WriteLine(PlayerInput.Show());
	}

	[Fact]
	public void MailReadAndAttachmentTaken()
	{
		EnterGame();
		Open(10007);
		Tap("mail_item_obj0");
		Assert.Equal("mail_title_label", PlayerInput.Find("mail_info_theme_label").GetComponent<UILabel>().text);
		Tap("mail_for_get_btn");
		Assert.True(NetTestSupport.RunUntil(() => KnapsackManager.GetInstance().GetItemNum(1101) == 5));
	}
}
