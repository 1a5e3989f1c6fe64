/*
 * Scene registered as "VisitScene" that keeps the scene it was entered from, set by SetLastScene
 * and read by GetLastScene. The load callbacks do nothing, and the unload callbacks only log.
 */
using UnityEngine;

public class VisitPlayerScene:HTScene
{
	protected HTScene fromScene_;
	
	public void Init()
	{
		base.Init("VisitScene");
	}

    public HTScene GetLastScene()
    {
        return this.fromScene_;
    }

	public void SetLastScene(HTScene fromScene)
	{
		this.fromScene_ = fromScene;
	}

	
	public override void OnPreLoad()
	{
			
	}
	
	/// <summary>
	/// 场景加载完成回调
	/// </summary>
	public override void OnPostLoad (HTScene lastScene)
	{
	}
	
	/// <summary>
	/// 场景卸载前回调
	/// </summary>
	public override void OnPreUnLoad (HTScene nextScene)
	{
		Debug.Log ("......OnPreUnLoad");
	}
	
	/// <summary>
	/// 场景卸载后回调
	/// </summary>
	public override void OnPostUnLoad()
	{
		Debug.Log ("......");
	}

}
