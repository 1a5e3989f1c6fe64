using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Holds a behaviour reference and a three-argument callback field, with no other behaviour.
/// </summary>
public class HeroStoryTest
{
	private LSharpBehavior mBehavior;
	private Action<HeroStoryTest, HeroStoryTest, HeroStoryTest> storyCallback;

	//构造函数
	public HeroStoryTest(LSharpBehavior behavior)
	{
		mBehavior = behavior;
	}
}
