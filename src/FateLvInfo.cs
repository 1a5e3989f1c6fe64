/// <summary>
/// Holds a fate id and level set in the constructor. EidolonInfo builds these from its fates JSON
/// and keys them by fate id.
/// </summary>
public class FateLvInfo
{
    private string mFaveId;
    private int mFaveLevel;

    public FateLvInfo(string fateId, int fateLevel)
    {
        mFaveId = fateId;
        mFaveLevel = fateLevel;
    }

    public string GetFateId()
    {
        return mFaveId;
    }

    public int GetFateLevel()
    {
        return mFaveLevel;
    }
}
