/*
 * Drives the account login panel: it fills the inputs from saved session data, adjusts logo and
 * social buttons to the platform and language, and sends login requests over a socket. Register
 * and modify-password flows hide this panel and open a child panel. The child reports back through
 * callbacks: closing re-shows this panel, and success ends in LoginSuccessCallback. Normal and
 * quick logins write their reply into SessionManager and then move LoginManager to LoginFinish.
 * Failures show a tip and leave the panel open.
 */
using UnityEngine;

/// <summary>
/// Guarantees the UIComponent that Awake stores in mRoot, which LoginSuccessCallback ends.
/// </summary>
[RequireComponent(typeof(UIComponent))]
public class UserLoginController : MonoBehaviour
{
    /// <summary>
    /// Localized label pairs; each one is refreshed once in Awake.
    /// </summary>
    public LanguageBasicTextPair accountName;
    public LanguageBasicTextPair pswName;
    public LanguageBasicTextPair registerTitle;
    public LanguageBasicTextPair loginTitle;
    public LanguageBasicTextPair modifyPasswordTitle;
    public LanguageBasicTextPair quickLoginTitle;
    public LanguageBasicTextPair faceBookBtnLab;
    public LanguageBasicTextPair googleBtnLab;
  
    public UIInput accountInput;
    public UIInput pswInput;
    public GameObject registerBtn;
    public GameObject loginBtn;
    public GameObject quickLoginBtn;
    public GameObject modifyPasswordBtn;

    public GameObject fbLoginBtn;

    public GameObject googleBtn;

    public UIGrid DownGrid;

    public GameObject normalLogo;
    public GameObject indonesiaLogo;

    /// <summary>
    /// Root UI component of this panel, fetched in Awake and ended after any successful login.
    /// </summary>
    private UIComponent mRoot;


    public static UserLoginController Create()
    {
        // Builds the panel from the "UserLoginPanel" asset; that asset must carry this component
        // or the method returns null.
        GameObject go = AssetBundleLoad.Instance.CreateGameObject("UserLoginPanel");
        UserLoginController controller = go.GetComponent<UserLoginController>();
        return controller;
    }

    void Awake()
    {
        mRoot = gameObject.GetComponent<UIComponent>();
        accountName.Refresh();
        pswName.Refresh();
        registerTitle.Refresh();
        loginTitle.Refresh();
        quickLoginTitle.Refresh();
        modifyPasswordTitle.Refresh();
        faceBookBtnLab.Refresh();
        googleBtnLab.Refresh();
        // Refills both fields from the session keys that LoginSeccuss writes; since it saves an
        // empty password, the password field normally comes back empty.
        accountInput.value = SessionManager.GetInstance().GetDataStr("galrotraUser");
        pswInput.value = SessionManager.GetInstance().GetDataStr("galrotraPassword");
        // Placeholder texts are only set when no saved account exists.
        if(string.IsNullOrEmpty(accountInput.value))
        {
            accountInput.defaultText = LanguageManager.GetInstance().GetText("global_title_inputaccount");
            pswInput.defaultText = LanguageManager.GetInstance().GetText("dialog_input_password_notify");
        }

        UIManager.GetInstance().AddUnClosePanel(gameObject);

        // Both social buttons start hidden and the plain logo shown; the platform checks below
        // turn them on.
        fbLoginBtn.SetActive(false);
        googleBtn.SetActive(false);
        //如果是本地的LOGO ,根据语言切换
        normalLogo.SetActive(true);
        if (GamePlatform.GetInstance().IsBJThailand())
        {
            //首先设置本地LOGO
            if (SessionManager.GetInstance().GetCurLanguage() == SystemLanguage.Vietnamese)
            {
                // Resources.Load yields null when the texture is missing, so the logo then keeps
                // its prefab texture.
                Texture temVetTextrue = Resources.Load<Texture>("GUI/LOGO/LOGO_vn");
                if (temVetTextrue != null)
                {
                    normalLogo.GetComponent<UITexture>().mainTexture = temVetTextrue;
                }
            }
            else if (SessionManager.GetInstance().GetCurLanguage() == SystemLanguage.Thai)
            {
                Texture temThTextrue = Resources.Load<Texture>("GUI/LOGO/LOGO_th");
                if (temThTextrue != null)
                {
                    normalLogo.GetComponent<UITexture>().mainTexture = temThTextrue;
                }
            }
            else if ((SessionManager.GetInstance().GetCurLanguage() == SystemLanguage.Chinese && SessionManager.GetInstance().GetIsSimpleChinese())
                    || (SessionManager.GetInstance().GetCurLanguage() == SystemLanguage.ChineseSimplified))
            {
                Texture temChsTextrue = Resources.Load<Texture>("GUI/LOGO/LOGO_zh");
                if (temChsTextrue != null)
                {
                    normalLogo.GetComponent<UITexture>().mainTexture = temChsTextrue;
                }
            }
            else if ((SessionManager.GetInstance().GetCurLanguage() == SystemLanguage.Chinese && !SessionManager.GetInstance().GetIsSimpleChinese())
                    || (SessionManager.GetInstance().GetCurLanguage() == SystemLanguage.ChineseTraditional))
            {
                Texture temChTextrue = Resources.Load<Texture>("GUI/LOGO/LOGO_tw");
                if (temChTextrue != null)
                {
                    normalLogo.GetComponent<UITexture>().mainTexture = temChTextrue;
                }
            }

        }

        indonesiaLogo.SetActive(false);

        if(GamePlatform.GetInstance().IsBJThailand())
        {
            fbLoginBtn.SetActive(true);
        }

        // Runs after the Thailand block, so on Indonesia the logo choice made above is hidden and
        // the Indonesia logo replaces it.
        if(GamePlatform.GetInstance().IsIndonesia())
        {
            fbLoginBtn.SetActive(true);
            googleBtn.SetActive(true);
            normalLogo.SetActive(false);
            indonesiaLogo.SetActive(true);
        }

        // Asks the grid to lay out its children again, since button visibility may have just
        // changed.
        DownGrid.repositionNow = true;
        UIEventListener.Get(registerBtn).onClick = OnRegister;
        UIEventListener.Get(loginBtn).onClick = OnLogin;
        UIEventListener.Get(quickLoginBtn).onClick = OnQuickLogin;
        UIEventListener.Get(modifyPasswordBtn).onClick = OnModifyPassword;
        UIEventListener.Get(fbLoginBtn).onClick = OnFBLogin;
        UIEventListener.Get(googleBtn).onClick = OnGoogleLogin;
       
    }

