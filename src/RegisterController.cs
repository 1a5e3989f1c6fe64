/*
 * Runs a panel that either registers a new account or binds an account to the current login.
 * Create builds it from a prefab, and calling SetBind before the user submits sends OnRegister's
 * request to Bind (ON_BIND_LOGIN) instead of VelneViaSignUp (ON_KINGNET_SIGN_UP). Both requests
 * pass the same checks in OnRegister and use VelneViaSignUpFail, which maps the reply's status
 * code to a tip. Each success handler writes the account into SessionManager and then goes through
 * LoginSuccessCallback, which raises actRegisterSuccess and ends the panel.
 */
using UnityEngine;
using System;

/// <summary>
/// Unity adds a UIComponent alongside this script, so Awake always finds one to store in mRoot.
/// </summary>
[RequireComponent(typeof(UIComponent))]
public class RegisterController : MonoBehaviour
{
    public LanguageBasicTextPair RegisterBtnText;
    public LanguageBasicTextPair passwordLabelText;
    public LanguageBasicTextPair notifypwdLabelText;
    public LanguageBasicTextPair registeredAccountText;
    public LanguageBasicTextPair titleText;

    public UIInput accountUIInput;
    public UIInput passwordUIInput;
    public UIInput rePasswordUIInput;
    public GameObject closeBtn;

    public Action actClose;
    /// <summary>
    /// Raised with no arguments after either a successful sign-up or a successful bind.
    /// </summary>
    public Action actRegisterSuccess;
    private UIComponent mRoot;
    /// <summary>
    /// Starts false and only SetBind changes it; nothing resets it, so once it is set, every later
    /// submit from this panel binds.
    /// </summary>
    private bool isBind = false;

    public static RegisterController Create()
    {
        GameObject go = AssetBundleLoad.Instance.CreateGameObject("RegisterPanel");

        RegisterController controller = go.GetComponent<RegisterController>();

        return controller;
    }

    /// <summary>
    /// Takes effect only if called before the user submits, because OnRegister reads isBind at
    /// submit time.
    /// </summary>
    public void SetBind()
    {
        isBind = true;
    }
    void Awake()
    {
        mRoot = base.gameObject.GetComponent<UIComponent>();

        RegisterBtnText.Refresh();
        passwordLabelText.Refresh();
        notifypwdLabelText.Refresh();
        registeredAccountText.Refresh();
        titleText.Refresh();
        
        accountUIInput.defaultText = LanguageManager.GetInstance().GetText("global_title_inputmailformataccount");
        passwordUIInput.defaultText = LanguageManager.GetInstance().GetText("global_title_inputpassward");
        rePasswordUIInput.defaultText = LanguageManager.GetInstance().GetText("global_title_inputpasswardagain");

        // Assigning onClick replaces any handler already on the close button.
        UIEventListener.Get(closeBtn).onClick = OnCloseBtn;
    }

