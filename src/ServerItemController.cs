/*
 * Drives one entry in a server list: Create clones a prefab, and Init stores the item type, fills
 * the labels through Refresh and hooks clicks to actClick. Refresh shows an area range, or the
 * server's own name and order, or placeholder text when no server is given, and it always picks a
 * status sprite. ShowServerAreaState and ShowServerState then switch which labels and flags are
 * visible, and the selected and unselected pairs are toggled against the session's current server
 * name. Optional widgets are null-checked, but serverName and serverNumFlag are required.
 */
using UnityEngine;
using System;

public class ServerItemController : MonoBehaviour
{
    public UILabel serverName;
    public UILabel mUnServerName;
    public UILabel mServerNum;
    public UISprite serverNumFlag;
    public GameObject selectFlag;
    public GameObject mUnSeLectFlag;
    public GameObject newFlag;
    public UILabel newFlagLabel;
    private AreaServerInfo mServerInfo;

    /// <summary>
    /// Called with this item on click; if it is left null, clicks do nothing.
    /// </summary>
    public Action<ServerItemController> actClick;
    private LeftServerItemType mType;

    public static ServerItemController Create(GameObject preItem, GameObject parent, AreaServerInfo serverInfo, LeftServerItemType serverItemType = LeftServerItemType.normalServer)
    {
        GameObject go = NGUITools.AddChild(parent, preItem);
        go.SetActive(true);

        ServerItemController controller = go.GetComponent<ServerItemController>();
        controller.Init(serverInfo, serverItemType);
        return controller;
    }

    private void Init(AreaServerInfo serverInfo, LeftServerItemType itemType)
    {
        mType = itemType;
        Refresh(serverInfo);
        // The new flag starts hidden; ShowServerState later shows it when isNew is true.
        if (newFlag != null)
        {
            newFlag.SetActive(false);
            newFlagLabel.text = LanguageManager.GetInstance().GetText("mail_for_new");
        }
        if (mServerNum != null)
        {
            mServerNum.gameObject.SetActive(false);
        }
        // This assignment replaces any earlier click handler on this GameObject.
        UIEventListener.Get(gameObject).onClick = OnItemClick;
    }


