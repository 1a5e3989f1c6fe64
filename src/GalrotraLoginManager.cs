using UnityEngine;

/// <summary>
/// Handles the accounts the Galrotra SDK reports: a login on the loading scene, a switch to
/// another account while playing, and binding the current visitor account to an SDK account.
/// </summary>
public class GalrotraLoginManager
{
    private static GalrotraLoginManager instance_ = new GalrotraLoginManager();

    private bool isBindingAccount_;

    public static GalrotraLoginManager GetInstance()
    {
        return instance_;
    }

    public void SetBindingAccount(bool val)
    {
        isBindingAccount_ = val;
    }

    public bool IsBindingAccount()
    {
        return isBindingAccount_;
    }

    public void LoginGalrotraAccount(string userId, string userName, int accountType)
    {
        SetSession(userId, userName, accountType);
        LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
    }

    // The new account takes over the session and the game goes back to the loading scene.
    public void SwitchAccount(string userId, string userName, int accountType)
    {
        SetSession(userId, userName, accountType);
        HTSceneManager.GetInstance().Logout();
    }

    public void BindingGalrotraAccount(string userId, string userName, int accountType)
    {
        SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_BIND_LOGIN, (JsonValue json) =>
        {
            SetBindingAccount(false);
            SessionManager.GetInstance().SetAccountType(accountType);
            SessionManager.GetInstance().SetLoginName(userName);
            SessionManager.GetInstance().AddLoginAccount(userId, accountType);
            SessionManager.GetInstance().Save();
        }, (JsonValue json) =>
        {
            SetBindingAccount(false);
        });
        cmd.UnAddGID();
        cmd.SetHost(PlatformMetaData.Instance.slbHost);
        cmd.SetPort(PlatformMetaData.Instance.slbPort);
        cmd.AddField("loginId", SessionManager.GetInstance().GetLoginId());
        cmd.AddField("account", userId);
        cmd.AddField("accountType", accountType);
        SocketManager.GetInstance().Send(cmd);
    }

    void SetSession(string userId, string userName, int accountType)
    {
        SessionManager.GetInstance().SetAccountType(accountType);
        SessionManager.GetInstance().SetLoginId(userId);
        SessionManager.GetInstance().SetLoginName(userName);
        SessionManager.GetInstance().AddLoginAccount(userId, accountType);
        SessionManager.GetInstance().Save();
    }
}
