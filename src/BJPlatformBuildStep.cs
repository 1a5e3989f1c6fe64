
/// <summary>
/// Four platform build steps, valued zero to three in the order declared.
/// </summary>
public enum BJPlatformBuildStep
{
    LSharpDLL,
    ABPack,
    AB2Zip,
    ABUpload
}
