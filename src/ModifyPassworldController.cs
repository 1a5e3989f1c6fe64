/*
 * Runs a change-password panel. Create builds it from a prefab, and Awake localizes its labels and
 * placeholders and hooks up the close button. OnModify checks the four inputs in order; when all
 * checks pass, VelneViaSignUp sends an ON_MODIFY_PASSWORD socket command. The server reply goes
 * either to VelneViaSignUpSuccess, which rewrites the SessionManager account data, raises
 * actModifySuccess and ends the panel, or to VelneViaSignUpFail, which turns the reply's status
 * code into a localized tip. Both callbacks are optional and are null-checked before they run.
 */
using UnityEngine;
using System;

/// <summary>
/// Unity adds a UIComponent alongside this script, so the GetComponent call in Awake always finds
/// one for mRoot.
/// </summary>
[RequireComponent(typeof(UIComponent))]
public class ModifyPassworldController : MonoBehaviour
{
    /// <summary>
    /// Localized label pairs assigned in the inspector; Awake refreshes each one so it shows text
    /// in the current language.
    /// </summary>
    public LanguageBasicTextPair RegisterBtnText;
    public LanguageBasicTextPair passwordLabelText;
    public LanguageBasicTextPair newNotifypwdLabelText;
    public LanguageBasicTextPair notifypwdLabelText;
    public LanguageBasicTextPair registeredAccountText;
    public LanguageBasicTextPair titleText;

    /// <summary>
    /// Account, current password, new password and repeated new password; OnModify reads their
    /// values, and so does the success handler when the reply arrives.
    /// </summary>
    public UIInput accountUIInput;
    public UIInput passwordUIInput;
    public UIInput newPasswordUIInput;
    public UIInput rePasswordUIInput;
    public GameObject closeBtn;

    public Action actClose;
    /// <summary>
    /// Receives the account and the repeated new password once the server accepts the change.
    /// </summary>
    public Action<string, string> actModifySuccess;
    /// <summary>
    /// Ending this component is how both the close path and the success path dismiss the panel.
    /// </summary>
    private UIComponent mRoot;

    public static ModifyPassworldController Create()
    {
        // Looks up the prefab by name; Unity's GetComponent returns null if that object lacks this
        // script.
        GameObject go = AssetBundleLoad.Instance.CreateGameObject("ModifyPassworldPanel");

        ModifyPassworldController controller = go.GetComponent<ModifyPassworldController>();

        return controller;
    }

    void Awake()
    {
        mRoot = base.gameObject.GetComponent<UIComponent>();

        RegisterBtnText.Refresh();
        passwordLabelText.Refresh();
        notifypwdLabelText.Refresh();
        registeredAccountText.Refresh();
        newNotifypwdLabelText.Refresh();
        titleText.Refresh();

        // The current-password and new-password inputs share one placeholder key.
        accountUIInput.defaultText = LanguageManager.GetInstance().GetText("global_title_inputmailformataccount");
        passwordUIInput.defaultText = LanguageManager.GetInstance().GetText("global_title_inputpassward");
        newPasswordUIInput.defaultText = LanguageManager.GetInstance().GetText("global_title_inputpassward");
        rePasswordUIInput.defaultText = LanguageManager.GetInstance().GetText("global_title_inputpasswardagain");

        // Assigning onClick replaces any handler already on the close button instead of adding to
        // it.
        UIEventListener.Get(closeBtn).onClick = OnCloseBtn;
    }

