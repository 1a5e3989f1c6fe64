using UnityEngine;

public class MobileSDK 
{
  public static readonly int SCREEN_ORIENTATION_PORTRAIT = 0;
  public static readonly int SCREEN_ORIENTATION_LANDSCAPE_LEFT = 1;
  public static readonly int SCREEN_ORIENTATION_PORTRAIT_UPSIDE_DOWN = 2;
  public static readonly int SCREEN_ORIENTATION_LANDSCAPE_RIGHT = 3;
  
  private static MobileSDKInterface sdk_;

  public static void Init()
  {
    BJDebug.Log(typeof(MobileSDK).Name);
#if(UNITY_ANDROID && !UNITY_EDITOR)
    sdk_ = new MobileAndroidSDK();
#endif

    if(sdk_ == null)
      sdk_ = new MobileDummySDK();
  }

  public static bool IsInit()
  {
    return sdk_ != null;
  }

  public static void InitSDK(int sdkType)
  {
    sdk_.Init(sdkType);
  }

  public static void SetLanguage(string language)
  {
    sdk_.SetLanguage(language);
  }

  public static void InvokeSDKMethod(int sdkType, string content)
  {
    sdk_.InvokeSDKMethod(sdkType, content);
  }

  public static void Login()
  {
    sdk_.Login();
  }

  public static void Logout()
  {
    sdk_.Logout();
  }

  public static bool IsLogined()
  {
    return sdk_.IsLogined();
  }
  
  public static void SetDebugMode()
  {
    sdk_.SetDebugMode();
  }

  public static void GoToStore(string extra)
  {
    sdk_.GoToStore(extra);
  }

  public static void UniPay(string content)
  {
    sdk_.UniPay(content);
  }

  public static void Pay(string orderId, string itemId)
  {
    sdk_.Pay(orderId, itemId);
  }

  public static void PayConfirm(string orderId, string itemId, double price, string extra)
  {
    sdk_.PayConfirm(orderId, itemId, price, extra);
  }

  public static void SetScreenOrientation(int orientation)
  {
    sdk_.SetScreenOrientation(orientation);
  }

  public static void EnterPlatform(string extra)
  {
    sdk_.EnterPlatform(extra);
  }

  public static void BugReport(string extra)
  {
    sdk_.BugReport(extra);
  }
  
  public static void EnterAppBBS(string extra)
  {
    sdk_.EnterAppBBS(extra);
  }

  public static void SwitchAccount()
  {
    sdk_.SwitchAccount();
  }

  public static void GoURL(string url)
  {
    sdk_.GoURL(url);
  }

  public static void RateApp()
  {
    sdk_.RateApp();
  }

  public static void ConfirmExit(int isExit)
  {
    sdk_.ConfirmExit(isExit);
  }

  public static void Exit()
  {
    sdk_.Exit();
  }

  public static void Stat(int sdkType, string content)
  {
    sdk_.Stat(sdkType, content);
  }
  
  public static void Share(string content, string imagePath)
  {
    sdk_.Share(content, imagePath);
  }
  
  public static void LoadAppShop(string itemIds)
  {
    sdk_.LoadAppShop(itemIds);
  }

  public static string GetPushToken()
  {
    return sdk_.GetPushToken();
  }

  public static bool IsOpenWebPay(string level)
  {
    return sdk_.IsOpenWebPay(level);
  }

  public static string GetThirdChannel()
  {
    return sdk_.GetThirdChannel();
  }

  public static string GetMacAddress()
  {
    return sdk_.GetMacAddress();
  }

  public static bool IsZhiyouShowUserCenter()
  {
    return sdk_.IsZhiyouShowUserCenter();
  }
  
  public static void ShowZhiyouUserCenter()
  {
    sdk_.ShowZhiyouUserCenter();
  }
  
  public static bool IsZhiyouShowSwitchAccount()
  {
    return sdk_.IsZhiyouShowSwitchAccount();
  }
  
  public static void ShowZhiyouSwitchAccount()
  {
    sdk_.ShowZhiyouSwitchAccount();
  }
}
