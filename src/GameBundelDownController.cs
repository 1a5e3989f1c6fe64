/*
 * Syncs configuration files needed for asset bundles during login. Create builds the controller
 * from an asset bundle prefab and calls Init. Init either reuses server data LoginManager already
 * holds or asks the server for it with socket command 200. When the reply has a "downloadUrl_new",
 * ABConfigFileManager compares MD5s and each listed file is downloaded while LoginManager's
 * progress bar updates. The controller then moves login to SyncBundleInitialize and destroys
 * itself. Any failure shows a dialog whose confirm moves login to SyncDownloadBundle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



/// <summary>
/// 专用AB下载
/// </summary>
public class GameBundelDownController : MonoBehaviour
{

    public bool isDone_;
    private bool isError_;
    private ABConfigFileManager abConfigFileManager;

    public static GameBundelDownController Create()
    {
        var go = AssetBundleLoad.Instance.CreateGameObject("GameBundelDownController");
        var ctrl = go.GetComponent<GameBundelDownController>();
        ctrl.Init();
        return ctrl;
    }

    public void Init()
    {
        abConfigFileManager = new ABConfigFileManager();
        abConfigFileManager.Init();

        isDone_ = false;

        // Both flags on means the login flow already fetched the command 200 data, so it is
        // handled directly instead of asking again.
        if (PlatformMetaData.Instance.isUseAssetBundle && PlatformMetaData.Instance.isNeedUpdateRes)
        {
            GetServerConfigInfoSuccess(LoginManager.GetInstance().GetJson200Data());
        }
        else
        {
            RequestDownloadUrl();
        }
    }

    // 处理需要走后台上下载的文件
    void RequestDownloadUrl()
    {
        var command = new SocketNetCommand(this, 200, GetServerConfigInfoSuccess, GetServerConfigInfoFail);
        command.SetHost(PlatformMetaData.Instance.slbHost);
        command.SetPort(PlatformMetaData.Instance.slbPort);
        command.AddField("versionCode", PlatformMetaData.Instance.versionCode);
        command.UnAddGID();
        SocketManager.GetInstance().Send(command);
    }

    void GetServerConfigInfoSuccess(JsonValue jsonValue)
    {
        // No "downloadUrl_new" field means nothing to sync, so loading continues at once.
        if (jsonValue.Get("downloadUrl_new").IsNull())
        {
            ModuleLoadSuccess();
            return;
        }
        StatManager.GetInstance().OnSDKEvent("start_special_ab_down");
        isDone_ = false;
        StartCoroutine(SyncConfigFiles(jsonValue));
    }

    IEnumerator SyncConfigFiles(JsonValue jsonValue)
    {
        isDone_ = false;
        // The comparison must finish before GetDownloadList holds the files that differ.
        yield return StartCoroutine(abConfigFileManager.StartCompareMd5(jsonValue));

        var downloadConfigList = abConfigFileManager.GetDownloadList();
        int index = 0;
        foreach (ABConfigFileItem downloadFile in downloadConfigList)
        {
            index++;
            string configProgressTxt = string.Format(LanguageManager.GetInstance().GetText(LanguageBasicKey.sync_config_progress.ToString()), index, downloadConfigList.Count);
            // Progress is shown before each download: with 3 files the bar reads 1/3, 2/3, then
            // 3/3.
            SetProgress((float)index / downloadConfigList.Count, configProgressTxt);

            yield return StartCoroutine(abConfigFileManager.DownLoadConfigFile(downloadFile));
            if (abConfigFileManager.IsError())
            {
                BasicWidgetFactory.GetInstance().CreateInfoDlg((GameObject go) =>
                {
                    ModuleLoadFail();
                }, LanguageManager.GetInstance().GetText(LanguageErrorKey.sync_config_error.ToString()));
                // Stops at the first failed file; isDone_ stays false and the remaining files are
                // not fetched.
                yield break;
            }
        }
        StatManager.GetInstance().OnSDKEvent("finish_special_ab_down");
        isDone_ = true;
        // 进行ab包的加载和init
        ModuleLoadSuccess();
    }

    void GetServerConfigInfoFail(JsonValue jsonValue)
    {
        isError_ = true;
        isDone_ = true;

        string language = LanguageErrorKey.sync_config_error.ToString();
        // Server code -15 swaps the generic sync error text for the server-closed message.
        if (jsonValue.Get("sc").GetInt() == -15)
        {
            language = LanguageErrorKey.server_close.ToString();
        }
        BasicWidgetFactory.GetInstance().CreateInfoDlg((GameObject go) =>
        {
            ModuleLoadFail();
        }, LanguageManager.GetInstance().GetText(language));
    }

    void SetLoadManagerProgress(int percent)
    {
        // Turns a percentage into a 0–1 slider value, e.g. 45 becomes 0.45.
        float slide = (1f * percent) / 100f;
        SetProgress(slide, LanguageManager.GetInstance().GetText(LanguageBasicKey.load_config_progress.ToString()));
    }

    void SetProgress(float slide, string txt)
    {
        int percent = System.Convert.ToInt32(slide * 100);
        LoginManager.GetInstance().SetProgressValue(txt, slide);
    }

    void ModuleLoadSuccess()
    {
        LoginManager.GetInstance().SetProgressValue(string.Empty, 1f);
        LoginManager.GetInstance().UpdateState(LoginState.SyncBundleInitialize);
        End();
    }
    void ModuleLoadFail()
    {
        LoginManager.GetInstance().UpdateState(LoginState.SyncDownloadBundle);
        End();
    }

    public void End()
    {
        // Destroying the object also stops any coroutine still running on it.
        Destroy(gameObject);
    }

    public bool IsDone()
    {
        return isDone_;
    }

    public bool IsError()
    {
        return isError_;
    }
}
