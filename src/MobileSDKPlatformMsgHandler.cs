/*
 * Receives notifications from the native SDK as single-string payloads, parses them as JSON and
 * routes them to login, exit, wait-layer, shop-price and payment handling. It runs two
 * coroutine-driven timed loops. The recharge poll sends CheckRecharge every 15 seconds, up to 10
 * times, and syncs server time from the replies. The Galrotra payment report is resent every 10
 * seconds after each failure. The object survives scene loads and is reached through GetInstance,
 * which GamePlatform.UniPay uses to start the recharge poll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MobileSDKPlatformMsgHandler : MonoBehaviour
{
  private const string ORDER_NO_FIELD = "orderNo";
  private const string ORDER_TOKEN_FIELD = "orderToken";
  private const string PACKAGE_NAME_FIELD = "packageName";
  private const string PRODUCT_ID_FIELD = "productId";
  private const string STORE_ORDER_NO_FIELD = "storeOrderNo";
  /// <summary>
  /// Number of recharge polls per PullBuyInfo call, spaced TIME_STEP seconds apart.
  /// </summary>
  private const int MAX_COUNT = 10;
  private const int TIME_STEP = 15;

  private const int MAX_GALROTRA_PAY_RETRY_COUNT = 10;
  private const int GALROTRA_PAY_RETRY_TIME_STEP = 10;

  private const int CMD_CONFIRM_EXIT = 10001;
  private const int CMD_FACEBOOK_SHARE_SUCCESS = 10002;
  /// <summary>
  /// Polls remaining; every running poll chain reads and decrements this same counter.
  /// </summary>
  private int count_;

  private int galrotraPayRetryCount_;
  /// <summary>
  /// Payload of the latest Galrotra payment, resent on each retry; a new payment notification
  /// overwrites it.
  /// </summary>
  private JsonValue galrotraPayJsonData_;

  private static MobileSDKPlatformMsgHandler instance_;

  public MobileSDKPlatformMsgHandler()
  {
  }

  public void Awake()
  {
    // Kept alive across scene loads; instance_ points at whichever object ran Awake last.
    DontDestroyOnLoad(gameObject);
    instance_ = this;
  }

  public static MobileSDKPlatformMsgHandler GetInstance()
  {
    return instance_;
  }

  public void kResultNotification(string val)
  {
    PrintMsgLog("[kResultNotification] : " + val);
    
    JsonValue jData = ToJsonValue(val);
    // An empty payload parses to JsonNull and is ignored.
    if(jData.IsNull())
      return;

    // Only CMD_CONFIRM_EXIT is acted on; any other cmd value is dropped.
    int cmd = jData.Get("cmd").GetInt();
    if(cmd == CMD_CONFIRM_EXIT)
    {
      kNdExitBox();
    }
  }

  public void kNdExitBox()
  {
    // Confirming quits through kNdGameCenterExit; cancelling only writes a log line.
    ExitBoxControl.CreateConfirmDlg(delegate(GameObject go)
    {
      Debug.Log("Game Exit");
      kNdGameCenterExit();
    }, delegate(GameObject go)
    {
      Debug.Log("no Exit");
    }, LanguageManager.GetInstance().GetText("is_quit_game"));
  }
  
  public void kNdGameCenterExit()
  {
    // Zhiyou and Mzyw builds tell the SDK the exit is confirmed and record an exit stat before the
    // app quits.
    if(GamePlatform.GetInstance().IsZhiyou() || GamePlatform.GetInstance().IsMzyw())
    {
      MobileSDK.ConfirmExit(1);
      StatManager.GetInstance().OnStat(StatType.ExitGame, null);
    }
    Application.Quit();
  }

  public void kSDKInitFinishNotification(string val)
  {
    PrintMsgLog("[kSDKInitFinishNotification] : " + val);
    
    // Set before the payload is parsed, so even an empty payload marks SDK initialisation as
    // finished.
    GamePlatform.GetInstance().SetInitSDK(true);
    JsonValue jData = ToJsonValue(val);
    if(jData.IsNull())
      return;

    string channel = jData.Get("channel").GetString();
    if(!string.IsNullOrEmpty(channel))
      GamePlatform.GetInstance().SetChannel(channel);
  }

  public void kLoginNotification(string val)
  {
    PrintMsgLog("[kLoginNotification] : " + val);
    JsonValue jData = ToJsonValue(val);
    HTScene scene = HTSceneManager.GetInstance().GetCurrentScene();
    // An empty payload finishes the login flow when on TestLoadScene and clears any pending
    // account binding.
    if(jData.IsNull())
    {
      if(scene != null && scene.GetName().Equals("TestLoadScene"))
        LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
      if(GalrotraLoginManager.GetInstance().IsBindingAccount())
        GalrotraLoginManager.GetInstance().SetBindingAccount(false);
      return;
    }
    if(jData.Get("userId").GetString() == null || jData.Get("userId").GetString() == string.Empty)
    {
      LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
      return;
    }

    // On third-party builds outside TestLoadScene, a login for an account not already held
    // switches to it; a login for the account already held is ignored.
    if(PlatformMetaData.Instance.IsThirdSDK() && scene != null && !scene.GetName().Equals("TestLoadScene"))
    {
      if(!SessionManager.GetInstance().HasLoginAccount(jData.Get("userId").GetString(), jData.Get("accountType").GetInt()))
        GalrotraLoginManager.GetInstance().SwitchAccount(jData.Get("userId").GetString(), jData.Get("userName").GetString(), jData.Get("accountType").GetInt());
      return;
    }

    // Otherwise a pending binding receives the account, or TestLoadScene logs it in; in any other
    // case nothing happens.
    if(GalrotraLoginManager.GetInstance().IsBindingAccount())
      GalrotraLoginManager.GetInstance().BindingGalrotraAccount(jData.Get("userId").GetString(), jData.Get("userName").GetString(), jData.Get("accountType").GetInt());
    else if(scene != null && scene.GetName().Equals("TestLoadScene"))
      GalrotraLoginManager.GetInstance().LoginGalrotraAccount(jData.Get("userId").GetString(), jData.Get("userName").GetString(), jData.Get("accountType").GetInt());
  }

  public void kSwitchWaitLayerNotification(string val)
  {
    PrintMsgLog("[kSwitchWaitLayerNotification] : " + val);
    JsonValue jData = ToJsonValue(val);
    // An open value above 0 shows the socket wait layer; 0 or below hides it.
    if(jData.Get("open").GetInt() > 0)
      SocketManager.GetInstance().OpenWaitLayer();
    else
      SocketManager.GetInstance().CloseWaitLayer();
  }

  public void kGalrotraPaySuccessNotification(string val)
  {
    PrintMsgLog("[kGalrotraPaySuccessNotification] : " + val);
    
    // Resets the retry budget for each new payment. The literal 10 has the same value as
    // MAX_GALROTRA_PAY_RETRY_COUNT.
    galrotraPayRetryCount_ = 10;
    // Stored so GalrotraPayRetryStep can resend the same data.
    galrotraPayJsonData_ = ToJsonValue(val);
    GalrotraRequestPayMarket(galrotraPayJsonData_);
    PullBuyInfo();
  }

  public void kThirdPaySuccessNotification(string val)
  {
    PrintMsgLog("[kThirdPaySuccessNotification]");
    
    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageBasicKey.dialog_pay_success.ToString()), true);
  }

  public void PullBuyInfo()
  {
    // Resets the budget to 10. If a chain is already running, it continues alongside the new one,
    // and both consume count_.
    count_ = MAX_COUNT;
    GetBuyNotifyCallback();
  }

  public void GetBuyNotifyCallback()
  {
    StartCoroutine(GetBuyNotifyStep());
  }
  
  public IEnumerator GetBuyNotifyStep()
  {
    // Trace from count_ 10: after 15 s the step sends a poll and schedules the next step, then
    // drops to 9. The next step waits before reading, so it sees the decremented value. The step
    // that reads 0 sends nothing, ends the chain and leaves -1, which gives 10 polls over about
    // 150 s.
    yield return new WaitForSeconds(TIME_STEP);
    if(count_ > 0)
    {
      GetBuyNotifyCommand();
      GetBuyNotifyCallback();
    }
    --count_;
  }

  private void GetBuyNotifyCommand()
  {
    SocketNetCommand cmd = new SocketNetCommand((short)SocketCmds.CheckRecharge, GetBuyNotifyCommandSuccess);
    // Sent without blocking input and without the socket manager's global handling.
    cmd.SetIsBlock(false);
    cmd.SetDoGlobalHandle(false);
    SocketManager.GetInstance().Send(cmd);
  }
  
  private void GetBuyNotifyCommandSuccess(JsonValue jsonData)
  {
    //同步服务器时间
    if(!jsonData.Get("tc").IsNull())
    {
      // Only the server time field tc is used; a reply without it changes nothing.
      long serverUtcTime = jsonData.Get("tc").GetLong();
      GameManager.GetInstance().SetCurrentTime(serverUtcTime);
    }
  }
  
  public void kLeavePlatformNotification(string val)
  {
    PrintMsgLog("[kLeavePlatformNotification] : " + val);
    
    // Clears the same local state as GamePlatform.Logout.
    SessionManager.GetInstance().ClearSession();
    HeroManager.GetInstance().ClearNetInfo();
    SessionManager.GetInstance().SetDayTimeNull();
    HTScene scene = HTSceneManager.GetInstance().GetCurrentScene();
    // On TestLoadScene the UI is reset to the login state in place; in any other scene the scene
    // manager's Logout runs.
    if(scene.GetName() == "TestLoadScene")
    {
      PrintMsgLog("HTSceneManager.sceneLoadScene");
      
      UIManager.GetInstance().CloseAllUI(true, true);
      UIManager.GetInstance().mBasePanel.gameObject.SetActive(true);
      LoginManager.GetInstance().UpdateState(LoginState.Login);
      return;
    }
    
    HTSceneManager.GetInstance().Logout();
  }

  public void kSessionInvalidNotification(string val)
  {
    PrintMsgLog("[kSessionInvalidNotification] : " + val);
    // An invalid session restarts the platform login flow.
    GamePlatform.GetInstance().Login();
  }

  public void kSendStatNotification(string val)
  {
    if(string.IsNullOrEmpty(val))
      return;
    StatManager.GetInstance().OnSDKEvent(val);
  }
  
  public void kLoadAppShopNotification(string val)
  {
    PrintMsgLog("[kLoadAppShopNotification] : " + val);
    JsonValue jData = ToJsonValue(val);
    // Keys are item ids and values are store price strings; an empty object adds nothing.
    int length = jData.GetLength();
    if(length <= 0)
      return;
    string[] keys = jData.GetKeys();
    foreach(string key in keys)
    {
      string price = jData.Get(key).GetString();
      GamePlatform.GetInstance().AddShopLocalizedPrice(key, price);
    }
  }
  
  private void GalrotraRequestPayMarket(JsonValue jsonData)
  {
    short cmdOption = (short)SocketCmds.GalrotraPay;
    SocketNetCommand cmd = new SocketNetCommand(cmdOption, 
                                                GalrotraRequestPayMarketSuccess, GalrotraRequestPayMarketFail);
    cmd.SetIsBlock(false);
    // Sent to the slb host and port, with every payload field converted to a string.
    cmd.SetHost(PlatformMetaData.Instance.slbHost);
    cmd.SetPort(PlatformMetaData.Instance.slbPort);

    foreach(string key in jsonData.GetKeys())
    {
      cmd.AddField(key, jsonData.Get(key).GetString());
    }
    SocketManager.GetInstance().Send(cmd);
  }

  private void GalrotraRequestPayMarketSuccess(JsonValue jsonData)
  {
    Debug.Log("GalrotraRequestPayMarketSuccess  " + JsonUtility.ToString(jsonData));
  }

  private void GalrotraRequestPayMarketFail(JsonValue jsonData)
  {
    // Trace with a budget of 10: each failure decrements first, and a retry follows only while the
    // count stays above 0. That allows at most 10 sends in total, the last 9 each after a 10 s
    // wait.
    -- galrotraPayRetryCount_;
    if(galrotraPayRetryCount_ > 0)
      GalrotraPayRetryCallback();
  }

  public void GalrotraPayRetryCallback()
  {
    StartCoroutine(GalrotraPayRetryStep());
  }

  public IEnumerator GalrotraPayRetryStep()
  {
    Debug.Log("[GalrotraPayRetryStep] Galrotra Pay Retry Times: " + galrotraPayRetryCount_);
    yield return new WaitForSeconds(GALROTRA_PAY_RETRY_TIME_STEP);
    GalrotraRequestPayMarket(galrotraPayJsonData_);
  }

  public void PrintMsgLog(string val)
  {
    Debug.Log("[MobileSDKMsgHandler] REC : " + val);
  }
  
  public JsonValue ToJsonValue(string val)
  {
    // Null or empty input yields JsonNull instead of null, so callers can test the result with
    // IsNull.
    JsonValue jData = JsonNull.GetInstance();

    if(string.IsNullOrEmpty(val))
      return jData;
          
    jData = JsonUtility.ToObject(val);
    return jData;
  }

  private void SendErrorLog(JsonValue jsonData, int logType)
  {
    SocketNetCommand cmd = new SocketNetCommand((short)SocketCmds.SDKErrorLog, SendErrorLogSuccess);
    cmd.SetIsBlock(false);
    cmd.SetDoGlobalHandle(false);
    cmd.SetHost(PlatformMetaData.Instance.slbHost);
    cmd.SetPort(PlatformMetaData.Instance.slbPort);
    cmd.UnAddGID();
    // The report carries the login id, GetGpId, last area id and store id as cusParam1 through
    // cusParam4.
    cmd.AddField("cusParam1", SessionManager.GetInstance().GetLoginId().ToString());
    cmd.AddField("cusParam2", PlayerInfo.GetInstance().GetGpId().ToString());
    cmd.AddField("cusParam3", SessionManager.GetInstance().GetLastAreaId().ToString());
    cmd.AddField("cusParam4", GamePlatform.GetInstance().GetStoreId());
    cmd.AddField("logType", logType);
    cmd.AddField("content", JsonUtility.ToStringForJS(jsonData));
    SocketManager.GetInstance().Send(cmd);
  }

  private void SendErrorLogSuccess(JsonValue jsonData)
  {
  }

}
