/*
 * Base scene descriptor that HTSceneManager loads and switches between: a name, whether loading
 * skips the additive loading scene, whether the scene comes from an asset bundle, and the UI state
 * applied when loading it. The hooks do nothing here; the manager calls OnPreUnLoad and OnPreLoad
 * before a load, then OnPostUnLoad and OnPostLoad after.
 */
using UnityEngine.SceneManagement;
using UnityEngine;


// scene基类，后续会进行逻辑扩展
public class HTScene
{
	protected string name_;
	protected bool isLoadDirect_;
	protected bool isLoadFromAsset_;
	protected SceneBackUIState mBackState;

	public virtual void Init() { }
	public virtual void Init(string name, bool isLoadDirect)
	{
		name_ = name;
		isLoadDirect_ = isLoadDirect;
	}

	public virtual void Init(string name)
	{
		// Defaults to the indirect path, where HTSceneManager.LoadScene runs LoadSceneImpl.
		Init(name, false);
	}

	public void SetBackUIState(SceneBackUIState state)
	{
		mBackState = state;
	}

	public SceneBackUIState GetSceneBackUIState()
	{
		return mBackState;
	}

	public void SetLoadFromAsset(bool isLoadFromAsset)
	{
		isLoadFromAsset_ = isLoadFromAsset;
	}

	public bool IsLoadFromAsset()
	{
		return isLoadFromAsset_;
	}

	public virtual string GetName()
	{
		return name_;
	}

	public virtual void OnPreLoad() { }
	public virtual void OnPostLoad(HTScene lastScene) { }
	public virtual void OnPreUnLoad(HTScene nextScene) { }
	public virtual void OnPostUnLoad() { }

	public virtual bool IsLoadDirect()
	{
		return isLoadDirect_;
	}

	public virtual bool IsBattleScene()
	{
		return false;
	}
}
