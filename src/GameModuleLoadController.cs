/*
 * Syncs and loads game configs during login. Init unloads and re-prepares game modules, refreshes
 * config MD5s and asks the server for config info. On success, SyncConfigFiles downloads each
 * listed file one by one, finishes the sync, loads configs into modules with progress, and moves
 * login to PlayerLogin. A failed request or download shows a dialog whose dismissal sets login to
 * Idle. Both paths end by destroying the panel.
 */
using System.Collections;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameModuleLoadController : MonoBehaviour
{
    public static GameModuleLoadController Create()
    {
        // This panel is created from the loaded asset bundles, so it comes after bundle sync.
        GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject("GameModuleLoadPanel");

        GameModuleLoadController controller = panelObj.GetComponent<GameModuleLoadController>();

        controller.Init();
        return controller;
    }
    
    public void Awake()
    {
    }

    public void Init()
    {
        isDone_ = false;
		// Only in debug mode, and only when the server differs from the last area, the stored
		// config record is removed and ConfigFileManager re-initialized.
		if (SessionManager.GetInstance().GetLastAreaId()!= SessionManager.GetInstance().GetCurrentServerId()  && PlatformMetaData.Instance.isDebugMode )
		{
			BJDebug.Log("remove it configs");
			BJUtility.RemoveConfig("GameConfigConfigFile");
			ConfigFileManager.GetInstance().Init();
		}

        // Modules are pre-unloaded, unloaded and pre-loaded before the MD5 refresh and the server
        // request.
        GameModuleManager.GetInstance().PreUnLoad();

        GameModuleManager.GetInstance().UnLoad();
        GameModuleManager.GetInstance().PreLoad();

        ConfigFileManager.GetInstance().UpdateConfigMD5();
        SendGetSeverConfigInfo();
        isDone_ = false;
    }

    private void SendGetSeverConfigInfo()
    {
        SocketNetCommand getServerConfigInfo = new SocketNetCommand(NetProtocol.ON_SYNC_CONFIG_HTTP, GetServerConfigInfoSuccess, GetServerConfigInfoFail);
		// With global handling off, only GetServerConfigInfoFail reacts to an error reply.
		getServerConfigInfo.SetDoGlobalHandle(false);
		getServerConfigInfo.UnAddGID();
        SocketManager.GetInstance().Send(getServerConfigInfo);
    }
    
    private void GetServerConfigInfoSuccess(JsonValue jsonValue)
    {
		StatManager.GetInstance().OnSDKEvent("start_update_config");
        isDone_ = false;
        StartCoroutine(SyncConfigFiles(jsonValue));
    }

    private IEnumerator SyncConfigFiles(JsonValue jsonValue)
    {
        isDone_ = false;
        // The server reply decides which config files must be fetched.
        List<string> downloadConfigList = ConfigFileManager.GetInstance().GetDownloadList(jsonValue);
        int i = 0;
        foreach ( string downloadFile in downloadConfigList)
        {
            i++;

            string configProgressTxt = string.Format(LanguageManager.GetInstance().GetText(LanguageBasicKey.sync_config_progress.ToString()),
                                                      i,
                                                      downloadConfigList.Count);

            // Progress is set before each download: the 3rd of 10 files shows 0.3.
            SetProgress(i / (float)downloadConfigList.Count, configProgressTxt);
            yield return StartCoroutine(ConfigFileManager.GetInstance().DownLoadConfigFile(downloadFile));
                
            if (ConfigFileManager.GetInstance().IsError())
            {
                // The first failed file stops the loop, so later files are not fetched; dismissing
                // the dialog sets login to Idle.
                BasicWidgetFactory.GetInstance().CreateInfoDlg(delegate(GameObject go) { ModuleLoadFail();}, LanguageManager.GetInstance().GetText(LanguageErrorKey.sync_config_error.ToString()));
                yield break;
            }
        }

        // Sync is finished and announced before configs are loaded into modules, and loading is
        // announced before success.
        yield return StartCoroutine(ConfigFileManager.GetInstance().FinishSyncConfigs());

		EventNotificationCenter.GetInstance().Broadcast("sync_config_finish");

        yield return StartCoroutine(GameModuleManager.GetInstance().LoadConfigs(SetLoadManagerProgress));

		EventNotificationCenter.GetInstance().Broadcast("load_config_finish");


        isDone_ = true;

        ModuleLoadSuccess();
    }
    
    private void GetServerConfigInfoFail(JsonValue jsonValue)
    {
        isError_ = true;
        isDone_ = true;
        string key = LanguageErrorKey.sync_config_error.ToString();
        // An sc value equal to SERVER_CLOSE swaps the generic error text for the server-closed
        // message.
        if (jsonValue.Get("sc").GetInt() == (int)ErrorCode.SERVER_CLOSE)
        {
            key = LanguageErrorKey.server_close.ToString();
        }
        BasicWidgetFactory.GetInstance().CreateInfoDlg(delegate(GameObject go) { ModuleLoadFail(); }, LanguageManager.GetInstance().GetText(key));
    }


    private void SetLoadManagerProgress(int percent)
    {        
        // Maps 0–100 onto 0–1: 45 becomes 0.45.
        float slide = percent / 100.0f;
        SetProgress(slide, LanguageManager.GetInstance().GetText(LanguageBasicKey.load_config_progress.ToString()));
    }
    
    private void SetProgress(float slide, string txt)
    {
        int value = System.Convert.ToInt32(slide * 100);

        // Progress is shown through LoginManager, which owns the label and slider.
        LoginManager.GetInstance().SetProgressValue(txt, slide);    
    }
    
    public enum State
    {
        None,
        UpdateConfig,
        LoadConfig,
        Finish,
    };

    public int maxSyncNum = 10;
    public float updateConfigValue = 0.8f;
    public float loadManagerValue = 1.0f;

    private State state_ = State.None;
    public bool isDone_ = false;
    private bool isError_ = false;
    
    public bool IsDone()
    {
        return isDone_;
    }

    public bool IsError()
    {
        return isError_;
    }

    private void ModuleLoadSuccess()
    {
        LoginManager.GetInstance().UpdateState(LoginState.PlayerLogin);
        End();
    }

    private void ModuleLoadFail()
    {
        LoginManager.GetInstance().UpdateState(LoginState.Idle);
        End();
    }

    public void End()
    {
        GameObject.Destroy(gameObject);
    }
}
