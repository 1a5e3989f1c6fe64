public class BundleDependencyType
{
    /// <summary>
    /// This is a const, so code built against it embeds the value and must be rebuilt if it
    /// changes.
    /// </summary>
    public const string Unit = "unitpublic";//测试目录用目录下面的 unitpublic 图集,审核要放到 AllWindows包里面
}
