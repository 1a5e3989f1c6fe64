/*
 * Android backend for the mobile SDK interface. Each method gets UnityPlayer's currentActivity and
 * calls a Java method on it by name, passing the arguments as an object array. Method names carry
 * a U3d prefix and must exist on the activity with matching parameter types. Void calls go through
 * the Call helpers, while queries use GetCallString and GetCallBool to read back a typed result.
 * MobileSDK.Init chooses this class only in Android device builds.
 */
using UnityEngine;

public class MobileAndroidSDK : MobileSDKInterface
{
  public MobileAndroidSDK()
  {
  }
  
  /// <summary>
  /// Shared helper: it looks up the activity again on every call and passes args through to the
  /// Java method unchanged.
  /// </summary>
  public static void Call(string method, object[] args)
  {
    AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    AndroidJavaObject jObj = cls.GetStatic<AndroidJavaObject>("currentActivity");
    jObj.Call(method, args);
  }

  /// <summary>
  /// Zero-argument form; the empty array matches a Java method that takes no parameters.
  /// </summary>
  public static void Call(string method)
  {
    AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    AndroidJavaObject jObj = cls.GetStatic<AndroidJavaObject>("currentActivity");
    jObj.Call(method, new object[]{});
  }

  public static void Call(string method, string val)
  {
    AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    AndroidJavaObject jObj = cls.GetStatic<AndroidJavaObject>("currentActivity");
    jObj.Call(method, new object[]{val});
  }

  /// <summary>
  /// Typed call: the Java method's return value is read back as a string.
  /// </summary>
  public static string GetCallString(string method)
  {
    string val = string.Empty;
    AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    AndroidJavaObject jObj = cls.GetStatic<AndroidJavaObject>("currentActivity");
    val = jObj.Call<string>(method, new object[]{});
    return val;
  }

  /// <summary>
  /// The Java method must return a boolean for the typed Call to succeed.
  /// </summary>
  public static bool GetCallBool(string method)
  {
    bool val = false;
    AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    AndroidJavaObject jObj = cls.GetStatic<AndroidJavaObject>("currentActivity");
    val = jObj.Call<bool>(method, new object[]{});
    return val; 
  }

  public static bool GetCallBool(string method, string val)
  {
    bool result = false;
    AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    AndroidJavaObject jObj = cls.GetStatic<AndroidJavaObject>("currentActivity");
    result = jObj.Call<bool>(method, new object[]{val});
    return result; 
  }

  /// <summary>
  /// Looks up the activity itself instead of using Call; sdkType is sent as a Java int.
  /// </summary>
  public void Init(int sdkType)
  {
    AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    AndroidJavaObject jObj = cls.GetStatic<AndroidJavaObject>("currentActivity");
    jObj.Call("U3dInitSDK", new object[]{sdkType});
  }

  public void SetLanguage(string language)
  {
    // A one-element array selects the object[] overload of Call, not the string overload.
    Call("U3dSetLanguage", new object[]{language});
  }

  public void InvokeSDKMethod(int sdkType, string content)
  {
    Call("U3dInvokeSDKMethod", new object[]{sdkType, content});
  }

  public void Login()
  {
    Call("U3dLogin");
  }

  public void Logout()
  {
    Call("U3dLogout");
  }

  public bool IsLogined()
  {
    return GetCallBool("U3dIsLogined");
  }

  public void SetDebugMode()
  {
    Call("U3dSetDebugMode");
  }

  public void GoToStore(string extra)
  {
    Call("U3dGoToStore", new object[]{extra});
  }

  public void UniPay(string content)
  {
    Call("U3dUniPay", new object[]{content});
  }

  public void Pay(string orderId, string itemId)
  {
    Call("U3dPay", new object[]{orderId, itemId});
  }

  /// <summary>
  /// price is sent as a double, so the Java method must take a double in that position.
  /// </summary>
  public void PayConfirm(string orderId, string itemId, double price, string extra)
  {
    Call("U3dPayConfirm", new object[]{orderId, itemId, price, extra});
  }

  public void SetScreenOrientation(int orientation)
  {
    Call("U3dScreenOrientation", new object[]{orientation});
  }

  public void EnterPlatform(string extra)
  {
    Call("U3dEnterPlatform", new object[]{extra});
  }

  public void BugReport(string extra)
  {
    Call("U3dBugReport", new object[]{extra});
  }

  public void EnterAppBBS(string extra)
  {
    Call("U3dEnterAppBBS", new object[]{extra});
  }

  public void SwitchAccount()
  {
    Call("U3dSwitchAccount");
  }

  public void GoURL(string url)
  {
    Call("U3dGoURL", new object[]{url});
  }

  public void RateApp()
  {
    Call("U3dRateApp");
  }

  public void ConfirmExit(int isExit)
  {
    Call("U3dConfirmExit", new object[]{isExit});
  }

  public void Exit()
  {
    Call("U3dExit");
  }

  public void Stat(int sdkType, string content)
  {
    Call("U3dStat", new object[]{sdkType, content});
  }

  public void Share(string content, string imagePath)
  {
    Call("U3dShare", new object[]{content, imagePath});
  }

  public void LoadAppShop(string itemIds)
  {
    Call("U3dLoadAppShop", new object[]{itemIds});
  }

  public string GetPushToken()
  {
    return GetCallString("U3dGetPushToken");
  }

  /// <summary>
  /// level is passed as a string to a Java method that returns a boolean.
  /// </summary>
  public bool IsOpenWebPay(string level)
  {
    return GetCallBool("U3dIsOpenWebPay", level);
  }
  
  public string GetThirdChannel()
  {
    return GetCallString("U3dGetThirdChannel");
  }

  public string GetMacAddress()
  {
    return GetCallString("U3dGetMacAddress");
  }

  public bool IsZhiyouShowUserCenter()
  {
    return GetCallBool("U3dIsZhiyouShowUserCenter");
  }
  
  public void ShowZhiyouUserCenter()
  {
    Call("U3dShowZhiyouUserCenter");
  }
  
  public bool IsZhiyouShowSwitchAccount()
  {
    return GetCallBool("U3dIsZhiyouShowSwitchAccount");
  }
  
  public void ShowZhiyouSwitchAccount()
  {
    Call("U3dShowZhiyouSwitchAccount");
  }
}
