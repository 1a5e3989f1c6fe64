/*
 * Holds one buff icon's label and sprite widgets; OnRewardDetail shows desc_ as a light tip at the
 * icon's position.
 */
using UnityEngine;

public class BuffIconItemController : MonoBehaviour
{
    public UILabel nameTxt;
    public UILabel numTxt;
    public UISprite iconMountChildWidget;

    public string numPrefix_ = "x";

    private GameObject iconMount_;
    private string desc_;

    public void OnRewardDetail()
    {
        BasicWidgetFactory.GetInstance().CreateLightTip(desc_, transform.position, 35);
    }
}
