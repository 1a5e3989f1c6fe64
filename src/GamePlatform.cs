/*
 * A MonoBehaviour singleton that stands between game code and the native mobile SDK and picks
 * per-platform behaviour for login, logout, payment, prices and exit. PlatformMetaData decides
 * which path is taken. IsThirdSDK chooses between SDK-driven login and the in-game login panel,
 * and GetPlatformType drives the Is* checks that pick the payment route and price format. Awake
 * must run before anything calls GetInstance, because Init prepares MobileSDK there.
 * MobileSDKPlatformMsgHandler writes some of this state back: the SDK-init flag and the channel
 * when initialisation finishes, and store prices when the shop list loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GamePlatform : MonoBehaviour
{
  protected static string DefaultCurrencyFormat = "NT${0}";
  
  /// <summary>
  /// Members are numbered from 0 in declaration order, so third is 0 and play is 2; GetStoreValue
  /// relies on this.
  /// </summary>
  protected enum Store
  {
    third,
    ios,
    play,
    weixin
  }
  
  private bool isLogoutBtn;
  private string tempChannel;
  /// <summary>
  /// Holds whichever instance ran Awake last; until then it is null, so GetInstance returns null
  /// before the scene creates this component.
  /// </summary>
  private static GamePlatform instance_;
  /// <summary>
  /// Starts true; Init clears it for Yijie and Kaopu, and it stays false until
  /// kSDKInitFinishNotification sets it again.
  /// </summary>
  private bool isInitSDK_ = true;
  private bool isExitBox = true;
  /// <summary>
  /// Maps item id to a store-formatted price string, filled from the SDK shop notification; a
  /// repeated id replaces the earlier price.
  /// </summary>
  private Dictionary<string, string> mShopLocalizedPrice = new Dictionary<string, string>();

  public GamePlatform()
  {
  }

  protected void Awake()
  {
    // The bool cast uses Unity's object check, so an earlier instance that was destroyed does not
    // log the error; in every case this instance replaces the stored one.
    if((bool)instance_)
      Debug.LogError("Constructor twice!!!");
    GamePlatform.instance_ = this;
    GamePlatform.instance_.Init();
  }

  public static GamePlatform GetInstance()
  {
    return GamePlatform.instance_;
  }

  public void Init()
  {
    // MobileSDK.Init must come first because it picks the Android or dummy backend, and InitSDK
    // below would fail while no backend is set.
    MobileSDK.Init();
    if (PlatformMetaData.Instance.IsThirdSDK())
      MobileSDK.InitSDK(PlatformMetaData.Instance.SdkType);
    if (IsYijie() || IsKaopu())
      SetInitSDK(false);
    Debug.Log("IsBJThailand------" + IsBJThailand());
    if (IsBJThailand())
    {
      // BJThailand initialises the SDK with its own fixed type, even when the IsThirdSDK branch
      // above has already initialised one.
      MobileSDK.InitSDK(102);
    }
  }

  public string GetChannelName()
  {
    // The SDK-reported channel is used only in special-channel builds and only once a non-empty
    // value has arrived; otherwise the build's channel name is returned.
    if (PlatformMetaData.Instance.buildConfig.isSpecialChannel && !string.IsNullOrEmpty(this.tempChannel))
      return this.tempChannel;
    return PlatformMetaData.Instance.buildConfig.channelName;
  }

  public void SetIsExitBox(bool isbool)
  {
    this.isExitBox = isbool;
  }

  public bool IsExitBox()
  {
    return this.isExitBox;
  }

  public void SetLogoutBtn(bool isbool)
  {
    this.isLogoutBtn = isbool;
  }

  public bool IsShowLogoutBtn()
  {
    return this.isLogoutBtn;
  }

  public void SetChannel(string channel)
  {
    this.tempChannel = channel;
  }

  public void Startup()
  {
  }

  public void SetInitSDK(bool val)
  {
    this.isInitSDK_ = val;
  }

  public bool IsInitSDK()
  {
    return this.isInitSDK_;
  }

  public void Login()
  {
    // Third-party SDK builds hand login to the SDK, first adding a login-again button if a
    // LoginManager exists; other builds open the in-game login panel.
    if (PlatformMetaData.Instance.IsThirdSDK())
    {
      if (LoginManager.GetInstance() != null)
        LoginManager.GetInstance().CreateLoginAgainButton();
      MobileSDK.Login();
    }
    else
    {
      // On BJThailand, any SDK session still open is ended before the in-game panel opens.
      if (GamePlatform.GetInstance().IsBJThailand() && MobileSDK.IsLogined())
        MobileSDK.Logout();
      // The panel is found by GameObject name, so an open panel is not created a second time.
      if (GameObject.Find("UserLoginPanel") == null)
        UserLoginController.Create();
    }
  }

  public bool IsLogined()
  {
    // For third-party builds the SDK reports login state; otherwise it comes from the stored login
    // id. The dummy backend always reports false.
    if (PlatformMetaData.Instance.IsThirdSDK())
      return MobileSDK.IsLogined();
    return SessionManager.GetInstance().HasLoginId();
  }

  public void Logout()
  {
    // On both paths, local session, hero network data and day time are cleared before any SDK call
    // is made.
    SessionManager.GetInstance().ClearSession();
    HeroManager.GetInstance().ClearNetInfo();
    SessionManager.GetInstance().SetDayTimeNull();
    if (PlatformMetaData.Instance.IsThirdSDK())
    {
      MobileSDK.Logout();
    }
    else
    {
      if (IsIndonesia())
      {
        MobileSDK.Logout();
      }
      // Non-SDK builds go straight back to the login panel; Indonesia also ends its SDK session
      // before that.
      Login();
    }
  }

  public bool IsZhiyouShowUserCenter()
  {
    return MobileSDK.IsZhiyouShowUserCenter();
  }

  public void ShowZhiyouUserCenter()
  {
    MobileSDK.ShowZhiyouUserCenter();
  }

  public bool IsZhiyouShowSwitchAccount()
  {
    return MobileSDK.IsZhiyouShowSwitchAccount();
  }

  public void ShowZhiyouSwitchAccount()
  {
    MobileSDK.ShowZhiyouSwitchAccount();
  }

  public int GetAccountType()
  {
    return SessionManager.GetInstance().GetAccountType();
  }

  public void Pause()
  {
  }

  public void RateApp()
  {
    MobileSDK.RateApp();
  }

  public void Stat(int sdkType, string content)
  {
    MobileSDK.Stat(sdkType, content);
  }

  public void Pay(JsonValue jsonData, GoodsInfo goodsInfo)
  {
    // Only BJThailand and Indonesia use the SDK's order-based Pay, passing the server's orderNo
    // and the item's IAP id. Every other platform, BJHome and Mzyw included, goes through UniPay.
    if (IsBJHome())
    {
      UniPay(jsonData, goodsInfo);
    }
    else if (IsBJThailand() || IsIndonesia())
    {
      MobileSDK.Pay(jsonData.Get("orderNo").GetString(), goodsInfo.GetIapId());
    }
    else if (IsMzyw())
    {
      UniPay(jsonData, goodsInfo);
    }
    else
    {
      UniPay(jsonData, goodsInfo);
    }
  }

  protected void UniPay(JsonValue jsonData, GoodsInfo goodsInfo)
  {
    // Starts the recharge polling loop before the purchase is handed to the SDK.
    MobileSDKPlatformMsgHandler.GetInstance().PullBuyInfo();

    JsonValue jsonValue = JsonValue.Object();
    // Fields sent by the server are copied first, then item, account, server and role fields are
    // added on top of them.
    if(jsonData != null)
    {
      string[] jsonKeys = jsonData.GetKeys();
      for(int kIdx = 0; kIdx < jsonKeys.Length; ++kIdx)
        jsonValue.Add(jsonKeys[kIdx], jsonData.Get(jsonKeys[kIdx]));
    }
    jsonValue.Add("itemId", goodsInfo.GetIapId());
    jsonValue.Add("itemName", goodsInfo.GetName());
    jsonValue.Add("loginId", SessionManager.GetInstance().GetLoginId());
    jsonValue.Add("serverId", SessionManager.GetInstance().GetLastAreaId());
    jsonValue.Add("serverName", SessionManager.GetInstance().GetCurrentServerName());
    jsonValue.Add("roleId", PlayerInfo.GetInstance().GetGpId());
    jsonValue.Add("roleName", PlayerInfo.GetInstance().GetName());
    // If the hero manager or its hero info is missing, roleLevel is reported as 1.
    if (HeroManager.GetInstance() != null && HeroManager.GetInstance().GetHeroInfo() != null)
      jsonValue.Add("roleLevel", HeroManager.GetInstance().GetHeroInfo().GetLevel());
    else
      jsonValue.Add("roleLevel", 1);
    jsonValue.Add("price", goodsInfo.GetPrice());
    jsonValue.Add("type", goodsInfo.GetType());
    jsonValue.Add("itemName", goodsInfo.GetItemName());
    jsonValue.Add("money", goodsInfo.GetMoney());
    // Game time is converted with BJUtility and written as 24-hour text, so 2:05:09 pm appears as
    // 14:05:09.
    System.DateTime orderDatetime = BJUtility.ConvertLongDateTime(GameManager.GetInstance().GetCurrentTime());
    jsonValue.Add("createTime", orderDatetime.ToString("yyyy-MM-dd HH:mm:ss"));

    string content = JsonUtility.ToString(jsonValue);
    MobileSDK.UniPay(content);
  }

  public void PayConfirm(string orderId, string itemId, double price, string extra)
  {
    MobileSDK.PayConfirm(orderId, itemId, price, extra);
  }

  public string GetPushToken()
  {
    return MobileSDK.GetPushToken();
  }
  
  public void GoToURL(string url)
  {
    Application.OpenURL(url);
  }

  public string GetVerifyServer()
  {
    return string.Empty;
  }
  
  public void EnableLockScreen(bool val)
  {
    // True lets the OS apply its normal sleep timeout; false keeps the screen awake.
    if(val)
      Screen.sleepTimeout = SleepTimeout.SystemSetting;
    else
      Screen.sleepTimeout = SleepTimeout.NeverSleep;
  }
  
  public void RestartGame()
  {
    MobileSDK.InvokeSDKMethod(SdkType.SystemRestartGame, string.Empty);
  }
  
  public void ConfirmExit(int isExit)
  {
    MobileSDK.ConfirmExit(isExit);
  }
  
  public void Exit()
  {
    MobileSDK.Exit();
  }

  public bool IsGalrotra()
  {
    return PlatformType.Galrotra == GetPlatformType();
  }
  
  public bool IsMzyw()
  {
    return PlatformType.Mzyw == GetPlatformType();
  }

  public bool IsYijie()
  {
    return PlatformType.Yijie == GetPlatformType();
  }

  public bool IsKaopu()
  {
    return PlatformType.Kaopu == GetPlatformType();
  }

  public bool IsBJThailand()
  {
    return PlatformType.BJThailand == GetPlatformType();
  }

  public bool IsIndonesia()
  {
    return PlatformType.Indonesia == GetPlatformType();
  }

  public bool IsBJHome()
  {
    return PlatformType.BJHome == GetPlatformType();
  }

  public bool IsZhiyou()
  {
    return PlatformType.Zhiyou == GetPlatformType();
  }

  public PlatformType GetPlatformType()
  {
    return PlatformMetaData.Instance.platformType;
  }

  public string GetDevice()
  {
    // The first assignment is overwritten, so this returns "play", the same value as GetStoreId.
    string device = GamePlatform.Store.third.ToString();
    device = GamePlatform.Store.play.ToString();
    return device;
  }

  public string GetStoreId()
  {
    return GamePlatform.Store.play.ToString();
  }

  public int GetStoreValue()
  {
    Store device = GamePlatform.Store.third;
    device = GamePlatform.Store.play;
    // Returns 2, which is play's position in Store.
    return (int) device;
  }
  
  public void AddShopLocalizedPrice(string itemId, string price)
  {
    this.mShopLocalizedPrice[itemId] = price;
  }
  
  public Dictionary<string, string> GetShopLocalizedPrice()
  {
    // Returns the live dictionary rather than a copy, so callers see later additions and can
    // change its contents.
    return this.mShopLocalizedPrice;
  }
  
  public string GetDefaultPrice(string price, string storeId=null)
  {
    string localPrice = null;
    // Indonesia is checked first and overrides any storeId. The Thai format is used only for
    // storeId coda_th or bluepay_th, and a null storeId falls through to the general format. In
    // each case the price is inserted into the chosen GlobalConfig format string.
    if (IsIndonesia())
    {
      localPrice = string.Format(GlobalConfig.GetInstance().shopPriceSignIndofunFromat, price);
    }
    else if (storeId != null && (storeId.Equals("coda_th") || storeId.Equals("bluepay_th")))
    {
      localPrice = string.Format(GlobalConfig.GetInstance().shopPriceSignThaiFormat, price);
    }
    else
    {
      localPrice = string.Format(GlobalConfig.GetInstance().shopPriceSignFromat, price);
    }

    return localPrice;
  }
  
  public string GetLocalizedPrice(string itemId)
  {
    string price = string.Empty;
    
    // For an unknown id, TryGetValue writes default, so this returns null rather than empty; a
    // null itemId throws.
    if (this.mShopLocalizedPrice != null && this.mShopLocalizedPrice.Count >= 0)
      this.mShopLocalizedPrice.TryGetValue(itemId, out price);
    
    return price;
  }
  
  public void OnFBLogin()
  {
    // Calls SDK login directly, without checking the platform.
    MobileSDK.Login();
  }
}
