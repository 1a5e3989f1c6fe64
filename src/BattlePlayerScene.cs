/*
 * A scene object for a battle that holds the battle data it was built with and a reference to the
 * scene shown before it. After loading, it hands that data to the player model to start the
 * battle, and on unload it puts the time scale back to normal.
 */
using UnityEngine;


public class BattlePlayerScene : HTScene
{
	//进入战斗前的场景
	protected HTScene mFromScene;

	//战斗数据
	protected JsonValue mParams;
	
	public BattlePlayerScene(JsonValue inParams, string inSceneName)
	{
		Init(inParams, inSceneName);
	}
	
	public void Init(JsonValue inParams, string inSceneName)
	{
		base.Init (inSceneName);
		this.mParams = inParams;
		// Sets how the UI is handled when leaving this scene back to another.
		this.mBackState = SceneBackUIState.removeContent;
	}
	
	//获取战斗数据
	public JsonValue GetBattleParams()
	{
		return this.mParams;
	}
	
	//获取上一个场景
	public HTScene GetLastScene()
	{
		return mFromScene;
	}
	
	//设置战斗前场景
	public void SetLastScene(HTScene fromScene)
	{
		this.mFromScene = fromScene;
	}

	public override void OnPreLoad()
	{
	}
	
	public override void OnPostLoad(HTScene lastScene)
	{
		// Runs only after the scene has loaded, so the battle starts with its objects already
		// present.
		TBDPlayerModel.GetInstance().StartBattle(mParams);
	}
	
	public override void OnPreUnLoad(HTScene nextScene)
	{
	}
	
	public override void OnPostUnLoad()
	{
		// Resets the time scale so a speed change made during the battle does not carry into the
		// next scene.
		Time.timeScale = 1.0f;
	}
	
	public override bool IsBattleScene()
	{
		return true;
	}
}
