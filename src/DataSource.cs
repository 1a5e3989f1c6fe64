using UnityEngine;

/// <summary>
/// Stored as a byte: Local is 0, Remote 1 and Raw 2.
/// </summary>
public enum DataSource : byte
{
    /// <summary>
    /// 从本地 json 文件读取
    /// </summary>
    Local,

    /// <summary>
    /// 从服务器 http 请求
    /// </summary>
    Remote,

    /// <summary>
    /// 从字符串直接导入
    /// </summary>
    Raw
}
