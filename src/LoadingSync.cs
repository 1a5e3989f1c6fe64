/*
 * A MonoBehaviour that, once its Start runs, moves the game from the scene manager's loading scene
 * to its wait scene and shows progress on a slider. The coroutine calls the current scene's
 * OnPreUnLoad and the next scene's OnPreLoad, clears cached bundles, starts the async load, then
 * waits for unused assets to be released. It polls progress until the load is done, then calls the
 * current scene's OnPostUnLoad, the next scene's OnPostLoad and LoadFinished, in that order. The
 * object then destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoadingSync : MonoBehaviour 
{
	AsyncOperation loadValue_;
    public UISlider slider_;
    public float stayLongerTime_ = 0.8f;
    HTScene curScene_;
    HTScene nextScene_;
    bool isStart = false;
    int mStartCount = 0;

    public void Start()//it is nessary since we just call start when it is first created
    {
        StartCoroutine(DoLoadingImpl());
    }
	 
	 // Load the waiting scene asynchronously
	 IEnumerator DoLoadingImpl()
	 {
        HTSceneManager.GetInstance().SetLoadingScene(true);
        curScene_ = HTSceneManager.GetInstance().GetLoadingScene();
        nextScene_ = HTSceneManager.GetInstance().GetWaitScene();
        curScene_.OnPreUnLoad(nextScene_);
        nextScene_.OnPreLoad();
        
        AssetBundleLoad.Instance.UnloadCachedObjects(BJABPriority.hero);
        BJABManager.GetInstance().UnloadCacheWithoutCommon();
        // Keeps this object alive across the scene switch so the coroutine can run its post-load
        // steps before the object destroys itself.
        DontDestroyOnLoad(this.gameObject);
        if (nextScene_.IsLoadFromAsset())
        {
            loadValue_ = AssetBundleLoad.Instance.LoadLevelAsync(nextScene_.GetName());
        }
        else
        {
          loadValue_ = SceneManager.LoadSceneAsync(nextScene_.GetName()); 
        }
      
        // Set only after loadValue_ is assigned, so Update never reads the operation before it
        // exists.
        isStart = true;
        yield return StartCoroutine(ApplicationManager.GetInstance().UnloadUnusedAssetsCallback());
        BJDebug.LogCG(Time.realtimeSinceStartup+"Start loading "+loadValue_.progress);
        // Update also copies progress while isStart is true, so the slider can be written twice in
        // a frame.
        while (!loadValue_.isDone)
        {
            slider_.value = loadValue_.progress;
            BJDebug.LogCG(Time.time+"loading progress is "+loadValue_.progress);
            yield return 1;
        }

        BJDebug.LogCG(Time.realtimeSinceStartup+"finish the loading ");
        // This method should be before start the new scene
        curScene_.OnPostUnLoad();        

        
        // Should be called after the level is loaded
        nextScene_.OnPostLoad(curScene_);
        // One frame passes between OnPostLoad and LoadFinished, and another before the object is
        // destroyed.
        yield return 1;
        HTSceneManager.GetInstance().LoadFinished();
		yield return 1;

        Destroy(this.gameObject);                
    }
	 
	 void Update()
	 {
        if (isStart)
        {
                mStartCount++;
                slider_.value = loadValue_.progress;
                BJDebug.LogCG(Time.realtimeSinceStartup+"loading progress is "+loadValue_.progress);
        }
	 }
}
