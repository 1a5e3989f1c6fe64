using System.Linq;
using GameServer;
using UnityEngine;
using JsonCSTool;
using Xunit;

// Shared set-up of the start-up and login tests: the scene managers the host creates, and the game server stand-in.
static class NetTestSupport
{
	public static int StartServer()
	{
		int port = GameServerStandIn.Start(0);
		PlatformMetaData.Instance.slbHost = "127.0.0.1";
		PlatformMetaData.Instance.slbPort = port;
		return port;
	}

	public static void CreateManagers()
	{
		if (SocketManager.GetInstance() == null)
		{
			GameObject go = new GameObject("Managers");
			go.SetActive(false);
			go.AddComponent<ApplicationManager>();
			go.AddComponent<SessionManager>();
			go.AddComponent<GamePlatform>();
			go.AddComponent<HTSceneManager>();
			go.AddComponent<GameManager>();
			go.AddComponent<SocketManager>();
			go.AddComponent<PlayerInfo>();
			go.AddComponent<SeekletManager>().ysArray = new SeekletManager.SeekletPair[] { new SeekletManager.SeekletPair { keyName = "cryptSign", value = "stand-in" } };
			go.SetActive(true);
			PlayerLoop.RunFrame();
		}
	}

	// The login screen of the loading scene without its prefab: its widgets are plain objects.
	public static LoginManager CreateLoginManager()
	{
		if (LoginManager.GetInstance() != null)
			return LoginManager.GetInstance();
		GameObject go = new GameObject("LoginPanel");
		go.SetActive(false);
		LoginManager login = go.AddComponent<LoginManager>();
		login.progressTxt = new GameObject("progressTxt").AddComponent<UILabel>();
		login.progress = new GameObject("progress").AddComponent<UISlider>();
		login.nameText = new GameObject("nameText").AddComponent<UILabel>();
		login.showServerText = new GameObject("showServerText").AddComponent<UILabel>();
		login.currentServerController = new GameObject("currentServer").AddComponent<ServerItemController>();
		login.currentServerController.serverName = new GameObject("serverName").AddComponent<UILabel>();
		login.currentServerController.serverNumFlag = new GameObject("serverNumFlag").AddComponent<UISprite>();
		login.startBtn = new GameObject("startBtn");
		// Start begins the login at Init; without the bundle screen's prefab it stops at SyncBundle.
		go.SetActive(true);
		RunUntil(() => login.GetState() == LoginState.SyncBundle);
		return login;
	}

	// Replies come from the server's threads, so frames are spaced out in real time.
	public static bool RunUntil(System.Func<bool> condition)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		while (clock.ElapsedMilliseconds < 15000)
		{
			if (condition())
				return true;
			PlayerLoop.RunFrame();
			System.Threading.Thread.Sleep(5);
		}
		return condition();
	}
}

[Collection("net")]
public class LoginTests
{
	[Fact]
	public void LoginExchangeWithServerReachesPlayerData()
	{
		int port = NetTestSupport.StartServer();
		NetTestSupport.CreateManagers();
		LoginManager login = NetTestSupport.CreateLoginManager();

		// Version check, then the server list from the stand-in, then on to the bundle steps.
		login.UpdateState(LoginState.VersionCheck);
		Assert.True(NetTestSupport.RunUntil(() => login.GetState() != LoginState.VersionCheck && login.GetState() != LoginState.LoadServer));
		Assert.Equal(port, SessionManager.GetInstance().GetCurrentServer().GetPort());
		Assert.Equal("127.0.0.1", SessionManager.GetInstance().GetCurrentServer().GetHost());
		Assert.Contains(GameServerStandIn.GetLog(), l => l.StartsWith("304 ") && l.Contains("\"versionCode\":" + PlatformMetaData.Instance.versionCode));

		// Player login on the chosen server: the profile the server computed reaches the modules.
		SocketManager.GetInstance().SetIPAddress("127.0.0.1", port);
		SessionManager.GetInstance().SetLoginId("tester");
		JsonValue profile = null;
		EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", json => profile = json);
		login.UpdateState(LoginState.PlayerLogin);
		Assert.True(NetTestSupport.RunUntil(() => profile != null));
		Assert.Equal("gp_tester", profile.Get("gpId").GetString());
	}

	[Fact]
	public void ServerErrorStatusTakesLoginFailPath()
	{
		int port = NetTestSupport.StartServer();
		NetTestSupport.CreateManagers();
		LoginManager login = NetTestSupport.CreateLoginManager();
		SocketManager.GetInstance().SetIPAddress("127.0.0.1", port);

		// No login id: the server finds no player row (1014), a status no global handler takes, so
		// the login's own fail path sends it back to Idle.
		SessionManager.GetInstance().SetLoginId(string.Empty);
		login.UpdateState(LoginState.PlayerLogin);
		Assert.True(NetTestSupport.RunUntil(() => login.GetState() == LoginState.Idle));
	}

	[Fact]
	public void UnreachableServerGivesNetErrorStatus()
	{
		PlayerLoop.Reset();
		NetTestSupport.CreateManagers();
		// A port nobody listens on: the call fails and the handler makes the -2000 reply itself;
		// a non-blocking command hands it to its fail callback without the retry dialog.
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int freePort = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();

		JsonValue failed = null;
		SocketNetCommand cmd = new SocketNetCommand(304, json => { }, json => failed = json);
		cmd.SetHost("127.0.0.1");
		cmd.SetPort(freePort);
		cmd.SetIsBlock(false);
		cmd.UnAddGID();
		SocketManager.GetInstance().Send(cmd);
		Assert.True(NetTestSupport.RunUntil(() => failed != null));
		Assert.Equal(NetStatusCode.NET_ERROR, failed.Get("sc").GetInt());
		Assert.False(ExecutionManager.GetInstance().HasTask());
	}

	[Fact]
	public void BlockingCommandsAnswerInSendOrder()
	{
		NetTestSupport.StartServer();
		NetTestSupport.CreateManagers();
		System.Collections.Generic.List<int> order = new System.Collections.Generic.List<int>();
		foreach (short code in new short[] { 304, 20001, 311 })
		{
			short c = code;
			SocketNetCommand cmd = new SocketNetCommand(c, json => order.Add(c));
			cmd.SetHost("127.0.0.1");
			cmd.SetPort(PlatformMetaData.Instance.slbPort);
			cmd.UnAddGID();
			SocketManager.GetInstance().Send(cmd);
		}
		Assert.True(NetTestSupport.RunUntil(() => order.Count == 3));
		Assert.Equal(new[] { 304, 20001, 311 }, order.ToArray());
	}
}