    /// <summary>
    /// 注册
    /// </summary>
    /// <param name="go"></param>
    public void OnRegister(GameObject go)
    {
        // The panel is hidden while registering; OnRegisterClose or a successful login shows it
        // again.
        gameObject.SetActive(false);
        RegisterController registerController = RegisterController.Create();
        registerController.actRegisterSuccess = OnRegisterSuccess;
        registerController.actClose = OnRegisterClose;
    }

    void OnRegisterSuccess()
    {
        LoginSuccessCallback();
    }

    void OnRegisterClose()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 修改密码
    /// </summary>
    /// <param name="go"></param>
    public void OnModifyPassword(GameObject go)
    {
        gameObject.SetActive(false);

        ModifyPassworldController modifyPswCrl = ModifyPassworldController.Create();
        modifyPswCrl.actModifySuccess = OnModifySuccess;
        modifyPswCrl.actClose = OnModifyPasswordClose;
        
    }
    /// <summary>
    /// Puts the new credentials into the fields and logs in at once; OnLogin ignores its argument,
    /// so null is fine.
    /// </summary>
    void OnModifySuccess(string account,string pwd)
    {
        accountInput.value = account;
        pswInput.value = pwd;
        OnLogin(null);
        
    }

    void OnModifyPasswordClose()
    {

        gameObject.SetActive(true);
    }

    /// <summary>
    /// 登录
    /// </summary>
    /// <param name="go"></param>
    public void OnLogin(GameObject go)
    {

        // The account is checked before the password, so with both empty only the account tip
        // appears.
        if (string.IsNullOrEmpty(accountInput.value))
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(
                LanguageManager.GetInstance().GetText(LanguageLoginFailKey.dialog_sign_up_fail_14_notify.ToString()), true);
            return;
        }

