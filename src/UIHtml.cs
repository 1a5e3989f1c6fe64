using HTMLEngine;
using HTMLEngine.Unity3D;
using UnityEngine;

public class UIHtml : MonoBehaviour
{
    public UILabel label;

    [SerializeField]
    private string mHtml = string.Empty;

    public string html
    {
        get
        {
            return mHtml;
        }
        set
        {
            mHtml = value ?? string.Empty;
            Refresh();
        }
    }

    void Awake()
    {
        HtEngine.RegisterLogger(new Unity3DLogger());
        if (label == null)
        {
            label = GetComponent<UILabel>();
        }
        Refresh();
    }

    private void Refresh()
    {
        if (label != null)
        {
            label.text = HtEngine.ToLabelText(mHtml);
        }
    }
}
