/*
 * No-op backend that MobileSDK.Init falls back to whenever the Android one is not created, as in
 * the editor. Most calls do nothing, and queries return false, empty or null. Only GoURL and
 * GetMacAddress do real work: GoURL opens the URL through Unity, and GetMacAddress reads the
 * address via PlatformUtility.
 */
using UnityEngine;

public class MobileDummySDK : MobileSDKInterface
{
  #region MobileSDKInterface implementation

  public void Init(int sdkType)
  {
  }

  public void SetLanguage(string language)
  {
  }

  public void InvokeSDKMethod(int sdkType, string content)
  {
  }

  public void Login()
  {
  }

  public void Logout()
  {
  }

  /// <summary>
  /// Always false, so here GamePlatform.IsLogined reports "not logged in" for third-party SDK
  /// builds.
  /// </summary>
  public bool IsLogined()
  {
    return false;
  }
  
  public void SetDebugMode()
  {
  }

  public void GoToStore(string extra)
  {
  }

  public void UniPay(string content)
  {
  }

  public void Pay(string orderId, string itemId)
  {
  }

  public void PayConfirm(string orderId, string itemId, double price, string extra)
  {
  }

  public void SetScreenOrientation(int orientation)
  {
  }

  public void EnterPlatform(string extra)
  {
  }

  public void BugReport(string extra)
  {
  }
  
  public void EnterAppBBS(string extra)
  {
  }

  public void SwitchAccount()
  {
  }

  public void GoURL(string url)
  {
    Application.OpenURL(url);
  }

  public void RateApp()
  {
  }

  public void ConfirmExit(int isExit)
  {
  }

  public void Exit()
  {
  }

  public void Stat(int sdkType, string content)
  {
  }

  public void Share(string content, string imagePath)
  {
  }

  public void LoadAppShop(string itemIds)
  {
  }

  public string GetPushToken()
  {
    return string.Empty;
  }

  public bool IsOpenWebPay(string level)
  {
    return false;
  }

  /// <summary>
  /// Returns null rather than empty, unlike GetPushToken.
  /// </summary>
  public string GetThirdChannel()
  {
    return null;
  }
  
  public string GetMacAddress()
  {
    return PlatformUtility.GetMacAddress();
  }
  
  public bool IsZhiyouShowUserCenter()
  {
    return false;
  }
  
  public void ShowZhiyouUserCenter()
  {
  }
  
  public bool IsZhiyouShowSwitchAccount()
  {
    return false;
  }
  
  public void ShowZhiyouSwitchAccount()
  {
  }
  #endregion
}
