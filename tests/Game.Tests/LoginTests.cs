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

	// The startup scene's managers, as the program makes them.
	public static void CreateManagers()
	{
		if (SocketManager.GetInstance() == null)
		{
			PlayerLoop.Reset();
			Program.CreateStartupScene();
			PlayerLoop.RunFrame();
		}
	}

	public static bool RunUntil(System.Func<bool> condition) { return TestSupport.RunUntil(condition); }
}

[Collection("net")]
public class LoginTests
{
	// From the start, version check, server list, bundle and config sync, quick login, Start, player
	// data and the main screen, against the game server stand-in.
	[Fact]
	public void QuickLoginAndStartReachTheMainScreen()
	{
		JsonValue profile = null;
		TestSupport.EnterMainScreen();
		EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", json => profile = json);
		string[] log = GameServerStandIn.GetLog();
		Assert.Contains(log, l => l.StartsWith("304 ") && l.Contains("\"versionCode\":" + PlatformMetaData.Instance.versionCode));
		Assert.Contains(log, l => l.StartsWith("450 "));
		Assert.Contains(log, l => l.StartsWith("20002 ") && l.Contains(SessionManager.GetInstance().GetLoginId()));
		Assert.Equal(HTSceneManager.sceneMain, HTSceneManager.GetInstance().GetCurrentScene().GetName());
		Assert.Equal("gp_" + SessionManager.GetInstance().GetLoginId(), PlayerInfo.GetInstance().GetGpId());
		Assert.Null(PlayerInput.Find("InfoDlg(Clone)"));
	}

	// A login with no account shows the weak tip and the login panel stays.
	[Fact]
	public void LoginWithEmptyAccountShowsTipAndStays()
	{
		TestSupport.StartFresh();
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("loginBtn") != null));
		PlayerInput.Type("accountInput", string.Empty);
		int sent = GameServerStandIn.GetLog().Length;
		PlayerInput.Tap("loginBtn");
		PlayerLoop.RunFrames(5);
		Assert.NotNull(PlayerInput.Find("WeakTipPanel"));
		Assert.NotNull(PlayerInput.Find("loginBtn"));
		Assert.DoesNotContain(GameServerStandIn.GetLog().Skip(sent), l => l.StartsWith("401 "));
	}

	// An account login goes through, and the saved session keeps the account but not its password.
	[Fact]
	public void AccountLoginSavesNoPassword()
	{
		TestSupport.StartFresh();
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("loginBtn") != null));
		PlayerInput.Type("accountInput", "tester");
		PlayerInput.Type("pswInput", "secret123");
		PlayerInput.Tap("loginBtn");
		Assert.True(TestSupport.RunUntil(() => SessionManager.GetInstance().GetLoginId() == "tester"));
		string saved = JsonUtility.ToString(BJUtility.ReadJsonFromFile("UserData"));
		Assert.Contains("\"galrotraUser\":\"tester\"", saved);
		Assert.DoesNotContain("secret123", saved);
	}

	[Fact]
	public void UnreachableServerGivesNetErrorStatus()
	{
		TestSupport.StartFresh();
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("quickLoginBtn") != null && !ExecutionManager.GetInstance().HasTask()));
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
		TestSupport.StartFresh();
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("quickLoginBtn") != null));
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
