/*
 * Holds the reaction to one status code. It optionally shows a translated info dialog, then passes
 * the reply JSON to the stored callbacks once the dialog finishes.
 */
using UnityEngine;

public class NetStatusItemHandler
{
    private int statusCode_ = 0;
    private string info_ = "";
    private bool isInfo_ = false;
    private SystemDelegate.NetDelegate fun_;
    private JsonValue json_;
    private bool isError_ = false;

    /// <summary>
    /// This shorthand always shows the dialog before running the callbacks.
    /// </summary>
    public NetStatusItemHandler(int statusCode, string info, SystemDelegate.NetDelegate fun):
        this(statusCode, true, info, fun)
    {
    }

    public NetStatusItemHandler(int statusCode, bool isInfo, string info, SystemDelegate.NetDelegate fun)
    {
        statusCode_ = statusCode;
        info_ = info;
        fun_ = fun;
        isInfo_ = isInfo;
    }

    public int GetStatusCode()
    {
        return statusCode_;
    }

    public void Execute(JsonValue json)
    {
        // The reply is stored because the dialog callback receives only a GameObject; OnInfoFinish
        // reads it later.
        json_ = json;
        if (isInfo_)
        {
            // info_ is a text key translated by LanguageManager; callbacks wait until the dialog
            // calls OnInfoFinish.
            BasicWidgetFactory.GetInstance().CreateInfoDlg(OnInfoFinish, LanguageManager.GetInstance().GetText(info_));
            return;
        }
        OnInfoFinish(null);
    }

    void ToLogin(GameObject go)
    {
        HTSceneManager.GetInstance().Logout();
    }

    public void AddFun(SystemDelegate.NetDelegate fun)
    {
        // Delegate combination: each added function runs after the existing ones on the same
        // reply, and adding to a null fun_ simply sets it.
        fun_ += fun;
    }

    void OnInfoFinish(GameObject go)
    {
        if (fun_ != null)
        {
            fun_(json_);
        }
        // Cleared after the callbacks run. If Execute is called again before a dialog closes,
        // json_ is overwritten, so the earlier callbacks receive the later reply.
        json_ = null;
    }
}
