/*
 * Keeps a device identifier in a JSON file and reports Unity log errors to the server. Awake
 * registers the singleton and loads the id, regenerating and saving it when the file or field is
 * absent. Start then hooks one of two log handlers. Both handlers feed errorLog, which folds
 * repeated identical errors and sends reports as socket commands through SendErrorLog.
 * UnloadUnusedAssetsCallback starts Resources.UnloadUnusedAssets only once BJABManager reports no
 * pending async bundle load.
 */
using UnityEngine;
using System.Collections;

public class ApplicationManager : MonoBehaviour
{
    const string CONFIG_PATH = "AppData";
    private const int LOG_TYPE_CLIENT_ERROR = 911;
    private string lastErrorString_;
    /// <summary>
    /// Count of consecutive arrivals of lastErrorString_; set to 1 each time a new message is
    /// reported.
    /// </summary>
    private int errorTime_;
    static ApplicationManager instance_;
    string uniqueId_;
    void Awake()
    {
        // Set before the file read so GetInstance already works when other components run their
        // Start.
        instance_ = this;

        // A null result means the config file could not be read; both branches below then fall
        // back to GetMacAddress and persist it.
        var json = BJUtility.ReadJsonFromFile(CONFIG_PATH);
        if (json == null)
        {
            uniqueId_ = PlatformUtility.GetMacAddress();
            Save();
        }
        else
        {
            uniqueId_ = json.Get("uniqueId").GetString();
            // Trim makes an id made only of whitespace count as empty.
            if (uniqueId_ == null || string.IsNullOrEmpty(uniqueId_.Trim()))
            {
                uniqueId_ = PlatformUtility.GetMacAddress();
                Save();
            }
        }
    }

    void Start()
    {
        // When IsErrorTip is on, DevelopLog also shows errors on screen before reporting them.
        if (PlatformMetaData.Instance.IsErrorTip())
        {
            Application.logMessageReceived += DevelopLog;
        }
        else
        {
            Application.logMessageReceived += HandleLog;
        }
    }

    public static ApplicationManager GetInstance()
    {
        return instance_;
    }

    public string GetUniqueId()
    {
        return uniqueId_;
    }

    public void Save()
    {
        JsonValue json = new JsonValue();
        json.Add("uniqueId", uniqueId_);
        BJUtility.WriteJsonToFile(json, CONFIG_PATH);
    }
    #region Resource Method

    public void UnloadUnusedAssets()
    {
        StartCoroutine(UnloadUnusedAssetsCallback());
    }

    public IEnumerator UnloadUnusedAssetsCallback()
    {
        // Each yield of 1 waits one frame; the loop ends only when no async bundle load is
        // pending.
        while (BJABManager.GetInstance().HasLoadingABASync())
        {
            yield return 1;
        }
        // The flag stays true for the whole unload, so BJABManager can tell an unload is running.
        BJABManager.GetInstance().SetUnloading(true);
        var unloader = Resources.UnloadUnusedAssets();
        while (!unloader.isDone)
        {
            yield return 1;
        }
        BJABManager.GetInstance().SetUnloading(false);
    }

    public void DevelopLog(string logString, string stackTrace, LogType type)
    {
        // Messages prefixed "[911]" get the on-screen tip, but errorLog only sends Error and
        // Exception types.
        if (type == LogType.Error || type == LogType.Exception || logString.StartsWith("[911]"))
        {
            string log = "LogString:" + logString;
            log += "\nStackTrace:" + stackTrace;
            if (UIManager.HasInstance())
            {
                // The tip is only created once UIManager exists.
                BasicWidgetFactory.GetInstance().CreateLightTip(log, new Vector3(0, 0), 25);
            }
            errorLog(logString, stackTrace, type);
        }
    }

    public void HandleLog(string logString, string stackTrace, LogType type)
    {
        errorLog(logString, stackTrace, type);
    }

    void errorLog(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            JsonValue json = JsonValue.Object();

            //errorString相同，不发送
            if (lastErrorString_ == logString)
            {
                errorTime_++;
            }
            else
            {
                // Example: the same message arrives 12 times, leaving errorTime_ at 12; when a
                // different message comes, a report "12_<old message>" goes out before the new
                // one. With 10 or fewer repeats, the extra copies are never reported.
                if (lastErrorString_ != null && errorTime_ > 10)
                {
                    json.Add("logString", errorTime_ + "_" + lastErrorString_);
                    json.Add("stackTrace", stackTrace);
                    json.Add("logType", (int)type);
                    SendErrorLog(json, LOG_TYPE_CLIENT_ERROR);
                }

                json.Add("logString", logString);
                json.Add("stackTrace", stackTrace);
                json.Add("logType", (int)type);
                SendErrorLog(json, LOG_TYPE_CLIENT_ERROR);
                lastErrorString_ = logString;
                errorTime_ = 1;
            }
        }
    }

    public void SendErrorLog(JsonValue jsonData, int logType)
    {
        // The command is non-blocking and skips global handling, so a failed log upload does not
        // interrupt the player.
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_LOG, SendErrorLogSuccess);
        command.SetIsBlock(false);
        command.SetDoGlobalHandle(false);
        command.SetHost(PlatformMetaData.Instance.slbHost);
        command.SetPort(PlatformMetaData.Instance.slbPort);
        command.UnAddGID();
        command.AddField("cusParam1", SessionManager.GetInstance().GetLoginId().ToString());
        command.AddField("cusParam2", PlayerInfo.GetInstance().GetGpId().ToString());
        command.AddField("cusParam3", SessionManager.GetInstance().GetLastAreaId().ToString());
        command.AddField("cusParam4", GamePlatform.GetInstance().GetStoreId());
        command.AddField("clientVersion", ioo.resourceManager.LocalResConfig.versionConfig.version);
        command.AddField("logType", logType);
        // The report object travels as one serialized string in "content", alongside the session
        // and device fields above.
        command.AddField("content", JsonUtility.ToStringForJS(jsonData));
        command.AddField("deviceModel", SystemInfo.deviceModel);
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// The server's reply is ignored.
    /// </summary>
    private void SendErrorLogSuccess(JsonValue jsonData)
    {
    }
    #endregion
}
