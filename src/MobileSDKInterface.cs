/// <summary>
/// Contract for a mobile platform SDK wrapper: setup by SDK type and language, account login,
/// logout and switching, store payment with confirmation, statistics, sharing, store and URL
/// navigation, exit handling, and device queries such as a push token, third channel and MAC
/// address. The last four members form two check-then-show pairs, one for a user-center screen and
/// one for a switch-account screen.
/// </summary>
public interface MobileSDKInterface
{
  void Init(int sdkType);
  void SetLanguage(string language);
  void InvokeSDKMethod(int sdkType, string content);
  void Login();
  void Logout();
  bool IsLogined();
  void SetDebugMode();
  void GoToStore(string extra);
  void UniPay(string content);
  void Pay(string orderId, string itemId);
  void PayConfirm(string orderId, string itemId, double price, string extra);
  void SetScreenOrientation(int orientation);
  void EnterPlatform(string extra);
  void BugReport(string extra);
  void EnterAppBBS(string extra);
  void SwitchAccount();
  void GoURL(string url);
  void RateApp();
  void ConfirmExit(int isExit);
  void Exit();
  void Stat(int sdkType, string content);
  void Share(string content, string imagePath);
  void LoadAppShop(string itemIds);
  string GetPushToken();
  bool IsOpenWebPay(string level);
  string GetThirdChannel();
  string GetMacAddress();
  bool IsZhiyouShowUserCenter();
  void ShowZhiyouUserCenter();
  bool IsZhiyouShowSwitchAccount();
  void ShowZhiyouSwitchAccount();
}
