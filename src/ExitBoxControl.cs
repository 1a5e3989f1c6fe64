using UnityEngine;

/// <summary>
/// The exit confirmation box of the platforms whose SDK asks the game to show it.
/// </summary>
public class ExitBoxControl
{
    public static GameObject CreateConfirmDlg(UIEventListener.VoidDelegate confirmFun, UIEventListener.VoidDelegate closeFun, string text)
    {
        return BasicWidgetFactory.GetInstance().CreateConfirmDlg(confirmFun, closeFun, text);
    }
}
