// The host: the engine's player. It builds the startup scene's objects and runs frames.
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
	// The startup scene's manager object; its GameManager keeps it across level loads.
	static readonly string[] StartupManagers =
	{
		"GameManager", "ApplicationManager", "SessionManager", "GamePlatform", "HTSceneManager", "SocketManager",
		"PlayerInfo", "AssetBundleLoad", "BJABManager", "AudioManager", "GuideManager", "HeroManager",
		"EidolonManager", "KnapsackManager", "RewardManager", "UnitManager", "UnitFactory",
		"SkillManager", "MonsterManager", "NavigationManager", "NotifyContext", "RefEnv", "SeekletManager",
		"MobileSDKPlatformMsgHandler", "ScreenshotManager", "CaptureScreen", "PicUpload"
	};

	static readonly string[] StartupBehaviourManagers = { "Base.GuideDataManager", "Base.WeakGuideDataManager" };

	public static int Main(string[] args)
	{
		int frames = 1800;
		float seconds = -1f;
		bool fast = false;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--frames": frames = int.Parse(args[++i]); break;
				case "--seconds": seconds = float.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture); break;
				case "--fast": fast = true; break;
				default:
					Console.Error.WriteLine("usage: host [--frames N] [--seconds S] [--fast]");
					return 2;
			}
		}

		bool stop = false;
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop = true; };

		Application.logMessageReceived += OnLog;
		StartServer();
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
		CreateStartupScene();

		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		int frame = 0;
		while (!stop && !Application.isQuitRequested && frame < frames && (seconds < 0f || Time.unscaledTime < seconds))
		{
			PlayerLoop.RunFrame();
			frame++;
			if (!fast)
			{
				int wait = (int)(frame * PlayerLoop.DefaultDeltaTime * 1000f - clock.ElapsedMilliseconds);
				if (wait > 0) Thread.Sleep(wait);
			}
		}
		Console.WriteLine("[Host] stopped after " + frame + " frames");
		if (lastException != null)
			Console.WriteLine("[Host] the run stopped at the last exception: " + lastException);
		return 0;
	}

	static string lastException;

	// The player logs an exception thrown by a frame's code with one line; the host adds where it was thrown.
	static void OnLog(string condition, string stackTrace, LogType type)
	{
		if (type != LogType.Exception)
			return;
		string[] frames = (stackTrace ?? string.Empty).Split('\n', StringSplitOptions.RemoveEmptyEntries);
		lastException = condition + (frames.Length > 0 ? " " + frames[0].Trim() : string.Empty);
		Console.WriteLine("[Host] " + condition + Environment.NewLine + stackTrace);
	}

	static void StartServer()
	{
		int port = PlatformMetaData.Instance.slbPort;
		try
		{
			GameServer.GameServerStandIn.Start(port);
		}
		catch (System.Net.Sockets.SocketException e)
		{
			Debug.LogError("[Host] game server stand-in could not listen on 127.0.0.1:" + port + ": " + e.Message);
		}
	}

	// The loading scene holds the login screen; without its prefab the widgets are plain objects.
	static void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
	{
		if (scene.name != HTSceneManager.sceneLoadScene || LoginManager.GetInstance() != null)
			return;
		GameObject go = new GameObject("LoginPanel");
		go.SetActive(false);
		LoginManager login = go.AddComponent<LoginManager>();
		login.progressTxt = NGUITools.AddChild(go).AddComponent<UILabel>();
		login.progress = NGUITools.AddChild(go).AddComponent<UISlider>();
		login.nameText = NGUITools.AddChild(go).AddComponent<UILabel>();
		login.showServerText = NGUITools.AddChild(go).AddComponent<UILabel>();
		login.currentServerController = NGUITools.AddChild(go).AddComponent<ServerItemController>();
		login.currentServerController.serverName = NGUITools.AddChild(login.currentServerController.gameObject).AddComponent<UILabel>();
		login.currentServerController.serverNumFlag = NGUITools.AddChild(login.currentServerController.gameObject).AddComponent<UISprite>();
		login.startBtn = NGUITools.AddChild(go);
		go.SetActive(true);
	}

	public static void CreateStartupScene()
	{
		GameObject managers = new GameObject("GameManager");
		managers.SetActive(false);
		foreach (string name in StartupManagers)
		{
			Type t = typeof(SystemStartup).Assembly.GetType(name);
			if (t != null) managers.AddComponent(t);
			else Debug.LogWarning("[Host] startup manager " + name + " is not in the build");
		}
		// The sign key is set on the scene object in the editor; the stand-in server takes any key.
		SeekletManager seeklet = managers.GetComponent<SeekletManager>();
		if (seeklet != null)
			seeklet.ysArray = new SeekletManager.SeekletPair[] { new SeekletManager.SeekletPair { keyName = "cryptSign", value = "stand-in" } };
		managers.SetActive(true);
		// The guide managers wait on the scene for the login's guide event; RefEnv binds them by class name.
		foreach (string name in StartupBehaviourManagers)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = managers.transform;
			BaseBehavior.Create(go, name);
		}

		GameObject startup = new GameObject("SystemStartup");
		startup.AddComponent<SystemStartup>();
	}
}
