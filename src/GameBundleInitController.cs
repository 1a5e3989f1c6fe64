/*
 * Clears loaded resources and reloads game modules after the bundle sync step of login. Create
 * instantiates the "GameBundleInitialize" prefab and Init starts RequestSync. RequestSync first
 * unloads event listeners, cached objects, every bundle and unused assets, then picks a load path
 * by asset-bundle and resource-binder settings. LoadRes loads modules and moves login to the Login
 * state before the common bundle loads. mIsDone turns true once loading has been started, not when
 * LoadRes finishes.
 */
#define PROFILE_LOG
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameBundleInitController : MonoBehaviour
{
    bool mIsDone;
    UILabel mProgressTxt;
    UISlider mProgress;
    bool mIsNotifDone;

    double mDownloadSize;
    double mCurDownloadSize;

    public static GameBundleInitController Create()
    {
        GameObject go = GameObject.Instantiate(Resources.Load("GameBundleInitialize") as GameObject);
        GameBundleInitController ctrl = go.GetComponent<GameBundleInitController>();
        ctrl.Init();
        return ctrl;
    }

    public void Init()
    {
        LoginManager.GetInstance().progressTxt.text = string.Empty;
        LoginManager.GetInstance().EnableProgress(true);
        StartCoroutine(RequestSync());
    }

    public IEnumerator RequestSync()
    {
        mIsDone = false;
        mProgressTxt = LoginManager.GetInstance().progressTxt;
        mProgress = LoginManager.GetInstance().progress;
        BJDebug.LogCR("GameBundleInitController");
        if (PlatformMetaData.Instance.isUseAssetBundle)
        {
            LoginManager.GetInstance().EnableProgress(false);
            BJDebug.LogCR("************load local res ");

            ioo.resourceManager.LoadLocalResConfig();
            BJDebug.LogCR("the ab version is " + ioo.resourceManager.LocalResConfig.versionConfig.version);
            // Unloading is awaited so the reload does not start while old assets are still being
            // released.
            yield return StartCoroutine(UnloadRes());
            // Started without waiting, so mIsDone below is set while modules are still loading.
            StartCoroutine(LoadRes());

            mIsDone = true;
        }
        else
        {
            yield return StartCoroutine(UnloadRes());
            if (!PlatformMetaData.Instance.isResBinder)
            {
                // Without asset bundles or the resource binder, modules and common resources load
                // directly and are awaited.
                yield return StartCoroutine(RefEnv.Instance.LoadAllModule());
                yield return StartCoroutine(AssetBundleLoad.Instance.GetABCache().LoadCommonResWithoutAB());
            }
            else
            {
                StartCoroutine(LoadRes());
            }
            mIsDone = true;
        }

        StatManager.GetInstance().OnSDKEvent("finish_sync_res");
        yield return 0;
    }

    IEnumerator LoadRes()
    {
        yield return StartCoroutine(RefEnv.Instance.LoadAllModule());
        // Login moves on as soon as modules are loaded; the common bundle continues loading
        // afterwards.
        SyncBundleSuccess();
        yield return StartCoroutine(AssetBundleLoad.Instance.LoadCommonBundle());
    }

    IEnumerator UnloadRes()
    {
        // Listeners are cleared first so nothing reacts to objects that are about to be unloaded.
        EventNotificationCenter.GetInstance().Cleanup();
        AssetBundleLoad.Instance.UnloadCachedObjects(BJABPriority.removeAll);
        BJABManager.GetInstance().UnloadAllBundles();
        yield return StartCoroutine(ApplicationManager.GetInstance().UnloadUnusedAssetsCallback());
    }

    public bool IsDone()
    {
        return mIsDone;
    }


    void SyncBundleSuccess()
    {
        LoginManager.GetInstance().OpenNotice();
        LoginManager.GetInstance().UpdateState(LoginState.Login);
        End();
    }
    public void End()
    {
    }
}
