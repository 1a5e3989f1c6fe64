/*
 * Serialized configuration asset for build and runtime settings: versions, language, platform and
 * SDK type, asset bundle, build and debug switches, and the stat server endpoint. Instance loads
 * the asset named by PLATFORM_METADATA_NAME from Resources on first use and caches it; when no
 * such asset exists it creates an in-memory instance carrying only the field defaults.
 */
using System;
using UnityEngine;

public class PlatformMetaData : ScriptableObject
{
	public const string PLATFORM_METADATA_NAME = "PlatformMetaData";
	public const string ASSET_EXTENSION = ".asset";

	public BJPlatformBuildStep buildStep;
	public bool isWaitCompile = false;
	public bool isSkillEditor = false;

    // 配置这边属性改变了，需要重新build player
    // 为了能够在运行时拿到正确的值， 所以加载Resources目录下的metadata 

	// 版本号
	[SerializeField]
	public string version = "2.1";
	/// <summary>
	/// StatManager sends this value with every stat request as versionCode.
	/// </summary>
	[SerializeField]
	public int versionCode = 22; // 判定客户端跟服务端协议的兼容性

	[SerializeField]
	public bool isDebugMode = false;

	[SerializeField]
	public SystemLanguage language = SystemLanguage.Chinese;
	[SerializeField]
	public bool isSimpleChinese = false;
	[SerializeField]
	public bool canChangeLanguage = true;
	[SerializeField]
	public bool isFixedLanguage = true;

	// 平台类型的判定
	[SerializeField]
	public PlatformType platformType = PlatformType.UnityEditor;

	[SerializeField]
	public bool isIndonesiaUC = false; // 判断是否是印尼的sdk 

	// 新版的渠道sdk类型
	[SerializeField]
	public int SdkType = 0;

	[SerializeField]
	public LSharpConfig lSharpConfig = new LSharpConfig();

	/// <summary>
	/// Marked Serializable so Unity stores it nested inside the asset; the same holds for
	/// ABPackConfig and BuildConfig.
	/// </summary>
	[Serializable]
	public class LSharpConfig
	{ 
		[SerializeField]
		public bool isOnlyPackPatch = false;
		[SerializeField]
		public string macro = string.Empty; // 宏定义
	}

#region AB
	[SerializeField]
	public ABPackConfig abPackConfig = new ABPackConfig();

	[Serializable]
	public class ABPackConfig
	{
		[SerializeField]
		public bool isNeedCopyToRC = true;
	}

    // ab是否是从attachment里面加载
    [SerializeField]
    public bool isResBinder = false;

    // 是否是用assetbundle加载
    [SerializeField]
    public bool isUseAssetBundle = false;

    // 加密的key 
    [SerializeField]
    public string EncryptKey;

    // 是否加密assetbundle
    [SerializeField]
    public bool isEncryptAB = false;
#endregion AB

	[SerializeField]
	public BJABUploadContent abUploadContent = new BJABUploadContent();

#region BUILD
	// 编译相关
	[SerializeField]
	public BuildConfig buildConfig = new BuildConfig();

	[Serializable]
	public class BuildConfig {
		// 渠道的标识
		[SerializeField]
		public string channelName = "galrotra";
		// 许多的渠道在ios中使用插件总会导致不能提交AppStore，所以在这里配置个开关来进行灵活切换
		[SerializeField]
		public bool isSpecialChannel = false;
		[SerializeField]
		public bool isIosIL2CPP = false;
	}
#endregion BUILD

	// 调试相关
	[SerializeField]
	public bool isThirdSDK = true;

	[SerializeField]
	public bool isErrorTip = false; // 验证过程中, 可以关闭无关提示

	[SerializeField]
	public bool isNeedUpdateRes = true; // 判断是否开启更新客户端流程

	[SerializeField]
	public bool isUseDll = true; // 全局控制DLL的使用, 可以在调试中关闭这个

	// 无论如何都输出到日志
	public bool isEnableLog = true;

	/// <summary>
	/// StatManager.OnSDKEvent sets these as the host and port of each stat command.
	/// </summary>
	public string slbHost = "192.168.2.15";
	public int slbPort = 2234;

	/// <summary>
	/// Account and password that PicUpload sends to the picture upload server.
	/// </summary>
	public string picUploadAccount;
	public string picUploadPasswd;

	// 是否为集成第三方SDK的时候
	public bool IsThirdSDK()
	{
		return isThirdSDK;
	}

	private static PlatformMetaData instance = null;
	public static PlatformMetaData Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load(PLATFORM_METADATA_NAME) as PlatformMetaData;
				// The fallback keeps callers from receiving null, though it ignores any configured
				// settings.
				if (instance == null)
				{
					instance = ScriptableObject.CreateInstance<PlatformMetaData>();
				}
			}

			return instance;
		}
	}

	// 错误弹窗是否开启
	public bool IsErrorTip()
	{
		// Returns false outside debug mode; otherwise returns isErrorTip of the cached Instance
		// rather than of this object.
		if (isDebugMode == false)
			return false;

		return Instance.isErrorTip;
	}

	public SystemLanguage GetLanguage()
	{
		// With isFixedLanguage set, returns the configured language, Chinese by default, whatever
		// the device reports.
		if(isFixedLanguage)
			return language;
		return Application.systemLanguage;
	}
} // end class
