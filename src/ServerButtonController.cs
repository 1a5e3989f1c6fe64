/*
 * Sets up one server button and remembers its starting scale; on click it records the chosen
 * server with the login manager and passes the label text to the select controller.
 */
using UnityEngine;

public class ServerButtonController : MonoBehaviour {

    public UILabel btnText;

    //单个大 button
    AreaServerInfo serverName;
    ServerSelectController serverSelect;
    public GameObject serverButton;

    Vector3 scaleVec_;
	
	/// <summary>
	/// Use Create rather than adding the component directly, because Create fills the server and
	/// controller references and then calls Init.
	/// </summary>
	public static ServerButtonController Create(GameObject parent, GameObject preItem,AreaServerInfo server,ServerSelectController serverS)
    {
        GameObject go = NGUITools.AddChild(parent, preItem);
        go.SetActive(true);

        ServerButtonController controller = go.GetComponent<ServerButtonController>();
        controller.serverName = server;
        controller.serverSelect = serverS;
        controller.Init();

        return controller;
    }

    public void Init()
    {
        scaleVec_ = serverButton.gameObject.transform.localScale;
    }

    //设置按钮文本
    public void SetBtnText(string str)
    {
        btnText.text = str;
    }

    public string GetBtnText()
    {
        return btnText.text;
    }

    public void SetNormalScale()
    {
        serverButton.gameObject.transform.localScale = scaleVec_;
    }
    public void SetEnlargeScale()
    {
        // Each call widens x by another 0.1; SetNormalScale restores the scale captured in Init.
        serverButton.gameObject.transform.localScale += new Vector3(0.1f,0,0);
    }

    public void OnClick()
    {
        LoginManager.GetInstance().SetSelectServer(serverName);
        serverSelect.SetButton(btnText.text);
    }
}
