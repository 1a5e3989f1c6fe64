/*
 * Drives the server-select panel. On Start it requests the server list; on success it stores the
 * reply in SessionManager, picks a current server and builds the panel in Init. The left grid
 * holds a recommended entry plus one entry per block of twenty servers by order. Clicking a left
 * entry fills the right grid with that block or with the suggested servers. Choosing a server on
 * the right or in the recent-login grid makes it selected and current, refreshes the login
 * screen's server display and notice, fires arctClose and ends the panel.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;

using System.Text;

[RequireComponent(typeof(UIComponent))]
public class ServerSelectController : MonoBehaviour
{
    private UIComponent root_ = null;
    public LanguageBasicTextPair recentLoginBtnText;
    public LanguageBasicTextPair recommandSerText;
    public LanguageBasicTextPair smoothText;
    public LanguageBasicTextPair crowdText;
    public LanguageBasicTextPair upholdText;

    public GameObject closeBtn;

    //左边服务器选择
    public GameObject serverareaScroView;
	public UIGrid serverareaGrid;
	public GameObject preServerItem;
	public GameObject preLeftServerItem;	
	
	public UIGrid rightGrid;
	public UILabel rightTitleLabel;
    public GameObject mUiScrollView;

    public UIGrid recentLoginGrid;
    public GameObject recentLoginServerItem;

    public GameObject notLoginServerTip;

    public LanguageBasicTextPair mAllServerNameLabel;
    public LanguageBasicTextPair mRecentLoginLabel;
    public LanguageBasicTextPair mNotRecentLoginLabel;

    /// <summary>
    /// Block size for grouping servers by order: a server with order 45 falls in the block starting
    /// at (45-1)/20*20+1 = 41, which covers orders 41 to 60.
    /// </summary>
    private const int NUM_SERVER = 20;
    /// <summary>
    /// A server counts as new when its age in whole days, from publish time to the current time in
    /// seconds, is at most DAY_GAP; 3.9 days divides down to 3 and counts, while exactly 4 days
    /// does not.
    /// </summary>
    private const int DAY_SECOND = 24 * 3600; //一天秒数
    private const int DAY_GAP = 3;     //新服显示的天数

	int num = 0;
	public Action  arctClose;
	private ServerItemController mCurChoseServerItem;
    private ServerItemController mSecondServerItem;
    private string tempServer_ = string.Empty;
	
    
	/// <summary>
	/// Starts at 10 and drops by one for each left entry built, and each entry's name is taken from
	/// it before the drop.
	/// </summary>
	int numServer = 10;

    private List<ServerButtonController> itemList_ = new List<ServerButtonController>();
    /// <summary>
    /// Holds the first order of each block already shown on the left, so each block gets one entry.
    /// </summary>
    private List<int> itemNum = new List<int>();

    /// <summary>
    /// Instantiates the panel from the SeverSelectPanel asset and returns its controller, or null
    /// if the asset carries none.
    /// </summary>
    public static ServerSelectController Create()
    {
        GameObject go = AssetBundleLoad.Instance.CreateGameObject("SeverSelectPanel");
        ServerSelectController controller = go.GetComponent<ServerSelectController>();
        return controller;
    }

    /// <summary>
    /// Hides the templates so only the clones built from them show; preLeftServerItem is
    /// null-checked, but preServerItem is used directly.
    /// </summary>
    void Awake()
    {
        preServerItem.SetActive(false);
        if(preLeftServerItem != null)
        {
            preLeftServerItem.SetActive(false);
        }
        root_ = this.gameObject.GetComponent<UIComponent>();
	}
	
	/// <summary>
	/// Start only sends the request; Init runs later from GetServerSuccess once the reply arrives.
	/// </summary>
	void Start ()
	{
        GetServerList();
	}

    /// <summary>
    /// Builds the left and recent-login grids from SessionManager data, so GetServerSuccess must
    /// have filled that data first.
    /// </summary>
    public void Init()
    {
        //初始化文本的key
        RefreshLanguageKey();
        AreaServerInfo lastLoginServerInfo = SessionManager.GetInstance().GetLastLoginServer();
        // Both branches do the same thing: the first left entry is the recommended one, built with
        // no server info, checked and opened right away so the right grid starts on the suggested
        // servers.
        if(lastLoginServerInfo!=null)
        {
            preLeftServerItem.name = numServer.ToString();
	        numServer--;
	        mCurChoseServerItem = ServerItemController.Create(preLeftServerItem,serverareaGrid.gameObject,null,LeftServerItemType.recommandServer);
	        mCurChoseServerItem.actClick = OnServerArenItemCLick;
	        mCurChoseServerItem.SetCheck(true);
            mCurChoseServerItem.serverNumFlag.gameObject.SetActive(false);
	        OnSelectOneServerAren(mCurChoseServerItem.serverInfo, mCurChoseServerItem.GetServerType());
        }else
        {
            preLeftServerItem.name = numServer.ToString();
	        numServer--;
	        mCurChoseServerItem = ServerItemController.Create(preLeftServerItem,serverareaGrid.gameObject,null,LeftServerItemType.recommandServer);
	        mCurChoseServerItem.actClick = OnServerArenItemCLick;
	        mCurChoseServerItem.SetCheck(true);
            mCurChoseServerItem.serverNumFlag.gameObject.SetActive(false);
	        OnSelectOneServerAren(mCurChoseServerItem.serverInfo, mCurChoseServerItem.GetServerType());
        }
        
        List<AreaServerInfo> serverInfoList = SessionManager.GetInstance().GetServers();
        foreach (var server in serverInfoList)
        {
            // For order 45 the key is 41, and a later server with order 50 also gives 41 and is
            // skipped. So the first server met in each block makes that block's entry. Servers
            // with an audit flag other than 0 make no entry and add no key.
            if (!itemNum.Contains((server.GetOrder() - 1) / NUM_SERVER * NUM_SERVER + 1) && server.GetIsAudit() == 0)
            {
                itemNum.Add((server.GetOrder() - 1) / NUM_SERVER * NUM_SERVER + 1);
                preLeftServerItem.name = numServer.ToString();
                ServerItemController item = ServerItemController.Create(
                   preLeftServerItem, serverareaGrid.gameObject, server, LeftServerItemType.normalServer);
                item.ShowServerAreaState();
      
                item.actClick = OnServerArenItemCLick;
                numServer--;
            }
        }
        List<AreaServerInfo> infoList = SessionManager.GetInstance().GetRecentLoginServer();
        // Servers under maintenance get no entry here, while the tip below checks the full list in
        // infoList, which includes them.
        for (int i = 0; i < SessionManager.GetInstance().GetRecentLoginServer().Count; i++)
        {
            if (!SessionManager.GetInstance().GetRecentLoginServer()[i].IsMaintain())
            {
                ServerRecentLoginItem recentItem = ServerRecentLoginItem.Create(recentLoginServerItem, recentLoginGrid.gameObject, SessionManager.GetInstance().GetRecentLoginServer()[i]);
                recentItem.actClick = OnServerRecentClick;
            }
        }

        if (infoList.Count == 0)
        {
            notLoginServerTip.SetActive(true);
        }
        else
        {
            notLoginServerTip.SetActive(false);
        }

        // Lays out the clones added above, and ResetPosition moves the left scroll view back to
        // its start.
        serverareaGrid.Reposition();
        serverareaScroView.GetComponent<UIScrollView>().ResetPosition();

        recentLoginGrid.Reposition();
	
        UIEventListener.Get (closeBtn).onClick = OnClose;
    }

    private void RefreshLanguageKey()
    {
        recentLoginBtnText.Refresh();
        recommandSerText.Refresh();
        smoothText.Refresh();
        crowdText.Refresh();
        upholdText.Refresh();

        mAllServerNameLabel.Refresh();
        mRecentLoginLabel.Refresh();
        mNotRecentLoginLabel.Refresh();
    }

    //左边服务器点击
	void OnServerArenItemCLick(ServerItemController itemController)
	{
        // Moves the check mark from the previous left entry to the clicked one, then rebuilds the
        // right grid for it.
        if (mCurChoseServerItem != null)
        {
            mCurChoseServerItem.SetCheck(false);
        }
        itemController.SetCheck(true);
        mCurChoseServerItem = itemController;

        OnSelectOneServerAren(itemController.serverInfo, itemController.GetServerType());

	}
    void OnServerRecentClick(ServerRecentLoginItem itemController)
    {
        // Picking a recent server commits it at once as selected and current, with no confirm
        // step, then ends the panel; OnServerClick does the same for right-grid entries.
        LoginManager.GetInstance().SetSelectServer(itemController.recentServerInfo);
        SessionManager.GetInstance().SetCurrentServer(itemController.recentServerInfo);
        LoginManager.GetInstance().currentServerController.Refresh(SessionManager.GetInstance().GetCurrentServer(), true);
        LoginManager.GetInstance().showServerText.text = SessionManager.GetInstance().GetNotice();
        if (arctClose != null)
        {
            arctClose();
        }
        root_.End();
    }
    void OnServerClick(ServerItemController itemController)
    {
        LoginManager.GetInstance().SetSelectServer(itemController.serverInfo);
        SessionManager.GetInstance().SetCurrentServer(itemController.serverInfo);
        LoginManager.GetInstance().currentServerController.Refresh(SessionManager.GetInstance().GetCurrentServer(),true);
        LoginManager.GetInstance().showServerText.text = SessionManager.GetInstance().GetNotice();
        if (arctClose != null)
        {
            arctClose();
        }
        root_.End();
    }

    /// <summary>
    /// 点击左侧服务器簇
    /// </summary>
    /// <param name="serverInfo"></param>
    void OnSelectOneServerAren(AreaServerInfo serverInfo, LeftServerItemType serverItemType = LeftServerItemType.normalServer)
    { 
        // A null serverInfo marks the recommended entry, whose right grid is cleared and filled
        // with every server that is not deleted, is flagged suggested and is not under audit. A
        // null info with any other type leaves the grid untouched.
        if (serverInfo == null)
        {
            if(serverItemType == LeftServerItemType.recommandServer)
            {
                ShowRecommandServerObj(true, true);
                // serverCount counts down during the loop, so it is 1 only on the last server in
                // the list, which is always marked new. For example, with 5 servers the fifth gets
                // isLatest true whatever its age.
                int serverCount = SessionManager.GetInstance().GetServers().Count;
                bool isLatest = false;
                foreach (var v in SessionManager.GetInstance().GetServers())
                {
                    long spanVal = GameManager.GetInstance().GetCurrentTime() - v.GetPublishTime();
                    if (serverCount == 1 || spanVal / DAY_SECOND <= DAY_GAP)
                    {
                        isLatest = true;
                    }
                    else
                    {
                        isLatest = false;
                    }

                    if (!v.IsDeleted() && v.GetIsSuggest() == 1 && v.GetIsAudit() == 0)
                    {
                        CreateServerItem(rightGrid.gameObject, v, isLatest);
                    }
                    serverCount--;
                }
                rightGrid.Reposition();
                
            }
        }else
        {
            // All three Show calls toggle the same parent of rightGrid, so the last one wins: the
            // parent ends active and the grid is cleared once.
            ShowRecentLoginObj(false);
            ShowRecommandServerObj(false);
            ShowNomralServerObj(true, true);
            int serverCount = SessionManager.GetInstance().GetServers().Count;
            bool isLatest = false;
            foreach (var v in SessionManager.GetInstance().GetServers())
            {
                long spanVal = GameManager.GetInstance().GetCurrentTime() - v.GetPublishTime();
                if (serverCount == 1 || spanVal / DAY_SECOND <= DAY_GAP)
                {
                    isLatest = true;
                }else
                {
                    isLatest = false;
                }
                // Keeps servers in the same block as the clicked entry; for order 45 that is
                // orders 41 up to 60, with 61 excluded.
                if (v.GetOrder() >= (serverInfo.GetOrder() - 1) / NUM_SERVER * NUM_SERVER + 1 && v.GetOrder() < (serverInfo.GetOrder() - 1) / NUM_SERVER * NUM_SERVER + 1 + NUM_SERVER)
                {
                    if (!v.IsDeleted() && v.GetIsAudit() == 0)
                    {
                        CreateServerItem(rightGrid.gameObject, v, isLatest);
                    }
                }
                serverCount--;
            }
        }
        // The title and the scroll reset run for both branches after the grid is filled.
        RefreshTitle(serverInfo, serverItemType);

        mUiScrollView.GetComponent<UIScrollView>().ResetPosition();
        rightGrid.Reposition();
    }

    /// <summary>
    /// 最近登陆的服务器
    /// </summary>
    /// <param name="isShow"></param>
    void ShowRecentLoginObj(bool isShow = true, bool clearGrid = false)
    {
        // All three Show methods act on the same object, rightGrid's parent, and differ only in
        // name.
        rightGrid.transform.parent.gameObject.SetActive(isShow);
        if(clearGrid)
        {
            ClearChild(rightGrid.gameObject);
        }
    }

    /// <summary>
    /// 显示推荐服务器的东东
    /// </summary>
    /// <param name="isShow"></param>
    void ShowRecommandServerObj(bool isShow = true, bool clearGrid = false)
    {
        rightGrid.transform.parent.gameObject.SetActive(isShow);
        if (clearGrid)
        {
            ClearChild(rightGrid.gameObject);
        }
    }

    /// <summary>
    /// 显示普通服务器的东东
    /// </summary>
    /// <param name="isShow"></param>
    void ShowNomralServerObj(bool isShow = true, bool clearGrid = false)
    {

        rightGrid.transform.parent.gameObject.SetActive(isShow);
        if (clearGrid)
        {
            ClearChild(rightGrid.gameObject);
        }
    }
	
	ServerItemController CreateServerItem(GameObject parent,AreaServerInfo serverInfo,bool isNew)
	{
		
		// The name is 1000 minus the order, so order 1 gives 999 and order 45 gives 955; higher
		// orders get smaller names.
		preServerItem.name = (1000-serverInfo.GetOrder()).ToString();
		
		ServerItemController item = ServerItemController.Create(preServerItem,parent,serverInfo, LeftServerItemType.normalServer);
		
		item.actClick = OnServerClick;
		
		item.ShowServerState(isNew);
		
		item.serverName.text = serverInfo.GetName();
		return item;
	}
    void ClearChild(GameObject parent)
    {	
        Transform tf = parent.transform;
        // Children are collected first and then detached before Destroy, because Destroy only
        // takes effect at the end of the frame. Detaching means later reads of the parent's
        // children, such as Reposition, no longer see them.
        Transform[] sons = new Transform[tf.childCount];
        for(int i = 0;i < sons.Length;i++)
        {					
            sons[i] = parent.transform.GetChild(i);					 	
        }

        for(int i = 0;i < sons.Length;i++)
        {
            sons[i].parent = null;
            Destroy(sons[i].gameObject);
        }
    }

    /// <summary>
    /// 点击大区服务器
    /// </summary>
    /// <param name="text"></param>
    public void SetButton(string text)
    {
        // Does nothing when the same text comes in twice in a row. Otherwise the button whose
        // label equals text is enlarged and every other button is set back to normal scale.
        if (tempServer_ == text)
        {
            return;
        }

        tempServer_ = text;

        foreach (ServerButtonController item in itemList_)
        {
            if(text == item.GetComponentInChildren<UILabel>().text)
            {
                //大按钮设置为按下状态                
                item.SetEnlargeScale();
            }
            else
            {
                //缩小到正常比例
                item.SetNormalScale();
            }
        }
    }

    /// <summary>
    /// 点击服务器确认按钮
    /// </summary>
    public void OnClickServerConfirm()
    {
        // Commits the server held by LoginManager as current and refreshes the login screen; with
        // no selection nothing happens. Unlike the click handlers, this does not end the panel.
        if (LoginManager.GetInstance().GetSelectServer() != null)
        {
            AreaServerInfo serverInfo = LoginManager.GetInstance().GetSelectServer();
            SessionManager.GetInstance().SetCurrentServer(serverInfo);

            LoginManager.GetInstance().currentServerController.Refresh(SessionManager.GetInstance().GetCurrentServer(),true);
            LoginManager.GetInstance().showServerText.text = SessionManager.GetInstance().GetNotice();

        }
    }

    void OnClose(GameObject go)
    {
        // Runs arctClose before ending the panel, in the same order as the server-pick handlers.
        if (arctClose != null)
        {
            arctClose();
        }
        root_.GetComponent <UIComponent>().End();
    }

    /// <summary>
    /// 刷新标题
    /// </summary>
    /// <param name="info"></param>
    void RefreshTitle(AreaServerInfo info, LeftServerItemType type = LeftServerItemType.normalServer)
    {
        // A block entry gets a title formatted with the server's ID. A null info gets the
        // recommended or recent-login title, and any other type leaves the label as it was.
        if (info != null)
        {
            rightTitleLabel.text = string.Format(LanguageManager.GetInstance().GetText(LanguageBasicKey.title_xarea.ToString()), info.GetID());
        }
        else
        {
            if (type == LeftServerItemType.recommandServer)
            {
                rightTitleLabel.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.title_recommand_server.ToString());
            }
            if (type == LeftServerItemType.lastLoginServer)
            {
                rightTitleLabel.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.title_recent_login.ToString());
            }
        }
    }

    #region 获取服务器列表相关信息

    /// <summary>
    /// 获取服务器列表
    /// </summary>
    void GetServerList()
    {
        // Sends to the host and port from PlatformMetaData after UnAddGID, with area, language,
        // version and login id as fields; replies go to GetServerSuccess or GetServerFail.
        SocketNetCommand networkCmd = new SocketNetCommand(NetProtocol.ON_GET_SERVERS, GetServerSuccess, GetServerFail);
        networkCmd.SetHost(PlatformMetaData.Instance.slbHost);
        networkCmd.SetPort(PlatformMetaData.Instance.slbPort);

        networkCmd.UnAddGID();
        networkCmd.AddField("areaId", SessionManager.GetInstance().GetLastAreaId());
        networkCmd.AddField("lang", LanguageManager.GetInstance().GetLanguage());
        networkCmd.AddField("versionCode", PlatformMetaData.Instance.versionCode);
        networkCmd.AddField("loginId", SessionManager.GetInstance().GetLoginId());

        SocketManager.GetInstance().Send(networkCmd);
    }
    void GetServerSuccess(JsonValue jsonData)
    {
        // Tip and notice are optional in the reply and are stored only when present; areaList and
        // recentLoginJa are passed on as they come.
        if (!jsonData.Get("emptyAreaTip").IsNull())
        {
            LoginManager.GetInstance().SetEmptyAreaTip(jsonData.Get("emptyAreaTip").GetString());
        }
        if (!jsonData.Get("notice").IsNull())
        {
            SessionManager.GetInstance().SetNotice(jsonData.Get("notice").GetString());
        }
        SessionManager.GetInstance().SetServers(jsonData.Get("areaList"));
        SessionManager.GetInstance().SetRecentLoginServers(jsonData.Get("recentLoginJa"));
        SessionManager.GetInstance().SetDayTime(jsonData,false);
        AreaServerInfo lastLoginServerInfo = SessionManager.GetInstance().GetLastLoginServer();
        // Falls back to the first server when there is no last login; with neither, Init is never
        // called and the panel keeps no grid entries.
        if(lastLoginServerInfo == null)
        {
            lastLoginServerInfo = SessionManager.GetInstance().GetFirstServer();
        }
        if (lastLoginServerInfo == null)
        {
            return;
        }
        SessionManager.GetInstance().SetCurrentServer(lastLoginServerInfo);
        Init();
    }

    /// <summary>
    /// A failure leaves the panel as Awake set it up, with no grids built.
    /// </summary>
    void GetServerFail(JsonValue jsonData)
    {
    }
    #endregion
}
