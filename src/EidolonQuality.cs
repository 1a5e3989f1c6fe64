/// <summary>
/// Eidolon quality grades from C at one up to SS at five, so a higher value means a higher grade.
/// </summary>
public enum EidolonQuality
{
    /// <summary>1C级别</summary>
    quality_c = 1,
    /// <summary>2B级别</summary>
    quality_b = 2,
    /// <summary>3A级别</summary>
    quality_a = 3,
    /// <summary>4S级别</summary>
    quality_s = 4,
    /// <summary>5SS级别</summary>
    quality_ss = 5
}
