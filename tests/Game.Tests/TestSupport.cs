using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// What the tests share: config tables written where the game reads them, coroutines run to their end, and a
// run of the program from its start as a player takes it.
static class TestSupport
{
	public static void WriteConfig(string name, string text)
	{
		Directory.CreateDirectory(ConfigFileManager.ConfigRootPath());
		File.WriteAllText(ConfigFileManager.ConfigRootPath() + name + ".json", text);
	}

	public static void Run(IEnumerator routine)
	{
		while (routine.MoveNext())
		{
			if (routine.Current is IEnumerator inner)
			{
				Run(inner);
			}
		}
	}

	// A new player's run: a run folder of its own, the server stand-in with the starting player, the startup scene.
	public static void StartFresh()
	{
		PlayerLoop.Reset();
		EventNotificationCenter.GetInstance().Cleanup();
		Environment.SetEnvironmentVariable("GAME_RUN_DIR", Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N")));
		NetTestSupport.StartServer();
		Program.CreateStartupScene();
	}

	// From the start through quick login and Start to the main screen, by taps, past the new player's first guide task.
	public static void EnterMainScreen()
	{
		StartFresh();
		Tap("quickLoginBtn");
		Tap("startBtn");
		Assert.True(RunUntil(() => PlayerInput.Find("BasePanel/bottomContainer/BottomBasePanel(Clone)") != null));
		// A new player's first guide task: its dialog, then its arrow on the festival button; its end is sent as 20010.
		Tap("NewGuide_Dialog/mask_btn");
		Tap("focus_collider");
		Assert.True(RunUntil(() => !Base.GuideDataManager.GetInstance().IsGuiding()));
	}

	// A tap as a player gives it: once the object is there and its screen has settled; then the reply comes in.
	public static void Tap(string path)
	{
		Assert.True(RunUntil(() => PlayerInput.Find(path) != null), path + "\n" + PlayerInput.Show());
		RunUntil(() => false, 300);
		Assert.True(PlayerInput.Tap(path), path);
		RunUntil(() => false, 300);
		RunUntil(() => !ExecutionManager.GetInstance().HasTask());
	}

	// A label's text, or null while it is not there.
	public static string Text(string path)
	{
		return PlayerInput.Find(path)?.GetComponent<UILabel>().text;
	}

	// How many requests of a command the server has had in this process.
	public static int Sent(short code)
	{
		return GameServer.GameServerStandIn.GetLog().Count(l => l.StartsWith(code + " "));
	}

	// Replies come from the server's threads, so frames are spaced out in real time.
	public static bool RunUntil(Func<bool> condition, int milliseconds = 30000)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		while (clock.ElapsedMilliseconds < milliseconds)
		{
			if (condition())
				return true;
			PlayerLoop.RunFrame();
			System.Threading.Thread.Sleep(2);
		}
		return condition();
	}
}
