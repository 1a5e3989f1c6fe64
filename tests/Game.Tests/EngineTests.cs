using System;
using System.IO;
using UnityEngine;
using Xunit;

public class EngineTests
{
	static readonly string RunDir = Path.Combine(Path.GetTempPath(), "engine-tests-" + Guid.NewGuid().ToString("N"));

	public EngineTests()
	{
		Environment.SetEnvironmentVariable("GAME_RUN_DIR", RunDir);
	}

	[Fact]
	public void DropBoxRunsAwakeStartCoroutineAndDestroysItself()
	{
		PlayerLoop.Reset();
		GameObject box = new GameObject("box");
		Animation animation = box.AddComponent<Animation>();
		animation.clip = new AnimationClip { name = "drop", length = 0.5f };
		DropBoxController drop = box.AddComponent<DropBoxController>();
		Assert.Same(animation, drop.animation);
		drop.delayTime = 0.1f;
		drop.destoryTime = 0.2f;
		PlayerLoop.RunFrame();

		drop.Play();
		Assert.False(animation.isPlaying);
		PlayerLoop.RunSeconds(0.15f);
		Assert.True(animation.isPlaying);
		PlayerLoop.RunSeconds(0.55f);
		Assert.False(animation.isPlaying);
		Assert.True(box);
		PlayerLoop.RunSeconds(0.25f);
		Assert.True(box == null);
		Assert.False(drop);
	}

	[Fact]
	public void WaitForSecondsFollowsTimeScale()
	{
		GameObject go = new GameObject("button");
		UIButtonAnimProbe button = go.AddComponent<UIButtonAnimProbe>();
		button.anim = new AnimationClip { name = "press", length = 1f };
		PlayerLoop.RunFrame();
		Assert.NotNull(go.GetComponent<Animation>());

		Time.timeScale = 0f;
		try
		{
			go.SendMessage("OnClick");
			PlayerLoop.RunSeconds(2f);
			Assert.Equal(0, button.triggered);
			Time.timeScale = 1f;
			PlayerLoop.RunSeconds(1.1f);
			Assert.Equal(1, button.triggered);
		}
		finally
		{
			Time.timeScale = 1f;
			UnityEngine.Object.DestroyImmediate(go);
		}
	}

	public class UIButtonAnimProbe : UIButtonAnim
	{
		public int triggered;
		protected override void TriggerEventAfterAnim() { triggered++; }
	}

	[Fact]
	public void InactiveChildrenWakeWhenShownAgain()
	{
		GameObject root = new GameObject("effect");
		root.SetActive(false);
		GameObject holder = new GameObject("holder");
		holder.transform.parent = root.transform;
		GameObject child = new GameObject("child");
		child.transform.parent = holder.transform;
		CaptureScreen inner = child.AddComponent<CaptureScreen>();
		root.AddComponent<EffectDelayActive>();
		Assert.NotSame(inner, CaptureScreen.Instance);

		root.SetActive(true);
		Assert.False(child.activeSelf);
		Assert.NotSame(inner, CaptureScreen.Instance);
		PlayerLoop.RunFrame();
		PlayerLoop.RunFrame();
		Assert.True(child.activeInHierarchy);
		Assert.Same(inner, CaptureScreen.Instance);

		UnityEngine.Object.Destroy(root);
		Assert.Same(inner, CaptureScreen.Instance);
		PlayerLoop.RunFrame();
		Assert.Null(CaptureScreen.Instance);
		Assert.True(inner == null);
	}

	[Fact]
	public void CaptureWritesFileUnderRunFolderAtEndOfFrame()
	{
		GameObject go = new GameObject("capture");
		CaptureScreen capture = go.AddComponent<CaptureScreen>();
		string written = null;
		capture.Capture((tex, file) => written = file, "shot.jpg");
		Assert.Null(written);
		PlayerLoop.RunFrame();
		Assert.Equal(Path.Combine(RunDir, "persistent", "shot.jpg"), written.Replace('/', Path.DirectorySeparatorChar));
		Assert.True(File.Exists(written));
		UnityEngine.Object.DestroyImmediate(go);
	}

	[Fact]
	public void LevelLoadKeepsOnlyDontDestroyOnLoadObjects()
	{
		GameObject kept = new GameObject("screenshots");
		kept.AddComponent<ScreenshotManager>();
		GameObject dropped = new GameObject("capture");
		dropped.AddComponent<CaptureScreen>();

		AsyncOperation op = Application.LoadLevelAsync("LoadScene");
		Assert.False(op.isDone);
		Assert.True(dropped);
		PlayerLoop.RunFrame();
		Assert.True(op.isDone);
		Assert.Equal(1f, op.progress);
		Assert.Equal("LoadScene", Application.loadedLevelName);
		Assert.True(dropped == null);
		Assert.Null(CaptureScreen.Instance);
		Assert.True(kept);
		Assert.Same(kept.GetComponent<ScreenshotManager>(), ScreenshotManager.GetInstance());
		UnityEngine.Object.DestroyImmediate(kept);
	}

	[Fact]
	public void SettingsAssetIsFilledFromTheDataFolder()
	{
		PlatformMetaData meta = Resources.Load<PlatformMetaData>(PlatformMetaData.PLATFORM_METADATA_NAME);
		Assert.NotNull(meta);
		Assert.Equal("127.0.0.1", meta.slbHost);
		Assert.Equal(2234, meta.slbPort);
		Assert.Null(Resources.Load<TextAsset>("no/such/file"));
		GameObject prefab = Resources.Load<GameObject>("UI/NoSuchPanel");
		GameObject clone = (GameObject)UnityEngine.Object.Instantiate(prefab);
		Assert.Equal("NoSuchPanel(Clone)", clone.name);
		Assert.True(clone.activeInHierarchy);
		Assert.False(prefab.activeInHierarchy);
		UnityEngine.Object.DestroyImmediate(clone);
	}
}