    /// <summary>
    /// When isServerName is true the labels show the server's own name plus its order; otherwise
    /// they show the block of 20 orders the server falls in.
    /// </summary>
    public void Refresh(AreaServerInfo serverInfo, bool isServerName = false)
    {
        mServerInfo = serverInfo;

        if (serverInfo != null)
        {
            if (!isServerName)
            {
                // Orders are grouped in blocks of 20 starting at 1: order 1 through 20 gives 1 and
                // 20, and order 25 gives (24/20)*20+1 = 21 and 40.
                serverName.text = String.Format(LanguageManager.GetInstance().GetText(LanguageBasicKey.title_xarea_now.ToString()),
                    ((serverInfo.GetOrder() - 1) / 20) * 20 + 1,
                    ((serverInfo.GetOrder() - 1) / 20) * 20 + 1 + 19);
                if (mUnServerName != null)
                {
                    mUnServerName.text = String.Format(LanguageManager.GetInstance().GetText(LanguageBasicKey.title_xarea_now.ToString()),
                    ((serverInfo.GetOrder() - 1) / 20) * 20 + 1,
                    ((serverInfo.GetOrder() - 1) / 20) * 20 + 1 + 19);
                }
            }
            else
            {
                serverName.text = serverInfo.GetName();
                if (mUnServerName != null)
                {
                    mUnServerName.text = serverInfo.GetName();
                }
                if (mServerNum != null)
                {
                    mServerNum.gameObject.SetActive(true);
                    // The order is looked up again through SessionManager by the server ID, not
                    // taken from serverInfo.
                    mServerNum.text = string.Format(LanguageManager.GetInstance().GetText(LanguageBasicKey.title_xarea.ToString()),
                       SessionManager.GetInstance().GetServer(mServerInfo.GetID()).GetOrder());
                }
            }
        }
        else
        {
            // With no server, the text comes from the item type; any other type leaves the labels
            // unchanged.
            if (mType == LeftServerItemType.recommandServer)
            {
                serverName.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.title_recommand_server.ToString());
                if (mUnServerName != null)
                {
                    mUnServerName.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.title_recommand_server.ToString());
                }
            }
            //调用的没有结果
            if (mType == LeftServerItemType.NohaveServer)
            {
                serverName.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.title_nohave_server.ToString());
                if (mUnServerName != null)
                {
                    mUnServerName.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.title_nohave_server.ToString());
                }
            }
        }

        // This also runs for null input, where GetSpriteName returns its default sprite.
        serverNumFlag.spriteName = GetSpriteName(serverInfo);
    }
    /// <summary>
    /// The checks run in order, so a server that is both crowded and under maintenance shows the
    /// crowded sprite. Crowded and full share one sprite, and recommended uses the same sprite as
    /// the default.
    /// </summary>
    private string GetSpriteName(AreaServerInfo serverInfo)
    {
        if (serverInfo == null)
        {
            return "dl_zt_liuchang";
        }

        if (serverInfo.IsCrowd())
        {
            return "dl_zt_yongji";
        }

        if (serverInfo.IsFull())
        {
            return "dl_zt_yongji";
        }

        if (serverInfo.IsRecommend())
        {
            return "dl_zt_liuchang";
        }

        if (serverInfo.IsMaintain())
        {
            return "dl_zt_weihu";
        }

        return "dl_zt_liuchang";
    }

    /// <summary>
    /// Area-header view: hides the status sprite, the new flag and the order label, and when the
    /// select/unselect flag pair exists it shows the unselected variant.
    /// </summary>
    public void ShowServerAreaState()
    {

        serverName.gameObject.SetActive(true);
        serverNumFlag.gameObject.SetActive(false);

        if (selectFlag != null)
        {
            serverName.gameObject.SetActive(false);
            selectFlag.SetActive(false);
        }

        if (mUnSeLectFlag != null)
        {
            mUnServerName.gameObject.SetActive(true);
            mUnSeLectFlag.SetActive(true);
        }

        if (newFlag != null)
        {
            newFlag.SetActive(false);
            newFlagLabel.text = LanguageManager.GetInstance().GetText("mail_for_new");
        }
        if (mServerNum != null)
        {
            mServerNum.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Server view: marks the entry as selected only when its name equals the session's current
    /// server name. It needs Refresh to have been given a non-null server.
    /// </summary>
    public void ShowServerState(bool isNew)
    {
        serverName.gameObject.SetActive(true);
        serverNumFlag.gameObject.SetActive(true);

        if (selectFlag != null)
        {
            serverName.gameObject.SetActive(mServerInfo.GetName().Equals(SessionManager.GetInstance().GetCurrentServerName()));
            selectFlag.SetActive(mServerInfo.GetName().Equals(SessionManager.GetInstance().GetCurrentServerName()));
        }

        if (mUnSeLectFlag != null)
        {
            mUnServerName.gameObject.SetActive(!mServerInfo.GetName().Equals(SessionManager.GetInstance().GetCurrentServerName()));
            mUnSeLectFlag.SetActive(!mServerInfo.GetName().Equals(SessionManager.GetInstance().GetCurrentServerName()));
        }

        if (newFlag != null)
        {
            newFlag.SetActive(isNew);
        }
        if (mServerNum != null)
        {
            mServerNum.gameObject.SetActive(true);
            // Here the order comes directly from the stored info rather than through
            // SessionManager.
            mServerNum.text = string.Format(LanguageManager.GetInstance().GetText(LanguageBasicKey.title_xarea.ToString()), mServerInfo.GetOrder());
        }
    }

    public AreaServerInfo serverInfo
    {
        get { return mServerInfo; }
    }

    /// <summary>
    /// Toggles the selected and unselected label/flag pairs in opposite directions; with the
    /// default false the item shows as unselected.
    /// </summary>
    public void SetCheck(bool isCheck = false)
    {
        if (selectFlag != null)
        {
            serverName.gameObject.SetActive(isCheck);
            selectFlag.SetActive(isCheck);
        }

        if (mUnSeLectFlag != null)
        {
            mUnServerName.gameObject.SetActive(!isCheck);
            mUnSeLectFlag.SetActive(!isCheck);
        }

    }

    private void OnItemClick(GameObject go)
    {
        if (actClick != null)
        {
            actClick(this);
        }
    }

    public LeftServerItemType GetServerType()
    {
        return mType;
    }
}