    public void OnRegister()
    {
        // The repeated password has no empty check of its own; once the password is non-empty, an
        // empty repeat fails the match check instead.
        if (String.IsNullOrEmpty(accountUIInput.value))
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.dialog_sign_up_fail_14_notify.ToString()), true);
        }
        else if (String.IsNullOrEmpty(passwordUIInput.value))
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.dialog_sign_up_fail_16_notify.ToString()), true);
        }
        else if (passwordUIInput.value != rePasswordUIInput.value)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.dialog_password_different.ToString()), true);
        }
        else if (passwordUIInput.value.Length < 6 || passwordUIInput.value.Length > 13)
        {
            // The allowed length is 6 to 13 characters inclusive; this check also covers the
            // repeated password, which must be equal by this point.
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("player_name_length_tip"), true);
        }
        else if (isBind)
        {
            Bind(accountUIInput.value, passwordUIInput.value);
        }
        else
        {
            VelneViaSignUp(accountUIInput.value, passwordUIInput.value);
        }
    }

    public void Bind(string account, string password)
    {
        // Bind uses the sign-up failure handler, so its status codes map to the same tips.
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_BIND_LOGIN, BindSuccess,
            VelneViaSignUpFail);
        command.UnAddGID();
        command.SetHost(PlatformMetaData.Instance.slbHost);
        command.SetPort(PlatformMetaData.Instance.slbPort);
        // The uid is the login id already stored in the session, so binding relies on an earlier
        // login having set it.
        command.AddField("uid", SessionManager.GetInstance().GetLoginId());
        command.AddField("account", account);
        command.AddField("password", password);
        // Same account type that both success handlers record with SetAccountType.
        command.AddField("accountType", 1000);
        SocketManager.GetInstance().Send(command);
    }

    private void BindSuccess(JsonValue jsonData)
    {
        SessionManager.GetInstance().AddData("galrotraUser", accountUIInput.value);
        SessionManager.GetInstance().AddData("galrotraPassword", string.Empty);

        // The bind tip appears before the session is updated and saved.
        BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("bind_success"), true);

        SessionManager.GetInstance().SetAccountType(1000);
        SessionManager.GetInstance().SetLoginName(accountUIInput.value);
        // Unlike the sign-up path, binding leaves the login id as it is, keeping the uid that was
        // sent.
        SessionManager.GetInstance().SetUserAccount(jsonData);
        SessionManager.GetInstance().Save();



        LoginSuccessCallback();
       
    }

    public void VelneViaSignUp(string account, string password)
    {
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_KINGNET_SIGN_UP, VelneViaSignUpSuccess,
            VelneViaSignUpFail);
        command.UnAddGID();
        command.SetHost(PlatformMetaData.Instance.slbHost);
        command.SetPort(PlatformMetaData.Instance.slbPort);
        command.AddField("account", account);
        command.AddField("password", password);
        command.AddField("accountType", 1000);
        SocketManager.GetInstance().Send(command);
         
    }

    private void VelneViaSignUpSuccess(JsonValue jsonData)
    {
        SessionManager.GetInstance().AddData("galrotraUser", accountUIInput.value);
        SessionManager.GetInstance().AddData("galrotraPassword", string.Empty);

        SessionManager.GetInstance().SetAccountType(1000);
        // A new sign-up takes its login id from the reply's "uin" string.
        SessionManager.GetInstance().SetLoginId(jsonData.Get("uin").GetString());
        SessionManager.GetInstance().SetLoginName(accountUIInput.value);
        SessionManager.GetInstance().SetUserAccount(jsonData);
        // Saved once after all setters, just before the shared success path runs.
        SessionManager.GetInstance().Save();

        LoginSuccessCallback();

    }

    /// <summary>
    /// Both success handlers finish here; the callback runs first, then the panel ends, so the
    /// listener sees the panel still in place.
    /// </summary>
    private void LoginSuccessCallback()
    {
        if (actRegisterSuccess != null)
        {
            actRegisterSuccess.Invoke();
        }

        mRoot.End();
    }

    private void VelneViaSignUpFail(JsonValue jsonData)
    {
        CreateVelneViaFailTip(jsonData);
    }

    public void OnCloseBtn(GameObject go)
    {
        // Only the close button raises actClose; the success paths never do.
        if (actClose != null)
        {
            actClose();
        }
        mRoot.End();
    }

    /// <summary>
    /// Uses the same code-to-key mapping as ModifyPassworldController.CreateVelneViaFailTip, and is
    /// static so it works without a panel.
    /// </summary>
    public static void CreateVelneViaFailTip(JsonValue jsonValue)
    {
        // The status code is read as an int from the reply's "sc" field.
        int statusCode = jsonValue.Get("sc").GetInt();
        if (statusCode == NetStatusCode.sign_up_fail_1)
        {
            // Concatenating the enum member with string.Empty gives its name, which is used as the
            // text key.
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.sign_up_fail_1 + string.Empty), true);
        }
        else if (statusCode == NetStatusCode.sign_up_fail_2)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.sign_up_fail_2 + string.Empty), true);
        }
        else if (statusCode == NetStatusCode.sign_up_fail_3)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.sign_up_fail_3 + string.Empty), true);
        }
        else if (statusCode == NetStatusCode.sign_up_fail_4)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.sign_up_fail_4 + string.Empty), true);
        }
        else if (statusCode == NetStatusCode.sign_up_fail_5)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.sign_up_fail_5 + string.Empty), true);
        }
        else if (statusCode == NetStatusCode.sign_up_fail_6)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.sign_up_fail_6 + string.Empty), true);
        }
        else if (statusCode == NetStatusCode.sign_up_fail_7)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.sign_up_fail_7 + string.Empty), true);
        }
        else
        {
            // Any status code outside the seven listed shows the generic error text.
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("global_error_-1"), true);
        }
    }
}
