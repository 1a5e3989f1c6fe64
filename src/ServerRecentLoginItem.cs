/*
 * Shows one recently used server with the player's icon, level, VIP level and name, plus the
 * server's order, name and status. Create clones the prefab, and Init stores the info, fills the
 * widgets through Refresh and routes clicks to actClick.
 */
using UnityEngine;
using System;

public class ServerRecentLoginItem : MonoBehaviour
{
    public UISprite mPlayerIcon;
    public UILabel mLevel;
    public UILabel mVipLevel;
    public UILabel mPropertyName;
    public UILabel mPropertyServer;
    public UILabel mPropertyServerLabel;
    public UISprite mPropertyServerState1;
    public UISprite mPropertyServerState2;
    public UISprite mPropertyServerState3;
    public UISprite mPropertyServerState4;

    private AreaServerInfo mRecentServerInfo;
    public Action<ServerRecentLoginItem> actClick;
    

    public static ServerRecentLoginItem Create(GameObject preItem, GameObject parent, AreaServerInfo recentServerInfo)
    {
        GameObject go = NGUITools.AddChild(parent, preItem);
        go.SetActive(true);

        ServerRecentLoginItem controller = go.GetComponent<ServerRecentLoginItem>();
        controller.Init(recentServerInfo);
        return controller;
    }

    private void Init(AreaServerInfo recentServerInfo)
    {
        mRecentServerInfo = recentServerInfo;
        Refresh(recentServerInfo);

        UIEventListener.Get(gameObject).onClick = OnItemClick;
    }

    /// <summary>
    /// recentServerInfo must be non-null, since every value is read from it without a check.
    /// </summary>
    public void Refresh(AreaServerInfo recentServerInfo)
    {
        // The icon value becomes a sprite name through its string form.
        mPlayerIcon.spriteName = recentServerInfo.GetIcon().ToString();
        mLevel.text = recentServerInfo.GetLevel().ToString();
        mVipLevel.text = recentServerInfo.GetVipLevel().ToString();
        mPropertyName.text = recentServerInfo.GetPlayerName();
        // The displayed order comes from SessionManager's record for this server ID.
        mPropertyServer.text = String.Format(LanguageManager.GetInstance().GetText(LanguageBasicKey.title_xarea.ToString()),
             SessionManager.GetInstance().GetServer(recentServerInfo.GetID()).GetOrder());
        mPropertyServerLabel.text = recentServerInfo.GetName();

        // One of four status sprites is shown, checked in order: recommended wins over crowded,
        // and crowded and full both show the first sprite. If none of the four states applies, the
        // sprites keep their previous visibility.
        if (recentServerInfo.IsRecommend())
        {
            mPropertyServerState1.gameObject.SetActive(false);
            mPropertyServerState2.gameObject.SetActive(false);
            mPropertyServerState3.gameObject.SetActive(true);
            mPropertyServerState4.gameObject.SetActive(false);
        }
        else if (recentServerInfo.IsCrowd())
        {
            mPropertyServerState1.gameObject.SetActive(true);
            mPropertyServerState2.gameObject.SetActive(false);
            mPropertyServerState3.gameObject.SetActive(false);
            mPropertyServerState4.gameObject.SetActive(false);
        }
        else if (recentServerInfo.IsFull())
        {
            mPropertyServerState1.gameObject.SetActive(true);
            mPropertyServerState2.gameObject.SetActive(false);
            mPropertyServerState3.gameObject.SetActive(false);
            mPropertyServerState4.gameObject.SetActive(false); 
        }
        else if (recentServerInfo.IsMaintain())
        {
            mPropertyServerState1.gameObject.SetActive(false);
            mPropertyServerState2.gameObject.SetActive(false);
            mPropertyServerState3.gameObject.SetActive(false);
            mPropertyServerState4.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Returns the info given at creation; Refresh does not change it.
    /// </summary>
    public AreaServerInfo recentServerInfo
    {
        get { return mRecentServerInfo; }
    }

    /// <summary>
    /// Same click wiring as the server list items: forwards this item, or does nothing when
    /// actClick is null.
    /// </summary>
    private void OnItemClick(GameObject go)
    {
        if (actClick != null)
        {
            actClick(this);
        }
    }
}
