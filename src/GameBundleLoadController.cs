/*
 * Runs the asset-bundle update step of login and shows progress on LoginManager's label and
 * slider. RequestSync asks the server for a download URL and then polls mIsDone each frame.
 * GetDownloadUrlSuccess sets mIsDone directly when no hot update is flagged; otherwise DownloadAB
 * fetches the resource config and downloads either one zip pack or each changed bundle, setting
 * mIsDone at the end. Each error dialog parks its coroutine on mIsNotifDone until InfoFinish runs.
 * After that, the config fetch and single-bundle downloads retry. Success moves login to
 * SyncDownloadBundle, a failed URL request moves it to ServerMaintain, and both destroy the panel.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class GameBundleLoadController : MonoBehaviour
{
	private bool mIsDone = false;
    private bool mIsSyncFinish = false;
    private UILabel mProgressTxt;
    private UISlider mProgress;
	public static GameBundleLoadController Create()
    {
		// The panel comes from Resources rather than a bundle, because bundles may not be
		// downloaded yet; Init starts the coroutine immediately.
		GameObject go = Resources.Load("GameBundleLoadPanel") as GameObject;
		GameObject panelObj = GameObject.Instantiate(go);

		GameBundleLoadController loadController = panelObj.GetComponent<GameBundleLoadController>();

        loadController.Init();

        return loadController;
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
        BJDebug.LogCR("RequestSync");
        // When bundles are not used or no update is needed, the download phase is skipped and
        // success is reported straight away.
        if (PlatformMetaData.Instance.isUseAssetBundle && PlatformMetaData.Instance.isNeedUpdateRes)
        {
            LoginManager.GetInstance().EnableProgress(true);

            // download assets
            RequestDownloadUrl();
            // Waits one frame at a time; mIsDone is set either by the URL reply when there is no
            // hot update or at the end of DownloadAB.
            while (!mIsDone)
            {
                yield return 0;
            }
        }

        StatManager.GetInstance().OnSDKEvent("finish_down_res");


        SyncBundleSuccess();

        yield return 0;
    }

    private bool mIsNotifDone = false;
    private double mDownloadSize;
    private double mCurDownloadSize;
    private void RequestDownloadUrl()
    {
        // The request goes to the slbHost and slbPort endpoint with the client versionCode; the
        // reply arrives in GetDownloadUrlSuccess or GetDownloadUrlFail.
        SocketNetCommand getDownloadUrl = new SocketNetCommand(this,200, GetDownloadUrlSuccess, GetDownloadUrlFail);
        getDownloadUrl.SetHost(PlatformMetaData.Instance.slbHost);
        getDownloadUrl.SetPort(PlatformMetaData.Instance.slbPort);
        getDownloadUrl.AddField("versionCode", PlatformMetaData.Instance.versionCode);
        getDownloadUrl.UnAddGID();
        SocketManager.GetInstance().Send(getDownloadUrl);
    }

    private IEnumerator DownloadZip()
    {
        byte[] bytes = null;
        // The full pack is always named "data.zip" under the URL stored by GetDownloadUrlSuccess.
        string downloadName = ioo.resourceManager.GetDownloadUrl() + "data.zip";

        using( WWW www = new WWW(downloadName))
        {
            
            string progressInfoText = LanguageManager.GetInstance().GetText("sync_bundle_downloading_zip_pack", "下载资源包中 完成{0}%");
            while (!www.isDone)
            {
                mProgress.value = www.progress;
                mProgressTxt.text = string.Format(progressInfoText, (int)(www.progress * 100));
                
                yield return 1;
            }

            // A failed pack download shows the error and waits for it to be dismissed without
            // retrying here; the caller still runs DownloadAB afterwards.
            if (www.error != null)
            {
                BJDebug.LogCG("download file:" + downloadName + " fail --" + www.error);
                mIsNotifDone = false;
                BasicWidgetFactory.GetInstance().CreateInfoDlg(InfoFinish, www.error);

                while (!mIsNotifDone)
                {
                    yield return 1;
                }
            }
            else
            {
                bytes = www.bytes;
                FileZipUnZip unzip = new FileZipUnZip();
                progressInfoText = LanguageManager.GetInstance().GetText("sync_bundle_unpack_file", "解压文件中({0}/{1})");
                // Unpacks into the local bundle root and reports per file: file 3 of 12 sets the
                // slider to 0.25.
                yield return StartCoroutine(unzip.UnpackFilesAsync(bytes, ResourceManager.LocalBundleRootPath(), (int index, int count) =>
                {
                    mProgress.value = 1.0f * index / (count * 1.0f);
                    mProgressTxt.text = string.Format(progressInfoText, index, count);
                }));

                // The local resource config is cleared before DownloadAB runs again against the
                // unpacked files.
                ioo.resourceManager.ClearLocalResConfig();

                BJDebug.LogCG("down file success:" + downloadName);
            }
        }
    }
    private IEnumerator DownloadAB()
    {
        // Retries fetching the resource config with no limit; each failure shows the error text
        // and waits for the user before trying again.
        do
        {
            ioo.resourceManager.ClearErrorCode();
            yield return StartCoroutine(ioo.resourceManager.DownloadResConfigBundle(mProgress));
            if (ioo.resourceManager.IsError())
            {
                mIsNotifDone = false;
                BasicWidgetFactory.GetInstance().CreateInfoDlg(InfoFinish, LanguageManager.GetInstance().GetText(ioo.resourceManager.GetErrorCode().ToString()));

                while (!mIsNotifDone)
                {
                    yield return 1;
                }
            }
        } while (ioo.resourceManager.IsError());

        yield return StartCoroutine(ioo.resourceManager.CreateFile());

        // The returned map holds the bundles still to fetch, and its size and byte total choose
        // the download path below.
        Dictionary<string, assetbundleConfig> upgradeList = ioo.resourceManager.GetUpgradeListAndDeleteUnUsed();


        mDownloadSize = GetDownloadSize(upgradeList);
        mCurDownloadSize = 0;
        
        // Totals under bundleRequestSize MB download without asking. Larger ones need
        // confirmation, and declining quits the application.
        if (mDownloadSize < GlobalConfig.GetInstance().bundleRequestSize)
        {
        }
        else
        {
            bool isRequestDone = false;

            BasicWidgetFactory.GetInstance().CreateConfirmDlg((GameObject go) =>
            {
                isRequestDone = true;
            }, (GameObject go) =>
            {
                Application.Quit();
            }, string.Format(LanguageManager.GetInstance().GetText("sync_bundle_request"), Math.Min(mDownloadSize, GlobalConfig.GetInstance().bundleZipSize)));

            while (!isRequestDone)
            {
                yield return 1;
            }

        }



        // With more changed files than bundleFileCount, the zip pack is fetched and DownloadAB
        // runs again to rebuild the list. Otherwise each bundle is downloaded one after another.
        if (upgradeList.Count > GlobalConfig.GetInstance().bundleFileCount)
        {
            yield return StartCoroutine(DownloadZip());
            yield return StartCoroutine(DownloadAB());
        }
        else
        {
            int i = 0;

            
            foreach (assetbundleConfig abc in upgradeList.Values)
            {
                i++;
                BJDebug.LogCG("the name is " + abc.assetNames);
                yield return StartCoroutine(DownloadProcess(abc));
                // Running MB total that the next bundle's progress callback adds its own share to.
                mCurDownloadSize += GetMB(abc.Length);
            }

            // Only after every bundle is fetched are the config synced, cached objects and bundles
            // unloaded, modules cleared and mIsDone set.
            ioo.resourceManager.SyncResConfig();
            EventNotificationCenter.GetInstance().Broadcast("sync_ab_finish");

            AssetBundleLoad.Instance.UnloadCachedObjects(BJABPriority.removeAll);
            BJABManager.GetInstance().UnloadAllBundles();

            GameModuleManager.GetInstance().Clear();

            mIsDone = true;
        }



    }

    private double GetMB(long bytesCount)
    {
        // Divides by 1<<20 = 1048576 bytes and rounds to two decimals, so 1572864 bytes gives 1.5.
        double size = (1.0 * bytesCount) / (1<<20);
        return Math.Round(size, 2, MidpointRounding.AwayFromZero);
    }

    private double GetDownloadSize(Dictionary<string, assetbundleConfig> readyDic)
    {
        long downloadSizeBytes = 0;
        foreach (assetbundleConfig ac in readyDic.Values)
        {
            // Raw bytes are summed first, so rounding happens once on the total rather than per
            // bundle.
            downloadSizeBytes += ac.Length ;
        }

        return GetMB(downloadSizeBytes);
    }

    private void GetDownloadUrlSuccess(JsonValue jsonValue)
    {
        // save the sl data to LoginManager
        LoginManager.GetInstance().SetJson200Data(jsonValue);
        
        
        string downloadUrl = jsonValue.Get("downloadUrl").GetString();
        ioo.resourceManager.SetDownloadUrl(downloadUrl);

        // Any positive isHotUpdate value starts the download; zero or less ends the step at once.
        bool isHotUpdate = jsonValue.Get("isHotUpdate").GetInt() > 0;
        
        if (isHotUpdate)
        {
            StartCoroutine(DownloadAB());
        }
        else
        {
            mIsDone = true;
        }
    }

    private void GetDownloadUrlFail(JsonValue jsonValue)
    {
        SyncBundleFail();
    }
    
    private IEnumerator DownloadProcess(assetbundleConfig abc)
    {
        do
        {
            string downloadName = abc.path;

            ioo.resourceManager.ClearErrorCode();
            yield return StartCoroutine(ioo.resourceManager.DownloadBundle(downloadName, 
                (value1) =>
                {
                    // value1 is the fraction of this bundle done: a 2 MB bundle at 0.5 adds 1 MB
                    // to the MB already finished.
                    double currentBlockMB = GetMB((long)(1.0 *abc.Length * value1));   
                    double current = currentBlockMB + mCurDownloadSize;
                    
                    mProgressTxt.text = string.Format(LanguageManager.GetInstance().GetText(LanguageBasicKey.sync_bundle_progress.ToString()), current, mDownloadSize);
                    mProgress.value = (float)(current/mDownloadSize);
                }
            ));

            // A failed bundle shows the error, waits for dismissal, then downloads the same bundle
            // again.
            if (ioo.resourceManager.IsError())
            {
                mIsNotifDone = false;
                BasicWidgetFactory.GetInstance().CreateInfoDlg(InfoFinish, LanguageManager.GetInstance().GetText(ioo.resourceManager.GetErrorCode().ToString()));

                while (!mIsNotifDone)
                {
                    yield return 1;
                }
            }
        } while (ioo.resourceManager.IsError());
    }
    
	private void InfoFinish(GameObject go)
	{
		// Releases whichever loop is waiting on mIsNotifDone.
		mIsNotifDone = true;
	}
    
    public bool IsDone()
    {
        return mIsDone;
    }
    private void OnSyncBundleFail(JsonValue json)
    {
    }
    
    private void SyncBundleSuccess()
    {
        LoginManager.GetInstance().UpdateState(LoginState.SyncDownloadBundle);
        
        End();
    }
    
    private void SyncBundleFail()
    {
        LoginManager.GetInstance().UpdateState(LoginState.ServerMaintain);
        End();
    }
    
    public void End()
    {
        GameObject.Destroy(gameObject);
    }
    
}