    //做修改密码页面
    public void OnModify()
    {
        // Checks stop at the first failure, and each failure shows a single weak tip; null and
        // empty text both count as missing.
        if (String.IsNullOrEmpty(accountUIInput.value))
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.dialog_sign_up_fail_14_notify.ToString()), true);
        }
        else if (String.IsNullOrEmpty(passwordUIInput.value))
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.dialog_sign_up_fail_16_notify.ToString()), true);
        }
        else if (String.IsNullOrEmpty(rePasswordUIInput.value))
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.dialog_sign_up_fail_16_notify.ToString()), true);
        }
        else if (String.IsNullOrEmpty(newPasswordUIInput.value))
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.dialog_sign_up_fail_16_notify.ToString()), true);
        }
        else if (newPasswordUIInput.value != rePasswordUIInput.value)
        {
            // The match check runs before the length checks, so "abcdef" against "abcdeg" reports
            // a mismatch.
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.dialog_password_different.ToString()), true);
        }
        else if (passwordUIInput.value.Length < 6 || passwordUIInput.value.Length > 13)
        {
            // The allowed range is 6 to 13 characters inclusive: 5 or 14 characters are rejected,
            // 6 and 13 pass.
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("player_name_length_tip"), true);
        }
        else if (rePasswordUIInput.value.Length < 6 || rePasswordUIInput.value.Length > 13)
        {
            // The new password has no length check of its own; at this point it equals the
            // repeated value, so this check covers it.
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("player_name_length_tip"), true);
        }
        else
        {

            VelneViaSignUp(accountUIInput.value, passwordUIInput.value, rePasswordUIInput.value,newPasswordUIInput.value);

        }
    }

    public void VelneViaSignUp(string account, string password, string rePassword,string newPassword)
    {
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_MODIFY_PASSWORD, VelneViaSignUpSuccess,
            VelneViaSignUpFail);
        command.UnAddGID();
        // The command goes to the host and port held in PlatformMetaData.
        command.SetHost(PlatformMetaData.Instance.slbHost);
        command.SetPort(PlatformMetaData.Instance.slbPort);
        command.AddField("account", account);
        // This account type is the same value the success handler records with SetAccountType.
        command.AddField("accountType", 1000);
        command.AddField("password",password);
        // The repeated input goes under newPassword and the new-password input under
        // confirmPassword; OnModify only calls this after the two match, so both fields carry the
        // same text.
        command.AddField("newPassword",rePassword);
        command.AddField("confirmPassword",newPassword);
        SocketManager.GetInstance().Send(command);
    }

    private void VelneViaSignUpSuccess(JsonValue jsonData)
    {
        // The account comes from the input field as it is when the reply arrives, not from the
        // argument that was sent.
        SessionManager.GetInstance().AddData("galrotraUser", accountUIInput.value);
        // The stored password is set to an empty string, not to the new password.
        SessionManager.GetInstance().AddData("galrotraPassword", string.Empty);

        SessionManager.GetInstance().SetAccountType(1000);
        // The login id is read from the reply's "uin" field as a string.
        SessionManager.GetInstance().SetLoginId(jsonData.Get("uin").GetString());
        SessionManager.GetInstance().SetLoginName(accountUIInput.value);
        SessionManager.GetInstance().SetUserAccount(jsonData);
        // Save runs after every setter, so the whole updated session is saved in one step.
        SessionManager.GetInstance().Save();

        // Concatenating the enum member with string.Empty gives the member's name, which is then
        // used as the text key.
        BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageBasicKey.modify_passward_success + string.Empty), true);

        if(actModifySuccess != null)
        {
            actModifySuccess(accountUIInput.value,rePasswordUIInput.value);
        }

        // The panel ends after the callback, so the listener runs while the panel still exists.
        mRoot.End();
    }

    private void VelneViaSignUpFail(JsonValue jsonData)
    {
        CreateVelneViaFailTip(jsonData);

    }

    public void OnCloseBtn(GameObject go)
    {
        if(actClose != null)
        {
            actClose();
        }
        mRoot.End();
    }

    /// <summary>
    /// Static, so the mapping works without a panel instance.
    /// </summary>
    public static  void CreateVelneViaFailTip(JsonValue jsonValue)
    {
        // The status code is read as an int from the reply's "sc" field.
        int statusCode = jsonValue.Get("sc").GetInt();
        // Each of the seven known codes picks the LanguageLoginFailKey member with the same name,
        // and that name becomes the text key.
        if (statusCode== NetStatusCode.sign_up_fail_1)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.sign_up_fail_1 + string.Empty), true);
        }
        else if (statusCode == NetStatusCode.sign_up_fail_2)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.sign_up_fail_2 + string.Empty), true);
        }
        else if (statusCode == NetStatusCode.sign_up_fail_3)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.sign_up_fail_3+ string.Empty), true);
        }
        else if (statusCode == NetStatusCode.sign_up_fail_4)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.sign_up_fail_4 + string.Empty), true);
        }
        else if (statusCode == NetStatusCode.sign_up_fail_5)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.sign_up_fail_5+ string.Empty), true);
        }
        else if (statusCode == NetStatusCode.sign_up_fail_6)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.sign_up_fail_6 + string.Empty), true);
        }
        else if (statusCode == NetStatusCode.sign_up_fail_7)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageLoginFailKey.sign_up_fail_7+ string.Empty), true);
        }
        else
        {
            // Any other status code shows the generic error text.
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("global_error_-1"), true);
        }
    }
}
