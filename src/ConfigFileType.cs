/// <summary>
/// 配置文件类型
/// </summary>
public enum ConfigFileType
{
    /// <summary>
    /// By declaration order, json is 0, langJson 1 and assetBundle 2.
    /// </summary>
    json,
    langJson,
    assetBundle,//ab包
}
