using UnityEngine;
using Xunit;

public class EngineTests
{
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
	public void SettingsAssetIsFilledFromTheDataFolder()
	{
		PlatformMetaData meta = Resources.Load<PlatformMetaData>(PlatformMetaData.PLATFORM_METADATA_NAME);
		Assert.NotNull(meta);
		Assert.Equal("127.0.0.1", meta.slbHost);
		Assert.Equal(2234, meta.slbPort);
	}
}
