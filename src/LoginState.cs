/// <summary>
/// Fifteen login steps, used as keys of LoginManager's action table; state_ starts at Init.
/// </summary>
public enum LoginState
{
    Init,
    Idle,
    VersionCheck,
    LoadServer,
    ServerMaintain,
    UnzipBundle,
    SyncBundle,
    SyncDownloadBundle,
    SyncBundleInitialize,
    Login,
    LoginFinish,
    SwitchAccount,
    SyncConfig,
    PlayerLogin,
    LoadPlayerData,
}