        if (string.IsNullOrEmpty(pswInput.value))
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(
                LanguageManager.GetInstance().GetText(LanguageLoginFailKey.dialog_sign_up_fail_16_notify.ToString()), true);
            return;
        }
        SendLoginCommand(accountInput.value, pswInput.value);        

    }

    //登陆时候验证
    private void SendLoginCommand(string account,string password)
    {
        // LoginSeccuss or LoginFail handles the server reply.
        SocketNetCommand networkCmd = new SocketNetCommand(NetProtocol.ON_KINGNET_LOGIN,LoginSeccuss,LoginFail);

        //不添加全局ID
        networkCmd.UnAddGID();
        // The request goes to the host and port from platform metadata instead of the default
        // socket target.
        networkCmd.SetHost(PlatformMetaData.Instance.slbHost);
        networkCmd.SetPort(PlatformMetaData.Instance.slbPort);
        networkCmd.AddField("account", account);
        networkCmd.AddField("password", password);
        networkCmd.AddField("accountType", (int)AccountType.user);


        SocketManager.GetInstance().Send(networkCmd);
    }

    void LoginSeccuss(JsonValue jsonData)
    {
        // Stores the account field as it reads when the reply arrives and blanks the saved
        // password, so only the account name persists.
        SessionManager.GetInstance().AddData("galrotraUser", accountInput.value);
        SessionManager.GetInstance().AddData("galrotraPassword", string.Empty);

        SessionManager.GetInstance().SetAccountType((int)AccountType.user);
        // The login id comes from the reply's "uin" field; the login name is the typed account.
        SessionManager.GetInstance().SetLoginId(jsonData.Get("uin").GetString());
        SessionManager.GetInstance().SetLoginName(accountInput.value);
        SessionManager.GetInstance().SetUserAccount(jsonData);
        // Persists the session before the state change, so the next launch sees the saved account.
        SessionManager.GetInstance().Save();
     
        LoginSuccessCallback();
    }
    void LoginFail(JsonValue jsonData)
    {
        RegisterController.CreateVelneViaFailTip(jsonData);
    }

    /// <summary>
    /// 快速登录
    /// </summary>
    /// <param name="go"></param>
    public void OnQuickLogin(GameObject go)
    {
        // The builder supplies the id sent as the account; no password is sent, and accountType
        // marks the account as unregistered.
        QuickPlayerBuilder quickbuilder = new QuickPlayerBuilder();
        SocketNetCommand networkCmd = new SocketNetCommand(NetProtocol.ON_QUICK_LOGIN, QuickLoginSeccuss, QuickLoginFail);
        networkCmd.UnAddGID();

        networkCmd.SetHost(PlatformMetaData.Instance.slbHost);
        networkCmd.SetPort(PlatformMetaData.Instance.slbPort);
        networkCmd.AddField("account", quickbuilder.GetID());
        networkCmd.AddField("accountType", (int)AccountType.unregister);
        networkCmd.AddField("channelVersion", "");

        SocketManager.GetInstance().Send(networkCmd);
    }
    void QuickLoginSeccuss(JsonValue jsonData)
    {
        SessionManager.GetInstance().SetAccountType((int)AccountType.unregister);
        // The "uid" field serves as both login id and display name for quick players.
        SessionManager.GetInstance().SetLoginId(jsonData.Get("uid").GetString());
        SessionManager.GetInstance().SetLoginName(jsonData.Get("uid").GetString());
        SessionManager.GetInstance().SetUserAccount(jsonData);
        SessionManager.GetInstance().Save();

        // Sets LoginManager's name label to the localized visitor text instead of the uid.
        LoginManager.GetInstance().nameText.text = LanguageManager.GetInstance().GetText("visitors_experience");
        LoginSuccessCallback();

    }
    void LoginSuccessCallback()
    {
        // Reactivates the panel first, because register and modify-password successes arrive here
        // while it is hidden.
        gameObject.SetActive(true);

        // Moves the login flow to LoginFinish, then ends this panel's UI component.
        LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
        mRoot.End();
    }
    /// <summary>
    /// Quick-login and normal-login failures share RegisterController's tip builder, which reads
    /// the reply.
    /// </summary>
    void QuickLoginFail(JsonValue jsonData)
    {
        RegisterController.CreateVelneViaFailTip(jsonData);
    }


    private void OnFBLogin( GameObject go )
    {
        BJDebug.Log("fb login");
        // Sets up the SDK with 102, then passes the login itself to GamePlatform; no reply is
        // handled in this class.
        MobileSDK.InitSDK(102);
        GamePlatform.GetInstance().OnFBLogin();
        
    }

    private void OnGoogleLogin(GameObject go)
    {
        BJDebug.Log("google login");
        // Sets up the SDK with 106 and starts its login directly; any result arrives outside this
        // class.
        MobileSDK.InitSDK(106);
        MobileSDK.Login();
    }

    
}
