// The host: the engine's player. It builds the startup scene's objects and runs frames.
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		// The run ends at whichever limit comes first: the frame count, the seconds limit
		// (negative means none), Ctrl+C or a quit request.
		int frames = 1800;
		float seconds = -1f;
		bool fast = false;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				// A flag given without its value reads past the end of args and throws. A value
				// that does not parse throws FormatException.
				case "--frames": frames = int.Parse(args[++i]); break;
				// The invariant culture makes "2.5" parse the same under any locale.
				case "--seconds": seconds = float.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture); break;
				case "--fast": fast = true; break;
				default:
					Console.Error.WriteLine("usage: host [--frames N] [--seconds S] [--fast]");
					return 2;
			}
		}

		bool stop = false;
		// Cancelling the default handling keeps the process alive, so the loop finishes its
		// current frame and prints the summary.
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop = true; };

		// The log hook is attached before the server and the startup scene are created, so
		// exceptions raised during setup are also recorded.
		Application.logMessageReceived += OnLog;
		StartServer();
		CreateStartupScene();

		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		int frame = 0;
		while (!stop && !Application.isQuitRequested && frame < frames && (seconds < 0f || Time.unscaledTime < seconds))
		{
			PlayerLoop.RunFrame();
			frame++;
			// Input runs after the frame, so it sees screens that the frame just opened.
			PlayerInput.Frame(fast);
			if (!fast)
			{
				// Frame n is due n times DefaultDeltaTime after start. For example, if the delta
				// were 0.02 s, frame 50 is due at 1000 ms, and at 940 ms elapsed the loop sleeps
				// 60 ms. A late frame gets no sleep, so the loop catches up.
				int wait = (int)(frame * PlayerLoop.DefaultDeltaTime * 1000f - clock.ElapsedMilliseconds);
				if (wait > 0) Thread.Sleep(wait);
			}
		}
		Console.WriteLine("[Host] stopped after " + frame + " frames");
		// Only the most recent exception is kept, because each one overwrites lastException.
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
		// The first non-empty line of the stack trace is taken as the place where the exception
		// was thrown.
		string[] frames = (stackTrace ?? string.Empty).Split('\n', StringSplitOptions.RemoveEmptyEntries);
		lastException = condition + (frames.Length > 0 ? " " + frames[0].Trim() : string.Empty);
		Console.WriteLine("[Host] " + condition + Environment.NewLine + stackTrace);
	}

	static void StartServer()
	{
		int port = PlatformMetaData.Instance.slbPort;
		try
		{
			// Only a SocketException is caught, so the host keeps running without a listener. Any
			// other exception ends Main.
			GameServer.GameServerStandIn.Start(port);
		}
		catch (System.Net.Sockets.SocketException e)
		{
			// This logs at Error level, which OnLog ignores, so it does not become lastException.
			Debug.LogError("[Host] game server stand-in could not listen on 127.0.0.1:" + port + ": " + e.Message);
		}
	}

	// A scene's root objects are made when it loads, from Scenes/<name>.json: what the engine's scene file holds.
	static void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
	{
		LoadSceneObjects(scene.name);
	}

	public static void LoadSceneObjects(string sceneName)
	{
		// The file is found relative to the executable's folder rather than the working directory.
		// A missing file silently creates no objects.
		string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Scenes", sceneName + ".json");
		if (System.IO.File.Exists(file))
			PrefabFile.InstantiateScene(System.IO.File.ReadAllText(file));
	}

	public static void CreateStartupScene()
	{
		// Removing the handler before adding it keeps repeated calls from subscribing twice.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
		// The startup scene's objects are created directly here rather than through the
		// sceneLoaded handler.
		LoadSceneObjects("SystemStartup");
	}
}
