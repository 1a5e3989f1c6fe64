/*
 * Drives the login screen as a MonoBehaviour singleton: Awake registers one StateAction per
 * LoginState in a dictionary, Start wires the two buttons and enters Init, and Update forwards
 * each frame to whichever action is current. UpdateState is the single transition point, exiting
 * the old action before the new one is looked up. Public methods let other code move the progress
 * bar, show the start or login-again button, refresh the name, server and notice labels, and keep
 * shared data such as the selected server and a stored JsonValue.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The login screen of the loading scene. It runs the login flow as a state machine: each
/// LoginState has a StateAction (or, for the two bundle steps, a controller) that is entered on
/// UpdateState, and Start begins with Init.
/// </summary>
public class LoginManager : MonoBehaviour
{
    public UILabel progressTxt;
    public UISlider progress;
    public UILabel nameText;
    public UILabel showServerText;
    public ServerItemController currentServerController;
    public GameObject startBtn;
    public GameObject loginAgainBtn;

    private static LoginManager instance_;

    private Dictionary<LoginState, StateAction> actions_ = new Dictionary<LoginState, StateAction>();
    private LoginState state_ = LoginState.Init;
    private StateAction curAction_;
    private JsonValue json200Data_;
    private AreaServerInfo selectServer_;

    public static LoginManager GetInstance()
    {
        return instance_;
    }

    void Awake()
    {
        // A second instance logs an error but still replaces instance_, so GetInstance returns the
        // most recently awakened manager.
        if (instance_)
        {
            Debug.LogError("Constructor twice!!!");
        }
        instance_ = this;

        // SyncDownloadBundle and SyncBundleInitialize get no entry here, so while in those states
        // curAction_ is null and Update does nothing until the next transition.
        actions_[LoginState.Init] = new InitStateAction();
        actions_[LoginState.Idle] = new IdleStateAction();
        actions_[LoginState.VersionCheck] = new VersionCheckStateAction();
        actions_[LoginState.LoadServer] = new LoadServerStateAction();
        actions_[LoginState.ServerMaintain] = new ServerMaintainStateAction();
        actions_[LoginState.UnzipBundle] = new UnzipBundleStateAction();
        actions_[LoginState.SyncBundle] = new SyncBundleStateAction();
        actions_[LoginState.Login] = new LoginStateAction();
        actions_[LoginState.LoginFinish] = new LoginFinishStateAction();
        actions_[LoginState.SwitchAccount] = new SwitchAccountStateAction();
        actions_[LoginState.SyncConfig] = new SyncConfigStateAction();
        actions_[LoginState.PlayerLogin] = new PlayerLoginStateAction();
        actions_[LoginState.LoadPlayerData] = new LoadPlayerDataStateAction();
    }

    void Start()
    {
        // Both buttons start hidden; EnterWaitForPlayer and CreateLoginAgainButton show them
        // later.
        UIEventListener.Get(startBtn).onClick = OnClickStart;
        startBtn.SetActive(false);
        UIEventListener.Get(loginAgainBtn).onClick = OnClickLoginAgain;
        loginAgainBtn.SetActive(false);
        UpdateState(LoginState.Init);
    }

    void Update()
    {
        if (curAction_ != null)
        {
            curAction_.Update();
        }
    }

    public LoginState GetState()
    {
        return state_;
    }

    public void UpdateState(LoginState state)
    {
        // The outgoing action is exited before state_ changes, so during OnExit GetState still
        // returns the old state.
        if (curAction_ != null)
        {
            curAction_.OnExit();
        }

        state_ = state;
        // A state without a registered action ends with curAction_ null, so the next UpdateState
        // has nothing to exit.
        curAction_ = null;
        actions_.TryGetValue(state, out curAction_);

        // Every entry into one of the two bundle states creates a new controller instead of
        // entering an action.
        if (state == LoginState.SyncDownloadBundle)
        {
            GameBundelDownController.Create();
        }
        else if (state == LoginState.SyncBundleInitialize)
        {
            GameBundleInitController.Create();
        }
        else if (curAction_ != null)
        {
            curAction_.OnEnter();
        }
    }

    /// <summary>
    /// Idle waits for the player: the progress bar goes away and the start button shows.
    /// </summary>
    public void EnterWaitForPlayer()
    {
        EnableProgress(false);
        startBtn.SetActive(true);
    }

    // Start needs a chosen server and a logged-in platform; otherwise the login step runs again.
    void OnClickStart(GameObject go)
    {
        // Without a platform login the click re-enters the Login state; with a login but no
        // current server the click is ignored and the button stays visible.
        if (!GamePlatform.GetInstance().IsLogined())
        {
            UpdateState(LoginState.Login);
            return;
        }
        if (!SessionManager.GetInstance().HasCurrentServer())
        {
            return;
        }
        // Hiding the button before the transition means a second click cannot start SyncConfig
        // again.
        startBtn.SetActive(false);
        EnableProgress(true);
        UpdateState(LoginState.SyncConfig);
    }

    void OnClickLoginAgain(GameObject go)
    {
        GamePlatform.GetInstance().Login();
    }

    public void CreateLoginAgainButton()
    {
        loginAgainBtn.SetActive(true);
    }

    public void RefreshPlayerName()
    {
        nameText.text = SessionManager.GetInstance().GetLoginName();
    }

    public void RefreshServerName()
    {
        currentServerController.Refresh(SessionManager.GetInstance().GetCurrentServer(), true);
    }

    public void RefreshNotice()
    {
        showServerText.text = SessionManager.GetInstance().GetNotice();
    }

    public void OpenNotice()
    {
        string notice = SessionManager.GetInstance().GetNotice();
        // A null or empty notice opens nothing.
        if (!string.IsNullOrEmpty(notice))
        {
            Base.NoticeController.Create(notice);
        }
    }

    public void SetEmptyAreaTip(string tip)
    {
    }

    public void EnableProgress(bool val)
    {
        progress.gameObject.SetActive(val);
        progressTxt.gameObject.SetActive(val);
    }

    public void SetProgressValue(string txt, float value)
    {
        progressTxt.text = txt;
        progress.value = value;
    }

    public void SetJson200Data(JsonValue json)
    {
        // Holds the given JsonValue until GetJson200Data reads it back; nothing in this class
        // clears it.
        json200Data_ = json;
    }

    public JsonValue GetJson200Data()
    {
        return json200Data_;
    }

    public void SetSelectServer(AreaServerInfo server)
    {
        selectServer_ = server;
    }

    public AreaServerInfo GetSelectServer()
    {
        return selectServer_;
    }

    /// <summary>
    /// The opening guide story ends here: it is marked as played, so the next player login opens
    /// role creation instead of the story.
    /// </summary>
    public void LoadGuideBattle()
    {
        // The key is the login id with PlayedStartBattle appended, so the flag is kept per account
        // on this device; Save writes it before the state changes.
        PlayerPrefs.SetString(SessionManager.GetInstance().GetLoginId() + "PlayedStartBattle", "played");
        PlayerPrefs.Save();
        UpdateState(LoginState.PlayerLogin);
    }
}
