/// <summary>
/// Holds integer codes handed to GamePlatform.Stat. The constants up to 1000 name SDK kinds, and
/// PlatformMetaData.SdkType defaults to the value of None; the static fields name stat and platform
/// events, of which StatManager sends the Stat codes and KaopuStatSendData. Those fields are
/// writable statics, not constants, so they cannot serve as case labels.
/// </summary>
public class SdkType
{
    // 特殊类型
	public const int None = 0;
    public const int Facebook = 102;
    public const int QuickGame = 105;
    public const int GameCenter = 106;

    // 考普
    public const int Kaopu = 204;

	// 泰国
	public const int Thailand = 209;
	public const int Mzyw = 210;

	// 印尼uc
	public const int Indonesia = 211;

	public const int Home = 212;

	// 易接sdk
	public const int Yijie = 500;
	
    public const int GalroTra = 1000;
	public static int SdkInvokeLoginFail = 9999; // 没有登录成功
	public static int KaopuStatSendData = 10101; // 考普
	public static int StatLoginServer = 20001; // 登录服务器
	public static int StatCreateRole = 20002; // 创建角色
	public static int StatRoleLevelup = 20003; // 角色等级提升
	public static int StatRegister = 20004; // 注册
	public static int StatGameReady = 20005; // 游戏准备就绪
	public static int StatTutorialCompletion = 20006; // 新手引导完成
	public static int StatExitGame = 20007; // 游戏退出
	public static int GameCenterAchievementUnlock = 22001;
	public static int GameCenterLeaderboardSubmitScore = 22002;
	public static int GameCenterAchievements = 23001;
	public static int GameCenterLeaderboards = 23002;
	public static int FacebookShare = 240001;
	// 重启游戏
	public static int SystemRestartGame = 30001;

	public static int GameCloseSplash = 55555;
}
